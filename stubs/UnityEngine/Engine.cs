// Stand-in for the game engine's runtime: not the engine. The host registers scenes and assets,
// feeds input and runs frames; each frame calls Start, OnMouseDown, Update and OnGUI on the scene's
// scripts, then applies the frame's Destroy calls and scene loads, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> Roots = new List<GameObject>();
        private static readonly HashSet<GameObject> Kept = new HashSet<GameObject>();
        private static readonly List<Object> PendingDestroy = new List<Object>();
        private static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        private static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> Methods = new Dictionary<string, MethodInfo>();
        private static int _pendingScene = -1;
        private static int _sceneDelay;
        private static bool _loading;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>True while the pointer is on a UI element; EventSystem reports it.</summary>
        public static bool PointerOverUI { get; set; }

        public static int CurrentScene { get; private set; }

        public static float FrameStep
        {
            get { return Time.FrameStep; }
            set { Time.FrameStep = value; }
        }

        public static void SetScreen(int width, int height, float dpi)
        {
            Screen.Width = width;
            Screen.Height = height;
            Screen.Dpi = dpi;
        }

        public static void RegisterScene(int index, Action build)
        {
            Scenes[index] = build;
        }

        public static void RegisterResource(string path, Object asset)
        {
            Assets[path] = asset;
        }

        internal static Object LoadResource(string path)
        {
            Object asset;
            Assets.TryGetValue(path, out asset);
            return asset;
        }

        /// <summary>Takes an object out of the scene: it becomes an asset, as a prefab is.</summary>
        public static GameObject MakeAsset(GameObject go)
        {
            RemoveRoot(go);
            go.IsAsset = true;
            return go;
        }

        /// <summary>Asks for a scene; it is built at the end of the frame after the given delay.</summary>
        public static void LoadScene(int index, int delayFrames = 0)
        {
            if (!Scenes.ContainsKey(index))
            {
                throw new ArgumentException("No scene registered under index " + index);
            }
            _pendingScene = index;
            _sceneDelay = delayFrames;
        }

        /// <summary>Destroys every object and forgets scenes and assets.</summary>
        public static void Reset()
        {
            Kept.Clear();
            foreach (var root in Roots.ToList())
            {
                DestroyNow(root);
            }
            PendingDestroy.Clear();
            Scenes.Clear();
            Assets.Clear();
            _pendingScene = -1;
            QuitRequested = false;
            PointerOverUI = false;
            Input.Clear();
            Time.Now = 0;
            LastException = null;
        }

        /// <summary>Every object of the scene, active or not, depth first.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return Roots.ToList().SelectMany(r => r.Descendants(true));
        }

        internal static IEnumerable<T> ActiveComponents<T>()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<T>())
                .Where(c => !(c is Behaviour) || ((Behaviour)(object)c).Enabled);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Now += Time.FrameStep;
            var events = Input.BeginFrame();

            foreach (var mb in Live())
            {
                if (!mb.Started && IsLive(mb))
                {
                    mb.Started = true;
                    Call(mb, "Start");
                }
            }

            RaycastHit hit;
            if (Input.GetMouseButtonDown(0) && Camera.main != null && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                foreach (var mb in hit.collider.gameObject.Components.OfType<MonoBehaviour>().ToList())
                {
                    Call(mb, "OnMouseDown");
                }
            }

            Broadcast("Update");

            events.Add(new Event { type = EventType.Repaint, mousePosition = Input.GuiPosition });
            foreach (var evt in events)
            {
                Event.current = evt;
                Broadcast("OnGUI");
            }
            Event.current = null;

            ApplyDestroy();
            if (_pendingScene >= 0 && _sceneDelay-- <= 0)
            {
                BuildScene();
            }
            Input.EndFrame();
        }

        private static void BuildScene()
        {
            var index = _pendingScene;
            _pendingScene = -1;
            foreach (var root in Roots.Where(r => !Kept.Contains(r)).ToList())
            {
                DestroyNow(root);
            }
            CurrentScene = index;
            _loading = true;
            try
            {
                Scenes[index]();
            }
            finally
            {
                _loading = false;
            }
            foreach (var root in Roots.ToList())
            {
                WakeTree(root);
            }
        }

        /// <summary>Calls the message on every started script that is still live when its turn comes.</summary>
        private static void Broadcast(string message)
        {
            foreach (var mb in Live().Where(m => m.Started))
            {
                if (IsLive(mb))
                {
                    Call(mb, message);
                }
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.Components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool IsLive(MonoBehaviour mb)
        {
            return !mb.Destroyed && mb.Enabled && mb.gameObject.activeInHierarchy && !IsAsset(mb.gameObject);
        }

        /// <summary>Calls a message method by name, private ones too; only the most derived one.</summary>
        internal static void Call(MonoBehaviour target, string message)
        {
            var key = target.GetType().FullName + "." + message;
            MethodInfo method;
            if (!Methods.TryGetValue(key, out method))
            {
                for (var t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                Methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                // The method is invoked with no arguments and its return value is dropped. A Start
                // written as an IEnumerator therefore never runs its body in this stub, unlike
                // Unity, which runs such a Start as a coroutine.
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                // The engine logs a script's exception and goes on with the frame.
                Debug.LogError(e.InnerException);
                LastException = e.InnerException;
            }
        }

        /// <summary>The last exception a script threw, as the engine's console would show it.</summary>
        public static Exception LastException { get; set; }

        internal static void AddRoot(GameObject go)
        {
            if (!Roots.Contains(go))
            {
                Roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go)
        {
            Roots.Remove(go);
        }

        internal static bool IsAsset(GameObject go)
        {
            var root = go.transform;
            while (root.parent != null)
            {
                root = root.parent;
            }
            return root.gameObject.IsAsset;
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.Awoken || _loading || IsAsset(mb.gameObject) || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            mb.Awoken = true;
            Call(mb, "Awake");
            if (mb.Enabled && !mb.Destroyed)
            {
                Call(mb, "OnEnable");
            }
        }

        private static void WakeTree(GameObject go)
        {
            foreach (var mb in go.Descendants(false).SelectMany(d => d.Components.OfType<MonoBehaviour>()).ToList())
            {
                Wake(mb);
            }
        }

        internal static void Added(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null)
            {
                Wake(mb);
            }
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (_loading || IsAsset(go))
            {
                return;
            }
            var active = go.activeInHierarchy;
            // Only the objects whose own chain up to go is active change with it.
            Func<GameObject, bool> follows = d =>
            {
                for (var t = d.transform; t != go.transform; t = t.parent)
                {
                    if (!t.gameObject.ActiveSelf) return false;
                }
                return true;
            };
            foreach (var mb in go.Descendants(true).Where(follows).SelectMany(d => d.Components.OfType<MonoBehaviour>()).ToList())
            {
                if (active && !mb.Awoken)
                {
                    Wake(mb);
                }
                else if (mb.Awoken && mb.Enabled)
                {
                    Call(mb, active ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            var mb = behaviour as MonoBehaviour;
            if (mb != null && mb.Awoken && mb.gameObject.activeInHierarchy)
            {
                Call(mb, mb.Enabled ? "OnEnable" : "OnDisable");
            }
        }

        internal static void KeepOnLoad(Object target)
        {
            var component = target as Component;
            var go = component != null ? component.gameObject : target as GameObject;
            if (go != null)
            {
                Kept.Add(go);
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !PendingDestroy.Contains(obj))
            {
                PendingDestroy.Add(obj);
            }
        }

        private static void ApplyDestroy()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToList();
                PendingDestroy.Clear();
                foreach (var obj in batch)
                {
                    DestroyNow(obj);
                }
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            var go = obj as GameObject;
            if (go == null)
            {
                var component = (Component)obj;
                Retire(component);
                component.gameObject.Components.Remove(component);
                return;
            }
            foreach (var c in go.Descendants(true).SelectMany(d => d.Components).ToList())
            {
                Retire(c);
            }
            if (go.transform.parent != null)
            {
                go.transform.parent.Children.Remove(go.transform);
            }
            RemoveRoot(go);
            Kept.Remove(go);
            foreach (var d in go.Descendants(true).ToList())
            {
                d.Destroyed = true;
            }
        }

        private static void Retire(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null && mb.Awoken && !mb.Destroyed)
            {
                if (mb.Enabled && mb.gameObject.activeInHierarchy)
                {
                    Call(mb, "OnDisable");
                }
                Call(mb, "OnDestroy");
            }
            component.Destroyed = true;
        }

        /// <summary>
        /// A deep copy of the object's tree, named "name(Clone)". Fields of the copies that refer to
        /// objects inside the copied tree refer to their copies; references outside stay. Of the
        /// scripts, the fields that the engine keeps (public or SerializeField) are copied.
        /// </summary>
        internal static T Instantiate<T>(T original) where T : Object
        {
            var component = original as Component;
            var source = component != null ? component.gameObject : original as GameObject;
            if (source == null)
            {
                // This stub clones only GameObjects and components. Unity also instantiates other
                // objects, such as ScriptableObjects and materials.
                throw new ArgumentException("Only GameObjects and components can be instantiated here");
            }
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            AddRoot(clone);
            WakeTree(clone);
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, false);
            go.tag = source.tag;
            go.layer = source.layer;
            go.ActiveSelf = source.ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.Components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.Children)
            {
                go.transform.LinkClone(CloneTree(child.gameObject, map).transform);
            }
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            var engineType = source.GetType().Assembly == typeof(Object).Assembly;
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var kept = engineType || (field.IsPublic && !field.IsInitOnly) || field.IsDefined(typeof(SerializeField), false);
                    if (kept && !field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
            var behaviour = source as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)target).Enabled = behaviour.Enabled;
            }
            var transform = source as Transform;
            if (transform != null)
            {
                ((Transform)target).CopyLocals(transform);
            }
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            if (obj != null)
            {
                Object copy;
                return map.TryGetValue(obj, out copy) ? copy : obj;
            }
            var unityEvent = value as UnityEventBase;
            if (unityEvent != null)
            {
                return unityEvent.CloneWith(map);
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = (Array)array.Clone();
                for (var i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            var list = value as IList;
            if (list != null && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            // Values that are not engine objects, events, arrays or lists of engine objects come
            // back as the same reference. For example, a public List<int> is shared by the
            // original and the clone in this stub, while Unity gives the clone its own serialized
            // copy.
            return value;
        }
    }
}
