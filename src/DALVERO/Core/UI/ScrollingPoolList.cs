using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using DALVERO.SharedCore.Attributes;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Assert = UnityEngine.Assertions.Assert;

using DALVERO.SharedCore;
using DALVERO.Core.UI.Internal;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	/// <summary>
	/// PoolList is a method for displaying many (practically infinite) amounts of objects with minimal actual object creation overhead.
	/// We create a pool of generic objects to enumerate these lists, and each list actually contains multiple lists.
	/// 
	/// This presumably has less overhead than spawning objects within a grid/layout group or something on onenable; spawning and
	/// despawning assigned objects via triggering (OnTriggerEnter2d/OnTriggerExit2d) per object.  Possible rough edges if the user 
	/// scrolls too hard / too fast to catch the trigger.
	/// </summary>
	[ExecuteInEditMode]
	[Serializable]
	public class ScrollingPoolList : MonoBehaviour, IPoolObject, IDespawnable, _ISetDataBase, IClickable, IScrollingListObject, IScrollingListObject<IList<IListElement>>, ISetData<IList<IListElement>>
	{
		#region types
		public enum ScrollingDirection { Vertical, Horizontal, }
		public enum AlignmentType { First, Middle, Last }
		public enum ListElementMode { Local_Scale_Mode, Anchor_Mode, Custom_Mode, }
		#endregion

		#region Scrollbar Props
		[SerializeField]
		private AlignmentType _primaryAlignmentType;
		[SerializeField]
		private AlignmentType _secondaryAlignmentType;
		[SerializeField]
		private ScrollRect _scrollRect;
		[SerializeField]
		private ScrollingDirection _scrollingDirection;

		[SerializeField, HideInInspector]
		private bool _shouldAutoSpawnPreviewInEditor;

		[SerializeField, InspectorButton("_CreateScrollbar", "Create Scrollbar", true)]
		private UIScrollbar _scrollBar;

		public ScrollingDirection ScrollDirection { get { return _scrollingDirection; } }
		public UIScrollbar ScrollBar { get { return _scrollBar; } set { _scrollBar = value; if (value != null) value.Event_SetScrollPercentage = this.ScrollToPercent; } }
		/// <summary>
		/// Spawned object async despawn management
		/// </summary>
		private AsynchronousResult _asyncDespawnRoutine = null;
		public bool IsAsyncDespawning { get { return _asyncDespawnRoutine != null && !_asyncDespawnRoutine.IsDone; } }
		#endregion
		private void _CreateScrollbar()
		{
		}

		#region Properties
		public bool AutoUpdate { get { return _autoUpdate; } set { _autoUpdate = value; } }

		[SerializeField]
		protected ListElementMode _elemMode = ListElementMode.Local_Scale_Mode;
		[System.NonSerialized]
		protected ListElementMode _lastElemMode = ListElementMode.Local_Scale_Mode;
		public ListElementMode ElementMode
		{
			get { return _elemMode; }
			set
			{
				// _lastElemMode is kept equal to the mode set through this property. Setting the
				// same value does not force a relayout.
				if (_elemMode != value)
				{
					_elemMode = value;
					_lastElemMode = value;
					DoUpdate(true);
				}
			}
		}

		[System.NonSerialized]
		private int _minimumExpandCount = 1;
		public int MinimumExpandCount
		{
			get { return _minimumExpandCount; }
			set
			{
				if (_minimumExpandCount != value)
				{
					_minimumExpandCount = value;
					DoUpdate(true);
				}
			}
		}

		[SerializeField, Tooltip("Whether there is an image-mask hiding elements outside of this object's bounds, disabling may improve performance")]
		private bool _maskEnabled = true;
		public bool MaskEnabled
		{
			get { return _maskEnabled; }
			// Toggles only existing components. _maskEnabled is never written here, so Init and
			// _RefreshMaskSpawned still read the serialized value.
			set
			{
				if (_mask != null)
				{
					_mask.enabled = value;
				}
				if (_maskImage != null)
				{
					_maskImage.enabled = value;
				}
			}
		}

		[SerializeField, Tooltip("How many elements will be on each row of the list; WARNING less performant with rows with more than one element")]
		private int _maxElementsPerRow = 1;
		public int MaxElementsPerRow
		{
			get { return _maxElementsPerRow; }
			set
			{
				if (_maxElementsPerRow != value)
				{
					_SetMaxElementsPerRow(value);
					DoUpdate(true);
				}
			}
		}

		[SerializeField, Tooltip("Expands this object's bounds to that of the total size of all contained elements")]
		private bool _expandListToElements;
		public bool ExpandListToElements
		{
			get { return _expandListToElements; }
			set
			{
				if (_expandListToElements != value)
				{
					// Takes effect on the next DoUpdate rather than immediately.
					_needsUpdate = true;
					_expandListToElements = value;
				}
			}
		}

		[System.NonSerialized]
		private bool _needsUpdate;

        public IList<IListElement> Data { get { return _elements; } }

		[SerializeField, Tooltip("The scale of each list element; set automatically if AutoScale is enabled")]
		private Vector3 _elementScale = new Vector3();

		[SerializeField, Tooltip("Ensures that the list gets properly updated on object Update() / LateUpdate() messages, otherwise, DoUpdate() must be called manually")]
		private bool _autoUpdate = true;

		[System.NonSerialized]
		internal RectTransform _parentTransform;
		[System.NonSerialized]
		private RectTransform _scrollRectTransform;
		[System.NonSerialized]
		private RectTransform _elementParentTransform;

		[System.NonSerialized]
		private Image _maskImage;

		[System.NonSerialized]
		private Mask _mask;

		[System.NonSerialized]
		private List<IListElement> _elements = new List<IListElement>();

		[System.NonSerialized]
		private Vector3 _scrollEnd = new Vector3();
		[System.NonSerialized]
		private Vector3 _scrollStart = new Vector3();

		public float ScrollSensitivity
		{
			get
			{
				if (_scrollRect != null)
				{
					return _scrollRect.scrollSensitivity;
				}
				else
				{
					return 0.0f;
				}
			}
			set
			{
				if (_scrollRect != null)
				{
					_scrollRect.scrollSensitivity = value;
				}
			}
		}

		[System.NonSerialized]
		private Vector3 _lastScrollRectPosition = new Vector3();

		[System.NonSerialized]
		private float _scrollbarViewablePercentage = 1.0f;

		[System.NonSerialized]
		private Dictionary<Type, List<IListElement>> _elementCache = new Dictionary<Type, List<IListElement>>();

		protected int _lastSpawnedIndex = -1;
		#endregion

		#region IPoolObject
		protected PoolObjectExtents _extents = null;
		/// <summary>
		/// Extents / bounds information for this object. Should be in terms of normal rect orientation (this may be weird for list elements because of the parent 
		/// scale rotating the extents in terms of rect orientation)
		/// </summary>
		public PoolObjectExtents Extents
		{
			get
			{
				// Created lazily from the current rect. Later rect changes are not reflected until
				// _extents is replaced.
				if (_extents == null)
				{
					_extents = new PoolObjectExtents();
					_extents.Bounds = new Bounds(_parentTransform.rect.center, _parentTransform.rect.size);
				}
				return _extents;
			}
			set
			{
				_extents = value;
			}
		}

		public GameObject GameObject
		{
			get
			{
				return gameObject;
			}
		}
		public Transform Transform
		{
			get
			{
				return transform;
			}
		}

		public Action Event_OnDespawn { get; set; }

		public void Despawn()
		{
		}

		public IAsynchronousResult AsyncDespawn()
		{
			// Despawning finishes at once with an already succeeded result. If a despawn is in
			// progress, the shared Failure result is returned.
			if (!IsAsyncDespawning)
			{
				AsynchronousResult result = new AsynchronousResult();
				result.Succeed();
				Despawn();
				return result;
			}
			else
			{
				return AsynchronousResult.Failure;
			}
		}
		#endregion

		#region IDataSetter
		public void SetData(object data_)
		{
			// Any non-list or null object is ignored silently.
			if (data_ != null && typeof(IList<IListElement>).IsAssignableFrom(data_.GetType()))
			{
				SetData((IList<IListElement>)data_);
			}
		}
		public void SetData(IList<IListElement> data_)
		{
			var iter = data_.GetEnumerator();
			// Pass one removes, back to front, the current elements not found in data_ by
			// reference, so RemoveAt does not shift indices still to be visited. The cost is
			// O(n*m).
			for (int i = _elements.Count - 1; i >= 0; --i)
			{
				iter = data_.GetEnumerator();
				bool missing = true;
				while (iter.MoveNext())
				{
					if (iter.Current == _elements[i])
					{
						missing = false;
						break;
					}
				}
				if (missing)
				{
					this.RemoveAt(i);
				}
			}

			iter = data_.GetEnumerator();
			while (iter.MoveNext())
			{
				bool missing = true;
				for (int i = 0; i < _elements.Count; ++i)
				{
					if (_elements[i] == iter.Current)
					{
						missing = false;
						break;
					}
				}
				// Pass two appends new, non-null items in data_ order. Items that were already
				// present keep their old position rather than following data_ order, and
				// duplicates in data_ are added only once.
				if (missing && iter.Current != null)
				{
					this.Insert(_elements.Count, iter.Current);
				}
			}

			_needsUpdate = true;
		}
		#endregion

		#region IClickable Implementation
		public void SetClickEvent(Action event_, PointerEventData.InputButton inputButton_)
		{
		}
		#endregion

		#region Touch-Happy Functions
		/// <summary>
		/// Removes an element at a particular index from the list and despawns it.  The elements will certainly need re-placement.
		/// </summary>
		/// <param name="index_"></param>
		public void RemoveAt(int index_)
		{
			if (index_ < 0 || index_ >= _elements.Count)
			{
				return;
			}

			var elem = _elements[index_];
			// Cached before removal so that nested row lists can recurse into their own children
			// while the element is still reachable.
			_MoveToCache(elem);
			_elements.RemoveAt(index_);
			_needsUpdate = true;
		}

		private void _MoveToCache(IListElement elem_)
		{
			if (elem_ is IListElement)
			{
				// Row wrappers are not pooled. Their children go back to this list's per-type
				// cache, and then the wrapper itself is destroyed.
				var asPoolList = elem_ as PoolListElement_ScrollingPoolList;
				if (asPoolList != null)
				{
					var asPoolListData = asPoolList.Data;
					if (asPoolListData != null)
					{
						for (int i = 0; i < asPoolListData.Count; ++i)
						{
							_MoveToCache(asPoolListData[i]);
						}
					}

					asPoolList.DestroyElement();
				}
				else
				{
					if (!_elementCache.ContainsKey(elem_.GetType()))
					{
						_elementCache[elem_.GetType()] = new List<IListElement>();
					}
					_elementCache[elem_.GetType()].Add(elem_);
					elem_.Despawn();
					// Pooled elements are reparented under this object and parked far outside any
					// viewport, so they neither render in view nor take part in layout until
					// _CreateElem reuses them.
					elem_.transform.SetParent(transform);
					elem_.transform.localPosition = new Vector3(99999.0f, 99999.0f, 0.0f);
				}
			}
		}
		
		/// <summary>
		/// Adds an asset to the list, spawns it and returns it; if the asset is really an IListElement we'll
		/// update the list like normal, but if not we need to likely wrap our asset as one, i.e. PoolListElement_ClickableDataElement
		/// </summary>
		public void Add(AssetManagerRef asset_)
		{
			Insert(_elements.Count, asset_);
		}
		/// <summary>
		/// Adds a prefab asset to the list, spawns it as ELEM (which is an IListElement) and returns it; 
		/// </summary>
		public ELEM Add<ELEM>(AssetManagerRef asset_)
			where ELEM : IListElement
		{
			return Insert<ELEM>(_elements.Count, asset_);
		}
		/// <summary>
		/// Adds count_ assets to the list, spawns them as ELEMs (which are IListElements) and returns them
		/// </summary>
		public List<ELEM> Add<ELEM>(AssetManagerRef asset_, int count_)
			where ELEM : IListElement
		{
			return Insert<ELEM>(_elements.Count, asset_, count_);
		}

		/// <summary>
		/// Returns all ListElements in a composite list object. As these could be wrapped in lists of the same
		/// type, the array will contain the _leaf nodes_ of the PoolListElements, and not the PoolListElements themselves
		/// </summary>
		/// <returns></returns>
		public List<IListElement> GetListElements(bool inReverse_ = false)
		{
			return GetListElements<IListElement>(inReverse_);
		}
		/// <summary>
		/// Returns all ListElements in a composite list object of the specified type. As these could be wrapped in lists of the same
		/// type, the array will contain the _leaf nodes_ of the PoolListElements, and not the PoolListElements themselves
		/// </summary>
		/// <returns></returns>
		public List<ELEM> GetListElements<ELEM>(bool inReverse_ = false)
			where ELEM : IListElement
		{
			List<ELEM> ret = new List<ELEM>(_elements.Count);
			var myType = typeof(ELEM);
			if (inReverse_)
			{
				for (int i = _elements.Count - 1; i >= 0; --i)
				{
					var elem = _elements[i];
					var checkType = elem.GetType();
					// Row wrappers are unpacked into their leaf elements, as GetElements does,
					// unless rows are what is asked for.
					if (elem is PoolListElement_ScrollingPoolList && !typeof(PoolListElement_ScrollingPoolList).IsAssignableFrom(myType))
					{
						ret.AddRange(((PoolListElement_ScrollingPoolList)elem).ScrollingPoolList.GetListElements<ELEM>(inReverse_));
					}
					else if (myType == checkType || myType.IsAssignableFrom(checkType))
					{
						ret.Add((ELEM)elem);
					}
				}
			}
			else
			{
				for (int i = 0; i < _elements.Count; ++i)
				{
					var elem = _elements[i];
					var checkType = elem.GetType();
					if (elem is PoolListElement_ScrollingPoolList && !typeof(PoolListElement_ScrollingPoolList).IsAssignableFrom(myType))
					{
						ret.AddRange(((PoolListElement_ScrollingPoolList)elem).ScrollingPoolList.GetListElements<ELEM>(inReverse_));
					}
					else if (myType == checkType || myType.IsAssignableFrom(checkType))
					{
						ret.Add((ELEM)elem);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// returns the number of elements in the list
		/// </summary>
		public int ElementCount
		{
			get
			{
				return _elements.Count;
			}
		}

		/// <summary>
		/// Enumerates the ELEM objects in this list and its child lists; 
		/// note that these are the LEAF NODES of all lists and will not be the List objects themselves.
		/// </summary>
		/// <returns>the enumerator of the ELEM objects</returns>
		public IEnumerator<ELEM> GetElements<ELEM>(bool inReverse_ = false)
		{
			if (inReverse_)
			{
				// When ELEM is itself a row-list type, rows are yielded directly instead of
				// recursing into their leaves.
				if (typeof(PoolListElement_ScrollingPoolList).IsAssignableFrom(typeof(ELEM)))
				{
					for (int i = _elements.Count - 1; i >= 0; --i)
					{
						if (_elements[i] is ELEM)
						{
							yield return (ELEM)_elements[i];
						}
					}
				}
				else
				{
					for (int i = _elements.Count - 1; i >= 0; --i)
					{
						if (_elements[i] is PoolListElement_ScrollingPoolList)
						{
							// Recursion yields the leaves of nested lists in the same order as
							// this list, so the reverse order holds across the whole tree.
							var subRet = ((PoolListElement_ScrollingPoolList)_elements[i]).ScrollingPoolList.GetElements<ELEM>(inReverse_);
							while (subRet.MoveNext())
							{
								yield return subRet.Current;
							}
						}
						else if (typeof(ELEM).IsAssignableFrom(_elements[i].GetType()))
						{
							yield return (ELEM)_elements[i];
						}
					}
				}
			}
			else
			{
				if (typeof(PoolListElement_ScrollingPoolList).IsAssignableFrom(typeof(ELEM)))
				{
					for (int i = 0; i < _elements.Count; ++i)
					{
						if (_elements[i] is ELEM)
						{
							yield return (ELEM)_elements[i];
						}
					}
				}
				else
				{
					for (int i = 0; i < _elements.Count; ++i)
					{
						if (_elements[i] is PoolListElement_ScrollingPoolList)
						{
							var subRet = ((PoolListElement_ScrollingPoolList)_elements[i]).ScrollingPoolList.GetElements<ELEM>(inReverse_);
							while (subRet.MoveNext())
							{
								yield return subRet.Current;
							}
						}
						else if (typeof(ELEM).IsAssignableFrom(_elements[i].GetType()))
						{
							yield return (ELEM)_elements[i];
						}
					}
				}
			}
		}

		public List<PoolRef> GetElements()
		{
			List<PoolRef> ret = new List<PoolRef>(_elements.Count);
			for (int i = 0; i < _elements.Count; ++i)
			{
				var elem = _elements[i];
				// Elements without a PoolRef still take up a slot, so indices match _elements.
				ret.Add(elem.PoolRef ?? new PoolRef());
			}
			return ret;
		}

		/// <summary>
		/// Convenience method; Inserts an element of type ELEM by default (PoolListElement_ClickableDataElement) at the integral location. <see cref="Insert"/> for more information
		/// </summary>
		public void Insert(int index_, AssetManagerRef asset_)
		{
			Insert<PoolListElement_ClickableDataElement>(index_, asset_);
		}

		/// <summary>
		/// Insert an Asset to the list at a particular index. This is extremely useful when we are generating our element lists from a table
		/// or other data structure;  We pass this object an asset_ (which is a PRefab) which we spawn, deserialize and wrap it as an ELEM, which are IListElements 
		/// (they must be, of course, for the list to manage it). Finally, we properly re-layout the list and return the new ELEM. We do not manage the
		/// lifetime of the wrapped item, which is of type T, only the wrapping item (the Prefab), so users are expected to despawn their asset_ when it is removed or swapped out.
		/// </summary>
		/// <param name="index_">index to add into our list so that it lives in sort order</param>
		/// <param name="asset_">the actual thing we need to wrap as an ELEM (which is an IListElement) and insert into our indices</param>
		/// <returns>the newly instantiated ELEM wrapper, which the user is responsible for populating with their actual object.</returns>
		public ELEM Insert<ELEM>(int index_, AssetManagerRef asset_) where ELEM : IListElement
		{
			// The index is clamped to [0, Count]. Negative values prepend and values that are too
			// large append.
			index_ = index_ < 0 ? 0 : (index_ <= _elements.Count ? index_ : _elements.Count);
			
			ELEM element;
			if (this.MaxElementsPerRow > 1)
			{
				PoolListElement_ScrollingPoolList rowList = null;
				// Searched in reverse, so a new element fills the last non-full row. index_ is
				// only used when a new row has to be created.
				var elemEnumerator = GetElements<PoolListElement_ScrollingPoolList>(true);
				while (elemEnumerator.MoveNext())
				{
					if (elemEnumerator.Current != null && elemEnumerator.Current.ScrollingPoolList != null && elemEnumerator.Current.Count < this.MaxElementsPerRow)
					{
						rowList = elemEnumerator.Current;
						break;
					}
				}
				//create a new PoolList to track the elements we're putting inside the parent list
				bool needsInsert = rowList == null;
				if (rowList == null)
				{
					rowList = _CreateRow();
				}
				element = _CreateElem<ELEM>(asset_, rowList.transform);
				rowList.Add(element);
				if (needsInsert)
				{
					Insert(index_, rowList);
				}
				else
				{
					this._needsUpdate = true;
				}
			}
			else
			{
				element = _CreateElem<ELEM>(asset_, _elementParentTransform);
				Insert(index_, element);
			}

			return element;
		}

		/// <summary>
		/// Convenience method; Inserts an element of type ELEM by default (PoolListElement_ClickableDataElement) at the integral location. <see cref="Insert"/> for more information
		/// </summary>
		public List<PoolListElement_ClickableDataElement> Insert(int insertionIndex_, AssetManagerRef asset_, int count_)
		{
			return Insert<PoolListElement_ClickableDataElement>(insertionIndex_, asset_, count_);
		}

		/// <summary>
		/// Insert count_ asset_s to the list at a particular index. This is extremely useful when we are creating elements from a table
		/// or other data structure;  We pass this object an asset_ (which is a PRefab) which we spawn, deserialize and wrap it as an ELEM, which are IListElements 
		/// (they must be, of course, for the list to manage it).
		/// </summary>
		/// <param name="insertionIndex_">index to add into our list so that it lives in sort order</param>
		/// <param name="asset_">the actual thing we need to wrap as an ELEM (which is an IListElement) and insert into our indices</param>
		/// <param name="count_">the number of assets we want to instnatiate and wrap</param>
		public List<ELEM> Insert<ELEM>(int insertionIndex_, AssetManagerRef asset_, int count_)
			where ELEM : IListElement
		{
			insertionIndex_ = insertionIndex_ < 0 ? 0 : (insertionIndex_ <= _elements.Count ? insertionIndex_ : _elements.Count);

			List<ELEM> generated = new List<ELEM>();
			if (this.MaxElementsPerRow > 1)
			{
				int instanceCount = 0;
				while (instanceCount < count_)
				{
					var subList = _CreateRow();
					List<ELEM> subElems = new List<ELEM>();
					// Each pass fills one new row with up to MaxElementsPerRow elements. Example:
					// count 5 with 2 per row gives rows of 2, 2 and 1, inserted one after another
					// from insertionIndex_.
					for (int i = 0; i < this.MaxElementsPerRow && instanceCount < count_; ++i, ++instanceCount)
					{
						// Elements are created under the row's parent, not the row itself. Adding
						// them to the row then reparents them through Insert.
						var elem_ = _CreateElem<ELEM>(asset_, subList.transform.parent);
						subElems.Add(elem_);
						generated.Add(elem_);
					}
					subList.Add<ELEM>(subElems);
					Insert(insertionIndex_, subList);
					++insertionIndex_;
				}
			}
			else
			{
				for (int i = 0; i < count_; ++i)
				{
					var elem_ = _CreateElem<ELEM>(asset_, _elementParentTransform);
					this.Insert(insertionIndex_, elem_);
					++insertionIndex_;
					generated.Add(elem_);
				}
			}
			return generated;
		}

		public float GetScrollingRange()
		{
			if (_scrollingDirection == ScrollingDirection.Vertical)
			{
				return _scrollStart.y - _scrollEnd.y;
			}
			else
			{
				return _scrollStart.x - _scrollEnd.x;
			}
		}
		#endregion

		#region private

		/// <summary>
		/// Adds an ELEM to our list, but _this_ list does not manage the lifetime of the ELEM except to destroy them / despawn them when the list is cleared
		/// Mostly, this should be called when adding an object derived from ELEM, but it is exposed for composite lists to add other lists,
		/// and _those_ lists should be ELEM objects.
		/// </summary>
		/// <param name="index_">the index to add the list, sort order</param>
		/// <param name="elem_">the item to add</param>
		public virtual void Insert(int index_, IListElement elem_)
		{
			if (typeof(IListElement).IsAssignableFrom(elem_.GetType()))
			{
				var asIListElement = elem_ as IListElement;
				UnityEngine.Assertions.Assert.IsNotNull(asIListElement);
				{
					asIListElement.transform.SetParent(_elementParentTransform);
					// The index is clamped to [0, Count], so out-of-range values append or prepend
					// instead of throwing.
					this._elements.Insert(index_ < 0 ? 0 : (index_ < this._elements.Count ? index_ : this._elements.Count), asIListElement);
					_needsUpdate = true;
					// Keeps the spawn anchor pointing at the same element after an insert before
					// it. Removals do not adjust it; RemoveAt relies on the bounds check in
					// _SpawnAppropriateElements.
					if(index_ < this._lastSpawnedIndex)
					{
						++_lastSpawnedIndex;
					}
				}
			}
		}

		public void Clear()
		{
			_lastSpawnedIndex = -1;
			for (int i = 0; i < _elements.Count; ++i)
			{
				var elem = _elements[i];
				if (elem != null)
				{
					_MoveToCache(elem);
				}
			}
			this._elements.Clear();
		}

		public void ScrollToPercent(float percent)
		{
			// Clamped to [0,1]. 0 is _scrollEnd and 1 is _scrollStart.
			percent = percent < 0.0f ? 0.0f : (percent > 1.0f ? 1.0f : percent);
			if (_scrollRectTransform != null)
			{
				_scrollRectTransform.localPosition = _scrollEnd + (_scrollStart - _scrollEnd) * percent;
			}
		}

		public void ScrollToElement(int elementIndex)
		{
			// Clamped to the valid range; an empty list has nothing to scroll to.
			if (_elements.Count == 0)
			{
				return;
			}
			elementIndex = elementIndex < 0 ? 0 : (elementIndex < _elements.Count ? elementIndex : _elements.Count - 1);
			var scale = _scrollRectTransform.localScale;
			// Y is flipped so that an element below the origin scrolls the content upward to show
			// it.
			scale.y *= -1;
			_scrollRectTransform.localPosition = Vector2.Scale(_elements[elementIndex].transform.localPosition, scale);
		}

		/// <summary>
		/// method that ensures that our elements calls spawn:
		/// Calling spawn on elements that are already spawned may cause double spawn errors as the target object attempts
		/// to double spawn / bind their extension objects, so calling despawn / spawn here is explicitly _not_ done for
		/// every list item
		/// </summary>
		public void _SpawnAppropriateElements()
		{
			// Incremental path: starts from the last known spawned index and walks outward in both
			// directions. Each walk stops at the first out-of-bounds element, so the work stays
			// near the visible window. This assumes the elements are laid out monotonically along
			// the scroll axis; after a jump that leaves the anchor out of view, the full scan runs.
			if (_lastSpawnedIndex >= 0 && _lastSpawnedIndex < _elements.Count && _elements[_lastSpawnedIndex].IsSpawned() && _IsElementWithinSpawningBounds(_elements[_lastSpawnedIndex], _elements[_lastSpawnedIndex].Extents))
			{
				var spawnedIx = _lastSpawnedIndex;
				{
					// The downward walk includes spawnedIx itself. The upward walk below starts at
					// spawnedIx + 1, so no index is checked twice.
					for (int i = spawnedIx; i >= 0; --i)
					{
						var elem = _elements[i];
						if (!_IsElementWithinSpawningBounds(elem, elem.Extents))
						{
							if (elem.IsSpawned())
							{
								elem.Despawn();
							}
							// Only the first out-of-bounds element on each side is despawned
							// before stopping. Elements further out that were spawned earlier are
							// left as they are until a later walk reaches them.
							break;
						}
						else if (!elem.IsSpawned())
						{
							elem.Respawn();
						}
						_lastSpawnedIndex = i;
					}
				}

				{
					for (int i = spawnedIx + 1; i < _elements.Count; ++i)
					{
						var elem = _elements[i];
						if (!_IsElementWithinSpawningBounds(elem, elem.Extents))
						{
							if (elem.IsSpawned())
							{
								elem.Despawn();
							}
							break;
						}
						else if (!elem.IsSpawned())
						{
							elem.Respawn();
						}
						_lastSpawnedIndex = i;
					}
				}
			}
			else
			{
				// Full scan, used when there is no valid anchor. _lastSpawnedIndex ends as the
				// last index respawned during this pass, and stays unchanged if nothing needed
				// respawning.
				for (int i = 0; i < _elements.Count; ++i)
				{
					var elem = _elements[i];
					if (!_IsElementWithinSpawningBounds(elem, elem.Extents))
					{
						if (elem.IsSpawned())
						{
							elem.Despawn();
						}
					}
					else if (!elem.IsSpawned())
					{
						elem.Respawn();
						this._lastSpawnedIndex = i;
					}
				}
			}
		}

		/// <summary>
		/// Returns true if the element's bounds are within the spawning bounds of this list, false otherwise.
		/// Note: Ignores masking, i.e. specifically is checking against _parentTransform's rect
		/// </summary>
		/// <param name="elem_"> the list element object to check if within our spawning bounds</param>
		/// <returns>true if within bounds, false if not</returns>
		private bool _IsElementWithinSpawningBounds(IListElement elem_, PoolObjectExtents elemExtents_)
		{
			// Half-size of the viewport in parent space, compared with the element position after
			// composing the content and element-parent offsets and scales. Only the scroll axis is
			// tested; the mask is ignored.
			Vector2 parentExtents = Vector2.Scale(_parentTransform.localScale, _parentTransform.rect.size / 2.0f);
			Vector2 localPosition = Vector2.Scale(_parentTransform.localScale, (Vector2)_scrollRectTransform.localPosition + Vector2.Scale(_scrollRectTransform.localScale, ((Vector2)_elementParentTransform.localPosition + Vector2.Scale(_elementParentTransform.localScale, elem_.transform.localPosition))));
			if(
				(_scrollingDirection == ScrollingDirection.Vertical && (localPosition.y + elemExtents_.y * _elementScale.y < -parentExtents.y || localPosition.y - elemExtents_.y * _elementScale.y > parentExtents.y))
					|| (_scrollingDirection == ScrollingDirection.Horizontal && (localPosition.x + elemExtents_.x * _elementScale.x < -parentExtents.x || localPosition.x - elemExtents_.x * _elementScale.x > parentExtents.x)))
			{
				return false;
			}
			return true;
		}

		private Vector3 _vec3_noZ = new Vector3(1, 1, 0);

		private Vector2 _maxElementSize = Vector2.one;
		public void SetAlignment(AlignmentType primaryAlignment_, AlignmentType secondaryAlignment_)
		{
			this._primaryAlignmentType = primaryAlignment_;
			this._secondaryAlignmentType = secondaryAlignment_;
			DoUpdate(true);
		}

		private void _RefreshMaskSpawned()
		{
			if (this.MaskEnabled)
			{
				if (_mask == null)
				{
					_mask = this.gameObject.AddComponent<Mask>();
					_mask.showMaskGraphic = false;
					_mask.hideFlags = HideFlags.HideInInspector;
				}
				if (_maskImage == null)
				{
					_maskImage = this.gameObject.AddComponent<Image>();
				}
			}
			else
			{
				if (_mask != null)
				{
					DestroyImmediate(_mask, false);
					_mask = null;
				}
				if (_maskImage != null)
				{
					DestroyImmediate(_maskImage, false);
					_maskImage = null;
				}
			}
		}

		private ELEM _CreateElem<ELEM>(AssetManagerRef? asset_, Transform transform_) where ELEM : IListElement
		{
            // Reuses the most recently cached element of exactly type ELEM, taking it from the end
            // of the list so removal is O(1). The cache is keyed by runtime type, so a subtype
            // cached under its own type is not found when asking for a base type.
            if (_elementCache.ContainsKey(typeof(ELEM)))
            {
                var elements = _elementCache[typeof(ELEM)];
                if (elements != null && elements.Count > 0)
                {
                    ELEM createdElem = (ELEM)elements[elements.Count - 1];
                    elements.RemoveAt(elements.Count - 1);
                    createdElem._Init(asset_, transform_);
                    return createdElem;
                }
            }
            return BaseScrollingPoolListElement.Create<ELEM>(asset_, transform_);
        }
		#endregion
		
		protected virtual void OnEnable()
		{
			Init(_maskEnabled);
		}

		private bool hasInit = false;
		
		/// <summary>
		/// Initialization method; Needs to be called at least once, during our OnEnable (since often the object gets disabled before being destroyed); 
		/// It is technically safe to call this more than once, however, as it checks for objects already existing against itself to
		/// preserve the instance integrity of objects such as the scrolling rect.
		/// </summary>
		/// <param name="requireMask_">Enables "Masking" of objects outside of our premise</param>
		public void Init(bool requireMask_ = true)
		{
			//ensure that if we have been disabled or wiped out somehow (such as a rebuild) that we re-create our visual elements
			if(_scrollRect == null || _scrollRectTransform == null || _elementParentTransform == null)
			{
				Clear();
				this.hasInit = false;
			}
			if (hasInit)
			{
				return;
			}
			this.hasInit = true;
			if (_scrollRect == null)
			{
				// ScrollRect is created at runtime and reused after that. The transparent Image
				// gives it a raycast target so drag input reaches it.
				_scrollRect = (new GameObject("ScrollRect")).AddComponent<ScrollRect>();
                _scrollRect.gameObject.layer = gameObject.layer;
			}
			if (_scrollRect != null)
			{
				var image = _scrollRect.GetComponent<Image>();
				if (image == null)
				{
					image = _scrollRect.gameObject.AddComponent<Image>();
					image.sprite = null;
					image.overrideSprite = null;
					image.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
				}
			}
			_scrollRect.transform.SetParent(gameObject.transform, false);
			
			_parentTransform = GetComponent<RectTransform>();
			if (_parentTransform == null)
			{
				_parentTransform = gameObject.AddComponent<RectTransform>();
			}
			
			_scrollRectTransform = _scrollRect.GetComponent<RectTransform>();
			if(_scrollRectTransform == null)
			{
				_scrollRectTransform = _scrollRect.gameObject.AddComponent<RectTransform>();
			}

			if (_elementParentTransform == null)
			{
				_elementParentTransform = (new GameObject("ElementParent")).AddComponent<RectTransform>();
				_elementParentTransform.gameObject.layer = _scrollRect.gameObject.layer;
			}
			_elementParentTransform.SetParent(_scrollRectTransform);
			Util.ResetTransform(_elementParentTransform);
			
			// The content is the ScrollRect's own transform, with elements under ElementParent as
			// its child.
			_scrollRect.content = _scrollRectTransform;
			_mask = gameObject.GetComponent<Mask>();
			_maskImage = gameObject.GetComponent<Image>();
			if(MaskEnabled)
			{
				if (_mask == null)
				{
					_mask = gameObject.AddComponent<Mask>();
				}
				if (_maskImage == null)
				{
					_maskImage = gameObject.AddComponent<Image>();
				}
			}

			if (_mask != null)
			{
				_mask.showMaskGraphic = false;
				_mask.hideFlags = HideFlags.HideInInspector;
			}

			var renderer = GetComponent<CanvasRenderer>();
			if (renderer != null)
			{
				renderer.hideFlags = HideFlags.HideInInspector;
			}
			
			// A zero scale would collapse every element, so it starts at one.
			if(_elementScale == default(Vector3) || _elementScale == Vector3.zero)
			{
				_elementScale = Vector3.one;
			}
			
			if (_scrollBar != null)
			{
				_scrollBar.Event_SetScrollPercentage = this.ScrollToPercent;
			}
		}

		protected virtual void Update()
		{
			if (_autoUpdate)
			{
				DoUpdate();
			}
		}

		public void DoUpdate(bool forceUpdate_ = false)
		{
			if (!hasInit)
			{
				Init();
			}

			if (forceUpdate_)
			{
				_needsUpdate = true;
			}

			// Extents are resized before rescaling and layout, because both read
			// _parentTransform.rect.
			if(_needsUpdate && _expandListToElements)
			{
				_ExpandExtentsToElements();
			}

			this._RescaleElements();
			
			if(_needsUpdate)
			{
				// With the list expanded to fit its elements, ScrollRect input is switched off,
				// since there is nothing to scroll.
				_scrollRect.enabled = !this._expandListToElements;
				_scrollRect.horizontal = _scrollingDirection == ScrollingDirection.Horizontal;
				_scrollRect.vertical = _scrollingDirection == ScrollingDirection.Vertical;
				_UpdateElements();
			}

			//flush info;
			if (_scrollRectTransform != null)
			{
				if (_needsUpdate || _lastScrollRectPosition != _scrollRectTransform.localPosition)
				{
					if(ScrollBar != null)
					{
						// Equal limits mean there is nothing to scroll. Reporting 0 here avoids
						// dividing by zero in the percent formula.
						if(_scrollEnd != _scrollStart)
						{
							float percent = 0.0f;
							if (_scrollingDirection == ScrollingDirection.Horizontal)
							{
								var pos = _scrollRectTransform.localPosition;
								// Percent is 0 at _scrollEnd and 1 at _scrollStart, the same
								// mapping ScrollToPercent uses in the other direction.
								percent = (pos.x - _scrollEnd.x) / (_scrollStart.x - _scrollEnd.x);
							}
							else
							{
								percent = (_scrollRectTransform.localPosition.y - _scrollEnd.y) / (_scrollStart.y - _scrollEnd.y);
							}
							ScrollBar.SetScrollPercent(percent, _scrollbarViewablePercentage);
						}
						else
						{
							ScrollBar.SetScrollPercent(0, _scrollbarViewablePercentage);
						}
					}

					// Bit flags, one per axis side; the values fit within a byte.
					const byte LEFT_POS = 0x0001;
					const byte TOP_POS = 0x0002;
					const byte LEFT_NEG = 0x0004;
					const byte TOP_NEG = 0x0008;
					byte boundsCheck = 0x0000;

					// The four flags record which side the content has been pulled past. The clamp
					// below snaps each axis back to the nearer limit, End on the positive side and
					// Start on the negative side, and leaves an axis unchanged when it is inside
					// the range.
					if(_scrollRectTransform.anchoredPosition.x > _scrollEnd.x)
					{
						boundsCheck |= LEFT_POS;
					}
					if(_scrollRectTransform.anchoredPosition.y < _scrollEnd.y)
					{
						boundsCheck |= TOP_POS;
					}

					if(_scrollRectTransform.anchoredPosition.x < _scrollStart.x)
					{
						boundsCheck |= LEFT_NEG;
					}
					if(_scrollRectTransform.anchoredPosition.y > _scrollStart.y)
					{
						boundsCheck |= TOP_NEG;
					}

					if(boundsCheck != 0)
					{
						_scrollRectTransform.anchoredPosition = new Vector3((boundsCheck & LEFT_POS) != 0 ? _scrollEnd.x : ( (boundsCheck & LEFT_NEG) != 0 ? _scrollStart.x : _scrollRectTransform.anchoredPosition.x), 
							(boundsCheck & TOP_POS) != 0 ? _scrollEnd.y : ( (boundsCheck & TOP_NEG) != 0 ? _scrollStart.y : _scrollRectTransform.anchoredPosition.y));
					}

					// The position is recorded after clamping, so a clamp alone does not trigger
					// another refresh on the next frame.
					_lastScrollRectPosition = _scrollRectTransform.localPosition;

					_SpawnAppropriateElements();
				}
			}

			// Z is flattened every frame whether or not anything changed. This keeps content and
			// elements on the canvas plane after drags or external moves.
			_scrollRectTransform.localPosition = Vector3.Scale(_scrollRectTransform.localPosition, _vec3_noZ);
			_elementParentTransform.localPosition = Vector3.Scale(_elementParentTransform.localPosition, _vec3_noZ);

			// Cleared last, so every branch above that tests _needsUpdate sees the same value
			// during this call.
			_needsUpdate = false;
		}

		/// <summary>
		/// This is the primary update loop to place children within our list
		/// </summary>
		private void _UpdateElements()
		{
			Vector3 totalExtents;
			switch (_elemMode)
			{
				case ListElementMode.Local_Scale_Mode: this._UpdateElements_LocalScale_Mode(out totalExtents); break;
				case ListElementMode.Anchor_Mode: this._UpdateElements_Anchor_Mode(out totalExtents); break;
				case ListElementMode.Custom_Mode: this._UpdateElements_Custom_Mode(out totalExtents); break;
				default: totalExtents = Vector3.zero; break; //never happens
			}
			// Visible fraction used to size the scrollbar handle. If totalExtents is zero on the
			// scroll axis (no elements), this divides by zero and gives Infinity or NaN.
			_scrollbarViewablePercentage = Mathf.Abs(_scrollingDirection == ScrollingDirection.Vertical ? _parentTransform.rect.size.y / totalExtents.y : _parentTransform.rect.size.x / totalExtents.x);
			var scrollDirection = _scrollingDirection == ScrollingDirection.Vertical ? -Vector2.up : Vector2.right;

			if (_elements.Count > 0)
			{
				// _scrollEnd is the content position at the first element; _scrollStart then moves
				// by one viewport minus the scaled total length along the scroll axis. Example,
				// vertical, viewport height 100, content length 300, unit scales, element parent
				// at the origin: _scrollEnd.y is 50 and _scrollStart.y is 250.
				_scrollEnd = Vector2.Scale(scrollDirection, -0.5f * _parentTransform.rect.size + Vector2.Scale(_scrollRectTransform.localScale, _elementParentTransform.localPosition));
				_scrollStart = (Vector2)_scrollEnd + Vector2.Scale(scrollDirection, _parentTransform.rect.size) - Vector2.Scale(_scrollRectTransform.localScale, (Vector2)_elementParentTransform.localPosition + Vector2.Scale(_elementParentTransform.localScale, Vector3.Scale(totalExtents, scrollDirection)));
				// Clamps _scrollStart so it never passes _scrollEnd on the scroll axis. When the
				// content is shorter than the viewport the two become equal and the range is zero.
				_scrollStart = new Vector3(_scrollStart.x > _scrollEnd.x ? _scrollEnd.x : _scrollStart.x, _scrollStart.y < _scrollEnd.y ? _scrollEnd.y : _scrollStart.y);
			}

			//only anchors if we actually have extra space to display
			if (_scrollRectTransform != null)
			{
				_scrollRectTransform.anchorMin = _scrollRectTransform.anchorMax = Vector2.one * 0.5f;
				// Content is sized to the viewport across the scroll axis and to twice
				// totalExtents along it.
				_scrollRectTransform.sizeDelta = new Vector2(_scrollingDirection == ScrollingDirection.Vertical ? _parentTransform.rect.size.x : totalExtents.x * 2.0f, _scrollingDirection == ScrollingDirection.Horizontal ? _parentTransform.rect.size.y : totalExtents.y * 2.0f);
			}

			//change alignment if we don't have enough items/size to display
			Vector3 move = Vector3.zero;
			if(_scrollingDirection == ScrollingDirection.Vertical)
			{
				// Alignment only applies when the content is shorter than the viewport. Both
				// limits move together, so the range stays zero and the content sits at First,
				// Middle or Last.
				if(totalExtents.y < _parentTransform.rect.height)
				{
					switch(_primaryAlignmentType)
					{
						case AlignmentType.Last:
							move = new Vector3(0, -(_parentTransform.rect.height - totalExtents.y), 0);
							break;
						case AlignmentType.Middle:
							move = new Vector3(0, -(_parentTransform.rect.height - totalExtents.y) * 0.5f, 0);
							break;
						default:
						case AlignmentType.First:
							move = Vector3.zero;
							break;
					}
				}
			}
			else
			{
				if(totalExtents.x < _parentTransform.rect.width)
				{
					switch(_primaryAlignmentType)
					{
						case AlignmentType.Last:
							move = new Vector3(_parentTransform.rect.width - totalExtents.x, 0, 0);
							break;
						case AlignmentType.Middle:
							move = new Vector3((_parentTransform.rect.width - totalExtents.x) * 0.5f, 0, 0);
							break;
						default:
						case AlignmentType.First:
							move = Vector3.zero;
							break;
					}
				}
			}
			_scrollStart += move;
			_scrollEnd += move;
		}

		/// <summary>
		/// The parameter is the per-row element count, applied to existing rows and to later
		/// inserts.
		/// </summary>
		private void _SetMaxElementsPerRow(int elementsPerRow_)
		{
			// Flattens existing rows into their leaf elements and sets the new per-row count
			// before rebuilding through SetData. The leaves move, so the old rows let go of them
			// and are removed without sending them to the cache. With one per row the leaves
			// become direct children; with more they are wrapped in new rows of elementsPerRow_ each.
			List<IListElement> elements = new List<IListElement>();
			for (int i = 0; i < _elements.Count; ++i)
			{
				if (_elements[i] is PoolListElement_ScrollingPoolList)
				{
					((PoolListElement_ScrollingPoolList)_elements[i]).ScrollingPoolList.MinimumExpandCount = elementsPerRow_;
					var iter = (((PoolListElement_ScrollingPoolList)_elements[i]).Data ?? new List<IListElement>()).GetEnumerator();
					while (iter.MoveNext())
					{
						elements.Add(iter.Current);
					}
					((PoolListElement_ScrollingPoolList)_elements[i]).Data = new List<IListElement>();
					((PoolListElement_ScrollingPoolList)_elements[i]).ScrollingPoolList._elements.Clear();
				}
				else
				{
					elements.Add(_elements[i]);
				}
			}
			_maxElementsPerRow = elementsPerRow_;
			if (elementsPerRow_ > 1)
			{
				// Direct children go into the new rows, so they leave this list as they are.
				_elements.RemoveAll(elem => !(elem is PoolListElement_ScrollingPoolList));
				List<IListElement> rows = new List<IListElement>();
				for (int i = 0; i < elements.Count; i += elementsPerRow_)
				{
					var rowList = _CreateRow();
					rowList.Add(elements.GetRange(i, Math.Min(elementsPerRow_, elements.Count - i)));
					rows.Add(rowList);
				}
				elements = rows;
			}
			this.SetData(elements);
			DoUpdate(true);
		}

		/// <summary>
		/// Creates an empty row for MaxElementsPerRow elements.
		/// </summary>
		private PoolListElement_ScrollingPoolList _CreateRow()
		{
			var rowList = _CreateElem<PoolListElement_ScrollingPoolList>(null, _elementParentTransform);
			rowList.ScrollingPoolList.MinimumExpandCount = this._maxElementsPerRow;
			// A row runs perpendicular to this list, so horizontal scrolling gets vertical
			// rows and vice versa. MinimumExpandCount makes a partly filled row keep the
			// width of a full row.
			rowList.ScrollingPoolList._scrollingDirection = this._scrollingDirection == ScrollingPoolList.ScrollingDirection.Horizontal ? ScrollingDirection.Vertical : ScrollingDirection.Horizontal;
			rowList.ScrollingPoolList.MaskEnabled = false;
			return rowList;
		}

		private void _RescaleElements(bool forceUpdate_ = false)
		{
			switch (_elemMode)
			{
				case ListElementMode.Local_Scale_Mode:
					{
						if (_elements.Count > 0)
						{
							// Starting at Vector2.one keeps the maximum at least 1 on both axes,
							// so the division below never divides by zero.
							_maxElementSize = Vector2.one;
							for (int i = 0; i < _elements.Count; ++i)
							{
								var extents = _elements[i].Extents;
								_maxElementSize = new Vector2(_maxElementSize.x < extents.Bounds.size.x ? extents.Bounds.size.x : _maxElementSize.x, _maxElementSize.y < extents.Bounds.size.y ? extents.Bounds.size.y : _maxElementSize.y);
								_elements[i].transform.localPosition = Vector3.Scale(_elements[i].transform.localPosition, _vec3_noZ);
							}
							Vector2 rectSize = new Vector2(_parentTransform.rect.size.x / _scrollRectTransform.localScale.x, _parentTransform.rect.size.y / _scrollRectTransform.localScale.y);
							// The scale is chosen so the widest element fills the viewport across
							// the scroll axis. Example, vertical: a viewport 400 wide and a widest
							// element 200 wide give a scale of 2.
							Vector2 normalizedElemExtents = new Vector2(rectSize.x / _maxElementSize.x, rectSize.y / _maxElementSize.y);
							var origElemScale = this._elementScale;
							if (_scrollingDirection == ScrollingDirection.Vertical)
							{
								this._elementScale = Vector3.one * normalizedElemExtents.x;
							}
							else
							{
								this._elementScale = Vector3.one * normalizedElemExtents.y;
							}

							// Layout is redone only when the scale actually changes, so a steady
							// list does not relayout every frame from this path.
							if (origElemScale != this._elementScale || forceUpdate_)
							{
								_UpdateElements();
							}
						}
						break;
					}
				case ListElementMode.Anchor_Mode:
					{
						// In anchor mode, size comes from the anchors rather than from scale, so
						// both parent scales are reset to 1 and a relayout runs on every call.
						this._elementScale = Vector3.one; //1:1 element mapping for anchors; they scale themselves
						if (_scrollRectTransform != null)
						{
							_scrollRectTransform.localScale = Vector3.one;
						}
						if (_elementParentTransform != null)
						{
							_elementParentTransform.localScale = Vector3.one;
							if (_scrollingDirection == ScrollingDirection.Vertical)
							{
								_elementParentTransform.anchorMin = new Vector2(0.0f, 0.5f);
								_elementParentTransform.anchorMax = new Vector2(1.0f, 0.5f);
								_elementParentTransform.sizeDelta = Vector2.zero;
							}
							else
							{
								_elementParentTransform.anchorMin = new Vector2(0.5f, 0.0f);
								_elementParentTransform.anchorMax = new Vector2(0.5f, 1.0f);
								_elementParentTransform.sizeDelta = Vector2.zero;
							}
						}

						this._UpdateElements();
						break;
					}
				case ListElementMode.Custom_Mode:
				default:
					break;
			}
		}

		private void _UpdateElements_LocalScale_Mode(out Vector3 totalExtents_)
		{
			Vector2 totalOffset = Vector2.zero;
			totalExtents_ = Vector3.zero;
			if (_elements.Count == 0)
			{
				return;
			}

			Vector2 scrollDirection = _scrollingDirection == ScrollingDirection.Vertical ? -Vector2.up : Vector2.right;
			for (int i = 0; i < _elements.Count; ++i)
			{
				IListElement elem = _elements[i];
				var extents = elem.Extents;
				Vector3 elemlocalSize; //note note note: this is not normal extents (i.e. size.x + size.x = 2 * size.x)

				if (_scrollingDirection == ScrollingDirection.Vertical)
				{
					// Half of the element's length along the scroll axis. It is added before
					// placement, to reach the element's centre, and again after placement, to
					// reach the next element's start. Example: extents.y 30 with centre 0 at scale
					// 1 steps 30 down, places the element, then steps 30 more.
					elemlocalSize = (extents.y - extents.center.y) * scrollDirection * this._elementScale.y;
				}
				else
				{
					elemlocalSize = (extents.x - extents.center.x) * scrollDirection * this._elementScale.x;
				}

				totalOffset += (Vector2)elemlocalSize;

				Vector2 secondaryAlignment;
				switch (_scrollingDirection)
				{
					case ScrollingDirection.Vertical:
						{
							switch (_secondaryAlignmentType)
							{
								case AlignmentType.First:
									{
										// First puts the element's near edge at the viewport's
										// left or bottom edge, Last puts its far edge at the
										// opposite edge, and Middle centres it.
										secondaryAlignment = Vector2.right * (_elementScale.x * elem.Extents.x - _parentTransform.rect.size.x / 2.0f);
										break;
									}
								case AlignmentType.Middle:
									{
										secondaryAlignment = Vector2.zero;
										break;
									}
								case AlignmentType.Last:
									{
										secondaryAlignment = Vector2.right * (_parentTransform.rect.size.x / 2.0f - _elementScale.x * elem.Extents.x);
										break;
									}
								default:
									{
										secondaryAlignment = Vector2.zero;
										break;
									}
							}
							break;
						}
					case ScrollingDirection.Horizontal:
						{
							switch (_secondaryAlignmentType)
							{
								case AlignmentType.First:
									{
										secondaryAlignment = Vector2.up * (_elementScale.y * elem.Extents.y - _parentTransform.rect.size.y / 2.0f);
										break;
									}
								case AlignmentType.Middle:
									{
										secondaryAlignment = Vector2.zero;
										break;
									}
								case AlignmentType.Last:
									{
										secondaryAlignment = Vector2.up * (_parentTransform.rect.size.y / 2.0f - _elementScale.y * elem.Extents.y);
										break;
									}
								default:
									{
										secondaryAlignment = Vector2.zero;
										break;
									}
							}
						}
						break;
					default:
						{
							secondaryAlignment = Vector2.zero;
							break;
						}
				}

				elem.transform.localScale = this._elementScale;
				elem.SetLocalOrAnchoredPosition(Vector3.Scale(totalOffset + secondaryAlignment, _vec3_noZ));
				totalOffset += (Vector2)elemlocalSize;
				// Adds the full length (2 x extent x element scale) on the scroll axis only. Abs
				// removes the sign of the downward vertical direction.
				totalExtents_ += (Vector3)(Vector2.Scale(Vector2.Scale(new Vector2(extents.x, extents.y), _elements[i].transform.localScale), Util.Abs(scrollDirection)) * 2.0f);
			}

			return;
		}

		private void _UpdateElements_Anchor_Mode(out Vector3 totalExtents_)
		{
			Vector2 totalOffset = Vector2.zero;
			totalExtents_ = Vector3.zero;
			if (_elements.Count == 0)
			{
				return;
			}

			Vector2 scrollDirection = _scrollingDirection == ScrollingDirection.Vertical ? -Vector2.up : Vector2.right;
			for (int i = 0; i < _elements.Count; ++i)
			{
				IListElement elem = _elements[i];
				var elemT = elem.GetComponent<RectTransform>();
				var extents = elem.Extents;
				Vector3 elemlocalSize; //note note note: this is not normal extents (i.e. size.x + size.x = 2 * size.x)

				if (_scrollingDirection == ScrollingDirection.Vertical)
				{
					elemlocalSize = (extents.y - extents.center.y) * scrollDirection * this._elementScale.y;
				}
				else
				{
					elemlocalSize = (extents.x - extents.center.x) * scrollDirection * this._elementScale.x;
				}

				totalOffset += (Vector2)elemlocalSize;

				switch (_scrollingDirection)
				{

					case ScrollingDirection.Vertical:
						{
							elemT.anchorMin = new Vector2(0.0f, 0.5f);
							elemT.anchorMax = new Vector2(1.0f, 0.5f);
							// Stretches across the secondary axis and keeps the element's own
							// height along the scroll axis.
							elemT.sizeDelta = new Vector2(0.0f, elem.Extents.height);
							break;
						}
					case ScrollingDirection.Horizontal:
						{
							elemT.anchorMin = new Vector2(0.5f, 0.0f);
							elemT.anchorMax = new Vector2(0.5f, 1.0f);
							elemT.sizeDelta = new Vector2(elem.Extents.width, 0.0f);
							break;
						}
				}

				elem.transform.localScale = this._elementScale;
				elem.SetLocalOrAnchoredPosition(Vector3.Scale(totalOffset, _vec3_noZ));
				totalOffset += (Vector2)elemlocalSize;
				totalExtents_ += (Vector3)(Vector2.Scale(Vector2.Scale(new Vector2(extents.x, extents.y), _elements[i].transform.localScale), Util.Abs(scrollDirection)) * 2.0f);
			}

			return;
		}

		private void _UpdateElements_Custom_Mode(out Vector3 totalExtents_)
		{
			Vector2 totalOffset = Vector2.zero;
			totalExtents_ = Vector3.zero;
			if (_elements.Count == 0)
			{
				return;
			}

			Vector2 scrollDirection = _scrollingDirection == ScrollingDirection.Vertical ? -Vector2.up : Vector2.right;
			for (int i = 0; i < _elements.Count; ++i)
			{
				IListElement elem = _elements[i];
				var extents = elem.Extents;
				Vector3 elemlocalSize; //note note note: this is not normal extents (i.e. size.x + size.x = 2 * size.x)
				// Sibling order is made to follow list order, for custom elements that depend on
				// hierarchy order.
				elem.transform.SetSiblingIndex(i); //matches _elements index

				if (_scrollingDirection == ScrollingDirection.Vertical)
				{
					elemlocalSize = (extents.y - extents.center.y) * scrollDirection * this._elementScale.y;
				}
				else
				{
					elemlocalSize = (extents.x - extents.center.x) * scrollDirection * this._elementScale.x;
				}

				totalOffset += (Vector2)elemlocalSize;

				elem.transform.localScale = this._elementScale;
				elem.SetLocalOrAnchoredPosition(Vector3.Scale(totalOffset, _vec3_noZ));
				totalOffset += (Vector2)elemlocalSize;
				totalExtents_ += (Vector3)(Vector2.Scale(Vector2.Scale(new Vector2(extents.x, extents.y), _elements[i].transform.localScale), Util.Abs(scrollDirection)) * 2.0f);
			}

			return;
		}



		public Vector3 MouseToLocal(Vector3 mouse)
		{
			return _elementParentTransform.InverseTransformPoint(mouse);
		}

		public Transform ElementParentTransform()
		{
			return _elementParentTransform;
		}
		
		public Vector3 ElementScale()
		{
			return _elementScale;
		}

		internal int GetInsertIndexForPosition(Vector3 localPos)
		{
			var minimumDistance = float.MaxValue;
			var insertIndex = -1;
			for (int i = 0; i < _elements.Count; ++i)
			{
				var elem = _elements[i];
				var pos = elem.transform.localPosition;
				var mag = (pos - localPos).magnitude;
				var extents = elem.Extents;

				// Positions more than 0.6 of an element's x extent to its left are skipped. The
				// 1.2 factor widens the hit zone.
				if (localPos.x < pos.x - extents.x / 2.0f * 1.2f)
				{
					continue;
				}

				if (mag < minimumDistance)
				{
					minimumDistance = mag;
					insertIndex = i;
					// A drop below the nearest element's centre inserts after it.
					if (pos.y > localPos.y)
					{
						++insertIndex;
					}
				}
			}
			return insertIndex;
		}
		
		internal Vector3 GetCursorPosForInsertIndex(int listDragIndex)
		{
			// Index Count means after the last element, so the cursor goes to the last element's
			// lower edge. This would throw on an empty list.
			if (listDragIndex == _elements.Count)
			{
				listDragIndex--;
				var localPos = _elements[listDragIndex].transform.localPosition;
				return new Vector3(localPos.x, localPos.y - _elements[listDragIndex].Extents.y / 2.0f, localPos.z);
			}
			else if (listDragIndex >= 0)
			{
				var elem = _elements[listDragIndex];
				var pos = elem.transform.localPosition;
				return new Vector3(pos.x, pos.y + _elements[listDragIndex].Extents.y / 2.0f, pos.z);
			}
			return Vector3.zero;
		}

		protected void _ExpandExtentsToElements()
		{
			if(_elemMode == ListElementMode.Local_Scale_Mode)
			{
				var bounds = Vector2.zero;
				float totalExtents = 0.0f, maxPerpendicularExtents = 0.0f;
				if (_scrollingDirection == ScrollingDirection.Vertical)
				{
					for (int i = 0; i < this._elements.Count; ++i)
					{
						totalExtents += this._elements[i].Extents.Bounds.size.y;
						maxPerpendicularExtents = Mathf.Max(maxPerpendicularExtents, this._elements[i].Extents.Bounds.size.x);
					}
					// The parent and scroll scales apply once, to the widest element.
					maxPerpendicularExtents *= this._elementParentTransform.localScale.x * _scrollRectTransform.localScale.x;
					float minimumExtents = 0.0f;
					// Pads a partly filled row up to MinimumExpandCount using the last element's
					// size. Example: 2 of 3 elements of height 40 add 40 of padding.
					if (this._elements.Count > 0 && this._elements.Count < this._minimumExpandCount)
					{
						minimumExtents = (this._minimumExpandCount - this._elements.Count) * this._elements[this._elements.Count - 1].Extents.Bounds.size.y;
					}
					bounds = new Vector2(maxPerpendicularExtents, totalExtents + minimumExtents);
				}
				else
				{
					for (int i = 0; i < this._elements.Count; ++i)
					{
						totalExtents += this._elements[i].Extents.Bounds.size.x;
						maxPerpendicularExtents = Mathf.Max(maxPerpendicularExtents, this._elements[i].Extents.Bounds.size.y);
					}
					maxPerpendicularExtents *= this._elementParentTransform.localScale.y * _scrollRectTransform.localScale.y;
					float minimumExtents = 0.0f;
					if (this._elements.Count > 0 && this._elements.Count < this._minimumExpandCount)
					{
						minimumExtents = (this._minimumExpandCount - this._elements.Count) * this._elements[this._elements.Count - 1].Extents.Bounds.size.x;
					}
					bounds = new Vector2(totalExtents + minimumExtents, maxPerpendicularExtents);
				}
				this._parentTransform.sizeDelta = Vector2.Scale(bounds, _elementScale);
			}
			else if(_elemMode == ListElementMode.Anchor_Mode)
			{
			}
		}
        #region pools

        T IPoolObject.GetComponent<T>()
        {
            return base.GetComponent<T>();
        }

        T IPoolObject.GetComponentInChildren<T>()
        {
            return base.GetComponentInChildren<T>();
        }

        T[] IPoolObject.GetComponents<T>()
        {
            return base.GetComponents<T>();
        }

        T[] IPoolObject.GetComponentsInChildren<T>()
        {
            return base.GetComponentsInChildren<T>();
        }

        Component IPoolObject.GetComponent(Type t)
        {
            return base.GetComponent(t);
        }

        Component IPoolObject.GetComponentInChildren(Type t)
        {
            return base.GetComponentInChildren(t);
        }

        Component[] IPoolObject.GetComponents(Type t)
        {
            return base.GetComponents(t);
        }

        Component[] IPoolObject.GetComponentsInChildren(Type t)
        {
            return base.GetComponentsInChildren(t);
        }
        #endregion
    }
}
