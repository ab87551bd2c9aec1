/*
 * Base component for elements of a pooled scrolling list, each a RectTransform holder that keeps
 * its data and a pool reference and has a pooled list object attached as its child only while
 * spawned. Create makes a new GameObject and adds a concrete element component, resolving a
 * non-generic subclass by reflection when the requested type is generic or not itself an element.
 * _Init then records the asset, makes a pool stub, parents the element and sizes it to the pool
 * extents. Respawn takes an object from the pool, parents, sizes and resets it and pushes the
 * stored data; Despawn returns it and clears the link.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DALVERO.SharedCore;
using log4net;
using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI.Internal
{

	[Serializable]
	[AddComponentMenu("")]
	public abstract class BaseScrollingPoolListElement : MonoBehaviour, IData, IListElement
	{
		/// <summary>
		/// The currently spawned pooled object; it is null whenever the element is despawned, which
		/// is exactly what IsSpawned checks.
		/// </summary>
		protected IScrollingListObject _listObject;
		protected IScrollingListObject _cachedPoolObject;
		
		/// <summary>
		/// Null when the element was initialised without an asset; Respawn then only refreshes an
		/// existing list object.
		/// </summary>
		protected PoolRef? _poolRef = null;
		
		protected AssetManagerRef? _assetRef = null;

		protected object _data = null;

		protected BaseScrollingPoolListElement()
		{
		}

		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Maps a requested element type to its resolved concrete component type, filled by
		/// _FindNonGenericSubType so each successful lookup scans assemblies only once.
		/// </summary>
		private static Dictionary<Type, Type> _nonGenericTypeDictionary = new Dictionary<Type, Type>();

		public GameObject GameObject
		{
			get { return gameObject; }
		}
		
		public virtual PoolObjectExtents Extents
		{
			get
			{
				if (_poolRef == null)
					return null;
				else
					return _poolRef.Value.Extents;
			}
			// Assignments are discarded; extents always come from the pool reference.
			set { }
		}

		public RectTransform rectTransform { get; protected set; }

		public PoolRef? PoolRef
		{
			get { return _poolRef; }
			protected set { _poolRef = value; }
		}

		public AssetManagerRef? AssetRef
		{
			get { return _assetRef; }
		}

		public static ELEM Create<ELEM>(AssetManagerRef? assetRef_, Transform parent_) where ELEM : IListElement
		{
			Type nonGenericType = _FindNonGenericSubType<ELEM>();
			if (nonGenericType == null)
			{
				if (logger.IsErrorEnabled)
					logger.Error("Cannot create scrolling list element of a generic type <" + typeof(ELEM) +
								 ">, and unable to find a non-generic implementation of the generic base.");
				// Falls back to the requested type itself; if AddComponent then fails, the null
				// check below logs and returns default(ELEM).
				nonGenericType = typeof(ELEM);
			}
			// The RectTransform replaces the plain Transform before the element component is
			// added, so _Init finds it instead of adding one.
			GameObject el = new GameObject();
			el.AddComponent<RectTransform>();
			ELEM newElem = (ELEM)(IListElement)el.AddComponent(nonGenericType);
			if (newElem == null)
			{
				if (logger.IsErrorEnabled)
					logger.Error("Error creating scrolling list element of type (" + nonGenericType.Name + "); Make sure the specified list-wrapper type is a valid non-generic Component subclass;");
				return default(ELEM);
			}

			// _Init must run before the element is used: it sets rectTransform, the pool stub and
			// the parent.
			newElem._Init(assetRef_, parent_);
			return newElem;
		}

		private static Type _FindNonGenericSubType<ELEM>()
		{
			// Resolution order: the type itself when it is already a concrete element, then the
			// cache, then a DefaultListElement attribute on the requested type, then an assembly
			// scan. A concrete subclass is returned directly without being cached.
			if (!typeof(ELEM).IsGenericType && typeof(BaseScrollingPoolListElement).IsAssignableFrom(typeof(ELEM)))
				return typeof (ELEM);

			if (_nonGenericTypeDictionary.ContainsKey(typeof(ELEM)))
				return _nonGenericTypeDictionary[typeof(ELEM)];

			DefaultListElementAttribute defaultElemAttr = (DefaultListElementAttribute)Attribute.GetCustomAttribute(typeof(ELEM), typeof(DefaultListElementAttribute));
			// An attribute on the requested type names its implementation, which is accepted only
			// if it is non-generic, derives from this base and is assignable to ELEM.
			if (defaultElemAttr != null && typeof(ELEM).IsAssignableFrom(defaultElemAttr.elemType))
			{
				Type specifiedNonGenericType = defaultElemAttr.elemType;
				if (specifiedNonGenericType != null && !specifiedNonGenericType.IsGenericType && typeof(BaseScrollingPoolListElement).IsAssignableFrom(specifiedNonGenericType) && typeof(ELEM).IsAssignableFrom(specifiedNonGenericType))
				{
					_nonGenericTypeDictionary[typeof(ELEM)] = specifiedNonGenericType;
					return specifiedNonGenericType;
				}
			}

			// Assemblies are scanned in order; within one assembly a type whose attribute names
			// ELEM wins over the first merely compatible subclass, but a compatible subclass in an
			// earlier assembly wins over an attribute in a later one.
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();

			foreach (Assembly asm in asms)
			{
				Type[] asmTypes = asm.GetTypes();
				for (int i = 0; i < asmTypes.Length; i++)
				{
					DefaultListElementAttribute defaultElemAttrFromAsm = (DefaultListElementAttribute)Attribute.GetCustomAttribute(asmTypes[i], typeof(DefaultListElementAttribute));
					if (defaultElemAttrFromAsm != null && defaultElemAttrFromAsm.elemType == typeof(ELEM))
					{
						_nonGenericTypeDictionary[typeof(ELEM)] = asmTypes[i];
						return asmTypes[i];
					}
				}

				for (int i = 0; i < asmTypes.Length; i++)
				{
					if (!asmTypes[i].IsGenericType && typeof(BaseScrollingPoolListElement).IsAssignableFrom(asmTypes[i]) && typeof(ELEM).IsAssignableFrom(asmTypes[i]))
					{
						_nonGenericTypeDictionary[typeof(ELEM)] = asmTypes[i];
						return asmTypes[i];
					}
				}
			}

			// Null results are not cached, so a failed lookup repeats the full scan on every
			// Create call for that type.
			return null;
		}

		public virtual void Respawn()
		{
			if (_poolRef != null)
			{
				// Respawn returns a new pool reference, which replaces the stored one before the
				// spawned object is fetched from it.
				_poolRef = _poolRef.Value.Respawn();
				_listObject = _poolRef.Value.GetPoolObject<IScrollingListObject>();
			}

			if (_listObject != null)
			{
				_listObject.GameObject.layer = gameObject.layer;
				_listObject.Transform.SetParent(transform, false);
				// The element's extents are pushed onto the list object, and the element is
				// resized to their bounds so its layout size matches the pooled content.
				_listObject.Extents = Extents;
				rectTransform.sizeDelta = _listObject.Extents.Bounds.size;

				// Compares the exact runtime type to pick the RectTransform overload of
				// ResetTransform when the transform is one.
				if (typeof(RectTransform) == _listObject.Transform.GetType())
					((RectTransform)_listObject.Transform).ResetTransform();
				else
					_listObject.Transform.ResetTransform();

				// Data stored by SetData while despawned is applied here, so it is not lost across
				// despawn and respawn.
				_listObject.SetData(_data);
			}
		}

		public virtual void Despawn()
		{
			Despawn(false);
		}

		public virtual void Despawn(bool disableObject_)
		{
			// The pool reference is kept so a later Respawn can reuse it; only the list object
			// link is cleared.
			if (_poolRef != null)
				_poolRef.Value.Despawn(false, disableObject_, true);

			_listObject = null;
		}

		/// <summary>
		/// Only despawns the pooled content; the element's own GameObject is not destroyed here.
		/// </summary>
		public virtual void DestroyElement()
		{
			Despawn();
		}

		public virtual void SetData(object data_)
		{
			_data = data_;
			// While despawned the data is only stored, and the next Respawn applies it.
			if (_listObject != null)
				_listObject.SetData(data_);
		}

		public virtual object GetData()
		{
			return _data;
		}

		public virtual T GetData<T>()
		{
			// Returns default(T) instead of throwing when data is null or of an unrelated type;
			// GetData<string>() on an int gives null.
			if (_data != null && typeof(T).IsAssignableFrom(_data.GetType()))
				return (T)_data;
			else
				return default(T);
		}

		public virtual bool IsSpawned()
		{
			return (_listObject != null);
		}

		public void SetLocalOrAnchoredPosition(Vector3 pos)
		{
			// rectTransform is null before _Init has run, in which case the plain local position
			// is used.
			if (rectTransform != null)
				rectTransform.anchoredPosition = pos;
			else
				transform.localPosition = pos;
		}

		public void AddLocalOrAnchoredPosition(Vector3 pos)
		{
			// The offset is scaled by local scale and z is dropped by the Vector2 cast: pos
			// (10,4,0) with scale (2,1,1) moves the anchor by (20,4).
			if (rectTransform != null)
				rectTransform.anchoredPosition += (Vector2)Vector3.Scale(pos, rectTransform.localScale);
			else
				transform.localPosition += pos;
		}

		public virtual void _Init(AssetManagerRef? assetRef_, Transform parent_)
		{
			_assetRef = assetRef_;
			rectTransform = gameObject.GetOrAddComponent<RectTransform>();
			
			// Without an asset there is no pool stub, so Respawn has nothing to spawn for this
			// element.
			if (assetRef_ != null)
				_poolRef = PoolObject.Stub(assetRef_.Value);
			else
				_poolRef = null;

			if (logger.IsDebugEnabled)
				logger.Debug("LISTELEM.INIT: " +
							 (assetRef_ == null ? "NULL" : assetRef_.Value.Name) + "  " +
							 (_poolRef == null ? "NULL" : _poolRef.Value.Asset.Name));
			
			// worldPositionStays is false, so the element keeps its local placement under the new
			// parent.
			transform.SetParent(parent_, false);
			if (rectTransform != null && _poolRef != null)
			{
				// Missing extents only log an error, leaving the size unchanged.
				if (_poolRef.Value.Extents == null)
				{
					if (logger.IsErrorEnabled)
						logger.Error("Scrolling pool object (" + _poolRef.Value.Asset.Name + ") has no extents specified. Set in PoolObject");
				}
				else
				{
					rectTransform.sizeDelta = _poolRef.Value.Extents.Bounds.size;
				}
			}
		}

		/// <summary>
		/// Explicit interface members forward to the MonoBehaviour's own members so IListElement
		/// callers reach the Unity component API.
		/// </summary>
		T IListElement.GetComponent<T>()
		{
			return base.GetComponent<T>();
		}

		Component IListElement.GetComponent(Type compType_)
		{
			return base.GetComponent(compType_);
		}

		Transform IListElement.transform
		{
			get { return base.transform; }
		}

		GameObject IListElement.gameObject
		{
			get { return base.gameObject; }
		}
	}
}
