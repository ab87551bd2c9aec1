/*
 * Lays out a grid of spawned prefab instances as children of this object, ColumnCount by RowCount,
 * either on plain column and row offsets or on angled, wave-bent offsets with random per-element
 * noise. Init chooses between pooled spawning and plain instantiation, and in play mode it may
 * spawn the grid itself. The public Spawn overloads clear and refill the child list, and spawning
 * ends in _RefreshChildren, which computes each element's layout, writes it to the transforms and
 * reorders siblings. The child list is read as row-major, so index j * ColumnCount + i is column
 * i, row j, and the layout and grid accessors expect exactly ColumnCount * RowCount entries. The
 * nested settings classes compare fields with their previous values in Update and raise events on
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DALVERO.SharedCore.Attributes;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DALVERO.Core
{
	[Serializable]
	[ExecuteInEditMode]
	[AddComponentMenu("")]
	public class AdvancedObjectSpawner : MonoBehaviour
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		public System.Collections.Generic.List<OBJ> GetElementsAsArray<OBJ>() where OBJ : UnityEngine.MonoBehaviour
		{
			// Init may already have filled the list through auto-spawn in play mode, in which case
			// the check below does not spawn a second time.
			Init();
			
			if(this._children == null || this._children.Count == 0)
			{
				Spawn();
			}
			
			List<OBJ> objects = new List<OBJ>();
			
			foreach(KeyValuePair<UnityEngine.GameObject, ArrayElementProperties> child in this._children)
			{
				// GetComponent gives null for an element without an OBJ component, so the result
				// keeps one slot per child even then.
				objects.Add(child.Key.GetComponent<OBJ>());
			}
			
			return objects;
		}
		
		public System.Collections.Generic.List<System.Collections.Generic.List<OBJ>> GetElementsAsGrid<OBJ>() where OBJ : UnityEngine.MonoBehaviour
		{
			Init();
			
			if(this._children == null || this._children.Count == 0)
			{
				Spawn();
			}
			
			List<List<OBJ>> objects = new List<List<OBJ>>();
			
			// The result is indexed as [column][row]. With ColumnCount 3 and RowCount 2, column 1,
			// row 1 reads child 1 * 3 + 1 = 4.
			for(int i=0; i<this._basicSettings.ColumnCount; ++i)
			{
				objects.Add(new List<OBJ>());
				
				for(int j=0; j<this._basicSettings.RowCount; ++j)
				{
					objects[i].Add(this._children[j * this._basicSettings.ColumnCount + i].Key.GetComponent<OBJ>());
				}
			}
			
			return objects;
		}
		
		public void Spawn(bool clearExisting_ = true)
		{
			Init();
			
			// With false, new elements are appended after the existing ones rather than replacing
			// them.
			if(clearExisting_)
			{
				DespawnAll();
			}
			
			this._Spawn(this._elementPrefab);
		}
		
		/// <summary>
		/// Spawns one element per grid cell, taking the prefab for cell k from elementPrefabs_[k]
		/// in row-major order.
		/// </summary>
		public void Spawn(System.Collections.Generic.IList<DALVERO.SharedCore.AssetManagerRef> elementPrefabs_, bool clearExisting_ = true)
		{
			Init();
			
			if(clearExisting_)
			{
				DespawnAll();
			}
			
			this._Spawn(elementPrefabs_);
		}
		
		public void DespawnAll()
		{
			Init();
			
			// Pooled elements go back to the pool, and anything else is destroyed. The list is
			// emptied afterwards in both cases, so later index lookups see an empty grid.
			foreach(KeyValuePair<UnityEngine.GameObject, ArrayElementProperties> child in this._children)
			{
				UnityEngine.GameObject go = child.Key;
				
				PoolObject poolObj = go.GetComponent<PoolObject>();
				
				if(poolObj != null)
				{
					poolObj.Despawn();
				}
				else
				{
					GameObject.Destroy(go);
				}
			}
			
			this._children.Clear();
		}
		
		private void _Spawn(DALVERO.SharedCore.AssetManagerRef assetRef_)
		{
			// The branch is set by _spawningSystem, which Init chose from the configured element
			// prefab and from whether the game is playing.
			switch(this._spawningSystem)
			{
				case _SpawningSystem.Instantiate:
					GameObject source = AssetManager.instance.Get<GameObject>(this._elementPrefab);

					// Spawns ColumnCount * RowCount elements, for example 3 * 2 = 6. Only the
					// count matters here, because the layout step later assigns each list index
					// its cell.
					for(int i=0; i<this._basicSettings.ColumnCount; ++i)
					{
						for(int j=0; j<this._basicSettings.RowCount; ++j)
						{
							GameObject clone = GameObject.Instantiate(source);
							
							this._AddToChildren(clone);
						}
					}
					break;
						
				case _SpawningSystem.PoolSpawn:
					for(int i=0; i<this._basicSettings.ColumnCount; ++i)
					{
						for(int j=0; j<this._basicSettings.RowCount; ++j)
						{
							GameObject clone = PoolObject.Spawn(assetRef_).GetPoolObject<PoolObject>().gameObject;
							
							this._AddToChildren(clone);
						}
					}
					break;
					}

				// Runs the layout and sibling ordering once, after all elements are in the list.
				this._RefreshChildren();
		}

		private void _Spawn(IList<DALVERO.SharedCore.AssetManagerRef> assetRefs_)
		{
			// Each grid cell takes one reference. If there are too few references, the last one is
			// reused for the remaining cells; with no references at all, nothing is spawned and no
			// refresh happens.
			int elementCount = this._basicSettings.ColumnCount * this._basicSettings.RowCount;
			
			if(elementCount > assetRefs_.Count)
			{
				if(assetRefs_.Count == 0)
				{
					if(logger.IsWarnEnabled)
					{
						logger.Warn("Spawning AdvancedObjectSpawner elements with no assetRefs, aborting");
					}
					return;
				}
				else
				{
					if(logger.IsWarnEnabled)
					{
						logger.Warn("Spawning AdvancedObjectSpawner elements without enough assetRefs, incorrect prefabs might be spawned");
					}
				}
			}
	
			for(int i=0; i<elementCount; ++i)
			{
				// With 6 cells and 4 references, cells 4 and 5 both use assetRefs_[3].
				DALVERO.SharedCore.AssetManagerRef assetRef = assetRefs_[i < assetRefs_.Count ? i : assetRefs_.Count - 1];
				
				// Pooling is chosen per element here, from whether that element's prefab carries a
				// PoolObject component.
				_SpawningSystem spawningSystem = _SpawningSystem.Instantiate;
				
				GameObject source = AssetManager.instance.Get<GameObject>(assetRef);
				
				if(source != null && source.GetComponent<PoolObject>() != null)
				{
					spawningSystem = _SpawningSystem.PoolSpawn;
				}
				
				switch(spawningSystem)
				{
					
					case _SpawningSystem.Instantiate:
						GameObject clone1 = GameObject.Instantiate(source);
						this._AddToChildren(clone1);

						break;
						
					case _SpawningSystem.PoolSpawn:
						GameObject clone2 = PoolObject.Spawn(assetRef).GetPoolObject<PoolObject>().gameObject;
						this._AddToChildren(clone2);
						
						break;
				}
			}
			
			this._RefreshChildren();
		}
		
		/// <summary>
		/// Used only when _useAdvancedDeforms is set, by _RefreshChildren_Advanced.
		/// </summary>
		[InspectorHide("UsingAdvancedDeforms")]
		[SerializeField]
		private _AdvancedDeforms _advancedDeforms = null;
		
		/// <summary>
		/// Gives the grid size, offsets, rotation and scale that both layout methods read.
		/// </summary>
		[SerializeField]
		private _BasicSettings _basicSettings = null;
		public _BasicSettings BasicSettings {get{return _basicSettings;}}
		
		[SerializeField]
		private AdvancedObjectHierarchySortSetting _hierarchySortingOrder;
		
		[SerializeField]
		private bool _useAdvancedDeforms = false;
		public bool UsingAdvancedDeforms(){return _useAdvancedDeforms;}
		
		[SerializeField]
		[RequireType(typeof(GameObject))]
		private DALVERO.SharedCore.AssetManagerRef _elementPrefab;
		private DALVERO.SharedCore.AssetManagerRef _lastElementPrefab;
		
		[SerializeField]
		private bool _autoSpawnInGame = true;
		/// <summary>
		/// Spawned objects, each paired with its computed layout properties. Entries are added in
		/// spawn order, and the layout methods rewrite each entry's properties in place by grid
		/// index.
		/// </summary>
		private List<KeyValuePair<GameObject, ArrayElementProperties>> _children = new List<KeyValuePair<GameObject, ArrayElementProperties>>();
		public _AdvancedDeforms AdvancedDeforms {get{return _advancedDeforms;}}

		private enum _SpawningSystem
		{
			Instantiate = 0,
			PoolSpawn = 1,
		}
		
		/// <summary>
		/// Set by Init. Only the single-prefab spawn path reads it.
		/// </summary>
		private _SpawningSystem _spawningSystem = _SpawningSystem.Instantiate;

		private System.Random randf = new System.Random();
		
		private void _AddToChildren(GameObject obj)
		{
			// The properties start empty and are replaced during the next refresh.
			this._children.Add(new KeyValuePair<GameObject, ArrayElementProperties>(obj, new ArrayElementProperties()));
			
			// worldPositionStays false keeps the instance's local transform relative to the
			// spawner until the layout overwrites it.
			obj.transform.SetParent(this.transform, false);
		}
		
		private void _RefreshChildren()
		{
			if(this._useAdvancedDeforms)
			{
				this._RefreshChildren_Advanced();
			}
			else
			{
				this._RefreshChildren_Simple();
			}
			

			// The sorting loops below index by grid position, so they expect the list to hold
			// ColumnCount * RowCount entries.
			if(this._children != null && this._children.Count > 0)
			{
				switch(this._hierarchySortingOrder)
				{
					case AdvancedObjectHierarchySortSetting.Normal:
						// Visiting from the end and moving each element to last sibling leaves
						// index 0 as the final sibling and the last index as the first of these
						// children.
						for(int i=this._children.Count-1; i>=0; --i)
						{
							var kvp = this._children[i];
							kvp.Key.transform.SetAsLastSibling();
						}
						break;
						
					case AdvancedObjectHierarchySortSetting.Reverse_Column:
						// The result runs column by column from the last column to column 0, with
						// rows top-down inside each column.
						for(int i=this._basicSettings.ColumnCount-1; i>=0; --i)
						{
							for(int j=0; j<this._basicSettings.RowCount; ++j)
							{
								var kvp = this._children[j * this._basicSettings.ColumnCount + i];
								kvp.Key.transform.SetAsLastSibling();
							}
						}
						break;
						
					case AdvancedObjectHierarchySortSetting.Reverse_Row:
						// The result runs column by column from column 0, with the row order
						// inside each column reversed.
						for(int i=0; i<this._basicSettings.ColumnCount; ++i)
						{
							for(int j=this._basicSettings.RowCount-1; j>=0; --j)
							{
								var kvp = this._children[j * this._basicSettings.ColumnCount + i];
								kvp.Key.transform.SetAsLastSibling();
							}
						}
						break;
						
					case AdvancedObjectHierarchySortSetting.Reverse_Both:
						// The result runs from the last column to column 0, with rows reversed
						// inside each column.
						for(int i=this._basicSettings.ColumnCount-1; i>=0; --i)
						{
							for(int j=this._basicSettings.RowCount-1; j>=0; --j)
							{
								this._children[j * this._basicSettings.ColumnCount + i].Key.transform.SetAsLastSibling();
							}
						}
						break;
				}
			}
		}
		
		private void _RefreshChildren_Simple()
		{
			if(this._children.Count == 0)
			{
				return;
			}

			// The cell at column i, row j lands at ColumnOffset * i + RowOffset * j. For example,
			// with ColumnOffset (2,0,0) and RowOffset (0,1,0), column 1, row 2 sits at (2,2,0).
			Vector3 startLocalPos = Vector3.zero;
			
			for(int i=0; i<this._basicSettings.ColumnCount; ++i)
			{
				Vector3 pos = startLocalPos + this._basicSettings.ColumnOffset * i;
				
				for(int j=0; j<this._basicSettings.RowCount; ++j)
				{
					ArrayElementProperties props = new ArrayElementProperties(pos, this._basicSettings.ElementScale, this._basicSettings.ElementRotation);
					
					// Row-major index, so the positions follow the same cell order as
					// GetElementsAsGrid.
					int childIndex = j * this._basicSettings.ColumnCount + i;
					
					this._children[childIndex] = new KeyValuePair<GameObject, ArrayElementProperties>(this._children[childIndex].Key, props);
					
					pos += this._basicSettings.RowOffset;
				}
			}
			
			foreach(KeyValuePair<GameObject, ArrayElementProperties> pair in this._children)
			{
				// This sibling order is replaced afterwards by the sorting in _RefreshChildren.
				pair.Key.transform.SetAsLastSibling();
				
				pair.Key.transform.localEulerAngles = this._basicSettings.ElementRotation;
				pair.Key.transform.localScale = this._basicSettings.ElementScale;
				
				pair.Key.transform.localPosition = pair.Value.finalPosition;
			}
		}
		
		private void _RefreshChildren_Advanced()
		{
			if(this._children.Count == 0)
			{
				return;
			}

			Vector3 startLocalPos = Vector3.zero;
			// Holds the ColumnWaveAngle added up over the previous columns, which turns each later
			// column's direction further.
			Vector3 startLocalAngle = Vector3.zero;

			for(int i=0; i<this._basicSettings.ColumnCount; ++i)
			{
				// Column i starts i * ColumnOffset.x away from the origin, in the direction
				// ArrayAngle plus the accumulated wave. With every angle at zero, it starts at
				// (ColumnOffset.x * i, 0, 0). Only the x of ColumnOffset is used.
				Vector3 pos = startLocalPos 
					+ new Vector3(Mathf.Cos((this._advancedDeforms.ArrayAngle + startLocalAngle.x) * Mathf.Deg2Rad) * this._basicSettings.ColumnOffset.x * i,
					              Mathf.Sin((this._advancedDeforms.ArrayAngle + startLocalAngle.y) * Mathf.Deg2Rad) * this._basicSettings.ColumnOffset.x * i,
					              Mathf.Sin((startLocalAngle.z) * Mathf.Deg2Rad) * this._basicSettings.ColumnOffset.x * i);

				// The angle is increased after it is used, so column 0 has no wave and column i
				// turns by i - 1 wave steps' worth of the sum.
				startLocalAngle += this._advancedDeforms.ColumnWaveAngle;
				
				// Restarts at zero for each column, so row waves bend every column in the same
				// way.
				Vector3 columnLocalAngle = Vector3.zero;
				
				for(int j=0; j<this._basicSettings.RowCount; ++j)
				{
					int index = j * (this._basicSettings.ColumnCount) + i;
					
					// advanced
					var pair = this._children[index];
					
					ArrayElementProperties props = new ArrayElementProperties(pos, this._basicSettings.ElementScale, this._basicSettings.ElementRotation);
					
					// A fresh random offset is drawn for every element on every advanced refresh,
					// so noise changes each time the layout is recomputed.
					props = props.RerollAll(this.randf, this._advancedDeforms.ElementPositionNoise, this._advancedDeforms.ElementRotationNoise, this._advancedDeforms.ElementScaleNoise);
					
					this._children[index] = new KeyValuePair<GameObject, ArrayElementProperties>(pair.Key, props);

					// Each row step has length RowOffset.y and points 90 degrees from ArrayAngle +
					// ShearAngle + row wave. With all angles at zero, cos 90° = 0 and sin 90° = 1,
					// so the step is (0, RowOffset.y, 0). With ArrayAngle 90, columns run along +y
					// and rows step along -x.
					pos += new Vector3(Mathf.Cos((this._advancedDeforms.ArrayAngle + this._advancedDeforms.ShearAngle + columnLocalAngle.x) * Mathf.Deg2Rad + (Mathf.PI * 0.5f)) * this._basicSettings.RowOffset.y,
					                   Mathf.Sin((this._advancedDeforms.ArrayAngle + this._advancedDeforms.ShearAngle + columnLocalAngle.y) * Mathf.Deg2Rad + (Mathf.PI * 0.5f)) * this._basicSettings.RowOffset.y,
					                   Mathf.Sin((columnLocalAngle.z) * Mathf.Deg2Rad) * this._basicSettings.RowOffset.y);
					
					columnLocalAngle += this._advancedDeforms.RowWaveAngle;
					
					// end advanced
				}
			}
			
			foreach(KeyValuePair<GameObject, ArrayElementProperties> pair in this._children)
			{
				// Resetting to zero first means finalRotation is applied as Euler angles from the
				// identity local rotation.
				pair.Key.transform.localEulerAngles = Vector3.zero;
				pair.Key.transform.Rotate(pair.Value.finalRotation);
				pair.Key.transform.localScale = pair.Value.finalScale;
				
				pair.Key.transform.localPosition = pair.Value.finalPosition;
			}
		}

		/// <summary>
		/// Stores an element's base position, scale and rotation plus a separate noise offset for
		/// each. The final values are base plus noise, and rerolling returns a new copy rather than
		/// changing this one.
		/// </summary>
		private struct ArrayElementProperties
		{
			public ArrayElementProperties(Vector3 initPosition, Vector3 initScale, Vector3 initRotation)
			: this(initPosition, initScale, initRotation, Vector3.zero, Vector3.zero, Vector3.zero)
			{}
			
			public ArrayElementProperties(Vector3 initPosition, Vector3 initScale, Vector3 initRotation, Vector3 positionNoise, Vector3 scaleNoise, Vector3 rotationNoise)
			{
				this.initPosition = initPosition;
				this.initScale = initScale;
				this.initRotation = initRotation;
				this.positionNoise = positionNoise;
				this.scaleNoise = scaleNoise;
				this.rotationNoise = rotationNoise;
			}
			
			public readonly Vector3 initPosition;
			public readonly Vector3 initScale;
			public readonly Vector3 initRotation;
			
			public readonly Vector3 positionNoise;
			public readonly Vector3 scaleNoise;
			public readonly Vector3 rotationNoise;
			
			public Vector3 finalPosition{get{return this.initPosition + this.positionNoise;}}
			public Vector3 finalScale{get{return this.initScale + this.scaleNoise;}}
			public Vector3 finalRotation{get{return this.initRotation + this.rotationNoise;}}
			
			public ArrayElementProperties RerollAll(System.Random rand, Vector3 randPos, Vector3 randRot, Vector3 randScale)
			{
				// Rerolls position, rotation and scale on every axis in turn, each step building
				// on the result of the one before.
				return this.RerollPosition(rand, randPos, true, true, true).RerollRotation(rand, randRot, true, true, true).RerollScale(rand, randScale, true, true, true);
			}
			
			public ArrayElementProperties RerollPosition(System.Random rand, Vector3 randPos, bool X, bool Y, bool Z)
			{
				// Axes whose flag is false keep their current noise, and only flagged axes get a
				// new sample.
				Vector3 newRand = new Vector3(X ? _FSignedRand(rand, randPos.x) : this.positionNoise.x,
				                              Y ? _FSignedRand(rand, randPos.y) : this.positionNoise.y,
				                              Z ? _FSignedRand(rand, randPos.z) : this.positionNoise.z);
				
				return new ArrayElementProperties(this.initPosition, this.initScale, this.initRotation, newRand, this.scaleNoise, this.rotationNoise);
			}
			
			public ArrayElementProperties RerollRotation(System.Random rand, Vector3 randRot, bool X, bool Y, bool Z)
			{
				Vector3 newRand = new Vector3(X ? _FSignedRand(rand, randRot.x) : this.rotationNoise.x,
				                              Y ? _FSignedRand(rand, randRot.y) : this.rotationNoise.y,
				                              Z ? _FSignedRand(rand, randRot.z) : this.rotationNoise.z);
				
				return new ArrayElementProperties(this.initPosition, this.initScale, this.initRotation, this.positionNoise, this.scaleNoise, newRand);
			}
			
			public ArrayElementProperties RerollScale(System.Random rand, Vector3 randScale, bool X, bool Y, bool Z)
			{
				Vector3 newRand = new Vector3(X ? _FSignedRand(rand, randScale.x) : this.scaleNoise.x,
				                              Y ? _FSignedRand(rand, randScale.y) : this.scaleNoise.y,
				                              Z ? _FSignedRand(rand, randScale.z) : this.scaleNoise.z);
				
				return new ArrayElementProperties(this.initPosition, this.initScale, this.initRotation, this.positionNoise, newRand, this.rotationNoise);
			}
			
			private static float _FRand(System.Random rand, float min, float max)
			{
				// Gives a uniform value in [min, max), because NextDouble returns values in [0,
				// 1).
				return min + (float)rand.NextDouble() * (max - min);
			}
			
			private static float _FSignedRand(System.Random rand, float value)
			{
				// Gives a value in [-value, +value). For example, value 2 with NextDouble 0.25
				// gives -2 + 0.25 * 4 = -1.
				return _FRand(rand, -value, +value);
			}
			
			private static Vector3 _FRandVector(System.Random rand, Vector3 min, Vector3 max)
			{
				return new Vector3(_FRand(rand, min.x, max.x),
				                   _FRand(rand, min.y, max.y),
				                   _FRand(rand, min.z, max.z));
			}
			
			private static Vector3 _FRandSignedVector(System.Random rand, Vector3 value)
			{
				return _FRandVector(rand, -value, +value);
			}
		}

		#region Optional Configuration
		[Serializable]
		public class _BasicSettings
		{
			/// <summary>
			/// Zero counts produce no elements and empty layouts.
			/// </summary>
			public int ColumnCount = 0;
			public int RowCount = 0;
			
			public Vector3 ColumnOffset = new Vector3();
			public Vector3 RowOffset = new Vector3();
			
			public Vector3 ElementRotation = new Vector3();
			public Vector3 ElementScale = new Vector3();
			
			/// <summary>
			/// Raised when the grid size changes. Positions, rotation or scale changes raise
			/// Event_TransformRefresh instead.
			/// </summary>
			public event Action Event_MustRespawn;
			public event Action Event_TransformRefresh;

			/// <summary>
			/// The stored values start at zero, so the first Update after non-zero counts are set
			/// raises Event_MustRespawn.
			/// </summary>
			private int _lastColumnCount;
			private int _lastRowCount;
			
			private Vector3 _lastColumnOffset = new Vector3();
			private Vector3 _lastRowOffset = new Vector3();
			private Vector3 _lastElementRotation = new Vector3();
			private Vector3 _lastElementScale = new Vector3();

			public void Update()
			{
				// The two checks are independent, so one Update can raise both events.
				if(this._lastColumnCount != this.ColumnCount || this._lastRowCount != this.RowCount)
				{
					this._lastColumnCount = this.ColumnCount;
					this._lastRowCount = this.RowCount;
					
					if(this.Event_MustRespawn != null)
					{
						this.Event_MustRespawn();
					}
				}
				
				if(this._lastColumnOffset != this.ColumnOffset
				   || this._lastRowOffset != this.RowOffset
				   || this._lastElementRotation != this.ElementRotation
				   || this._lastElementScale != this.ElementScale
				   )
				{
					this._lastColumnOffset = this.ColumnOffset;
					this._lastRowOffset = this.RowOffset;
					
					this._lastElementRotation = this.ElementRotation;
					this._lastElementScale = this.ElementScale;
					
					if(this.Event_TransformRefresh != null)
					{
						this.Event_TransformRefresh();
					}
				}
			}
		}
		
		[Serializable]
		public class _AdvancedDeforms
		{
			/// <summary>
			/// These attribute arguments refer to _ResetAll and _RaiseAllNoiseEvents by name as
			/// strings, so renaming the methods leaves the strings unchanged.
			/// </summary>
			[InspectorButton("_ResetAll", "Clear Fields", true)]
			[InspectorButton("_RaiseAllNoiseEvents", "Re-seed", true)]
			
			public float ArrayAngle = 0;
			private float _lastArrayAngle;
			
			public float ShearAngle = 0;
			private float _lastShearAngle;
			
			public Vector3 RowWaveAngle = Vector3.zero;
			private Vector3 _lastRowWaveAngle;
			
			public Vector3 ColumnWaveAngle = Vector3.zero;
			private Vector3 _lastColumnWaveAngle;

			public Vector3 ElementPositionNoise = Vector3.zero;
			private Vector3 _lastElementPositionNoise;
			
			public Vector3 ElementRotationNoise = Vector3.zero;
			private Vector3 _lastElementRotationNoise;
			
			public Vector3 ElementScaleNoise = Vector3.zero;
			private Vector3 _lastElementScaleNoise;

			public event Action Event_TransformRefresh;
			/// <summary>
			/// The three bools tell, for x, y and z, which noise axes changed, matching the axis
			/// flags of the Reroll methods.
			/// </summary>
			public event Action<bool, bool, bool> Event_RefreshPositionNoise;
			public event Action<bool, bool, bool> Event_RefreshRotationNoise;
			public event Action<bool, bool, bool> Event_RefreshScaleNoise;
			
			private void _RaiseAllNoiseEvents()
			{
				if(this.Event_RefreshPositionNoise != null)
				{
					this.Event_RefreshPositionNoise(true, true, true);
				}
				
				if(this.Event_RefreshRotationNoise != null)
				{
					this.Event_RefreshRotationNoise(true, true, true);
				}
				
				if(this.Event_RefreshScaleNoise != null)
				{
					this.Event_RefreshScaleNoise(true, true, true);
				}
			}
			
			private void _ResetAll()
			{
				this.ArrayAngle = 0;
				this.ShearAngle = 0;
				
				this.RowWaveAngle = Vector3.zero;
				this.ColumnWaveAngle = Vector3.zero;
				
				this.ElementPositionNoise = Vector3.zero;
				this.ElementRotationNoise = Vector3.zero;
				this.ElementScaleNoise = Vector3.zero;
				
				// The noise events are raised with every axis set, even for axes that were already
				// zero.
				this._RaiseAllNoiseEvents();
			}
			
			private void _CheckRaiseNoiseEvent(ref Vector3 lastVal, ref Vector3 newVal, Action<bool, bool, bool> event_)
			{
				if(lastVal != newVal)
				{
					if(event_ != null)
					{
						// For example, a change from (1,0,0) to (1,2,0) raises the event with
						// (false, true, false).
						event_(lastVal.x != newVal.x, lastVal.y != newVal.y, lastVal.z != newVal.z);
					}
					
					// The stored value is updated even when there are no subscribers, so a change
					// is reported only once.
					lastVal = newVal;
				}
			}

			public void Update()
			{
				this._CheckRaiseNoiseEvent(ref this._lastElementPositionNoise, ref this.ElementPositionNoise, this.Event_RefreshPositionNoise);
				this._CheckRaiseNoiseEvent(ref this._lastElementRotationNoise, ref this.ElementRotationNoise, this.Event_RefreshRotationNoise);
				this._CheckRaiseNoiseEvent(ref this._lastElementScaleNoise, ref this.ElementScaleNoise, this.Event_RefreshScaleNoise);
				
				// Angle and wave changes affect only the layout, not the noise, so they raise
				// Event_TransformRefresh without rerolling noise.
				if(this._lastArrayAngle != this.ArrayAngle || this._lastShearAngle != this.ShearAngle || this._lastRowWaveAngle != this.RowWaveAngle || this._lastColumnWaveAngle != this.ColumnWaveAngle)
				{
					this._lastArrayAngle = this.ArrayAngle;
					this._lastShearAngle = this.ShearAngle;
					this._lastRowWaveAngle = this.RowWaveAngle;
					this._lastColumnWaveAngle = this.ColumnWaveAngle;
					
					if(this.Event_TransformRefresh != null)
					{
						this.Event_TransformRefresh();
					}
				}
			}
		}


		private bool _hasInit = false;
		
		void Start()
		{
			this.Init();
		}
		
		/// <summary>
		/// Runs only once per component. Each public entry point calls Init first, so it can be
		/// called before Start.
		/// </summary>
		public void Init()
		{
			if(this._hasInit)
			{
				return;
			}
			
			this._hasInit = true;
			
			GameObject source = AssetManager.instance.Get<GameObject>(this._elementPrefab);
			
			// Pooling is used only in play mode, and in edit mode the element prefab is always
			// instantiated.
			if(source != null && source.GetComponent<PoolObject>() != null && Application.isPlaying)
			{
				this._spawningSystem = _SpawningSystem.PoolSpawn;
			}
			else
			{
				this._spawningSystem = _SpawningSystem.Instantiate;
			}
			
			// auto spawn
			if(Application.isPlaying && this._autoSpawnInGame)
			{
				this._Spawn(this._elementPrefab);
			}
		}
		
		private string _GetArraySuffix(int col, int row)
		{
			if(this._basicSettings.ColumnCount > 1 && this._basicSettings.RowCount > 1)
			{
				return "[" + col + "][" + row + "]";
			}
			else if(this._basicSettings.ColumnCount > 1 && this._basicSettings.RowCount <= 0)
			{
				return "[" + col + ']';
			}
			else if(this._basicSettings.RowCount > 1 && this._basicSettings.ColumnCount <= 0)
			{
				return "[" + row + ']';
			}
			else
			{
				return string.Empty;
			}
		}
		#endregion
	}
}
