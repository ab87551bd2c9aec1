/*
 * Static helpers that open a message box through Dialog_MessageBox.Create under a parent
 * RectTransform with default settings. Each button pairs a label with the value the result yields
 * when that button is chosen. Yes and No give true and false; Cancel gives null, which is why that
 * dialog uses bool?. The custom helpers either label each option by its ToString or take explicit
 * label-value pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
	public static class Dialog
	{
		public static IAsynchronousResult DoDialog_Ok( RectTransform parent_, String message_, String buttonTextOk_ = "Ok" )
		{
			// A single button yields true. The result is returned through the non-generic
			// interface.
			return Dialog_MessageBox.Create<bool>( parent_, message_, UIGenerationSettings.Default, new KeyValuePair<string, bool>( buttonTextOk_, true ) );
		}

		public static IAsynchronousResult<bool> DoDialog_YesNo( RectTransform parent_, String message_, String yesButtonText_ = "Yes", String noButtonText_ = "No" )
		{
			return Dialog_MessageBox.Create<bool>( parent_, message_, UIGenerationSettings.Default, new KeyValuePair<string, bool>( yesButtonText_, true ), new KeyValuePair<string, bool>( noButtonText_, false )
			);
		}
		
		public static IAsynchronousResult<bool?> DoDialog_YesNoCancel( RectTransform parent_, String message_, String yesButtonText_ = "Yes", String noButtonText_ = "No", String cancelButtonText_ = "Cancel" )
		{
			return Dialog_MessageBox.Create<bool?>( parent_, message_, UIGenerationSettings.Default,
			                                 new KeyValuePair<string, bool?>( yesButtonText_, true ),
			                                 new KeyValuePair<string, bool?>( noButtonText_, false ),
			                                 new KeyValuePair<string, bool?>( cancelButtonText_, null )
			);
		}
		
		/// <summary>
		/// Labels come from each option's ToString, such as an enum value's name. An empty options
		/// array produces a dialog with no buttons passed on.
		/// </summary>
		public static IAsynchronousResult<OPTION> DoDialog_Custom<OPTION>( RectTransform parent_, String message_, params OPTION[] options_ )
		{
			KeyValuePair<String, OPTION>[] buttons = new KeyValuePair<string, OPTION>[options_.Length];
			for (int buttonIndex = 0; buttonIndex < buttons.Length; buttonIndex++)
				buttons[buttonIndex] = new KeyValuePair<string, OPTION>( options_[buttonIndex].ToString(), options_[buttonIndex] );

			// This resolves to the pair overload because its parameter type is more specific, so
			// the call does not recurse.
			return DoDialog_Custom( parent_, message_, buttons );
		}
		
		public static IAsynchronousResult<OPTION> DoDialog_Custom<OPTION>( RectTransform parent_, String message_, params KeyValuePair<String, OPTION>[] options_ )
		{
			return Dialog_MessageBox.Create( parent_, message_, UIGenerationSettings.Default, options_ );
		}
	}
}
