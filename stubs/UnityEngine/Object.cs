// Stand-in for the Unity engine's Object: the base of scene objects and assets, with the engine's
// null semantics (a destroyed object equals null), deferred Destroy and Instantiate (deep copy of
// a GameObject hierarchy).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// The object goes at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj == null)
                return;
            Engine.doomed.Add(obj);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, position, rotation);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
                return false;
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Copies the GameObject (or a component's GameObject) with its components and children,
        /// points the copies' references into the original hierarchy at their copies, and wakes the
        /// copy if it is active. Returns the copy of what was passed.
        /// </summary>
        private static Object Copy(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;

            foreach (Object each in copies.Values)
            {
                if (each is Transform || !(each is Component))
                    continue;
                for (Type type = each.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        Object target;
                        // Only a field that holds an Object directly is pointed at its copy;
                        // references held inside arrays or lists still point into the original
                        // hierarchy, whereas Unity redirects those too.
                        if (field.GetValue(each) is Object value && copies.TryGetValue(value, out target))
                            field.SetValue(each, target);
                    }
                }
            }

            if (copy.activeSelf)
                Engine.SyncTree(copy);
            return copies[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(source.name);
            copy.active = source.activeSelf;
            copy.transform.parentTransform = parent;
            if (parent != null)
                parent.children.Add(copy.transform);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source.components)
            {
                if (component is Transform)
                    continue;
                // MemberwiseClone copies every field, private and unserialized ones included, and
                // the clone shares any list or array with the original, whereas Unity's
                // Instantiate copies only serialized fields and gives the copy its own lists and
                // arrays.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is Behaviour behaviour)
                    behaviour.awakened = behaviour.live = behaviour.started = false;
                if (clone is MonoBehaviour script)
                    script.ClearTimers();
                copy.components.Add(clone);
                copies[component] = clone;
            }

            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, copies);
            return copy;
        }
    }
}
