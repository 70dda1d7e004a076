using UnityEngine;

/// <summary>
/// Instance is set in Awake, or found in the scene when asked for before that, and cleared when
/// the object is destroyed.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        if ((object)_instance == this)
        {
            _instance = null;
        }
    }
}
