/// <summary>
/// A part of the game UI that the game UI controller hands the running game mode.
/// </summary>
public interface IGameModeUIWidget
{
    void Initialize(AbstractComponentGameMode gameMode);
}
