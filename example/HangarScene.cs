using UnityEngine;

// PLACEHOLDER (issue 4): the Hangar scene.
public static class HangarScene
{
    public static void Build()
    {
    }
}
