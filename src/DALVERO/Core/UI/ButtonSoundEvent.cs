/*
 * Describes the sounds a UI button plays for one kind of pointer or drag event, and how one sound
 * ID is chosen from several. PlaySound asks _GetSound for an ID and passes a non-empty one to
 * MasterAudio. The sequence modes keep their position in a private counter inside the struct.
 * Equality and hashing use only the event type, the selection mode and the sound list.
 */
namespace DALVERO.Core.UI {
    using System;
    using System.Collections.Generic;
    using DALVERO.SharedCore;


    /// <summary>
    /// Because this is a struct, each copy has its own sequence counter. PlaySound must be called
    /// on the stored instance, such as an array element or a field, for the sequence to advance.
    /// </summary>
    [Serializable]
    public struct ButtonSoundEvent : IEquatable<ButtonSoundEvent> {

        public enum ButtonSoundEventType {
            OnClick,
            OnDown,
            OnUp,
            OnPointerEnter,
            OnPointerExit,
            OnDragBegin,
            OnDragEnd
        };

        public enum ButtonSoundSelectionType {
            PickRandom,
            ForwardSequence,
            BackwardSequence
        };

        /// <summary>
        /// Sound IDs as listed in the MasterAudio object's sound groups
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Sound IDs as listed in the MasterAudio object's sound groups")]
        public string[] sounds;

        /// <summary>
        /// When the sound plays
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("When the sound plays")]
        public ButtonSoundEventType eventType;

        /// <summary>
        /// Which sound to pick when the sound event is called
        /// </summary>
        [UnityEngine.SerializeField]
        [UnityEngine.Tooltip("Which sound to pick when the sound event is called")]
        public ButtonSoundSelectionType soundSelectionType;

        // state preserved between calls to PlaySound
        int _soundSequenceCounter;

        public override bool Equals(object obj) {
            if (!(obj is ButtonSoundEvent)) {
                return false;
            }

            return Equals((ButtonSoundEvent)obj);
        }


        /// <summary>
        /// The sequence counter is not compared, so two events at different points in their
        /// sequence still count as equal.
        /// </summary>
        public bool Equals(ButtonSoundEvent btn) {
            return btn.eventType == this.eventType && btn.soundSelectionType == this.soundSelectionType && 
                ArrayUtil.CompareLists(btn.sounds, this.sounds);
        }


        /// <summary>
        /// Made of what Equals compares, so events with equal sound lists in separate arrays hash alike.
        /// </summary>
        public override int GetHashCode() {
            // Only the array length enters the hash. For example, OnUp (2) with PickRandom (0) and
            // three sounds gives (2*31+0)*31+3 = 1925. A null list adds -1 in place of the length.
            return ((int)eventType * 31 + (int)soundSelectionType) * 31 + (sounds != null ? sounds.Length : -1);
        }


        /// <summary>
        /// Makes a new shallow copy of ButtonSoundEvent
        /// </summary>
        public static ButtonSoundEvent Copy(ButtonSoundEvent copy_) {
            // The counter is not carried over, so the new event starts its sequence from zero. The
            // sounds array goes through ArrayUtil.CopyArray.
            return new ButtonSoundEvent {
                sounds = ArrayUtil.CopyArray(copy_.sounds),
                soundSelectionType = copy_.soundSelectionType,
                eventType = copy_.eventType
            };
        }

        public void PlaySound() {
            string soundId = _GetSound();

            // _GetSound returns an empty string when the list is null or empty, so nothing is
            // played in that case.
            if (!String.IsNullOrEmpty(soundId)) {
                DarkTonic.MasterAudio.MasterAudio.PlaySound(soundId);
            }            
        }

        string _GetSound() {
            if (sounds == null || sounds.Length == 0) {
                return String.Empty;
            }

            switch (soundSelectionType) {

                case ButtonSoundSelectionType.PickRandom:
                    // Unity's integer Random.Range excludes its upper bound, so the index runs
                    // from 0 to Length-1.
                    return sounds[UnityEngine.Random.Range(0, sounds.Length)];

                case ButtonSoundSelectionType.ForwardSequence:
                    // The counter is raised before it is read. From a fresh counter of 0 with
                    // three sounds, calls return indices 1, 2, 0, 1 and so on.
                    _soundSequenceCounter++;

                    if (_soundSequenceCounter >= sounds.Length) {
                        _soundSequenceCounter = 0;
                    }

                    return sounds[_soundSequenceCounter];

                case ButtonSoundSelectionType.BackwardSequence:
                    // From a fresh counter of 0 with three sounds, the first call wraps -1 to 2,
                    // giving indices 2, 1, 0, 2 and so on.
                    _soundSequenceCounter--;

                    if (_soundSequenceCounter < 0) {
                        _soundSequenceCounter = (sounds.Length - 1);
                    }

                    return sounds[_soundSequenceCounter];

                default:
                    return String.Empty;
            }
        }


        public static bool operator ==(ButtonSoundEvent a, ButtonSoundEvent b) {
            return a.Equals(b);
        }


        public static bool operator !=(ButtonSoundEvent a, ButtonSoundEvent b) {
            // Defined through ==, so both operators follow Equals.
            return (a == b) == false;
        }


        #region Nested classes

        /// <summary>
        /// Defines equality semantics for the <see cref="ButtonSoundEventType"/> enum
        /// </summary>
        public class ButtonSoundEventTypeComparer : EqualityComparer<ButtonSoundEventType> {


            public override bool Equals(ButtonSoundEventType x, ButtonSoundEventType y) {
                return x == y;
            }

          
            /// <summary>
            /// Each enum value hashes to its underlying integer; for example, OnPointerExit hashes
            /// to 4.
            /// </summary>
            public override int GetHashCode(ButtonSoundEventType obj) {
                return (int)obj;
            }
        }

        #endregion
    }
}
