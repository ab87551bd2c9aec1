/*
 * Abstract serializable base placing SoundEntry collection wrappers under CollectionUnityWrapper.
 */
using System;

namespace DALVERO.Generated
{
	[System.SerializableAttribute()]
	public abstract class _SoundEntry_CollectionWrapperHierarchy : DALVERO.Core.CollectionUnityWrapper
	{
	}
}
