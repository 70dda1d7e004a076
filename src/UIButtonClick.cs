using UnityEngine;

/// <summary>
/// On NGUI's OnClick, sends _method with _param to _target, as set in the scene, unless the
/// button was switched off with SetActive(false).
/// </summary>
public class UIButtonClick : MonoBehaviour
{
    public GameObject _target;
    public string _method;
    public string _param;

    private bool _isActive = true;

    public void SetActive(bool value)
    {
        _isActive = value;
    }

    void OnClick()
    {
        if (_isActive && null != _target)
        {
            _target.SendMessage(_method, _param);
        }
    }
}
