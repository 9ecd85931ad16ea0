/// <summary>
/// Special events a game mode can raise during play.
/// </summary>
public enum GameModeSpecialEvents
{
    misilleDodge,
    playerAttack,
    enemyDestroyed
}
