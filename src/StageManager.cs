using UnityEngine;

/// <summary>
/// Holds the game status and this run's coins and distance. Its Start joins the scene's parts
/// and opens the lobby.
/// </summary>
public class StageManager : SingletonMonoBehaviour<StageManager>
{
    public GAME_STATUS _gameStatus { get; private set; }
    private GAME_STATUS _preStatus;

    public CameraMove _cameraMove { get; private set; }
    public CPlayer _player { get; private set; }

    public int _coin { get; private set; }
    /// <summary>
    /// This run's highest height in metres.
    /// </summary>
    public long _currentBestDistance { get; private set; }

    /// <summary>
    /// Set while a rewarded ad is open.
    /// </summary>
    public bool _isAdShow;

    void Start()
    {
        _cameraMove = FindObjectOfType<CameraMove>();
        _player = FindObjectOfType<CPlayer>();

        SingletonMonoBehaviour<IngameUIController>.Instance.Init();
        _cameraMove.Init(Camera.main, _player);
        _player.SetMainCamera(Camera.main);
        _player.Init(new PLAYER_PROPERTY());

        SetGameStatus(GAME_STATUS.LOBBY);
    }

    void Update()
    {
        if (GAME_STATUS.PLAY != _gameStatus)
        {
            return;
        }
        long distance = (long)_player._transform.position.y;
        if (distance > _currentBestDistance)
        {
            _currentBestDistance = distance;
        }
        SingletonMonoBehaviour<IngameUIController>.Instance.SetDistance(distance);
    }

    /// <summary>
    /// RESULT marks a new best when the run beat the saved one, then opens the result sequence.
    /// </summary>
    public void SetGameStatus(GAME_STATUS status)
    {
        _gameStatus = status;

        if (GAME_STATUS.RESULT == status)
        {
            if (_currentBestDistance > SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance)
            {
                SingletonMonoBehaviour<IngameUIController>.Instance.SetBestShow();
            }
            SingletonMonoBehaviour<IngameUIController>.Instance.OnResult();
        }
    }

    public void CoinCount(int count)
    {
        _coin += count;
        SingletonMonoBehaviour<IngameUIController>.Instance.SetCoinLabel(_coin);
    }

    /// <summary>
    /// Clears the run and sets the status; PLAY launches the ball at once.
    /// </summary>
    public void ReSetGame(GAME_STATUS status)
    {
        _coin = 0;
        _currentBestDistance = 0;
        SingletonMonoBehaviour<IngameUIController>.Instance.SetCoinLabel(_coin);
        SingletonMonoBehaviour<ModuleManager>.Instance.Reset();
        _player.Reset(status);
        SetGameStatus(status);

        if (GAME_STATUS.PLAY == status)
        {
            SingletonMonoBehaviour<TouchManager>.Instance.AutoStart();
        }
    }

    /// <summary>
    /// Pausing keeps the status to return to, stops time and opens the pause popup; the back key
    /// closes it and resumes.
    /// </summary>
    public void SetPause(bool value)
    {
        if (value)
        {
            _preStatus = _gameStatus;
            SetGameStatus(GAME_STATUS.PAUSE);
            SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(0f);
            SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(true);
            SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ClosePauseFunc);
        }
        else
        {
            SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1f);
            // Restored as it was, so a kept RESULT does not start the result sequence again.
            _gameStatus = _preStatus;
        }
    }

    private void ClosePauseFunc(bool value)
    {
        SingletonMonoBehaviour<IngameUIController>.Instance.SwitchPausePopup(false);
        SetPause(false);
    }

    private void ClickPause(string param)
    {
        SetPause(true);
    }
}
