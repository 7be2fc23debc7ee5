/*
 * Covers checkpoints, saving, socks and light, puzzles, tutorials, the boss fight and the level
 * exit by building scenes from composed helpers. Actors places the boy, the Fear and the camera.
 * FearLevel adds numbered checkpoints. PuzzleLevel, SockLevel and BossLevel build on these. Tests
 * move the boy and the Fear by setting their positions, then advance frames with Host.Step. The
 * static _light always holds the most recent light made by Light, so a test can switch it off or
 * move it later. BossFight relies on the prefab and asset registrations that BossLevel makes.
 */
using System;
using UnityEngine;
using Xunit;

public class FearPuzzleTests
{
    static void Actors(float boyX, float fearX)
    {
        new GameObject("PlayerEvents", typeof(PlayerEvents));
        new GameObject("TouchManager", typeof(TouchManager));
        Levels.MainCamera(new Vector3(0, 2, -10));
        Levels.BuildBoy(new Vector3(boyX, 0, 0));
        Levels.BuildFear(new Vector3(fearX, 0, 0));
    }

    // Checkpoints in the container's order, id i at x = 6i, and their controller.
    static void FearLevel(float boyX, float fearX, params int[] ids)
    {
        Actors(boyX, fearX);
        Transform container = new GameObject("Checkpoints").transform;
        foreach (int id in ids)
        {
            Checkpoint(id, container);
        }
        new GameObject("CheckPointController", typeof(CheckPointController));
    }

    static Checkpoint Checkpoint(int id, Transform parent = null)
    {
        // The trigger is 2 wide and 3 high, centred at x = 6 × id, y = 1. A boy or Fear teleported
        // to x = 6 lands inside checkpoint 1, and x = 12 lands inside checkpoint 2.
        GameObject go = Levels.Trigger("Checkpoint " + id, new Vector3(6 * id, 1, 0), new Vector3(2, 3, 1), parent);
        Checkpoint checkpoint = go.AddComponent<Checkpoint>();
        Host.Set(checkpoint, "_id", id);
        // A single empty hint slot gives the checkpoint one hint to show.
        go.AddComponent<HintTalkSystem>()._hints = new string[1];
        return checkpoint;
    }

    static void BoyTo(float x)
    {
        Character.Instance.transform.position = new Vector3(x, 0, 0);
    }

    static void FearTo(float x)
    {
        TheFear.Instance.transform.position = new Vector3(x, 0, 0);
    }

    static Checkpoint Find(int id)
    {
        return GameObject.Find("Checkpoint " + id).GetComponent<Checkpoint>();
    }

    static LightSource _light;

    /// <summary>
    /// Each call replaces _light, so after two calls only the second light can be reached through
    /// the field.
    /// </summary>
    static LightSource Light(Vector3 position, bool on)
    {
        _light = new GameObject("Light").AddComponent<LightSource>();
        _light.transform.position = position;
        _light.enabled = on;
        return _light;
    }

    // Checkpoint 1's puzzle: socks at x = 9 and secondX, a light at x = 7 on the first.
    static Sock[] PuzzleLevel(float fearX, float secondX)
    {
        Sock[] socks = null;
        Play.Level(() =>
        {
            FearLevel(9, fearX, 1);
            Find(1).gameObject.AddComponent<PuzzleComplete>();
            socks = new Sock[] { Levels.BuildSock(new Vector3(9, 1, 0)), Levels.BuildSock(new Vector3(secondX, 1, 0)) };
            Find(1).gameObject.AddComponent<SocksDefeatedCondition>().socks = socks;
            Light(new Vector3(7, 1, 0), true);
        });
        return socks;
    }

    static Sock SockLevel(Vector3 position)
    {
        Sock sock = null;
        Play.Level(() =>
        {
            Actors(-10, -5);
            sock = Levels.BuildSock(position);
            Light(new Vector3(7, 1, 0), true);
        });
        return sock;
    }

    static GameObject Child(Component parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent.transform;
        return go;
    }

    // A hidden tutorial arrow with its script and "Rotating" trail.
    static void Arrow(Component parent, string name, Type script)
    {
        GameObject arrow = Child(parent, name, typeof(MeshRenderer), script);
        arrow.renderer.enabled = false;
        Child(arrow.transform, "Rotating", typeof(TrailRenderer));
    }

