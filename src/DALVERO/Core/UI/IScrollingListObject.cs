using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IScrollingListObject
	{
		/// <summary>
		/// Same signature as IPoolObject.Extents, so one property implements both.
		/// </summary>
		PoolObjectExtents Extents { get; set; }
	}
}
