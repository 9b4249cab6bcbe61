// Stand-in for the Unity engine's GameObject: a named holder of components with one Transform,
// its own active flag and the active state it takes from its parents.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Engine.SyncTree(this);
        }

        /// <summary>
        /// Sets this object and all its descendants.
        /// </summary>
        public void SetActiveRecursively(bool value)
        {
            SetActiveTree(this, value);
            Engine.SyncTree(this);
        }

        /// <summary>
        /// Fills the new component's empty serialized fields as the engine's loader would, then
        /// wakes it if the object is active (after the build, while a scene is being built).
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T));
            component.gameObject = this;
            components.Add(component);
            Engine.FillSerializedFields(component);
            if (component is Behaviour behaviour)
                Engine.Sync(behaviour);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component component in components)
            {
                if (component is T each)
                    found.Add(each);
            }
            return found.ToArray();
        }

        private static void SetActiveTree(GameObject gameObject, bool value)
        {
            gameObject.active = value;
            foreach (Transform child in gameObject.transform.children)
                SetActiveTree(child.gameObject, value);
        }
    }
}
