using UnityEngine;
using System;

/// <summary>
/// Plays the effect clips and mutes the music or the effects as the saved settings say. The
/// clips are blank placeholders named after AUDIOCLIP.
/// </summary>
public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private AudioSource _bgmSource;
    private AudioClip[] _clips;
    private bool _isEffectMute;

    protected override void Awake()
    {
        base.Awake();
        _bgmSource = GetComponent<AudioSource>();
        _clips = Array.ConvertAll((AUDIOCLIP[])Enum.GetValues(typeof(AUDIOCLIP)), clip => new AudioClip(clip.ToString()));
    }

    void Start()
    {
        SwitchBgm(SingletonMonoBehaviour<GameManager>.Instance.isBgm);
        SwitchEffect(SingletonMonoBehaviour<GameManager>.Instance.isEffect);
    }

    /// <summary>
    /// EFFECT_MASTER is the only group; it is muted by SwitchEffect(false).
    /// </summary>
    public void PlayOneshot(AUDIOMIXERGROUP group, AudioSource source, AUDIOCLIP clip)
    {
        if (_isEffectMute)
        {
            return;
        }
        source.PlayOneShot(_clips[(int)clip]);
    }

    public void SwitchBgm(bool value)
    {
        _bgmSource.mute = !value;
    }

    public void SwitchEffect(bool value)
    {
        _isEffectMute = !value;
    }
}
