/// <summary>
/// A manager's stages; InAppManager's Initialize acts only from NotInitialize.
/// </summary>
public enum ManagerStates
{
    NotInitialize,
    Initialization,
    Ready
}
