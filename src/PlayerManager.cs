/*
 * Keeps the player's progress in fields that Initialize loads once, and writes each change
 * straight back to PlayerPrefs before raising the matching event. Coins change only through
 * SetCoins, the jet list only through SaveJets and upgrades only through SetJetUpgrades, so the
 * stored values and memory stay in step. The list and dictionary are null until Initialize runs,
 * so their accessors need it first.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's profile: coins, owned jets, upgrades of each jet and the selected jet, all kept in
/// PlayerPrefs (the jet list and the upgrades as Json.NET text).
/// </summary>
public class PlayerManager : AbstractComponentManager
{
    private const string COINS = "COINS";
    private const string AVAILABLE_JETS = "AVAILABLE_JETS";
    private const string JETS_UPGRADES = "JETS_UPGRADES";
    private const string SELECTED_JET = "SELECTED_JET";

    /// <summary>
    /// Each event starts with an empty handler, so raising it with no subscribers needs no null
    /// check.
    /// </summary>
    public event Action<int> OnCoinsChanged = (a) => { };
    public event Action<List<Jets>> OnAvailableJetsChanged = (a) => { };
    public event Action<Jets, JetUpgrades> OnJetWasUpgraded = (a, b) => { };

    private int coins;
    private List<Jets> availableJets;
    private Dictionary<Jets, JetUpgrades> jetsUpgrades;
    private Jets _selectedJet;

    public Jets selectedJet
    {
        get { return _selectedJet; }
        set
        {
            _selectedJet = value;
            PlayerPrefs.SetInt(SELECTED_JET, (int)value);
        }
    }

    /// <summary>
    /// A new profile has no coins, owns only the F-16 and has it selected.
    /// </summary>
    public override void Initialize(Action callback)
    {
        // A second call does nothing and does not invoke its callback.
        if (_currentState == ManagerStates.NotInitialize)
        {
            _currentState = ManagerStates.Initialization;

            coins = PlayerPrefs.GetInt(COINS, 0);
            availableJets = PlayerPrefs.HasKey(AVAILABLE_JETS)
                ? JsonConvert.DeserializeObject<List<Jets>>(PlayerPrefs.GetString(AVAILABLE_JETS))
                : new List<Jets> { Jets.F_16 };
            jetsUpgrades = PlayerPrefs.HasKey(JETS_UPGRADES)
                ? JsonConvert.DeserializeObject<Dictionary<Jets, JetUpgrades>>(PlayerPrefs.GetString(JETS_UPGRADES))
                : new Dictionary<Jets, JetUpgrades>();
            // The selectedJet setter stores this as the enum's int value.
            _selectedJet = (Jets)PlayerPrefs.GetInt(SELECTED_JET, (int)Jets.F_16);

            _currentState = ManagerStates.Ready;
            Debug.Log("Player manager is ready.");
            if (callback != null) callback();
        }
    }

    public int GetCoins()
    {
        return coins;
    }

    public void AddCoins(int coins)
    {
        SetCoins(this.coins + coins);
    }

    public void RemoveCoins(int coins)
    {
        SetCoins(this.coins - coins);
    }

    private void SetCoins(int coins)
    {
        // Example: with 500 coins, RemoveCoins(200) stores 300 and reports 300 to listeners.
        this.coins = coins;
        PlayerPrefs.SetInt(COINS, coins);
        OnCoinsChanged(coins);
    }

    public List<Jets> GetAvailableJets()
    {
        // Returns the live list, not a copy, so edits made through it are saved only by the next
        // AddJet or ClearAllJets.
        return availableJets;
    }

    public void AddJet(Jets jet)
    {
        // Nothing here stops duplicates; BuyJet checks ownership before calling this.
        availableJets.Add(jet);
        SaveJets();
    }

    public void ClearAllJets()
    {
        availableJets.Clear();
        SaveJets();
    }

    private void SaveJets()
    {
        PlayerPrefs.SetString(AVAILABLE_JETS, JsonConvert.SerializeObject(availableJets));
        OnAvailableJetsChanged(availableJets);
    }

    /// <summary>
    /// A copy of the saved levels (all 0 for a jet never upgraded), so a caller's changes stay
    /// unsaved until SetJetUpgrades.
    /// </summary>
    public JetUpgrades GetJetUpgrades(Jets jet)
    {
        JetUpgrades upgrades;
        if (jetsUpgrades.TryGetValue(jet, out upgrades))
        {
            return new JetUpgrades(upgrades.speedLevel, upgrades.controlLevel, upgrades.acelerationLevel);
        }
        return new JetUpgrades(0, 0, 0);
    }

    public void SetJetUpgrades(Jets jet, JetUpgrades upgrades)
    {
        // The passed object itself is kept, and the whole dictionary is saved again as one
        // Json.NET string on each call.
        jetsUpgrades[jet] = upgrades;
        PlayerPrefs.SetString(JETS_UPGRADES, JsonConvert.SerializeObject(jetsUpgrades));
        OnJetWasUpgraded(jet, upgrades);
    }
}
