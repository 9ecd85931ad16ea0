using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The back key (Escape) as a stack: it calls only the handler subscribed last. Panels subscribe
/// when enabled and unsubscribe when disabled, so the panel on top answers.
/// </summary>
public class InputManager : AbstractComponentManager
{
    private readonly List<Action> backButtonStack = new List<Action>();

    public event Action OnBackButtonStackInvoke
    {
        add { backButtonStack.Add(value); }
        remove
        {
            int index = backButtonStack.LastIndexOf(value);
            if (index >= 0) backButtonStack.RemoveAt(index);
        }
    }

    public override void Initialize(Action callback)
    {
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Ready;
            Debug.Log("Input manager is ready.");
            if (callback != null) callback();
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && backButtonStack.Count > 0)
        {
            backButtonStack[backButtonStack.Count - 1]();
        }
    }
}
