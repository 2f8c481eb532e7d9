// Unity's field rules for the stand-in: which fields a scene or asset would hold (public or [SerializeField], not
// [NonSerialized]), SceneFill making in place of a scene what those fields would reference, and Cloner copying them
// for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (_fields.TryGetValue(type, out fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            if (type.Assembly == typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(type))
                list.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField), false)));
            else for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(CompilerGeneratedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (IsSerializable(f.FieldType)) list.Add(f);
                }
            fields = list.ToArray();
            _fields[type] = fields;
            return fields;
        }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (IsList(t)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static bool IsSerializableElement(Type t) { return !t.IsArray && !IsList(t) && IsSerializable(t); }

        internal static bool IsSerializableClass(Type t)
        {
            return (t.IsClass || t.IsValueType) && !t.IsAbstract && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false)
                   && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.");
        }

        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        internal static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        // A blank asset (sprite, clip, material, ...) named after what would have referenced it.
        internal static Object Placeholder(Type t, string name)
        {
            Object o = (Object)New(t);
            o.name = name;
            return o;
        }

        internal static T Placeholder<T>(string name) where T : Object { return (T)Placeholder(typeof(T), name); }

        internal static bool IsPlaceholderType(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t != typeof(Object) && !typeof(Component).IsAssignableFrom(t)
                   && t != typeof(GameObject) && !typeof(ScriptableObject).IsAssignableFrom(t) && t != typeof(TextAsset);
        }
    }

    internal static class SceneFill
    {
        // How many levels of objects the stand-in makes below an object that code created.
        internal const int MaxDepth = 4;
        const int MaxNesting = 4;

        internal static void Fill(Component component)
        {
            FillFields(component, component.GetType(), component.gameObject, 0);
        }

        static void FillFields(object target, Type type, GameObject owner, int nesting)
        {
            foreach (FieldInfo field in Serialization.Fields(type))
            {
                object value = field.GetValue(target);
                Type ft = field.FieldType;
                if (value == null || (value is Object && !(Object)value))
                {
                    object made = Make(ft, field.Name, owner, nesting);
                    if (made != null) field.SetValue(target, made);
                }
                else if (ft.IsArray || Serialization.IsList(ft))
                {
                    IList array = (IList)value;
                    Type element = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    for (int i = 0; i < array.Count; i++)
                    {
                        object item = array[i];
                        if (item == null || (item is Object && !(Object)item))
                            array[i] = Make(element, field.Name + i, owner, nesting);
                        else if (!typeof(Object).IsAssignableFrom(element) && Serialization.IsSerializableClass(element) && !element.IsValueType && nesting < MaxNesting)
                            FillFields(item, element, owner, nesting + 1);
                    }
                }
                else if (!ft.IsValueType && !typeof(Object).IsAssignableFrom(ft) && Serialization.IsSerializableClass(ft) && nesting < MaxNesting)
                    FillFields(value, ft, owner, nesting + 1);
            }
        }

        // An element of an array field that a scene lays out, made as the stand-in makes scene objects.
        internal static object MakeElement(Type t, string name, GameObject owner) { return Make(t, name, owner, 0); }

        static object Make(Type t, string name, GameObject owner, int nesting)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (Serialization.IsList(t)) return Activator.CreateInstance(t);
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (owner._fillDepth >= MaxDepth || t.IsAbstract && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour)) return null;
                // The game's scene objects sit on its canvases, so they are laid out by RectTransforms.
                GameObject child = new GameObject(name, typeof(RectTransform));
                child._standIn = true;
                child._fillDepth = owner._fillDepth + 1;
                child.transform.SetParent(owner.transform, false);
                if (t == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(t)) return t.IsInstanceOfType(child.transform) ? child.transform : null;
                if (t.IsAbstract) return child.transform;
                Component made = child.AddComponent(t);
                // A button or toggle comes with its label, as the editor makes them.
                if (made is UI.Button || made is UI.Toggle)
                {
                    GameObject label = new GameObject("Text", typeof(RectTransform));
                    label._standIn = true;
                    label._fillDepth = child._fillDepth + 1;
                    label.transform.SetParent(child.transform, false);
                    label.AddComponent<UI.Text>();
                }
                return made;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                if (t.IsAbstract) return null;
                return Resources.Load(t.Name, t) ?? ScriptableObject.CreateInstance(t);
            }
            if (Serialization.IsPlaceholderType(t)) return Serialization.Placeholder(t, name);
            if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && Serialization.IsSerializableClass(t))
            {
                object value = Serialization.New(t);
                if (nesting < MaxNesting) FillFields(value, t, owner, nesting + 1);
                return value;
            }
            return null;
        }
    }

    internal static class Cloner
    {
        internal static bool Cloning;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (go == null) return CloneAsset(original);

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root;
            Cloning = true;
            try
            {
                root = CopyHierarchy(go, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            finally
            {
                Cloning = false;
            }
            root.name = go.name + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldSpace);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            foreach (Object clone in map.Values)
                if (clone is MonoBehaviour) Engine.Behaviours.Add((MonoBehaviour)clone);
            if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
            return map[original];
        }

        static GameObject CopyHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, source.transform.GetType());
            copy._activeSelf = source._activeSelf;
            copy._standIn = source._standIn;
            copy._fillDepth = source._fillDepth;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source._components)
            {
                if (c is Transform || c._destroyed) continue;
                Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone._gameObject = copy;
                copy._components.Add(clone);
                Behaviour b = c as Behaviour;
                if (b != null) ((Behaviour)clone).enabled = b.enabled;
                map[c] = clone;
            }
            foreach (Transform child in source.transform._children)
                CopyHierarchy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Serialization.New(original.GetType());
            CopyFields(original, copy, original.GetType(), new Dictionary<Object, Object>());
            copy.name = original.name + "(Clone)";
            if (copy is ScriptableObject) ScriptableObject.Enable((ScriptableObject)copy);
            return copy;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo field in Serialization.Fields(type))
                field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
            // The engine's own components (Text, Image, Button, ...) keep their state as well.
            for (Type t = type; t != null && t.Assembly == typeof(Object).Assembly && t != typeof(MonoBehaviour)
                                && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsInitOnly && typeof(Component).IsAssignableFrom(type))
                        field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return value;
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++) copy.SetValue(CopyValue(source.GetValue(i), element, map), i);
                return copy;
            }
            if (Serialization.IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            if (type.Assembly == typeof(Object).Assembly && type.IsValueType) return value;
            if (Serialization.IsSerializableClass(type))
            {
                object copy = Serialization.New(value.GetType());
                CopyFields(value, copy, value.GetType(), map);
                return copy;
            }
            return value;
        }
    }
}
