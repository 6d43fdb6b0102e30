// Stand-in for the Unity engine's UnityEngine namespace, not the engine: only the members that the
// scripts of src/ call and that the start's scenes set, written from those callers. Sounds are silent
// and sprites blank; what a player would see or hear is printed by Engine, with the game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(Object obj)
        {
            // Only a GameObject can be passed: a component fails the cast and throws, whereas
            // Unity's Destroy removes just that component.
            Engine.toDestroy.Add((GameObject)obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).dontDestroyOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        internal bool dontDestroyOnLoad;
        readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        // Whether the player saw it at the end of the last frame
        internal bool shown = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.Find(component => component is T) as T;
        }

        /// <summary>
        /// Nothing is called here, unlike Unity, which calls Awake from AddComponent on an active
        /// object. Engine calls Awake only for components added while a scene is built.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                // As Unity's serializer does, a list that the scene leaves empty is an empty list
                foreach (var field in typeof(T).GetFields())
                {
                    if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) && field.GetValue(component) == null)
                    {
                        field.SetValue(component, Activator.CreateInstance(field.FieldType));
                    }
                }
                Engine.behaviours.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color red => new Color(1, 0, 0, 1);
        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        Sprite m_Sprite;
        public bool enabled = true;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (value != m_Sprite)
                {
                    Engine.Print(gameObject.name + " sprite " + value.name);
                }
                m_Sprite = value;
            }
        }
    }

    public class Camera : Component
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        double playingUntil;

        public bool isPlaying => Engine.time < playingUntil;

        public void Play()
        {
            playingUntil = Engine.time + clip.length;
            Engine.Print(gameObject.name + " plays");
        }

        public void Stop()
        {
            playingUntil = 0;
            Engine.Print(gameObject.name + " stops");
        }
    }

    public class Animator : Component
    {
        public float speed = 1;

        public void SetTrigger(string name)
        {
            Engine.Print(gameObject.name + ": " + name);
        }
    }

    public class WaitForSecondsRealtime
    {
        public float waitTime;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 1/60 s, matching Engine's frame, whereas Unity gives the real length of the last
        /// frame.
        /// </summary>
        public static float deltaTime => Engine.frameTime;
    }

    public static class AudioSettings
    {
        /// <summary>
        /// Follows the frame count rather than an audio clock as in Unity, so it always equals
        /// Engine.time.
        /// </summary>
        public static double dspTime => Engine.time;
    }

    public static class Input
    {
        public static bool anyKeyDown => Engine.anyKeyDown;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key)
        {
            return prefs.TryGetValue(key, out object value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            prefs[key] = value;
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 point;
                do
                {
                    point = new Vector3(Value(), Value(), Value());
                }
                while (point.x * point.x + point.y * point.y + point.z * point.z > 1);
                return point;
            }
        }

        static float Value()
        {
            return (float)random.NextDouble() * 2 - 1;
        }
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
        public static float Pow(float f, float p) => (float)Math.Pow(f, p);
        public static float Log10(float f) => (float)Math.Log10(f);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Print("log: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Only prints and sets Engine.quit, which Engine.Run and the example's input loop check,
        /// whereas Unity's Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("quit");
            Engine.quit = true;
        }
    }
}
