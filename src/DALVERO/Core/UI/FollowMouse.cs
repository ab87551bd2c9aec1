using UnityEngine;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// While enabled, puts its object under the pointer every frame, in its parent's space. A locked axis keeps its
	/// value.
	/// </summary>
	public class FollowMouse : MonoBehaviour
	{
		public bool LockX { get; set; }
		public bool LockY { get; set; }

		void Update()
		{
			var parent = transform.parent as RectTransform;
			if (parent == null)
				return;
			var canvas = GetComponentInParent<Canvas>();
			Vector2 pointer;
			if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, Input.mousePosition, canvas != null ? canvas.worldCamera : null, out pointer))
				return;
			var position = transform.localPosition;
			if (!LockX)
				position.x = pointer.x;
			if (!LockY)
				position.y = pointer.y;
			transform.localPosition = position;
		}
	}
}
