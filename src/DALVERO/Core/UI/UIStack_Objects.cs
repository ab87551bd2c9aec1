using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// An ordered stack of UI objects, such as panels, held under this object. An object leaves the stack when it
	/// despawns.
	/// </summary>
	public class UIStack_Objects<T> : MonoBehaviour where T : MonoBehaviour, IDespawnable
	{
		[NonSerialized]
		protected List<T> _objects = new List<T>();

		/// <summary>
		/// The camera the stack's canvas draws with.
		/// </summary>
		public Camera UICamera { get; set; }

		public int Count
		{
			get { return _objects.Count; }
		}

		/// <summary>
		/// How many objects of the stack are a U.
		/// </summary>
		public int GetCount<U>()
		{
			return _objects.Count(obj => obj is U);
		}

		/// <summary>
		/// Makes an object with the factory and puts it on top of the stack.
		/// </summary>
		public void Add(Func<T> factory_)
		{
			T obj = factory_();
			if (obj != null)
			{
				_Add(obj);
			}
		}

		protected virtual void _Add(T obj_)
		{
			obj_.transform.SetParent(transform, false);
			_objects.Add(obj_);
			obj_.Event_OnDespawn += () => _objects.Remove(obj_);
		}

		/// <summary>
		/// Despawns every object, the top one first.
		/// </summary>
		public void Clear()
		{
			// Despawn raises Event_OnDespawn at once, which changes the list, so a copy is walked.
			foreach (T obj in _objects.ToArray().Reverse())
			{
				if (obj != null)
				{
					obj.Despawn();
				}
			}
			_objects.Clear();
		}
	}
}
