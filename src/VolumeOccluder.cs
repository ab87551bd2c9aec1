/*
 * Data component exposing an occlusion percentage and a low-pass filter multiplier as public
 * fields.
 */
using DALVERO.Core;
using UnityEngine;
using SharedCore.Util;

public class VolumeOccluder : MonoBehaviour
{
    public float occlusionPercentage = 0.5f;

    public float lowPassFilterMultiplier = 1.0f;
}