    /// <summary>
    /// Presses, moves horizontally by the given pixels and releases, with a frame after each step.
    /// A negative value swipes left.
    /// </summary>
    static void Swipe(float pixels)
    {
        Host.PressTouch(new Vector2(300, 300));
        Host.Step(1);
        Host.MoveTouch(new Vector2(300 + pixels, 300));
        Host.Step(1);
        Host.ReleaseTouch();
        Host.Step(1);
    }

    static bool Playing(string clip)
    {
        // True if any AudioSource in the scene is playing a clip with this name.
        return Array.Exists(GameObject.FindObjectsOfType(typeof(AudioSource)), o => ((AudioSource)o).isPlaying && ((AudioSource)o).clip.name == clip);
    }

    static string Subtitle()
    {
        return GameObject.Find("Subtitles").GetComponent<TextMesh>().text;
    }

    // No hints: no tutorial; noSave "true": Globals.SaveGame keeps no CONTINUE keys.
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void FearEnteringAnUnsafeCheckpointIsScaredStartsItsHintAndSavesIt(bool hints, bool noSave)
    {
        // The Fear starts at x = -2, outside checkpoint 1, and is then teleported to x = 6, inside
        // it.
        Play.Level(() => FearLevel(0, -2, 1));
        Find(1).GetComponent<HintTalkSystem>()._hints = new string[hints ? 1 : 0];
        PlayerPrefs.SetString("noSave", noSave ? "true" : "false");
        // Scared is cleared first, so the assertion below shows that entering the checkpoint set
        // it.
        TheFear.Instance.Scared = false;
        FearTo(6);
        Host.Step(2);

        Assert.True(TheFear.Instance.Scared);
        Assert.Equal(hints, TheFear.Instance.GetComponent<TutorialHint>().startTutorial);
        Assert.Equal(1, PlayerPrefs.GetInt("lastCheckpointId"));
        Assert.Equal("false", PlayerPrefs.GetString("lastCheckpointSafe"));
        // With noSave set to "true", the CONTINUE keys and currentLevel stay unset and read back
        // as 0 and "". "Test" is the name of the level that Play.Level loads.
        Assert.Equal(noSave ? 0 : 1, PlayerPrefs.GetInt("CONTINUE_lastCheckpointId"));
        Assert.Equal(noSave ? "" : "Test", PlayerPrefs.GetString("CONTINUE_currentLevel"));
        Assert.Equal(noSave ? "" : "Test", PlayerPrefs.GetString("currentLevel"));
    }

    [Fact]
    public void DyingReloadsAtTheSavedCheckpointWithTheEarlierOnesSafe()
    {
        // The checkpoints sit at x = 18, 6 and 12 in container order 3, 1, 2. The Fear passes 1
        // and then 2, so 2 is the saved one.
        Play.Level(() => FearLevel(0, -2, 3, 1, 2));
        FearTo(6);
        Host.Step(2);
        FearTo(12);
        Host.Step(2);

        Character.Instance.Die();
        Host.Step(1);
        // The boy respawns at checkpoint 2's centre, (12, 1, 0), and the Fear respawns one unit to
        // its left at y = 0.
        Assert.Equal(new Vector3(12, 1, 0), Character.Instance.transform.position);
        Assert.Equal(new Vector3(11, 0, 0), TheFear.Instance.transform.position);
        // Safety follows the ids, not the container order. Only id 1, which is lower than the
        // saved id 2, becomes safe.
        Assert.True(Find(1).Safe && !Find(2).Safe && !Find(3).Safe);

        // With the save marked safe, the next death also makes checkpoint 2 safe.
        PlayerPrefs.SetString("lastCheckpointSafe", "true");
        Character.Instance.Die();
        Assert.True(Find(2).Safe && !Find(3).Safe);
    }

    [Fact]
    public void DoNotDestroyOnLoadKeepsOnlyASafeCheckpointOverALevelLoad()
    {
        Play.Level(() =>
        {
            // Only checkpoint 1 is safe, and both checkpoints carry DoNotDestroyOnLoad, so the
            // load tells the two apart by safety alone.
            Host.Set(Checkpoint(1), "_safe", true);
            Find(1).gameObject.AddComponent<DoNotDestroyOnLoad>();
            Checkpoint(2).gameObject.AddComponent<DoNotDestroyOnLoad>();
        });
        Host.RegisterLevel("Next", () => { });
        Application.LoadLevel("Next");

        Assert.NotNull(GameObject.Find("Checkpoint 1"));
        Assert.Null(GameObject.Find("Checkpoint 2"));
    }

