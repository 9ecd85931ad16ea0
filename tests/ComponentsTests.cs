using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 29-32: the scene helpers, the readouts and the dev scripts, each on a scene object of its
/// own, and the link and angle rules they rest on.
/// </summary>
public class ComponentsTests
{
    private static T Object<T>(string name, Vector3 position, string tag = "Untagged") where T : Component
    {
        var go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    private static BoxCollider Box(GameObject go, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = trigger;
        return box;
    }

    [Fact]
    public void SceneHelpersRelocateRotateAttachAndFollow()
    {
        GroundFragmentRelocation tile = null, tileWithTarget = null;
        GameObject player = null, target = null, holder = null;
        FollowToTarget follower = null;
        CloudSpereRotator clouds = null;
        AttachToPlayer attached = null;
        AttachToCamera onCamera = null;
        Play.Scene(() =>
        {
            // Both tiles stand where an enemy already is and where the player will come.
            tile = Object<GroundFragmentRelocation>("tile", new Vector3(0, 0, 100));
            tile.relocationVector = new Vector3(0, 0, 1000);
            Box(tile.gameObject, true).size = new Vector3(10, 10, 10);
            tileWithTarget = Object<GroundFragmentRelocation>("tileWithTarget", new Vector3(0, 0, 100));
            tileWithTarget.relocationVector = new Vector3(0, 0, 500);
            target = new GameObject("target");
            tileWithTarget.target = target;
            Box(tileWithTarget.gameObject, true).size = new Vector3(10, 10, 10);
            Box(new GameObject("enemy") { tag = "Enemy" }, false).transform.position = new Vector3(0, 0, 100);
            player = new GameObject("player") { tag = "Player" };
            player.transform.position = new Vector3(0, 0, 80);
            Box(player, false);
            holder = new GameObject("holder") { tag = "CameraHolder" };
            holder.transform.position = new Vector3(5, 5, 5);
            follower = Object<FollowToTarget>("follower", new Vector3(1, 2, 3));
            follower.targetTag = "Player";
            follower.Y = false;
            follower.offset = new Vector3(0, 0, -10);
            clouds = Object<CloudSpereRotator>("clouds", Vector3.zero);
            attached = Object<AttachToPlayer>("attached", Vector3.zero);
            onCamera = Object<AttachToCamera>("onCamera", new Vector3(7, 2, 7));
        });
        Engine.Run(1);
        player.transform.position = new Vector3(0, 0, 100);
        Engine.Step();

        Assert.Equal(new Vector3(0, 0, 1100), tile.transform.position);
        Assert.Equal(new Vector3(0, 0, 100), tileWithTarget.transform.position);
        Assert.Equal(new Vector3(0, 0, 500), target.transform.position);
        Assert.Equal(player.transform, attached.transform.parent);
        Assert.Equal(holder.transform, onCamera.transform.parent);
        Assert.Equal(new Vector3(0, onCamera.transform.localPosition.y, 0), onCamera.transform.localPosition);
        Assert.Equal(new Vector3(0, 2, 90), follower.transform.position);
        Assert.InRange(clouds.transform.eulerAngles.z, 0.9f, 1.1f);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ReadoutsAndMoveForward()
    {
        MoveForward mover = null;
        testTransform turner = null;
        Play.Scene(() =>
        {
            Object<FPSCounter>("fps", Vector3.zero);
            turner = Object<testTransform>("turner", Vector3.zero);
            mover = Object<MoveForward>("mover", Vector3.zero);
        });
        Engine.Run(1);
        Assert.Contains("16.7 ms (60 fps)", GUI.labels);
        Assert.Contains(GUI.labels, label => label.StartsWith("tight: "));
        Assert.InRange(turner.transform.eulerAngles.y, 9.5f, 10.5f);

        Input.SetKey(KeyCode.W, true);
        Engine.Run(0.5f);
        Assert.InRange(mover.transform.position.z, 49f, 51f);
        Input.SetKey(KeyCode.W, false);
        Engine.Run(0.5f);
        Assert.InRange(mover.transform.position.z, 49f, 51f);
    }

    [Fact]
    public void DevScriptsLogShareRoundTripAndLoopSounds()
    {
        AudioSource source = null;
        TestloopSound loop = null;
        Play.Scene(() =>
        {
            var prefab = Engine.Asset(() => new GameObject("awake", typeof(TestAwake)));
            Object<TestInstance>("instance", Vector3.zero).testAwake = prefab;
            Object<JsonTest>("json", Vector3.zero);
            Object<ShareTest>("share", Vector3.zero);
            Object<TestInput>("input", Vector3.zero);
            loop = Object<TestloopSound>("loop", Vector3.zero);
            source = loop.gameObject.AddComponent<AudioSource>();
            loop.hammer = AudioClip.Create("hammer", 1, 1, 44100, false);
            loop.drill1 = AudioClip.Create("drill1", 1, 1, 44100, false);
            loop.drill2 = AudioClip.Create("drill2", 1, 1, 44100, false);
        });
        Engine.Run(0.1f);
        var log = Debug.history;
        Assert.True(log.IndexOf("Test awake") < log.IndexOf("OK"));
        Assert.Contains("1", log);
        Assert.Single(Application.openedUrls);

        Engine.Run(2);
        Assert.Equal(2, Application.openedUrls.Count);
        Engine.Run(4.1f);
        Assert.Equal(new[]
        {
            "https://fb.com/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.skygame",
            "https://vk.com/share.php?url=https://play.google.com/store/apps/details?id=com.example.skygame&title=wdwdwdwd&noparse=False",
            "https://twitter.com/intent/tweet?text=&url=https://play.google.com/store/apps/details?id=com.example.skygame",
            "https://twitter.com/intent/tweet?text=",
        }, Application.openedUrls);

        // One loop is hammer + drill 1, hammer, hammer + drill 2, every 3.8 s.
        Assert.Equal(new[] { "hammer", "drill1", "hammer", "hammer", "drill2", "hammer", "drill1" },
            source.played.Take(7).Select(clip => clip.name));
        Assert.Equal(10, source.played.Count);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SharingLinksAndAngles()
    {
        Engine.Reset();
        EzSharing.VKShare("https://a.b/c d");
        EzSharing.TwitterShare("https://a.b", "hi");
        EzSharing.FacebookShare(string.Empty);
        EzSharing.FacebookShare(null);
        EzSharing.VKShare(null);
        Assert.Equal(new[]
        {
            "https://vk.com/share.php?url=https://a.b/c%20d&noparse=False",
            "https://twitter.com/intent/tweet?text=hi&url=https://a.b",
            "https://fb.com/sharer.php?u=",
        }, Application.openedUrls);
        Assert.Equal(2, Debug.history.Count(line => line == "URL can't be null"));

        Assert.Equal(-45f, GeometryUtils.Angle360ToSigned180(315));
        Assert.Equal(5f, GeometryUtils.Angle360ToSigned180(725));
        Assert.Equal(180f, GeometryUtils.Angle360ToSigned180(180));
        Assert.Equal(-30f, GeometryUtils.Angle360ToSigned180(-30));
    }
}
