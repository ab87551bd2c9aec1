using System;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// The prefabs a UIListInitializer lays out, each spawned for its managed entry.
	/// </summary>
	[Serializable]
	[GenerateUnityWrapper(false)]
	public class ListInitializerData : ManagedEntry
	{
		[Serializable]
		public class Entry
		{
			public ManagedEntryRef managedEntry;
			public AssetManagerRef prefab;
		}

		public Entry[] entries = new Entry[0];
	}
}
