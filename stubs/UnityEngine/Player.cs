// Stand-in for Unity's player loop, driven by the host: frames (Player, not a Unity type), Time,
// coroutines and their yield instructions, and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Player
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static List<(double due, Action action)> timers = new List<(double, Action)>();
        static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static int? sceneToLoad;
        internal static double now;
        internal static int frame;

        // One frame: time, due After actions, Start/Update, coroutines, end-of-frame destroys and scene load.
        public static void Step(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            now += deltaTime;
            foreach (var t in timers.Where(t => t.due <= now).OrderBy(t => t.due).ToList())
            {
                timers.Remove(t);
                try { t.action(); } catch (Exception e) { Debug.LogException(e); }
            }
            List<MonoBehaviour> live = Behaviours().ToList();
            foreach (MonoBehaviour b in live)
                if (Runs(b) && !b.started) { b.started = true; b.Send("Start"); }
            foreach (MonoBehaviour b in live)
                if (Runs(b) && b.started) b.Send("Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                if (!c.done && c.Ready()) c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (var d in destroys.Where(d => d.due <= now).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                foreach (GameObject go in objects.ToList())
                    if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                SceneManager.active = new Scene { buildIndex = index };
                scenes[index]();
                SceneManager.RaiseLoaded();
            }
        }

        public static void RegisterScene(int buildIndex, Action build) { scenes[buildIndex] = build; }
        public static void After(float seconds, Action a) { timers.Add((now + seconds, a)); }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours().ToList()) if (b.awoken) b.Send("OnApplicationQuit");
        }

        public static void Focus(bool focus)
        {
            foreach (MonoBehaviour b in Behaviours().ToList()) if (Runs(b)) b.Send("OnApplicationFocus", focus);
        }

        // Destroys every object, forgets scenes, timers, scene handlers and recorded URLs/quit; time back to 0.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            timers.Clear();
            scenes.Clear();
            sceneToLoad = null;
            now = 0;
            frame = 0;
            Time.deltaTime = 0;
            SceneManager.active = new Scene();
            SceneManager.ClearHandlers();
            PlayerPrefs.cache = null;
            Application.openedURLs.Clear();
            Application.quitRequested = false;
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.ToList().SelectMany(go => go.components.ToList()).OfType<MonoBehaviour>();
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void QueueDestroy(Object obj, float t) { destroys.Add((obj, now + t)); }

        internal static bool LoadScene(int index)
        {
            if (!scenes.ContainsKey(index)) return false;
            sceneToLoad = index;
            return true;
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                go.transform.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b)
                {
                    b.StopAllCoroutines();
                    if (b.awoken) b.Send("OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get { return (float)Player.now; } }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs to its end before the
    // one that yielded it resumes) and what the top one waits on.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal bool done;
        Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitOn;
        int waitFrame;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready()
        {
            if (Player.frame <= waitFrame) return false;
            switch (waitOn)
            {
                case WaitForSeconds _: return Player.now >= until;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        internal void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                waitOn = top.Current;
                if (waitOn is IEnumerator nested && !(waitOn is CustomYieldInstruction))
                {
                    stack.Push(nested);
                    continue;
                }
                waitFrame = Player.frame;
                if (waitOn is WaitForSeconds w) until = Player.now + w.seconds;
                return;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        // Loads at the end of the current frame (the next Player.Step when called between frames).
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Player.LoadScene(sceneBuildIndex))
                Debug.LogError("Scene with build index: " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings.\nTo add a scene to the build settings use the menu File->Build Settings...");
        }

        internal static void RaiseLoaded() { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}
