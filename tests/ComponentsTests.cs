using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 29-32: the scene helpers on the map, the readouts and the dev scripts on the host's Dev
/// scene, and the link and angle rules they rest on.
/// </summary>
public class ComponentsTests
{
    [Fact]
    public void SceneHelpersKeepTheGroundAheadAndTheSkyRoundThePlayerAndAttachToIt()
    {
        Play.ToGame("freeFlightToggle");
        var player = GameObject.FindGameObjectWithTag("Player").transform;
        var sky = Host.Find<Transform>("skyDome");
        Assert.Equal("CameraHolder", sky.parent.tag);
        Assert.Equal(new Vector3(0, sky.localPosition.y, 0), sky.localPosition);

        // The first fragment leaps ahead of the last one when the player passes it.
        Play.Run("wait 12");
        Assert.Equal(new[] { 6000f, 2000f, 4000f }, Engine.Objects.Where(go => go.name == "groundFragment").Select(go => go.transform.position.z));
        var clouds = Host.Find<Transform>("cloudSphere");
        Assert.Equal(0f, clouds.position.y);
        Assert.InRange(player.position.z - clouds.position.z, 0f, 5f);
        // 1 degree a second since the map loaded, 19 seconds ago.
        Assert.InRange(clouds.eulerAngles.z, 18.5f, 19.5f);

        Host.Start("Dev");
        Play.Run("wait 0.1");
        Assert.Equal(Host.Find<Transform>("player"), Host.Find<Transform>("attachToPlayer").parent);
    }

    [Fact]
    public void DevSceneShowsTheFrameTimeAndTheTurningTransformAndMovesOnW()
    {
        Host.Start("Dev");
        Play.Run("wait 1");
        Assert.Contains("16.7 ms (60 fps)", GUI.labels);
        // 10 degrees a second about y.
        Assert.Contains("tight: (1.0, 0.0, -0.2)", GUI.labels);

        var mover = Host.Find<Transform>("moveForward");
        mover.rotation = Quaternion.Euler(0, 90, 0);
        Play.Run("key W", "wait 1");
        // 100 a second along its own forward for the one frame that W was down.
        Assert.Equal(100f / 60, mover.position.x, 0.001f);
    }

    [Fact]
    public void DevSceneLogsAwakeBeforeOkSharesRoundTripsAndLoopsSounds()
    {
        Host.Start("Dev");
        Play.Run("wait 6.1");
        var log = Debug.history;
        Assert.True(log.IndexOf("Test awake") < log.IndexOf("OK"));
        Assert.Contains("1", log);
        Assert.Equal(new[]
        {
            "https://fb.com/sharer.php?u=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.example.skygame",
            "https://vk.com/share.php?url=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.example.skygame&title=wdwdwdwd&noparse=False",
            "https://twitter.com/intent/tweet?text=&url=https%3A%2F%2Fplay.google.com%2Fstore%2Fapps%2Fdetails%3Fid%3Dcom.example.skygame",
            "https://twitter.com/intent/tweet?text=",
        }, Application.openedUrls);

        // One loop is hammer + drill 1, hammer, hammer + drill 2, every 3.8 s.
        Assert.Equal(new[] { "hammer", "drill1", "hammer", "hammer", "drill2", "hammer", "drill1", "hammer", "hammer", "drill2" },
            Host.Find<AudioSource>("testloopSound").played.Select(clip => clip.name));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SharingRejectsANullUrlAndEscapesAndAnglesMapToSigned180()
    {
        Engine.Reset();
        EzSharing.VKShare("https://a.b/c d?x=1&y=2", "Q&A #1", "1+1");
        EzSharing.TwitterShare("https://a.b/?x=1&y=2", "Q&A #1");
        EzSharing.FacebookShare(string.Empty);
        EzSharing.FacebookShare(null);
        EzSharing.VKShare(null);
        Assert.Equal(new[]
        {
            "https://vk.com/share.php?url=https%3A%2F%2Fa.b%2Fc%20d%3Fx%3D1%26y%3D2&title=Q%26A%20%231&description=1%2B1&noparse=False",
            "https://twitter.com/intent/tweet?text=Q%26A%20%231&url=https%3A%2F%2Fa.b%2F%3Fx%3D1%26y%3D2",
            "https://fb.com/sharer.php?u=",
        }, Application.openedUrls);
        Assert.Equal(2, Debug.history.Count(line => line == "URL can't be null"));

        Assert.Equal(-45f, GeometryUtils.Angle360ToSigned180(315));
        Assert.Equal(5f, GeometryUtils.Angle360ToSigned180(725));
        Assert.Equal(180f, GeometryUtils.Angle360ToSigned180(180));
        Assert.Equal(-30f, GeometryUtils.Angle360ToSigned180(-30));
    }
}
