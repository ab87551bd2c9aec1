/*
 * Kills the Monster found on this object or its nearest ancestor when Trigger runs.
 */
using UnityEngine;

public class KillTrigger : MonoBehaviour {

    private void Trigger()
    {
        Monster monster = GetComponentInParent<Monster>();
        // If no Monster is found, monster is null and this call throws.
        monster.Die();
    }
}
