using UnityEngine;
using System;

namespace DALVERO.Core
{
	[Serializable]
	public class PoolObjectExtents
	{
		/// <summary>
		/// Stays all zero when Create finds no matching component, so callers get zero-size extents
		/// rather than null.
		/// </summary>
		public Bounds Bounds = new Bounds();

		public float x { get { return this.Bounds.extents.x; } }
		public float y { get { return this.Bounds.extents.y; } }
		public float z { get { return this.Bounds.extents.z; } }
		/// <summary>
		/// Extents are half sizes: an extents.x of 1.5 gives a width of 3.
		/// </summary>
		public float width { get { return 2.0f * x; } }
		public float height { get { return 2.0f * y; } }
		public float depth { get { return 2.0f * z; } }

		public Vector3 center { get { return this.Bounds.center; } }

		public PoolObjectExtents()
		{
		}

		/// <summary>
		/// Determines if this PoolObjectExtents instance is a valid instance. It is valid as
		/// long there are no positive or negative infinities defined for it's x, y, or z
		/// values.
		/// </summary>
		/// <returns><c>true</c> if is valid; otherwise, <c>false</c>.</returns>
		public bool IsValid()
		{
			// One infinite axis makes the sum infinite, so a single check covers all three.
			float total = x + y + z;
			return !(float.IsInfinity(total) || float.IsNegativeInfinity(total));
		}

		/// <summary>
		/// Checks the bounds against their default values. This way we can detect if its values are set or still source values/garbage values.
		/// </summary>
		/// <returns><c>false</c> if center, size and extents are all zero; otherwise, <c>true</c>.</returns>
		public bool IsEmpty()
		{
			if (this.Bounds.center == Vector3.zero && this.Bounds.size == Vector3.zero && this.Bounds.extents == Vector3.zero) {
				return false;
			}
			return true;
		}

		public static PoolObjectExtents Create(GameObject parent_, PoolObject.ExtentsType extentsType_)
		{
			if (parent_ == null)
				return null;

			var extents = new PoolObjectExtents();
			switch (extentsType_) {
				case PoolObject.ExtentsType.RectTransform: {
						RectTransform rect = parent_.GetComponent<RectTransform>();
						if (rect == null)
							rect = parent_.GetComponentInChildren<RectTransform>();

						if (rect != null) {
							// Uses rect.center in local space and sizeDelta, which equals the rect
							// size only when the anchors meet at one point.
							extents.Bounds = new Bounds(rect.rect.center, rect.sizeDelta);
						}
					}
					break;
				case PoolObject.ExtentsType.Collider2D: {
						Collider2D col = parent_.GetComponent<Collider2D>();
						if (col == null)
							col = parent_.GetComponentInChildren<Collider2D>();
						if (col != null) {
							// Collider bounds are a world-space box, unlike the RectTransform
							// case.
							extents.Bounds = col.bounds;
						}
					}
					break;
				case PoolObject.ExtentsType.Collider3D: {
						Collider col = parent_.GetComponent<Collider>();
						if (col == null)
							col = parent_.GetComponentInChildren<Collider>();
						if (col != null) {
							extents.Bounds = col.bounds;
						}
					}
					break;
				// Unknown types return null, the same as a missing parent.
				default:
					return null;
			}
			return extents;
		}
	}
}
