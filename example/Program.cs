/*
 * Runs the levels by resetting Host, registering the levels and loading the title, then feeding
 * touches and frame steps while printing what happens. Each Step advances Host one frame at a time
 * and prints the Subtitles text whenever it changes. A Tap is a press, one frame, a release and
 * one more frame. Positions are moved by hand where animations would move them, and event handlers
 * are attached only once the tutorial level is loaded, since PlayerEvents.Instance is looked up in
 * the current scene.
 */
using System;
using UnityEngine;

/// <summary>
/// Plays the host: loads the title, taps the tutorial level's button, runs, shoots the rope at a block
/// and swings, lets go, walks the Fear into a checkpoint, lights the socks and walks the boy into the
/// level's exit, printing what the game says and saves.
/// </summary>
public static class Program
{
    /// <summary>
    /// This holds the last subtitle text seen, so each new line prints once.
    /// </summary>
    static string _subtitles = "";

    public static void Main()
    {
        Host.Reset();
        Levels.Register();
        Application.LoadLevel("Title");
        Step(5);

        Say("Tap the tutorial level's button");
        Tap(GameObject.Find("_tutorialLevel").transform.position);
        Step(2);
        Say("Loaded level: " + Application.loadedLevelName);
        // Subscribes to the PlayerEvents found in the level now loaded.
        Listen();

        Transform boy = Character.Instance.transform;
        Say("Hold right of the boy to run");
        // The touch is held 3 units right of the boy and follows him, so it stays ahead of him as
        // he moves.
        Host.PressTouch(Screen(boy.position + Vector3.right * 3));
        // 40 frames of 0.1 units carry him to x = 4, through the narration trigger.
        for (int i = 0; i < 40; i++)
        {
            // The run's root motion, which the animation would give.
            boy.position += Vector3.right * 0.1f;
            Host.MoveTouch(Screen(boy.position + Vector3.right * 3));
            Step(1);
        }
        Host.ReleaseTouch();
        Step(1);
        boy.position = Vector3.zero;
        Step(1);

        Say("Tap the block: the rope shoots");
        Tap(GameObject.Find("Block").transform.position);
        // The shot's animation events.
        boy.gameObject.SendMessage("SetupTarget");
        boy.gameObject.SendMessage("ShootPreparedShot");
        Step(100);
        Say("Swinging at " + boy.position + ", rope in use: " + Character.Instance.Rope.IsInUse);

        Say("Tap empty space: let go");
        // The point (-3, 1) lies left of the start, clear of the Fear's collider at x = -2.5 to
        // -1.5.
        Tap(new Vector3(-3, 1, 0));
        Say("Released with velocity " + boy.rigidbody.velocity + ", rope in use: " + Character.Instance.Rope.IsInUse);
        boy.position = new Vector3(9, 0, 0);
        Step(5);

        Say("The Fear walks into the checkpoint");
        Transform fear = TheFear.Instance.transform;
        // x = 6 is the middle of the checkpoint trigger (5 to 7), so PuzzleComplete begins.
        fear.position = new Vector3(6, 0, 0);
        Step(5);
        Say("The Fear is scared: " + TheFear.Instance.Scared);

        Say("Tap the light switch: the socks are lit");
        Tap(GameObject.Find("LightSwitch").transform.position);
        Step(10);
        Say("Puzzle completed: " + GameObject.Find("Checkpoint 1").GetComponent<PuzzleComplete>().completed
            + ", the Fear is scared: " + TheFear.Instance.Scared
            + ", walks: " + fear.GetComponent<Animator>().GetFloat("walkFloat"));

        Say("Saved:");
        foreach (string key in new[] { "noSave", "lastCheckpointId", "lastCheckpointSafe", "CONTINUE_lastCheckpointId", "CONTINUE_currentLevel", "currentLevel" })
        {
            // GetString's default is the GetInt value, so a key saved as an int still prints its
            // number.
            Say("  " + key + " = " + (PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key, PlayerPrefs.GetInt(key).ToString()) : "(none)"));
        }

        Say("The Fear walks on, the boy walks into the exit");
        PlayerEvents.Instance.OnLevelComplete += () => Event("LevelComplete");
        // The walks' root motion.
        for (int i = 0; i < 30; i++)
        {
            // The Fear goes 30 × 0.2 = 6 units, from x = 6 to 12; then the boy goes from 9 to 15,
            // past the exit trigger at x = 13.5 to 14.5.
            fear.position += Vector3.right * 0.2f;
            Step(1);
        }
        for (int i = 0; i < 30; i++)
        {
            boy.position += Vector3.right * 0.2f;
            Step(1);
        }
        Step(110);
        Say("Next level loaded: " + Application.loadedLevelName);
    }

    static void Listen()
    {
        PlayerEvents events = PlayerEvents.Instance;
        events.OnRunStart += () => Event("RunStart");
        events.OnRunEnd += () => Event("RunEnd");
        events.OnShootGun += () => Event("ShootGun");
        events.OnGunHitObject += go => Event("GunHitObject " + go.name);
        events.OnGunHit += () => Event("GunHit");
        events.OnMissHit += () => Event("MissHit");
        events.OnSwingingStart += v => Event("SwingingStart " + v.ToString("0.00"));
        events.OnJumpOffRope += () => Event("JumpOffRope");
    }

    static string _lastEvent;

    /// <summary>
    /// Only repeats in a row are dropped, so the events A, A, B, A print as A, B, A.
    /// </summary>
    static void Event(string name)
    {
        // Events raised every frame are printed once a run.
        if (name != _lastEvent)
        {
            Say("  event: " + name);
        }
        _lastEvent = name;
    }

    static void Step(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Host.Step(1);
            // Subtitles is looked up each frame because it may appear or go away between frames;
            // empty text is not printed but still resets the last seen text.
            TextMesh subtitles = GameObject.Find("Subtitles") ? GameObject.Find("Subtitles").GetComponent<TextMesh>() : null;
            if (subtitles != null && subtitles.text != _subtitles && subtitles.text != "")
            {
                Say("  subtitles: " + subtitles.text.Replace("\n", " / "));
            }
            _subtitles = subtitles != null ? subtitles.text : "";
        }
    }

    static Vector2 Screen(Vector3 world)
    {
        return Camera.main.WorldToScreenPoint(world);
    }

    static void Tap(Vector3 world)
    {
        Host.PressTouch(Screen(world));
        Step(1);
        Host.ReleaseTouch();
        Step(1);
    }

    static void Say(string line)
    {
        Console.WriteLine("> " + line);
    }
}