    [Fact]
    public void LightingEverySockOnceTheFearIsThereCompletesThePuzzleAndCalmsTheFear()
    {
        // The socks are at x = 9 and 10, both ahead of the light at x = 7. The Fear at x = -2 has
        // not reached checkpoint 1 yet.
        Sock[] socks = PuzzleLevel(-2, 10);
        PuzzleComplete puzzle = Find(1).GetComponent<PuzzleComplete>();
        Host.Step(5);
        // Both socks are lit, but the puzzle waits for the Fear to be inside the checkpoint.
        Assert.False(puzzle.completed);

        FearTo(6);
        Host.Step(1);
        Assert.True(puzzle.completed && Find(1).Safe);
        // Completing the puzzle also saves the checkpoint as safe.
        Assert.Equal("true", PlayerPrefs.GetString("lastCheckpointSafe"));

        Host.Step(2);
        Assert.False(TheFear.Instance.Scared);
        // Once calmed, the Fear walks again, as its animator's walk parameter shows.
        Assert.True(TheFear.Instance.GetComponent<Animator>().GetFloat("walkFloat") > 0);

        // Killed: harmless without the light.
        _light.enabled = false;
        Host.Step(20);
        // Twenty frames without the light are more than the 10 after which an unsolved sock
        // recovers, yet both stay hit once the puzzle is complete.
        Assert.True(socks[0].IsHit && socks[1].IsHit);
    }

    /// <summary>
    /// The light is at (7, 1). A sock at (9, 1) is lit. A sock at x = 5, on the other side of the
    /// light, is not, and neither is one raised to y = 2.5.
    /// </summary>
    [Theory]
    [InlineData(9, 1, true)]
    [InlineData(5, 1, false)]
    [InlineData(9, 2.5f, false)]
    public void ASockInTheLightConeIsHarmlessUntilTenFramesAfterTheLightLeaves(float x, float y, bool lit)
    {
        Sock sock = SockLevel(new Vector3(x, y, 0));
        Host.Step(1);
        Assert.Equal(lit, sock.IsHit);

        _light.enabled = false;
        // The lit state lasts through 10 frames with the light off and clears on the eleventh.
        Host.Step(10);
        Assert.Equal(lit, sock.IsHit);
        Host.Step(1);
        Assert.False(sock.IsHit);
    }

    [Fact]
    public void EachTapTogglesALightSwitchOnOff()
    {
        LightSwitchOnOff onOff = null;
        Play.Level(() =>
        {
            Actors(0, -10);
            onOff = Levels.Box("OnOff", new Vector3(2, 0, 0), Vector3.one).AddComponent<LightSwitchOnOff>();
            Host.Set(onOff, "_light", Light(Vector3.zero, false));
        });
        for (int tap = 1; tap <= 2; tap++)
        {
            // Tap one turns both the switch's flag and the light on. Tap two turns both off.
            Play.Tap(onOff.transform.position);
            Assert.Equal(tap == 1, onOff.on);
            Assert.Equal(tap == 1, _light.enabled);
        }
    }

    [Theory]
    [InlineData(WormBehavior.WormType.MOVETOWARDSY, WormBehavior.DirectionX.RIGHT, 1)]
    [InlineData(WormBehavior.WormType.MOVETOWARDSY, WormBehavior.DirectionX.LEFT, -1)]
    public void AWalkingSockMovesAlongXInItsDirection(WormBehavior.WormType type, WormBehavior.DirectionX direction, float moved)
    {
        WormBehavior worm = SockLevel(Vector3.zero).GetComponent<WormBehavior>();
        worm.type = type;
        worm.directionX = direction;
        // Fifty frames move the sock one unit along x: to the right for RIGHT and to the left for
        // LEFT.
        Host.Step(50);
        Assert.Equal(moved, worm.transform.position.x, 3);
    }

