// Stand-in for the Unity engine: physics, audio, camera, input, time, saved prefs and the application.
// Nothing is drawn or heard: the example prints what these parts hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public enum KeyCode
    {
        C,
        M
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float size => radius * transform.localScale.x;
    }

    //a marker: this object moves, so its colliders meet the others
    public class Rigidbody2D : Component
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        //the nearest collider on the ray, triggers too; one that holds the origin is at 0
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            var hit = new RaycastHit2D();
            float nearest = float.MaxValue, length = direction.magnitude;
            foreach (var c in Engine.Colliders())
            {
                float dx = c.transform.position.x - origin.x, dy = c.transform.position.y - origin.y;
                float along = (dx * direction.x + dy * direction.y) / length, across = dx * dx + dy * dy - along * along;
                float distance = dx * dx + dy * dy <= c.size * c.size ? 0f : along - MathF.Sqrt(c.size * c.size - across);
                if (distance < 0f || across > c.size * c.size || distance >= nearest) continue;
                nearest = distance;
                hit.collider = c;
            }
            return hit;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class RectTransform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
    }

    public class AudioClip : Object
    {
        public float length;
    }

    //plays nothing: a clip is playing for its length of game time
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public float volume = 1f;
        float end;
        public bool isPlaying => clip != null && Time.time < end;
        public void Play() => end = Time.time + clip.length;
    }

    //orthographic, on a screen of 800 x 600 pixels
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float pixels = 300f / orthographicSize;
            return transform.position + new Vector3((position.x - 400f) / pixels, (position.y - 300f) / pixels, position.z);
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0f;
        public static bool GetButtonDown(string buttonName) => Engine.pressed.Contains(buttonName);
        public static bool GetKeyDown(KeyCode key) => Engine.pressed.Contains(key.ToString());
    }

    //50 frames a second
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    //kept in a small text file in the working folder
    public static class PlayerPrefs
    {
        const string file = "playerprefs.txt";
        static Dictionary<string, int> ints;

        static Dictionary<string, int> Ints => ints ??= File.Exists(file)
            ? File.ReadAllLines(file).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            File.WriteAllLines(file, Ints.Select(pair => pair.Key + "=" + pair.Value));
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
        public static void Quit() => Engine.quit = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform = new RectTransform();
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
    }
}

namespace UnityEngine.SceneManagement
{
    //the named scene is built at the start of the next frame
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
    }
}
