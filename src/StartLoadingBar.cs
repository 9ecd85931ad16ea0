/*
 * Copies the managers' progress into the slider every frame, and does nothing while no managers
 * reference is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartLoadingBar : MonoBehaviour
{

    [SerializeField]
    private Slider slider;

    [SerializeField]
    private Managers managers;

    public void Update()
    {
        if (managers != null)
        {
            slider.value = managers.progress;
        }
    }
}
