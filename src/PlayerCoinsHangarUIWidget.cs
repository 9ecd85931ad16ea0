/*
 * Writes the player's coin total into a text field.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCoinsHangarUIWidget : MonoBehaviour
{
    [SerializeField] Text coinsText;
    
    //  ================================  PUBLIC  ================================

    public void UpdateCoins(int coins)
    {
        string coinsString;
        // Only totals above one million are shortened, using integer division: 2,345,678 shows as
        // 2345K.
        if (coins > 1000000)
        {
            coinsString = (coins / 1000).ToString() + "K";
        }
        else
        {
            coinsString = coins.ToString();
        }
        coinsText.text = coinsString;
    }
}
