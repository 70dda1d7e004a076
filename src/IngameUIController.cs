/*
 * Runs the in-game NGUI interface: the title screen elements, the live distance and coin counters,
 * the animated result popup, the ad-based continue popup with its countdown, and the pause popup's
 * sound toggles. Init must run first, because it looks up every widget by path under "UI Root" and
 * caches it in a field that the other methods use without null checks. All label text is built in
 * the one shared StringBuilder. The class reads and writes GameManager play data and StageManager
 * run state, and the Click methods switch between the title and in-run layouts.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class IngameUIController : SingletonMonoBehaviour<IngameUIController>
{
    /// <summary>
    /// Shared by every label update: each use sets Length to 0, appends, then calls ToString before
    /// any yield, so coroutines and ad callbacks on the main thread never see each other's
    /// half-built text.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    private Transform _uiRoot;
    private GameObject _bottomPanelObj;
    private UISprite _logo;
    private UILabel _bestDistanceLabel;
    private UILabel _distance;
    /// <summary>
    /// Distance of the current run as last passed to SetDistance, never below zero.
    /// </summary>
    private long _distanceValue;
    /// <summary>
    /// Starts as the saved best from InitDistance and rises whenever the live distance passes it;
    /// ResultProc writes it back to play data.
    /// </summary>
    private long _bestDistanceValue;
    private UILabel _myCoinLabel;

    private UILabel _coinLabel;
    private Animation _coinAni;


    private GameObject _resultPopup;
    private UISprite _doubleBtn;
    private Animation _doubleBtnAni;
    /// <summary>
    /// Index 0 is used when an ad is ready, index 1 when none is.
    /// </summary>
    private string[] _doubleBtnName = { "greenBtn", "grayBtn" };
    private UIButtonClick _doubleBtnClick;

    private UIButtonClick _playBtnClick;

    private GameObject _continuePopup;
    private UILabel _continueCountLabel;
    private GameObject _continueCountBack;

    /// <summary>
    /// Set when the continue popup appears and cleared by ReTry.
    /// </summary>
    public bool _isContinueAd { get; private set; }

    private UILabel _bestDistance;
    private UILabel _currentDistance;
    private UILabel _coinCount;
    private UILabel _doubleCoin;

    private GameObject _okBtn;


    private UISprite _jumpSpr;
    private Animation _jumpSprAni;
    /// <summary>
    /// Indexed by the argument of PopGoodAni, so only 0 to 2 are valid; any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    private string[] _jumpSpriteNames = { "PERFECT", "EXCELLENT", "GOOD" };

    private GameObject _rankingObj;
    private GameObject _achiveObj;
    private GameObject _pauseObj;

    private GameObject _pausePopup;
    private UISprite _bgmBtnSpr;
    private UISprite _effectBtnSpr;
    /// <summary>
    /// On/off pairs, music at 0 and 1 and sound at 2 and 3, chosen by CheckSound.
    /// </summary>
    private string[] _buttonSpritenames = { "musicBtn", "musicBtnOff", "soundBtn", "soundBtnOff" };
    private UILabel _version;

    public Camera _uiCamera { get; private set; }
    public UIRoot _uiRoots { get; private set; }
    public GameObject _coinParticle { get; private set; }
    public GameObject _capsuleParticle { get; private set; }

    public Transform _warningPanel { get; private set; }


    private GameObject _tutorial;
    public bool _isTutorialOn { get; private set; }

    private UISprite _newSpr;

    /// <summary>
    /// Set by SetBestShow and cleared by ReTry; it gates the New sprite, the score report and the
    /// paper particle effect on the result screen.
    /// </summary>
    public bool _isBestEffect { get; private set; }
    /// <summary>
    /// Holds the running BestEffectProc enumerator so StopBestEffect can stop that exact instance;
    /// null when no effect runs.
    /// </summary>
    private IEnumerator _bestEffectProc = null;

    private GameObject _facebookLike;
    public bool _isFacebookClick { get; set; }
    private GameObject _rateObj;


    public Transform _bigCoinTr { get; private set; }

    private UIButtonClick _shareBtn;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Init()
    {

        // Every lookup below clears the builder and resolves a slash path relative to UI Root; if
        // a path is missing, FindChild returns null and the following .gameObject or GetComponent
        // throws NullReferenceException.
        _sb.Length = 0;
        _sb.Append("UI Root");
        _uiRoot = GameObject.Find(_sb.ToString()).transform;
        _uiRoots = _uiRoot.GetComponent<UIRoot>();

        _sb.Length = 0;
        _sb.Append("BottomPanel");
        _bottomPanelObj = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("TopPanel/Logo");
        _logo = _uiRoot.FindChild(_sb.ToString()).GetComponent<UISprite>();

        _sb.Length = 0;
        _sb.Append("TopPanel/Facebook");
        _facebookLike = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("TopPanel/Rate");
        _rateObj = _uiRoot.FindChild(_sb.ToString()).gameObject;

        // A player who has already rated never sees the Rate button.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(false);
        }

        _sb.Length = 0;
        _sb.Append("TopPanel/BestDistance");
        _bestDistanceLabel = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();
        _bestDistanceLabel.gameObject.SetActive(false);

        _sb.Length = 0;
        _sb.Append("TopPanel/Distance");
        _distance = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        // InitDistance writes to both distance labels, so it must come after both lookups.
        InitDistance();
        _distance.gameObject.SetActive(false);

        _sb.Length = 0;
        _sb.Append("Camera");
        _uiCamera = _uiRoot.FindChild(_sb.ToString()).GetComponent<Camera>();

        _sb.Length = 0;
        _sb.Append("TopPanel/Gold");
        _coinLabel = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        // This runs before _coinAni is found further down; it works only because a value of 0
        // skips the animation branch in SetCoinLabel.
        SetCoinLabel(0);

        _coinLabel.gameObject.SetActive(false);

        _sb.Length = 0;
        _sb.Append("Icon");
        _coinAni = _coinLabel.transform.FindChild(_sb.ToString()).GetComponent<Animation>();

        _sb.Length = 0;
        _sb.Append("ContinuePanel/Popup");
        _continuePopup = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("ContinuePanel/CountLabel");
        _continueCountLabel = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();
        _continueCountLabel.enabled = false;

        _sb.Length = 0;
        _sb.Append("ContinuePanel/CountBack");
        _continueCountBack = _uiRoot.FindChild(_sb.ToString()).gameObject;
        _continueCountBack.SetActive(false);

        _sb.Length = 0;
        _sb.Append("Results/popup");
        _resultPopup = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("Best/New");
        _newSpr = _resultPopup.transform.FindChild(_sb.ToString()).GetComponent<UISprite>();

        _sb.Length = 0;
        _sb.Append("myWallet");
        _myCoinLabel = _resultPopup.transform.FindChild(_sb.ToString()).GetComponent<UILabel>();

        _sb.Length = 0;
        _sb.Append("myGold/2xBtn");
        _coinParticle = _resultPopup.transform.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("Capsule/capsuleBtn");
        _capsuleParticle = _resultPopup.transform.FindChild(_sb.ToString()).gameObject;

        //이미지
        _sb.Length = 0;
        // The sprite, its click component and its animation all sit on the same object.
        _sb.Append("myGold/X2");
        _doubleBtn = _resultPopup.transform.FindChild(_sb.ToString()).GetComponent<UISprite>();
        _doubleBtnClick = _doubleBtn.GetComponent<UIButtonClick>();
        _doubleBtnAni = _doubleBtn.GetComponent<Animation>();

        _sb.Length = 0;
        _sb.Append("Share");
        _shareBtn = _resultPopup.transform.FindChild(_sb.ToString()).GetComponent<UIButtonClick>();

        _sb.Length = 0;
        _sb.Append("Results/popup/Best/Value");
        _bestDistance = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        _sb.Length = 0;
        _sb.Append("Results/popup/ScoreValue");
        _currentDistance = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        _sb.Length = 0;
        _sb.Append("Results/popup/myGold");
        _coinCount = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        _sb.Length = 0;
        _sb.Append("Results/popup/myGold/X2/CoinIcon/Label");
        _doubleCoin = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();

        _sb.Length = 0;
        _sb.Append("Results/popup/Play");
        _playBtnClick = _uiRoot.FindChild(_sb.ToString()).GetComponent<UIButtonClick>();

        _sb.Length = 0;
        _sb.Append("CenterPanel/Good");
        _jumpSpr = _uiRoot.FindChild(_sb.ToString()).GetComponent<UISprite>();
        _jumpSprAni = _jumpSpr.GetComponent<Animation>();
        _jumpSpr.enabled = false;

        _sb.Length = 0;
        _sb.Append("WarningPanel");
        _warningPanel = _uiRoot.FindChild(_sb.ToString());

        _sb.Length = 0;
        _sb.Append("TopPanel/Ranking");
        _rankingObj = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("TopPanel/Achieve");
        _achiveObj = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("TopPanel/Pause");
        _pauseObj = _uiRoot.FindChild(_sb.ToString()).gameObject;
        // true gives the title layout: ranking and achievements shown, pause button hidden.
        SwitchSettingPause(true);

        _sb.Length = 0;
        _sb.Append("Uieffect/tutorial");
        // GameObject.Find only returns active objects, so the tutorial must be active in the scene
        // when Init runs; it is hidden right away.
        _tutorial = GameObject.Find(_sb.ToString());
        _tutorial.SetActive(false);

        _sb.Length = 0;
        _sb.Append("Pause/popup");
        _pausePopup = _uiRoot.FindChild(_sb.ToString()).gameObject;

        _sb.Length = 0;
        _sb.Append("music");
        _bgmBtnSpr = _pausePopup.transform.FindChild(_sb.ToString()).GetComponent<UISprite>();

        _sb.Length = 0;
        _sb.Append("sound");
        _effectBtnSpr = _pausePopup.transform.FindChild(_sb.ToString()).GetComponent<UISprite>();

        // Needs both pause popup sprites, so it runs after they are found.
        CheckSound();

        _sb.Length = 0;
        _sb.Append("BottomPanel/Version");
        _version = _uiRoot.FindChild(_sb.ToString()).GetComponent<UILabel>();
        _sb.Length = 0;
        _sb.AppendFormat("v{0}", SingletonMonoBehaviour<GameManager>.Instance._gameVersion);
        _version.text = _sb.ToString();

        _sb.Length = 0;
        _sb.Append("BigCoin");
        _bigCoinTr = _uiRoot.FindChild(_sb.ToString());

        // Leaves the live distance at zero after setup.
        _distanceValue = 0;
    }

    public void SetBestShow()
    {
        _isBestEffect = true;
    }

    public void SwitchTutorial(bool value)
    {
        _isTutorialOn = value;
        _tutorial.SetActive(value);
    }

    /// <summary>
    /// true shows ranking and achievements and hides pause, for the title screen; false is the
    /// reverse, for a run.
    /// </summary>
    public void SwitchSettingPause(bool value)
    {
        _rankingObj.SetActive(value);
        _achiveObj.SetActive(value);
        _pauseObj.SetActive(!value);
    }

    public void OnResult()
    {
        // Started by name, so the coroutine is looked up by its method name on this class.
        StartCoroutine("ResultProc");
    }

    /// <summary>
    /// With true, the bonus label shows ceil(run coins × coinPercent); for example 37 coins at 1.5
    /// gives 55.5, shown as 56, and the button turns green, clickable and animated. With false, it
    /// turns gray, shows "NoAds", cannot be clicked and stops animating.
    /// </summary>
    private void OnOffDoubleBtn(bool value)
    {
        if (value)
        {
            _doubleBtn.spriteName = _doubleBtnName[0];
            int addCoin = Mathf.CeilToInt(SingletonMonoBehaviour<StageManager>.Instance._coin * SingletonMonoBehaviour<StageManager>.Instance._player._coinPercent);
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}", addCoin);
            _doubleCoin.text = _sb.ToString();
            _doubleBtnClick.SetActive(true);
            _doubleBtnAni.Play();
        }
        else
        {
            _doubleBtn.spriteName = _doubleBtnName[1];
            _sb.Length = 0;
            _sb.Append("NoAds");
            _doubleCoin.text = _sb.ToString();
            _doubleBtnClick.SetActive(false);
            _doubleBtnAni.Stop();
        }
    }

    /// <summary>
    /// Turns the paper particles on and polls once per frame until the result popup is deactivated,
    /// as ReTry does, then turns them off and clears the handle.
    /// </summary>
    private IEnumerator BestEffectProc()
    {
        SingletonMonoBehaviour<UICapsule>.Instance._paperParticle.gameObject.SetActive(true);
        SingletonMonoBehaviour<UICapsule>.Instance._paperParticle.Play();
        while (_resultPopup.activeSelf)
        {
            yield return null;
        }

        SingletonMonoBehaviour<UICapsule>.Instance._paperParticle.gameObject.SetActive(false);
        _bestEffectProc = null;
    }

    /// <summary>
    /// Ends the effect early and hides the particles; does nothing when no effect is running.
    /// </summary>
    public void StopBestEffect()
    {
        if (_bestEffectProc != null)
        {
            StopCoroutine(_bestEffectProc);

            SingletonMonoBehaviour<UICapsule>.Instance._paperParticle.gameObject.SetActive(false);
            _bestEffectProc = null;
        }
    }

    /// <summary>
    /// Starts the effect again only while the best flag is still set.
    /// </summary>
    public void RestartBestEffect()
    {
        if (_isBestEffect)
        {
            _bestEffectProc = BestEffectProc();
            StartCoroutine(_bestEffectProc);
        }
    }

    /// <summary>
    /// Play and Share are disabled until the reward has been counted and saved, and are turned back
    /// on near the end.
    /// </summary>
    private IEnumerator ResultProc()
    {
        _playBtnClick.SetActive(false);
        _shareBtn.SetActive(false);

        // Waits about 1.2 seconds of scaled time; Time.deltaTime is zero while timeScale is 0, so
        // this wait pauses along with the game.
        float fs = 0f;
        while (fs < 1.2f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        // When SetFullBanner(false) returns true, the sequence waits for as long as the
        // full-screen ad reports that it is opening.
        if (SingletonMonoBehaviour<AdmobManager>.Instance.SetFullBanner(false))
        {
            while (SingletonMonoBehaviour<AdmobManager>.Instance._isFullAdOpening)
            {
                yield return null;
            }
        }

        // The New badge appears only when this run set a new best.
        _newSpr.enabled = _isBestEffect;

        fs = 0f;
        while (fs <= 1f)
        {
            fs += Time.deltaTime;
            yield return null;
        }

        _sb.Length = 0;
        // The wallet label first shows the total from before this run's reward; the count-up below
        // adds the reward on top.
        _sb.AppendFormat("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
        _myCoinLabel.text = _sb.ToString();

        _resultPopup.SetActive(true);

        // Whether the double button can be used depends on ad readiness at the moment the popup
        // opens.
        OnOffDoubleBtn(SingletonMonoBehaviour<AdsManager>.Instance.GetAdReady());

        // Saves the best only when this run beat the stored value.
        if (SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance < _bestDistanceValue)
        {
            SingletonMonoBehaviour<GameManager>.Instance._playData.SetBestDistance(_bestDistanceValue);
        }

        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}m", _bestDistanceValue);
        _bestDistance.text = _sb.ToString();

        // On a new best, the score is reported and the paper effect runs until the popup closes.
        if (_isBestEffect)
        {
            SingletonMonoBehaviour<SocialManager>.Instance.ReportScore(_bestDistanceValue);
            _bestEffectProc = BestEffectProc();
            StartCoroutine(_bestEffectProc);
        }

        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", 0);
        _coinCount.text = _sb.ToString();
        // fs grows at twice deltaTime, so the count-up takes about half a second; for example, a
        // 1,234 m run shows "617m" at fs 0.5. The exact value is written after the loop.
        fs = 0f;
        while (fs < 1f)
        {
            fs += Time.deltaTime * 2f;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}m", Mathf.Lerp(0f, SingletonMonoBehaviour<StageManager>.Instance._currentBestDistance, fs));
            _currentDistance.text = _sb.ToString();
            yield return null;
        }
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}m", SingletonMonoBehaviour<StageManager>.Instance._currentBestDistance);
        _currentDistance.text = _sb.ToString();

        fs = 0f;
        // The same reward formula as the double button, rounded up to a whole coin.
        int coin = Mathf.CeilToInt(SingletonMonoBehaviour<StageManager>.Instance._coin * SingletonMonoBehaviour<StageManager>.Instance._player._coinPercent);
        long myCoin = SingletonMonoBehaviour<GameManager>.Instance._playData._coin;
        long endCoin = myCoin + coin;
        while (fs < 1f)
        {
            fs += Time.deltaTime * 2f;
            _sb.Length = 0;
            _sb.AppendFormat("{0:#,##0}", Mathf.Lerp(0f, coin, fs));
            _coinCount.text = _sb.ToString();
            _sb.Length = 0;
            // Mathf.Lerp works in float, so wallet totals above about 16.7 million can show
            // rounded values in between; the exact long total is written after the loop.
            _sb.AppendFormat("{0:#,##0}", Mathf.Lerp(myCoin, endCoin, fs));
            _myCoinLabel.text = _sb.ToString();
            yield return null;
        }
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", coin);
        _coinCount.text = _sb.ToString();
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", endCoin);
        _myCoinLabel.text = _sb.ToString();

        // Passes the run's reward to play data and saves it before the achievements are updated.
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(coin);
        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);

        // Achievements 1 to 4 all receive the best distance, cast to a 32-bit int.
        SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(1, (int)_bestDistanceValue);
        SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(2, (int)_bestDistanceValue);
        SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(3, (int)_bestDistanceValue);
        SingletonMonoBehaviour<GameManager>.Instance._playData.UpdateAchieve(4, (int)_bestDistanceValue);

        _shareBtn.SetActive(true);

        // ClickStart increments this counter, so the review prompt opens after every fifth started
        // run and the counter goes back to zero.
        if (SingletonMonoBehaviour<GameManager>.Instance._reviewCount >= 5)
        {
            SingletonMonoBehaviour<GameManager>.Instance._reviewCount = 0;
            SingletonMonoBehaviour<UIReview>.Instance.Open();
        }
        // Play is enabled last, so a new run cannot start before the reward is saved.
        _playBtnClick.SetActive(true);
    }

    /// <summary>
    /// _isAdShow stays true while the ad is open. The callback always turns the double button off,
    /// so the bonus can be taken only once per result screen. On success, the label shows twice the
    /// reward (a reward of 56 shows 112), the reward is passed to SetCoin again, and the wallet
    /// label is refreshed from play data.
    /// </summary>
    private void ClickDoubleBtn(string param)
    {
        SingletonMonoBehaviour<StageManager>.Instance._isAdShow = true;
        SingletonMonoBehaviour<AdsManager>.Instance.ShowAds(delegate (bool value)
        {
            OnOffDoubleBtn(false);
            if (value)
            {
                int addCoin = Mathf.CeilToInt(SingletonMonoBehaviour<StageManager>.Instance._coin * SingletonMonoBehaviour<StageManager>.Instance._player._coinPercent);
                _sb.Length = 0;
                _sb.AppendFormat("{0:#,##0}", addCoin * 2);
                _coinCount.text = _sb.ToString();
                SingletonMonoBehaviour<GameManager>.Instance._playData.SetCoin(addCoin);
                SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
                _sb.Length = 0;
                _sb.AppendFormat("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
                _myCoinLabel.text = _sb.ToString();
            }
            SingletonMonoBehaviour<StageManager>.Instance._isAdShow = false;
        });
    }

    /// <summary>
    /// Shows the wallet total from play data, with thousands separators.
    /// </summary>
    public void RefreshCoin()
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", SingletonMonoBehaviour<GameManager>.Instance._playData._coin);
        _myCoinLabel.text = _sb.ToString();
    }

    /// <summary>
    /// Formats with thousands separators, so 12345 shows "12,345". For a positive value the icon
    /// animation is stopped and played again so it restarts from the start; zero or a negative
    /// value only changes the text.
    /// </summary>
    public void SetCoinLabel(int coin)
    {
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}", coin);
        _coinLabel.text = _sb.ToString();

        if (coin > 0)
        {
            if (_coinAni.isPlaying)
            {
                _coinAni.Stop();
            }
            _coinAni.Play();
        }

    }

    /// <summary>
    /// The parameter is parsed as an int and cast to GAME_STATUS, so text that is not a number
    /// throws FormatException; the home handlers pass "1". Hiding the result popup also lets a
    /// running BestEffectProc finish on its next frame.
    /// </summary>
    private void ReTry(string param)
    {
        _isContinueAd = false;
        _isBestEffect = false;
        GAME_STATUS status = (GAME_STATUS)Convert.ToInt32(param);
        _resultPopup.SetActive(false);
        SingletonMonoBehaviour<StageManager>.Instance.ReSetGame(status);
        InitDistance();
    }

    /// <summary>
    /// Each call starts its own coroutine on the one shared sprite.
    /// </summary>
    public void PopGoodAni(int index)
    {
        StartCoroutine(JumpAniProc(index));
    }

    private IEnumerator JumpAniProc(int index)
    {
        _jumpSpr.spriteName = _jumpSpriteNames[index];
        _jumpSpr.enabled = true;
        // Resizes the sprite to the native size of the newly chosen image.
        _jumpSpr.MakePixelPerfect();

        _jumpSprAni.Play();
        while (_jumpSprAni.isPlaying)
        {
            yield return null;
        }
        // Hidden again once the animation stops playing.
        _jumpSpr.enabled = false;
    }

    /// <summary>
    /// Reloads the saved best, which undoes any in-run rise that was not saved, and resets the live
    /// counter to "0m".
    /// </summary>
    public void InitDistance()
    {
        _sb.Length = 0;
        _bestDistanceValue = SingletonMonoBehaviour<GameManager>.Instance._playData._bestDistance;
        _sb.AppendFormat("Best : {0:#,##0}m", _bestDistanceValue);
        _bestDistanceLabel.text = _sb.ToString();

        _distanceValue = 0;
        _sb.Length = 0;
        _sb.Append("0m");
        _distance.text = _sb.ToString();
    }

    /// <summary>
    /// Negative input is clamped to 0. If the value beats the best, the best label follows it: with
    /// a best of 1,200, SetDistance(1500) shows "1,500m" and "Best : 1,500m".
    /// </summary>
    public void SetDistance(long distance)
    {
        _distanceValue = distance;
        _distanceValue = (long)Mathf.Max(_distanceValue, 0);
        _sb.Length = 0;
        _sb.AppendFormat("{0:#,##0}m", _distanceValue);
        _distance.text = _sb.ToString();

        if (_distanceValue > _bestDistanceValue)
        {
            _bestDistanceValue = _distanceValue;
            _sb.Length = 0;
            _sb.AppendFormat("Best : {0:#,##0}m", _bestDistanceValue);
            _bestDistanceLabel.text = _sb.ToString();
        }
    }

    /// <summary>
    /// Game status changes to CONTINUE at once, but the popup appears only after the delay below.
    /// </summary>
    public void OpenContinuePopup()
    {
        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.CONTINUE);
        StartCoroutine("OpenContinuePopupDelay");
    }

    /// <summary>
    /// After about one second of scaled time, the popup is shown and ClickContinueCloseFunc is
    /// registered, so closing it through MessagePopupManager ends the run.
    /// </summary>
    private IEnumerator OpenContinuePopupDelay()
    {
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.deltaTime;
            yield return null;
        }
        _isContinueAd = true;
        _continuePopup.SetActive(true);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.AddCloseFunc(ClickContinueCloseFunc);
    }

    /// <summary>
    /// When the ad succeeds, the close handler is removed, the popup is hidden, play resumes and
    /// the player continues. When it fails, this takes the same path as declining the continue.
    /// </summary>
    private void ClickContinue(string param)
    {
        SingletonMonoBehaviour<AdsManager>.Instance.ShowAds(delegate (bool value)
        {
            if (value)
            {
                SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
                _continuePopup.SetActive(false);
                SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);
                SingletonMonoBehaviour<StageManager>.Instance._player.ContinuePlay();
            }
            else
            {
                ClickContinueEnd(string.Empty);
            }
        });
    }

    public void StartContinueCount(Action<bool> action)
    {
        StartCoroutine(ContinueCountProc(action));
    }

    /// <summary>
    /// Counts down 3, 2, 1, 0, one step per second of scaled time. Subtracting 1 instead of
    /// resetting to 0 keeps the leftover time, so the steps stay about one second apart. "0" is
    /// shown for one frame before the label hides and the callback runs with true.
    /// </summary>
    private IEnumerator ContinueCountProc(Action<bool> action)
    {
        _continueCountLabel.enabled = true;
        _continueCountBack.SetActive(true);
        float fs = 0f;
        int count = 3;
        _sb.Length = 0;
        _sb.Append(count);
        _continueCountLabel.text = _sb.ToString();
        while (count > 0)
        {
            fs += Time.deltaTime;
            if (fs >= 1f)
            {
                fs -= 1f;
                count--;
                _sb.Length = 0;
                _sb.Append(count);
                _continueCountLabel.text = _sb.ToString();
            }
            yield return null;
        }
        _continueCountLabel.enabled = false;
        _continueCountBack.SetActive(false);
        action(true);
    }

    /// <summary>
    /// Ends the run for real; the bool argument is not used.
    /// </summary>
    private void ClickContinueCloseFunc(bool value)
    {
        _continuePopup.SetActive(false);
        SingletonMonoBehaviour<StageManager>.Instance._player.GameOverReal();
    }

    /// <summary>
    /// Removes the registered close handler before it ends the run, so it is not called a second
    /// time.
    /// </summary>
    private void ClickContinueEnd(string param)
    {
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        _continuePopup.SetActive(false);
        SingletonMonoBehaviour<StageManager>.Instance._player.GameOverReal();
    }

    /// <summary>
    /// Closes the pause popup, unpauses the stage and removes the registered close handler.
    /// </summary>
    private void ClickContinuePause(string param)
    {
        SwitchPausePopup(false);
        SingletonMonoBehaviour<StageManager>.Instance.SetPause(false);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
    }

    public void SwitchPausePopup(bool value)
    {
        _pausePopup.SetActive(value);
    }

    private void ClickFacebookPage(string param)
    {
        _isFacebookClick = true;
        Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance.STICKYHANDS_FACEBOOK_URL);
    }

    private void ClickRating(string param)
    {
        SingletonMonoBehaviour<GameManager>.Instance._playData.SetRating(true);

        SingletonMonoBehaviour<GameManager>.Instance.SavePlayInfo(null);
        _rateObj.SetActive(false);
        Application.OpenURL(SingletonMonoBehaviour<GameManager>.Instance._marketUrl);
    }

    private void ClickBgm(string param)
    {
        // XOR with true flips the flag; the sound manager then gets the new value and the button
        // image is updated.
        SingletonMonoBehaviour<GameManager>.Instance.isBgm ^= true;
        SingletonMonoBehaviour<SoundManager>.Instance.SwitchBgm(SingletonMonoBehaviour<GameManager>.Instance.isBgm);

        CheckSound();
    }

    private void ClickEffect(string param)
    {
        SingletonMonoBehaviour<GameManager>.Instance.isEffect ^= true;
        SingletonMonoBehaviour<SoundManager>.Instance.SwitchEffect(SingletonMonoBehaviour<GameManager>.Instance.isEffect);

        CheckSound();
    }

    /// <summary>
    /// Matches each toggle's image to its current GameManager flag, using _buttonSpritenames.
    /// </summary>
    private void CheckSound()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.isBgm)
        {
            _bgmBtnSpr.spriteName = _buttonSpritenames[0];
        }
        else
        {
            _bgmBtnSpr.spriteName = _buttonSpritenames[1];
        }

        if (SingletonMonoBehaviour<GameManager>.Instance.isEffect)
        {
            _effectBtnSpr.spriteName = _buttonSpritenames[2];
        }
        else
        {
            _effectBtnSpr.spriteName = _buttonSpritenames[3];
        }
    }

    /// <summary>
    /// Counts the start toward the review prompt, switches to the in-run layout and starts the
    /// camera zoom; the status changes to PLAY only after the zoom.
    /// </summary>
    private void ClickStart(string param)
    {
        SingletonMonoBehaviour<GameManager>.Instance._reviewCount++;
        SwitchSettingPause(false);
        _bottomPanelObj.SetActive(false);
        _logo.enabled = false;
        _facebookLike.SetActive(false);
        _distance.gameObject.SetActive(true);
        _bestDistanceLabel.gameObject.SetActive(true);
        _coinLabel.gameObject.SetActive(true);
        _rateObj.SetActive(false);
        StartCoroutine("CameraZoom");
    }

    /// <summary>
    /// Moves the orthographic size from its current value to 8 in about a third of a second (three
    /// times deltaTime), then starts play. The tutorial is shown if it has not been shown yet;
    /// otherwise touch input starts on its own.
    /// </summary>
    private IEnumerator CameraZoom()
    {
        float size = SingletonMonoBehaviour<StageManager>.Instance._cameraMove._camera.orthographicSize;
        float fs = 0f;
        while (fs < 1f)
        {
            fs += Time.deltaTime * 3f;
            SingletonMonoBehaviour<StageManager>.Instance._cameraMove._camera.orthographicSize = Mathf.Lerp(size, 8f, fs);
            yield return null;
        }

        SingletonMonoBehaviour<StageManager>.Instance.SetGameStatus(GAME_STATUS.PLAY);
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._tutorialShow)
        {
            SwitchTutorial(true);
        }
        else
        {
            SingletonMonoBehaviour<TouchManager>.Instance.AutoStart();
        }
    }

    /// <summary>
    /// Resets the game with status 1, restores the title layout and opens the ads popup.
    /// </summary>
    private void ClickHome(string param)
    {
        ReTry("1");
        SwitchSettingPause(true);
        _bottomPanelObj.SetActive(true);
        _logo.enabled = true;
        _facebookLike.SetActive(true);
        _distance.gameObject.SetActive(false);
        _bestDistanceLabel.gameObject.SetActive(false);
        _coinLabel.gameObject.SetActive(false);
        if(!SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(true);
        }
        SingletonMonoBehaviour<UIAdsPopup>.Instance.Open();
    }

    /// <summary>
    /// Same reset and title layout as ClickHome, but opens the character screen instead of the ads
    /// popup.
    /// </summary>
    public void ClickHomeToUICapsule()
    {
        ReTry("1");
        SwitchSettingPause(true);
        _bottomPanelObj.SetActive(true);
        _logo.enabled = true;
        _facebookLike.SetActive(true);
        _distance.gameObject.SetActive(false);
        _bestDistanceLabel.gameObject.SetActive(false);
        _coinLabel.gameObject.SetActive(false);
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(true);
        }

        SingletonMonoBehaviour<UICharacter>.Instance.Open(string.Empty);

    }

    /// <summary>
    /// Puts the time scale back to 1 before ending the paused run and resetting it, so the title
    /// screen does not stay frozen.
    /// </summary>
    private void ClickPauseHome(string param)
    {
        SwitchPausePopup(false);
        SingletonMonoBehaviour<MessagePopupManager>.Instance.DeleteCloseFunc();
        SingletonMonoBehaviour<GameManager>.Instance.SetTimeScale(1f);

        SingletonMonoBehaviour<StageManager>.Instance._player.PauseGameOver();
        ReTry("1");
        SwitchSettingPause(true);
        _bottomPanelObj.SetActive(true);
        _logo.enabled = true;
        _facebookLike.SetActive(true);
        _distance.gameObject.SetActive(false);
        _bestDistanceLabel.gameObject.SetActive(false);
        _coinLabel.gameObject.SetActive(false);
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(true);
        }

    }

    /// <summary>
    /// Switches to the in-run layout without the zoom, status change, review count or
    /// SwitchSettingPause that ClickStart performs.
    /// </summary>
    public void SpaceStart()
    {
        _bottomPanelObj.SetActive(false);
        _logo.enabled = false;
        _facebookLike.SetActive(false);
        _distance.gameObject.SetActive(true);
        _bestDistanceLabel.gameObject.SetActive(true);
        _coinLabel.gameObject.SetActive(true);
        if(!SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(false);
        }
    }

    /// <summary>
    /// Restores the title layout, but unlike the home handlers it leaves the ranking, achievement
    /// and pause buttons unchanged.
    /// </summary>
    public void GameOver()
    {
        _logo.enabled = true;
        _bottomPanelObj.SetActive(true);
        _facebookLike.SetActive(true);
        _distance.gameObject.SetActive(false);
        _bestDistanceLabel.gameObject.SetActive(false);
        _coinLabel.gameObject.SetActive(false);
        if (!SingletonMonoBehaviour<GameManager>.Instance._playData._isRating)
        {
            _rateObj.SetActive(true);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
