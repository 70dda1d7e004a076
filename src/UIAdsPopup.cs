using UnityEngine;

/// <summary>
/// The ads offer shown on returning home; Open shows its panel.
/// </summary>
public class UIAdsPopup : SingletonMonoBehaviour<UIAdsPopup>
{
    public GameObject _panel;

    public void Open()
    {
        _panel.SetActive(true);
    }
}
