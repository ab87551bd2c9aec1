/*
 * Severity levels for inspector comments, from None (0) through Error (3).
 */
namespace DALVERO.SharedCore.Attributes
{
	public enum InspectorCommentType
	{
		None = 0,
		Info = 1,
		Warning = 2,
		Error = 3
	}
}
