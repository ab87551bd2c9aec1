// The engine stand-in's Instantiate, not a Unity API: copies a GameObject with its children and components (their
// serialized fields, with references into the copied hierarchy pointed at the copies), or any other engine object
// field by field. A copied hierarchy is woken as a loaded scene is: Awake and OnEnable once it is whole (and placed,
// when Instantiate is given a position).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original, Action<Transform> place = null)
        {
            var map = new Dictionary<Object, Object>();
            Object result = null;
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                result = (Object)Activator.CreateInstance(original.GetType(), true);
                Serializer.CopyFields(original, result, map);
                result.name = original.name + "(Clone)";
                return result;
            }
            Engine.Build(() =>
            {
                var copy = CopyHierarchy(source.transform, map);
                copy.name = source.name + "(Clone)";
                place?.Invoke(copy.transform);
                foreach (var pair in map.Where(p => p.Key is Component).ToArray())
                    Serializer.CopyFields(pair.Key, pair.Value, map);
                result = map[original];
            });
            return result;
        }

        static GameObject CopyHierarchy(Transform from, Dictionary<Object, Object> map)
        {
            var go = new GameObject(from.name) { layer = from.gameObject.layer, tag = from.gameObject.tag };
            map[from.gameObject] = go;
            foreach (var component in from.gameObject.components)
                map[component] = component is Transform && !(component.GetType().IsSubclassOf(typeof(Transform)))
                    ? go.transform
                    : go.AddComponent(component.GetType());
            var to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            foreach (var child in from.children)
                CopyHierarchy(child, map).transform.SetParent(to, false);
            if (!from.gameObject.activeSelf)
                go.SetActive(false);
            foreach (var behaviour in from.gameObject.components.OfType<Behaviour>())
                ((Behaviour)map[behaviour]).enabled = behaviour.enabled;
            return go;
        }
    }
}
