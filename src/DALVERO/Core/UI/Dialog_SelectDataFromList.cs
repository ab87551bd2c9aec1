/*
 * A closable dialog that hands nearly all its list work to a serialized PaginatedList: data, row
 * and column counts, scrollbar, element prefab, tooltips and selection events. Its only widget of
 * its own is an optional header text. At preseed, _Init hooks the list's element-data,
 * element-spawn and refresh callbacks to virtual methods that do nothing here, so subclasses
 * customize elements by overriding them. Only _Init and Clear tolerate an unassigned list; every
 * other member dereferences it directly, so it must be set in the serialized data.
 */
namespace DALVERO.Core.UI {
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections.Generic;
	using System.Collections;
	using System;

	using DALVERO.SharedCore;

	[ExecuteInEditMode]
	public class Dialog_SelectDataFromList : Dialog_SelectDataFromList<object> { }

	public class Dialog_SelectDataFromList<DATA> : Dialog_Closable, IDataDialog, IRowCount, IColumnCount, IToggleableScrollbar, ISetData<IEnumerable<DATA>> {

		[SerializeField]
		protected PaginatedList _scrollingList;

		[SerializeField]
		protected Text _text_header;

		/// <summary>
		/// The explicit interface member exposes the list's data as an untyped IEnumerable to
		/// callers that only see IDataDialog.
		/// </summary>
		IEnumerable IDataDialog.Data { get { return _scrollingList.DataList; } }

		/// <summary>
		/// Each setter stores its handler and re-registers both, so setting one keeps the other
		/// last stored here; the type argument is inferred as DATA.
		/// </summary>
		[Obsolete("Use SetDataSelectedEvents() instead")]
		public Action<DATA> Event_DataSelected {
			set {
				_eventDataSelected = value;
				SetDataSelectedEvents(_eventDataSelected, _eventDataSelectedAlt);
			}
		}
		[Obsolete("Use SetDataSelectedEvents() instead")]
		public Action<DATA> Event_DataSelected_Alt {
			set {
				_eventDataSelectedAlt = value;
				SetDataSelectedEvents(_eventDataSelected, _eventDataSelectedAlt);
			}
		}


		/// <summary>
		/// These hold only what the obsolete setters were given; SetDataSelectedEvents does not
		/// update them.
		/// </summary>
		protected Action<DATA> _eventDataSelected;
		protected Action<DATA> _eventDataSelectedAlt;



		public AssetManagerRef CurrentElementPrefab {
			get { return _scrollingList.CurrentElementPrefab; }
			set { _scrollingList.CurrentElementPrefab = value; }
		}
		public int RowCount {
			get { return _scrollingList.RowCount; }
			set { _scrollingList.RowCount = value; }
		}
		public int ColumnCount {
			get { return _scrollingList.ColumnCount; }
			set { _scrollingList.ColumnCount = value; }
		}
		public virtual void ShowScrollbar(bool show_) {
			_scrollingList.ShowScrollbar(show_);
		}

		public virtual bool AutoToggleScrollbar {
			get { return _scrollingList.AutoToggleScrollbar; }
			set { _scrollingList.AutoToggleScrollbar = value; }
		}

		/// <summary>
		/// Runs base preseed first, then wires the list hooks; this is the only place they are
		/// wired.
		/// </summary>
		public override void OnPreseed() {
			base.OnPreseed();

			_Init();
		}

		public virtual void Rebuild() {
			_scrollingList.Rebuild();
		}

		protected virtual void _Init() {
			if(_scrollingList != null) {
				// The lambdas go through virtual methods so subclass overrides apply, and they
				// replace whatever handlers the list had before.
				_scrollingList.Event_OnSetElementData = (elem_, data_) => _Event_OnSetElementData(elem_, data_);
				_scrollingList.Event_OnElementSpawn = (elem_) => _Event_OnElementSpawn(elem_);
				_scrollingList.Event_OnRefresh = () => _Event_OnRefresh();
			}
		}

		protected virtual void _Event_OnSetElementData(PoolObject elem_, object data_) { }

		protected virtual void _Event_OnElementSpawn(PoolObject elem_) { }

		protected virtual void _Event_OnRefresh() { }

		public IEnumerable<ELEM> GetElements<ELEM>() where ELEM : PoolObject {
			return _scrollingList.GetElements<ELEM>();
		}

		/// <summary>
		/// Reads null and ignores writes when no header text is assigned.
		/// </summary>
		public string Header {
			get { return _text_header != null ? _text_header.text : null; }
			set {
				if(_text_header != null) {
					_text_header.text = value;
				}
			}
		}

		/// <summary>
		/// Add and Insert take object, so items are not checked against DATA.
		/// </summary>
		public void Add(object data_) {
			_scrollingList.Add(data_);
		}

		public void Insert(object data_, int index_) {
			_scrollingList.InsertData(data_, index_);
		}

		/// <summary>
		/// The cast to non-generic IEnumerable routes the call to the list's untyped SetData.
		/// </summary>
		public void SetData(IEnumerable<DATA> data_) {
			_scrollingList.SetData((IEnumerable)data_);
		}

		public void SetData(IEnumerable data_) {
			_scrollingList.SetData(data_);
		}


		public void SetData(IEnumerable data_, AssetManagerRef elementPrefab_) {
			_scrollingList.SetData(data_, elementPrefab_);
		}

		public void Clear() {
			if(_scrollingList != null) {
				_scrollingList.Clear();
			}
		}

		public void SetElementTooltip(ITooltipHandler handler_, Func<object, string> tooltipFunc_) {
			_scrollingList.SetElementTooltip(handler_, tooltipFunc_);
		}
		public void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_) {
			_scrollingList.SetElementTooltip(handler_, tooltipFunc_);
		}
		public void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_, Func<T, IEnumerable<IDisplayImage>> iconsFunc_) {
			_scrollingList.SetElementTooltip(handler_, tooltipFunc_, iconsFunc_);
		}
		public void SetElementTooltip(ITooltipHandler handler_, Func<object, string> tooltipFunc_, Func<object, IEnumerable<IDisplayImage>> iconsFunc_) {
			_scrollingList.SetElementTooltip(handler_, tooltipFunc_, iconsFunc_);
		}

		/// <summary>
		/// Forwards with T = object, so the handlers receive the element data untyped.
		/// </summary>
		public virtual void SetDataSelectedEvents(Action<object> elementSelected_, Action<object> elementSelectedAlternate_ = null) {
			SetDataSelectedEvents<object>(elementSelected_, elementSelectedAlternate_);
		}
		public virtual void SetDataSelectedEvents<T>(Action<T> elementSelected_, Action<T> elementSelectedAlternate_ = null) {
			_scrollingList.SetDataSelectedEvents<T>(elementSelected_, elementSelectedAlternate_);
		}
	}
}
