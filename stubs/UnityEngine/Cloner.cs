// Stand-in for Unity's Instantiate and serialized defaults: clones a GameObject hierarchy with its components' fields, remapping references into the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> _copyable = new Dictionary<Type, bool>();
        private static readonly Dictionary<Type, bool> _structRefs = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Create(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var clones = new List<GameObject>();
            var root = CloneTree(go, map, clones);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            root.name = go.name + "(Clone)";
            var t = root._transform;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null || worldSpace)
            {
                t.position = go._transform.position;
                t.rotation = go._transform.rotation;
            }
            foreach (var clone in clones)
            {
                PlayerLoop.Register(clone);
                foreach (var c in clone._components)
                {
                    if (c is MonoBehaviour)
                    {
                        PlayerLoop.Register((MonoBehaviour)c);
                    }
                }
            }
            if (root.activeInHierarchy)
            {
                PlayerLoop.Activate(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject go, Dictionary<object, object> map, List<GameObject> clones)
        {
            var clone = new GameObject(true);
            map[go] = clone;
            clones.Add(clone);
            foreach (var c in go._components)
            {
                if (c._destroyed)
                {
                    continue;
                }
                var cc = (Component)Create(c.GetType());
                cc._gameObject = clone;
                clone._components.Add(cc);
                map[c] = cc;
                if (c is Transform)
                {
                    clone._transform = (Transform)cc;
                }
            }
            foreach (var child in go._transform._children)
            {
                var childClone = CloneTree(child._gameObject, map, clones);
                childClone._transform._parent = clone._transform;
                clone._transform._children.Add(childClone._transform);
            }
            return clone;
        }

        private static object Create(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }

        private static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] result;
            if (_fields.TryGetValue(type, out result))
            {
                return result;
            }
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied unless marked NonSerialized, even without
                    // SerializeField, and readonly fields too, whereas Unity's Instantiate carries
                    // over only fields its serializer handles.
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType) && IsCopyable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            result = list.ToArray();
            _fields[type] = result;
            return result;
        }

        private static bool HasReferences(Type type)
        {
            bool result;
            if (!_structRefs.TryGetValue(type, out result))
            {
                foreach (var f in Fields(type))
                {
                    result |= !f.FieldType.IsPrimitive && !f.FieldType.IsEnum;
                }
                _structRefs[type] = result;
            }
            return result;
        }

        private static bool IsCopyable(Type t)
        {
            bool result;
            if (_copyable.TryGetValue(t, out result))
            {
                return result;
            }
            _copyable[t] = true;
            if (t.IsArray)
            {
                result = IsCopyable(t.GetElementType());
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                result = IsCopyable(t.GetGenericArguments()[0]);
            }
            else
            {
                result = t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)
                    || (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? string.Empty).StartsWith("System"));
            }
            _copyable[t] = result;
            return result;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in Fields(source.GetType()))
            {
                f.SetValue(target, Copy(f.GetValue(source), map));
            }
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            var d = value as Delegate;
            if (d != null)
            {
                return d.Target != null && map.TryGetValue(d.Target, out mapped) ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method) : d;
            }
            if (type.IsValueType)
            {
                if (HasReferences(type))
                {
                    CopyFields(value, value, map);
                }
                return value;
            }
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                map[value] = list;
                foreach (var item in (IList)value)
                {
                    list.Add(Copy(item, map));
                }
                return list;
            }
            var obj = Create(type);
            // Recording the copy makes two fields that share one plain object share one copy in
            // the clone, where Unity's serializer gives each field its own copy.
            map[value] = obj;
            CopyFields(value, obj, map);
            return obj;
        }

        internal static void InitSerializedDefaults(object target)
        {
            InitSerializedDefaults(target, 0);
        }

        private static void InitSerializedDefaults(object target, int depth)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
                {
                    continue;
                }
                var t = f.FieldType;
                if (t == typeof(string))
                {
                    f.SetValue(target, string.Empty);
                }
                else if (t.IsArray)
                {
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                }
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    f.SetValue(target, Activator.CreateInstance(t));
                }
                else if (depth < 7 && t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    var value = Activator.CreateInstance(t);
                    f.SetValue(target, value);
                    InitSerializedDefaults(value, depth + 1);
                }
            }
        }
    }
}
