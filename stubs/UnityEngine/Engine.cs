// Stand-in for the Unity engine's scene bookkeeping (not engine API: internal to these stubs): the
// scene's GameObjects in creation order, the messages sent to scripts (Awake, OnEnable, Start,
// Update, OnGUI, OnDisable, OnApplicationPause, found by reflection), deferred destruction and
// scene loading. Player drives it frame by frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static bool building;
        internal static int frame;
        internal static int pendingLevel = -1;
        internal static int pendingLevelFrame;

        private static readonly Dictionary<Type, Messages> messages = new Dictionary<Type, Messages>();

        internal sealed class Messages
        {
            public MethodInfo Awake;
            public MethodInfo OnEnable;
            public MethodInfo Start;
            public MethodInfo Update;
            public MethodInfo OnGUI;
            public MethodInfo OnDisable;
            public MethodInfo OnApplicationPause;
        }

        internal static Messages MessagesOf(Type type)
        {
            Messages found;
            if (!messages.TryGetValue(type, out found))
            {
                found = new Messages
                {
                    Awake = FindMethod(type, "Awake", Type.EmptyTypes),
                    OnEnable = FindMethod(type, "OnEnable", Type.EmptyTypes),
                    Start = FindMethod(type, "Start", Type.EmptyTypes),
                    Update = FindMethod(type, "Update", Type.EmptyTypes),
                    OnGUI = FindMethod(type, "OnGUI", Type.EmptyTypes),
                    OnDisable = FindMethod(type, "OnDisable", Type.EmptyTypes),
                    OnApplicationPause = FindMethod(type, "OnApplicationPause", new[] { typeof(bool) })
                };
                messages[type] = found;
            }
            return found;
        }

        /// <summary>
        /// A private or public instance method of the type or its bases, the most derived first.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, Type[] parameters)
        {
            for (Type each = type; each != null; each = each.BaseType)
            {
                MethodInfo method = each.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (method != null)
                    return method;
            }
            return null;
        }

        internal static void Send(Behaviour behaviour, MethodInfo method, params object[] arguments)
        {
            if (method != null)
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }

        /// <summary>
        /// Brings the behaviour's messages in line with its state: Awake once when its object is
        /// first active in the scene, then OnEnable or OnDisable as it becomes live or stops being
        /// live (active, enabled and not destroyed). Nothing while a scene is being built.
        /// </summary>
        internal static void Sync(Behaviour behaviour)
        {
            if (building)
                return;
            if (InScene(behaviour) && !behaviour.awakened)
            {
                behaviour.awakened = true;
                Send(behaviour, MessagesOf(behaviour.GetType()).Awake);
            }
            bool live = InScene(behaviour) && behaviour.enabled;
            if (live && !behaviour.live)
            {
                behaviour.live = true;
                Send(behaviour, MessagesOf(behaviour.GetType()).OnEnable);
            }
            else if (!live && behaviour.live)
            {
                behaviour.live = false;
                Send(behaviour, MessagesOf(behaviour.GetType()).OnDisable);
            }
        }

        internal static void SyncTree(GameObject gameObject)
        {
            if (building)
                return;
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour)
                    Sync(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                SyncTree(child.gameObject);
        }

        /// <summary>
        /// The scene's scripts: GameObjects in creation order, components in the order added.
        /// </summary>
        internal static List<MonoBehaviour> Scripts()
        {
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject gameObject in objects)
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour script)
                        scripts.Add(script);
                }
            }
            return scripts;
        }

        /// <summary>
        /// What the engine's loader does to a new component: each public field left null that holds
        /// a List, an array, a string, a GUIStyle or a [Serializable] class of the game's own (not
        /// an engine Object) gets an empty one.
        /// </summary>
        internal static void FillSerializedFields(Component component)
        {
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (field.IsInitOnly || field.GetValue(component) != null)
                    continue;
                Type type = field.FieldType;
                if (type == typeof(string))
                    field.SetValue(component, "");
                else if (type.IsArray)
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(component, Activator.CreateInstance(type));
                else if (type == typeof(GUIStyle))
                    field.SetValue(component, new GUIStyle());
                else if (IsSerializableClass(type))
                    field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        private static bool IsSerializableClass(Type type)
        {
            return type.IsClass && !type.IsAbstract
                && type.IsDefined(typeof(SerializableAttribute), false)
                && type.Assembly != typeof(object).Assembly
                && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type)
                && type.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static void MarkPrefab(GameObject gameObject)
        {
            gameObject.isPrefab = true;
            objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform.children)
                MarkPrefab(child.gameObject);
        }

        /// <summary>
        /// Step 6 of a frame: the deferred destroys, then a scene load whose time has come.
        /// </summary>
        internal static void EndOfFrame()
        {
            while (doomed.Count > 0)
            {
                Object target = doomed[0];
                doomed.RemoveAt(0);
                DestroyNow(target);
            }
            objects.RemoveAll(gameObject => gameObject.destroyed);

            if (pendingLevel >= 0 && frame >= pendingLevelFrame)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                Application.isLoadingLevel = false;
                Load(level);
            }
        }

        /// <summary>
        /// Destroys the scene and its render settings, runs the scene's builder with Awake and
        /// OnEnable held back, then sends them in creation order.
        /// </summary>
        internal static void Load(int index)
        {
            DestroyAll();
            RenderSettings.skybox = null;
            building = true;
            scenes[index]();
            building = false;
            foreach (GameObject gameObject in objects.ToArray())
            {
                foreach (Component component in gameObject.components.ToArray())
                {
                    if (component is Behaviour behaviour)
                        Sync(behaviour);
                }
            }
        }

        /// <summary>
        /// For Player.Reset: the scene is destroyed and the scene list and loading state cleared.
        /// </summary>
        internal static void Clear()
        {
            building = false;
            DestroyAll();
            scenes.Clear();
            frame = 0;
            pendingLevel = -1;
        }

        private static void DestroyAll()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                    DestroyNow(gameObject);
            }
            objects.Clear();
            doomed.Clear();
        }

        private static void DestroyNow(Object target)
        {
            if (target.destroyed)
                return;
            if (target is GameObject gameObject)
            {
                Disable(gameObject);
                Kill(gameObject);
                Transform parent = gameObject.transform.parentTransform;
                if (parent != null)
                    parent.children.Remove(gameObject.transform);
            }
            else if (target is Component component)
            {
                if (component is Behaviour behaviour && behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, MessagesOf(behaviour.GetType()).OnDisable);
                }
                component.gameObject.components.Remove(component);
                Kill(component);
            }
            else
            {
                target.destroyed = true;
            }
        }

        private static void Disable(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is Behaviour behaviour && behaviour.live)
                {
                    behaviour.live = false;
                    Send(behaviour, MessagesOf(behaviour.GetType()).OnDisable);
                }
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
                Disable(child.gameObject);
        }

        private static void Kill(GameObject gameObject)
        {
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
                Kill(component);
            foreach (Transform child in gameObject.transform.children)
                Kill(child.gameObject);
        }

        private static void Kill(Component component)
        {
            component.destroyed = true;
            if (component is MonoBehaviour script)
                script.ClearTimers();
        }

        private static bool InScene(Behaviour behaviour)
        {
            return !behaviour.destroyed && !behaviour.gameObject.isPrefab && behaviour.gameObject.activeInHierarchy;
        }
    }
}
