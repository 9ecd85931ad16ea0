/*
 * Shows a jet's name, its max speed with any upgrade bonus, and whether it has the loop and flares
 * abilities. A jet with a NATO name gets a smaller title plus a NATO label instead of the single
 * big title.
 */
using UnityEngine;
using UnityEngine.UI;

public class JetInfoHangarUIWidget : MonoBehaviour
{
    [SerializeField] private Text bigName;
    [SerializeField] private Text smallName;
    [SerializeField] private Text natoName;
    [SerializeField] private Text maxSpeedText;
    [SerializeField] private Image loopImage;
    [SerializeField] private Image flaresImage;
    [SerializeField] private Color bonusSpeedColor;
    [SerializeField] private Color haveAbilityColor = Color.white;
    [SerializeField] private Color dontHaveAbilityColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    //  ================================    PUBLIC    ================================

    public void UpdateInfo(Jets jet, string maxSpeed, string bonusSpeed, bool haveLoop, bool haveFlares)
    {
        // A null or empty NATO name selects the single big title.
        if (string.IsNullOrEmpty(jet.GetNatoName()))
        {
            bigName.gameObject.SetActive(true);
            smallName.gameObject.SetActive(false);
            natoName.gameObject.SetActive(false);
            bigName.text = jet.GetName();
            maxSpeedText.text = FormatSpeed(maxSpeed, bonusSpeed);
        }
        else
        {
            bigName.gameObject.SetActive(false);
            smallName.gameObject.SetActive(true);
            natoName.gameObject.SetActive(true);
            smallName.text = jet.GetName();
            natoName.text = FormatNatoName(jet.GetNatoName());
            maxSpeedText.text = FormatSpeed(maxSpeed, bonusSpeed);
        }
        
        // The ability icons are never hidden. They are tinted by haveAbilityColor when present and
        // by dontHaveAbilityColor (half-transparent grey by default) when absent.
        if (haveLoop)
        {
            loopImage.color = haveAbilityColor;
        }
        else
        {
            loopImage.color = dontHaveAbilityColor;
        }

        if (haveFlares)
        {
            flaresImage.color = haveAbilityColor;
        }
        else
        {
            flaresImage.color = dontHaveAbilityColor;
        }
    }

    //  ================================    PRIVATE    ===============================

    private string FormatNatoName(string name)
    {
        return "NATO: " + name;
    }

    private string FormatSpeed(string maxSpeed, string bonusSpeed)
    {
        // With max 900 and bonus 150 this gives "Max speed: 900", then " + 150" inside a rich-text
        // color tag built from bonusSpeedColor, then "  km/h". Without a bonus it gives "Max
        // speed: 900 km/h".
        return "Max speed: " + maxSpeed + (string.IsNullOrEmpty(bonusSpeed) ? " km/h" : 
            " <color=#" + ColorUtility.ToHtmlStringRGBA(bonusSpeedColor) + "> + " + bonusSpeed + "</color>  km/h");
    }
}
