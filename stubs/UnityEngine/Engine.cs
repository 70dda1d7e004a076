// Stand-in for the engine's player loop, Time, Input and 2D trigger physics: not engine API but the
// host's part, so a program or a test can load a scene and run it frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static int _frame;
        private static HashSet<(Collider2D, Collider2D)> _touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>One frame: Start for new scripts, Update, coroutines, LateUpdate, then triggers.</summary>
        public static void Step(float deltaTime)
        {
            _frame++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = Time.smoothDeltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.enabled).ToArray();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b._started))
            {
                behaviour._started = true;
                behaviour.Call("Start", null);
            }
            Run(behaviours, "Update");
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.ResumeCoroutines();
            }
            Run(behaviours, "LateUpdate");
            Triggers();
            Input._mouseButton = -1;
            Input._key = KeyCode.None;
        }

        private static void Run(MonoBehaviour[] behaviours, string methodName)
        {
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.isActiveAndEnabled))
            {
                behaviour.Call(methodName, null);
            }
        }

        /// <summary>A rigidbody's circle that starts to overlap another active circle sends
        /// OnTriggerEnter2D to the rigidbody's object.</summary>
        private static void Triggers()
        {
            CircleCollider2D[] colliders = Object.FindObjectsOfType<CircleCollider2D>().Where(c => c.enabled).ToArray();
            HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                CircleCollider2D own = body.GetComponent<CircleCollider2D>();
                foreach (CircleCollider2D other in colliders.Where(c => c != own))
                {
                    Vector3 d = other.transform.position - own.transform.position;
                    if (d.x * d.x + d.y * d.y < (own.radius + other.radius) * (own.radius + other.radius))
                    {
                        touching.Add((own, other));
                        if (!_touching.Contains((own, other)))
                        {
                            body.gameObject.SendMessage("OnTriggerEnter2D", other);
                        }
                    }
                }
            }
            _touching = touching;
        }

        /// <summary>Unloads every object and resets time and input, so a test starts from nothing.</summary>
        public static void Clear()
        {
            foreach (GameObject go in _objects.Where(o => null == o.transform.parent).ToArray())
            {
                Object.Destroy(go);
            }
            _touching.Clear();
            Time.timeScale = 1f;
            Time.time = 0f;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None = 0, Escape = 27 }

    /// <summary>What the player pressed this frame. Touch and PressKey are the host's setters: they
    /// hold for the next frame.</summary>
    public static class Input
    {
        internal static int _mouseButton = -1;
        internal static KeyCode _key = KeyCode.None;

        public static bool GetMouseButtonDown(int button) { return button == _mouseButton; }
        public static bool GetKeyDown(KeyCode key) { return key == _key; }

        public static void Touch() { _mouseButton = 0; }
        public static void PressKey(KeyCode key) { _key = key; }
    }
}
