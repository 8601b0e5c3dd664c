/*
 * Plays the game's sound effects: clips[(int)name] on one AudioSource, only while AllowPlay.
 */
using UnityEngine;

public class ScrSoundController : MonoBehaviour
{
    private static ScrSoundController _instance;
    /// <summary>
    /// Returns the object whose Awake ran last; before any Awake it searches the scene and caches
    /// the result, searching again while none is found.
    /// </summary>
    public static ScrSoundController Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ScrSoundController>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Static, so one flag serves every controller and outlives scene loads; while false Play does
    /// nothing, though ShutUp still stops the source.
    /// </summary>
    public static bool AllowPlay = true;

    public enum NameClip
    {
        Play,
        Hit,
        Dirt_hit,
        Footstep,
        Block,
        Expolsion,
        Enlighten_power,
        Door,
        Mind_find,
        Collect1,
        Error,
        Death,
        Damage,
        KillKharPosht
    }

    public AudioSource source;
    public AudioClip[] clips;

    void Awake()
    {
        _instance = this;
    }

    public void Play(NameClip _name)
    {
        if (!AllowPlay)
            return;
        // With one AudioSource, each call replaces the clip and cuts off any clip still sounding;
        // clips must follow NameClip's order.
        source.clip = clips[(int)_name];
        source.Play();
    }

    public void ShutUp()
    {
        source.Stop();
    }
}
