/*
 * Tooltip source that also supplies a Sprite to display.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IDisplayImage : ITooltip
	{
		Sprite DisplayImage { get; }
	}
}
