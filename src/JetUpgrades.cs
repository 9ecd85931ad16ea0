/// <summary>
/// Upgrade levels of one jet. Saved by PlayerManager as Json.NET text.
/// </summary>
public class JetUpgrades
{
    public int speedLevel;
    public int controlLevel;
    public int acelerationLevel;

    public JetUpgrades(int speedLevel, int controlLevel, int acelerationLevel)
    {
        this.speedLevel = speedLevel;
        this.controlLevel = controlLevel;
        this.acelerationLevel = acelerationLevel;
    }
}
