/*
 * Contract for a pooled scene object that can be despawned and carries PoolObjectExtents. It
 * exposes its GameObject and Transform, plus Unity-style component lookups by generic type or by
 * Type.
 */
using System;
using UnityEngine;
using DALVERO.Core.UI;

namespace DALVERO.Core
{
	public interface IPoolObject : IDespawnable
	{
		PoolObjectExtents Extents { get; set; }

		GameObject GameObject { get; }
		Transform Transform { get; }

		T GetComponent<T>();
		T GetComponentInChildren<T>();
		T[] GetComponents<T>();
		T[] GetComponentsInChildren<T>();

		Component GetComponent(Type t);
		Component GetComponentInChildren(Type t);
		Component[] GetComponents(Type t);
		Component[] GetComponentsInChildren(Type t);
	}
}
