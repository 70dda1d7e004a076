using UnityEngine;

/// <summary>
/// Holds the confetti that a new best plays over the result popup.
/// </summary>
public class UICapsule : SingletonMonoBehaviour<UICapsule>
{
    public ParticleSystem _paperParticle;
}
