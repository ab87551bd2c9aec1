using System;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core
{
	/// <summary>
	/// Holds one pooled element as its child, filling its own rectangle at ElementScale.
	/// </summary>
	[Serializable]
	[AddComponentMenu("")]
	public class PoolObjectSpawner : MonoBehaviour
	{
		private PoolRef child;

		public AssetManagerRef ElementPrefab { get; set; }

		public Vector3 ElementScale { get; set; } = Vector3.one;

		public bool IsSpawned
		{
			get { return child.isValid; }
		}

		public ELEM GetChild<ELEM>() where ELEM : PoolObject
		{
			return child.GetPoolObject<ELEM>();
		}

		public PoolObject Spawn(bool respawn)
		{
			return Spawn<PoolObject>(respawn);
		}

		public T Spawn<T>(bool respawn) where T : PoolObject
		{
			return Spawn<T>(ElementPrefab, respawn);
		}

		/// <summary>
		/// Spawns the prefab as the child; an element already spawned is kept unless respawn is set.
		/// </summary>
		public T Spawn<T>(AssetManagerRef prefab, bool respawn) where T : PoolObject
		{
			if (IsSpawned)
			{
				if (!respawn)
					return GetChild<T>();
				Despawn();
			}
			child = PoolObject.Spawn(prefab, Vector3.zero, Quaternion.identity, transform);
			var element = GetChild<T>();
			if (element != null)
			{
				var rect = element.transform as RectTransform;
				if (rect != null)
				{
					rect.anchorMin = Vector2.zero;
					rect.anchorMax = Vector2.one;
					rect.sizeDelta = Vector2.zero;
					rect.anchoredPosition = Vector2.zero;
				}
				element.transform.localScale = ElementScale;
			}
			return element;
		}

		public void Despawn()
		{
			child.Despawn();
		}
	}
}
