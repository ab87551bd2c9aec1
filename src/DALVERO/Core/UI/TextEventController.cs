/*
 * Applies string or integer values to the UI Text and text effects on this GameObject: fill,
 * shadow and outline colours, and localized text. Colour strings go through
 * TransformEventController.Vector3FromString, so they need three space-separated floats in the 0–1
 * range, for example "1 0.5 0". Fewer than three parts give black. Text lookups go through
 * EntryManager or LocalizedStringEntry.FindLocalized, and UIText receivers get the entry itself
 * rather than its string.
 */
using UnityEngine;

namespace DALVERO.Core.UI {


	public class TextEventController : MonoBehaviour {


		public void Set_Color( string value ) {
			Vector3 vecColor = TransformEventController.Vector3FromString( value );
			
			// The three-argument Color constructor sets alpha to 1, so these setters can never
			// make text transparent.
			Color color = new Color( vecColor.x, vecColor.y, vecColor.z );

			var textObj = GetComponent<UnityEngine.UI.Text>();
			// With no Text component, every component on the object is visited and any IColor
			// implementer takes the colour.
			if( textObj == null ) {
				Component[] comps = GetComponents<Component>();
				for( int j = 0; j < comps.Length; j++ ) {
					Component c = comps[j];
					if( c != null ) {
						if( c is UnityEngine.UI.Text ) {
							((UnityEngine.UI.Text)c).color = color;
						
						} else if( c is DALVERO.Core.UI.IColor ) {
							((DALVERO.Core.UI.IColor)c).color = color;
						}
					}
				}

			} else if( textObj != null ) {
				textObj.color = color;
			}
		}

		public void Set_Shadow_Color( string value ) {
			Vector3 vecColor = TransformEventController.Vector3FromString( value );
			
			Color color = new Color( vecColor.x, vecColor.y, vecColor.z );

			// Does nothing when the object has no Shadow component.
			var shadowObj = GetComponent<UnityEngine.UI.Shadow>();
			if( shadowObj != null ) {
				shadowObj.effectColor = color;
			}
		}

		public void Set_Outline_Color( string value ) {
			Vector3 vecColor = TransformEventController.Vector3FromString( value );
			
			Color color = new Color( vecColor.x, vecColor.y, vecColor.z );

			var outlineObj = GetComponent<UnityEngine.UI.Outline>();
			if( outlineObj != null ) {
				outlineObj.effectColor = color;
			}
		}

		public void Set_LocalizedString_ById( int value ) {
			var textObj = GetComponent<UnityEngine.UI.Text>();
			if( textObj != null ) {
				// The id is tried first as a ManagedEntryRef with an empty second argument, then
				// as a predicate search on entry id.
				var str = EntryManager.instance.Get< DALVERO.Core.LocalizedStringEntry >( new DALVERO.SharedCore.ManagedEntryRef( value, "" ) );
				if( str == null ) {
					str = EntryManager.instance.Get< DALVERO.Core.LocalizedStringEntry >( ( e ) => { return e.id == value; } );
				}

				if( str != null ) {
					// UIText receives the entry reference with its text rather than a fixed string.
					if( textObj is DALVERO.Core.UI.UIText ) {
						((DALVERO.Core.UI.UIText)textObj).SetLocalizedText( str );
					} else {
						textObj.text = str.ToString();
					}
				}
			}
		}

		public void Set_LocalizedString( string value ) {
			var textObj = GetComponent<UnityEngine.UI.Text>();
			if( textObj != null ) {
				DALVERO.Core.LocalizedStringEntry ls = DALVERO.Core.LocalizedStringEntry.FindLocalized( value );
				if( ls != null ) {
					if( textObj is DALVERO.Core.UI.UIText ) {
						((DALVERO.Core.UI.UIText)textObj).SetLocalizedText( ls );
					} else {
						textObj.text = ls.ToString();
					}
				} else {
					// An unmatched key is shown as the raw text, so a missing translation stays
					// visible as its key.
					textObj.text = value;
				}
			}
		}
	}
}
