// Stand-ins for the ad and social services (rewarded video, full-screen ads, leaderboard): no
// network here, so each answers from its own fields.
using System;
using UnityEngine;

/// <summary>Rewarded video. Tests and the example may set either field to false.</summary>
public class AdsManager : SingletonMonoBehaviour<AdsManager>
{
    public bool _isReady = true;
    public bool _isFinished = true;

    public bool GetAdReady()
    {
        return _isReady;
    }

    /// <summary>Calls back with whether the video was watched to the end.</summary>
    public void ShowAds(Action<bool> callback)
    {
        callback(_isFinished);
    }
}

/// <summary>Full-screen ads: no ad network, so none ever opens.</summary>
public class AdmobManager : SingletonMonoBehaviour<AdmobManager>
{
    public bool _isFullAdOpening { get; private set; }

    public bool SetFullBanner(bool value)
    {
        return false;
    }
}

/// <summary>Leaderboard: logs each score and keeps the highest.</summary>
public class SocialManager : SingletonMonoBehaviour<SocialManager>
{
    public long _bestScore { get; private set; }

    public void ReportScore(long score)
    {
        Debug.Log("ReportScore " + score);
        _bestScore = System.Math.Max(_bestScore, score);
    }
}
