// Stand-in for the Unity engine's input modules: an input module on the EventSystem's object turns input into
// events each frame (Process). BaseInputModule gives its subclasses the raycast cache, the first hit, the pointer
// enter and exit bookkeeping and the move event data; PointerInputModule the mouse's pointer id.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        [System.NonSerialized]
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        EventSystem system;

        protected EventSystem eventSystem
        {
            get { return system; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            system = GetComponent<EventSystem>();
        }

        public abstract void Process();

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void DeactivateModule()
        {
        }

        /// <summary>No pointer of this module is over an object; pointer modules say otherwise.</summary>
        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        /// <summary>The first result that found an object; an empty result when none did.</summary>
        protected internal static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (var candidate in candidates)
                if (candidate.gameObject != null)
                    return candidate;
            return new RaycastResult();
        }

        /// <summary>
        /// Moves the pointer onto a new object: exit goes to the objects it was over that are not parents of the new
        /// one, enter to the new one and its parents up to the parent they share.
        /// </summary>
        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            ExitAndEnter(currentPointerData, newEnterTarget);
        }

        internal static void ExitAndEnter(PointerEventData pointer, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || pointer.pointerEnter == null)
            {
                foreach (var hovered in pointer.hovered.ToArray())
                    ExecuteEvents.Execute(hovered, pointer, ExecuteEvents.pointerExitHandler);
                pointer.hovered.Clear();
                if (newEnterTarget == null)
                {
                    pointer.pointerEnter = null;
                    return;
                }
            }
            if (pointer.pointerEnter == newEnterTarget)
                return;

            var commonRoot = CommonRoot(pointer.pointerEnter, newEnterTarget);
            for (var t = pointer.pointerEnter == null ? null : pointer.pointerEnter.transform;
                 t != null && t != commonRoot; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, pointer, ExecuteEvents.pointerExitHandler);
                pointer.hovered.Remove(t.gameObject);
            }
            pointer.pointerEnter = newEnterTarget;
            for (var t = newEnterTarget.transform; t != null && t != commonRoot; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, pointer, ExecuteEvents.pointerEnterHandler);
                pointer.hovered.Add(t.gameObject);
            }
        }

        static Transform CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null)
                return null;
            for (var ta = a.transform; ta != null; ta = ta.parent)
                for (var tb = b.transform; tb != null; tb = tb.parent)
                    if (ta == tb)
                        return ta;
            return null;
        }

        /// <summary>A move of the given axis values. The dead zone would pick a move direction, which nothing reads.</summary>
        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            return new AxisEventData(eventSystem) { moveVector = new Vector2(x, y) };
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
    }
}
