using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// Shows the tooltip of the control under the pointer, beside the pointer. The first overlay made is the default
	/// one that buttons use.
	/// </summary>
	public class TooltipOverlay : MonoBehaviour, ITooltipHandler
	{
		public static TooltipOverlay Default { get; private set; }

		[SerializeField]
		protected Text _text;

		private ITooltip _target;

		public ITooltip Target
		{
			get { return _target; }
			set
			{
				_target = value;
				Refresh();
			}
		}

		/// <summary>
		/// Shows the target's tooltip now; hides the overlay when there is none.
		/// </summary>
		public void Refresh()
		{
			string tooltip = _target != null ? _target.Tooltip : null;
			if (_text != null)
			{
				_text.text = tooltip ?? string.Empty;
				_text.gameObject.SetActive(!string.IsNullOrEmpty(tooltip));
			}
		}

		void Awake()
		{
			if (Default == null)
				Default = this;
			// The tooltip shows under the pointer, so it must not take the pointer from the control it describes.
			if (_text != null)
				_text.raycastTarget = false;
			Refresh();
		}

		void OnDestroy()
		{
			if (Default == this)
				Default = null;
		}

		void LateUpdate()
		{
			var parent = transform.parent as RectTransform;
			Vector2 pointer;
			if (_target != null && parent != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, Input.mousePosition, null, out pointer))
				transform.localPosition = pointer;
		}
	}
}
