/*
 * Abstract serializable base placing ServiceEntry collection wrappers under
 * CollectionUnityWrapper.
 */
using System;

namespace DALVERO.Core.Generated
{
	[System.SerializableAttribute()]
	public abstract class _ServiceEntry_CollectionWrapperHierarchy : CollectionUnityWrapper
	{
	}
}
