// Stand-in for the UnityEngine object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): no engine is served, so this plain replacement keeps only the members
// the game calls. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>Removes a game object and its children from the scene, calling OnDestroy.</summary>
        public static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            foreach (Transform child in go.transform._children.ToArray())
            {
                Destroy(child.gameObject);
            }
            go.transform.parent = null;
            Engine._objects.Remove(go);
            foreach (MonoBehaviour behaviour in go._components.OfType<MonoBehaviour>())
            {
                behaviour.Call("OnDestroy", null);
            }
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        /// <summary>Components of active objects only, as the engine finds them.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine._objects.Where(o => o.activeInHierarchy).SelectMany(o => o._components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();

        public string tag { get; set; } = "Untagged";
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine._objects.Add(this);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /// <summary>Adds the component and calls its Awake at once.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            _components.Add(component);
            (component as MonoBehaviour)?.Call("Awake", null);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        /// <summary>An active object by name, or by a path of names such as "Uieffect/tutorial".</summary>
        public static GameObject Find(string path)
        {
            string[] names = path.Split('/');
            return Engine._objects.FirstOrDefault(o => o.activeInHierarchy && o.IsAt(names, names.Length - 1));
        }

        private bool IsAt(string[] names, int index)
        {
            if (name != names[index])
            {
                return false;
            }
            return 0 == index || (null != transform.parent && transform.parent.gameObject.IsAt(names, index - 1));
        }

        /// <summary>Calls the named method, private ones included, on every script of an active object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in _components.OfType<MonoBehaviour>().ToArray())
            {
                behaviour.Call(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>A coroutine and the frame it was started in: it resumes from the next frame on.</summary>
    public class Coroutine
    {
        internal IEnumerator _routine;
        internal int _frame;
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        /// <summary>Runs the routine to its first yield now; the engine resumes it once a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { _routine = routine, _frame = Engine._frame };
            if (routine.MoveNext())
            {
                _coroutines.Add(coroutine);
            }
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)Call(methodName, null));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            _coroutines.RemoveAll(c => c._routine == routine);
        }

        internal void ResumeCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine._frame < Engine._frame && _coroutines.Contains(coroutine) && !coroutine._routine.MoveNext())
                {
                    _coroutines.Remove(coroutine);
                }
            }
        }

        /// <summary>Calls a method of this script or its base classes by name, as the engine does.</summary>
        internal object Call(string methodName, object value)
        {
            MethodInfo method = FindMethod(GetType(), methodName);
            if (null == method)
            {
                return null;
            }
            return method.Invoke(this, 0 == method.GetParameters().Length ? null : new[] { value });
        }

        private static MethodInfo FindMethod(Type type, string methodName)
        {
            if (!_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (Type t = type; null == method && typeof(MonoBehaviour) != t; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                _methods[(type, methodName)] = method;
            }
            return method;
        }
    }

    /// <summary>Position, scale and rotation under a parent. World position is the parent's plus the
    /// local one scaled by the parent's scale: parent rotation is not applied.</summary>
    public class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Vector3 position
        {
            get { return null == _parent ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition); }
            set
            {
                if (null == _parent)
                {
                    localPosition = value;
                    return;
                }
                Vector3 local = value - _parent.position, scale = _parent.lossyScale;
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Vector3 lossyScale
        {
            get { return null == _parent ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        /// <summary>Keeps the world position, as the engine does.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 world = position;
                _parent?._children.Remove(this);
                _parent = value;
                _parent?._children.Add(this);
                position = world;
            }
        }

        /// <summary>A child by name or path, inactive children included; null when there is none.</summary>
        public Transform FindChild(string path)
        {
            Transform found = this;
            foreach (string childName in path.Split('/'))
            {
                found = found?._children.FirstOrDefault(c => c.gameObject.name == childName);
            }
            return found;
        }

        public void Translate(Vector3 translation)
        {
            position += translation;
        }

        public void Rotate(Vector3 eulerAngles)
        {
            localRotation = new Quaternion { eulerAngles = localRotation.eulerAngles + eulerAngles };
        }
    }
}
