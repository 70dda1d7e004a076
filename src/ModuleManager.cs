using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fills the 40-unit bands of height with three CModule objects taken in turn. Each band's layout
/// is made once per run and kept, so eaten items stay gone when the band is placed again.
/// </summary>
public class ModuleManager : SingletonMonoBehaviour<ModuleManager>
{
    private const float _moduleHeight = 40f;
    private const int _moduleCount = 3;

    private CModule[] _modules = new CModule[_moduleCount];
    private int _moduleIndex;

    private Dictionary<int, MOUDLE_ITEM> _moduleItems = new Dictionary<int, MOUDLE_ITEM>();

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < _moduleCount; i++)
        {
            GameObject go = new GameObject("Module");
            go.transform.parent = transform;
            _modules[i] = go.AddComponent<CModule>();
        }
    }

    /// <summary>
    /// UP places the band above the ball's, with warnings for its birds; DOWN the band below it.
    /// </summary>
    public void CheckModule(DIRECTION dir)
    {
        int index = Mathf.FloorToInt(SingletonMonoBehaviour<StageManager>.Instance._player._transform.position.y / _moduleHeight);
        index += (DIRECTION.UP == dir) ? 1 : -1;
        if (index < 0)
        {
            return;
        }

        MOUDLE_ITEM item;
        if (!_moduleItems.TryGetValue(index, out item))
        {
            item = MakeModuleItem(index);
            _moduleItems.Add(index, item);
        }

        _modules[_moduleIndex].Init(new Vector3(0f, index * _moduleHeight, 0f), item, DIRECTION.UP == dir);
        _moduleIndex = (_moduleIndex + 1) % _moduleCount;
    }

    /// <summary>
    /// A column of coins, a bird, a cloud and now and then a magnet or a shield, at random x
    /// within the camera's width.
    /// </summary>
    private MOUDLE_ITEM MakeModuleItem(int index)
    {
        MOUDLE_ITEM item = new MOUDLE_ITEM();
        int width = SingletonMonoBehaviour<StageManager>.Instance._cameraMove.GetWidthRandom();

        int coinX = Random.Range(-width, width + 1);
        float coinY = Random.Range(0f, 30f);
        for (int i = 0; i < 5; i++)
        {
            AddItem(item, index, ITEM_KIND.COIN, coinX, coinY + i * 2f);
        }
        AddItem(item, index, ITEM_KIND.HUDLE, width);
        AddItem(item, index, (Random.Range(0, 2) == 0) ? ITEM_KIND.CLOUD : ITEM_KIND.CLOUD2, width);

        switch (Random.Range(0, 8))
        {
            case 0:
                AddItem(item, index, ITEM_KIND.MAGNETIC, width);
                break;
            case 1:
                AddItem(item, index, ITEM_KIND.SHIELD, width);
                break;
        }
        return item;
    }

    /// <summary>
    /// Anywhere in the band, at a random x within ±width.
    /// </summary>
    private void AddItem(MOUDLE_ITEM item, int index, ITEM_KIND kind, int width)
    {
        float x = Random.Range(-width, width + 1);
        AddItem(item, index, kind, x, Random.Range(0f, _moduleHeight));
    }

    private void AddItem(MOUDLE_ITEM item, int index, ITEM_KIND kind, float x, float y)
    {
        ITEM_INFO info = new ITEM_INFO();
        info._kind = kind;
        info._x = x;
        info._y = y;
        info._verticalIndex = index;
        info._id = item._info.Count;
        item._info.Add(info._id, info);
    }

    public void Eat(int verticalIndex, int id)
    {
        _moduleItems[verticalIndex]._info[id]._isEat = true;
    }

    public void ClearWarningObjs()
    {
        for (int i = 0; i < _moduleCount; i++)
        {
            _modules[i].ClearWarningObjs();
        }
    }

    /// <summary>
    /// For a new run: the modules give their objects back to the pool and the layouts are dropped.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < _moduleCount; i++)
        {
            _modules[i].Init(_modules[i]._transform.position, new MOUDLE_ITEM(), false);
        }
        _moduleItems.Clear();
    }
}
