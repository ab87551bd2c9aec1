/*
 * Lists the UnityWrappers that EntryManagerProcessor loads and stores, skipping null entries.
 */
using UnityEngine;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
	[System.Serializable]
	public class ResourceList : ScriptableObject
	{
		public List<UnityWrapper> resources = new List<UnityWrapper>();
	}
}
