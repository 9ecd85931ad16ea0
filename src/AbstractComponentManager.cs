/*
 * Base scene-component manager; subclasses implement Initialize and maintain the state
 * GetCurrentState reports.
 */
using UnityEngine;

public abstract class AbstractComponentManager : MonoBehaviour, IManager
{

    protected ManagerStates _currentState;

    public abstract void Initialize(System.Action callback);

    public ManagerStates GetCurrentState()
    {
        return _currentState;
    }
}
