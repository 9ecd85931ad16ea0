/*
 * Initialize reads both values from PlayerPrefs, and only while the state is still NotInitialize.
 * After that, each property setter updates the field, the saved key and, for effects, the
 * OnEffectsEnabled listeners together.
 */
using System;
using UnityEngine;

/// <summary>
/// The jet's control type and whether extra effects show; both saved. A new player gets the
/// joystick and the effects.
/// </summary>
public class SettingsManager : AbstractComponentManager
{
    private const string JET_CONTROL_TYPE = "JET_CONTROL_TYPE";
    private const string EFFECTS_ENABLED = "EFFECTS_ENABLED";

    /// <summary>
    /// The empty starting handler lets the setter invoke the event without a null check.
    /// </summary>
    public event Action<bool> OnEffectsEnabled = (a) => { };

    private JetControlType _jetControlType;
    private bool _enableEffects;

    public JetControlType jetControlType
    {
        get { return _jetControlType; }
        set
        {
            _jetControlType = value;
            PlayerPrefs.SetInt(JET_CONTROL_TYPE, (int)value);
        }
    }

    public bool enableEffects
    {
        get { return _enableEffects; }
        set
        {
            _enableEffects = value;
            PlayerPrefs.SetInt(EFFECTS_ENABLED, value ? 1 : 0);
            // The event fires on every set, even when the value did not change.
            OnEffectsEnabled(value);
        }
    }

    public override void Initialize(Action callback)
    {
        // A second call does nothing, and its callback never runs.
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Initialization;

            _jetControlType = (JetControlType)PlayerPrefs.GetInt(JET_CONTROL_TYPE, (int)JetControlType.Joystick);
            // Any stored value other than 1 reads as disabled.
            _enableEffects = PlayerPrefs.GetInt(EFFECTS_ENABLED, 1) == 1;

            _currentState = ManagerStates.Ready;
            Debug.Log("Settings manager is ready.");
            if (callback != null) callback();
        }
    }
}
