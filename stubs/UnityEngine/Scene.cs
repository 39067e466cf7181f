// Stand-in for the Unity engine: the objects of the running scene, the messages sent to them,
// Instantiate's cloning and the end-of-frame Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Scene
    {
        /// <summary>Every component of the scene, in creation order.</summary>
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        private static readonly List<Object> destroyRequests = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        internal static void Add(Component c)
        {
            components.Add(c);
        }

        internal static void Clear()
        {
            foreach (var c in components)
            {
                c.destroyed = true;
                c.gameObject.destroyed = true;
            }
            components.Clear();
            coroutines.Clear();
            destroyRequests.Clear();
        }

        /// <summary>
        /// Calls a message by name on the most-derived class that declares it, private or not, as the
        /// engine does; an exception is logged and the game goes on.
        /// </summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            string key = type.AssemblyQualifiedName + ":" + message;
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(c, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>Awake the first time, then OnEnable or OnDisable as the component's state changed.</summary>
        internal static void Wake(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            bool active = c.gameObject.activeInHierarchy;
            if (active && !c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            var b = c as Behaviour;
            if (b == null)
            {
                return;
            }
            bool on = active && b.enabled;
            if (on && !c.enableSent)
            {
                c.enableSent = true;
                Send(c, "OnEnable");
            }
            else if (!on && c.enableSent)
            {
                c.enableSent = false;
                Send(c, "OnDisable");
            }
        }

        /// <summary>Sends the messages of an activation change to the objects below root, parents first.</summary>
        internal static void Refresh(GameObject root)
        {
            bool active = root.activeInHierarchy;
            if (active != root.activeCached)
            {
                root.activeCached = active;
                foreach (var c in root.components.ToArray())
                {
                    Wake(c);
                }
            }
            foreach (var child in root.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static Object Find(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>Takes a built tree out of the scene: a prefab, not updated or found until instantiated.</summary>
        internal static void MakeAsset(GameObject root)
        {
            foreach (var c in root.GetComponentsInChildren<Component>(true))
            {
                c.gameObject.inScene = false;
                components.Remove(c);
            }
            root.activeSelf = true;
        }

        internal static void RequestDestroy(Object obj)
        {
            destroyRequests.Add(obj);
        }

        internal static void ProcessDestroys()
        {
            var requests = destroyRequests.ToArray();
            destroyRequests.Clear();
            foreach (var obj in requests)
            {
                if (obj.destroyed)
                {
                    continue;
                }
                var go = obj as GameObject;
                if (go == null)
                {
                    var c = (Component)obj;
                    // Unity sends OnDestroy to a destroyed component that had awoken; this stub
                    // never sends it, only OnDisable.
                    c.destroyed = true;
                    if (c.enableSent)
                    {
                        c.enableSent = false;
                        Send(c, "OnDisable");
                    }
                    c.gameObject.components.Remove(c);
                    components.Remove(c);
                    continue;
                }
                // Inactive while it goes, so OnDisable sees isActiveAndEnabled false.
                go.destroying = true;
                Refresh(go);
                go.transform.SetParentSilently(null);
                foreach (var c in go.GetComponentsInChildren<Component>(true))
                {
                    c.destroyed = true;
                    c.gameObject.destroyed = true;
                    components.Remove(c);
                }
            }
        }

        internal static void RunCoroutines()
        {
            foreach (var routine in coroutines.ToArray())
            {
                // Unity stops a coroutine only when its GameObject goes inactive or the behaviour
                // is destroyed, not when the behaviour is just disabled; this stub drops it as
                // soon as isActiveAndEnabled is false, so disabling ends it for good.
                if (!routine.Key.isActiveAndEnabled || !routine.Value.MoveNext())
                {
                    coroutines.Remove(routine);
                }
            }
        }

        /// <summary>
        /// Instantiate: clones the original's whole tree; the serialized fields (public or
        /// [SerializeField]) are copied, references into the tree pointing at the clones.
        /// </summary>
        internal static Object Clone(Object original)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            Refresh(root);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name);
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var clone = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParentSilently(copy.transform);
            }
            return copy;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            for (var t = source.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    // Unlike Unity, which serializes UnityEvent fields, the clone keeps the event
                    // made by its own field initializer, so listeners set on the original are not
                    // copied.
                    if (!serialized || f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    f.SetValue(target, Remap(f.GetValue(source), map));
                }
            }
        }

        /// <summary>
        /// Only arrays and generic lists of Object elements are copied; any other reference, such
        /// as a serializable plain class or a List&lt;int&gt;, stays shared between original and
        /// clone, whereas Unity gives the clone its own deep copy.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType
                && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
