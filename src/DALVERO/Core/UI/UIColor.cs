/*
 * A colour asset holding one Color. It has static helpers that turn a preset name or a
 * space-separated integer string into a Color, and a hex export that drops alpha. The implicit
 * conversion lets a UIColor field be used wherever a Color is expected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace DALVERO.Core.UI
{
	[Serializable]
	public class UIColor: ScriptableObject 
	{
		public Color color;

		/// <summary>
		/// The copy uses a case-insensitive comparer, so "RED" and "Red" both match the preset.
		/// </summary>
		static Dictionary<string, Color> colorPresetMap = new Dictionary<string, Color>( new Dictionary<string,Color>{
			{ "black", Color.black },
			{ "clear", Color.clear },
			{ "cyan", Color.cyan },
			{ "gray", Color.gray },
			{ "green", Color.green },
			{ "grey", Color.grey },
			{ "magenta", Color.magenta },
			{ "red", Color.red },
			{ "white", Color.white },
			{ "yellow", Color.yellow }
		}, StringComparer.InvariantCultureIgnoreCase );



		public string ToHex()
		{
			// Channels are truncated, not rounded: r 0.5 gives 127, written "7F". Alpha is left
			// out.
			return string.Format( "#{0:X2}{1:X2}{2:X2}", (int)(this.color.r * 255), (int)(this.color.g * 255), (int)(this.color.b * 255) );
		}

		public static Color ParseColor( string col )
		{
			if( colorPresetMap.ContainsKey( col ) == true )
			{
				return colorPresetMap[col];
			}

			try
			{ 
				string[] colorParts = col.Split( ' ' );
				if( colorParts != null && colorParts.Length >= 3 )
				{
					// a starts at 256, and an unparsable fourth part sets it back, so a missing or
					// unparsable fourth part gives alpha 256/256 = 1.
					uint r, g, b, a = 256;
					// Channels are unsigned integers divided by 256. For example, "128 64 0" gives
					// (0.5, 0.25, 0, 1). A negative or fractional part fails and falls to white.
					if( uint.TryParse( colorParts[0], out r ) == true &&
						uint.TryParse( colorParts[1], out g ) == true &&
						uint.TryParse( colorParts[2], out b ) == true )
					{
						if( colorParts.Length >= 4 && uint.TryParse( colorParts[3], out a ) == false )
						{
							a = 256;
						}

						return new Color( (float)r / 256, (float)g / 256, (float)b / 256, (float)a / 256 );
					}
				}
			}
			catch
			{
				return Color.white;
			}

			return Color.white;
		}

		public static implicit operator Color( UIColor col )
		{
			// A null reference converts to black instead of throwing.
			return ( col != null ) ? col.color : Color.black;
		}
	}
}
