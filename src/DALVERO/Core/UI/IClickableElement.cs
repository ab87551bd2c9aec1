namespace DALVERO.Core.UI
{
	/// <summary>
	/// An element of a list or dialog that takes click callbacks.
	/// </summary>
	public interface IClickableElement : IClickable
	{
	}
}
