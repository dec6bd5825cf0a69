// Stand-in for the Unity engine, a host that is not rebuilt here: only the members that src/ and
// example/ call, doing the plain work the scripts rely on. example/Program.cs does the engine's
// part of running the scripts. PlayerPrefs live in memory for one run; there is no sound or browser.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        readonly List<(IEnumerator routine, float at)> routines = new List<(IEnumerator, float)>();

        /// <summary>Runs routine up to its first yield; ResumeCoroutines goes on from there.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>Called by the host once a frame, after Update: resumes each coroutine whose wait
        /// ended before this frame.</summary>
        public void ResumeCoroutines()
        {
            foreach (var r in routines.FindAll(r => r.at < Time.time))
            {
                routines.Remove(r);
                StartCoroutine(r.routine);
            }
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        /// <summary>The scene has no hierarchy, so this is the object's own component.</summary>
        public T GetComponentInChildren<T>() => GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        /// <summary>Turns the forward axis towards target, keeping up above.</summary>
        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static readonly Quaternion identity = new Quaternion { w = 1 };

        /// <summary>Yaw about Y, then pitch about X, so that forward points along f.</summary>
        public static Quaternion LookRotation(Vector3 f)
        {
            float yaw = MathF.Atan2(f.x, f.z) / 2, pitch = -MathF.Atan2(f.y, MathF.Sqrt(f.x * f.x + f.z * f.z)) / 2;
            float cy = MathF.Cos(yaw), sy = MathF.Sin(yaw), cp = MathF.Cos(pitch), sp = MathF.Sin(pitch);
            return new Quaternion { x = cy * sp, y = sy * cp, z = -sy * sp, w = cy * cp };
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class Collider : Component { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public static class Time
    {
        /// <summary>Set by the host each frame: the scaled length of the frame and the scaled time so far.</summary>
        public static float deltaTime, time;
        public static float timeScale = 1;
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> prefs = new Dictionary<string, int>();

        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void Save() { }
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene asked for during this frame; the host loads it once the frame ends.</summary>
        public static string loading;

        public static void LoadScene(string sceneName) => loading = sceneName;
    }
}
