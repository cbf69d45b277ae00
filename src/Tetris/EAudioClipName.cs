namespace Tetris
{
    /// <summary>
    /// Clip numbers of the SoundController's sources used by name
    /// </summary>
    public enum EAudioClipName
    {
        SnipWinAppears = 11,
        SpinnerTik = 12
    }
}
