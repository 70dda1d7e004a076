using UnityEngine;

/// <summary>
/// Launches the ball, and takes the player's tap in PLAY: the first closes the tutorial, the
/// others steer.
/// </summary>
public class TouchManager : SingletonMonoBehaviour<TouchManager>
{
    private const float _accelator = 28f;
    private const float _startMoveTime = 1f;
    /// <summary>
    /// Boost time by landing zone: PERFECT, EXCELLENT, GOOD.
    /// </summary>
    private float[] _moveTimes = { 3f, 2f, 1f };

    public void AutoStart()
    {
        SingletonMonoBehaviour<StageManager>.Instance._player.Up(_accelator, _startMoveTime);
    }

    public void AutoJump(int zone)
    {
        SingletonMonoBehaviour<IngameUIController>.Instance.PopGoodAni(zone);
        SingletonMonoBehaviour<StageManager>.Instance._player.Up(_accelator, _moveTimes[zone]);
    }

    void Update()
    {
        if (GAME_STATUS.PLAY != SingletonMonoBehaviour<StageManager>.Instance._gameStatus || !Input.GetMouseButtonDown(0))
        {
            return;
        }

        if (SingletonMonoBehaviour<IngameUIController>.Instance._isTutorialOn)
        {
            SingletonMonoBehaviour<IngameUIController>.Instance.SwitchTutorial(false);
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetTutorialShow(true);
            SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
            AutoStart();
        }
        else
        {
            SingletonMonoBehaviour<StageManager>.Instance._player.ChangeLeftRight();
        }
    }
}
