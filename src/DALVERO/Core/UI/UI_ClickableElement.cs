using System;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// A pooled element with a button: its clicks, tooltip and tooltip handler go to the button.
	/// </summary>
	public class UI_ClickableElement : PoolObject, ITooltip, ISetTooltip, ITooltipTarget, IClickableElement
	{
		[SerializeField]
		protected UIButton _button;

		/// <summary>
		/// The localized entry shown as the tooltip when none is set in code.
		/// </summary>
		[SerializeField]
		[DALVERO.SharedCore.Attributes.RequireType(typeof(LocalizedStringEntry))]
		protected ManagedEntryRef _tooltipEntry;

		[SerializeField]
		protected string _tooltipFallback;

		[NonSerialized]
		protected string _tooltipOverride;

		[NonSerialized]
		protected object _data_;

		public ManagedEntryRef TooltipEntry
		{
			get { return _tooltipEntry; }
		}

		/// <summary>
		/// The tooltip set in code, else the localized entry's text, else the fallback.
		/// </summary>
		public virtual string Tooltip
		{
			get
			{
				if (!string.IsNullOrEmpty(_tooltipOverride))
					return _tooltipOverride;
				if (TooltipEntry.IsValid)
					return TooltipEntry.As<LocalizedStringEntry>().GetLocalizedString();
				return _tooltipFallback;
			}
			set
			{
				_tooltipOverride = value;
				if (Button != null)
					Button.Tooltip = value;
			}
		}

		protected UIButton Button
		{
			get
			{
				if (_button == null)
					_button = GetComponentInChildren<UIButton>();
				return _button;
			}
		}

		public void SetTooltipHandler(ITooltipHandler handler_)
		{
			if (Button != null)
				Button.SetTooltipHandler(handler_);
		}

		/// <summary>
		/// Keeps the data; a typed element (UI_ClickableDataElement&lt;T&gt;) shows it through its own SetData(T), which
		/// a call through PoolObject.SetData would not reach.
		/// </summary>
		public override void SetData(object data_)
		{
			_data_ = data_;
			foreach (var face in GetType().GetInterfaces())
				if (face.IsGenericType && face.GetGenericTypeDefinition() == typeof(ISetData<>) && (data_ == null || face.GetGenericArguments()[0].IsInstanceOfType(data_)))
				{
					face.GetMethod("SetData").Invoke(this, new[] { data_ });
					return;
				}
		}

		public override void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
		{
			if (Button != null)
				Button.SetClickEvent(event_, inputButton_);
		}
	}
}
