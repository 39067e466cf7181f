// Stand-in for the Unity engine: GameObject, Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene = true;
        internal bool activeCached;
        internal bool destroying;
        private bool m_ActiveSelf = true;

        /// <summary>
        /// Every object gets a RectTransform here, whereas a new GameObject in Unity gets a plain
        /// Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            var rect = new RectTransform();
            rect.gameObject = this;
            components.Add(rect);
            transform = rect;
            Scene.Add(rect);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
            internal set { m_ActiveSelf = value; }
        }

        public bool activeInHierarchy
        {
            get
            {
                return inScene && !destroyed && !destroying && m_ActiveSelf
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            m_ActiveSelf = value;
            Scene.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // RequireComponent: the required components come first.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null)
                {
                    AddComponent(req.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return transform;
            }
            var component = (Component)Activator.CreateInstance(type);
            Attach(component);
            if (activeCached)
            {
                Scene.Wake(component);
            }
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (inScene)
            {
                Scene.Add(component);
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            var found = GetComponentsInChildren<T>(false);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                }
            }
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, list);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            internal set { m_GameObject = value; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject != null ? m_GameObject.name : base.name; }
            set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (gameObject != null && gameObject.activeCached)
                {
                    Scene.Wake(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && !destroyed && gameObject != null && gameObject.activeInHierarchy; }
        }
    }

    public sealed class Coroutine
    {
        internal Coroutine() { }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs to the first yield now; `yield return null` resumes it next frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // In this stub any yielded value, such as a WaitForSeconds or another IEnumerator,
            // resumes the routine next frame, while Unity waits for such instructions; Unity also
            // logs an error and starts nothing on an inactive object, whereas here the first step
            // runs anyway.
            if (routine.MoveNext())
            {
                Scene.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
            return new Coroutine();
        }
    }
}
