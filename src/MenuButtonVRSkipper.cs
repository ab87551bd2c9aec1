/*
 * Outside the editor, marks one MenuButton entry to be skipped when Screen.width divided by
 * Util.dpi exceeds 5.
 */
using UnityEngine;
using DALVERO.Core;

public class MenuButtonVRSkipper : MonoBehaviour {
	public int entryToSkip = 0;

	void Start( ) {
		if( Application.isEditor ) {
			return;
		}

		float w = (Screen.width / Util.dpi);
		if( w > 5.0f ) {
			GetComponent<MenuButton>( ).skipMe = entryToSkip;
		}
	}
}
