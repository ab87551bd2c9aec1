/*
 * Clickable data element whose button and text colors are set, each passed as a nullable Color.
 */
using DALVERO.Core;
using DALVERO.SharedCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace DALVERO.Core.UI
{
	public interface IClickableDisplayName : IClickableDataElement
	{
		void SetColor(Color? buttonColor_, Color? textColor_);
	}
}
