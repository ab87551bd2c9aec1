/*
 * Defines two clickable, tooltip-capable data element contracts. One is a list element with a
 * typed getter, an untyped setter and a params setter. The other is pooled and scrollable and adds
 * despawning.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface IPoolListElement_ClickableDataElement : ITooltip, ISetTooltip, ITooltipTarget, IClickable, IListElement
	{
		T GetData<T>();

		void SetData(object data_);

		void SetParams(params object[] data_);
	}

	public interface IClickableDataElement : IPoolObject, IClickableElement, IDespawnable, ITooltip, ISetTooltip, ITooltipTarget, _ISetDataBase, IClickable, IScrollingListObject
	{
		T GetData<T>();
	}
}
