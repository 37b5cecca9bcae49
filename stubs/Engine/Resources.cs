// Stand-in for Unity's Resources and Instantiate: assets load from the project's Resources/
// folder (prefabs in a plain JSON form, described in the README), and Instantiate copies an
// object's hierarchy with its serialized fields, as Unity's serializer would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        private static readonly (string ext, Type type)[] kinds =
        {
            (".prefab", typeof(GameObject)), (".txt", typeof(TextAsset)), (".json", typeof(TextAsset)),
            (".png", typeof(Sprite)), (".mat", typeof(Material)), (".wav", typeof(AudioClip)),
        };

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        internal static Object Load(string path, Type type)
        {
            foreach (var (ext, kind) in kinds)
            {
                string file = Path.Combine(Engine.ProjectRoot, "Resources", path + ext);
                if (!type.IsAssignableFrom(kind) || !File.Exists(file))
                {
                    continue;
                }
                if (!cache.TryGetValue(file, out Object asset))
                {
                    // A Sprite, Material or AudioClip comes back as an empty instance, and its
                    // file is never read, unlike Unity, which imports the image, material or
                    // sound.
                    asset = kind == typeof(GameObject) ? PrefabLoader.Load(File.ReadAllText(file))
                        : kind == typeof(TextAsset) ? new TextAsset { text = File.ReadAllText(file) }
                        : (Object)Activator.CreateInstance(kind, true);
                    asset.name = Path.GetFileName(path);
                    cache[file] = asset;
                }
                return asset;
            }
            return null;
        }
    }

    /// <summary>Builds a prefab asset (not in the scene) from its JSON node tree.</summary>
    internal static class PrefabLoader
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static GameObject Load(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            var pending = new List<(Component c, JsonElement spec)>();
            GameObject root = Build(doc.RootElement, null, pending);
            foreach (var (c, spec) in pending)
            {
                foreach (JsonProperty p in spec.EnumerateObject().Where(p => p.Name != "type"))
                {
                    SetMember(c, p.Name, p.Value, root);
                }
            }
            return root;
        }

        private static GameObject Build(JsonElement node, Transform parent, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(node.GetProperty("name").GetString(), true, node.TryGetProperty("size", out JsonElement size));
            if (size.ValueKind == JsonValueKind.Array)
            {
                ((RectTransform)go.transform).sizeDelta = (Vector2)Vec(size);
            }
            go.tag = node.TryGetProperty("tag", out JsonElement tag) ? tag.GetString() : "Untagged";
            go.layer = node.TryGetProperty("layer", out JsonElement layer) ? layer.GetInt32() : 0;
            go.SetActive(!node.TryGetProperty("active", out JsonElement active) || active.GetBoolean());
            go.transform.SetParent(parent, false);
            go.transform.localPosition = node.TryGetProperty("pos", out JsonElement pos) ? Vec(pos) : Vector3.zero;
            go.transform.localRotation = node.TryGetProperty("rot", out JsonElement rot) ? Quaternion.Euler(0, 0, rot.GetSingle()) : Quaternion.identity;
            go.transform.localScale = node.TryGetProperty("scale", out JsonElement scale) ? Vec(scale) : Vector3.one;
            if (node.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement spec in comps.EnumerateArray())
                {
                    pending.Add((go.AddComponent(FindType(spec.GetProperty("type").GetString())), spec));
                }
            }
            if (node.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement child in children.EnumerateArray())
                {
                    Build(child, go.transform, pending);
                }
            }
            return go;
        }

        private static Vector3 Vec(JsonElement a)
        {
            float[] f = a.EnumerateArray().Select(e => e.GetSingle()).ToArray();
            return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
        }

        private static Type FindType(string name)
        {
            if (!types.TryGetValue(name, out Type t))
            {
                t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x))
                    ?? throw new InvalidOperationException("Unknown component type " + name);
                types[name] = t;
            }
            return t;
        }

        private static void SetMember(Component c, string name, JsonElement value, GameObject root)
        {
            if (name == "onClick" && c is UI.Button button)
            {
                foreach (JsonElement call in value.EnumerateArray())
                {
                    GameObject target = Find(root, call.GetProperty("target").GetString());
                    string method = call.GetProperty("method").GetString();
                    button.onClick.AddPersistent(target.components.First(x => Engine.FindMethod(x.GetType(), method) != null), method);
                }
                return;
            }
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                if (t.GetField(name, flags) is FieldInfo f)
                {
                    f.SetValue(c, Convert(value, f.FieldType, root));
                    return;
                }
                if (t.GetProperty(name, flags) is PropertyInfo p && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType, root));
                    return;
                }
            }
            throw new InvalidOperationException(c.GetType().Name + " has no member " + name);
        }

        private static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                Vector3 vec = Vec(v);
                return type == typeof(Vector2) ? (object)(Vector2)vec : vec;
            }
            if (type == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(e => e.GetSingle()).ToArray();
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1f);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonElement e in v.EnumerateArray())
                {
                    list.Add(Convert(e, element, root));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                string path = v.GetString();
                if (!path.StartsWith("/"))
                {
                    return Resources.Load(path, type);
                }
                GameObject go = Find(root, path);
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (type.IsEnum)
            {
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt32());
            }
            return v.ValueKind == JsonValueKind.String ? v.GetString() : JsonSerializer.Deserialize(v.GetRawText(), type);
        }

        private static GameObject Find(GameObject root, string path)
        {
            string rest = path.Trim('/');
            return rest.Length == 0 ? root : root.transform.Find(rest).gameObject;
        }
    }

    /// <summary>Unity's Instantiate: a copy of the hierarchy whose inner references point into the copy.</summary>
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            // Anything other than a GameObject or a component throws here, whereas Unity's
            // Instantiate also copies other objects such as materials or ScriptableObjects.
            if (source == null)
            {
                throw new ArgumentException("Only GameObjects and components can be instantiated");
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(source, map);
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopySerialized((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.name = source.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.SetParent(parent, position == null);
            }
            if (position != null)
            {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            if (copy.activeInHierarchy)
            {
                Engine.Awaken(copy);
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            Transform st = src.transform;
            var go = new GameObject(src.name, false, st is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.SetActive(src.activeSelf);
            go.transform.localPosition = st.localPosition;
            go.transform.localRotation = st.localRotation;
            go.transform.localScale = st.localScale;
            if (st is RectTransform rt)
            {
                ((RectTransform)go.transform).sizeDelta = rt.sizeDelta;
            }
            map[src] = go;
            map[st] = go.transform;
            foreach (Component c in src.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(go);
                Cloner.InitSerialized(n);
                map[c] = n;
            }
            foreach (Transform child in st.children)
            {
                Copy(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>Serialized arrays and lists start empty, as Unity's serializer leaves them.</summary>
        internal static void InitSerialized(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()).Where(f => f.GetValue(c) == null))
            {
                // Only arrays and lists are filled; Unity's serializer also turns a null string
                // field into an empty string and a null field of a serializable class into a new
                // instance.
                if (f.FieldType.IsArray)
                {
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                }
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
                }
            }
        }

        private static void CopySerialized(Component src, Component dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                // A field holding a plain serializable class keeps whatever the clone's
                // constructor gave it. List items of such classes are shared with the source
                // rather than copied. Unity deep-copies both.
                object v = f.GetValue(src);
                if (v is UnityEventBase e)
                {
                    ((UnityEventBase)f.GetValue(dst)).CopyPersistent(e, map);
                }
                else if (v is IList list && (f.FieldType.IsArray || f.FieldType.IsGenericType))
                {
                    IList copy = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), list.Count) : (IList)Activator.CreateInstance(f.FieldType);
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = Remap(list[i], map);
                        if (f.FieldType.IsArray)
                        {
                            copy[i] = item;
                        }
                        else
                        {
                            copy.Add(item);
                        }
                    }
                    f.SetValue(dst, copy);
                }
                else if (v == null || v is string || f.FieldType.IsValueType || v is Object)
                {
                    f.SetValue(dst, Remap(v, map));
                }
            }
        }

        internal static object Remap(object v, Dictionary<Object, Object> map)
        {
            return v is Object o && map.TryGetValue(o, out Object n) ? n : v;
        }
    }
}
