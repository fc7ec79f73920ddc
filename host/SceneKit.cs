/*
 * Turns name and value lists into scene objects by reflection. Add reuses or adds a component, and
 * Set writes each pair to the first field of that name, searching from the type up through its
 * base types and falling back to a property. Fill then gives each serialized engine-typed field
 * that is still empty a new child or asset. Node and Placeholder parent new objects without
 * keeping their world position, so any x and y given are local. Set runs before Fill, because Fill
 * skips fields that already hold an object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Builds scene objects as the scene file would hold them: named objects under a parent,
    /// components whose serialized fields are set by name, and blank placeholders for the art.
    /// Build under an inactive parent or a prefab, so that no Awake runs before the fields are set.
    /// </summary>
    public static class SceneKit
    {
        public static GameObject Node(string name, Transform parent, float x = 0, float y = 0)
        {
            // Under a UI parent the node is made with a RectTransform, so it lays out like the
            // canvas's other children.
            var node = parent != null && parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            if (parent != null)
            {
                // Passing false keeps the local values instead of converting the world position,
                // so x and y below are relative to the parent.
                node.transform.SetParent(parent, false);
            }

            node.transform.localPosition = new Vector3(x, y, 0);
            return node;
        }

        public static GameObject Prefab(string name)
        {
            return GameObject.CreatePrefab(name);
        }

        /// <summary>
        /// Adds the component, sets the fields given as name, value pairs, and fills the art.
        /// </summary>
        public static T Add<T>(GameObject node, params object[] fields) where T : Component
        {
            // An existing component of the type is reused, so a second Add for the same type sets
            // fields on that one instance.
            var component = node.GetComponent<T>() ?? node.AddComponent<T>();
            Set(component, fields);
            return Fill(component);
        }

        public static T Add<T>(string name, Transform parent, params object[] fields) where T : Component
        {
            return Add<T>(Node(name, parent), fields);
        }

        public static void Set(object target, params object[] fields)
        {
            // The pairs are read two at a time, so the array must hold an even count: { "_speed",
            // 2f, "IsBoss", true } sets _speed, then IsBoss.
            for (var i = 0; i < fields.Length; i += 2)
            {
                var name = (string)fields[i];
                // FieldsOf yields derived types first, so a name declared at several levels
                // resolves to the most derived field.
                var field = FieldsOf(target.GetType()).FirstOrDefault(f => f.Name == name);
                if (field != null)
                {
                    field.SetValue(target, fields[i + 1]);
                    continue;
                }

                // A property is tried only when no field has the name; with neither, the call
                // throws, naming the type and the member.
                var property = target.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                if (property == null)
                {
                    throw new ArgumentException(target.GetType().Name + " has no field " + name);
                }

                property.SetValue(target, fields[i + 1]);
            }
        }

        public static object Get(object target, string name)
        {
            // First throws when no field matches, and unlike Set this looks at fields only, not
            // properties.
            return FieldsOf(target.GetType()).First(f => f.Name == name).GetValue(target);
        }

        /// <summary>
        /// A button whose onClick calls the action, as the scene wires it.
        /// </summary>
        public static Button Button(string name, Transform parent, Action onClick)
        {
            var button = Add<Button>(name, parent);
            button.onClick.AddListener(() => onClick());
            return button;
        }

        public static void OnClick(Button button, Action onClick)
        {
            button.onClick.AddListener(() => onClick());
        }

        /// <summary>
        /// Gives every empty serialized engine field a blank placeholder: a child object, an
        /// engine component on a child object, or a blank asset. Game types stay as they are.
        /// </summary>
        public static T Fill<T>(T component, params string[] except) where T : Component
        {
            foreach (var field in FieldsOf(component.GetType()).Where(IsSerialized))
            {
                // Skipped fields are those named in except, those of game or non-engine types, and
                // those already holding an object; the comparison through Object uses Unity's
                // equality, so a destroyed object counts as empty.
                if (Array.IndexOf(except, field.Name) >= 0 || !IsEngineType(field.FieldType) || field.GetValue(component) as Object != null)
                {
                    continue;
                }

                // A leading underscore is dropped from the child's name, so a field named _icon
                // gets a child named icon.
                var placeholder = Placeholder(field.FieldType, field.Name.TrimStart('_'), component.transform);
                if (placeholder != null)
                {
                    field.SetValue(component, placeholder);
                }
            }

            return component;
        }

        private static Object Placeholder(Type type, string name, Transform parent)
        {
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type))
            {
                var node = type == typeof(RectTransform) ? new GameObject(name, typeof(RectTransform)) : Node(name, parent);
                node.transform.SetParent(parent, false);
                node.AddComponent<Animator>();
                return type == typeof(GameObject) ? (Object)node : node.transform;
            }

            if (typeof(Component).IsAssignableFrom(type))
            {
                // An abstract component type cannot be added, so the field is left null.
                if (type.IsAbstract)
                {
                    return null;
                }

                var node = Node(name, parent);
                var component = node.GetComponent(type) ?? node.AddComponent(type);
                if (node.GetComponent<Animator>() == null)
                {
                    node.AddComponent<Animator>();
                }

                return component;
            }

            // Other engine types, such as assets, are built through their constructor, non-public
            // ones included; abstract ones stay null.
            return type.IsAbstract ? null : (Object)Activator.CreateInstance(type, true);
        }

        private static bool IsEngineType(Type type)
        {
            // Engine types are UnityEngine.Object subclasses whose namespace starts with
            // UnityEngine or is TMPro.
            return typeof(Object).IsAssignableFrom(type) && type.Namespace != null
                && (type.Namespace.StartsWith("UnityEngine") || type.Namespace == "TMPro");
        }

        private static bool IsSerialized(FieldInfo field)
        {
            // Follows Unity's serialization rule: instance fields not marked NonSerialized that
            // are public or carry SerializeField.
            return !field.IsStatic && !field.IsNotSerialized && (field.IsPublic || field.IsDefined(typeof(SerializeField), true));
        }

        private static IEnumerable<FieldInfo> FieldsOf(Type type)
        {
            // Climbs the type chain, stopping before object, with DeclaredOnly at each level so
            // that private fields of base types are also found.
            for (; type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return field;
                }
            }
        }
    }
}
