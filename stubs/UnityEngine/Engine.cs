// Stand-in for Unity's player loop; this class is not part of Unity's API. The host builds the
// scene, calls EndBuild (every active behaviour's Awake, in creation order) and then Frame once a
// frame (physics, Start, Update, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<Tuple<MonoBehaviour, IEnumerator, int>> coroutines = new List<Tuple<MonoBehaviour, IEnumerator, int>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> messages = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static bool building = true;
        private static int frameCount;

        /// <summary>
        /// Empties the scene, input and quit flag, so that a new scene can be built.
        /// </summary>
        public static void Clear()
        {
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            building = true;
            Input.Clear();
            Application.quitRequested = false;
        }

        public static void EndBuild()
        {
            building = false;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                Awaken(behaviour);
        }

        public static void Frame()
        {
            frameCount++;
            // Every frame counts as exactly 1/60 s here, while Unity's deltaTime is the measured
            // time since the previous frame and varies.
            Time.deltaTime = 1f / 60f;
            Input.BeginFrame();
            try
            {
                // Each body steps once per frame, ahead of Start, and no FixedUpdate is sent.
                // Unity moves bodies on its fixed timestep, zero or more times a frame.
                foreach (Rigidbody body in components.OfType<Rigidbody>().ToList())
                    body.Step();
                List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().ToList();
                foreach (MonoBehaviour behaviour in behaviours.Where(b => Runs(b) && !b.started))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                foreach (MonoBehaviour behaviour in behaviours.Where(b => Runs(b) && b.started))
                    Send(behaviour, "Update");
                foreach (Tuple<MonoBehaviour, IEnumerator, int> routine in coroutines.ToList())
                {
                    // Whatever a coroutine yields is ignored, and it resumes on the next frame,
                    // whereas Unity honours yield instructions such as WaitForSeconds.
                    if (!routine.Item1.gameObject.activeInHierarchy || (routine.Item3 < frameCount && !routine.Item2.MoveNext()))
                        coroutines.Remove(routine);
                }
            }
            finally
            {
                Input.EndFrame();
            }
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                coroutines.Add(Tuple.Create(owner, routine, frameCount));
        }

        internal static Component Attach(GameObject gameObject, Component component)
        {
            component.gameObject = gameObject;
            gameObject.components.Add(component);
            components.Add(component);
            // Unity's serializer leaves public string fields empty, not null.
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.FieldType == typeof(string) && field.GetValue(component) == null)
                    field.SetValue(component, "");
            if (component is MonoBehaviour)
                Awaken((MonoBehaviour)component);
            return component;
        }

        /// <summary>
        /// Runs Awake for the behaviours of an object that has become active, unless the scene is
        /// still being built.
        /// </summary>
        internal static void Awaken(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>())
                Awaken(behaviour);
        }

        private static void Awaken(MonoBehaviour behaviour)
        {
            if (building || behaviour.awoken || !behaviour.gameObject.activeInHierarchy)
                return;
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, null, map);
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component))
                CopyFields(pair.Key, pair.Value, map);
            copy.transform.position = original.transform.position;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, where Unity's clone gets "(Clone)" appended.
            GameObject copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            // The clone stays inactive while it is put together, so no Awake sees half a copy.
            copy.active = parent != null && original.active;
            copy.tag = original.tag;
            copy.transform.SetParent(parent, false);
            map[original.transform] = copy.transform;
            foreach (Component component in original.components.Skip(1))
                map[component] = Attach(copy, (Component)Activator.CreateInstance(component.GetType()));
            for (int i = 0; i < original.transform.childCount; i++)
                Copy(original.transform.GetChild(i).gameObject, copy.transform, map);
            map[original] = copy;
            return copy;
        }

        /// <summary>
        /// Copies the public fields, pointing references inside the cloned hierarchy at the copies.
        /// </summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            // Public instance fields of any type are copied by assignment, and other fields are
            // not. Unity copies serialized fields, including private ones marked SerializeField,
            // and skips fields it does not serialize.
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value = field.GetValue(from);
                    Object mapped;
                    if (value is Object && map.TryGetValue((Object)value, out mapped))
                        value = mapped;
                    field.SetValue(to, value);
                }
        }

        internal static void Destroy(GameObject gameObject)
        {
            gameObject.transform.SetParent(null);
            foreach (GameObject o in gameObject.transform.Walk().ToList())
            {
                o.destroyed = true;
                objects.Remove(o);
                foreach (Component component in o.components)
                    components.Remove(component);
            }
        }

        /// <summary>
        /// Calls a message method (Awake, Update, OnTriggerEnter…) on every behaviour of an object.
        /// </summary>
        internal static void SendMessage(GameObject gameObject, string message, object argument)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(behaviour, message, argument);
        }

        private static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            Tuple<Type, string> key = Tuple.Create(behaviour.GetType(), message);
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    method = type.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                messages[key] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                // The script's exception escapes Frame or the calling stub method, whereas Unity
                // logs an exception thrown in a message method and goes on with the other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
