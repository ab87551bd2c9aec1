// The engine stand-in's serializer, not a Unity API. It follows Unity's rules for which fields are serialized
// (public or [SerializeField], not static, readonly or [NonSerialized]) in three places: it fills the null
// [Serializable] class, list and array fields of what the engine creates, it copies objects for Instantiate, and it
// reads the JSON assets that Resources.Load returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

#pragma warning disable SYSLIB0050 // Unity's own rules read the [Serializable] and [NonSerialized] marks.

namespace UnityEngine
{
    static class Serializer
    {
        const int MaxDepth = 7;

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                  BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && !field.IsNotSerialized &&
                        (field.IsPublic || field.IsDefined(typeof(SerializeField), true)) &&
                        !typeof(Delegate).IsAssignableFrom(field.FieldType))
                        yield return field;
        }

        static bool IsFilled(Type type)
        {
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return true;
            return type.IsClass && !type.IsAbstract && IsSerializable(type) && !typeof(Object).IsAssignableFrom(type) &&
                   type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null;
        }

        static bool IsSerializable(Type type)
        {
            return (type.Attributes & TypeAttributes.Serializable) != 0;
        }

        /// <summary>Gives each null serialized field of a [Serializable] class, list or array type a new empty value.</summary>
        internal static void FillSerializableFields(object target, int depth = 0)
        {
            if (target == null || depth > MaxDepth)
                return;
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (!IsFilled(type))
                    continue;
                var value = field.GetValue(target);
                if (value == null)
                {
                    value = type.IsArray ? Array.CreateInstance(type.GetElementType(), 0) : Activator.CreateInstance(type);
                    field.SetValue(target, value);
                }
                if (!(value is IEnumerable))
                    FillSerializableFields(value, depth + 1);
            }
        }

        /// <summary>
        /// A copy of a value as Unity's serializer makes it: engine objects are mapped through the table (those
        /// being copied become their copies) and kept as they are otherwise; [Serializable] classes, lists and
        /// arrays are copied deep.
        /// </summary>
        internal static object Copy(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var type = value.GetType();
            if (depth > MaxDepth)
                return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                    copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    copy.Add(Copy(item, map, depth + 1));
                return copy;
            }
            if (!IsSerializable(type) || type.GetConstructor(Type.EmptyTypes) == null)
                return value;
            var fresh = Activator.CreateInstance(type);
            CopyFields(value, fresh, map, depth + 1);
            return fresh;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var field in SerializedFields(from.GetType()))
                field.SetValue(to, Copy(field.GetValue(from), map, depth));
        }

        static JsonSerializer reader;

        /// <summary>Reads an asset written as JSON: the type of the asset and of each abstract member is named in
        /// the file ("$type"), and only the fields Unity would serialize are read.</summary>
        internal static Object ReadAsset(string json)
        {
            if (reader == null)
                reader = JsonSerializer.Create(new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    ContractResolver = new UnityContractResolver(),
                    ObjectCreationHandling = ObjectCreationHandling.Replace
                });
            using (var text = new System.IO.StringReader(json))
            using (var json_ = new JsonTextReader(text))
            {
                var asset = (Object)reader.Deserialize(json_, typeof(Object));
                FillSerializableFields(asset);
                return asset;
            }
        }

        class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type objectType)
            {
                // An asset is read field by field even when it is also a collection.
                return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return SerializedFields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}
