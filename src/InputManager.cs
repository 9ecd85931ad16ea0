using System;

// PLACEHOLDER (issue 3)
public class InputManager : AbstractComponentManager
{
    public event Action OnBackButtonStackInvoke;

    public override void Initialize(Action callback) { }
}
