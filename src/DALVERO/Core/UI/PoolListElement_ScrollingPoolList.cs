/*
 * Implements a pooled list element that hosts a nested ScrollingPoolList on its own GameObject and
 * feeds it a list of child elements. Add and SetData append children to the element's data, set
 * _needsUpdate and resize the element from the children's bounds; the data reaches the nested list
 * later, in LateUpdate or at once in Respawn. _isListSpawned is the shared spawned flag that
 * SetData, Respawn, Despawn and DestroyElement set or clear. _UpdateExtents reads
 * ScrollingPoolList, so the nested list must exist, through _Init or SetData, before children are
 * added.
 */
using DALVERO.Core.UI.Internal;
using DALVERO.SharedCore;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
[ExecuteInEditMode]
public class PoolListElement_ScrollingPoolList : BaseScrollingPoolListElement, IPoolObject, IScrollingListObject<IList<IListElement>>
{
    /// <summary>
    /// Reinterprets the base class's stored data as a list of elements; a stored object of another
    /// type makes the getter throw InvalidCastException.
    /// </summary>
    protected IList<IListElement> _data { get => (IList<IListElement>)base._data; set => base._data = value; } 
    protected ScrollingPoolList _poolObject { get => _listObject as ScrollingPoolList;  set => _listObject = value; }
    /// <summary>
    /// Null means the bounds have not been computed since the last SetData; _UpdateExtents creates
    /// it lazily, so Extents can return null before the first Add.
    /// </summary>
    protected PoolObjectExtents _extents;

    #region BaseScrollingPoolListElement Overrides
    public override PoolObjectExtents Extents
    {
        get => _extents;
        set => _extents = value;
    }

    public virtual Transform Transform => transform;

    AsynchronousResult _asyncDespawnRoutine;
    public bool IsAsyncDespawning => _asyncDespawnRoutine != null && !_asyncDespawnRoutine.IsDone;

    public Action Event_OnDespawn { get; set; }

    /// <summary>
    /// Several Add calls in one frame only set this flag, so LateUpdate hands the data to the
    /// nested list once.
    /// </summary>
    protected bool _needsUpdate = false;
    bool _isListSpawned = false;

