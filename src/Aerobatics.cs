/// <summary>
/// Names the aerobatic manoeuvres; NONE stands for no manoeuvre.
/// </summary>
public enum Aerobatics
{
    NONE,
    BarrelRoll,
    Loop
}
