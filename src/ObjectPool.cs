/*
 * Keeps one list of objects for each POOL_NAME and reuses them. GetObject returns the first object
 * that is inactive and not held as eaten; when there is none, Make builds one under the pool and
 * adds it to the list. Either way the object comes back inactive, and the caller switches it on.
 * Make chooses the tag, collider and components from the name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hands out an inactive object of a kind that no module still holds, building one when none is
/// free. Module objects get the tag that CPlayer.OnTriggerEnter2D switches on and a trigger
/// circle; warnings go under the UI's warning panel.
/// </summary>
public class ObjectPool : SingletonMonoBehaviour<ObjectPool>
{
    private Dictionary<POOL_NAME, List<CObject>> _pool = new Dictionary<POOL_NAME, List<CObject>>();

    public CObject GetObject(POOL_NAME name)
    {
        List<CObject> list;
        // A kind's list is made on its first request.
        if (!_pool.TryGetValue(name, out list))
        {
            list = new List<CObject>();
            _pool.Add(name, list);
        }

        foreach (CObject obj in list)
        {
            // An eaten object is inactive but still held by its module, so it is passed over until
            // ObjectOff clears _isEat.
            if (!obj.gameObject.activeSelf && !obj._isEat)
            {
                return obj;
            }
        }

        CObject newObj = Make(name);
        // A new object is switched off so the caller gets it in the same state as a reused one.
        newObj.gameObject.SetActive(false);
        list.Add(newObj);
        return newObj;
    }

    private CObject Make(POOL_NAME name)
    {
        GameObject go = new GameObject(name.ToString());
        go.transform.parent = transform;

        switch (name)
        {
            case POOL_NAME.COIN:
                return Collider(go, "COIN").AddComponent<CCoin>();
            case POOL_NAME.BIRD:
                return Collider(go, "HURDLE").AddComponent<CBird>();
            case POOL_NAME.CLOUD1:
            case POOL_NAME.CLOUD2:
                return Collider(go, "CLOUD").AddComponent<CObject>();
            case POOL_NAME.MAGNETIC:
            case POOL_NAME.SHIELD:
                CItem item = Collider(go, "ITEM").AddComponent<CItem>();
                item._poolName = name;
                return item;
            case POOL_NAME.WARNING:
                // Warnings leave the pool's transform for the UI's warning panel.
                go.transform.parent = SingletonMonoBehaviour<IngameUIController>.Instance._warningPanel;
                return go.AddComponent<CObject>();
            case POOL_NAME.HIT:
                // HIT gets Feather and Dust children, the names that CObject.SetPosition(pos,
                // isFeather) looks up.
                Effect("Feather").transform.parent = go.transform;
                Effect("Dust").transform.parent = go.transform;
                return go.AddComponent<CObject>();
            // Only COINPARTICLE reaches here; its particle system sits on the object itself, where
            // SetPosition(pos) plays it.
            default:
                go.AddComponent<ParticleSystem>();
                return go.AddComponent<CObject>();
        }
    }

    /// <summary>
    /// Tags the object and adds a circle collider, then returns the same object so a component can
    /// be added straight away.
    /// </summary>
    private GameObject Collider(GameObject go, string tag)
    {
        go.tag = tag;
        go.AddComponent<CircleCollider2D>();
        return go;
    }

    private GameObject Effect(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }
}