    [Fact]
    public void FearEnteringAJumpTriggerJumpsAlongItsCurveToTheEndPoint()
    {
        TriggerBehavior jump = null;
        Play.Level(() =>
        {
            Actors(-10, 0);
            // The Fear at x = 0 is already inside this trigger, so the jump starts on the first
            // frames.
            jump = Levels.Trigger("Jump", new Vector3(0, 0.5f, 0), Vector3.one).AddComponent<TriggerBehavior>();
            Host.Set(jump, "_controlPoint", Child(jump, "Control").transform);
            Host.Set(jump, "_endPoint", Child(jump, "End").transform);
        });
        GameObject.Find("Control").transform.position = new Vector3(2, 4, 0);
        GameObject.Find("End").transform.position = new Vector3(4, 0, 0);
        Host.Step(60);
        // Sixty frames into the jump, the Fear is high on the curve bent up towards the control
        // point at y = 4.
        Assert.True(jump.isTriggered && TheFear.Instance.transform.position.y > 1.5f);
        Host.Step(50);
        // The curve is sampled once a frame, its last sample a frame past the end point.
        Assert.True(Vector3.Distance(new Vector3(4, 0, 0), TheFear.Instance.transform.position) < 0.2f);
        Assert.False(jump.isTriggered);

        // Stopped mid-jump (as by an unsafe checkpoint): the Fear idles and can jump again.
        FearTo(0);
        // Teleporting the Fear back into the trigger starts a new jump, which Move(false) then
        // stops.
        Host.Step(2);
        TheFearMovement movement = TheFear.Instance.GetComponent<TheFearMovement>();
        movement.Move(false);
        Host.Step(1);
        Assert.False(jump.isTriggered);
        Assert.Equal(TheFearMovement.State.IDLE, movement.state);
    }

    [Fact]
    public void TheBoyEnteringATriggerTutorialHintStartsItsTutorial()
    {
        Play.Level(() =>
        {
            Actors(-5, -10);
            // The hint is the Fear's own TutorialHint, but only the boy entering the trigger
            // starts it, as the Fear's entry shows first.
            Host.Set(Levels.Trigger("Hint", new Vector3(0, 1, 0), Vector3.one).AddComponent<TriggerTutorialHint>(), "_tutorial", GameObject.Find("TheFear").GetComponent<TutorialHint>());
        });
        TutorialHint hint = TheFear.Instance.GetComponent<TutorialHint>();
        FearTo(0);
        Host.Step(2);
        Assert.False(hint.startTutorial);

        BoyTo(0);
        Host.Step(2);
        Assert.True(hint.startTutorial);
    }

    [Fact]
    public void ARightSwipeAfterTheRopeHitsItsObjectEndsTheSwipeTutorialAndGivesBackTheRope()
    {
        TutorialSwipe tutorial = null;
        Play.Level(() =>
        {
            Actors(0, -10);
            tutorial = Levels.Box("Block", new Vector3(2, 5, 0), Vector3.one).AddComponent<TutorialSwipe>();
            Arrow(tutorial, "Tutorial Arrow (swiping)", typeof(TutorialTrail));
        });
        PlayerRope rope = Character.Instance.Rope;
        // Shooting, swiping left and letting go are blocked beforehand, so the assertion after the
        // tutorial shows that it gave them back.
        rope.CanShoot = rope.CanSwipeLeft = rope.CanLetGo = false;
        MeshRenderer arrow = tutorial.transform.FindChild("Tutorial Arrow (swiping)").GetComponent<MeshRenderer>();
        // The rope hitting the block is what shows the swipe arrow.
        PlayerEvents.Instance.GunHitObject(tutorial.gameObject);
        Host.Step(1);
        Assert.True(arrow.enabled);
        // A left swipe does not finish the tutorial. Only a right swipe does.
        Swipe(-100);
        Assert.False(tutorial.swipeTutorialComplete);
        Swipe(100);
        Assert.True(tutorial.swipeTutorialComplete);
        Assert.True(rope.CanShoot && rope.CanSwipeLeft && rope.CanLetGo);
        Assert.False(arrow.enabled);
        // The tutorial unsubscribes from the swipe gesture, leaving its delegate null.
        Assert.Null(Host.Get<Delegate>(SwipeGesture.Instance, "OnSwipeGestureComplete"));
    }

