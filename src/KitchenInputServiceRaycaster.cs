/*
 * Finds the object the player is aiming at. When the cursor is locked, a ray is cast from the
 * camera centre; otherwise it goes through the mouse position. Trigger hits are dropped, the
 * remaining hits are sorted nearest first, and those hits are scanned for Clickable components.
 * Every public Raycast overload ends in ProcessResults, which clears the reused lists and then
 * runs HitsToSortedList, FindClickables and FindClickable in that order, because each step reads
 * the lists the previous one filled. The hit buffer and lists are fields shared across calls, so
 * their contents are only meaningful until the next Raycast.
 */
using System.Collections.Generic;
using UnityEngine;
using WIUtils;

public class KitchenInputServiceRaycaster
{
    /// <summary>
    /// RaycastNonAlloc reports at most this many hits per cast and drops any others.
    /// </summary>
    private const int DEFAULT_RAYCAST_CACHE_SIZE = 100;

    private readonly RaycastHit[] raycastHitsCache = new RaycastHit[DEFAULT_RAYCAST_CACHE_SIZE];
    /// <summary>
    /// Supplied by the owner; it returns true for a movable that is currently held, so
    /// FindClickable skips it and the player cannot select what they carry.
    /// </summary>
    private readonly System.Func<IMovable, bool> isInHandFunc;

    private Camera raycastCamera;
    /// <summary>
    /// Resolved lazily from Camera.main and looked up again whenever the cached camera has been
    /// destroyed, because Unity's null check is true for destroyed objects.
    /// </summary>
    private Camera RaycastCamera
    {
        get
        {
            if (raycastCamera == null)
            {
                raycastCamera = Camera.main;
            }

            return raycastCamera;
        }
    }

    public LayerMask ClickableLayer { get; set; }

    private readonly List<RaycastHit> sortedHits = new List<RaycastHit>();
    private readonly List<Clickable> clickables = new List<Clickable>();
    private readonly List<Vector3> clickableHits = new List<Vector3>();

    public KitchenInputServiceRaycaster(System.Func<IMovable, bool> isInHandFunc)
    {
        this.isInHandFunc = isInHandFunc;
    }

    public Clickable Raycast(bool cursorLocked, float raycastRange, out Vector3 hitPoint)
    {
        KitchenInputRaycasterResult result = Raycast(cursorLocked, raycastRange);
        hitPoint = result.hitPoint;

        return result.clickable;
    }

    public KitchenInputRaycasterResult Raycast(bool cursorLocked, float raycastRange)
    {
        return Raycast(cursorLocked, raycastRange, out _, lookAtCustomOutlineClickable: false);
    }

    /// <summary>
    /// customClickable is filled only when lookAtCustomOutlineClickable is true and a CustomOutline
    /// lies on the ray; otherwise it is a default result. Triggers are included in the query but
    /// are discarded later by HitsToSortedList.
    /// </summary>
    public KitchenInputRaycasterResult Raycast(bool cursorLocked,
        float raycastRange,
        out KitchenInputRaycasterResult customClickable,
        bool lookAtCustomOutlineClickable = false)
    {
        int hitCount = 0;

        if (cursorLocked)
        {
            Transform cameraTransform = RaycastCamera.transform;

            hitCount = Physics.RaycastNonAlloc(
                origin: cameraTransform.position,
                direction: cameraTransform.forward,
                results: raycastHitsCache,
                maxDistance: raycastRange,
                layerMask: ClickableLayer,
                queryTriggerInteraction: QueryTriggerInteraction.Collide);
        }
        else
        {
            hitCount = Physics.RaycastNonAlloc(
                ray: RaycastCamera.ScreenPointToRay(Input.mousePosition),
                results: raycastHitsCache,
                maxDistance: raycastRange,
                layerMask: ClickableLayer,
                queryTriggerInteraction: QueryTriggerInteraction.Collide);
        }

        return ProcessResults(hitCount, out customClickable, lookAtCustomOutlineClickable);
    }

