/*
 * Builds an in-game text console panel for the debug menu and runs typed commands. Initialize
 * builds a padded black parent, a masked text area, an input strip and three small buttons, then
 * shows the shared text. A submitted line is trimmed, saved to history and echoed with a
 * timestamp. It is then split on spaces and looked up by its first word in the data's console
 * function table, and the result or the exception message is appended in color. The console text,
 * history and view mode are static, so they outlast any one panel. Update filters typed
 * characters, keeps focus on the input and steps through history with the arrow keys.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
	public class DebugMenu_Panel_Console : DebugMenu_Panel_Base
	{
		/// <summary>
		/// The V button steps through these modes in order. NUM_MODES is a count used only to wrap
		/// around, not a real layout.
		/// </summary>
		protected enum _ViewMode : int
		{
			Full = 0,
			Half,
			Quarter,
			NUM_MODES
		}
		
		//============================================
		//		Static Variables
		//============================================
		
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		
		/// <summary>
		/// Newline-separated rich-text lines shared by every instance. _AddConsoleLine trims it to
		/// at most 10000 characters.
		/// </summary>
		[NonSerialized]
		protected static string _consoleString = String.Empty;
		
		/// <summary>
		/// Command history. Slot 0 always holds an empty string, so stepping down to position 0
		/// empties the field. New lines go in at index 1, so higher indices are older.
		/// </summary>
		[NonSerialized]
		protected static List<string> _inputCache = new List<string>();
		
		/// <summary>
		/// Kept static so a reopened console comes back in the last chosen layout.
		/// </summary>
		protected static _ViewMode _viewMode = _ViewMode.Full;
		
		
		
		//============================================
		//		Instance Variables
		//============================================
		
		[NonSerialized]
		protected Text _consoleText = null;
		
		[NonSerialized]
		protected InputField _inputField = null;
		
		[NonSerialized]
		protected UIButton _increaseFontSizeButton = null;
		[NonSerialized]
		protected UIButton _decreaseFontSizeButton = null;
		[NonSerialized]
		protected UIButton _changeViewButton = null;
		
		/// <summary>
		/// Current index into _inputCache while browsing with the arrow keys. Each submit resets it
		/// to 0, the empty slot.
		/// </summary>
		[NonSerialized]
		protected int _inputCachePosition = 0;
		
		/// <summary>
		/// The parentBg rect. _RefreshViewMode moves its anchors to resize the whole console
		/// together with its children.
		/// </summary>
		[NonSerialized]
		protected RectTransform _consoleParentTransform = null;
		
		/// <summary>
		/// These colors are only placeholders until Initialize assigns the real values.
		/// </summary>
		protected Color _col_default = new Color();
		protected Color _col_input = new Color();
		protected Color _col_output = new Color();
		protected Color _col_error = new Color();
		protected Color _col_timestamp = new Color();
		
		//============================================
		//		Properties
		//============================================
		
		public static DebugMenu_Panel_Console instance
		{
			get;
			protected set;
		}

		/*	New
		 * 	Overridden Methods
		 */

		public override void Despawn()
		{
			base.Despawn();
			// Clears the static reference so that instance never points at a despawned panel.
			instance = null;
		}

		public override void Initialize(DebugMenu parent_, DebugMenuData data_)
		{
			base.Initialize(parent_, data_);
			
			instance = this;
			
			//the back button on this panel should lead to the main page
			_backButton.SetClickEvent(()=>
			{
				_GotoPanel<DebugMenu_Panel_Main>();
			});
			
			// The history list is static and Initialize can run many times, so the empty slot 0 is
			// added only when the list is still empty.
			if (_inputCache.Count == 0)
				_inputCache.Add(String.Empty);
			
			
			_col_default = new Color( 1f, 1f, 1f, 1f );
			_col_input = new Color(0.5f, 0.5f, 0.5f, 1f);
			_col_output = new Color( 1f, 1f, 0.75f, 1f );
			_col_error = new Color( 1f, 0.25f, 0.25f, 1f );
			_col_timestamp = new Color(0.4f, 0.4f, 0.4f, 1f);

			Util.ResetAnchors(rectTransform, rectTransform.parent, Util.AnchorPreset.FullStretchXY);

			// A stretched rect with sizeDelta -48 ends up 48 pixels smaller than its anchor area
			// on each axis. _RefreshViewMode applies the same padding again later.
			int bgPadding = 48;

			//the parent of the console.  all other rectTransforms assume this is parent instead of the easier rectTransform
			//it exists because it allows the console to scale its background alone, transitioning in and out of fullscreen mode
			Image parentBackground = new GameObject("parentBg").AddComponent<Image>();
			Util.ResetAnchors(parentBackground.rectTransform, this.transform, Util.AnchorPreset.FullStretchXY);
			parentBackground.color = new Color(0f, 0f, 0f, 1f);
			Util.ResetTransform(parentBackground.rectTransform);
			parentBackground.rectTransform.sizeDelta = new Vector2( -1f * bgPadding, -1 * bgPadding );
			_consoleParentTransform = Util.GetOrAddComponent<RectTransform>(parentBackground);

			//this background is behind the text of the console need an Image and Mask because the text
			//needs to be clipped to the console
			Image consoleBackground = new GameObject("consoleBg").AddComponent<Image>();
			Util.ResetAnchors(consoleBackground.rectTransform, parentBackground.transform, Util.AnchorPreset.FullStretchXY);
			consoleBackground.color = new Color(0.05f, 0.05f, 0.05f, 1f);
			Util.ResetTransform(consoleBackground.rectTransform);
			// Assuming a centered pivot, shrinking by 36 and moving up by 16 leaves 2 pixels at
			// the top and 34 at the bottom, which is where the input strip sits.
			consoleBackground.rectTransform.sizeDelta = new Vector2(-4, -36);
			consoleBackground.rectTransform.anchoredPosition = new Vector2(0, 16);
			// The Mask clips the console text, which grows upward past this rect, to the visible
			// box.
			Util.GetOrAddComponent<Mask>(consoleBackground);

			//this background is behind the input box
			Image inputBackground = new GameObject("inputBg").AddComponent<Image>();
			Util.ResetAnchors(inputBackground.rectTransform, parentBackground.transform, Util.AnchorPreset.BottomStretchX);
			inputBackground.color = new Color( 0.25f, 0.25f, 0.25f, 1f );
			Util.ResetTransform( inputBackground.rectTransform );
			inputBackground.rectTransform.sizeDelta = new Vector2(-4, 30);
			inputBackground.rectTransform.anchoredPosition = new Vector2(0, 17);

			//create the input field
			_inputField = new GameObject("input").AddComponent<InputField>();
				RectTransform inputFieldRect = Util.GetOrAddComponent<RectTransform>(_inputField);
				Util.ResetAnchors( inputFieldRect, inputBackground.transform, Util.AnchorPreset.FullStretchXY );
				Util.ResetTransform( inputFieldRect );
			// Listeners are removed first so that _SubmitString is the only handler. It runs
			// whenever editing ends, not only when Enter is pressed.
			_inputField.onEndEdit.RemoveAllListeners();
			_inputField.onEndEdit.AddListener( _SubmitString );
			_inputField.inputType = InputField.InputType.Standard;
			Text inputFieldText = DebugMenu._CreateDefaultText( inputFieldRect, Util.AnchorPreset.FullStretchXY, true );
			inputFieldText.rectTransform.sizeDelta = new Vector2( -4, 0 );									//pad a little on the sides
			inputFieldText.alignment = TextAnchor.MiddleLeft;
			Text inputFieldPlaceholder = DebugMenu._CreateDefaultText( inputFieldRect, Util.AnchorPreset.FullStretchXY, true );
			inputFieldPlaceholder.rectTransform.sizeDelta = new Vector2( -4, 0 );							//pad a little on the sides
			inputFieldPlaceholder.alignment = TextAnchor.MiddleLeft;
			// The placeholder uses the input text color at half its alpha.
			inputFieldPlaceholder.color = new Color(inputFieldText.color.r, inputFieldText.color.g, inputFieldText.color.b, inputFieldText.color.a * 0.5f);
			inputFieldPlaceholder.text = "Enter text...";
			_inputField.textComponent = inputFieldText;
			_inputField.placeholder = inputFieldPlaceholder;
			_inputField.targetGraphic = inputBackground;
			
			//console text
				_consoleText = DebugMenu._CreateDefaultText(consoleBackground.rectTransform, Util.AnchorPreset.FullStretchXY, false);
				_consoleText.rectTransform.sizeDelta = new Vector2( -2, -2 );
				_consoleText.alignment = TextAnchor.LowerLeft;
				// Lower-left alignment together with overflow keeps the newest line at the bottom
				// while older lines spill upward and get clipped by the Mask.
				_consoleText.verticalOverflow = VerticalWrapMode.Overflow;
				_consoleText.supportRichText = true;
				_consoleText.fontStyle = FontStyle.Bold;
				_consoleText.fontSize = 14;
				
			//increase and decrease font sizes
			_increaseFontSizeButton = DebugMenu._CreateDefaultButton(consoleBackground.rectTransform, Util.AnchorPreset.TopRight);
			Util.GetOrAddComponent<RectTransform>(_increaseFontSizeButton).sizeDelta = new Vector2(24, 24);
			if (_increaseFontSizeButton.targetGraphic != null)
			{
				_increaseFontSizeButton.targetGraphic.rectTransform.sizeDelta = new Vector2(-1, -1);
			}
			// Scaling (-0.5, -0.5) by the 24x24 size gives (-12, -12) from the top-right corner.
			// The other two buttons use -1.5 and -2.5 (x = -36 and -60), so from the right the
			// order is +, -, V.
			Util.GetOrAddComponent<RectTransform>(_increaseFontSizeButton).anchoredPosition = Vector2.Scale(new Vector2(-0.5f, -0.5f), _increaseFontSizeButton.rectTransform.sizeDelta);
			
			Text increaseFontText = DebugMenu._CreateDefaultText(_increaseFontSizeButton.rectTransform, Util.AnchorPreset.FullStretchXY, true);
			increaseFontText.text = "+";
			_increaseFontSizeButton.SetClickEvent(_Event_IncreaseConsoleFontSize);

			_decreaseFontSizeButton = DebugMenu._CreateDefaultButton(consoleBackground.rectTransform, Util.AnchorPreset.TopRight);
			Util.GetOrAddComponent<RectTransform>(_decreaseFontSizeButton).sizeDelta = new Vector2(24, 24);
			if (_decreaseFontSizeButton.targetGraphic != null)
			{
				_decreaseFontSizeButton.targetGraphic.rectTransform.sizeDelta = new Vector2(-1, -1);
			}
			Util.GetOrAddComponent<RectTransform>(_decreaseFontSizeButton).anchoredPosition = Vector2.Scale(new Vector2(-1.5f, -0.5f), _decreaseFontSizeButton.rectTransform.sizeDelta);
			
			Text decreaseFontText = DebugMenu._CreateDefaultText(_decreaseFontSizeButton.rectTransform, Util.AnchorPreset.FullStretchXY, true);
			decreaseFontText.text = "-";
			_decreaseFontSizeButton.SetClickEvent(_Event_DecreaseConsoleFontSize);

			_changeViewButton = DebugMenu._CreateDefaultButton(consoleBackground.rectTransform, Util.AnchorPreset.TopRight);
			Util.GetOrAddComponent<RectTransform>(_changeViewButton).sizeDelta = new Vector2(24, 24);
			if (_changeViewButton.targetGraphic != null)
			{
				_changeViewButton.targetGraphic.rectTransform.sizeDelta = new Vector2(-1, -1);
			}
			Util.GetOrAddComponent<RectTransform>(_changeViewButton).anchoredPosition = Vector2.Scale(new Vector2(-2.5f, -0.5f), _changeViewButton.rectTransform.sizeDelta);
			
			Text changeViewText = DebugMenu._CreateDefaultText(_changeViewButton.rectTransform, Util.AnchorPreset.FullStretchXY, true);
			changeViewText.text = "V";
			// Left click cycles the view forward and right click cycles it backward.
			_changeViewButton.ClearClickEvents();
			_changeViewButton.AddClickEvent(_Event_CycleViewUp);
			_changeViewButton.AddClickEvent(_Event_CycleViewDown, PointerEventData.InputButton.Right);

			
			// The stored view mode is applied and the stored text is restored. If there is no text
			// yet, on first open or after Clear, running "help" fills the console.
			FocusInputField();
			_RefreshViewMode( _viewMode );
			_consoleText.text = _consoleString;
			if (String.IsNullOrEmpty(_consoleString))
				_SubmitString( "help" );
		}

		/*	New
		 * 	New Methods
		 */

		public virtual void Clear()
		{
			// Only the visible text is wiped. The command history in _inputCache is kept.
			_consoleString = String.Empty;
			_consoleText.text = String.Empty;
			_inputField.text = String.Empty;
		}
		
		protected virtual void _Event_CycleViewUp()
		{
			// Enum arithmetic. For example, Quarter + 1 equals NUM_MODES, which wraps back to
			// Full.
			_viewMode = _viewMode + 1;
			if (_viewMode >= _ViewMode.NUM_MODES)
				_viewMode = _ViewMode.Full;
			
			_RefreshViewMode( _viewMode );
		}

		protected virtual void _Event_CycleViewDown()
		{
			// Full - 1 is -1, which is below Full, so the mode wraps to Quarter.
			_viewMode = _viewMode - 1;
			if (_viewMode < _ViewMode.Full)
				_viewMode = _ViewMode.Quarter;
			
			_RefreshViewMode( _viewMode );
		}
		
		/// <summary>
		/// Anchors are fractions of the panel: Full covers all of it, Half the bottom half and
		/// Quarter the bottom-left quarter. The base panel's _backgroundImage is shown only in
		/// Full.
		/// </summary>
		protected virtual void _RefreshViewMode( _ViewMode mode_ )
		{
			switch (mode_)
			{
				case _ViewMode.Full:
					_consoleParentTransform.anchorMin = new Vector2(0f, 0f);		//lowerleft
					_consoleParentTransform.anchorMax = new Vector2(1f, 1f);		//upperright
					_backgroundImage.gameObject.SetActive( true );					//background should exist
					break;
				
				case _ViewMode.Half:
					_consoleParentTransform.anchorMin = new Vector2(0f, 0f);		//lowerleft
					_consoleParentTransform.anchorMax = new Vector2(1f, 0.5f);		//upperright
					_backgroundImage.gameObject.SetActive( false );					//get rid of our back background Image
					break;
				
				case _ViewMode.Quarter:
					_consoleParentTransform.anchorMin = new Vector2(0f, 0f);		//lowerleft
					_consoleParentTransform.anchorMax = new Vector2(0.5f, 0.5f);	//upperright
					_backgroundImage.gameObject.SetActive( false );					//get rid of our back background Image
					break;
			}
			// Offsets are reset after the anchors change, so each mode keeps the same 48-pixel
			// padding used in Initialize.
			_consoleParentTransform.anchoredPosition = Vector2.zero;				//center within that region above
			_consoleParentTransform.sizeDelta = new Vector2( -48f, -48f );			//pad
		}
		
		protected virtual void _Event_IncreaseConsoleFontSize()
		{
			// Font size stays between 1 and 100 and changes by one step per click.
			if (_consoleText != null && _consoleText.fontSize < 100)
				_consoleText.fontSize += 1;
		}
		
		protected virtual void _Event_DecreaseConsoleFontSize()
		{
			if (_consoleText != null && _consoleText.fontSize > 1)
				_consoleText.fontSize -= 1;
		}
		
		/// <summary>
		/// Public entry point that runs a line exactly as if it had been typed and submitted.
		/// </summary>
		public virtual void Submit( String line_ )
		{
			_SubmitString( line_ );
		}
		
		protected virtual void _SubmitString( string line_ )
		{
			// Focus is restored before the empty check, so an empty Enter still leaves the field
			// ready for typing.
			FocusInputField();
			
			if(String.IsNullOrEmpty(line_))
				return;
			
			// Only leading and trailing spaces and newlines are removed. Repeated inner spaces
			// give empty tokens; for example, "a  b" splits into "a", "" and "b".
			line_ =  line_.Trim(' ', '\n');
			
			// Each submission is stored, including repeats. Inserting at 1 keeps the empty slot 0
			// in place.
			_inputCache.Insert(1, line_);
			_inputCachePosition = 0;

			// The line is echoed before processing, so it shows even when the command fails.
			_AddConsoleLine(_BuildOutputString(" > " + line_, _col_input));
			
			String[] split_str = line_.Split(' ');
			
			if(split_str == null || split_str.Length == 0)
				return;
			String result_str = _ProcessInput(split_str);

			if(String.IsNullOrEmpty(result_str))
				return;

			_AddConsoleLine(result_str);
			
			// The field is cleared only after the output has been appended.
			_inputField.text = String.Empty;
		}
		
		public virtual void FocusInputField()
		{
			// Errors are logged rather than rethrown, so a failed focus cannot abort Initialize or
			// a submit.
			try
			{
				_inputField.Select();
				_inputField.ActivateInputField();
			}
			catch (Exception e)
			{
				if (logger.IsErrorEnabled)
				    logger.Error("Failure to set InputField focus: " + e.Message);
			}
		}
		
		/// <summary>
		/// The first token picks the function, and the whole token array, including the command
		/// word, is passed to it. A null result throws in ToString and is reported through the
		/// catch like any other exception.
		/// </summary>
		protected virtual String _ProcessInput( params String[] input_ )
		{
			if(input_ == null || input_.Length == 0)
				return String.Empty;
			
			String cmd = input_[0];
			
			String outputStr;
			
			if (_data.consoleFunctions.ContainsKey(cmd))
			{
				try
				{
					object result = _data.consoleFunctions[cmd].Call<object>( input_ );
					outputStr = _BuildOutputString( result.ToString(), _col_output );
				}
				catch (Exception e)
				{
					outputStr = _BuildOutputString( e.Message, _col_error );
				}
			}
			else
			{
				return _BuildOutputString( "Unknown command \"" + cmd + "\"", _col_error );
			}
			return outputStr;
		}
		
		/// <summary>
		/// Prefixes the text with the UTC time in the timestamp color. For example, 9:05:03 gives
		/// "(09:05:03) " followed by str_ in color_.
		/// </summary>
		protected virtual String _BuildOutputString( String str_, Color color_ )
		{
			DateTime dateTime = DateTime.UtcNow;

			String str = "(" + _DigitToString(dateTime.Hour, 2) + ":" + 
			             _DigitToString(dateTime.Minute, 2) + ":" +
			             _DigitToString(dateTime.Second, 2) + ") ";

			return TextUtil.ColorizeRichText( str, _col_timestamp ) + TextUtil.ColorizeRichText( str_, color_ );
		}
		
		
		/// <summary>
		/// Appends the line as given, with no timestamp or color added.
		/// </summary>
		public void AddConsoleLine( string line )
		{
			_AddConsoleLine( line );
		}
		
		protected void _AddConsoleLine( string line_ )
		{
			// Every line is prefixed with "\n", so the text always starts with a newline.
			_consoleString = _consoleString + "\n" + line_;
			// Past 10000 characters, the code finds the first newline inside the last 10000 and
			// keeps text from there, so only whole lines survive. Example: at length 10050 the
			// search starts at 50; a newline at 80 keeps 9970 characters. With no newline in that
			// range, everything is cleared.
			if (_consoleString.Length > 10000)
			{
				int newline = -1;
				for (int i = _consoleString.Length - 10000; i < _consoleString.Length; i++)
				{
					if (_consoleString[i] == '\n')
					{
						newline = i;
						break;
					}
				}
				if (newline == -1)
					_consoleString = String.Empty;
				else
					_consoleString = _consoleString.Substring(newline, _consoleString.Length - newline);
			}

			_consoleText.text = _consoleString;
		}
		
		/// <summary>
		/// Pads with leading zeros up to numDigits_. For example, 7 gives floor(log10 7) = 0, so 2
		/// - 0 - 1 = 1 zero and "07". 0 is treated as 1, giving "00". Wider numbers get no padding.
		/// </summary>
		private string _DigitToString( int number_, int numDigits_ )
		{
			int numLeadingZeros = numDigits_ - (int)Math.Floor( Math.Log10( Math.Max( number_, 1 ) ) ) - 1;
			
			String returnString = String.Empty;
			for (int i = 0; i < numLeadingZeros; i++)
				returnString += "0";
			
			returnString += number_.ToString();
			
			return returnString;
		}

		/*	Unity Messages
		 * 	Update
		 */
		protected virtual void Update()
		{
			// Runs every frame and deletes any character outside the allowed set of letters,
			// digits, space and the listed punctuation, whether typed or pasted.
			_inputField.text = Regex.Replace(_inputField.text, @"[^a-zA-Z0-9._+\-,();/\\\' ]", "");
			
			//update input in case the text input focus is lost
			_inputField.Select();
			_inputField.ActivateInputField();

			// Up moves to older entries and stops at the oldest. Down moves toward newer ones and
			// stops at the empty slot 0. Example: with history "", "b", "a", one Up shows "b" and
			// a second Up shows "a".
			if (Input.GetKeyDown( KeyCode.UpArrow ))
			{
				_inputCachePosition++;
				if(_inputCachePosition >= _inputCache.Count)
					_inputCachePosition = _inputCache.Count - 1;
				
				//emptied first: disabling the field ends its edit, which would submit the line shown
				_inputField.text = String.Empty;
				//this nasty looking hack is done to prevent the up arrow press to add a "\n" to the input field
				_inputField.enabled = false;
				_inputField.enabled = true;
				
				_inputField.text = _inputCache[_inputCachePosition];
				FocusInputField();
			}
			else if (Input.GetKeyDown( KeyCode.DownArrow ))
			{
				_inputCachePosition--;
				if(_inputCachePosition < 0)
					_inputCachePosition = 0;
				
				//emptied first: disabling the field ends its edit, which would submit the line shown
				_inputField.text = String.Empty;
				//this nasty looking hack is done to prevent the down arrow press to add a "\n" to the input field
				_inputField.enabled = false;
				_inputField.enabled = true;
				
				_inputField.text = _inputCache[_inputCachePosition];
				FocusInputField();
			}
		}
	}
}
