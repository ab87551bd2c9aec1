/*
 * Pooled object that accepts data and redeclares a settable Extents.
 */
using UnityEngine;

namespace DALVERO.Core.UI
{
	public interface IScrollingListObject : IPoolObject, _ISetDataBase
	{
		PoolObjectExtents Extents { get; set; }
	}
}
