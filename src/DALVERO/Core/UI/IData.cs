/*
 * Untyped data getter and setter. The generic variant adds a typed Data property and a typed
 * GetData that hides the object version.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface IData
	{
		void SetData(object data_);

		object GetData();
	}

	public interface IData<T> : ISetData<T>, _ISetDataBase, IData
	{
		T Data { get; set; }

		new T GetData();
	}
}
