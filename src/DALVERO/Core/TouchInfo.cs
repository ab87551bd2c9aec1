/*
 * Serializable per-finger touch snapshot holding current, press-start and delta positions, phase
 * flags, a handled flag and the finger id.
 */
using System;
using UnityEngine;

namespace DALVERO.Core
{
	[Serializable]
	public struct TouchInfo
	{
		public Vector2 position;
		public Vector2 downPosition;
		public Vector2 deltaPosition;
		public bool down;
		public bool pressed;
		public bool up;
		public bool active;
		public bool handled;
		public int fingerId;
	}
}
