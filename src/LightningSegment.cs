/*
 * Plain serializable data holder pairing a Camera with a float time value.
 */
using System;
using UnityEngine;

[Serializable]
public class LightningSegment {
	public Camera cam;
	public float time;
}
