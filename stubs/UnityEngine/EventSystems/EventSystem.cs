// Stand-in for the Unity engine's EventSystem: each frame it lets an input module on its object turn input into
// events (the one that asks to be active, else the first), finds what lies under a screen point through the
// canvases' GraphicRaycasters, and keeps the selected object. With no input module on its object it hands the
// mouse pointer's enter, exit, down, up and click (of each of its buttons) to the objects under it itself, as the
// engine's standalone module would, so taps and clicks reach the UI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        BaseInputModule currentInputModule;
        GameObject selected;
        bool selecting;
        PointerEventData mousePointer;
        readonly GameObject[] pressedBy = new GameObject[3];

        /// <summary>The event system enabled last.</summary>
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => !s);
                return systems.Count > 0 ? systems[systems.Count - 1] : null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            if (currentInputModule != null)
            {
                currentInputModule.DeactivateModule();
                currentInputModule = null;
            }
            systems.Remove(this);
            base.OnDisable();
        }

        internal bool alreadySelecting
        {
            get { return selecting; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected; }
        }

        /// <summary>Sends deselect to the object selected before and select to the new one.</summary>
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            selecting = true;
            try
            {
                if (selected == this.selected)
                    return;
                var eventData = new BaseEventData(this);
                ExecuteEvents.Execute(this.selected, eventData, ExecuteEvents.deselectHandler);
                this.selected = selected;
                ExecuteEvents.Execute(selected, eventData, ExecuteEvents.selectHandler);
            }
            finally
            {
                selecting = false;
            }
        }

        /// <summary>What lies under the pointer's position, the front-most first.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var raycasters = Engine.FindLive(typeof(GraphicRaycaster)).Cast<GraphicRaycaster>()
                .Where(r => r.isActiveAndEnabled && r.GetComponent<Canvas>() != null)
                .OrderByDescending(r => r.GetComponent<Canvas>().DrawOrder).ToArray();
            foreach (var raycaster in raycasters)
                raycaster.Raycast(eventData, raycastResults);
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            if (currentInputModule != null)
                return currentInputModule.IsPointerOverGameObject(pointerId);
            return mousePointer != null && pointerId == PointerInputModule.kMouseLeftId && mousePointer.pointerEnter != null;
        }

        protected virtual void Update()
        {
            if (current != this)
                return;
            var modules = GetComponents<BaseInputModule>().Where(m => m.isActiveAndEnabled).ToArray();
            var next = modules.FirstOrDefault(m => m.ShouldActivateModule());
            if (next == null && (currentInputModule == null || !modules.Contains(currentInputModule)))
                next = modules.FirstOrDefault();
            if (next != null && next != currentInputModule)
            {
                if (currentInputModule != null)
                    currentInputModule.DeactivateModule();
                currentInputModule = next;
                currentInputModule.ActivateModule();
            }
            if (currentInputModule != null)
                currentInputModule.Process();
            else if (modules.Length == 0)
                ProcessMouse();
        }

        /// <summary>The mouse's events, for an event system with no input module.</summary>
        void ProcessMouse()
        {
            if (mousePointer == null)
                mousePointer = new PointerEventData(this) { pointerId = PointerInputModule.kMouseLeftId };
            var pointer = mousePointer;
            pointer.Reset();
            Vector2 position = Input.mousePosition;
            pointer.delta = position - pointer.position;
            pointer.position = position;
            var results = new List<RaycastResult>();
            RaycastAll(pointer, results);
            pointer.pointerCurrentRaycast = BaseInputModule.FindFirstRaycast(results);
            var over = pointer.pointerCurrentRaycast.gameObject;
            BaseInputModule.ExitAndEnter(pointer, over);

            for (var button = 0; button < pressedBy.Length; button++)
            {
                pointer.button = (PointerEventData.InputButton)button;
                pointer.pointerPress = pressedBy[button];
                if (Input.GetMouseButtonDown(button))
                {
                    if (button == 0 && ExecuteEvents.GetEventHandler<ISelectHandler>(over) != selected)
                        SetSelectedGameObject(null);
                    pointer.pointerPress = ExecuteEvents.ExecuteHierarchy(over, pointer, ExecuteEvents.pointerDownHandler)
                                           ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
                    pointer.rawPointerPress = over;
                }
                if (Input.GetMouseButtonUp(button))
                {
                    var press = pointer.pointerPress;
                    if (press != null)
                    {
                        ExecuteEvents.Execute(press, pointer, ExecuteEvents.pointerUpHandler);
                        if (press == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
                            ExecuteEvents.Execute(press, pointer, ExecuteEvents.pointerClickHandler);
                    }
                    pointer.pointerPress = null;
                    pointer.rawPointerPress = null;
                }
                pressedBy[button] = pointer.pointerPress;
            }
            pointer.button = PointerEventData.InputButton.Left;
            pointer.pointerPress = pressedBy[0];
        }
    }
}
