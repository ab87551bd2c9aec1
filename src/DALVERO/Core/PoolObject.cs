using System;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DALVERO.Core
{
	/// <summary>
	/// The base of pooled objects. Spawned copies of an asset come from the Pool, and go back to it on Despawn to be
	/// handed out again: OnPreseed runs once when the pool makes a copy, OnSpawn on every spawn and OnDespawn on every
	/// despawn.
	/// </summary>
	[Serializable]
	public class PoolObject : MonoBehaviour, IPoolObject
	{
		public enum ExtentsType
		{
			RectTransform,
			Collider2D,
			Collider3D
		}

		/// <summary>
		/// What the extents of this object are measured from.
		/// </summary>
		public ExtentsType extentsType;

		private PoolObjectExtents extents;

		/// <summary>
		/// 0 while the object is not spawned.
		/// </summary>
		internal int handle;

		internal AssetManagerRef asset;

		/// <summary>
		/// The pooled objects inside this copy of the prefab, which spawn and despawn with it.
		/// </summary>
		internal PoolObject[] parts = new PoolObject[0];

		#region Spawning
		public static PoolRef Spawn(AssetManagerRef asset)
		{
			return Spawn(asset, Vector3.zero, Quaternion.identity);
		}

		public static PoolRef Spawn(AssetManagerRef asset, Vector3 position, Quaternion rotation, Transform parent = null, ManagedEntry managedEntry = null)
		{
			return Pool.instance.Spawn<PoolObject>(new PoolObjectSpawnParams(asset, position, rotation, parent, managedEntry, false, null));
		}

		/// <summary>
		/// A ref to an asset that spawns nothing yet: its Extents describe the asset, and Respawn spawns it.
		/// </summary>
		public static PoolRef Stub(AssetManagerRef asset)
		{
			return new PoolRef(new PoolObjectSpawnParams(asset, Vector3.zero, Quaternion.identity, null, null, false, null), null, 0);
		}

		public void Despawn()
		{
			Despawn(false, true, true);
		}

		/// <summary>
		/// Gives the object back to the pool. A preseeding despawn puts a fresh copy away without it having been spawned,
		/// so OnDespawn and Event_OnDespawn are not raised.
		/// </summary>
		public void Despawn(bool preseeding, bool disableObject, bool moveObject)
		{
			if (handle == 0 && !preseeding)
				return;
			if (!preseeding)
			{
				OnDespawn();
				foreach (var part in parts)
					part.OnDespawn();
				if (Event_OnDespawn != null)
					Event_OnDespawn();
			}
			Pool.instance.Return(this, disableObject, moveObject);
		}

		/// <summary>
		/// Destroys the object instead of pooling it.
		/// </summary>
		public void Kill()
		{
			Pool.instance.Forget(this);
			Destroy(gameObject);
		}

		public IAsynchronousResult AsyncDespawn()
		{
			Despawn();
			return AsynchronousResult.Success;
		}

		public bool IsAsyncDespawning
		{
			get { return false; }
		}

		public Action Event_OnDespawn { get; set; }

		public virtual void OnPreseed()
		{
		}

		public virtual void OnSpawn()
		{
		}

		public virtual void OnDespawn()
		{
		}
		#endregion

		/// <summary>
		/// Gives the object the data it shows; a subclass that shows data keeps it.
		/// </summary>
		public virtual void SetData(object data_)
		{
		}

		/// <summary>
		/// What a click with that button does; a subclass that can be clicked runs it.
		/// </summary>
		public virtual void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
		{
		}

		public void SetLocalOrAnchoredPosition(Vector3 pos)
		{
			var rectTransform = transform as RectTransform;
			if (rectTransform != null)
				rectTransform.anchoredPosition = pos;
			else
				transform.localPosition = pos;
		}

		public PoolObjectExtents Extents
		{
			get { return extents ?? (extents = PoolObjectExtents.Create(gameObject, extentsType)); }
			set { extents = value; }
		}

		public GameObject GameObject
		{
			get { return gameObject; }
		}

		public Transform Transform
		{
			get { return transform; }
		}

		protected virtual void Update()
		{
		}

		protected virtual void LateUpdate()
		{
		}
	}
}