    [Fact]
    public void TheReelTutorialLocksTheRopeToReelingUntilItIsReeledIn()
    {
        TutorialReel tutorial = null;
        Play.Level(() =>
        {
            Physics.IgnoreLayerCollision(Levels.ROPE_LAYER, 0);
            Actors(0, -10);
            GameObject block = Levels.Box("Block", new Vector3(2, 5.5f, 0), new Vector3(1, 0.5f, 1), Levels.STICK_LAYER);
            Arrow(block.transform, "Tutorial Arrow (reeling)", typeof(TutorialRotate));
            tutorial = block.AddComponent<TutorialReel>();
        });
        PlayerRope rope = Character.Instance.Rope;
        Play.Tap(tutorial.transform.position);
        rope.SendMessage("SetupTarget");
        rope.SendMessage("ShootPreparedShot");
        Host.Step(100);
        // After the shot, the rope is still longer than 2, and every action except reeling in and
        // out is locked.
        Assert.False(rope.ActiveRopeSegmentLength <= 2 || rope.CanShoot || rope.CanLetGo || rope.CanSwipeLeft || rope.CanSwipeRight);
        Assert.True(rope.CanReelIn && rope.CanReelOut);

        // Hold and circle the finger clockwise: the rope reels in.
        Host.PressTouch(new Vector2(800, 300));
        // The finger circles a point at (700, 300) with radius 100. Each frame moves it by -0.35
        // rad, a clockwise turn with screen y pointing up. The loop stops as soon as the tutorial
        // completes, or after 200 frames, which is about 11 turns.
        for (int i = 0; i < 200 && !tutorial.reelTutorialComplete; i++)
        {
            Host.MoveTouch(new Vector2(700 + 100 * Mathf.Cos(-i * 0.35f), 300 + 100 * Mathf.Sin(-i * 0.35f)));
            Host.Step(1);
        }
        Host.Step(1);
        Assert.True(rope.ActiveRopeSegmentLength <= 2 && rope.CanShoot && rope.CanLetGo && rope.CanSwipeLeft && rope.CanSwipeRight);

        // The rope's target marker, moved while the rope is in use, shrinks and shows again.
        Target target = Host.Get<Target>(rope, "_target");
        // The marker is moved while the rope is still attached, and 90 frames later it has
        // appeared again and renders.
        target.GoToPosition(Vector3.one);
        Host.Step(90);
        Assert.True(target.appeared && target.renderer.enabled);
    }

