// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields, nested [Serializable] classes, arrays and lists.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return Write(obj, obj.GetType()).ToJsonString(new JsonSerializerOptions { WriteIndented = prettyPrint });
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Any type is created here, including Component subclasses; Unity's FromJson refuses
            // types derived from MonoBehaviour or ScriptableObject and needs FromJsonOverwrite for
            // them.
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            JsonNode node = JsonNode.Parse(json);
            if (!(node is JsonObject o)) throw new ArgumentException("JSON must represent an object type.");
            Fill(o, objectToOverwrite);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                var own = new List<FieldInfo>();
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) own.Add(f);
                }
                list.InsertRange(0, own);
            }
            return list;
        }

        static bool IsListType(Type t) => t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static JsonNode Write(object value, Type type)
        {
            if (type == typeof(string)) return JsonValue.Create((string)value ?? "");
            if (type == typeof(bool)) return JsonValue.Create((bool)value);
            if (type.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (type == typeof(float)) return JsonValue.Create((float)value);
            if (type == typeof(double)) return JsonValue.Create((double)value);
            if (type.IsPrimitive) return JsonValue.Create(Convert.ToInt64(value));
            if (typeof(Object).IsAssignableFrom(type)) return new JsonObject { ["instanceID"] = value is Object uo && uo ? uo.GetInstanceID() : 0 };
            if (IsListType(type))
            {
                var arr = new JsonArray();
                if (value != null) foreach (object e in (IEnumerable)value) arr.Add(Write(e, ElementType(type)));
                return arr;
            }
            // Nested classes are written and read whether or not they carry [Serializable]; Unity
            // leaves out fields whose class type lacks it.
            var obj = new JsonObject();
            if (value == null) value = Activator.CreateInstance(type, true);
            foreach (var f in Fields(type)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static void Fill(JsonObject o, object target)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (!o.TryGetPropertyValue(f.Name, out JsonNode n) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(target, Read(n, f.FieldType, f.GetValue(target)));
            }
        }

        static object Read(JsonNode n, Type type, object existing)
        {
            if (n == null) return type.IsValueType ? Activator.CreateInstance(type) : (type == typeof(string) ? "" : existing);
            if (type == typeof(string)) return n is JsonValue sv && sv.TryGetValue(out string s) ? s : n.ToJsonString();
            if (type == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(n.GetValue<double>()));
            if (type.IsPrimitive)
            {
                double d = n.GetValueKind() == JsonValueKind.String ? double.Parse(n.GetValue<string>(), CultureInfo.InvariantCulture) : n.GetValue<double>();
                return Convert.ChangeType(type == typeof(float) || type == typeof(double) ? d : Math.Truncate(d), type, CultureInfo.InvariantCulture);
            }
            if (IsListType(type))
            {
                Type et = ElementType(type);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                if (n is JsonArray a) foreach (JsonNode e in a) list.Add(Read(e, et, null));
                if (!type.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (!(n is JsonObject o)) return existing;
            object target = existing ?? Activator.CreateInstance(type, true);
            Fill(o, target);
            return target;
        }
    }
}
