using UnityEngine;

// PLACEHOLDER (issue 3): the Startup scene.
public static class StartupScene
{
    public static void Build()
    {
    }
}