    [Fact]
    public void TheRotateMirrorTutorialRunsFromItsLightSwitchToThePuzzle()
    {
        TutorialRotateMirror tutorial = null;
        TutorialMirror arrows = null;
        Play.Level(() =>
        {
            Actors(-20, -30);
            LightSwitch lightSwitch = Levels.Box("Switch", new Vector3(-2, 0, 0), Vector3.one).AddComponent<LightSwitch>();
            Host.Set(lightSwitch, "_light", Light(Vector3.zero, false));
            // The swipe arrow at x = -0.5, the rotate arrow at -50 degrees.
            arrows = new GameObject("MirrorArrows").AddComponent<TutorialMirror>();
            arrows.enabled = false;
            Child(arrows, "Trail", typeof(TutorialTrail)).transform.localPosition = new Vector3(-0.5f, 0, 0);
            Child(arrows, "Rotate", typeof(TutorialRotate)).transform.eulerAngles = new Vector3(0, 0, -50);
            // The rotate arrow's own rotation of -100 degrees on z is what carries it away from
            // -50 during its turn.
            Host.Set(arrows.GetComponentInChildren<TutorialRotate>(), "_rotation", new Vector3(0, 0, -100));

            tutorial = new GameObject("Mirror", typeof(RotatableMirror)).AddComponent<TutorialRotateMirror>();
            tutorial.distanceFeedback = 7;
            Host.Set(tutorial, "_tutorialSwitch", lightSwitch);
            Host.Set(tutorial, "_puzzle", new GameObject("Puzzle").AddComponent<PuzzleComplete>());
            Host.Set(tutorial, "_mirrorScript", arrows);
            foreach (string field in new[] { "_swipeRender", "_reelRender", "_swipeTrail", "_reelTrail" })
            {
                // Fields whose names end in "Trail" get a TrailRenderer. The rest get a
                // MeshRenderer.
                Host.Set(tutorial, field, new GameObject(field).AddComponent(field.EndsWith("Trail") ? typeof(TrailRenderer) : typeof(MeshRenderer)));
            }
        });
        RotatableMirror mirror = tutorial.GetComponent<RotatableMirror>();
        TutorialTrail trail = arrows.GetComponentInChildren<TutorialTrail>();
        TutorialRotate rotate = arrows.GetComponentInChildren<TutorialRotate>();
        // Tapping the switch turns the light on and sets the mirror's distance to
        // distanceFeedback. The arrows stay off until the boy comes near.
        Play.Tap(new Vector3(-2, 0, 0));
        Assert.True(_light.enabled && !arrows.enabled);
        Assert.Equal(7, mirror.distance);
        BoyTo(0);
        Host.Step(1);
        Assert.True(arrows.enabled && trail.enabled && !rotate.enabled);

        // The swipe arrow hands over to the rotate arrow, which hands back.
        Host.Step(55);
        // After 55 frames the swipe arrow has moved from x = -0.5 to 0.5 and hands over to the
        // rotate arrow.
        Assert.True(rotate.enabled && !trail.enabled && trail.transform.localPosition.x == 0.5f);
        Host.Step(15);
        Assert.True(trail.enabled && !rotate.enabled);
        Host.Step(55);
        // The rotate arrow is back at -50 degrees, which Unity's eulerAngles report as 310. The
        // swipe arrow is back on the left.
        Assert.Equal(310, rotate.transform.eulerAngles.z, 1);
        Assert.True(trail.transform.localPosition.x < 0);

        GameObject.Find("Puzzle").GetComponent<PuzzleComplete>().completed = true;
        Host.Step(1);
        // A completed puzzle sets the mirror's distance to 0.01 and turns the arrows and the
        // tutorial off.
        Assert.Equal(0.01f, mirror.distance);
        Assert.False(arrows.enabled || tutorial.enabled);
    }

    [Fact]
    public void SwitchTextureGlowsWhileTheBoyCanInteractAndResetsOutOfRange()
    {
        Play.Level(() =>
        {
            Actors(0, -10);
            GameObject go = Levels.Box("Switch", new Vector3(1, 0, 0), Vector3.one);
            go.AddComponent<PlayerInteractionDistance>();
            go.AddComponent<SwitchTexture>().switchTime = 1;
        });
        Renderer renderer = GameObject.Find("Switch").renderer;
        Host.Step(10);
        // The boy at x = 0 is within reach of the switch at x = 1, so the blend moves below 1
        // within 10 frames.
        Assert.True(renderer.material.GetFloat("_Blend") < 1);

        BoyTo(-5);
        Host.Step(1);
        // At x = -5 the boy is out of reach, and one frame resets the blend to exactly 1.
        Assert.Equal(1, renderer.material.GetFloat("_Blend"));
    }

