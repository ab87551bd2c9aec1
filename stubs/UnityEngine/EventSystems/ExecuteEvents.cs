// Stand-in for the Unity engine's ExecuteEvents: sends an event to the components of an object that implement its
// handler interface (Execute), or to the first object up the hierarchy that has one (ExecuteHierarchy).
using System.Linq;

namespace UnityEngine.EventSystems
{
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        /// <summary>
        /// Each getter passes the event data straight on, casting it where the handler takes a
        /// subtype. Here a null event data reaches the handler as null, and data of the wrong type
        /// throws InvalidCastException. Unity's getters check the data first and throw
        /// ArgumentException in both cases, and Execute logs that exception either way.
        /// </summary>
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler
        {
            get { return (h, e) => h.OnPointerEnter((PointerEventData)e); }
        }

        public static EventFunction<IPointerExitHandler> pointerExitHandler
        {
            get { return (h, e) => h.OnPointerExit((PointerEventData)e); }
        }

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (h, e) => h.OnPointerDown((PointerEventData)e); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (h, e) => h.OnPointerUp((PointerEventData)e); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, e) => h.OnPointerClick((PointerEventData)e); }
        }

        public static EventFunction<IBeginDragHandler> beginDragHandler
        {
            get { return (h, e) => h.OnBeginDrag((PointerEventData)e); }
        }

        public static EventFunction<IDragHandler> dragHandler
        {
            get { return (h, e) => h.OnDrag((PointerEventData)e); }
        }

        public static EventFunction<IEndDragHandler> endDragHandler
        {
            get { return (h, e) => h.OnEndDrag((PointerEventData)e); }
        }

        public static EventFunction<IDropHandler> dropHandler
        {
            get { return (h, e) => h.OnDrop((PointerEventData)e); }
        }

        public static EventFunction<IScrollHandler> scrollHandler
        {
            get { return (h, e) => h.OnScroll((PointerEventData)e); }
        }

        public static EventFunction<IUpdateSelectedHandler> updateSelectedHandler
        {
            get { return (h, e) => h.OnUpdateSelected(e); }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (h, e) => h.OnSelect(e); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (h, e) => h.OnDeselect(e); }
        }

        public static EventFunction<IMoveHandler> moveHandler
        {
            get { return (h, e) => h.OnMove((AxisEventData)e); }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return (h, e) => h.OnSubmit(e); }
        }

        public static EventFunction<ICancelHandler> cancelHandler
        {
            get { return (h, e) => h.OnCancel(e); }
        }

        /// <summary>The object's active and enabled components that handle T.</summary>
        static T[] Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return new T[0];
            return target.GetComponents<Component>()
                .Where(c => c is T && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled))
                .Cast<T>().ToArray();
        }

        /// <summary>Sends the event to each handler on the object; true when there was one.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Length > 0;
        }

        /// <summary>Sends the event to the object, or else to its nearest parent that handles it; that object.</summary>
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction)
            where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction))
                    return t.gameObject;
            return null;
        }

        /// <summary>The object, or its nearest parent, that would handle the event.</summary>
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0)
                    return t.gameObject;
            return null;
        }
    }
}
