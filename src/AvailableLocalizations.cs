/// <summary>
/// Languages the game offers, as three-letter language codes.
/// </summary>
public enum AvailableLocalizations
{
    RUS,
    ENG,
    FRA,
    JPN,
    KOR,
    ZHO,
    SPA,
    ITA,
    POR,
    DEU
}
