// Stand-in for UnityEngine's JsonUtility: public and [SerializeField] fields, like Unity's serializer (Unity is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Any type can be created here, MonoBehaviour and ScriptableObject included; Unity's
            // FromJson throws for those and needs FromJsonOverwrite instead.
            var obj = Activator.CreateInstance(type, true);
            Fill(obj, type, JsonNode.Parse(json) as JsonObject);
            return obj;
        }

        static IEnumerable<FieldInfo> Fields(Type type) { return Cloner.SerializedFields(type, false); }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            return t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static void WriteObject(Utf8JsonWriter w, object obj, Type type)
        {
            w.WriteStartObject();
            foreach (var f in Fields(type))
            {
                if (!IsSerializable(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(obj), f.FieldType);
            }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float)) w.WriteNumberValue((float)v);
            else if (t == typeof(double)) w.WriteNumberValue((double)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o ? o.instanceId : 0);
                w.WriteEndObject();
            }
            else if (ElementType(t) is Type et)
            {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? Activator.CreateInstance(t, true), t);
        }

        static void Fill(object obj, Type type, JsonObject node)
        {
            if (node == null) return;
            foreach (var f in Fields(type))
            {
                if (!IsSerializable(f.FieldType) || !node.TryGetPropertyValue(f.Name, out var n)) continue;
                try { f.SetValue(obj, Read(n, f.FieldType, f.GetValue(obj))); }
                catch (Exception ex) when (ex is FormatException || ex is InvalidOperationException || ex is OverflowException) { }
            }
        }

        static object Read(JsonNode n, Type t, object existing)
        {
            if (t == typeof(string)) return n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
            if (n == null) return existing;
            if (t == typeof(bool)) return n.GetValueKind() == JsonValueKind.True || (n.GetValueKind() == JsonValueKind.Number && n.GetValue<double>() != 0);
            if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(n.GetValue<double>()));
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t, System.Globalization.CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return existing;
            if (ElementType(t) is Type et)
            {
                var items = new List<object>();
                if (n is JsonArray arr) foreach (var e in arr) items.Add(Read(e, et, et.IsValueType ? Activator.CreateInstance(et) : null));
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var e in items) list.Add(e);
                return list;
            }
            var obj = existing ?? Activator.CreateInstance(t, true);
            Fill(obj, t, n as JsonObject);
            return obj;
        }
    }
}
