/*
 * Builds small scenes in code to check single components: the camera's follow speed, the cinematic
 * bars, the frame counter, child deactivation, the clock's speed buttons and the ball example's
 * analytics event. RopeLevel and ShootAtBlock are internal and static so that other tests can set
 * up the same rope shot. Each test builds its level inside Play.Level, then advances frames with
 * Host.Step and asserts on the state that results.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildJobsTests
{
    // The boy under a block he can shoot his rope at, as the tutorial level holds them.
    internal static void RopeLevel()
    {
        // Keeps the rope's layer from colliding with layer 0, so the shot is not stopped by the
        // default-layer boy or floor on its way to the block.
        Physics.IgnoreLayerCollision(Levels.ROPE_LAYER, 0);
        new GameObject("PlayerEvents", typeof(PlayerEvents));
        new GameObject("TouchManager", typeof(TouchManager));
        // The block sits above and to the right of the boy, on the layer the rope sticks to.
        Levels.Box("Block", new Vector3(2, 5.5f, 0), new Vector3(1, 0.5f, 1), Levels.STICK_LAYER);
        Levels.BuildBoy(Vector3.zero);
        Levels.BuildFear(new Vector3(-2, 0, 0));
    }

    // A tap on the block, then the shot's animation events.
    internal static void ShootAtBlock()
    {
        Play.Tap(GameObject.Find("Block").transform.position);
        // The two messages stand in for the shooting animation's events and must come in this
        // order: the target is set up first, then the prepared shot is fired.
        Character.Instance.gameObject.SendMessage("SetupTarget");
        Character.Instance.gameObject.SendMessage("ShootPreparedShot");
        // Gives the rope 100 frames to fly out and attach before callers check Rope.IsInUse.
        Host.Step(100);
    }

    /// <summary>
    /// Puts the camera at a fixed offset from the boy, runs one frame and returns the share of the
    /// x gap closed. For example, if the boy is at x = 0, the camera starts at x = 4; moving to 3.2
    /// gives (3.2 - 4) / (0 - 4) = 0.2. The boy's x is read after the frame.
    /// </summary>
    static float ShareOfTheGapClosedInAFrame()
    {
        Transform camera = Camera.main.transform;
        Vector3 before = Character.Instance.transform.position + new Vector3(4, 3, -5);
        camera.position = before;
        Host.Step(1);
        return (camera.position.x - before.x) / (Character.Instance.transform.position.x - before.x);
    }

    [Fact]
    public void CameraFollowsTheBoyAndSlowerWhileHeSwingsOnTheRope()
    {
        Play.Level(() =>
        {
            RopeLevel();
            Levels.MainCamera(Vector3.zero).gameObject.AddComponent<CameraMovement>();
        });
        // The first frame lets the components start before anything is measured.
        Host.Step(1);
        float walking = ShareOfTheGapClosedInAFrame();
        // Sixty frames pass before the shot is fired, so the follow speed is then measured with
        // the rope in use.
        Host.Step(60);
        ShootAtBlock();
        Assert.True(Character.Instance.Rope.IsInUse);
        float swinging = ShareOfTheGapClosedInAFrame();

        Assert.Equal(0.2f, walking, 3);   // 0.02 s x move speed 10
        Assert.Equal(0.02f, swinging, 3); // 0.02 s x swing speed 1
    }

    [Fact]
    public void CinematicBarsCloseByTheOffsetStopAndOpenAgain()
    {
        Cinematic cinematic = null;
        Transform upper = null, lower = null;
        Play.Level(() =>
        {
            upper = new GameObject("Upper").transform;
            upper.position = new Vector3(0, 1, 0);
            lower = new GameObject("Lower").transform;
            lower.position = new Vector3(0, -1, 0);
            cinematic = new GameObject("Cinematic").AddComponent<Cinematic>();
            Host.Set(cinematic, "_upperQuad", upper);
            Host.Set(cinematic, "_lowerQuad", lower);
            Host.Set(cinematic, "_offsetValue", 0.5f);
        });

        // 300 frames is enough time for the bars to finish closing and for _transitionStart to
        // clear.
        Host.Step(300);
        Assert.False(cinematic._transitionStart);
        // The bars start at y = ±1 and close inward by the 0.5 offset. The band allows a small
        // overshoot.
        Assert.InRange(upper.position.y, 0.5f, 0.52f);
        Assert.InRange(lower.position.y, -0.52f, -0.5f);
        float closed = upper.position.y;
        // Ten more frames leave the bars exactly where they stopped once the transition has ended.
        Host.Step(10);
        Assert.Equal(closed, upper.position.y);

        // Setting the end flag reverses the motion. The flag clears once the bars are back near
        // ±1.
        cinematic._transitionEnd = true;
        Host.Step(300);
        Assert.False(cinematic._transitionEnd);
        Assert.InRange(upper.position.y, 0.98f, 1f);
        Assert.InRange(lower.position.y, -1f, -0.98f);
    }

    [Fact]
    public void FrameCounterShowsTheFrameRateEveryFiftyFrames()
    {
        Util.Debug.DebugLinesPersistent.Clear();
        Play.Level(() => new GameObject("FrameCounter", typeof(FrameCounter)));

        // Forty-nine frames of 0.02 s show no reading. The fiftieth adds it: 50 frames in 1 s
        // gives 50.
        Host.Step(49, 0.02f);
        Assert.DoesNotContain(Util.Debug.DebugLinesPersistent, l => l.line == "Framerate");
        Host.Step(1, 0.02f);
        Assert.Equal(50f, (float)Util.Debug.DebugLinesPersistent.Single(l => l.line == "Framerate").value, 3);
    }

    [Fact]
    public void DisableRendererForChildrenTurnsItsChildrenOffAtStart()
    {
        GameObject parent = null;
        Play.Level(() =>
        {
            parent = new GameObject("Parent", typeof(DisableRendererForChildren));
            Levels.Box("A", Vector3.zero, Vector3.one, 0, parent.transform);
            Levels.Box("B", Vector3.zero, Vector3.one, 0, parent.transform);
        });
        // The children are still active before the first frame runs.
        Assert.True(parent.transform.GetChild(0).gameObject.activeSelf);

        Host.Step(1);
        Assert.True(parent.activeSelf);
        Assert.False(parent.transform.GetChild(0).gameObject.activeSelf);
        Assert.False(parent.transform.GetChild(1).gameObject.activeSelf);
    }

    [Fact]
    public void ClockSpeedButtonSetsTheBigHandsFullRotationTime()
    {
        ClockBigHand clock = null;
        Play.Level(() =>
        {
            // The scene has an AudioSource named Music, which the clock set up here appears to
            // need.
            new GameObject("Music", typeof(AudioSource));
            clock = new GameObject("ClockBigHand").AddComponent<ClockBigHand>();
            Host.Set(clock, "_theFear", new GameObject("TheFear").AddComponent<TheFear>());
            Host.Set(clock, "_puzzle", new GameObject("Puzzle").AddComponent<PuzzleComplete>());
            // GUITest supplies the buttons, including the "60" button that Host.ClickButton
            // presses.
            clock.gameObject.AddComponent<GUITest>();
        });
        Host.Step(1);

        Host.ClickButton("60");
        Host.Step(1);
        Assert.Equal(60f, clock._fullRotationTime);
        // The hand then turns at 360 / 60 degrees a second.
        float angle = clock.transform.eulerAngles.z;
        // Fifty frames of 0.02 s make one second, so the z angle drops by 6 degrees; the hand
        // turns towards negative z.
        Host.Step(50);
        Assert.Equal(angle - 6f, clock.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void AxisSteersTheBallAndTheFloorEndsTheGame()
    {
        GA.API.Design.Events.Clear();
        GameObject ball = null;
        Play.Level(() =>
        {
            Levels.Box("Floor", new Vector3(0, -5, 0), new Vector3(10, 1, 1)).AddComponent<GA_ExampleFloor>();
            ball = Levels.Box("Ball", Vector3.zero, Vector3.one);
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<GA_ExampleBall>();
            ball.AddComponent<GA_ExampleController>();
        });
        Host.SetAxis("Horizontal", 0.5f);
        Host.Step(1);
        // A Horizontal axis of 0.5 shows up directly as an x velocity of 0.5 after one frame.
        Assert.Equal(0.5f, ball.rigidbody.velocity.x, 3);
        Assert.Empty(GA.API.Design.Events);

        // The floor's top face is at y = -4.5, so the ball is placed touching it at x = 3. The 3
        // in the expected event matches that x.
        ball.transform.position = new Vector3(3, -4.5f, 0);
        Host.Step(1);
        Assert.Equal(("GameOver", 3f), GA.API.Design.Events.Single());
        // Unity's overloaded == returns true for a destroyed object, which shows that the ball was
        // removed.
        Assert.True(ball == null);
    }
}
