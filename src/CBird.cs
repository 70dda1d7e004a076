using UnityEngine;

/// <summary>
/// A bird hits the ball at most once going up and once coming down, until it is placed again.
/// </summary>
public class CBird : CObject {

    public bool _upCollision { get; private set; }
    public bool _downCollision { get; private set; }

    public override void SetLocalPosition(Vector3 pos, Transform parent, int verticalIndex, int id)
    {
        _upCollision = false;
        _downCollision = false;
        base.SetLocalPosition(pos, parent, verticalIndex, id);
    }

    public void UpCollision()
    {
        _upCollision = true;
    }

    public void DownCollision()
    {
        _downCollision = true;
    }
}
