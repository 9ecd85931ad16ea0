using UnityEngine;

// PLACEHOLDER (issue 4)
public class RewardsPanel : MonoBehaviour
{
    public void Show(int score, int coins) { }
    public void Hide() { }
}
