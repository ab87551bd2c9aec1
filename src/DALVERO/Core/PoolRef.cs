/*
 * A copyable handle to one object spawned from the Pool. It keeps the spawn parameters so the
 * object can be spawned again later. Most operations first check the handle through
 * Pool.instance.HandleIsValid. A handle of 0 means this reference has been released.
 */
using System;
using DALVERO.SharedCore;
using UnityEngine;

namespace DALVERO.Core {
  [Serializable]
  public struct PoolRef {
    [SerializeField] private PoolObjectSpawnParams parameters;
    [SerializeField] private PoolObject poolObject;
    [SerializeField] private int handle;
    
    public PoolRef(PoolObjectSpawnParams parameters, PoolObject poolObject, int handle) {
      this.parameters = parameters;
      this.poolObject = poolObject;
      this.handle = handle;
    }

    public AssetManagerRef Asset {
      get { return this.parameters.Asset; }
    }
    
    public bool isValid {
      get { return Pool.instance.HandleIsValid(this.handle); }
    }

    /// <summary>
    /// Unlike GetPoolObject, this and transform do not check the handle, only whether the pooled
    /// object is still alive as a Unity object.
    /// </summary>
    public GameObject gameObject {
      get {
        var poolObjectCached = this.poolObject;
        
        return poolObjectCached != null ? poolObjectCached.gameObject : null;
      }
    }

    public void SetLocalOrAnchoredPosition(Vector3 pos) {
      if (this.poolObject != null) {
        this.poolObject.SetLocalOrAnchoredPosition(pos);
      }
    }

    public Transform transform {
      get {
        var poolObjectCached = this.poolObject;

        return poolObjectCached != null ? poolObjectCached.transform : null;
      }
    }

    public T GetPoolObject<T>() where T : class, IPoolObject {
      return Pool.instance.HandleIsValid(this.handle) ? this.poolObject as T : default(T);
    }
    
    /// <summary>
    /// The handle is zeroed before the call and in both branches, so this copy is released even if
    /// it was already invalid. Because PoolRef is a struct, other copies keep their own handle.
    /// </summary>
    public void Despawn(bool preseeding = false, bool disableObject = true, bool moveObject = true) {
      if (this.handle != 0 && Pool.instance.HandleIsValid(this.handle)) {
        this.handle = 0;
        this.poolObject.Despawn(preseeding, disableObject, moveObject);
      }
      else {
        this.handle = 0;
      }
    }

    public void Kill() {
      if (this.handle != 0 && Pool.instance.HandleIsValid(this.handle)) {
        this.handle = 0;
        this.poolObject.Kill();
      }
      else {
        this.handle = 0;
      }
    }

    /// <summary>
    /// Spawns a new object only when the current handle is no longer valid, and points this copy at
    /// it. If the handle is still valid, this copy is left unchanged and a default reference with
    /// handle 0 is returned.
    /// </summary>
    public PoolRef Respawn() {
      if (!Pool.instance.HandleIsValid(this.handle)) {
        var poolRef = Pool.instance.Spawn<PoolObject>(this.parameters);
        this.poolObject = poolRef.poolObject;
        this.handle = poolRef.handle;

        return poolRef;
      }

      return new PoolRef();
    }

    public PoolObjectExtents Extents {
      get {
        return Pool.instance.GetExtents(this.parameters);
      }
    }
  }
}
