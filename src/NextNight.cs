/*
 * Advances the progression to the next night when Trigger runs.
 */
using DALVERO.Core;
using UnityEngine;

public class NextNight : MonoBehaviour
{
    void Trigger()
    {
        Progression.instance.AdvanceNight();
    }
}
