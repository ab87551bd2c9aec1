using DALVERO.Core;
using DALVERO.Core.UI;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Screens;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prolog {
    /// <summary>
    /// Types a list of localized lines one after another into stacked text boxes, one box per line,
    /// then calls continueAction.
    /// </summary>
    public class TypewriterScreen : MonoBehaviour {
        [SerializeField]
        UIText title;

        // The text gameobjects where we actually *write* the typewriter-ed text on screen
        [SerializeField]
        TypewriterShader[] typewriterTexts;

        // Invoked once all the text has finished showing.
        Action continueAction;

        Fader fader;

        bool initialized = false;

        float timer = 0;

        float finishTimer = 0;

        [SerializeField]
        float delayBetweenTyping = 2.0f;

        List<UIText> uiTexts = new List<UIText>();
        private List<string> typewriterStrings = new List<string>();

        void Awake() {
            Init();
        }

        /// <summary>
        /// Guarded so it runs only once. Show calls it too, since Show can run before Awake on an
        /// inactive object. uiTexts[i] must pair with typewriterTexts[i], so each box needs a
        /// UIText on the same object.
        /// </summary>
        void Init() {
            if (initialized) {
                return;
            }
            for (int i = 0; i < typewriterTexts.Length; i++) {
                uiTexts.Add(typewriterTexts[i].gameObject.GetComponent<UIText>());
                uiTexts[i].text = null;
            }

            fader = GetComponent<Fader>();

            initialized = true;
        }

        void Update() {
            // Wait for the fader if we have one
            if (fader != null && fader.Fading) {
                return;
            }

            // A positive timer holds back the next line. It is set to delayBetweenTyping each time
            // a line starts.
            if (timer > 0f) {
                timer -= Time.deltaTime;
                if (timer > 0) {
                    return;
                }
            }

            // Still need to write some text
            if (typewriterStrings.Count > 0) {

                // We're busy writing a single line instance
                for (int i = 0; i < typewriterTexts.Length; i++) {
                    if (typewriterTexts[i].gameObject.activeInHierarchy
                        && typewriterTexts[i].State == TypewriterShader.WriterState.InProgress) {
                        // A click only completes the line being typed; the next line still waits
                        // for the timer.
                        if (Input.GetMouseButtonDown(0)) {
                            typewriterTexts[i].FinishImmediate();
                        }
                        break;
                    }
                    // The first inactive box takes the next line, so boxes fill in array order.
                    if (typewriterTexts[i].gameObject.activeInHierarchy == false) {
                        // Calculate the scroll position for the next text as clipping will ensure the text is shown.

                        float scrollPos = 0;
                        int index = i;
                        // Moves the box down by the height of every earlier box plus one blank
                        // line each. Example: with fontSize 30, lineSpacing 1 and two lines of
                        // text, each earlier box counts 90, so the third box sits at -180.
                        while (index-- > 0) {
                            float charHeight = uiTexts[index].fontSize * uiTexts[index].lineSpacing;
                            scrollPos -= charHeight * (uiTexts[index].cachedTextGenerator.lineCount + 1); // +1 for the spacing between different tweets
                        }
                        RectTransform textTransform = typewriterTexts[i].transform as RectTransform;
                        textTransform.anchoredPosition = new Vector2(textTransform.anchoredPosition.x, scrollPos);

                        // Init this text box, and start writing
                        uiTexts[i].text = string.Empty;

                        uiTexts[i].gameObject.SetActive(true);

                        typewriterTexts[i].BeginDisplayMode(typewriterStrings[0]);

                        typewriterStrings.RemoveAt(0);

                        timer = delayBetweenTyping;
                        break;
                    }
                }
            } else if (continueAction != null) {
                // Counting starts only after the last line's delay. So continueAction runs about
                // delayBetweenTyping plus 5 seconds after the last line begins, whether or not
                // typing has finished.
                if (finishTimer > 5.0f) {
                    // Called once: the action may show the screen again with a new one.
                    var action = continueAction;
                    continueAction = null;
                    action();
                }
                finishTimer += Time.deltaTime;
            }
        }

        // The title entry and the localized text entries need to be portable, so we pass in ManagedEntryRefs, but check that they're the proper type.
        public void Show(ManagedEntryRef titleEntryRef, List<ManagedEntryRef> localizedTextEntries, Action continueAction) {
            Init();

            if (titleEntryRef.IsValid == false) {
                title.text = null;
            } else {
                title.SetLocalizedText(titleEntryRef.As<LocalizedStringEntry>());
            }

            typewriterStrings.Clear();

            // At most one line per box: entries beyond typewriterTexts.Length are dropped. Invalid
            // or non-string entries are skipped, so later lines move up into the free boxes.
            for (int i = 0; i < typewriterTexts.Length; i++) {
                uiTexts[i].text = null;
                typewriterTexts[i].gameObject.SetActive(false);
                if (localizedTextEntries != null) {
                    if (i < localizedTextEntries.Count && localizedTextEntries[i].IsValid) {
                        LocalizedStringEntry stringEntry = localizedTextEntries[i].As<LocalizedStringEntry>();
                        if (stringEntry != null) {
                            typewriterStrings.Add(stringEntry.GetLocalizedString());
                            continue;
                        }
                    }
                }
            }

            this.continueAction = continueAction;
            timer = 0;
            finishTimer = 0f;

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Without a Fader the screen hides at once and dur is ignored.
        /// </summary>
        public void Hide(float dur=0f) {
            if (fader != null) {
                fader.FadeOut(dur, false);
            } else {
                this.gameObject.SetActive(false);
            }
        }
    }
}
