using UnityEngine;

/// <summary>
/// The character screen; Open shows its panel.
/// </summary>
public class UICharacter : SingletonMonoBehaviour<UICharacter>
{
    public GameObject _panel;

    public void Open(string param)
    {
        _panel.SetActive(true);
    }
}
