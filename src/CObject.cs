using UnityEngine;
using System.Collections;

/// <summary>
/// A pooled object: ObjectOff puts it back in the ObjectPool. Module objects know their
/// band and id so Eat can mark their ITEM_INFO; a warning follows its target's x; an effect plays
/// and switches itself off after a second.
/// </summary>
public class CObject : MonoBehaviour {

    private const string FEATHER = "Feather";
    private const string DUST = "Dust";

    public Transform _transform { get; private set; }

    private int _verticalIndex;
    private int _id;

    private CObject _target;
    private Vector3 _pos;

    void Awake()
    {
        _transform = transform;
    }

    public void ObjectOn()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Eaten and switched off, but still held by its module until the module lets it go.
    /// </summary>
    public bool _isEat { get; private set; }

    public void ObjectOff()
    {
        _isEat = false;
        gameObject.SetActive(false);
    }

    public virtual void SetLocalPosition(Vector3 pos, Transform parent, int verticalIndex, int id)
    {
        _transform.parent = parent;
        _transform.localPosition = pos;
        _verticalIndex = verticalIndex;
        _id = id;
        ObjectOn();
    }

    public void SetPosition(Vector3 pos)
    {
        Play(pos, _transform);
    }

    /// <summary>
    /// Feathers for a bird hit, dust otherwise.
    /// </summary>
    public void SetPosition(Vector3 pos, bool isFeather)
    {
        Play(pos, _transform.FindChild(isFeather ? FEATHER : DUST));
    }

    private void Play(Vector3 pos, Transform effect)
    {
        _transform.position = pos;
        ObjectOn();
        effect.GetComponent<ParticleSystem>().Play();
        StartCoroutine(OffProc());
    }

    private IEnumerator OffProc()
    {
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.deltaTime;
            yield return null;
        }
        ObjectOff();
    }

    public CObject SetTarget(CObject target)
    {
        _target = target;
        return this;
    }

    /// <summary>
    /// A warning stays at the top of the UI and takes the x its target has on screen.
    /// </summary>
    void LateUpdate()
    {
        if (null == _target)
        {
            return;
        }
        _pos = Camera.main.WorldToViewportPoint(_target._transform.position);
        _pos = SingletonMonoBehaviour<IngameUIController>.Instance._uiCamera.ViewportToWorldPoint(_pos);
        _pos.y = _transform.position.y;
        _transform.position = _pos;
    }

    /// <summary>
    /// Marks the layout's item as eaten, so the band is placed without it again. The object goes
    /// back to the pool only when its module lets it go, so no other module takes it meanwhile.
    /// </summary>
    public CObject Eat()
    {
        SingletonMonoBehaviour<ModuleManager>.Instance.Eat(_verticalIndex, _id);
        _isEat = true;
        gameObject.SetActive(false);
        return this;
    }
}
