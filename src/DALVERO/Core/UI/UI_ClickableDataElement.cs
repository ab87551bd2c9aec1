/*
 * Pooled clickable list elements that each hold one data item. The generic base stores the item
 * through DynamicCast and caches the item's tooltip as a fallback. The object-typed subclass fills
 * optional name, image and count widgets according to which display interfaces the item
 * implements. The subclass resolves tooltips in a fixed order: an explicit override first, then
 * the item's live ITooltip text, then a localized entry, then the cached fallback, and finally an
 * empty string.
 */
namespace DALVERO.Core.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;

	using DALVERO.SharedCore;

	
	public class UI_ClickableDataElement : UI_ClickableDataElement<object> {
		
		[SerializeField]
		protected UIText _text_dataDisplayName;

		[SerializeField]
		protected UIText _text_count;

		[SerializeField]
		protected Image _img_dataDisplayImage;

		/// <summary>
		/// The first non-empty override wins, and the item's current Tooltip is read before the
		/// localized entry; the setter just defers to the base.
		/// </summary>
		public override string Tooltip {
			get {
				if(!string.IsNullOrEmpty(_tooltipOverride)) {
					return _tooltipOverride;
				}
				if(_data != null && typeof(ITooltip).IsAssignableFrom(_data.GetType())) {
					return (_data as ITooltip).Tooltip;
				}
				if(TooltipEntry.IsValid) {
					return TooltipEntry.As<LocalizedStringEntry>().ToString();
				}
				return _tooltipFallback != null ? _tooltipFallback : string.Empty;
			}
			set {
				base.Tooltip = value;
			}
		}

		/// <summary>
		/// Routes through virtual _SetData so subclasses can extend the refresh while callers keep
		/// using SetData.
		/// </summary>
		public override void SetData(object data_) {
			_SetData(data_);
		}

		protected virtual void _SetData(object data_) {
			// The base runs first so the item and its tooltip fallback are stored before the
			// widgets refresh.
			base.SetData(data_);
			// Each widget is optional, and an item missing an interface clears that widget rather
			// than leaving a value from the element's previous use.
			if(data_ != null) {
				if(_text_dataDisplayName != null) {
					if(typeof(IDisplayName).IsAssignableFrom(data_.GetType())) {
						_text_dataDisplayName.text = (data_ as IDisplayName).DisplayName;
					} else {
						_text_dataDisplayName.text = string.Empty;
					}
				}

				if(_img_dataDisplayImage != null) {
					if(typeof(IDisplayImage).IsAssignableFrom(data_.GetType())) {
						_img_dataDisplayImage.sprite = (data_ as IDisplayImage).DisplayImage;
					} else {
						_img_dataDisplayImage.sprite = null;
					}
				}
				if(_text_count != null) {
					if(typeof(ICountable).IsAssignableFrom(data_.GetType())) {
						_text_count.text = (data_ as ICountable).Count.ToString();
					} else {
						_text_count.text = string.Empty;
					}
				}
			} else {
				if(_text_dataDisplayName != null) {
					_text_dataDisplayName.text = string.Empty;
				}
				if(_img_dataDisplayImage != null) {
					_img_dataDisplayImage.sprite = null;
				}
				if(_text_count != null) {
					_text_count.text = string.Empty;
				}
			}
		}
	}
	
	public class UI_ClickableDataElement<DAT> : UI_ClickableElement, IPoolObject, IClickableDataElement,  IScrollingListObject<DAT> {
		
		/// <summary>
		/// The check uses the declared DAT, not the runtime type: with DAT = object and T = string,
		/// the result is default even when the item is a string.
		/// </summary>
		public virtual T GetData<T>() {
			if(typeof(T).IsAssignableFrom(typeof(DAT))) {
				return (T)(object)_data;
			}
			return default(T);
		}

		/// <summary>
		/// Wraps the base's untyped _data_ field and converts it to DAT with DynamicCast on each
		/// read.
		/// </summary>
		protected DAT _data {
			get { return _data_.DynamicCast<DAT>(); }
			set { _data_ = value; }
		}

		public virtual void SetData(DAT data_) {
			_data = data_;
			// Caches the tooltip when the data is set, so later changes to the data's tooltip do
			// not update this fallback; data without one clears it.
			if(data_ != null && typeof(ITooltip).IsAssignableFrom(data_.GetType())) {
				_tooltipFallback = (data_ as ITooltip).Tooltip;
			} else {
				_tooltipFallback = null;
			}
		}
	}

	[DefaultListElement(typeof(IPoolListElement_ClickableDataElement))]
	public class PoolListElement_ClickableDataElement : PoolListElement_ClickableDataElement<IClickableDataElement> { }
}
