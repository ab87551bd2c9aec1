/*
 * Turns a per-frame held/not-held value into edge flags. Writing key updates KeyDown and raises
 * OnKeyDown or OnKeyUp when the value changes.
 */
using UnityEngine;

namespace Merge
{
    public struct MergeButton
    {
        public bool key
        {
            set
            {
                // Edges last for a single write, because the next write with the same value clears
                // them, so key should be written once per frame.
                if (value == true && KeyDown == false)
                {
                    OnKeyDown = true;
                    OnKeyUp = false;
                    KeyDown = true;
                }
                else if (value == true && KeyDown == true)
                {
                    OnKeyDown = false;
                }
                else if (value == false && KeyDown == false)
                {
                    OnKeyUp = false;

                }
                else if (value == false && KeyDown == true)
                {
                    OnKeyDown = false;
                    OnKeyUp = true;
                    KeyDown = false;
                }
            }

        }

        public bool KeyDown;
        public bool OnKeyDown;
        public bool OnKeyUp;
    }
}
