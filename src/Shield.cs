using UnityEngine;

/// <summary>
/// While active, a bird hit uses the shield up instead of ending the run.
/// </summary>
public class Shield : MonoBehaviour {

    public bool _isActive { get; private set; }
    private float _time;

    public void SetActive(float time)
    {
        _isActive = true;
        _time = time;
    }

    public void OffActive()
    {
        _isActive = false;
    }

    public void End()
    {
        OffActive();
    }

    void Update()
    {
        if (!_isActive)
        {
            return;
        }
        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            OffActive();
        }
    }
}
