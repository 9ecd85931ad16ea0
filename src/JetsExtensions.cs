/// <summary>
/// Display names of the jets for the hangar.
/// </summary>
public static class JetsExtensions
{
    public static string GetName(this Jets jet)
    {
        switch (jet)
        {
            case Jets.F_16: return "F-16";
            case Jets.MiG_29: return "MiG-29";
            case Jets.Su_27: return "Su-27";
            case Jets.F_22: return "F-22";
        }
        return jet.ToString();
    }

    /// <summary>
    /// Empty for a jet that has no NATO reporting name.
    /// </summary>
    public static string GetNatoName(this Jets jet)
    {
        switch (jet)
        {
            case Jets.MiG_29: return "Fulcrum";
            case Jets.Su_27: return "Flanker";
        }
        return string.Empty;
    }
}
