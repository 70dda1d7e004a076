// Stand-in for the engine's built-in components (Camera, Rigidbody2D, colliders, TrailRenderer,
// AudioSource, Animation, ParticleSystem) and for Application and PlayerPrefs. Nothing is drawn or
// heard: each keeps the state the game reads back.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera with a 10:16 portrait screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 0.625f;

        /// <summary>The first active camera tagged "MainCamera".</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => "MainCamera" == c.tag); } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x / (2f * orthographicSize * aspect) + 0.5f, d.y / (2f * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
        }
    }

    /// <summary>Moves its transform at once; Engine.Step sends the trigger messages.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class TrailRenderer : Component
    {
        public void Clear()
        {
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }

        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    /// <summary>Every clip plays for one second of game time.</summary>
    public class Animation : Behaviour
    {
        private float _end = float.MinValue;

        public bool isPlaying { get { return Time.time < _end; } }

        public void Play() { _end = Time.time + 1f; }
        public void Stop() { _end = float.MinValue; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public static class Application
    {
        /// <summary>No browser here: the address is written to the console.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }

    /// <summary>Settings kept in "PlayerPrefs.txt" in the working folder, one "key\tvalue" a line.</summary>
    public static class PlayerPrefs
    {
        private const string _path = "PlayerPrefs.txt";
        private static Dictionary<string, string> _values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (null == _values)
                {
                    _values = File.Exists(_path) ? File.ReadAllLines(_path).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return _values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? int.Parse(Values[key]) : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? Values[key] : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            File.WriteAllLines(_path, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(_path);
        }
    }
}
