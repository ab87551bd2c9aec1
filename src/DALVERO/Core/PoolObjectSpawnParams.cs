/*
 * Carries everything needed to spawn one pooled object (asset, position, rotation, parent, managed
 * entry and extra arguments) as a single value-type bundle.
 */
using UnityEngine;
using DALVERO.SharedCore;

namespace DALVERO.Core
{
	public struct PoolObjectSpawnParams
	{
		public AssetManagerRef Asset;
		public Vector3 Position;
		public Quaternion Quaternion;
		public Transform Parent;
		public bool WorldPositionStays;
		public ManagedEntry ManagedEntry;
		public object[] ExtraParams;

		/// <summary>
		/// The argument order differs from the field order: managedEntry comes before
		/// worldPositionStays.
		/// </summary>
		public PoolObjectSpawnParams(AssetManagerRef assetName, Vector3 position, Quaternion quaternion, Transform parent, ManagedEntry managedEntry, bool worldPositionStays, object[] extraParams)
		{
			this.Asset = assetName;
			this.Position = position;
			this.Quaternion = quaternion;
			this.Parent = parent;
			this.ManagedEntry = managedEntry;
			this.ExtraParams = extraParams;
			this.WorldPositionStays = worldPositionStays;
		}
	}
}
