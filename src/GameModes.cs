/// <summary>
/// The five game modes; each enemy jet keeps one in mode.
/// </summary>
public enum GameModes
{
    OneWayFlight,
    AirRings,
    Pursuit,
    Survival,
    FreeFlight
}
