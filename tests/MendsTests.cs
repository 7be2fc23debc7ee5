/*
 * Four end-to-end checks that each build a small level from code through Play.Level, advance
 * frames with Host.Step and assert on the resulting scene. The checks cover loading the following
 * level from a safe last-puzzle checkpoint, the plunge hint switching on and off around gun hits,
 * the camera gliding to a zone's preview camera and back, and tapping to shoot and then release
 * the rope. Private fields are set through Host.Set before the first step. PlayerPrefs are seeded
 * after the level is built.
 */
using System;
using UnityEngine;
using Xunit;

public class MendsTests
{
    /// <summary>
    /// Compares by distance under 0.01 rather than exact equality, since the camera glides toward
    /// its goal frame by frame; on failure the message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
    }

    [Fact]
    public void ASafeLastPuzzleLoadsTheNextLevelAndItsNextLevelGoesWithTheOldOne()
    {
        Play.Level(() =>
        {
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            new GameObject("TheFear", typeof(TheFear));
            NextLevel next = new GameObject("NextLevel").AddComponent<NextLevel>();
            next.nextLevel = "Next";
            next.lastPuzzleCheckpoint = Levels.Trigger("Checkpoint", Vector3.zero, Vector3.one).AddComponent<Checkpoint>();
            // Marks the last-puzzle checkpoint safe through its private field, which is the case
            // this test puts LoadNextLevel through.
            Host.Set(next.lastPuzzleCheckpoint, "_safe", true);
        });
        // Registers the level named by next.nextLevel so loading it has something to build; it
        // holds only a PlayerEvents.
        Host.RegisterLevel("Next", () => new GameObject("PlayerEvents", typeof(PlayerEvents)));
        // A stored checkpoint id is seeded so the test can see it removed once the next level has
        // loaded.
        PlayerPrefs.SetInt("lastCheckpointId", 1);
        Host.Step(1);

        NextLevel.LoadNextLevel(0);
        // The loaded level name and the removed key are checked only after two frames have run.
        Host.Step(2);
        Assert.Equal("Next", Application.loadedLevelName);
        Assert.False(PlayerPrefs.HasKey("lastCheckpointId"));
        // The old level's NextLevel was destroyed with it: none is left to call on.
        Assert.Throws<NullReferenceException>(() => NextLevel.LoadNextLevel(0));
    }

    [Fact]
    public void HittingTheNextBookshelfEndsThePlungeHint()
    {
        TutorialPlunge plunge = null;
        SwitchTexture hint = null;
        Play.Level(() =>
        {
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            new GameObject("Boy", typeof(Character));
            plunge = new GameObject("Bookshelf").AddComponent<TutorialPlunge>();
            GameObject next = Levels.Box("NextBookshelf", new Vector3(5, 0, 0), Vector3.one);
            next.AddComponent<PlayerInteractionDistance>();
            hint = next.AddComponent<SwitchTexture>();
            Host.Set(plunge, "_nextBookshelf", next);
        });
        Host.Step(1);
        // The hint starts disabled; the first gun hit on the plunge bookshelf enables it, and a
        // hit on the next bookshelf itself disables it again within five frames.
        Assert.False(hint.enabled);

        PlayerEvents.Instance.GunHitObject(plunge.gameObject);
        Host.Step(1);
        Assert.True(hint.enabled);
        PlayerEvents.Instance.GunHitObject(hint.gameObject);
        Host.Step(5);
        Assert.False(hint.enabled);
    }

    [Fact]
    public void CameraGlidesToAZonesPreviewWhileTheBoyIsInsideIt()
    {
        Play.Level(() =>
        {
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            new GameObject("TouchManager", typeof(TouchManager));
            Levels.BuildBoy(Vector3.zero);
            new GameObject("TheFear", typeof(TheFear));
            Levels.MainCamera(Vector3.zero).gameObject.AddComponent<CameraMovement>();
            Camera preview = new GameObject("Preview").AddComponent<Camera>();
            preview.transform.position = new Vector3(10, 2, -8);
            // The zone is centred at x=10, so moving the boy to (10, 0, 0) puts him inside it and
            // moving him to x=20 takes him out.
            Levels.Trigger("CameraZone", new Vector3(10, 1, 0), new Vector3(4, 4, 1)).AddComponent<CameraZone>().preview = preview;
        });
        Transform boy = Character.Instance.transform, camera = Camera.main.transform;
        Host.Step(1);

        boy.position = new Vector3(10, 0, 0);
        Host.Step(60);
        Near(new Vector3(10, 2, -8), camera.position);
        boy.position = new Vector3(20, 0, 0);
        Host.Step(60);
        // Outside the zone the camera settles 3 up and 8 back from a boy at (20, 0, 0).
        Near(new Vector3(20, 3, -8), camera.position);
    }

    [Fact]
    public void TapOnABlockShootsTheRopeAndATapOnTheBlockItHangsOnLetsGo()
    {
        Play.Level(() =>
        {
            BuildJobsTests.RopeLevel();
            Levels.MainCamera(new Vector3(0, 3, -10));
        });
        int shots = 0, jumps = 0;
        PlayerEvents.Instance.OnShootGun += () => shots++;
        PlayerEvents.Instance.OnJumpOffRope += () => jumps++;
        Host.Step(1);

        // The shot must leave exactly one ShootGun and the rope in use before the tap below.
        BuildJobsTests.ShootAtBlock();
        Assert.Equal(1, shots);
        Assert.True(Character.Instance.Rope.IsInUse);

        // A tap on the block the rope hangs on lets go instead of shooting again: jumps becomes 1
        // while shots stays 1.
        Play.Tap(GameObject.Find("Block").transform.position);
        Assert.Equal(1, jumps);
        Assert.Equal(1, shots);
        Assert.False(Character.Instance.Rope.IsInUse);
    }
}
