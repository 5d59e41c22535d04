// Reads the prefab files (JSON, format in stubs/README.md) into asset trees, and copies a tree
// for Instantiate: serialized fields (public or [SerializeField]) are copied, references inside
// the copied tree point into the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Prefab
    {
        private const int MaxFillDepth = 3;
        private static readonly Assembly s_StandIn = typeof(Prefab).Assembly;
        private static Type[] s_Types;

        // ---- Loading -------------------------------------------------------------------------

        private sealed class Pending
        {
            public Component Component;
            public JsonElement Json;
        }

        internal static GameObject Load(string file, string name)
        {
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                var pending = new List<Pending>();
                var root = Build(doc.RootElement, null, pending);
                root.name = name;
                foreach (var p in pending) Apply(p.Component, p.Json, root);
                foreach (var c in root.GetComponentsInChildren<Component>(true).ToArray()) Fill(c, 0);
                return root;
            }
        }

        private static GameObject Build(JsonElement json, Transform parent, List<Pending> pending)
        {
            var go = new GameObject(Str(json, "name") ?? "GameObject", false);
            var t = go.transform;
            if (parent != null) t.m_Parent = (RectTransform)parent;
            if (parent != null) ((Transform)parent).m_Children.Add((RectTransform)t);
            JsonElement e;
            if (json.TryGetProperty("active", out e)) go.m_ActiveSelf = e.GetBoolean();
            if (json.TryGetProperty("rect", out e))
            {
                t.m_AnchorMin = V2(e, "min", new Vector2(0.5f, 0.5f));
                t.m_AnchorMax = V2(e, "max", t.m_AnchorMin);
                t.m_SizeDelta = V2(e, "size", new Vector2(100, 100));
                t.m_AnchoredPosition = V2(e, "pos", Vector2.zero);
                t.m_Pivot = V2(e, "pivot", new Vector2(0.5f, 0.5f));
                JsonElement s;
                if (e.TryGetProperty("scale", out s)) t.m_LocalScale = (Vector3)ReadValue(s, typeof(Vector3), null);
                if (e.TryGetProperty("rot", out s)) t.m_LocalRotation = Quaternion.Euler(0, 0, s.GetSingle());
            }
            else
            {
                // A prefab object without a rect fills its parent.
                t.m_AnchorMin = Vector2.zero;
                t.m_AnchorMax = Vector2.one;
                t.m_SizeDelta = Vector2.zero;
            }
            if (json.TryGetProperty("components", out e))
            {
                foreach (var cj in e.EnumerateArray())
                {
                    var type = FindType(Str(cj, "type"));
                    var c = go.GetComponent(type);
                    if (c == null || !(c is Transform)) c = go.AddComponent(type);
                    pending.Add(new Pending { Component = c, Json = cj });
                }
            }
            if (json.TryGetProperty("children", out e))
            {
                foreach (var child in e.EnumerateArray()) Build(child, t, pending);
            }
            return go;
        }

        internal static Type FindType(string name)
        {
            if (s_Types == null)
            {
                s_Types = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => !a.IsDynamic && !a.FullName.StartsWith("System") && !a.FullName.StartsWith("Microsoft") && !a.FullName.StartsWith("xunit"))
                    .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException ex) { return ex.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => typeof(Component).IsAssignableFrom(x)).ToArray();
            }
            var type = s_Types.FirstOrDefault(x => x.Name == name || x.FullName == name);
            if (type == null) throw new InvalidDataException("Prefab names an unknown component type: " + name);
            return type;
        }

        private static void Apply(object target, JsonElement json, GameObject root)
        {
            foreach (var prop in json.EnumerateObject())
            {
                if (prop.Name == "type") continue;
                var field = SerializedFields(target.GetType()).FirstOrDefault(f => f.Name == prop.Name);
                if (field != null)
                {
                    field.SetValue(target, ReadValue(prop.Value, field.FieldType, root, field.GetValue(target)));
                    continue;
                }
                var property = target.GetType().GetProperty(prop.Name, BindingFlags.Instance | BindingFlags.Public);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(target, ReadValue(prop.Value, property.PropertyType, root));
                    continue;
                }
                throw new InvalidDataException("Prefab " + root.name + ": " + target.GetType().Name + " has no serialized field " + prop.Name);
            }
        }

        private static object ReadValue(JsonElement v, Type type, GameObject root, object current = null)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            if (type.IsPrimitive) return Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Vector4) || type == typeof(Color) || type == typeof(Rect) || type == typeof(Quaternion))
            {
                var n = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                float Get(int i, float d) { return i < n.Length ? n[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(Get(0, 0), Get(1, 0));
                if (type == typeof(Vector3)) return new Vector3(Get(0, 0), Get(1, 0), Get(2, 0));
                if (type == typeof(Vector4)) return new Vector4(Get(0, 0), Get(1, 0), Get(2, 0), Get(3, 0));
                if (type == typeof(Color)) return new Color(Get(0, 1), Get(1, 1), Get(2, 1), Get(3, 1));
                if (type == typeof(Rect)) return new Rect(Get(0, 0), Get(1, 0), Get(2, 0), Get(3, 0));
                return Quaternion.Euler(0, 0, Get(0, 0));
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(current ?? Activator.CreateInstance(type));
                foreach (var call in v.EnumerateArray())
                {
                    JsonElement arg;
                    bool hasArg = call.TryGetProperty("arg", out arg);
                    ev.m_PersistentCalls.Add(new PersistentCall
                    {
                        target = Reference(Str(call, "target") ?? "@", typeof(GameObject), root),
                        method = Str(call, "method"),
                        hasArg = hasArg,
                        arg = hasArg ? ReadArg(arg, root) : null,
                    });
                }
                return ev;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                var s = v.GetString();
                if (s.StartsWith("@")) return Reference(s, type, root);
                if (s.StartsWith("#") && type == typeof(Sprite)) return new Sprite { texture = new Texture2D(100, 100) { name = s.Substring(1) }, name = s.Substring(1) };
                var asset = Resources.Load(s, type);
                if (asset == null) Console.Error.WriteLine("Prefab " + root.name + ": no " + type.Name + " at " + s);
                return asset;
            }
            var elementType = ElementType(type);
            if (elementType != null)
            {
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Number)
                {
                    for (int i = 0; i < v.GetInt32(); i++) items.Add(elementType.IsValueType ? Activator.CreateInstance(elementType) : null);
                }
                else
                {
                    foreach (var item in v.EnumerateArray()) items.Add(ReadValue(item, elementType, root));
                }
                return MakeCollection(type, elementType, items);
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                var obj = current ?? Activator.CreateInstance(type, true);
                Apply(obj, v, root);
                return obj;
            }
            if (type == typeof(object)) return ReadArg(v, root);
            throw new InvalidDataException("Prefab " + root.name + ": cannot read " + v.GetRawText() + " as " + type.Name);
        }

        private static object ReadArg(JsonElement v, GameObject root)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.String:
                    var s = v.GetString();
                    return s.StartsWith("@") ? Reference(s, typeof(GameObject), root) : s;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    return v.GetBoolean();
                case JsonValueKind.Number:
                    return v.TryGetInt32(out int i) ? (object)i : v.GetSingle();
            }
            return null;
        }

        /// <summary>"@" is the prefab's root, "@A/B" a path below it, else the first object so named.</summary>
        private static Object Reference(string s, Type type, GameObject root)
        {
            var path = s.Substring(1);
            Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
            if (t == null) t = root.GetComponentsInChildren<Transform>(true).FirstOrDefault(x => x.name == path);
            if (t == null) throw new InvalidDataException("Prefab " + root.name + ": no object " + s);
            if (type == typeof(GameObject) || type == typeof(Object)) return t.gameObject;
            var c = t.gameObject.GetComponent(type);
            if (c == null) throw new InvalidDataException("Prefab " + root.name + ": " + s + " has no " + type.Name);
            return c;
        }

        private static string Str(JsonElement json, string name)
        {
            JsonElement e;
            return json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out e) ? e.GetString() : null;
        }

        private static Vector2 V2(JsonElement json, string name, Vector2 d)
        {
            JsonElement e;
            if (!json.TryGetProperty(name, out e)) return d;
            var n = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
            return new Vector2(n[0], n[1]);
        }

        // ---- Serialized fields ---------------------------------------------------------------

        /// <summary>The fields Unity would serialize: public or [SerializeField], of a serializable type.</summary>
        internal static List<FieldInfo> SerializedFields(Type type)
        {
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!Serializable(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            return list;
        }

        private static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(object)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsValueType) return type.Assembly == s_StandIn;
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract) return false;
            var e = ElementType(type);
            if (e != null) return Serializable(e);
            return type.IsSerializable;
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return type.GetGenericArguments()[0];
            return null;
        }

        private static object MakeCollection(Type type, Type elementType, List<object> items)
        {
            if (type.IsArray)
            {
                var a = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
                return a;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items) list.Add(item);
            return list;
        }

        // ---- Filling empty references --------------------------------------------------------

        /// <summary>A reference the file leaves empty gets a new child named after the field, of the field's type.</summary>
        private static void Fill(Component c, int depth)
        {
            if (c.GetType().Assembly == s_StandIn || depth > MaxFillDepth) return;
            FillFields(c, c.gameObject, depth);
        }

        private static void FillFields(object target, GameObject owner, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                // The Inspector does not show a [HideInInspector] field, so the editor never set it.
                if (f.GetCustomAttribute<HideInInspector>() != null) continue;
                var value = f.GetValue(target);
                var type = f.FieldType;
                if (IsFillable(type))
                {
                    if ((Object)value == null) f.SetValue(target, NewChild(owner, f.Name, type, depth));
                    continue;
                }
                var elementType = ElementType(type);
                if (elementType != null && value != null)
                {
                    var items = (IList)value;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (IsFillable(elementType) && (Object)items[i] == null) items[i] = NewChild(owner, f.Name + " " + i, elementType, depth);
                        else if (IsPlainClass(elementType))
                        {
                            if (items[i] == null) items[i] = Activator.CreateInstance(elementType, true);
                            FillFields(items[i], owner, depth);
                        }
                    }
                    continue;
                }
                if (IsPlainClass(type))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(type, true);
                        f.SetValue(target, value);
                    }
                    FillFields(value, owner, depth);
                }
            }
        }

        private static bool IsFillable(Type type)
        {
            return (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && !type.IsAbstract;
        }

        private static bool IsPlainClass(Type type)
        {
            return !type.IsValueType && type != typeof(string) && type != typeof(object) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(UnityEventBase).IsAssignableFrom(type) && type.IsSerializable && ElementType(type) == null;
        }

        private static Object NewChild(GameObject owner, string name, Type type, int depth)
        {
            var go = new GameObject(name, false);
            var t = go.transform;
            t.m_Parent = (RectTransform)owner.transform;
            owner.transform.m_Children.Add((RectTransform)t);
            t.m_SizeDelta = Vector2.zero;
            if (type == typeof(GameObject)) return go;
            var c = go.AddComponent(type);
            Fill(c, depth + 1);
            return c;
        }

        // ---- Instantiate ---------------------------------------------------------------------

        internal static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            bool building = Engine.s_Building;
            Engine.s_Building = true;
            GameObject copy;
            try
            {
                copy = CloneTree(srcGo, map);
                foreach (var pair in map.ToArray())
                {
                    if (pair.Key is Transform || !(pair.Key is Component)) continue;
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                Engine.s_Building = building;
            }
            if (!building && copy.activeInHierarchy) Engine.Activated(copy);
            return original is GameObject ? (Object)copy : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            // Unity adds "(Clone)" to every instantiated object, but here it is added only when
            // the source has no parent. Instantiating a nested child gives a copy with the child's
            // plain name, even though CloneTree makes that copy a root.
            var go = new GameObject(src.name + (src.transform.m_Parent == null ? "(Clone)" : ""), true);
            map[src] = go;
            go.m_ActiveSelf = src.m_ActiveSelf;
            var st = src.transform;
            var t = go.transform;
            map[st] = t;
            t.m_AnchoredPosition = st.m_AnchoredPosition;
            t.m_Z = st.m_Z;
            t.m_SizeDelta = st.m_SizeDelta;
            t.m_AnchorMin = st.m_AnchorMin;
            t.m_AnchorMax = st.m_AnchorMax;
            t.m_Pivot = st.m_Pivot;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                nc.OnAdded();
                map[c] = nc;
            }
            foreach (var child in st.m_Children)
            {
                if (child.gameObject.m_Destroyed) continue;
                var cc = CloneTree(child.gameObject, map);
                Engine.s_Roots.Remove(cc);
                cc.transform.m_Parent = (RectTransform)t;
                t.m_Children.Add((RectTransform)cc.transform);
            }
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null field of a plain serializable class stays null in the copy. Unity's
            // serializer keeps no null for such a field, so its copy gets a new default instance
            // instead.
            if (v == null) return null;
            var type = v.GetType();
            if (type.IsValueType || v is string) return v;
            var obj = v as Object;
            if (obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : v;
            }
            var elementType = ElementType(type);
            if (elementType != null)
            {
                var items = ((IList)v).Cast<object>().Select(x => CopyValue(x, map)).ToList();
                return MakeCollection(type, elementType, items);
            }
            var ev = v as UnityEventBase;
            if (ev != null)
            {
                var nev = (UnityEventBase)Activator.CreateInstance(type);
                foreach (var call in ev.m_PersistentCalls)
                {
                    nev.m_PersistentCalls.Add(new PersistentCall { target = (Object)CopyValue(call.target, map), method = call.method, hasArg = call.hasArg, arg = CopyValue(call.arg, map) });
                }
                return nev;
            }
            var copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
