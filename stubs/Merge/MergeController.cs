// Stand-in for the Merge headset SDK's MergeController: the handheld controller's joystick and buttons ("circle"
// and "Trigger2"; names are case-sensitive). The host moves the joystick and presses buttons: a press is down in the
// next frame and up in the frame after, a hold lasts until released.
using System.Collections.Generic;
using UnityEngine;

namespace Merge
{
    public class MergeController
    {
        static readonly string[] buttons = { "circle", "Trigger2" };

        /// <summary>The joystick, each axis from -1 to 1.</summary>
        public float controllerJoystickX;
        public float controllerJoystickY;

        readonly Dictionary<string, int> downFrame = new Dictionary<string, int>();
        readonly Dictionary<string, int> upFrame = new Dictionary<string, int>();

        /// <summary>"Horizontal" and "Vertical" are the joystick's axes.</summary>
        public float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return controllerJoystickX;
                case "Vertical": return controllerJoystickY;
                default: return 0f;
            }
        }

        public bool GetButton(string buttonName)
        {
            int down, up;
            return downFrame.TryGetValue(buttonName, out down) && upFrame.TryGetValue(buttonName, out up) &&
                   Time.frameCount >= down && Time.frameCount < up;
        }

        public bool GetButtonDown(string buttonName)
        {
            int down;
            return downFrame.TryGetValue(buttonName, out down) && Time.frameCount == down;
        }

        public bool GetButtonUp(string buttonName)
        {
            int up;
            return upFrame.TryGetValue(buttonName, out up) && Time.frameCount == up;
        }

        /// <summary>Host-facing: presses a button, down next frame and up the frame after.</summary>
        public void Press(string buttonName)
        {
            Hold(buttonName, true);
            upFrame[buttonName] = Time.frameCount + 2;
        }

        /// <summary>Host-facing: holds a button down from the next frame, or releases it in the next frame.</summary>
        public void Hold(string buttonName, bool held)
        {
            if (System.Array.IndexOf(buttons, buttonName) < 0)
            {
                Debug.LogError("The Merge controller has no button '" + buttonName + "'");
                return;
            }
            if (held)
            {
                downFrame[buttonName] = Time.frameCount + 1;
                upFrame[buttonName] = int.MaxValue;
            }
            else if (upFrame.ContainsKey(buttonName) && upFrame[buttonName] > Time.frameCount + 1)
                upFrame[buttonName] = Time.frameCount + 1;
        }
    }
}
