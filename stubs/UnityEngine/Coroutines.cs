// Stand-in for the Unity engine's coroutine types: what a coroutine may yield to wait, and the handle that
// StartCoroutine returns. The engine's frame loop resumes them.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly System.Collections.Generic.Stack<IEnumerator> stack =
            new System.Collections.Generic.Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        /// <summary>While false, a scene being loaded waits before it replaces the current one.</summary>
        public bool allowSceneActivation { get; set; } = true;

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }
}
