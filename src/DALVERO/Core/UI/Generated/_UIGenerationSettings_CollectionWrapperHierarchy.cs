/*
 * Abstract serializable base placing UIGenerationSettings collection wrappers under
 * CollectionUnityWrapper.
 */
using System;

namespace DALVERO.Core.UI.Generated
{
	[System.SerializableAttribute()]
	public abstract class _UIGenerationSettings_CollectionWrapperHierarchy : CollectionUnityWrapper
	{
	}
}
