/*
 * Tooltip source that can be given a handler and exposes its GameObject.
 */
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface ITooltipTarget : ITooltip
	{
		void SetTooltipHandler(ITooltipHandler handler_);

		GameObject GameObject { get; }
	}
}
