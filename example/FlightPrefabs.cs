using System.Collections.Generic;
using UnityEngine;

// PLACEHOLDER (issue 5, player side): the jets, the camera, the destroy and flares colliders, the
// machine gun and the player's missile as prefabs.
public static class FlightPrefabs
{
    public static Dictionary<Jets, GameObject> jets;
    public static GameObject camera;
    public static GameObject destroyCollider;
    public static GameObject flaresCollider;
    public static GameObject machineGun;
    public static GameObject playerMissile;

    public static void Create()
    {
        jets = new Dictionary<Jets, GameObject>();
    }
}
