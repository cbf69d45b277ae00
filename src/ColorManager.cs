using UnityEngine;

/// <summary>
/// Палитры игры
/// </summary>
public class ColorManager : MonoSingleton<ColorManager>
{
    #region переменные

    /// <summary>
    /// Tutorial checks: 0 not done, 1 done
    /// </summary>
    public Color[] _TutorialColors;

    /// <summary>
    /// Block colour by value: index value - 1
    /// </summary>
    public Color[] _blockColors;

    public Color[] _guiColors;

    /// <summary>
    /// Shop skins: 0 closed, 1 open
    /// </summary>
    public Color[] _skinsInShop;
    #endregion
}
