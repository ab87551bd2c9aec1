/*
 * Read-only tooltip text for anything that can show a tooltip.
 */
using UnityEngine;
using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;

namespace DALVERO.Core.UI
{
	public interface ITooltip
	{
		string Tooltip { get; }
	}
}
