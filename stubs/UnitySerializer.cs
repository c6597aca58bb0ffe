/*
 * Stand-in for Unity's serializer, as Instantiate and AddComponent use it: a copy takes the whole hierarchy (names, active
 * flags, layers, local poses) and each component's serialized fields (public or [SerializeField]); a reference into the
 * copied hierarchy, alone or in an array or List, points at its copy. A new component's null arrays and Lists become
 * empty and its null [Serializable] class fields new instances.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        private const int MaxDepth = 10;

        public static T Clone<T>(T original, Transform parent) where T : Object
        {
            Dictionary<object, object> copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, copies, 0);
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }

            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject root = CopyHierarchy(source, copies);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in copies)
            {
                if (!(pair.Key is Transform) && !(pair.Key is GameObject))
                {
                    CopyFields(pair.Key, pair.Value, copies, 0);
                }
            }
            if (parent != null)
            {
                root.transform.SetParent(parent);
            }
            root.RunAwake();
            return (T)copies[original];
        }

        private static GameObject CopyHierarchy(GameObject source, Dictionary<object, object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActiveFlag(source.activeSelf);
            copy.layer = source.layer;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component component in source.Components)
            {
                if (!(component is Transform))
                {
                    copies[component] = copy.Attach(component.GetType());
                }
            }
            for (int i = 0; i < source.transform.childCount; i++)
            {
                CopyHierarchy(source.transform.GetChild(i).gameObject, copies).transform.SetParent(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> copies, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
            {
                field.SetValue(target, CopyValue(field.GetValue(source), copies, depth));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> copies, int depth)
        {
            // A null field of a [Serializable] class stays null in the copy, while Unity's
            // serializer gives it a new instance.
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object copy;
            if (value is Object)
            {
                return copies.TryGetValue(value, out copy) ? copy : value;
            }
            if (value is Array array)
            {
                Array copiedArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copiedArray.SetValue(CopyValue(array.GetValue(i), copies, depth), i);
                }
                return copiedArray;
            }
            // The copy takes the value's runtime type, so a subclass held in a base-typed field
            // stays a subclass, unlike Unity, which serializes plain fields by their declared
            // type.
            copy = Activator.CreateInstance(value.GetType(), true);
            if (value is IList list)
            {
                foreach (object item in list)
                {
                    ((IList)copy).Add(CopyValue(item, copies, depth));
                }
            }
            else if (depth < MaxDepth)
            {
                CopyFields(value, copy, copies, depth + 1);
            }
            return copy;
        }

        public static void FillEmptyFields(object target)
        {
            FillEmptyFields(target, 0);
        }

        private static void FillEmptyFields(object target, int depth)
        {
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null && type.IsArray)
                {
                    field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (value == null && IsList(type))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
                else if (IsSerializableClass(type) && depth < MaxDepth)
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(type, true);
                        field.SetValue(target, value);
                    }
                    FillEmptyFields(value, depth + 1);
                }
            }
        }

        /// <summary>
        /// The fields Unity serializes: public or [SerializeField], not static, readonly or of a type it can't hold.
        /// </summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                    if (marked && !field.IsInitOnly && !field.IsNotSerialized && CanHold(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        private static bool CanHold(Type type)
        {
            // Arrays and Lists nested in each other pass here, though Unity serializes neither a
            // jagged array nor a List of Lists.
            if (type.IsArray)
            {
                return CanHold(type.GetElementType());
            }
            if (IsList(type))
            {
                return CanHold(type.GetGenericArguments()[0]);
            }
            // Any struct passes here, [Serializable] or not, while Unity skips custom structs
            // without that attribute.
            return type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || IsSerializableClass(type);
        }

        private static bool IsList(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && !type.IsArray && !IsList(type) && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type);
        }
    }
}
