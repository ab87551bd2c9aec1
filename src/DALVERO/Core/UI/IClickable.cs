/*
 * Binds a click callback to a pointer button, defaulting to Left.
 */
using System;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface IClickable
	{
		void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left);
	}
}
