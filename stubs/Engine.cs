// Stand-in for the Unity engine's player loop, not the engine: it builds each scene through the host,
// calls Awake, Start and Update, runs coroutines and loads scenes on a simulated clock of 1/60 s a frame,
// and prints, with the game time, what a player would see or hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float frameTime = 1 / 60f;

        public static int frame;
        public static int scene;
        public static bool quit;

        internal static bool anyKeyDown;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> toDestroy = new List<GameObject>();
        internal static int sceneToLoad = -1;

        static readonly List<(MonoBehaviour owner, IEnumerator routine, double resumeAt)> coroutines = new List<(MonoBehaviour, IEnumerator, double)>();
        static Action<int> buildScene;
        static bool keyPressed;

        public static double time => frame / 60.0;

        // Starts the game afresh at scene 0; the host builds each scene's objects when it loads
        public static void Boot(Action<int> sceneBuilder)
        {
            buildScene = sceneBuilder;
            frame = 0;
            quit = false;
            keyPressed = false;
            toDestroy.Clear();
            PlayerPrefs.DeleteAll();
            objects.ForEach(gameObject => gameObject.dontDestroyOnLoad = false);
            Load(0);
        }

        public static void PressKey()
        {
            keyPressed = true;
        }

        public static void Run(double seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            anyKeyDown = keyPressed;
            keyPressed = false;

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                // Start is called here for every new behaviour, even one on an inactive object,
                // whereas Unity waits until the object is active.
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in behaviours.ToArray())
            {
                if (behaviour.gameObject.activeSelf)
                {
                    Call(behaviour, "Update");
                }
            }

            // Coroutines resume even when their owner's object is inactive, whereas Unity stops
            // them when the object is deactivated.
            foreach (var coroutine in coroutines.ToArray())
            {
                if (time >= coroutine.resumeAt - 1e-6)
                {
                    coroutines.Remove(coroutine);
                    Resume(coroutine.owner, coroutine.routine);
                }
            }

            foreach (GameObject gameObject in objects)
            {
                if (gameObject.shown != gameObject.activeSelf)
                {
                    gameObject.shown = gameObject.activeSelf;
                    Print(gameObject.name + (gameObject.shown ? " shown" : " hidden"));
                }
            }

            foreach (GameObject gameObject in toDestroy)
            {
                Print(gameObject.name + " destroyed");
                Remove(gameObject);
            }
            toDestroy.Clear();

            if (sceneToLoad >= 0)
            {
                Load(sceneToLoad);
            }
        }

        internal static void Print(string line)
        {
            Console.WriteLine($"{time,8:F3}  {line}");
        }

        // Runs a coroutine to its next yield, and has it go on when that yield has passed
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                double wait = routine.Current is WaitForSecondsRealtime seconds ? seconds.waitTime : frameTime / 2;
                coroutines.Add((owner, routine, time + wait));
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
        }

        static void Remove(GameObject gameObject)
        {
            objects.Remove(gameObject);
            behaviours.RemoveAll(behaviour => behaviour.gameObject == gameObject);
            coroutines.RemoveAll(coroutine => coroutine.owner.gameObject == gameObject);
        }

        static void Load(int sceneBuildIndex)
        {
            sceneToLoad = -1;
            foreach (GameObject gameObject in objects.ToArray())
            {
                if (!gameObject.dontDestroyOnLoad)
                {
                    Remove(gameObject);
                }
            }

            scene = sceneBuildIndex;
            Print("scene " + scene + " loaded");
            int first = behaviours.Count;
            buildScene(scene);
            objects.ForEach(gameObject => gameObject.shown = gameObject.activeSelf);
            // Awake is called for every component the scene built, inactive objects included, once
            // the whole scene exists. Unity skips inactive objects until they are activated.
            foreach (MonoBehaviour behaviour in behaviours.GetRange(first, behaviours.Count - first))
            {
                Call(behaviour, "Awake");
            }
        }
    }
}
