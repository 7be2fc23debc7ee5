/*
 * Drives the boy through simulated touches and frame steps, then checks player events, rope state
 * and transforms. Level builds a scene with PlayerEvents, TouchManager, a camera at (0, 2, -10)
 * and the boy at the origin, runs one frame and returns the boy. Events subscribes to that level's
 * PlayerEvents instance, so it must be called after Level; it records each event as a string,
 * which lets tests compare order and counts. Shoot completes a rope shot, which a tap alone only
 * starts. HoldAndCircleClockwise makes the hold-then-rotate gesture that reels the rope in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The boy and the finger: running, the rope's shot, swing, swipe, reel, wrap and release, hatches and
/// the clock hand, sock hits, the soft back button, and the touch rules under them.
/// </summary>
public class PlayerInputTests
{
    // A level with the boy at the origin (no floor unless built), the player's managers and a camera.
    static GameObject Level(Action build)
    {
        Play.Level(() =>
        {
            // Runs inside the build callback, so it applies to the world that Play.Level has just
            // reset.
            Physics.IgnoreLayerCollision(Levels.ROPE_LAYER, 0);
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            new GameObject("TouchManager", typeof(TouchManager));
            Levels.MainCamera(new Vector3(0, 2, -10));
            Levels.BuildBoy(Vector3.zero);
            build();
        });
        // One frame runs before returning, so the level's components get an update before the test
        // touches them.
        Host.Step(1);
        return Character.Instance.gameObject;
    }

    static GameObject Block(Vector3 position, int layer = Levels.STICK_LAYER)
    {
        // Blocks default to the stick layer, which the rope attaches to; passing GROUND_LAYER
        // makes an obstacle instead.
        return Levels.Box("Block", position, new Vector3(1, 0.5f, 1), layer);
    }

    static GameObject Floor()
    {
        // Centred half a unit down with height 1, so it spans y from -1 to 0 and its top is at the
        // boy's feet.
        return Levels.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 1), Levels.GROUND_LAYER);
    }

    // Taps the surface, then sends the shot's animation events and lets the plunger fly.
    static void Shoot(GameObject surface)
    {
        Play.Tap(surface.transform.position);
        Character.Instance.SendMessage("SetupTarget");
        Character.Instance.SendMessage("ShootPreparedShot");
        // Twenty frames is the time the tests allow the plunger to reach its target or miss before
        // they check the rope.
        Host.Step(20);
    }

    /// <summary>
    /// A fixed screen point for gestures that need no world target; it serves as the centre of the
    /// reeling circle.
    /// </summary>
    static readonly Vector2 Finger = new Vector2(500, 500);

    // Holds the finger long enough for a hold, then circles it clockwise, 30 degrees a frame.
    static void HoldAndCircleClockwise(int frames)
    {
        Host.PressTouch(Finger);
        // Twelve frames is past the hold threshold, which the tap-versus-hold test places above 9
        // frames and at most 15.
        Host.Step(12);
        for (int i = 1; i <= frames; i++)
        {
            // Negative angles step clockwise: frame 1 is at -30 degrees and frame 3 at -90, so 3
            // frames cover 90 degrees and 8 cover 240, on a 20-pixel radius.
            float a = -i * 30 * Mathf.Deg2Rad;
            Host.MoveTouch(Finger + 20 * new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
            Host.Step(1);
        }
    }

    static List<string> Events()
    {
        List<string> events = new List<string>();
        PlayerEvents e = PlayerEvents.Instance;
        e.OnRunStart += () => events.Add("RunStart");
        e.OnRunEnd += () => events.Add("RunEnd");
        e.OnShootGun += () => events.Add("ShootGun");
        e.OnGunHit += () => events.Add("GunHit");
        // The hit object's name is included so tests can tell which object the rope struck.
        e.OnGunHitObject += go => events.Add("GunHitObject " + go.name);
        e.OnMissHit += () => events.Add("MissHit");
        e.OnDeactivateRope += () => events.Add("DeactivateRope");
        e.OnJumpOffRope += () => events.Add("JumpOffRope");
        e.OnReelPlayerIn += () => events.Add("ReelPlayerIn");
        // The direction is appended, giving for example "AddSwingingForce 1" after a rightward
        // swipe.
        e.OnAddSwingingForce += d => events.Add("AddSwingingForce " + d);
        return events;
    }

    [Fact]
    public void HoldingBesideTheBoyRunsHimThatWayAndTheLevelsEndRunsHimOffRight()
    {
        GameObject boy = Level(() => Floor());
        List<string> events = Events();
        // The hold marker is read from CharacterMovement's private field to check where the held
        // finger points.
        WalkTarget marker = Host.Get<WalkTarget>(boy.GetComponent<CharacterMovement>(), "_holdWalkTarget");

        Host.PressTouch(Play.Screen(new Vector3(-3, 1, 0)));
        // Fifteen frames makes the press a hold, which turns the boy left toward x=-3: facing LEFT
        // with a yaw of 180.
        Host.Step(15);
        Assert.Equal(Character.SideFacing.LEFT, Character.Instance.Side);
        Assert.Equal(0, Mathf.DeltaAngle(180, boy.transform.eulerAngles.y), 1);
        Assert.Contains("RunStart", events);
        Assert.True(Vector3.Distance(new Vector3(-3, 1, 0), marker.transform.position) < 0.01f);
        Assert.True(marker.renderer.enabled);

        events.Clear();
        Host.ReleaseTouch();
        Host.Step(1);
        // Release ends the run with a single RunEnd and no new RunStart.
        Assert.Equal(new[] { "RunEnd" }, events.FindAll(e => e.StartsWith("Run")));

        events.Clear();
        // LevelComplete turns him right, to a yaw of 0, and starts a run.
        PlayerEvents.Instance.LevelComplete();
        Host.Step(1);
        Assert.Equal(Character.SideFacing.RIGHT, Character.Instance.Side);
        Assert.Equal(0, Mathf.DeltaAngle(0, boy.transform.eulerAngles.y), 1);
        Assert.Contains("RunStart", events);

        // Off to the right: the finger no longer steers him, and nothing stops the run.
        Host.PressTouch(Play.Screen(new Vector3(-3, 1, 0)));
        Host.Step(15);
        Host.ReleaseTouch();
        Host.Step(1);
        Assert.Equal(Character.SideFacing.RIGHT, Character.Instance.Side);
        Assert.DoesNotContain("RunEnd", events);
        // More than ten RunStart events arrive over these frames, and no RunEnd does.
        Assert.True(events.FindAll(e => e == "RunStart").Count > 10);

        // A wall hit in the air leaves the finger in control.
        boy.transform.position = new Vector3(0, 5, 0);
        Host.Step(1);
        // Runs at a height of 5, so the wall hit happens in the air.
        boy.GetComponent<CharacterMovement>().WallHitMove(Vector3.zero);
        Assert.True(TouchManager.Instance.enabled);
    }

    [Fact]
    public void TappingAStickableBlockShootsTheRopeAndHangsTheBoyOnIt()
    {
        GameObject block = null;
        Level(() => block = Block(new Vector3(3, 5.5f, 0)));
        List<string> events = Events();

        Play.Tap(block.transform.position);
        Assert.Contains("ShootGun", events);
        // The tap raises ShootGun but does not attach the rope; attaching waits for the two
        // animation messages below.
        Assert.False(Character.Instance.Rope.IsInUse);

        events.Clear();
        Character.Instance.SendMessage("SetupTarget");
        Character.Instance.SendMessage("ShootPreparedShot");
        Host.Step(20);
        // The object hit is reported first and the plain GunHit second, with nothing else in
        // between.
        Assert.Equal(new[] { "GunHitObject Block", "GunHit" }, events);
        Assert.True(Character.Instance.Rope.IsInUse);
        Assert.True(Character.Instance.Rope.IsSwinging);
    }

    [Fact]
    public void AShotAtABlockBeyondTheRopesReachMissesAndTheRopeRetracts()
    {
        GameObject block = null;
        // This block is about 9.2 from the boy at the origin, against about 6.3 for the reachable
        // block at (3, 5.5).
        Level(() => block = Block(new Vector3(7, 6, 0)));
        List<string> events = Events();

        Shoot(block);
        Assert.Contains("MissHit", events);
        Assert.DoesNotContain("GunHit", events);

        Play.Tap(new Vector3(-5, 6, 0));
        // A tap while the missed rope is still out raises no JumpOffRope; within 20 more frames
        // the rope is deactivated and its line hidden.
        Assert.DoesNotContain("JumpOffRope", events);
        Host.Step(20);
        Assert.Contains("DeactivateRope", events);
        Assert.False(Character.Instance.Rope.IsInUse);
        Assert.False(Character.Instance.GetComponent<LineRenderer>().enabled);
    }

    [Fact]
    public void OnTheRopeHeSwingsToAndFroAndTheRopeCreaks()
    {
        GameObject block = null;
        RopeSound sound = null;
        GameObject boy = Level(() =>
        {
            block = Block(new Vector3(3, 5.5f, 0));
            sound = GameObject.Find("Boy").AddComponent<RopeSound>();
            sound.creakLoop = Levels.Sound("creak", 1);
            sound.windLoop = Levels.Sound("wind", 1);
        });
        int swinging = 0;
        PlayerEvents.Instance.OnSwinging += (v, p) => swinging++;
        Shoot(block);

        int turns = 0;
        // Turns are counted from the sign of each frame's x movement. A zero move keeps the
        // previous direction, and lastMove starts positive, so a first move to the left already
        // counts as one turn.
        float lastX = boy.transform.position.x, lastMove = 1;
        for (int i = 0; i < 200; i++)
        {
            Host.Step(1);
            float move = boy.transform.position.x - lastX;
            if (move != 0 && Mathf.Sign(move) != Mathf.Sign(lastMove))
            {
                turns++;
            }
            lastMove = move != 0 ? move : lastMove;
            lastX = boy.transform.position.x;
        }
        Assert.True(turns >= 2, "turns: " + turns);
        // The handler was added before Shoot, so its frames count along with the 200 looped ones.
        Assert.True(swinging >= 200);
        Assert.NotNull(sound.creakLoop.currentSource);
    }

    [Fact]
    public void ASwipeWhileHoldingPushesTheSwing()
    {
        GameObject block = null;
        Level(() => block = Block(new Vector3(3, 5.5f, 0)));
        Shoot(block);
        List<string> events = Events();
        float velocity = 0;
        PlayerEvents.Instance.OnSwinging += (v, p) => velocity = v;

        Host.PressTouch(Finger);
        // The finger is held past the threshold first, so the swipe that follows counts as a swipe
        // while holding.
        Host.Step(12);
        float before = velocity;
        Host.MoveTouch(Finger + new Vector2(100, 0));
        Host.Step(2);

        Assert.Contains("AddSwingingForce 1", events);
        // A 100-pixel rightward swipe over two frames must raise the swing velocity by more than
        // 1.
        Assert.True(velocity - before > 1, before + " -> " + velocity);
    }

    [Fact]
    public void CirclingTheHeldFingerClockwiseReelsTheBoyIn()
    {
        GameObject block = null;
        Level(() => block = Block(new Vector3(3, 5.5f, 0)));
        Shoot(block);
        List<string> events = Events();
        // The segment length is taken before reeling; eight circling frames must shorten it by
        // more than one unit.
        float length = Character.Instance.Rope.ActiveRopeSegmentLength;

        HoldAndCircleClockwise(8);

        Assert.Contains("ReelPlayerIn", events);
        Assert.True(length - Character.Instance.Rope.ActiveRopeSegmentLength > 1);
    }

    [Fact]
    public void TheRopeWrapsRoundACornerItSwingsIntoAndUnwrapsOnTheWayBack()
    {
        GameObject block = null;
        Level(() =>
        {
            block = Block(new Vector3(3, 5.5f, 0));
            // A ground-layer block below and to the right of the anchor serves as the corner the
            // rope wraps around.
            Block(new Vector3(4.25f, 3.2f, 0), Levels.GROUND_LAYER);
        });
        Shoot(block);
        LineRenderer line = Character.Instance.GetComponent<LineRenderer>();
        float length = Character.Instance.Rope.FullRopeLength;

        // Records each distinct count of line points: 2 for a straight rope, 3 for a rope wrapped
        // round the corner.
        List<int> points = new List<int>();
        for (int i = 0; i < 100; i++)
        {
            // The same angle a turn lower, as a swing beyond -180 degrees gives it.
            if (points.Count == 2 && line.positions.Count == 3)
            {
                PlayerRope rope = Character.Instance.Rope;
                Host.Set(rope, "_ropeAngle", Host.Get<float>(rope, "_ropeAngle") - 2 * Mathf.PI);
            }
            Host.Step(1);
            if (points.Count == 0 || points[points.Count - 1] != line.positions.Count)
            {
                points.Add(line.positions.Count);
            }
        }

        // Straight, wrapped, then straight again, with the full rope length unchanged to one
        // decimal place.
        Assert.Equal(new[] { 2, 3, 2 }, points);
        Assert.Equal(length, Character.Instance.Rope.FullRopeLength, 1);
    }

    [Fact]
    public void ATapLetsGoOfTheRopeWithTheSwingsVelocity()
    {
        GameObject block = null;
        GameObject boy = Level(() => block = Block(new Vector3(3, 5.5f, 0)));
        Shoot(block);
        // Ten extra frames let the swing build up velocity before the release.
        Host.Step(10);
        List<string> events = Events();

        // The tap is far from the block, so it lets go rather than hitting anything, and the boy
        // keeps a rightward x velocity above 1.
        Play.Tap(new Vector3(-5, 6, 0));

        Assert.Equal(new[] { "JumpOffRope" }, events);
        Assert.False(Character.Instance.Rope.IsInUse);
        Assert.True(boy.rigidbody.velocity.x > 1, "velocity " + boy.rigidbody.velocity);
    }

    [Fact]
    public void ReelingInOnAHatchOpensItAndLetsGo()
    {
        GameObject hatch = null;
        Level(() => hatch = Block(new Vector3(1, 4, 0)));
        // The Hatch component is added after the level is built; the shot that follows must leave
        // the rope on the hatch.
        hatch.AddComponent<Hatch>();
        Shoot(hatch);
        List<string> events = Events();
        Assert.True(Character.Instance.Rope.IsOnHatch);

        // Three circling frames, 90 degrees of rotation, are enough to open the hatch to 90
        // degrees about z.
        HoldAndCircleClockwise(3);
        Host.Step(30);

        Assert.Equal(90, hatch.transform.eulerAngles.z, 1);
        Assert.Contains("DeactivateRope", events);
        Assert.False(Character.Instance.Rope.IsInUse);
    }

    [Fact]
    public void ReelingInOnTheClocksSmallHandPullsItOneStep()
    {
        GameObject hand = null;
        Level(() =>
        {
            hand = Levels.Box("SmallHand", new Vector3(1, 4, 0), new Vector3(0.6f, 0.6f, 1), Levels.STICK_LAYER);
            hand.AddComponent<ClockSmallHand>();
        });
        // Sixty frames pass before the starting angle is read.
        Host.Step(60);
        float before = hand.transform.eulerAngles.z;
        Shoot(hand);
        List<string> events = Events();

        HoldAndCircleClockwise(3);
        Host.Step(60);

        // One step is 180/7, about 25.7 degrees, whichever way it turns.
        Assert.Equal(180f / 7, Mathf.Abs(Mathf.DeltaAngle(before, hand.transform.eulerAngles.z)), 1);
        Assert.Contains("JumpOffRope", events);

        // Fourteen steps clockwise make a full turn, past the last state.
        before = hand.transform.eulerAngles.z;
        for (int i = 0; i < 14; i++)
        {
            // Each pull points along the hand's current z angle; at 0 degrees that is (1, 0).
            float a = hand.transform.eulerAngles.z * Mathf.Deg2Rad;
            hand.GetComponent<ClockSmallHand>().Pull(new Vector2(Mathf.Cos(a), Mathf.Sin(a)));
            Host.Step(60);
        }
        // Fourteen steps of 180/7 degrees come to 360, so the hand ends within 3 degrees of where
        // it started.
        Assert.InRange(Mathf.DeltaAngle(before, hand.transform.eulerAngles.z), -3, 3);
    }

    [Fact]
    public void ThirdSockHitRestartsTheLevelAtTheCheckpoint()
    {
        Vector3[] checkpoints = { new Vector3(-12, 3, 0), new Vector3(-9, 3, 0), new Vector3(-6, 3, 0) };
        GameObject boy = Level(() =>
        {
            Levels.BuildFear(new Vector3(-1, 0, 0));
            Levels.BuildSock(new Vector3(3, 0.75f, 0));
            new GameObject("UserTestHelp", typeof(UserTestHelp));
            Transform container = new GameObject("Checkpoints").transform;
            // The ids are deliberately out of order, so id 2 is the third checkpoint, at (-6, 3,
            // 0), and not the second.
            int[] ids = { 3, 1, 2 };
            for (int i = 0; i < ids.Length; i++)
            {
                GameObject checkpoint = Levels.Trigger("Checkpoint " + ids[i], checkpoints[i], Vector3.one / 2, container);
                Host.Set(checkpoint.AddComponent<Checkpoint>(), "_id", ids[i]);
            }
            new GameObject("CheckPointController", typeof(CheckPointController));
        });
        // With id 2 stored, the restart is expected at checkpoints[2].
        PlayerPrefs.SetInt("lastCheckpointId", 2);

        for (int hit = 1; hit <= 3; hit++)
        {
            // Each hit moves the boy to the origin for one frame and then onto the sock at x=3, so
            // every contact counts separately.
            boy.transform.position = Vector3.zero;
            Host.Step(1);
            Assert.Equal(hit - 1, Character.Instance.NumberOfHits);
            boy.transform.position = new Vector3(3, 0, 0);
            Host.Step(1);
            if (hit == 1)
            {
                // After the first hit the persistent debug line reads 2/3.
                Assert.Equal("2/3", Util.Debug.DebugLinesPersistent.Find(l => l.line == "Lives left: ").value);
            }
        }

        // Unity's overloaded equality makes the destroyed old boy compare equal to null; the new
        // Character.Instance stands at the checkpoint with no hits.
        Assert.True(boy == null);
        Assert.Equal(0, Character.Instance.NumberOfHits);
        Assert.Equal(checkpoints[2], Character.Instance.transform.position);
    }

    [Fact]
    public void ATapOnTheSoftBackButtonPausesTheGame()
    {
        GameObject button = null;
        Level(() =>
        {
            button = new GameObject("SoftBackButton");
            button.transform.position = new Vector3(-6, 6, 0);
            // The tap's screen point maps onto the button through the same main camera.
            button.AddComponent<SoftBackButton>().guiCamera = Camera.main;
        });
        // paused is static, so it is cleared before the tap and again at the end so later tests
        // start unpaused.
        PauseMenu.paused = false;
        button.SetActive(true);

        Play.Tap(new Vector3(-6, 6, 0));

        Assert.True(PauseMenu.paused);
        Assert.Equal(0, Time.timeScale);
        PauseMenu.paused = false;
    }

    [Fact]
    public void APressShorterThanTheHoldTimeIsATapALongerOneAHold()
    {
        Level(() => { });
        List<string> touches = new List<string>();
        TouchManager touch = TouchManager.Instance;
        touch.OnTap += p => touches.Add("Tap " + p);
        touch.OnTapAndHoldStart += p => touches.Add("HoldStart");
        touch.OnTapAndHold += p => touches.Add("Hold");
        touch.OnTapAndHoldEnd += p => touches.Add("HoldEnd");
        Vector2 screen = Play.Screen(new Vector3(-2, 1, 0));

        Host.PressTouch(screen);
        // Nine frames is under the hold threshold, so release gives a single Tap reporting the
        // world point (-2, 1, 0).
        Host.Step(9);
        Host.ReleaseTouch();
        Host.Step(1);
        Assert.Equal(new[] { "Tap " + new Vector3(-2, 1, 0) }, touches);

        touches.Clear();
        Host.PressTouch(screen);
        Host.Step(15);
        Host.ReleaseTouch();
        Host.Step(1);
        Assert.Equal("HoldStart", touches[0]);
        Assert.True(touches.FindAll(t => t == "Hold").Count >= 5);
        Assert.Equal("HoldEnd", touches[touches.Count - 1]);
        // A hold starts with HoldStart, ends with HoldEnd, and has only Hold events in between.
        Assert.Equal(touches.Count - 2, touches.FindAll(t => t == "Hold").Count);
    }

    [Fact]
    public void ATapOnANonStickableSurfaceIsNotShotAndAHoldEndingOnAButtonReachesIt()
    {
        GameObject surface = null;
        TouchableEvents button = null;
        Level(() =>
        {
            surface = Block(new Vector3(3, 5.5f, 0));
            surface.AddComponent<NonStickableSurface>();
            button = Levels.Box("Button", new Vector3(-4, 4, 0), Vector3.one).AddComponent<TouchableEvents>();
        });
        List<string> events = Events();
        int taps = 0, holdEnds = 0;
        TouchManager.Instance.OnTap += p => taps++;
        button.OnTapAndHoldEnd += () => holdEnds++;

        Play.Tap(surface.transform.position);
        // No player event is raised, but TouchManager still reports the plain tap.
        Assert.Empty(events);
        Assert.Equal(1, taps);

        Host.PressTouch(Play.Screen(button.transform.position));
        Host.Step(15);
        Host.ReleaseTouch();
        Host.Step(1);
        // A hold that ends over the button reaches it exactly once.
        Assert.Equal(1, holdEnds);
    }

    [Theory]
    [InlineData("the ground he stands on")]
    [InlineData("a block behind a blocking one")]
    [InlineData("a block in a room below him")]
    public void TheRopeIsNotShotAt(string surface)
    {
        GameObject target = null;
        Vector3 tapAt = new Vector3(3, 5.5f, 0);
        Level(() =>
        {
            // Puts the floor itself on the stick layer under a Room and taps it at (2, -0.2).
            if (surface == "the ground he stands on")
            {
                tapAt = new Vector3(2, -0.2f, 0);
                target = Floor();
                target.layer = Levels.STICK_LAYER;
                target.transform.parent = new GameObject("Room").transform;
            }
            else if (surface == "a block in a room below him")
            {
                tapAt = new Vector3(3, -2, 0);
                // A stickable block two units below the boy, placed inside a Room.
                Block(tapAt).transform.parent = new GameObject("Room").transform;
            }
            else
            {
                target = Block(new Vector3(3, 5.5f, 0));
                // A ground-layer block stands between the boy and the target.
                Block(new Vector3(1.5f, 3, 0), Levels.GROUND_LAYER);
            }
        });
        List<string> events = Events();
        int taps = 0;
        TouchManager.Instance.OnTap += p => taps++;

        Play.Tap(tapAt);

        // In every case no player event is raised and exactly one plain tap is.
        Assert.Empty(events);
        Assert.Equal(1, taps);
    }
}
