// Stand-in for the Unity engine: plain replacements for the engine's values, assets, clocks, input,
// cursor, randomness and log that the game's scripts call. Input, the log, the opened links and
// quitting are set or read by the host in example/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public int timeSamples;
        /// <summary>The clips played so far, for the host.</summary>
        public List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last played.</summary>
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                // Takes the first active object tagged MainCamera and gives null if it has no
                // Camera, where Unity looks only among enabled cameras with that tag.
                return tagged.Length > 0 ? tagged[0].GetComponent<Camera>() : null;
            }
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState = CursorLockMode.None;
    }

    public static class Time
    {
        /// <summary>Scaled seconds since the run began.</summary>
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    /// <summary>
    /// What the host pressed, for one frame.
    /// </summary>
    public static class Input
    {
        static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouse;

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 can be clicked in this stub; Unity also reports buttons 1 and 2.
            return mouse && button == 0;
        }

        public static void Press(KeyCode key)
        {
            keys.Add(key);
        }

        public static void Click()
        {
            mouse = true;
        }

        internal static void Clear()
        {
            keys.Clear();
            mouse = false;
        }
    }

    public static class Application
    {
        public static List<string> openedURLs = new List<string>();
        public static bool quit;

        public static void Quit()
        {
            quit = true;
        }

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
        }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        /// <summary>An int from min up to, but not including, max.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? rng.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned here, unlike Unity, whose float
            // Range includes max.
            return min + (float)rng.NextDouble() * (max - min);
        }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for the host.</summary>
        public static List<string> log = new List<string>();

        public static void Log(object message)
        {
            // A null message throws here, while Unity logs it as Null.
            log.Add(message.ToString());
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
