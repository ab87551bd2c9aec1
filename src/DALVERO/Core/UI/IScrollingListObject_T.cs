namespace DALVERO.Core.UI
{
	/// <summary>
	/// A list object that takes its data typed.
	/// </summary>
	public interface IScrollingListObject<in T> : IScrollingListObject, ISetData<T>
	{
	}
}
