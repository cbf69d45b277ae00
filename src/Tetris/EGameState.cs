namespace Tetris
{
    /// <summary>
    /// Состояние игры
    /// </summary>
    public enum EGameState
    {
        MainMenu,
        Tutorial,
        Game,
        GameOver
    }
}
