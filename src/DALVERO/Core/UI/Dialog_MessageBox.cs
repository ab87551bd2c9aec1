/*
 * Builds a modal message box entirely in code and hands back an asynchronous result. Create adds
 * this component to a new GameObject, copies the typed options into object pairs, and builds the
 * hierarchy from UIGenerationSettings. It then stretches the root over parent_. _GeneratePrefab
 * adds an optional input eater, a sliced panel, one button per option and the message text, then
 * sizes the panel to fit the text. A click succeeds the result with that option's value, and
 * Despawn finishes the result and destroys the object. A configured animation is queued to play
 * from Start.
 */
namespace DALVERO.Core.UI {
	using DALVERO.Core;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System.Collections.Generic;
	using System;

	public class Dialog_MessageBox : MonoBehaviour {

		[NonSerialized]
		protected AsynchronousResult result;

		[NonSerialized]
		protected UIButton[] buttons;
		[NonSerialized]
		protected KeyValuePair<string, object>[] options;

		[NonSerialized]
		protected Action _onStart;

		/// <summary>
		/// Caller-facing entry point; the returned result is where the chosen option arrives, and
		/// it is finished when the box is destroyed.
		/// </summary>
		public static IAsynchronousResult<OPTION> Create<OPTION>(RectTransform parent_, string headerMessage, UIGenerationSettings settings_, params KeyValuePair<string, OPTION>[] buttonOptions_) {
			Dialog_MessageBox dialog = new GameObject(typeof(Dialog_MessageBox).Name).AddComponent<Dialog_MessageBox>();

			// Options must be stored before _GeneratePrefab, which reads their count for the
			// button cells and their values for the click handlers; boxing to object lets the
			// non-generic field hold any OPTION type.
			dialog.options = new KeyValuePair<string, object>[buttonOptions_.Length];
			for(int i = 0; i < buttonOptions_.Length; i++) {
				dialog.options[i] = new KeyValuePair<string, object>(buttonOptions_[i].Key, buttonOptions_[i].Value);
			}

			dialog._GeneratePrefab(headerMessage, settings_);

			var result = new AsynchronousResult<OPTION>();
			RectTransform tranny = Util.GetOrAddComponent<RectTransform>(dialog);
			Util.ResetAnchors(tranny, parent_, Util.AnchorPreset.FullStretchXY);
			// The same object goes to the caller and into the field that _Event_ButtonClicked and
			// Despawn use, so the caller sees Succeed and Finish on it.
			dialog.result = result;
			return result;
		}

