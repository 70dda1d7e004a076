using UnityEngine;

/// <summary>
/// The review request; Open shows its panel.
/// </summary>
public class UIReview : SingletonMonoBehaviour<UIReview>
{
    public GameObject _panel;

    public void Open()
    {
        _panel.SetActive(true);
    }
}
