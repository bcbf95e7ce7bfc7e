// Stand-in for the Unity engine, not Unity itself: the engine's loop (messages, frames, coroutines, Destroy,
// scene loads). Engine is this stand-in's own entry for the host, which builds the objects, sets their
// serialized fields, delivers contacts and input and steps the frames. No physics is simulated and nothing
// is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static string activeScene;
        internal static string sceneToLoad;
        static double time;
        static int frameCount;

        /// <summary>
        /// A fresh scene of the given name: every object of the last one is destroyed and time starts again.
        /// </summary>
        public static void Reset(string sceneName = "StartLevel")
        {
            Unload(sceneName);
            time = 0;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Mouse.current = new Mouse();
            Application.quitRequested = false;
            Physics.ignored.Clear();
        }

        static void Unload(string sceneName)
        {
            foreach (GameObject g in objects.ToArray())
            {
                DestroyNow(g);
            }
            destroys.Clear();
            activeScene = sceneName;
            sceneToLoad = null;
        }

        /// <summary>
        /// One frame: Start where due, Update, coroutines, then the frame's destroys and scene load.
        /// </summary>
        public static void Step(float seconds = 1f / 60)
        {
            frameCount++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (Component c in Live().Where(c => !c.started && Running(c)))
            {
                c.started = true;
                Call(c, "Start");
            }
            // Step sends no FixedUpdate or LateUpdate, which Unity's frame loop also sends.
            foreach (Component c in Live().Where(c => c.started && Running(c)))
            {
                Call(c, "Update");
            }
            foreach (Coroutine r in coroutines.ToArray())
            {
                if (coroutines.Contains(r) && r.frame != frameCount && time + 1e-6 >= r.resumeAt && !MoveNext(r))
                {
                    coroutines.Remove(r);
                }
            }
            foreach (var d in destroys.ToArray().Where(d => d.due <= time + 1e-6))
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (sceneToLoad != null)
            {
                // The named scene starts empty: every object is destroyed and nothing is built for
                // it, whereas Unity loads the scene's saved objects.
                Unload(sceneToLoad);
            }
            Mouse.current.leftButton.EndFrame();
        }

        public static void Steps(int frames, float seconds = 1f / 60)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(seconds);
            }
        }

        /// <summary>
        /// An object kept out of the scene, as a prefab asset is: never updated, only copied by Instantiate.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

        /// <summary>
        /// Sets a field by name, private and inherited ones too, as a scene file sets serialized fields.
        /// </summary>
        public static void Set(object target, string field, object value) => FindField(target.GetType(), field).SetValue(target, value);

        public static T Get<T>(object target, string field) => (T)FindField(target.GetType(), field).GetValue(target);

        static FieldInfo FindField(Type type, string field) => type.GetField(field, Members & ~BindingFlags.DeclaredOnly) ?? FindField(type.BaseType, field);

        static List<Component> Live() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => c.awoken).ToList();

        static bool Running(Component c) => !c.destroyed && c.gameObject.activeInHierarchy;

        /// <summary>
        /// Calls a message found by name through the class hierarchy, private ones of base classes too.
        /// </summary>
        internal static void Call(Component target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(Members).FirstOrDefault(m => m.Name == message);
                }
                messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        /// <summary>
        /// Awake, then OnEnable, for the components of an active object's tree not yet woken; OnEnable again
        /// for the woken ones when the tree is activated.
        /// </summary>
        internal static void Wake(GameObject root, bool activated = false)
        {
            if (!root.inScene || !root.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in root.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                    Call(c, "OnEnable");
                }
                else if (activated)
                {
                    Call(c, "OnEnable");
                }
            }
            foreach (Transform child in root.transform)
            {
                Wake(child.gameObject, activated);
            }
        }

        internal static void ActivationChanged(GameObject g)
        {
            coroutines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
            Wake(g, true);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine r = new Coroutine { owner = owner, routine = routine };
            if (MoveNext(r))
            {
                coroutines.Add(r);
            }
            return r;
        }

        static bool MoveNext(Coroutine r)
        {
            r.frame = frameCount;
            if (!r.routine.MoveNext())
            {
                return false;
            }
            // Only WaitForSeconds delays a resume. Any other yielded value, a nested routine or
            // Coroutine included, resumes on the next frame, while Unity waits for such
            // instructions to finish.
            r.resumeAt = r.routine.Current is WaitForSeconds wait ? time + wait.seconds : 0;
            return true;
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, time + t));

        static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
            {
                return;
            }
            GameObject g = obj as GameObject;
            if (g == null)
            {
                Component component = (Component)obj;
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                Finish(component);
                return;
            }
            foreach (Transform child in g.transform)
            {
                DestroyNow(child.gameObject);
            }
            g.destroyed = true;
            g.transform.SetParent(null);
            objects.Remove(g);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                Finish(c);
            }
        }

        static void Finish(Component c)
        {
            coroutines.RemoveAll(r => r.owner == c);
            if (c.awoken)
            {
                Call(c, "OnDestroy");
            }
        }

        /// <summary>
        /// Copies an object's tree with its components; references inside the tree point at the copies.
        /// </summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Members))
                    {
                        // Every field is copied, private non-serialized ones too, whereas Unity's
                        // Instantiate copies only serialized fields. Here only engine objects
                        // inside the tree are remapped and arrays and lists are rebuilt; other
                        // class instances are shared, not duplicated, where Unity's serialization
                        // copies serializable classes.
                        field.SetValue(pair.Value, CopyValue(field.GetValue(pair.Key), map));
                    }
                }
            }
            copy.transform.SetParent(parent);
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            Register(copy);
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.rotation = source.transform.rotation;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType());
                n.gameObject = copy;
                copy.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform);
                childCopy.transform.localPosition = child.localPosition;
            }
            return copy;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(list.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }

        static void Register(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
            foreach (Transform child in g.transform)
            {
                Register(child.gameObject);
            }
        }

        internal static IEnumerable<Collider> Colliders() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider>();
    }
}
