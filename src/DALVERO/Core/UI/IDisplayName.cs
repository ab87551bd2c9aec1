/*
 * Tooltip source that also supplies a display name string.
 */
namespace DALVERO.Core.UI
{
	public interface IDisplayName : ITooltip
	{
		string DisplayName { get; }
	}
}
