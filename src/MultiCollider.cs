using UnityEngine;

/// <summary>
/// Lets a gaze target made of several pieces be hit as one: a ray tests all the colliders on this object and its
/// children and reports the nearest hit.
/// </summary>
public class MultiCollider : MonoBehaviour
{
    Collider[] colliders;

    /// <summary>
    /// Same form as Collider.Raycast, over every enabled collider of the object tree; the nearest hit wins.
    /// </summary>
    public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        if (colliders == null)
        {
            colliders = GetComponentsInChildren<Collider>(true);
        }
        hitInfo = new RaycastHit();
        bool found = false;
        float nearest = maxDistance;
        for (int i = 0; i < colliders.Length; i++)
        {
            Collider c = colliders[i];
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy)
            {
                continue;
            }
            RaycastHit hit;
            if (c.Raycast(ray, out hit, nearest))
            {
                if (!found || hit.distance < nearest)
                {
                    hitInfo = hit;
                    nearest = hit.distance;
                    found = true;
                }
            }
        }
        return found;
    }
}
