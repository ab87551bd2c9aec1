/*
 * Abstract serializable base placing UIGenerationSettings single wrappers under
 * SingleUnityWrapper.
 */
using System;

namespace DALVERO.Core.UI.Generated
{
	[System.SerializableAttribute()]
	public abstract class _UIGenerationSettings_SingleWrapperHierarchy : SingleUnityWrapper
	{
	}
}