    #region IClickable
    public virtual void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left)
    {
    }
    #endregion

    #region _ISetDataBase Implementation
    #region ISetData<IList<IListElement>> Implementation
    public IList<IListElement> Data { get => _data; set => _data = value; }
    public int Count => Data == null ? 0 : Data.Count;
    #endregion

    #region IScrollingListObject<IList<IListElement>> Implementation
    /// <summary>
    /// Resets extents so _UpdateExtents recomputes them from scratch, clears the child list and the
    /// old data, then takes the new data; the child list itself is refreshed in the next LateUpdate.
    /// </summary>
    public virtual void SetData(IList<IListElement> data_)
    {
        _extents = null;
        _CreateChildList();
        _isListSpawned = true;
        _needsUpdate = true;
        // The nested list is created just above, so this dereference and the extents update inside
        // Add cannot hit a missing list.
        ScrollingPoolList.Clear();
        // A new list is assigned instead of clearing the old one, so a list previously handed in
        // through Data is left unmodified.
        _data = new List<IListElement>();
        this.Add(data_);
    }
    #endregion
    #endregion IScrollingListObject<IList<IListElement>> Implementation

    #region IScrollingListObject Implementation
    public ScrollingPoolList ScrollingPoolList { get => _poolObject; set => _poolObject = value; }

    /// <summary>
    /// LateUpdate runs after every Update of the frame, so children added during that frame are
    /// pushed in one batch.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (_needsUpdate)
        {
            if (_poolObject == null) { _CreateChildList(); }
            _poolObject.SetData(Data);
            _needsUpdate = false;
        }
    }
    #endregion IScrollingListObject Implementation

    /// <summary>
    /// A null element is ignored; the data list is created on first use.
    /// </summary>
    public void Add(IListElement element_)
    {
        if (element_ == null)
        {
            return;
        }

        if (Data == null)
        {
            _data = new List<IListElement>();
        }

        Data.Add(element_);

        _needsUpdate = true;
        _UpdateExtents();
    }

    /// <summary>
    /// Elements are copied one by one into the element's own list, so the caller's list is not
    /// kept.
    /// </summary>
    public void Add<ELEM>(IList<ELEM> elements_) where ELEM : IListElement
    {
        if (elements_ == null)
        {
            return;
        }

        if (_data == null)
        {
            _data = new List<IListElement>();
        }

        foreach (ELEM element_i in elements_)
        {
            _data.Add(element_i);
        }

        _needsUpdate = true;
        _UpdateExtents();
    }

    /// <summary>
    /// When no routine is running, the result is marked succeeded and Despawn runs synchronously
    /// before returning; otherwise the shared Failure result is returned.
    /// </summary>
    public virtual IAsynchronousResult AsyncDespawn()
    {
        if (!IsAsyncDespawning)
        {
            var result = new AsynchronousResult();
            result.Succeed();
            Despawn();
            return result;
        }
        return AsynchronousResult.Failure;
    }

    /// <summary>
    /// Children are despawned only when the child list exists and there is data.
    /// </summary>
    public override void Despawn()
    {
        // The flag is cleared first, so IsSpawned reports false even when there is no nested list
        // or data. The children are despawned but Data is kept, so Respawn can hand the same
        // elements back.
        _isListSpawned = false;
        if (_poolObject != null && Data != null)
        {
            foreach (IListElement ele_i in Data)
            {
                ele_i.Despawn();
            }
        }
    }

    public override void DestroyElement()
    {
        _isListSpawned = false;
        base.DestroyElement();
    }

    public override DAT GetData<DAT>()
    {
        return base.GetData<DAT>();
    }

    public override bool IsSpawned()
    {
        return _isListSpawned;
    }

    /// <summary>
    /// Creates the nested list if missing, pushes the current Data and forces an immediate DoUpdate
    /// instead of waiting for LateUpdate.
    /// </summary>
    public override void Respawn()
    {
        _isListSpawned = true;
        _CreateChildList();
        _poolObject.SetData(Data);
        _poolObject.DoUpdate(true);
    }
    #endregion BaseScrollingPoolListElement Overrides

    #region Private Helper Functions

    /// <summary>
    /// Along the scroll axis the children's half-extents are summed; across it the largest is
    /// taken. Below MinimumExpandCount, each missing slot is padded with the last child's
    /// half-extent. Example, vertical: three children with extents.y 10 and extents.x 50, 40, 30,
    /// MinimumExpandCount 5: vGrowth 30, expandCost (5 - 3) * 10 = 20, size (100, 100, 0).
    /// </summary>
    void _UpdateExtents()
    {
        if (_extents == null)
        {
            _extents = new PoolObjectExtents();
        }

        float vGrowth = 0f;
        float hGrowth = 0f;

        if (ScrollingPoolList.ScrollDirection == ScrollingPoolList.ScrollingDirection.Vertical)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                vGrowth += Data[i].Extents.Bounds.extents.y;
                hGrowth = Mathf.Max(hGrowth, Data[i].Extents.Bounds.extents.x);
            }

            // Zero padding when there is no data or the count already reaches MinimumExpandCount.
            float expandCost = Data == null || Data.Count == 0 ? 0 : Data.Count >= ScrollingPoolList.MinimumExpandCount ? (0) :
                ((ScrollingPoolList.MinimumExpandCount - Data.Count) * Data[Data.Count - 1].Extents.Bounds.extents.y);

            _extents.Bounds = new Bounds(Vector3.zero, new Vector3(
                hGrowth * 2,
                (vGrowth + expandCost) * 2,
                0f));
        }
        else
        {
            for (int i = 0; i < Data.Count; i++)
            {
                hGrowth += Data[i].Extents.Bounds.extents.x;
                vGrowth = Mathf.Max(vGrowth, Data[i].Extents.Bounds.extents.y);
            }

            float expandCost = Data == null || Data.Count == 0 ? 0 : Data.Count >= ScrollingPoolList.MinimumExpandCount ? (0) :
                ((ScrollingPoolList.MinimumExpandCount - Data.Count) * Data[Data.Count - 1].Extents.Bounds.extents.x);

            _extents.Bounds = new Bounds(Vector3.zero, new Vector3(
                (hGrowth + expandCost) * 2,
                vGrowth * 2,
                0f));
        }

        // The rect takes the full size of the computed bounds.
        rectTransform.sizeDelta = _extents.Bounds.size;
    }

    /// <summary>
    /// Adds the nested list only once. AutoUpdate is off here, and the data reaches it through the
    /// explicit SetData and DoUpdate calls in LateUpdate and Respawn; one element per row and First
    /// alignment on both axes.
    /// </summary>
    void _CreateChildList()
    {
        if (_poolObject == null)
        {
            _poolObject = gameObject.AddComponent<ScrollingPoolList>();
            _poolObject.ExpandListToElements = true;
            _poolObject.AutoUpdate = false;
            _poolObject.MaxElementsPerRow = 1;
            _poolObject.SetAlignment(ScrollingPoolList.AlignmentType.First, ScrollingPoolList.AlignmentType.First);
        }
    }
    #endregion Private Helper Functions

    /// <summary>
    /// The base setup runs first; the nested list is then created so later Add calls can read
    /// ScrollingPoolList.
    /// </summary>
    public override void _Init(AssetManagerRef? assetRef_, Transform parent_)
    {
        base._Init(assetRef_, parent_);
        _CreateChildList();
    }

    #region IPoolObject
    /// <summary>
    /// These explicit interface members forward to the Component lookups of this object.
    /// </summary>
    T IPoolObject.GetComponent<T>() => base.GetComponent<T>();
    T IPoolObject.GetComponentInChildren<T>() => base.GetComponentInChildren<T>();
    T[] IPoolObject.GetComponents<T>() => base.GetComponents<T>();
    T[] IPoolObject.GetComponentsInChildren<T>() => base.GetComponentsInChildren<T>();
    Component IPoolObject.GetComponent(Type t) => base.GetComponent(t);
    Component IPoolObject.GetComponentInChildren(Type t) => base.GetComponentInChildren(t);
    Component[] IPoolObject.GetComponents(Type t) => base.GetComponents(t);
    Component[] IPoolObject.GetComponentsInChildren(Type t) => base.GetComponentsInChildren(t);
    GameObject IPoolObject.GameObject => GameObject;
    #endregion
}
}
