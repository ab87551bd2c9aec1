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

		public override void SetData(object data_)
		{
			_data_ = data_;
		}

		public override void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
		{
			if (Button != null)
				Button.SetClickEvent(event_, inputButton_);
		}
	}
}
