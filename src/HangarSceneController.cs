using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Shows one jet of the hangar at a time, in Jets order, at the display point. The shown jet, once
/// owned, is the player's selected jet: the one a game is played with.
/// </summary>
public class HangarSceneController : MonoBehaviour
{
    public event Action<Jets, JetConfigurator> OnHangarJetSwitched = (a, b) => { };

    [SerializeField] private Transform jetPoint;

    private List<Jets> jets;
    private GameObject currentJet;

    public Jets selectedJet { get; private set; }
    public JetConfigurator currentJetConfig { get; private set; }

    //  ================================  PUBLIC  ================================

    public void SelectNextJet()
    {
        if (HasNextJet()) SwitchTo(jets[jets.IndexOf(selectedJet) + 1]);
    }

    public void SelectPrevJet()
    {
        if (HasPrevJet()) SwitchTo(jets[jets.IndexOf(selectedJet) - 1]);
    }

    public bool HasNextJet()
    {
        return jets.IndexOf(selectedJet) < jets.Count - 1;
    }

    public bool HasPrevJet()
    {
        return jets.IndexOf(selectedJet) > 0;
    }

    public void UpdateCurrentJetUpgrades()
    {
        if (currentJetConfig != null)
        {
            currentJetConfig.SetJetUpgrades(Managers.playerManager.GetJetUpgrades(selectedJet));
        }
    }

    //  ================================  PRIVATE  ================================

    private void Awake()
    {
        jets = Enum.GetValues(typeof(Jets)).Cast<Jets>().ToList();
        selectedJet = Managers.playerManager.selectedJet;
        ShowJet();
        Managers.playerManager.OnAvailableJetsChanged += OnAvailableJetsChanged;
    }

    private void SwitchTo(Jets jet)
    {
        selectedJet = jet;
        ShowJet();
        SelectIfOwned();
        OnHangarJetSwitched(selectedJet, currentJetConfig);
    }

    /// <summary>
    /// The previous copy goes; a jet with no prefab leaves no copy and a null config.
    /// </summary>
    private void ShowJet()
    {
        if (currentJet != null) Destroy(currentJet);
        currentJet = Managers.gameInstancesManager.GetPlayerJetForHangar(selectedJet);
        currentJetConfig = null;
        if (currentJet != null)
        {
            currentJet.transform.SetParent(jetPoint, false);
            currentJetConfig = currentJet.GetComponent<JetConfigurator>();
        }
    }

    private void SelectIfOwned()
    {
        if (Managers.playerManager.GetAvailableJets().Contains(selectedJet))
        {
            Managers.playerManager.selectedJet = selectedJet;
        }
    }

    private void OnAvailableJetsChanged(List<Jets> available)
    {
        SelectIfOwned();
    }

    private void OnDestroy()
    {
        if (Managers.playerManager != null)
        {
            Managers.playerManager.OnAvailableJetsChanged -= OnAvailableJetsChanged;
        }
    }
}
