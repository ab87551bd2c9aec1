/*
 * Serializable settings and live state for one on-screen stick: normalized bounds and size, two
 * axis names, and its current center and position.
 */
using UnityEngine;

namespace DALVERO.Core
{
	[System.Serializable]
	public class VirtualStick 
	{
		public Rect bounds;  // norm 0-1
		public Vector2 size; // norm 0-1
		public string xAxis;
		public string yAxis;
		public bool stationary;
		public bool roundCorners; // default fills bounds
		public bool active;
		public Vector2 center;
		public Vector2 curPosition;
	}
}