    // The boss room is checkpoint 1 (x = 6), with its clock and a first sock.
    static void BossLevel()
    {
        GameObject bossSock = null;
        // bossSock is read right after this call, so the callback must have run inside
        // RegisterPrefab by then.
        Host.RegisterPrefab("BossSock", go => bossSock = Levels.BuildSock(Vector3.zero).gameObject);
        bossSock.GetComponent<WormBehavior>().type = WormBehavior.WormType.MOVETOWARDSY;
        Host.RegisterAsset("BossSock", bossSock);

        // The boy starts at x = -20, outside the music trigger at -30. The Fear at -4 is short of
        // the room at x = 6.
        FearLevel(-20, -4, 1);
        Host.RegisterAsset("BossSpawnWorm", Resources.Load("Target"));
        TheFear fear = TheFear.Instance;
        fear.gameObject.AddComponent<FearGrow>();
        fear.gameObject.AddComponent<AudioAnimationFear>().die = Levels.Sound("die", 2);
        new GameObject("AudioManager", typeof(AudioManager)).AddComponent<MusicManager>().music = Levels.Sound("level", 60).clips[0];
        Levels.Trigger("LastLevelMusicTrigger", new Vector3(-30, 1, 0), Vector3.one).AddComponent<LastLevelMusicTrigger>();

        GameObject room = Find(1).gameObject;
        PuzzleComplete puzzle = room.AddComponent<PuzzleComplete>();
        Sock first = Levels.BuildSock(new Vector3(8, 1, 0));
        // The two null slots are for socks the spawner adds during the fight; the fight test reads
        // socks[1] later.
        room.AddComponent<SocksDefeatedCondition>().socks = new Sock[] { first, null, null };
        SpawnSocks spawn = room.AddComponent<SpawnSocks>();
        // The spawner and the clock start disabled. The fight enables the clock, as the fight test
        // checks.
        spawn.enabled = false;
        Host.Set(spawn, "_theFear", fear.transform);
        Host.Set(spawn, "_firstSock", first);

        ClockBigHand clock = new GameObject("Clock").AddComponent<ClockBigHand>();
        clock.enabled = false;
        clock.dieSound = Levels.Sound("clock", 1);
        Host.Set(clock, "_theFear", fear);
        Host.Set(clock, "_puzzle", puzzle);

        BossFear boss = room.AddComponent<BossFear>();
        boss.music = Levels.Sound("boss", 60).clips[0];
        boss.endMusic = Levels.Sound("end", 60).clips[0];
        Host.Set(boss, "_theFear", fear);
        Host.Set(boss, "_fearGrow", fear.GetComponent<FearGrow>());
        Host.Set(boss, "_timer", clock.gameObject);
        Host.Set(boss, "_fallingPlatform", new GameObject("FallingPlatform", typeof(Animator)));
        foreach (string door in new[] { "_entranceDoor", "_exitDoor", "_doorEnter", "_doorExit" })
        {
            Host.Set(boss, door, new GameObject(door).transform);
        }
    }

