/*
 * Handles both answers of the rating prompt and closes the window after either one.
 */
using UnityEngine;

public class RateWindow : MonoBehaviour
{
    public void YesButton()
    {
        // The saved flag stops the hangar from showing this window on later launches.
        PlayerPrefs.SetInt("RatePressed", 1);
        Application.OpenURL("market://details?id=com.jetfighter.aircraft.trafficairrace");
        gameObject.SetActive(false);
    }

    public void NoButton()
    {
        gameObject.SetActive(false);
    }
}
