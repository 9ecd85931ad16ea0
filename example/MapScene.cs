using UnityEngine;

/// <summary>
/// The scene of each of the five maps (one builder): the game environment with the player's spawn
/// point, the ground in fragments that leapfrog ahead of the player, and the sky and clouds that
/// stay round the player.
/// </summary>
public static class MapScene
{
    private const int Fragments = 3;
    private const float FragmentLength = 2000;

    public static void Build()
    {
        var environment = Make.Add<SimpleGameEnvironment>("gameEnvironment");
        // Above the ground, facing +z.
        var spawn = Make.Object("playerSpawnPosition", environment.transform);
        spawn.transform.position = new Vector3(0, 60, 0);
        Make.Set(environment, "_playerSpawnPosition", spawn.transform);

        for (int i = 0; i < Fragments; i++)
        {
            // The solid ground, tagged "Ground": the jet dies on it. Its top is at y 0, well below
            // the flight corridor.
            var ground = Make.Add<BoxCollider>("groundFragment", environment.transform);
            ground.gameObject.tag = "Ground";
            ground.transform.position = new Vector3(0, -5, i * FragmentLength);
            ground.size = new Vector3(4000, 10, FragmentLength);
            // A trigger across the corridor, half a fragment past this fragment's far end: when the
            // player passes it, this fragment (now behind) moves ahead of the last one, and the
            // trigger with it.
            var relocation = Make.Add<GroundFragmentRelocation>("groundRelocationTrigger", ground.transform);
            relocation.transform.localPosition = new Vector3(0, 65, FragmentLength);
            relocation.target = ground.gameObject;
            relocation.relocationVector = new Vector3(0, 0, Fragments * FragmentLength);
            var trigger = relocation.gameObject.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            trigger.size = new Vector3(400, 400, 200);
        }

        var clouds = Make.Add<CloudSpereRotator>("cloudSphere", environment.transform);
        var follow = clouds.gameObject.AddComponent<FollowToTarget>();
        follow.targetTag = "Player";
        follow.Y = false;
        Make.Add<AttachToCamera>("skyDome");
    }
}
