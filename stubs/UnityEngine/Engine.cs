// A plain stand-in for the Unity engine (not Unity): the frame loop, scene loading and taps that
// the Unity player would drive, and the static services (time, random, prefs, application).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        /// <summary>Builds the scene at a build index: the stand-in for the scene files that Unity loads.</summary>
        public static Action<int> SceneBuilder;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static double now;

        internal class Timer
        {
            public MonoBehaviour owner;
            public double due;
            public float repeat;
            public string method;
            public IEnumerator routine;
        }

        /// <summary>One frame: Start for new scripts, Update for all, then due invokes and coroutines.</summary>
        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            foreach (var script in Scripts().Where(s => !s.started))
            {
                if (script.isActiveAndEnabled && !script.destroyed)
                {
                    script.started = true;
                    script.Call("Start");
                }
            }
            foreach (var script in Scripts().Where(s => s.started))
            {
                if (script.isActiveAndEnabled && !script.destroyed)
                {
                    script.Call("Update");
                }
            }
            foreach (var timer in timers.ToList())
            {
                if (!timers.Contains(timer) || timer.due > now)
                {
                    continue;
                }
                if (timer.owner.destroyed)
                {
                    timers.Remove(timer);
                }
                else if (timer.routine != null)
                {
                    Step(timer);
                }
                else
                {
                    if (timer.repeat < 0)
                    {
                        timers.Remove(timer);
                    }
                    else
                    {
                        timer.due += timer.repeat;
                    }
                    timer.owner.Call(timer.method);
                }
            }
        }

        static List<MonoBehaviour> Scripts()
        {
            return objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Runs a coroutine to its next yield, or drops it when its object is inactive.</summary>
        internal static void Step(Timer timer)
        {
            timers.Remove(timer);
            if (timer.owner.gameObject.activeInHierarchy && timer.routine.MoveNext())
            {
                timer.due = now + ((timer.routine.Current as WaitForSeconds)?.seconds ?? 0);
                timers.Add(timer);
            }
        }

        /// <summary>Runs frames for that long.</summary>
        public static void Wait(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
            {
                Frame();
            }
        }

        /// <summary>Invokes the onClick of the active button on the named object; false when there is none.</summary>
        public static bool Tap(string name)
        {
            var button = GameObject.Find(name)?.GetComponent<Button>();
            if (button == null || !button.enabled)
            {
                return false;
            }
            button.onClick.Invoke();
            return true;
        }

        internal static void Load(int index)
        {
            foreach (var obj in objects.Where(o => o.transform.parent == null).ToList())
            {
                Object.Destroy(obj);
            }
            timers.Clear();
            SceneBuilder(index);
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        /// <summary>Seeds the generator, for repeatable runs.</summary>
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        /// <summary>From min to max, max excluded.</summary>
        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>Kept in PlayerPrefs.txt in the working directory: loaded at first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, int> prefs;

        private static Dictionary<string, int> Prefs
        {
            get
            {
                return prefs ??= File.Exists(FileName)
                    ? File.ReadAllLines(FileName).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            }
        }

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return Prefs.TryGetValue(key, out var value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(FileName, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
        }
    }

    public enum SystemLanguage { English, Turkish }

    public static class Application
    {
        /// <summary>Turkish when LANG starts with tr, else English.</summary>
        public static SystemLanguage systemLanguage
        {
            get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("tr", StringComparison.Ordinal) ? SystemLanguage.Turkish : SystemLanguage.English; }
        }

        /// <summary>Removes the current scene's objects and builds the scene at that index.</summary>
        public static void LoadLevel(int index)
        {
            Engine.Load(index);
        }
    }
}
