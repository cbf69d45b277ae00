using UnityEngine;

/// <summary>
/// Звуки игры: one AudioSource per clip number
/// </summary>
public class SoundController : MonoSingleton<SoundController>
{
    #region энумераторы

    public enum ESoundClipID
    {
        EUI,
        EBlockPlace
    }
    #endregion

    #region переменные

    /// <summary>
    /// Источники звука, index = clip number
    /// </summary>
    [SerializeField]
    private AudioSource[] _audioSources;

    private bool _soundEnabled;

    /// <summary>
    /// Звук включен; switching mutes or unmutes every source
    /// </summary>
    public bool SoundEnabled
    {
        get { return _soundEnabled; }
        set
        {
            _soundEnabled = value;
            foreach (AudioSource source in _audioSources)
            {
                source.mute = !value;
            }
        }
    }
    #endregion

    public override void Init()
    {
        base.Init();
        SoundEnabled = SavingData.GetData("SoundEnable") == 1;
    }

    public void PlayClip(ESoundClipID clip)
    {
        PlayClip((int)clip);
    }

    public void PlayClip(int clip)
    {
        _audioSources[clip].Play();
    }

    public void PlayOneShotClip(int clip)
    {
        PlayOneShotClip(clip, clip);
    }

    /// <summary>
    /// Clip of one source played once on another
    /// </summary>
    public void PlayOneShotClip(int clip, int source)
    {
        _audioSources[source].PlayOneShot(_audioSources[clip].clip);
    }

    public void SetAudioSourcePitch(int source, float pitch)
    {
        _audioSources[source].pitch = pitch;
    }
}
