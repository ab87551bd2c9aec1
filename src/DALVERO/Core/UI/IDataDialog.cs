/*
 * Contract for a despawnable dialog that lists data items as elements. Items are added one at a
 * time or set as a collection, optionally with an element prefab. It also wires selection and
 * tooltip callbacks, and has a header and a Rebuild call.
 */
using System.Collections;
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;

namespace DALVERO.Core.UI
{
	// no param data on this, because of the generic element data sets
	public interface IDataDialog : IDespawnable
	{
		void Clear();

		void Add(object data_);
		void SetData(IEnumerable data_);

		/// <summary>
		/// This overload also chooses the AssetManagerRef prefab used for each element.
		/// </summary>
		void SetData(IEnumerable data_, AssetManagerRef elementPrefab_ );

		/// <summary>
		/// The alternate callback is optional and defaults to null, and the generic overload takes
		/// typed callbacks.
		/// </summary>
		void SetDataSelectedEvents(Action<object> dataSelectedEvent_, Action<object> dataSelectedEventAlternate_ = null);
		void SetDataSelectedEvents<T>(Action<T> dataSelectedEvent_, Action<T> dataSelectedEventAlternate_ = null);

		void SetElementTooltip(ITooltipHandler handler_, Func<object, string> tooltipFunc_);
		void SetElementTooltip(ITooltipHandler handler_, Func<object, string> tooltipFunc_, Func<object, IEnumerable<IDisplayImage>> iconsFunc_);
		void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_);
		void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_, Func<T, IEnumerable<IDisplayImage>> iconsFunc_);

		string Header { get; set; }

		void Rebuild();

		IEnumerable Data { get; }

		AssetManagerRef CurrentElementPrefab { get; set; }
	}
}
