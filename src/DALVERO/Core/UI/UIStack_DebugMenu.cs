/*
 * Debug-menu panel stack that, after the base add, re-anchors each panel to this object with
 * FullStretchXY and resets its transform.
 */
using UnityEngine;

using DALVERO.Core;
using DALVERO.Core.Attributes;

namespace DALVERO.Core.UI
{
	public class UIStack_DebugMenu : UIStack_Objects<DebugMenu_Panel_Base>
	{
		protected override void _Add(DebugMenu_Panel_Base obj_)
		{
			base._Add(obj_);
			
			Util.ResetAnchors(obj_.rectTransform, transform, Util.AnchorPreset.FullStretchXY);
			Util.ResetTransform(obj_.rectTransform);
		}
	}
}
