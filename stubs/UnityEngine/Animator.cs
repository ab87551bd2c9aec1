// Stand-in for the Unity engine's animation parts: the Animator, which keeps the parameters, triggers and state the
// code gives it and hands them back (no clips are played), the controller asset it runs with its clips, and the
// AnimationEvent that clips pass to the methods they call. With no state machine here, setting a trigger, or a bool
// from false to true, enters the state of that name: the events of the controller's clip of that name are raised at
// once on the Animator's GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        [field: SerializeField]
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>How fast the states play: 1 is normal, 0 holds them.</summary>
        public float speed { get; set; } = 1f;

        /// <summary>The state last played on each layer.</summary>
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public void SetBool(string name, bool value)
        {
            var entered = value && !GetBool(name);
            parameters[name] = value;
            if (entered)
                Enter(name);
        }

        public bool GetBool(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object value;
            return parameters.TryGetValue(name, out value) && value is float ? (float)value : 0f;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        /// <summary>A trigger stays set until a transition uses it; with no state machine here it stays set.</summary>
        public void SetTrigger(string name)
        {
            parameters[name] = true;
            Enter(name);
        }

        /// <summary>Enters the state named so: its clip's events call their functions on this GameObject.</summary>
        void Enter(string state)
        {
            if (runtimeAnimatorController == null || !isActiveAndEnabled)
                return;
            foreach (var clip in runtimeAnimatorController.animationClips)
                if (clip != null && clip.name == state)
                    foreach (var e in clip.events)
                        gameObject.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            states[layer] = stateName;
        }
    }

    /// <summary>The state machine asset an Animator runs.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    /// <summary>A clip: its name (the state that plays it) and the events it raises.</summary>
    public class AnimationClip : Object
    {
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
    }

    /// <summary>What an animation clip's event passes to the method it calls.</summary>
    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
    }
}
