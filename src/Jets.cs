/// <summary>
/// The player's jets, in hangar order.
/// </summary>
public enum Jets
{
    F_16,
    MiG_29,
    Su_27,
    F_22
}
