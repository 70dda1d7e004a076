// Stand-in for the NGUI widget library: widgets keep their sprite name or text, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>No atlas here, so the widget keeps its size.</summary>
    public void MakePixelPerfect()
    {
    }
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; }
}

public class UIRoot : MonoBehaviour
{
}

public static class NGUIMath
{
    /// <summary>Eases from toward to: the larger strength times deltaTime, the nearer to.</summary>
    public static float SpringLerp(float from, float to, float strength, float deltaTime)
    {
        return Mathf.Lerp(from, to, 1f - System.MathF.Exp(-strength * deltaTime));
    }
}
