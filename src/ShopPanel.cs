using UnityEngine;

// PLACEHOLDER (issue 4)
public class ShopPanel : MonoBehaviour
{
    public void Show() { }
    public void Hide() { }
}
