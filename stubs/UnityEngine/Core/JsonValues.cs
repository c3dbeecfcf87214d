// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Reads JSON values into serialized fields (format in /tmp/team/viewformat.md and AssetLoader.cs):
    /// numbers, strings, bools, enums by name or number, structs as objects or arrays, arrays/lists (or
    /// {"length": n}), nested [Serializable] objects, and UnityEngine.Object fields through the context.</summary>
    internal static class JsonValues
    {
        internal static readonly JsonDocumentOptions Options = new JsonDocumentOptions
        {
            AllowTrailingCommas = true,
            CommentHandling = JsonCommentHandling.Skip,
        };

        /// <summary>How object references and {"length": n} elements are made (asset files vs view files).</summary>
        internal abstract class Context
        {
            internal string source;

            internal abstract Object ResolveObject(string text, Type type);

            internal virtual object MakeElement(Type elementType, string fieldName, int index)
            {
                return DefaultValue(elementType);
            }
        }

        internal static void Populate(object target, JsonElement obj, Context ctx)
        {
            if (obj.ValueKind != JsonValueKind.Object)
            {
                Debug.LogWarning(ctx.source + ": expected a JSON object for " + target.GetType().Name);
                return;
            }
            FieldInfo[] fields = SerializedFields.Fields(target.GetType());
            foreach (JsonProperty prop in obj.EnumerateObject())
            {
                if (prop.Name.StartsWith("$")) continue;
                FieldInfo field = FindField(fields, prop.Name);
                if (field == null)
                {
                    Debug.LogWarning(ctx.source + ": " + target.GetType().Name + " has no serialized field '" + prop.Name + "'");
                    continue;
                }
                object current = field.GetValue(target);
                field.SetValue(target, Read(prop.Value, field.FieldType, ctx, field.Name, current));
            }
        }

        static FieldInfo FindField(FieldInfo[] fields, string name)
        {
            FieldInfo match = null;
            foreach (FieldInfo f in fields)
            {
                if (f.Name == name) match = f;
            }
            if (match != null) return match;
            foreach (FieldInfo f in fields)
            {
                if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
            }
            return null;
        }

        internal static object Read(JsonElement e, Type t, Context ctx, string fieldName, object current)
        {
            try
            {
                return ReadValue(e, t, ctx, fieldName, current);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException
                || ex is ArgumentException || ex is InvalidOperationException)
            {
                Debug.LogWarning(ctx.source + ": field '" + fieldName + "' (" + t.Name + "): cannot read " + e.GetRawText() + ": " + ex.Message);
                return current;
            }
        }

        static object ReadValue(JsonElement e, Type t, Context ctx, string fieldName, object current)
        {
            if (e.ValueKind == JsonValueKind.Null || e.ValueKind == JsonValueKind.Undefined)
            {
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
            Type nullable = Nullable.GetUnderlyingType(t);
            if (nullable != null) return ReadValue(e, nullable, ctx, fieldName, null);
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool))
            {
                if (e.ValueKind == JsonValueKind.True) return true;
                if (e.ValueKind == JsonValueKind.False) return false;
                if (e.ValueKind == JsonValueKind.Number) return e.GetDouble() != 0;
                return bool.Parse(e.GetString());
            }
            if (t.IsEnum)
            {
                if (e.ValueKind == JsonValueKind.Number) return Enum.ToObject(t, e.GetInt64());
                string s = e.GetString();
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long n)) return Enum.ToObject(t, n);
                return Enum.Parse(t, s, true);
            }
            if (t.IsPrimitive || t == typeof(decimal))
            {
                if (t == typeof(char)) return e.GetString()[0];
                if (e.ValueKind == JsonValueKind.String) return Convert.ChangeType(e.GetString(), t, CultureInfo.InvariantCulture);
                if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False)
                {
                    return Convert.ChangeType(e.ValueKind == JsonValueKind.True ? 1 : 0, t, CultureInfo.InvariantCulture);
                }
                if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
                {
                    return Convert.ChangeType(e.GetDouble(), t, CultureInfo.InvariantCulture);
                }
                if (e.TryGetInt64(out long whole)) return Convert.ChangeType(whole, t, CultureInfo.InvariantCulture);
                return Convert.ChangeType(Math.Round(e.GetDouble()), t, CultureInfo.InvariantCulture);
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (e.ValueKind != JsonValueKind.String) throw new FormatException("an object reference is a path string");
                return ctx.ResolveObject(e.GetString(), t);
            }
            Type element = SerializedFields.ElementType(t);
            if (element != null) return ReadList(e, t, element, ctx, fieldName);
            if (t.IsValueType) return ReadStruct(e, t, ctx, fieldName, current);
            if (SerializedFields.IsSerializableClass(t) || (!t.IsAbstract && t.IsClass && current != null))
            {
                object instance = current ?? SerializedFields.NewInstance(t);
                Populate(instance, e, ctx);
                return instance;
            }
            throw new InvalidOperationException("type not supported by the JSON reader");
        }

        static object ReadList(JsonElement e, Type t, Type element, Context ctx, string fieldName)
        {
            List<object> items = new List<object>();
            if (e.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    items.Add(Read(item, element, ctx, fieldName + "[" + i + "]", null));
                    i++;
                }
            }
            else if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("length", out JsonElement length))
            {
                int n = length.GetInt32();
                for (int i = 0; i < n; i++) items.Add(ctx.MakeElement(element, fieldName, i));
            }
            else throw new FormatException("expected an array or {\"length\": n}");

            if (t.IsArray)
            {
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            IList list = (IList)Activator.CreateInstance(t);
            foreach (object item in items) list.Add(item);
            return list;
        }

        static object ReadStruct(JsonElement e, Type t, Context ctx, string fieldName, object current)
        {
            object boxed = current != null && current.GetType() == t ? current : Activator.CreateInstance(t);
            FieldInfo[] publicFields = t.GetFields(BindingFlags.Instance | BindingFlags.Public);
            if (e.ValueKind == JsonValueKind.Array)
            {
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    if (i >= publicFields.Length) break;
                    publicFields[i].SetValue(boxed, Read(item, publicFields[i].FieldType, ctx, fieldName + "." + publicFields[i].Name, null));
                    i++;
                }
                return boxed;
            }
            if (e.ValueKind != JsonValueKind.Object) throw new FormatException("expected an object or an array for " + t.Name);
            foreach (JsonProperty prop in e.EnumerateObject())
            {
                FieldInfo f = t.GetField(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase);
                if (f != null)
                {
                    f.SetValue(boxed, Read(prop.Value, f.FieldType, ctx, fieldName + "." + f.Name, f.GetValue(boxed)));
                    continue;
                }
                PropertyInfo p = t.GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(boxed, Read(prop.Value, p.PropertyType, ctx, fieldName + "." + p.Name, null));
                    continue;
                }
                Debug.LogWarning(ctx.source + ": " + t.Name + " has no member '" + prop.Name + "'");
            }
            return boxed;
        }

        internal static object DefaultValue(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t == typeof(string)) return "";
            if (SerializedFields.IsSerializableClass(t))
            {
                object instance = SerializedFields.NewInstance(t);
                InitDefaults(instance, 1);
                return instance;
            }
            return null;
        }

        /// <summary>As Unity's deserialisation leaves them: serialized strings, arrays, lists and [Serializable]
        /// objects of game types are never null ("" / empty / new).</summary>
        internal static void InitDefaults(object target, int depth)
        {
            if (target == null || depth > 7) return;
            foreach (FieldInfo f in SerializedFields.Fields(target.GetType()))
            {
                if (SerializedFields.IsEngineType(f.DeclaringType)) continue;
                Type t = f.FieldType;
                object value = f.GetValue(target);
                if (value == null)
                {
                    if (t == typeof(string)) f.SetValue(target, "");
                    else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                    else if (SerializedFields.ElementType(t) != null) f.SetValue(target, Activator.CreateInstance(t));
                    else if (SerializedFields.IsSerializableClass(t))
                    {
                        object instance = SerializedFields.NewInstance(t);
                        InitDefaults(instance, depth + 1);
                        f.SetValue(target, instance);
                    }
                    continue;
                }
                if (SerializedFields.IsSerializableClass(t)) InitDefaults(value, depth + 1);
                else if (value is IList list && !(value is string))
                {
                    Type element = SerializedFields.ElementType(t);
                    if (element != null && SerializedFields.IsSerializableClass(element))
                    {
                        foreach (object item in list) InitDefaults(item, depth + 1);
                    }
                }
            }
        }
    }
}
