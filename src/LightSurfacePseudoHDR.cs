/*
 * Estimates how strongly a bright surface glares into the main camera and exposes the highest
 * value across all live instances. Each instance adds itself to a static list in Awake and removes
 * itself in OnDestroy. MaxIllumination evaluates Illumination for every listed instance each time
 * it is read. Illumination combines whether the camera faces the surface, how closely the view
 * lines up with the direction to its centre, and how far away it is.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LightSurfacePseudoHDR : MonoBehaviour
{
    public Transform normalStart;
    public Transform side;
    public float differenceFactor = 0.8f;
    public float size = 1;
    public float intensityMultiplier = 1;

    /// <summary>
    /// Shared by all instances and kept in step by Awake and OnDestroy.
    /// </summary>
    private static List<LightSurfacePseudoHDR> created = new List<LightSurfacePseudoHDR>();

    public static float MaxIllumination
    {
        get
        {
            if (created.Count > 0)
            { 
                var maxIllumination = created.Max(x => x.Illumination);
                // Values under 0.05 are reported as zero, so faint glare counts as none.
                if (maxIllumination < 0.05f)
                    return 0;
                return maxIllumination;
            }
            
            return 0;
        }
    }

    public float aspectRatio = 1.6f;

    public Vector3 Normal { get { return normalStart.forward; } }

    private void Awake()
    {
        created.Add(this);
    }

    public float Illumination
    {
        get
        {
            var centerToCameraCenter = (normalStart.position - Camera.main.transform.position);            
            var cameraNormalVector = Camera.main.transform.forward;

            var dirCheck = Vector3.Dot(centerToCameraCenter, cameraNormalVector);
            // A surface centre behind the camera produces no glare.
            if(dirCheck < 0)
            {
                return 0;
            }

            var pointToCameraCenter = side.position - Camera.main.transform.position;
            var ratio = aspectRatio;

            // Scaling the vertical components by aspectRatio before normalising makes vertical
            // offsets weigh more than horizontal ones.
            centerToCameraCenter.y *= ratio;
            pointToCameraCenter.y *= ratio;
            cameraNormalVector.y *= ratio;

            centerToCameraCenter.Normalize();
            pointToCameraCenter.Normalize();
            cameraNormalVector.Normalize();

            // Distance to this transform raised to the power 1.8, capped at 100 and divided by
            // size squared; values above 2 grow three times as fast. Example: at 2 m with size 1
            // this gives about 3.48, which becomes 2 + 1.48 × 3 ≈ 6.45.
            float distanceFactor = Mathf.Clamp(Mathf.Pow((transform.position - Camera.main.transform.position).magnitude, 1.8f), 0, 100) / size / size;
            if(distanceFactor > 2)
                distanceFactor = 2 + (distanceFactor - 2) * 3;

            // Near 1 when the side and centre points lie in almost the same direction from the
            // camera, so a small or distant surface subtracts more from the view metric.
            float metricForTriangle = 1 - Vector3.Cross(centerToCameraCenter, pointToCameraCenter).magnitude;

            float metricForView = 1 - Vector3.Cross(centerToCameraCenter, cameraNormalVector).magnitude;
            metricForView -= metricForTriangle * differenceFactor;

            if (metricForView < 0)
                return 0;

            // Scaled by 10, divided by the distance factor and clamped to 0..1 before the
            // multiplier is applied.
            return Mathf.Clamp01(metricForView * 10 / distanceFactor) * intensityMultiplier;
        }
    }

    private void OnDestroy()
    {
        created.Remove(this);
    }
}
