/// <summary>
/// A manager that Managers initializes in turn at start-up.
/// </summary>
public interface IManager
{
    void Initialize(System.Action callback);

    ManagerStates GetCurrentState();
}
