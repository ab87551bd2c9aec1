/*
 * Contract for a pooled list element that mirrors Unity component members: transforms, GameObject
 * and component lookup. It also covers pool and asset references, extents, the spawn and despawn
 * lifecycle, setup under a parent, and position setters.
 */
using UnityEngine;
using DALVERO.Core;
using System;
using DALVERO.SharedCore;

namespace DALVERO.Core.UI
{
	public interface IListElement
	{
		Transform transform { get; }
		RectTransform rectTransform { get; }
		GameObject gameObject { get; }

		T GetComponent<T>();
		Component GetComponent(Type compType_);

		/// <summary>
		/// These are nullable, so an element may have no pool or asset reference.
		/// </summary>
		PoolRef? PoolRef { get; }
		AssetManagerRef? AssetRef { get; }

		PoolObjectExtents Extents { get; set; }

		bool IsSpawned();

		void Respawn();

		void Despawn(bool disablePoolObject_);
		void Despawn();

		void DestroyElement();

		void _Init(AssetManagerRef? assetRef_, Transform parent_);

		void SetLocalOrAnchoredPosition(Vector3 pos_);
		void AddLocalOrAnchoredPosition(Vector3 pos_);
	}
}
