/*
 * Builds the debug menu's landing page, a scrolling pooled list filled with one button per entry
 * in data_.mainMenuButtons. Each entry's key is a function called once during Initialize to
 * produce the label, so the labels do not change later. The entry's value becomes the click
 * callback. Because AddOption is public, other code can add more buttons later, and each one goes
 * to the end of the list.
 */
using System;
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.Core.UI.Internal;

namespace DALVERO.Core.UI
{
	public class DebugMenu_Panel_Main : DebugMenu_Panel_Base
	{
		[NonSerialized]
		protected ScrollingPoolList _optionsList = null;

		public override void Initialize(DebugMenu parent_, DebugMenuData data_)
		{
			base.Initialize(parent_, data_);
			
			Util.ResetAnchors(rectTransform, rectTransform.parent, Util.AnchorPreset.FullStretchXY);
			// The list is parented before Init and then re-anchored to stretch over this panel, 64
			// pixels smaller on each axis.
			_optionsList = new GameObject("optionsList").AddComponent<ScrollingPoolList>();
			_optionsList.transform.SetParent( this.transform );
			_optionsList.Init();
			_optionsList.ScrollSensitivity = 20f;
			_optionsList.ElementMode = ScrollingPoolList.ListElementMode.Anchor_Mode;
			
			RectTransform listTransform = Util.GetOrAddComponent<RectTransform>( _optionsList );
			Util.ResetAnchors( listTransform, this.transform, Util.AnchorPreset.FullStretchXY );
			listTransform.sizeDelta = new Vector2(-64, -64);
			
			// Each label function runs here, once per entry, in list order.
			for (int i = 0; i < data_.mainMenuButtons.Count; i++)
				AddOption( data_.mainMenuButtons[i].Key.Invoke(), data_.mainMenuButtons[i].Value );
		}
		
		public virtual void AddOption( string buttonText_, Action callback_ )
		{
			PoolListElement_DebugMenuButton button = BaseScrollingPoolListElement.Create<PoolListElement_DebugMenuButton>(null, _optionsList.transform);
			button.rectTransform.anchorMin = new Vector2(0f, 0.5f);
			button.rectTransform.anchorMax = new Vector2(1f, 0.5f);
			button.rectTransform.sizeDelta = new Vector2( 0f, DebugMenu.DefaultButtonSize.y );
			button.SetData( buttonText_ );
			button.SetClickEvent( callback_ );
			
			RectTransform rectTransform = button.transform as RectTransform;
			if (rectTransform != null)
			{
				// Replaces the height set above with a 128x32 sizeDelta before the transform is
				// reset.
				rectTransform.sizeDelta = new Vector2(128, 32);
				Util.ResetTransform( rectTransform );
			}
			
			// Inserting at ElementCount places the new button after all existing ones.
			_optionsList.Insert( _optionsList.ElementCount, button );
		}
	}
}
