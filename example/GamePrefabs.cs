using System.Collections.Generic;
using UnityEngine;

// PLACEHOLDER (issue 6): the game-mode prefabs and the game UI prefab.
public static class GamePrefabs
{
    public static List<GameplayManager.GameModesDescription> gameModes;
    public static AbstractGameUIController gameUI;

    public static void Create()
    {
        gameModes = new List<GameplayManager.GameModesDescription>();
    }
}
