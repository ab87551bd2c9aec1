/*
 * Lets single string arguments set Transform and RectTransform properties and text on this object
 * or its children. Vectors are parsed by the static parsers, which split on separators and read
 * floats with float.TryParse in the current culture. A component that fails to parse becomes 0,
 * and a failed first part zeroes the whole vector. The localized text setters look up a
 * LocalizedStringEntry and pass its string to the plain text setters, falling back to the key
 * itself.
 */
using UnityEngine;

namespace DALVERO.Core.UI {


	public class TransformEventController : MonoBehaviour {


		public void Set_SizeDelta_Vec2( string value ) {
			// Like the other Vec2 setters here, this silently skips a plain Transform.
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).sizeDelta = Vector2FromString( value ); }
		}

		public void Set_AnchoredPosition_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).anchoredPosition = Vector2FromString( value ); }
		}

		public void Set_AnchorMin_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).anchorMin = Vector2FromString( value ); }
		}

		public void Set_AnchorMax_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).anchorMax = Vector2FromString( value ); }
		}

		public void Set_Pivot_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).pivot = Vector2FromString( value ); }
		}

		public void Set_OffsetMin_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).offsetMin = Vector2FromString( value ); }
		}

		public void Set_OffsetMax_Vec2( string value ) {
			if( this.transform is RectTransform ) { ((RectTransform)this.transform).offsetMax = Vector2FromString( value ); }
		}

		public void Set_LocalPosition_Vec3( string value ) {
			this.transform.localPosition = Vector3FromString( value );
		}

		public void Set_Position_Vec3( string value ) {
			this.transform.position = Vector3FromString( value );
		}

		public void Set_EulerAngles_Vec3( string value ) {
			this.transform.eulerAngles = Vector3FromString( value );
		}

		public void Set_Height( string value ) {
			float height;
			if( float.TryParse( value.Trim(), out height ) ) {
				// Unlike the Vec2 setters, this casts without a type check and keeps the current
				// width, so only the y part of sizeDelta changes.
				var rectTransform = (RectTransform)this.transform;
				rectTransform.sizeDelta = new Vector2( rectTransform.sizeDelta.x, height );
			}
		}

		public void Set_Width( string value ) {
			float width;
			if( float.TryParse( value.Trim(), out width ) ) {
				var rectTransform = (RectTransform)this.transform;
				// Keeps the current height and replaces only the x part of sizeDelta.
				rectTransform.sizeDelta = new Vector2( width, rectTransform.sizeDelta.y );
			}
		}

		/// <summary>
		/// Reads the vector from startingIndex onward. For example, {"a","3","x"} with start 1
		/// gives x 3, y fails, so the result is (3, 0). An index past the end gives zero.
		/// </summary>
		public static Vector2 Vector2FromStrings( string[] vals, int startingIndex ) {

			if( vals != null ) {
				float x, y = 0f;
				if( vals.Length > startingIndex && float.TryParse( vals[startingIndex].Trim(), out x ) ) {
					if( vals.Length > startingIndex + 1 && float.TryParse( vals[startingIndex + 1].Trim(), out y ) ) {
						return new Vector2( x, y );
					}
					return new Vector2( x, 0f );
				}
				return Vector2.zero;
			}

			return Vector2.zero;
		}

		/// <summary>
		/// When called with no separators, params passes an empty array rather than null, and
		/// String.Split with an empty array splits on whitespace. The space-only branch runs only
		/// for an explicit null.
		/// </summary>
		public static Vector2 Vector2FromString( string str, params char[] seperators ) {
			string[] vals;
			if(seperators != null ) {
				vals = str.Split( seperators );
			} else {
				vals = str.Split( ' ' );
			}

			// Split keeps empty entries, so "10  20" with a double space gives {"10","","20"}. The
			// empty second part fails to parse and the result is (10, 0).
			if( vals != null && vals.Length >= 2 ) {
				float x, y = 0f;
				if( float.TryParse( vals[0].Trim(), out x ) ) {
					if( float.TryParse( vals[1].Trim(), out y ) ) {
						return new Vector2( x, y );
					}
					return new Vector2( x, 0f );
				}
				return Vector2.zero;
			}

			return Vector2.zero;
		}

		/// <summary>
		/// Works like Vector2FromStrings, but accepts fewer than three parts and zero-fills the
		/// rest, so {"4","5"} gives (4, 5, 0).
		/// </summary>
		public static Vector3 Vector3FromStrings( string[] vals, int startingIndex ) {

			if( vals != null ) {
				float x, y = 0f, z = 0f;
				if( vals.Length > startingIndex && float.TryParse( vals[startingIndex].Trim(), out x ) ) {
					if( vals.Length > startingIndex + 1 && float.TryParse( vals[startingIndex + 1].Trim(), out y ) ) {
						if( vals.Length > startingIndex + 2 && float.TryParse( vals[startingIndex + 2], out z ) ) {
							return new Vector3( x, y, z );
						}
						return new Vector3( x, y, 0f );
					}
					return new Vector3( x, 0f, 0f );
				}
				return Vector3.zero;
			}

			return Vector3.zero;
		}

		public static Vector3 Vector3FromString( string str, params char[] seperators ) {
			string[] vals;
			if(seperators != null ) {
				vals = str.Split( seperators );
			} else {
				vals = str.Split( ' ' );
			}

			// Unlike Vector3FromStrings, at least three parts are required. "1 2" returns zero
			// rather than (1, 2, 0).
			if( vals != null && vals.Length >= 3 ) {
				float x, y = 0f, z = 0f;
				if( float.TryParse( vals[0].Trim(), out x ) ) {
					if( float.TryParse( vals[1].Trim(), out y ) ) {
						if( float.TryParse( vals[2], out z ) ) {
							return new Vector3( x, y, z );
						}
						return new Vector3( x, y, 0f );
					}
					return new Vector3( x, 0f, 0f );
				}
				return Vector3.zero;
			}

			return Vector3.zero;
		}

		public void SetTextString( string value_ ) {
			var textObj = GetComponent<UnityEngine.UI.Text>();
			if( textObj != null ) {
				textObj.text = value_;
			}
		}

		public void SetTextString_OnFirstChild( string value_ ) {
			// Searches this object first, then its children, and takes the first active Text it
			// finds.
			var textObj = GetComponentInChildren<UnityEngine.UI.Text>();
			if( textObj != null ) {
				textObj.text = value_;
			}
		}

		public void SetTextString_OnAllChildren( string value_ ) {
			// Inactive children are excluded, so a Text under a disabled object keeps its old
			// string.
			var textObjs = GetComponentsInChildren<UnityEngine.UI.Text>();
			if( textObjs != null ) {
				for( int i = 0; i < textObjs.Length; i++ ) {
					var textObj = textObjs[i];
					if( textObj != null ) {
						textObj.text = value_;
					}
				}
			}
		}

		public void SetLocalizedTextString( string localizedString_ ) {
			DALVERO.Core.LocalizedStringEntry ls = DALVERO.Core.LocalizedStringEntry.FindLocalized( localizedString_ );
			// A null key becomes the empty string rather than a null text.
			string lsString = ( ls != null ) ? ls.ToString() : ( ( localizedString_ != null ) ? localizedString_ : string.Empty );
			SetTextString( lsString );
		}

		public void SetLocalizedTextString_OnFirstChild( string localizedString_ ) {
			DALVERO.Core.LocalizedStringEntry ls = DALVERO.Core.LocalizedStringEntry.FindLocalized( localizedString_ );
			string lsString = ( ls != null ) ? ls.ToString() : ( ( localizedString_ != null ) ? localizedString_ : string.Empty );
			SetTextString_OnFirstChild( lsString );
		}

		public void SetLocalizedTextString_OnAllChildren( string localizedString_ ) {
			DALVERO.Core.LocalizedStringEntry ls = DALVERO.Core.LocalizedStringEntry.FindLocalized( localizedString_ );
			string lsString = ( ls != null ) ? ls.ToString() : ( ( localizedString_ != null ) ? localizedString_ : string.Empty );
			SetTextString_OnAllChildren( lsString );
		}
	}
}
