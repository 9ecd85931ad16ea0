using UnityEngine;

// PLACEHOLDER (issue 4)
public class UpgradesHangarUIWidget : MonoBehaviour
{
    public void UpdateUpgrades(Jets jet, JetConfigurator config) { }
}
