// Stand-in for Unity's Resources, ScriptableObject and TextAsset. Resources reads the game's src/Resources as copied
// beside the assembly: <path>.json becomes a ScriptableObject of the asked type (Unity's field rules; other assets are
// named by their Resources path), text files become TextAssets, and the same instance comes back on every load.
// Where no file exists, art and sound come back as blank placeholders and a prefab asked for as a component comes
// back as a blank object carrying that component.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = (ScriptableObject)Serialization.New(type);
            Enable(instance);
            return instance;
        }

        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(string className)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(t => t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t));
            return type != null ? CreateInstance(type) : null;
        }

        internal static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        internal static void Enable(ScriptableObject instance)
        {
            Engine.CallMethod(instance, "Awake", null);
            Engine.CallMethod(instance, "OnEnable", null);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(_bytes).TrimStart('\uFEFF'); } }

        public byte[] bytes { get { return _bytes; } }

        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + systemTypeInstance.FullName;
            Object cached;
            if (_cache.TryGetValue(key, out cached) && cached) return cached;
            string file = FindFile(path);
            Object asset = file != null ? LoadFile(file, systemTypeInstance) : Missing(path, systemTypeInstance);
            if (asset != null) _cache[key] = asset;
            return asset;
        }

        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(Root, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string relative = Path.ChangeExtension(Path.GetRelativePath(Root, file), null).Replace('\\', '/');
                    Object asset = Load(relative, systemTypeInstance);
                    if (asset != null && systemTypeInstance.IsInstanceOfType(asset)) found.Add(asset);
                }
            else
            {
                Object single = FindFile(path) != null ? Load(path, systemTypeInstance) : null;
                if (single != null) found.Add(single);
            }
            Array result = Array.CreateInstance(systemTypeInstance, found.Count);
            for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
            return (Object[])result;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in _cache.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToArray()) _cache.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        internal static void Reset() { _cache.Clear(); }

        internal static IEnumerable<Object> Loaded { get { return _cache.Values; } }

        static string FindFile(string path)
        {
            string full = Path.Combine(Root, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name)
                .OrderBy(f => Path.GetExtension(f) == ".json" ? 0 : 1).FirstOrDefault();
        }

        static Object Missing(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (Serialization.IsPlaceholderType(type)) return Serialization.Placeholder(type, name);
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                GameObject prefab = new GameObject(name);
                Engine.GameObjects.Remove(prefab);
                prefab._isAsset = true;
                prefab._standIn = true;
                return typeof(Transform).IsAssignableFrom(type) ? (Object)prefab.transform : prefab.AddComponent(type);
            }
            return null;
        }

        static Object LoadFile(string file, Type type)
        {
            string name = Path.GetFileNameWithoutExtension(file);
            bool json = Path.GetExtension(file) == ".json";
            if (json && type != typeof(TextAsset))
            {
                string text = File.ReadAllText(file);
                using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                {
                    JsonElement root = doc.RootElement;
                    Type assetType = type;
                    JsonElement typeName;
                    if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("$type", out typeName)) assetType = JsonAsset.FindType(typeName.GetString()) ?? type;
                    if (typeof(ScriptableObject).IsAssignableFrom(assetType) && !assetType.IsAbstract && type.IsAssignableFrom(assetType))
                    {
                        ScriptableObject asset = (ScriptableObject)Serialization.New(assetType);
                        asset.name = name;
                        JsonAsset.Populate(asset, assetType, root);
                        ScriptableObject.Enable(asset);
                        return asset;
                    }
                }
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(File.ReadAllBytes(file)) { name = name };
            return Missing(file, type);
        }
    }

    // Fills an object's serialized fields from a JSON value, as Unity's serializer fills them from an asset.
    internal static class JsonAsset
    {
        internal static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(ScriptableObject.SafeTypes)
                .FirstOrDefault(t => t.FullName == name || t.Name == name);
        }

        internal static void Populate(object target, Type type, JsonElement element)
        {
            if (element.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo field in Serialization.Fields(type))
            {
                JsonElement value;
                if (element.TryGetProperty(field.Name, out value)) field.SetValue(target, Read(field.FieldType, value, field.GetValue(target)));
                else if (field.GetValue(target) == null && (field.FieldType.IsArray || Serialization.IsList(field.FieldType) || field.FieldType == typeof(string)))
                    field.SetValue(target, Read(field.FieldType, default(JsonElement), null));
            }
            ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
            if (receiver != null) receiver.OnAfterDeserialize();
        }

        internal static object Read(Type type, JsonElement value, object existing)
        {
            bool missing = value.ValueKind == JsonValueKind.Undefined || value.ValueKind == JsonValueKind.Null;
            if (type == typeof(string)) return missing ? "" : value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                List<object> items = missing ? new List<object>() : value.EnumerateArray().Select(v => Read(element, v, null)).ToList();
                Array array = Array.CreateInstance(element, items.Count);
                for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            if (Serialization.IsList(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                if (!missing)
                    foreach (JsonElement v in value.EnumerateArray()) list.Add(Read(type.GetGenericArguments()[0], v, null));
                return list;
            }
            if (missing) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum)
                return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString(), true) : Enum.ToObject(type, value.GetInt64());
            if (type == typeof(bool)) return value.ValueKind == JsonValueKind.Number ? value.GetInt32() != 0 : value.GetBoolean();
            if (type.IsPrimitive) return Convert.ChangeType(value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText(), type, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value.ValueKind == JsonValueKind.String) return Resources.Load(value.GetString(), type);
                if (value.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    JsonElement typeName;
                    Type assetType = value.TryGetProperty("$type", out typeName) ? FindType(typeName.GetString()) ?? type : type;
                    ScriptableObject asset = (ScriptableObject)Serialization.New(assetType);
                    JsonElement name;
                    asset.name = value.TryGetProperty("name", out name) ? name.GetString() : assetType.Name;
                    Populate(asset, assetType, value);
                    ScriptableObject.Enable(asset);
                    return asset;
                }
                return null;
            }
            object result = existing ?? Serialization.New(type);
            Populate(result, type, value);
            return result;
        }
    }
}
