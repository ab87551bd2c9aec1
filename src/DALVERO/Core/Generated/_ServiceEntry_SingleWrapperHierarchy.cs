/*
 * Abstract serializable base placing ServiceEntry single wrappers under SingleUnityWrapper.
 */
using System;

namespace DALVERO.Core.Generated
{
	[System.SerializableAttribute()]
	public abstract class _ServiceEntry_SingleWrapperHierarchy : SingleUnityWrapper
	{
	}
}
