using UnityEngine;

/// <summary>
/// Makes the prefabs and registers a builder for each scene that the scripts load.
/// </summary>
public static class Scenes
{
    public static readonly string[] Maps = { "DesertGameScene", "WinterGameScene", "OceanGameScene", "ForestGameScene", "NightGameScene" };

    public static void Register()
    {
        FlightPrefabs.Create();
        EnemyPrefabs.Create();
        GamePrefabs.Create();
        Engine.RegisterScene("Startup", StartupScene.Build);
        Engine.RegisterScene("Hangar", HangarScene.Build);
        Engine.RegisterScene("Dev", DevScene.Build);
        foreach (var map in Maps)
        {
            Engine.RegisterScene(map, MapScene.Build);
        }
    }
}
