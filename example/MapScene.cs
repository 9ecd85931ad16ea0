using UnityEngine;

// PLACEHOLDER (issue 6): the scene of each of the five maps.
public static class MapScene
{
    public static void Build()
    {
    }
}