		protected virtual void _GeneratePrefab(string headerMessage, UIGenerationSettings settings_) {
			// Starts from a no-op so the animation step below can append with += and Start always
			// has something to invoke.
			_onStart = () => { };

			RectTransform foreground_transform = Util.GetOrAddComponent<RectTransform>(new GameObject("Parent"));
			Util.ResetAnchors(foreground_transform, transform, Util.AnchorPreset.MiddleCenter);
			Util.GetOrAddComponent<CanvasGroup>(foreground_transform);
			// Provisional size only; the height is recomputed at the end once the text's preferred
			// height is known.
			foreground_transform.sizeDelta = settings_.DefaultDialogSize;

			Image inputEateterImage = null;
			// The eater is a full-stretch tinted image on the root that blocks raycasts, so clicks
			// behind the dialog are swallowed.
			if(settings_.UseBackgroundInputeater) {
				inputEateterImage = new GameObject("img_inputeater").AddComponent<Image>();

				inputEateterImage.sprite = settings_.EmptySprite;
				inputEateterImage.color = settings_.InputEaterColor;
				CanvasGroup inputEaterGroup = Util.GetOrAddComponent<CanvasGroup>(inputEateterImage);
				inputEaterGroup.blocksRaycasts = true;
				inputEaterGroup.interactable = true;

				Util.ResetAnchors(Util.GetOrAddComponent<RectTransform>(inputEateterImage), transform, Util.AnchorPreset.FullStretchXY);
			}

			Image foreground_Image = new GameObject("img_background").AddComponent<Image>();
			foreground_Image.color = settings_.DefaultBackgroundColor;
			Util.ResetAnchors(foreground_Image.rectTransform, foreground_transform, Util.AnchorPreset.FullStretchXY);
			foreground_Image.sprite = settings_.DefaultDialogTexture;
			foreground_Image.type = Image.Type.Sliced;

			RectTransform buttonParent = new GameObject("buttonParent").AddComponent<RectTransform>();
			Util.ResetAnchors(buttonParent, foreground_transform, Util.AnchorPreset.BottomStretchX);
			// With BottomStretchX, a negative x sizeDelta insets each side by one margin; e.g.
			// margin (10,10) and button height 40 give a row 40 high whose centre sits 40/2+10 =
			// 30 above the anchor.
			buttonParent.sizeDelta = new Vector2(settings_.DefaultMargin.x * -2.0f, settings_.DefaultButtonSize.y);
			buttonParent.anchoredPosition = new Vector2(0.0f, settings_.DefaultButtonSize.y / 2.0f + settings_.DefaultMargin.y);
			// One cell per option in a single row; each button below fills its own cell.
			RectTransform[] subButtonDivisions = UIUtil.CreateUniformSubdivision(buttonParent, options.Length, 1, settings_.DefaultMargin, true, true, true);
			buttons = new UIButton[subButtonDivisions.Length];
			for(int i = 0; i < subButtonDivisions.Length; i++) {
				// Copied into loop-local variables so each click lambda captures its own option
				// rather than the shared loop index.
				var thisDat = options[i].Value;
				string thisName = options[i].Key;
				buttons[i] = new GameObject("button").AddComponent<UIButton>();
				buttons[i].targetGraphic = Util.GetOrAddComponent<UIImage>(buttons[i]);
				((UIImage)buttons[i].targetGraphic).sprite = settings_.DefaultButtonTexture;
				((UIImage)buttons[i].targetGraphic).type = Image.Type.Sliced;
				Util.ResetAnchors(buttons[i].rectTransform, subButtonDivisions[i], Util.AnchorPreset.FullStretchXY);
				buttons[i].targetGraphic.color = settings_.DefaultButtonColor;
				buttons[i].useStyle = true;
				buttons[i].customButtonStyle = settings_.DefaultDialogButtonStyle;
				buttons[i].ApplyStyle();
				// Clearing first makes the option handler the button's only left-click action, and
				// hovering is disabled on the next line.
				buttons[i].ClearClickEvents(true);
				buttons[i].SetClickEvent(() => _Event_ButtonClicked(thisDat), PointerEventData.InputButton.Left);
				buttons[i].SetHoverEvents(null, null);

				UIText thisButtonText = new GameObject("buttonText").AddComponent<UIText>();
				Util.AddShadowAndOutline(thisButtonText);
				Util.ResetAnchors(Util.GetOrAddComponent<RectTransform>(thisButtonText), buttons[i].transform, Util.AnchorPreset.FullStretchXY);
				thisButtonText.alignment = TextAnchor.MiddleCenter;
				thisButtonText.customFontStyle = settings_.DefaultButtonFont;
				thisButtonText.ApplyStyle();
				thisButtonText.text = thisName;
			}

			UIText dialogText = new GameObject("dialogText").AddComponent<UIText>();
			Util.AddShadowAndOutline(dialogText);
			Util.ResetAnchors(Util.GetOrAddComponent<RectTransform>(dialogText), foreground_transform, Util.AnchorPreset.FullStretchXY);
			// The text stretches over the panel minus the margins and the button row; e.g. margin
			// 10 and button 40 shrink the height by 60, and the 20 upward shift leaves 10 at the
			// top and 50 at the bottom for the buttons.
			dialogText.rectTransform.sizeDelta = new Vector2(settings_.DefaultMargin.x * -2.0f, settings_.DefaultMargin.y * -2.0f - settings_.DefaultButtonSize.y);
			dialogText.rectTransform.anchoredPosition = new Vector2(0.0f, settings_.DefaultButtonSize.y / 2.0f);
			dialogText.alignment = TextAnchor.MiddleCenter;
			dialogText.customFontStyle = settings_.DefaultFontStyle;
			dialogText.ApplyStyle();
			dialogText.text = headerMessage;


			// Later siblings draw on top in Unity UI, so this order puts the panel above the input
			// eater and the buttons above the text.
			if(inputEateterImage != null) {
				inputEateterImage.transform.SetAsLastSibling();
			}
			if(foreground_transform != null) {
				foreground_transform.transform.SetAsLastSibling();
			}
			if(dialogText != null) {
				dialogText.transform.SetAsLastSibling();
			}
			if(buttonParent != null) {
				buttonParent.transform.SetAsLastSibling();
			}
			// Height = text preferred height + button height + 4 margins; e.g. 60 + 40 + 4×10 =
			// 140, while the width stays DefaultDialogSize.x.
			foreground_transform.sizeDelta = new Vector2(settings_.DefaultDialogSize.x, dialogText.preferredHeight + settings_.DefaultButtonSize.y + settings_.DefaultMargin.y * 4.0f);
			if(settings_.DefaultDialogAnimatorController != null) {
				Animator animator = Util.GetOrAddComponent<Animator>(this);
				if(animator != null) {
					animator.runtimeAnimatorController = settings_.DefaultDialogAnimatorController;
					// Deferred to Start rather than played here, so the animation begins once
					// Unity starts the component after Create returns.
					_onStart += () => {
						Debug.Log("Playing: " + settings_.DefaultDialogAnimationName);
						animator.Play(settings_.DefaultDialogAnimationName, 0, 0.0f);
					};
				}
			}
		}

		/// <summary>
		/// Succeeds with the clicked option's boxed value before Despawn finishes the result.
		/// </summary>
		protected virtual void _Event_ButtonClicked(object dat) {
			if(result != null) {
				result.Succeed(dat);
			}

			Despawn();
		}

		public void Start() {
			if(_onStart != null) {
				_onStart();
			}
		}

		/// <summary>
		/// Finishes the result before destruction; in edit mode Unity does not allow Destroy, so
		/// DestroyImmediate is used there.
		/// </summary>
		public virtual void Despawn() {
			result.Finish();
			if(Util.IsEditing()) {
				GameObject.DestroyImmediate(gameObject);
			} else {
				GameObject.Destroy(gameObject);
			}
		}

	}
}
