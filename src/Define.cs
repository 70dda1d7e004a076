using System.Collections.Generic;

/// <summary>
/// PLAY and LOBBY keep the values 0 and 1, because ReTry parses the buttons' "0" and "1".
/// </summary>
public enum GAME_STATUS
{
    PLAY = 0,
    LOBBY = 1,
    PREPLAY,
    SHOP,
    CHARACTER,
    PAUSE,
    CONTINUE,
    RESULT,
}

public enum DIRECTION
{
    PREPARE,
    UP,
    DOWN,
    STOP,
}

public enum LEFTRIGHT
{
    NONE,
    LEFT,
    RIGHT,
}

public enum POOL_NAME
{
    COIN,
    BIRD,
    WARNING,
    CLOUD1,
    CLOUD2,
    MAGNETIC,
    SHIELD,
    HIT,
    COINPARTICLE,
}

public enum ITEM_KIND
{
    COIN,
    HUDLE,
    CLOUD,
    CLOUD2,
    MAGNETIC,
    SHIELD,
}

public enum EFFECT_KIND
{
    MAG_TIME,
    MAG_RANGE,
    SHIELD,
    COIN,
    TRAMPOLINE_SIZE,
}

public enum AUDIOMIXERGROUP
{
    EFFECT_MASTER,
}

public enum AUDIOCLIP
{
    SPRING,
    DEATH,
}

/// <summary>
/// One object of a module's layout, in the module's local space. _isEat is set once it is taken.
/// </summary>
public class ITEM_INFO
{
    public ITEM_KIND _kind;
    public float _x;
    public float _y;
    public int _verticalIndex;
    public int _id;
    public bool _isEat;
}

/// <summary>
/// The layout of one 40-unit band of height, items by _id.
/// </summary>
public class MOUDLE_ITEM
{
    public Dictionary<int, ITEM_INFO> _info = new Dictionary<int, ITEM_INFO>();
}

/// <summary>
/// A character's one effect; the default is the plain ball.
/// </summary>
public class PLAYER_PROPERTY
{
    public EFFECT_KIND _effectKind;
    public float _effectValue;
}
