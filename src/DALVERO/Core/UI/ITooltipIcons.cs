/*
 * Supplies a sequence of image entries to show alongside a tooltip.
 */
using System.Collections.Generic;

namespace DALVERO.Core.UI
{
	public interface ITooltipIcons
	{
		IEnumerable<IDisplayImage> TooltipIcons { get; }
	}
}
