/// <summary>
/// The two control types a jet is steered with: gyroscope or joystick.
/// </summary>
public enum JetControlType
{
    Gyroscope,
    Joystick
}
