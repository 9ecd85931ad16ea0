using UnityEngine;

/// <summary>
/// The Dev scene, the test scene a Unity project keeps beside the game's: the components that no
/// game scene holds, each on an object of its own (`dotnet run --project example -- Dev`).
/// </summary>
public static class DevScene
{
    public static void Build()
    {
        Make.Add<FPSCounter>("fpsCounter");
        Make.Add<testTransform>("testTransform");
        Make.Add<MoveForward>("moveForward");
        Make.Add<TestInstance>("testInstance").testAwake = Engine.Asset(() => Make.Add<TestAwake>("testAwake").gameObject);
        Make.Add<ShareTest>("shareTest");
        Make.Add<JsonTest>("jsonTest");

        var loop = Make.Add<TestloopSound>("testloopSound");
        loop.gameObject.AddComponent<AudioSource>();
        loop.hammer = AudioClip.Create("hammer", 1, 1, 44100, false);
        loop.drill1 = AudioClip.Create("drill1", 1, 1, 44100, false);
        loop.drill2 = AudioClip.Create("drill2", 1, 1, 44100, false);

        Make.Add<TestInput>("testInput");
        Make.Object("player").tag = "Player";
        Make.Add<AttachToPlayer>("attachToPlayer");
    }
}
