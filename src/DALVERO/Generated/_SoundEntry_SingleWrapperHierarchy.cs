/*
 * Abstract serializable base placing SoundEntry single wrappers under SingleUnityWrapper.
 */
using System;

namespace DALVERO.Generated
{
	[System.SerializableAttribute()]
	public abstract class _SoundEntry_SingleWrapperHierarchy : DALVERO.Core.SingleUnityWrapper
	{
	}
}
