using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// What the player keeps between runs: the wallet, the best distance, the rating and tutorial
/// flags and the achievements. GameManager saves it to PlayerPrefs and loads it back.
/// </summary>
public class PlayData
{
    public int _coin { get; private set; }
    public long _bestDistance { get; private set; }
    public bool _isRating { get; private set; }
    public bool _tutorialShow { get; private set; }
    public Dictionary<int, int> _achieve { get; private set; } = new Dictionary<int, int>();

    /// <summary>
    /// Adds to the wallet.
    /// </summary>
    public void SetCoin(int coin)
    {
        _coin += coin;
    }

    public void SetBestDistance(long distance)
    {
        _bestDistance = distance;
    }

    public void SetRating(bool value)
    {
        _isRating = value;
    }

    public void SetTutorialShow(bool value)
    {
        _tutorialShow = value;
    }

    /// <summary>
    /// Keeps the highest value reported for each achievement.
    /// </summary>
    public void UpdateAchieve(int id, int value)
    {
        int old;
        _achieve.TryGetValue(id, out old);
        _achieve[id] = Math.Max(old, value);
    }
}

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    private const string COIN = "Coin";
    private const string BEST_DISTANCE = "BestDistance";
    private const string RATING = "Rating";
    private const string TUTORIAL = "Tutorial";
    private const string ACHIEVE = "Achieve";
    private const string BGM = "Bgm";
    private const string EFFECT = "Effect";

    public string STICKYHANDS_FACEBOOK_URL = "https://www.facebook.com/";
    public string _marketUrl = "market://details";
    public string _gameVersion = "1.0.0";

    public PlayData _playData { get; private set; }

    /// <summary>
    /// Starts counted toward the review popup; not saved.
    /// </summary>
    public int _reviewCount;

    protected override void Awake()
    {
        base.Awake();
        _playData = new PlayData();
        _playData.SetCoin(PlayerPrefs.GetInt(COIN));
        _playData.SetBestDistance(long.Parse(PlayerPrefs.GetString(BEST_DISTANCE, "0")));
        _playData.SetRating(1 == PlayerPrefs.GetInt(RATING));
        _playData.SetTutorialShow(1 == PlayerPrefs.GetInt(TUTORIAL));
        for (int id = 1; PlayerPrefs.HasKey(ACHIEVE + id); id++)
        {
            _playData.UpdateAchieve(id, PlayerPrefs.GetInt(ACHIEVE + id));
        }
    }

    /// <summary>
    /// Music setting, on by default, saved as soon as it changes.
    /// </summary>
    public bool isBgm
    {
        get { return 1 == PlayerPrefs.GetInt(BGM, 1); }
        set { PlayerPrefs.SetInt(BGM, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool isEffect
    {
        get { return 1 == PlayerPrefs.GetInt(EFFECT, 1); }
        set { PlayerPrefs.SetInt(EFFECT, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public void SavePlayInfo(Action callback)
    {
        PlayerPrefs.SetInt(COIN, _playData._coin);
        PlayerPrefs.SetString(BEST_DISTANCE, _playData._bestDistance.ToString());
        PlayerPrefs.SetInt(RATING, _playData._isRating ? 1 : 0);
        PlayerPrefs.SetInt(TUTORIAL, _playData._tutorialShow ? 1 : 0);
        foreach (KeyValuePair<int, int> achieve in _playData._achieve)
        {
            PlayerPrefs.SetInt(ACHIEVE + achieve.Key, achieve.Value);
        }
        PlayerPrefs.Save();

        if (null != callback)
        {
            callback();
        }
    }

    public void SetTimeScale(float scale)
    {
        Time.timeScale = scale;
    }
}