    /// <summary>
    /// Returns a default result when the nearest hit is tagged CookSchoolWall. If no selectable
    /// clickable is found, the result has a null clickable and carries the point of the nearest hit
    /// not tagged IgnoreByKitchenInput, or Vector3.zero if every hit has that tag.
    /// </summary>
    private KitchenInputRaycasterResult ProcessResults(int hitCount, out KitchenInputRaycasterResult customClickable, bool lookAtCustomOutlineClickable = false)
    {
        clickableHits.Clear();
        clickables.Clear();
        sortedHits.Clear();
        customClickable = new KitchenInputRaycasterResult();

        HitsToSortedList(hitCount);
        if (!FindClickables())
        {
            return new KitchenInputRaycasterResult();
        }

        // Checked before FindClickable, so a CustomOutline is reported through customClickable
        // even when another clickable wins the main result.
        if (lookAtCustomOutlineClickable && CheckCustomOutlineClickable(out Vector3 customClickableHitPoint, out Clickable customOutline))
        {
            customClickable = new KitchenInputRaycasterResult(customOutline, customClickableHitPoint);
        }

        if (FindClickable(out Vector3 hitPoint, out Clickable clickable))
        {
            return new KitchenInputRaycasterResult(clickable, hitPoint);
        }

        for (int i = 0; i < sortedHits.Count; i++)
        {
            if (!sortedHits[i].collider.CompareTag(KitchenInputService.IgnoreTag))
            {
                hitPoint = sortedHits[i].point;
                break;
            }
        }

        return new KitchenInputRaycasterResult(null, hitPoint);
    }

    private bool FindClickable(out Vector3 hitPoint, out Clickable clickable)
    {
        for (int i = 0; i < clickables.Count; i++)
        {
            Clickable checkedClickable = clickables[i];
            // Scans nearest first. A CustomOutline is never returned here, and a movable passes
            // only when isInHandFunc says it is not held. Example: with a held pan at 0.5 m and a
            // knife at 1 m, the knife is returned.
            if (checkedClickable.IsNot<CustomOutline>() &&
                (checkedClickable.IsNot<IMovable>() || !isInHandFunc((IMovable)checkedClickable)))
            {
                hitPoint = clickableHits[i];
                clickable = checkedClickable;
                return true;
            }
        }

        hitPoint = Vector3.zero;
        clickable = null;
        return false;
    }

    private bool CheckCustomOutlineClickable(out Vector3 hitPoint, out Clickable customOutline)
    {
        for (int i = 0; i < clickables.Count; i++)
        {
            Clickable checkedClickable = clickables[i];
            if (checkedClickable is CustomOutline)
            {
                hitPoint = clickableHits[i];
                customOutline = checkedClickable;
                return true;
            }
        }

        hitPoint = Vector3.zero;
        customOutline = null;
        return false;
    }

    /// <summary>
    /// Collects clickables from every sorted hit and keeps clickables and clickableHits
    /// index-aligned. A CookSchoolWall as the nearest hit blocks everything behind it, and the
    /// whole raycast reports nothing.
    /// </summary>
    private bool FindClickables()
    {
        for (int sortedHitsId = 0; sortedHitsId < sortedHits.Count; ++sortedHitsId)
        {
            RaycastHit hit = sortedHits[sortedHitsId];
            var collider = hit.collider;

            if (sortedHitsId == 0 && collider.CompareTag("CookSchoolWall"))
            {
                return false;
            }

            Clickable clickable = null;
            // Objects on layer 0 count only when they carry EmptyClickable; on other layers any
            // Clickable is used.
            if (collider.gameObject.layer == 0)
            {
                clickable = collider.gameObject.GetComponent<EmptyClickable>();
            }
            else
            {
                clickable = collider.gameObject.TryGetComponent<Clickable>();
            }

            if (clickable != null && !clickable.RaycastDisabled)
            {
                // IIgnoreRaycast objects are skipped unless they allow an exception at this
                // moment.
                if (clickable is not IIgnoreRaycast ignoreRaycast || ignoreRaycast.CanMakeExceptionForIgnoreRaycast())
                {
                    clickables.Add(clickable);
                    clickableHits.Add(hit.point);
                }
            }
        }

        return true;
    }

    private void HitsToSortedList(int hitCount)
    {
        for (int i = 0; i < hitCount; i++)
        {
            RaycastHit hit = raycastHitsCache[i];
            // Dropping trigger colliders means only solid colliders can be selected or block the
            // ray.
            if (!hit.collider.isTrigger)
            {
                sortedHits.Add(hit);
            }
        }

        // RaycastNonAlloc returns hits in no guaranteed order, so this sort is what makes every
        // later scan nearest-first.
        sortedHits.Sort((x, y) => x.distance.CompareTo(y.distance));
    }
}
