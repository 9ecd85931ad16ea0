using UnityEngine;

// PLACEHOLDER (issue 4)
public class CoinsReceivedPanel : MonoBehaviour
{
    public void Show(int coins) { }
    public void Hide() { }
}
