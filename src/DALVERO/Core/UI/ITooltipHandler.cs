/*
 * Holds the ITooltip currently targeted; it can be read and set.
 */
namespace DALVERO.Core.UI
{
	public interface ITooltipHandler
	{
		ITooltip Target { get; set; }
	}
}
