using System;
using System.Collections.Generic;
using DALVERO.Core.UI.Internal;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// A list element whose visual is a clickable data element. It keeps the click callbacks, the tooltip and its
	/// handler, and gives them to each visual it spawns.
	/// </summary>
	public class PoolListElement_ClickableDataElement<T> : BaseScrollingPoolListElement, IPoolListElement_ClickableDataElement where T : IClickableDataElement
	{
		[NonSerialized]
		protected Dictionary<PointerEventData.InputButton, Action> _clickEvents = new Dictionary<PointerEventData.InputButton, Action>();
		[NonSerialized]
		protected string _tooltip;
		[NonSerialized]
		protected ITooltipHandler _tooltipHandler;

		/// <summary>
		/// The spawned visual, kept as the base's list object so the list sees it spawned.
		/// </summary>
		protected T _poolObject
		{
			get { return _listObject is T ? (T)_listObject : default(T); }
			set { _listObject = value; }
		}

		public string Tooltip
		{
			get { return _tooltip; }
			set
			{
				_tooltip = value;
				RefreshTooltips();
			}
		}

		public void SetTooltipHandler(ITooltipHandler handler_)
		{
			_tooltipHandler = handler_;
			RefreshTooltips();
		}

		public virtual void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
		{
			_clickEvents[inputButton_] = event_;
			RefreshClickEvents();
		}

		public void SetParams(params object[] data_)
		{
			SetData(data_);
		}

		public override void Respawn()
		{
			base.Respawn();
			RefreshClickEvents();
			RefreshTooltips();
		}

		protected void RefreshClickEvents()
		{
			if (_poolObject == null)
				return;
			foreach (var click in _clickEvents)
				_poolObject.SetClickEvent(click.Value, click.Key);
		}

		protected void RefreshTooltips()
		{
			if (_poolObject == null)
				return;
			_poolObject.SetTooltipHandler(_tooltipHandler);
			if (_tooltip != null)
				_poolObject.Tooltip = _tooltip;
		}
	}
}
