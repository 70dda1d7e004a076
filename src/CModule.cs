/*
 * Fills a module with pooled objects laid out from an item description. Init first switches off
 * every object and warning from the previous fill, then moves the module to the given position. It
 * takes one pooled object for each item that has not been eaten and places it relative to the
 * module's transform. Hurdle items become birds and, when warnings are requested, each bird also
 * gets a warning object aimed at it. Warnings are kept in their own list so ClearWarningObjs can
 * switch them off without touching the other objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class CModule : MonoBehaviour {

    /// <summary>
    /// Cached in Awake, so Init must not run before Awake.
    /// </summary>
    public Transform _transform { get; private set; }

    // Use this for initialization
    void Awake () {
        _transform = transform;
    }

    /// <summary>
    /// Reused scratch vector. Only x and y are written, so z stays 0 for every placed object.
    /// </summary>
    private Vector3 _position;

    private List<CObject> _objList = new List<CObject>();
    private List<CObject> _warningObj = new List<CObject>();
    private CObject _obj;
    private CObject _warning;

    public void Init(Vector3 position, MOUDLE_ITEM item, bool isWarning)
    {
        // Objects from the previous fill are switched off while their references are still in the
        // lists. Clearing the lists first would leave them active and unreachable.
        for (int i = 0; i < _objList.Count; i++)
        {
            _objList[i].ObjectOff();
        }
        for (int i = 0; i < _warningObj.Count; i++)
        {
            _warningObj[i].ObjectOff();
        }

        _objList.Clear();
        _warningObj.Clear();

        _transform.position = position;

        foreach (ITEM_INFO info in item._info.Values)
        {
            // Eaten items are skipped, so refilling a module does not bring back things the player
            // already collected.
            if (info._isEat)
            {
                continue;
            }

            _position.x = info._x;
            _position.y = info._y;

            switch (info._kind)
            {
                case ITEM_KIND.COIN:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.COIN);
                    break;
                // Hurdles are served from the BIRD pool.
                case ITEM_KIND.HUDLE:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.BIRD);
                    if (isWarning)
                    {
                        _warning = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.WARNING).SetTarget(_obj);
                        // The warning goes into _warningObj, so it is released on the next Init
                        // and by ClearWarningObjs at game over.
                        _warningObj.Add(_warning);
                    }
                    break;
                case ITEM_KIND.CLOUD:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CLOUD1);
                    break;
                case ITEM_KIND.CLOUD2:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.CLOUD2);
                    break;
                case ITEM_KIND.MAGNETIC:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.MAGNETIC);
                    break;
                case ITEM_KIND.SHIELD:
                    _obj = SingletonMonoBehaviour<ObjectPool>.Instance.GetObject(POOL_NAME.SHIELD);
                    break;
            }

            _obj.SetLocalPosition(_position, _transform, info._verticalIndex, info._id);

            // _warning is non-null only when this item was a hurdle and isWarning was set. It is
            // switched on after the bird has been positioned and then nulled, so the next item
            // does not switch it on again.
            if (null != _warning)
            {
                _warning.ObjectOn();
                _warning = null;
            }

            _objList.Add(_obj);
        }
    }

    /// <summary>
    /// Switches off every bird warning of this module.
    /// </summary>
    public void ClearWarningObjs()
    {
        for(int i = 0; i < _warningObj.Count; i++)
        {
            _warningObj[i].ObjectOff();
        }
        _warningObj.Clear();
    }
}
