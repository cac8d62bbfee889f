/*
 * Keeps a chain of child rigidbodies from stretching apart. Awake rebuilds the bone list from
 * child rigidbodies outside the PredictCollision layer, collects each bone's collider and
 * rigidbody, caps their velocities and records the gap between each pair of neighbouring bones.
 * Start stops neighbouring colliders from colliding. Each LateUpdate, after physics has moved the
 * bones, any bone that has drifted farther from its successor than its recorded gap is pulled
 * back.
 */
using System.Collections.Generic;
using System.Linq;
using CS.Common;
using DG.Tweening;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class JointCorrections : MonoBehaviour
{
    public List<GameObject> Bones = new List<GameObject>();
    public List<Rigidbody> BonesRigidbodies = new List<Rigidbody>();
    
    public float ForceToCorrect = 75f;

    [SerializeField]
    private List<Collider> _bonesColliders;
    
    public const string PredictCollision = "PredictCollision";
    
    /// <summary>
    /// Also runnable from the inspector context menu; it clears Bones first, so manual entries are
    /// replaced by the child rigidbodies found.
    /// </summary>
    [ContextMenu("Set bones to joint corrections")]
    private void SetBones()
    {
        Bones.Clear();
        
        GetComponentsInChildren<Rigidbody>()
            .Where(value => value.gameObject.layer != LayerMask.NameToLayer(PredictCollision))
            .ForEach(value => Bones.Add(value.gameObject));
    }

    private void Awake()
    {
        SetBones();

        Bones.ForEach(value =>
        {
            if (value == null)
                return;

            var coll = value.GetComponentInChildren<Collider>();
            if (coll != null && 
                !_bonesColliders.Contains(coll))
                _bonesColliders.Add(coll);
            
            var rb = value.GetComponent<Rigidbody>();

            if (rb == null)
                return;
            
            if (!BonesRigidbodies.Contains(rb))
                BonesRigidbodies.Add(rb);
            
            rb.maxAngularVelocity = 0.5f;
            rb.maxDepenetrationVelocity = 0.5f;
        });

        SetStartDistances();
    }

    private void Start()
    {
        if (_bonesColliders.Count > 1)
        {
            // Pairs follow list order, so only colliders adjacent in _bonesColliders ignore each
            // other.
            for (var i = 1; i < _bonesColliders.Count; i++)
            {
                Physics.IgnoreCollision(_bonesColliders[i - 1], _bonesColliders[i]);
            }
        }

        BonesRigidbodies.ForEach((value) =>
        {
            value.sleepThreshold = SleepThreshold;
        });
    }

    public float[] Force;
    public bool IsSet;

    private float[] StartDistances;

    [ContextMenu("Set start distances")]
    public void SetStartDistances()
    {
        StartDistances = new float[Bones.Count];

        // Entry i is the gap between bone i and bone i+1; the last entry stays zero and LateUpdate
        // never reads it.
        for (var i = 0; i < Bones.Count - 1; i++)
        {
            StartDistances[i] = Vector3.Distance(Bones[i].transform.position,
                Bones[i + 1].transform.position);
        }

        IsSet = true;
    }

    public const float SleepThreshold = 0.2f;

    /// <summary>
    /// True when bone i is no farther from bone i+1 than its recorded gap, so a shorter gap counts
    /// as correct; the first three probes only log which lookup throws, and any exception in the
    /// comparison yields false.
    /// </summary>
    private bool DistanceIsCorrect(int i)
    {
        try
        {
            var _ = Bones[i].transform.position;
        }
        catch
        {
            Debug.LogError("Joint correction I: " + i);
        }

        try
        {
            var _ = Bones[i + 1].transform.position;
        }
        catch
        {
            Debug.LogError("Joint correction I1: " + (i + 1));
        }

        try
        {
            var _ = StartDistances[i];
        }
        catch
        {
            Debug.LogError("Joint correction Distance: " + i);
        }

        try
        {
            if (Vector3.Distance(Bones[i].transform.position,
                Bones[i + 1].transform.position) > StartDistances[i])
                return false;
        }
        catch
        {
            return false;
        }
        
        return true;
    }

    private float sleepTimer;
    
    private void LateUpdate()
    {
        if (!IsSet)
            return;

        // Runs from the second-last bone down to index 0, so the last bone is the anchor and each
        // bone is placed against a neighbour already corrected this frame: with a recorded gap of
        // 0.2 and a current gap of 0.3, bone i moves to 0.2 from bone i+1 in the same direction.
        for (var i = Bones.Count - 2; i >= 0; i--)
        {
            if (DistanceIsCorrect(i))
                continue;
            var d = Bones[i].transform.position - Bones[i + 1].transform.position;

            d = d.normalized;

            Bones[i].transform.position = Bones[i + 1].transform.position + d * StartDistances[i];
        }
    }

    public void SetKinematic(bool value)
    {
        foreach (var bone in BonesRigidbodies)
        {
            bone.isKinematic = value;
        }
    }

    public void WakeUpWhenIsSleeping(float value = -1f)
    {
        sleepTimer = 0f;
        // Tweens sleepTimer from 0 to 1 over one second, and every tween update wakes any sleeping
        // bone, so the chain stays awake for that second.
        DOTween.To(() => sleepTimer, x =>
        {
            sleepTimer = x;
            foreach (var t in BonesRigidbodies)
            {
                if (t.IsSleeping()) t.WakeUp();
            }
        }, 1f, 1f);
    }
}
