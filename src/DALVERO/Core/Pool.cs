using System;
using System.Collections.Generic;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core
{
	/// <summary>
	/// Spawns copies of pooled assets and takes them back: a despawned copy waits, inactive, under the pool, and is
	/// handed out again by the next spawn of the same asset. Each spawn issues a new handle, which dies when the copy is
	/// despawned or destroyed.
	/// </summary>
	[Serializable]
	[AddComponentMenu("")]
	public class Pool : MonoBehaviour
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private readonly Dictionary<string, Stack<PoolObject>> despawned = new Dictionary<string, Stack<PoolObject>>();
		private readonly Dictionary<int, PoolObject> spawned = new Dictionary<int, PoolObject>();
		private int lastHandle;

		public static Pool instance
		{
			get { return ServiceLocator.instance.Resolve<Pool>(); }
		}

		public bool HandleIsValid(int handle)
		{
			PoolObject poolObject;
			return spawned.TryGetValue(handle, out poolObject) && poolObject != null && poolObject.handle == handle;
		}

		public PoolRef Spawn<T>(PoolObjectSpawnParams parameters) where T : PoolObject
		{
			// A rotation left at its default (all zero) is no rotation.
			var rotation = parameters.Quaternion.Equals(default(Quaternion)) ? Quaternion.identity : parameters.Quaternion;
			var poolObject = TakeDespawned(parameters.Asset) ?? CreateCopy(parameters.Asset, parameters.Position, rotation);
			if (poolObject == null)
				return new PoolRef(parameters, null, 0);

			var t = poolObject.transform;
			t.SetParent(parameters.Parent, parameters.WorldPositionStays);
			if (parameters.Parent == null || parameters.WorldPositionStays)
			{
				t.position = parameters.Position;
				t.rotation = rotation;
			}
			else
			{
				t.localPosition = parameters.Position;
				t.localRotation = rotation;
			}

			poolObject.handle = ++lastHandle;
			spawned[poolObject.handle] = poolObject;
			poolObject.gameObject.SetActive(true);
			if (parameters.ManagedEntry != null && poolObject is _ISetDataBase)
				((_ISetDataBase)poolObject).SetData(parameters.ManagedEntry);
			poolObject.OnSpawn();
			foreach (var part in poolObject.parts)
				part.OnSpawn();
			return new PoolRef(parameters, poolObject as T, poolObject.handle);
		}

		public PoolObjectExtents GetExtents(PoolObjectSpawnParams parameters)
		{
			var prefab = AssetManager.instance.Get<PoolObject>(parameters.Asset);
			return prefab == null ? null : prefab.Extents;
		}

		private PoolObject TakeDespawned(AssetManagerRef asset)
		{
			Stack<PoolObject> waiting;
			if (asset.IsValid && despawned.TryGetValue(asset.Name, out waiting))
				while (waiting.Count > 0)
				{
					var poolObject = waiting.Pop();
					if (poolObject != null)
						return poolObject;
				}
			return null;
		}

		private PoolObject CreateCopy(AssetManagerRef asset, Vector3 position, Quaternion rotation)
		{
			var prefab = AssetManager.instance.Get<PoolObject>(asset);
			if (prefab == null)
			{
				if (logger.IsErrorEnabled)
					logger.Error("Pool: " + asset + " is not a pooled asset.");
				return null;
			}
			var poolObject = Instantiate(prefab, position, rotation);
			poolObject.name = prefab.name;
			poolObject.asset = asset;
			// Pooled objects inside the prefab (a list in a dialog) live and die with the copy.
			poolObject.parts = Array.FindAll(poolObject.GetComponentsInChildren<PoolObject>(true), part => part != poolObject);
			poolObject.OnPreseed();
			foreach (var part in poolObject.parts)
				part.OnPreseed();
			return poolObject;
		}

		/// <summary>
		/// Takes a copy back: its handle dies, and the next spawn of its asset hands it out again.
		/// </summary>
		internal void Return(PoolObject poolObject, bool disableObject, bool moveObject)
		{
			spawned.Remove(poolObject.handle);
			poolObject.handle = 0;
			Stack<PoolObject> waiting;
			if (!despawned.TryGetValue(poolObject.asset.Name, out waiting))
				despawned[poolObject.asset.Name] = waiting = new Stack<PoolObject>();
			waiting.Push(poolObject);
			if (disableObject)
				poolObject.gameObject.SetActive(false);
			if (moveObject)
				poolObject.transform.SetParent(transform, false);
		}

		/// <summary>
		/// Lets a copy go for good: its handle dies and it is not handed out again.
		/// </summary>
		internal void Forget(PoolObject poolObject)
		{
			spawned.Remove(poolObject.handle);
			poolObject.handle = 0;
		}
	}
}
