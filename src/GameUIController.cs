// PLACEHOLDER (issue 6)
public class GameUIController : AbstractGameUIController
{
    public override void SetGameModeInstance(AbstractComponentGameMode gameMode) { }
    public override void Initialize() { }
}
