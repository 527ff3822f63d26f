// Stand-in for the Unity engine (Unity can't be had here): the host's part. It registers and
// loads scenes, sets serialized fields, runs the frame loop on a simulated clock, sends the
// messages (Awake, Start, Update, LateUpdate, OnDestroy, OnApplicationQuit) by name, clicks
// buttons as a player does and quits.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int suspendAwake;
        internal static double clock;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;

        /// <summary>Debug.Log and Debug.LogError print only while this is set.</summary>
        public static bool LogEnabled = true;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// Ends the current scene (objects kept with DontDestroyOnLoad stay), builds the named
        /// one and wakes its objects once their fields are set.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!Known(name)) return;
            foreach (var go in objects.ToArray())
                if (go && !go.persistent && go.transform.parent == null) Object.Destroy(go);
            suspendAwake++;
            try
            {
                scenes[name]();
            }
            finally
            {
                suspendAwake--;
            }
            AwakePending();
        }

        internal static void RequestScene(string name)
        {
            if (Known(name)) pendingScene = name;
        }

        static bool Known(string name)
        {
            if (scenes.ContainsKey(name)) return true;
            Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        /// <summary>A prefab is an asset: it stays out of the scene and is only cloned.</summary>
        public static GameObject AsPrefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
                objects.Remove(t.gameObject);
            return go;
        }

        /// <summary>Sets a field as the engine's serializer does, whatever its visibility.</summary>
        public static void SetField(object target, string field, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, Members);
                if (f == null) continue;
                f.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / Time.deltaTime);
            for (int i = 0; i < frames; i++)
                Frame();
        }

        public static void Frame()
        {
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            Time.frameCount++;
            clock = Time.frameCount * (double)Time.deltaTime;
            foreach (var b in Live())
            {
                if (b.started || !b.awoken) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Live())
                if (b.started) Send(b, "Update");
            var running = new List<Coroutine>();
            foreach (var b in Live())
                running.AddRange(b.coroutines);
            foreach (var co in running)
                if (co.Ready) co.Step();
            foreach (var b in Live())
                if (b.started) Send(b, "LateUpdate");
        }

        /// <summary>
        /// Clicks as a player does: nothing happens while the button is not interactable or not
        /// active, or while the EventSystem's object is inactive.
        /// </summary>
        public static bool Click(Button button)
        {
            var events = EventSystem.current;
            if (!button || !button.interactable || !button.gameObject.activeInHierarchy || !events || !events.gameObject.activeInHierarchy)
                return false;
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        public static void Quit()
        {
            foreach (var b in Live())
                Send(b, "OnApplicationQuit");
            foreach (var go in objects.ToArray())
                if (go && go.transform.parent == null) Object.Destroy(go);
            PlayerPrefs.Save();
        }

        static List<MonoBehaviour> Live()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in objects.ToArray())
                if (go && go.activeInHierarchy)
                    foreach (var c in go.components)
                        if (c is MonoBehaviour b) list.Add(b);
            return list;
        }

        internal static void AwakePending()
        {
            if (suspendAwake > 0) return;
            foreach (var go in objects.ToArray())
            {
                if (!go || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!c || c.awoken) continue;
                    c.awoken = true;
                    Send(c, "Awake");
                }
            }
        }

        /// <summary>
        /// Calls the message on the class or a base class, at any visibility; an exception is
        /// logged and the loop goes on.
        /// </summary>
        internal static void Send(Component c, string message)
        {
            if (!messages.TryGetValue((c.GetType(), message), out var m))
            {
                for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, Members, null, Type.EmptyTypes, null);
                messages[(c.GetType(), message)] = m;
            }
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
