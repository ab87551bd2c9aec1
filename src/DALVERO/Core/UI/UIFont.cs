/*
 * A font asset pairing a default Font with override fonts, each tied to a list of system
 * languages. Nothing here chooses between them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DALVERO.Core.UI
{
	[Serializable]
	public class UIFont : ScriptableObject
	{
		public Font font;
		public List< UIFontOverride > overrides = new List< UIFontOverride >();
	}

	[Serializable]
	public class UIFontOverride
	{
		public Font overrideFont;
		public List< SystemLanguage > languages = new List< SystemLanguage >();
	}
}
