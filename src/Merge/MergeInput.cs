/*
 * Maps touches and a game controller onto two virtual buttons and answers held, pressed and
 * released queries for one button or for both at once. The three per-button queries split the
 * screen at its horizontal midpoint, with button 0 on the right half and button 1 on the left.
 * They fall back to controller 0 only when no touch matched. The single and double queries combine
 * those per-button results with OR and AND. All methods are static and read Unity's per-frame
 * input state, so each result holds for the current frame only.
 */
using UnityEngine;

namespace Merge
{
    public class MergeInput : MonoBehaviour 
    {
        private void Start()
        {           
        }

        private void Update()
        {
        }

        /// <summary>
        /// True only when both halves report a release in the same frame, for example two fingers
        /// lifted together or circle and Trigger2 released together.
        /// </summary>
        public static bool GetDoubleInputUp()
        {
            bool input = false;
            if (GetInputUp(0) && GetInputUp(1))
                input = true;
            return input;
        }

        public static bool GetDoubleInputDown()
        {
            bool input = false;
            if (GetInputDown(0) && GetInputDown(1))
                input = true;
            return input;
        }

        public static bool GetDoubleInput()
        {
            bool input = false;
            if (GetInput(0) && GetInput(1))
                input = true;
            return input;
        }

        /// <summary>
        /// True if either button is held, so a touch on either side of the midpoint is enough.
        /// </summary>
        public static bool GetSingleInput()
        {
            bool input = false;
            if (GetInput(0) || GetInput(1))
                input = true;
            return input;
        }

        public static bool GetSingleInputDown()
        {
            bool input = false;
            if (GetInputDown(0) || GetInputDown(1))
                input = true;
            return input;
        }

        public static bool GetSingleInputUp()
        {
            bool input = false;
            if (GetInputUp(0) || GetInputUp(1))
                input = true;
            return input;
        }

        /// <summary>
        /// A touch counts as held while its phase is Began, Stationary or Moved, so Ended and
        /// Canceled touches are ignored. With Screen.width 1080, midPoint is 540: a finger at x 800
        /// counts as button 0, one at x 300 as button 1, and one at exactly 540 as neither. Any
        /// button value other than 0 or 1 returns false.
        /// </summary>
        public static bool GetInput(int button)
        {
            bool SelectPressed = false;
            float midPoint = (float)Screen.width / 2;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if ((Input.GetTouch(i).phase == TouchPhase.Began) || (Input.GetTouch(i).phase == TouchPhase.Stationary) || (Input.GetTouch(i).phase == TouchPhase.Moved))
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 fingerPos = touch.position;
                    if ((fingerPos.x > midPoint) && (button == 0))
                    {
                        SelectPressed = true;
                        break;
                    }
                    else if ((fingerPos.x < midPoint) && (button == 1))
                    {
                        SelectPressed = true;
                        break;
                    }
                }
            }

            if (!SelectPressed)
            {
                // The controller is checked only when no touch matched, with circle standing for
                // button 0 and Trigger2 for button 1.
                if (Singleton<MSDK>.Instance.IsControllerConnected())
                {
                     if ((button == 0) && (Singleton<MSDK>.Instance.GetController(0).GetButton("circle")))
                        SelectPressed = true;
                     else if ((button == 1) && (Singleton<MSDK>.Instance.GetController(0).GetButton("Trigger2")))
                        SelectPressed = true;

                }
            }

            return SelectPressed;
        }

        /// <summary>
        /// Uses the same screen split as GetInput, but only touches in their Began phase count and
        /// the controller uses GetButtonDown, so holding a button does not keep this true.
        /// </summary>
        public static bool GetInputDown(int button)
        {
            bool SelectPressed = false;
            float midPoint = (float)Screen.width / 2;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 fingerPos = touch.position;
                    if ((fingerPos.x > midPoint) && (button == 0))
                    {
                        SelectPressed = true;
                        break;
                    }
                    else if ((fingerPos.x < midPoint) && (button == 1))
                    {
                        SelectPressed = true;
                        break;
                    }
                }
            }

            if (!SelectPressed)
            {
                if (Singleton<MSDK>.Instance.IsControllerConnected())
                {
                     if ((button == 0) && (Singleton<MSDK>.Instance.GetController(0).GetButtonDown("circle")))
                        SelectPressed = true;
                     else if ((button == 1) && (Singleton<MSDK>.Instance.GetController(0).GetButtonDown("Trigger2")))
                        SelectPressed = true;

                }
            }

            return SelectPressed;
        }
        /// <summary>
        /// Only touches whose phase is Ended count, so a Canceled touch never reports a release.
        /// The controller path uses GetButtonUp.
        /// </summary>
        public static bool GetInputUp(int button)
        {
            bool SelectPressed = false;
            float midPoint = (float)Screen.width / 2;
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Ended)
                {
                    Touch touch = Input.GetTouch(i);
                    Vector2 fingerPos = touch.position;
                    if ((fingerPos.x > midPoint) && (button == 0))
                    {
                        SelectPressed = true;
                        break;
                    }
                    else if ((fingerPos.x < midPoint) && (button == 1))
                    {
                        SelectPressed = true;
                        break;
                    }
                }
            }

            if (!SelectPressed)
            {
                if (Singleton<MSDK>.Instance.IsControllerConnected())
                {
                    if ((button == 0) && (Singleton<MSDK>.Instance.GetController(0).GetButtonUp("circle")))
                        SelectPressed = true;
                    else if ((button == 1) && (Singleton<MSDK>.Instance.GetController(0).GetButtonUp("Trigger2")))
                        SelectPressed = true;

                }
            }

            return SelectPressed;
        }
    }
}