    // The boy at x (-30: in the music trigger), the Fear into the room, reached before.
    static void BossFight(float boyX, float clockTime = 20)
    {
        Play.Level(BossLevel);
        GameObject.Find("Clock").GetComponent<ClockBigHand>()._fullRotationTime = clockTime;
        // The room's checkpoint is saved as safe beforehand, so the test can see the fight save it
        // as unsafe.
        PlayerPrefs.SetInt("lastCheckpointId", 1);
        PlayerPrefs.SetString("lastCheckpointSafe", "true");
        BoyTo(boyX);
        // Two frames with the boy in place let a boy at x = -30 register inside the music trigger
        // before the Fear enters the room.
        Host.Step(2);
        FearTo(6);
        Host.Step(2);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void TheFearEnteringTheBossRoomStartsTheFight(bool doNotPlay)
    {
        BossFight(doNotPlay ? -30 : -20);
        // With the boy in the music trigger, the level music keeps playing and the boss music does
        // not start.
        Assert.Equal(!doNotPlay, Playing("boss"));
        Assert.Equal(doNotPlay, Playing("level"));
        Assert.True(GameObject.Find("Clock").GetComponent<ClockBigHand>().enabled);
        Assert.Equal("false", PlayerPrefs.GetString("lastCheckpointSafe"));

        Sock[] socks = Find(1).GetComponent<SocksDefeatedCondition>().socks;
        Host.Step(105);
        // 105 frames into the fight, the Fear has grown past a scale of 1.45.
        Assert.True(TheFear.Instance.transform.localScale.x > 1.45f);
        Host.Step(155);
        // 155 frames later, the second sock has been spawned and is between x = 3 and 4.
        Assert.InRange(socks[1].transform.position.x, 3, 4);
    }

    [Fact]
    public void WhenTheBossClockRunsOutTheNightNeverEndsAndTheBoyDies()
    {
        BossFight(-20, 8);
        GameObject boy = Character.Instance.gameObject;
        // An 8 s clock at 0.02 s a frame runs out after 400 frames, so it is still running after
        // 393 and has run out 10 frames later.
        Host.Step(393);
        Assert.False(Playing("clock"));

        Host.Step(10);
        Assert.Contains("But the night never ended..", Subtitle());
        Assert.True(Playing("clock"));
        Host.Step(150);
        // The old boy object is destroyed, and a new Character instance exists after the death.
        Assert.True(boy == null && Character.Instance != null);
    }

    [Fact]
    public void LightingTheBossSocksWinsTheFightAndTheFearShrinksAway()
    {
        BossFight(-20);
        // At frame 258 the socks are still unlit, so the puzzle is incomplete.
        Host.Step(258);
        PuzzleComplete puzzle = Find(1).GetComponent<PuzzleComplete>();
        Assert.False(puzzle.completed);

        // A light at (0, 1) is placed to reach the boss socks, and two frames later the puzzle is
        // complete.
        Light(new Vector3(0, 1, 0), true);
        Host.Step(2);
        Assert.True(puzzle.completed);
        Assert.True(Playing("die"));
        Host.Step(60);
        // Sixty frames after the die sound, the Fear has shrunk to a scale of zero.
        Assert.Equal(Vector3.zero, TheFear.Instance.transform.localScale);
    }

    [Fact]
    public void TheBoyWalkingIntoTheExitLoadsTheNextLevelOnlyOnceTheLastPuzzlesCheckpointIsSafe()
    {
        Play.Level(() =>
        {
            FearLevel(0, -2, 1);
            NextLevel next = Levels.Trigger("NextLevel", new Vector3(12, 1, 0), new Vector3(1, 3, 1)).AddComponent<NextLevel>();
            next.nextLevel = "Next";
            next.lastPuzzleCheckpoint = Find(1);
            // A wait of 1 s is 50 frames, so the level name still reads "Test" after 45 frames and
            // "Next" after 55.
            next.waitDuration = 1f;
        });
        Host.RegisterLevel("Next", () => { });
        bool completed = false;
        PlayerEvents.Instance.OnLevelComplete += () => completed = true;
        BoyTo(12);
        Host.Step(2);
        // The boy at the exit while checkpoint 1 is not yet safe gets this subtitle, and the level
        // is not completed.
        Assert.Equal("You haven't convinced The Fear yet", Subtitle());
        Assert.False(completed);

        BoyTo(0);
        FearTo(6);
        Host.Step(2);
        Find(1).Safe = true;
        // The Fear reaching the exit does not complete the level. The boy has to enter it.
        FearTo(12);
        Host.Step(2);
        Assert.False(completed);
        BoyTo(12);
        Host.Step(2);
        Assert.True(completed);
        Host.Step(45);
        Assert.Equal("Test", Application.loadedLevelName);
        Host.Step(10);
        Assert.Equal("Next", Application.loadedLevelName);
        // Loading the next level clears both the checkpoint id and its CONTINUE copy.
        Assert.False(PlayerPrefs.HasKey("lastCheckpointId") || PlayerPrefs.HasKey("CONTINUE_lastCheckpointId"));
    }

    /// <summary>
    /// The ids are accepted in any order if they are exactly 1 to N. A gap (1, 3), a start at 0 or
    /// a duplicate (1, 1) is rejected.
    /// </summary>
    [Theory]
    [InlineData(true, 2, 1, 3)]
    [InlineData(false, 1, 3)]
    [InlineData(false, 0, 1)]
    [InlineData(false, 1, 1)]
    public void CheckPointControllerRefusesIdsThatAreNotOneToN(bool accepted, params int[] ids)
    {
        Play.Level(() => FearLevel(0, -2, ids));
        // Rejection shows up as a logged ArgumentException whose text includes "consecutive".
        Assert.Equal(accepted, !Host.Log.Exists(line => line.Contains("ArgumentException") && line.Contains("consecutive")));
    }

    [Fact]
    public void SocksLitOneAfterTheOtherDoNotCompleteThePuzzle()
    {
        // The Fear starts inside checkpoint 1. The light at x = 7 reaches the sock at 9 but not
        // the one at 20.
        Sock[] socks = PuzzleLevel(6, 20);
        Host.Step(3);
        Assert.True(socks[0].IsHit);

        _light.enabled = false;
        // Twelve frames off is more than the 10-frame hold, so the first sock clears before the
        // second is lit.
        Host.Step(12);
        _light.transform.position = new Vector3(18, 1, 0);
        _light.enabled = true;
        Host.Step(3);
        Assert.True(socks[1].IsHit && !socks[0].IsHit);
        // The two socks were never lit at the same moment, so the puzzle stays incomplete.
        Assert.False(Find(1).GetComponent<PuzzleComplete>().completed);
    }
}
