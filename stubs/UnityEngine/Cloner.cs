// Stand-in for the Unity engine (not Unity's code): what Object.Instantiate copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// Copies the original's GameObject with its children and components into the scene. A field
        /// pointing into the copied hierarchy points at the copy, a UnityEvent is fresh, and a
        /// [Serializable] class gets its own copy.
        /// </summary>
        public static T Clone<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            // The copy keeps the original's name, whereas Unity adds "(Clone)" to the name of the
            // new root.
            GameObject copy = CopyTree(source, map);
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform))
                    CopyFields(c, pair.Value, map);
            Host.Refresh(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform rt)
                ((RectTransform)copy.transform).sizeDelta = rt.sizeDelta;
            foreach (Component c in source.components)
                if (!(c is Transform))
                {
                    Component cc = copy.Attach(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)cc).isEnabled = b.isEnabled;
                    map[c] = cc;
                }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CopyTree(child.gameObject, map);
                cc.transform.parentT = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        /// <summary>
        /// The engine's own bookkeeping in Object, Component and the Behaviours is not copied.
        /// </summary>
        static void CopyFields(object source, object copy, Dictionary<object, object> map)
        {
            // Every instance field is copied here, private ones included, whereas Unity copies
            // only the fields it serializes and leaves the rest as the new object's constructor
            // set them.
            for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                    f.SetValue(copy, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object mapped) ? mapped : o;
                case UnityEventBase _:
                    return Activator.CreateInstance(v.GetType());
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < a.Length; i++)
                        array.SetValue(CopyValue(a.GetValue(i), map), i);
                    return array;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l)
                        list.Add(CopyValue(x, map));
                    return list;
            }
            Type type = v.GetType();
            // Here, such values share the original's reference, for example a Dictionary or a
            // class without [Serializable]; Unity does not copy these fields at all.
            if (type.IsValueType || (type.Attributes & TypeAttributes.Serializable) == 0 || v is Delegate || type.Assembly == typeof(object).Assembly)
                return v;
            if (map.TryGetValue(v, out object done))
                return done;
            object copy = RuntimeHelpers.GetUninitializedObject(type);
            map[v] = copy;
            CopyFields(v, copy, map);
            return copy;
        }
    }
}
