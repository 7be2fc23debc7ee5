using UnityEngine;
using Xunit;

public class AudioMenuTests
{
    /// <summary>
    /// Gives the text of the Subtitles object's TextMesh, or an empty string when the scene has no
    /// Subtitles object, so a check for no lines passes either way.
    /// </summary>
    static string Lines()
    {
        GameObject subtitles = GameObject.Find("Subtitles");
        return subtitles ? subtitles.GetComponent<TextMesh>().text : "";
    }

    /// <summary>
    /// Gives the first clip of a fresh sound event of the given length, for managers that take a
    /// bare AudioClip rather than an AudioEvent.
    /// </summary>
    static AudioClip Clip(string name, float seconds)
    {
        return Levels.Sound(name, seconds).clips[0];
    }

    /// <summary>
    /// Builds a one-unit box named Boy with a Rigidbody and a Character, which EnterTrigger later
    /// moves through Character.Instance.
    /// </summary>
    static GameObject Boy(Vector3 position)
    {
        GameObject boy = Levels.Box("Boy", position, Vector3.one);
        boy.AddComponent<Rigidbody>();
        boy.AddComponent<Character>();
        return boy;
    }

    /// <summary>
    /// Runs one frame with the boy where the level put him, then moves him onto the origin, where
    /// these tests place their triggers, and runs a second frame. The helpers start him at (-5, 0,
    /// 0), outside the unit trigger, so the trigger sees him enter rather than find him already
    /// inside.
    /// </summary>
    static void EnterTrigger()
    {
        Host.Step(1);
        Character.Instance.transform.position = Vector3.zero;
        Host.Step(1);
    }

    /// <summary>
    /// With MaxSources = 2, the third Play finds both pooled sources busy and leaves c without one,
    /// while a and b keep playing. Once the one-second clips of a and b have run out, c can get a
    /// source again.
    /// </summary>
    [Fact]
    public void PoolPlaysUpToMaxSourcesAndTheNextEventGetsNoSource()
    {
        Play.Level(() => new GameObject("AudioManager").AddComponent<AudioManager>().MaxSources = 2);
        AudioEvent a = Levels.Sound("a", 1), b = Levels.Sound("b", 1), c = Levels.Sound("c", 1);

        AudioManager.Play(a);
        AudioManager.Play(b);
        AudioManager.Play(c);

        Assert.True(a.currentSource.isPlaying && b.currentSource.isPlaying);
        Assert.NotSame(a.currentSource, b.currentSource);
        Assert.Null(c.currentSource);

        Host.Step(55);
        AudioManager.Play(c);
        Assert.True(c.currentSource.isPlaying);
    }

    /// <summary>
    /// PlayMusic(second) starts a one-second crossfade. The request for third comes during that
    /// fade and is dropped, so second is the track that ends up playing.
    /// </summary>
    [Fact]
    public void PlayMusicCrossFadesToTheNewTrackAndDropsARequestDuringTheFade()
    {
        AudioClip first = Clip("first", 60), second = Clip("second", 60), third = Clip("third", 60);
        Play.Level(() =>
        {
            MusicManager music = new GameObject("AudioManager").AddComponent<MusicManager>();
            music.music = first;
            music.volume = 0.5f;
        });
        Host.Step(1);
        AudioSource old = GameObject.Find("Music").audio;
        Assert.Same(first, old.clip);
        Assert.Equal(0.5f, old.volume);

        AudioManager.PlayMusic(second, 1);
        AudioManager.PlayMusic(third, 1);
        Host.Step(25);
        // After 25 frames the fade is still running, so the old source is neither silent nor gone.
        Assert.InRange(old.volume, 0.1f, 0.9f);

        Host.Step(30);
        // The old source is checked with the engine object's == so that a destroyed source counts
        // as null. A new Music object then plays second as the only AudioSource left in the scene.
        Assert.True(old == null);
        AudioSource music = GameObject.Find("Music").audio;
        Assert.Same(second, music.clip);
        Assert.True(music.isPlaying);
        Assert.Single(Object.FindObjectsOfType(typeof(AudioSource)));

        // The ambience source takes ambienceVolume, and with a fade time of 0 it reaches 0.5 at
        // once.
        AudioManager.Instance.ambienceVolume = 0.5f;
        AudioManager.PlayAmbient(first, 0);
        Assert.Equal(0.5f, GameObject.Find("Ambience").audio.volume);
    }

    /// <summary>
    /// music1 is two seconds long and delay is 0.5. After 96 frames music1's source still exists,
    /// and after 40 more it has been replaced by a Music object playing music2, so the switch waits
    /// for music1's length and not just the delay.
    /// </summary>
    [Fact]
    public void Level2MusicSwitchesToMusic2AfterMusic1sLength()
    {
        AudioClip music1 = Clip("music1", 2), music2 = Clip("music2", 60);
        Play.Level(() =>
        {
            MusicManagerLevel2 music = new GameObject("AudioManager").AddComponent<MusicManagerLevel2>();
            music.music1 = music1;
            music.music2 = music2;
            music.delay = 0.5f;
            music.musicVolume1 = 0.5f;
        });
        Host.Step(1);
        AudioSource first = GameObject.Find("Music").audio;
        Assert.Same(music1, first.clip);
        Assert.Equal(0.5f, first.volume);

        Host.Step(95);
        Assert.False(first == null);

        Host.Step(40);
        Assert.True(first == null);
        Assert.Same(music2, GameObject.Find("Music").audio.clip);
    }

    /// <summary>
    /// Calls made before Play have no source to change, must not throw, and leave the event's own
    /// values as they were. After Play, each call starts again from the event's volume 0.5 and
    /// pitch 1.25. Two calls of each therefore give 0.5 × 0.5 = 0.25 and 1.25 + 0.25 = 1.5, not
    /// 0.125 and 1.75.
    /// </summary>
    [Fact]
    public void ChangeVolumeAndOffsetPitchWorkFromTheEventsOwnValues()
    {
        Play.Level(() => { });
        AudioEvent sound = Levels.Sound("sound", 5);
        sound.volume = 0.5f;
        sound.pitch = 1.25f;
        AudioManager.ChangeVolume(0.5f, sound);
        AudioManager.OffsetPitch(0.25f, sound);

        AudioManager.Play(sound);
        AudioManager.ChangeVolume(0.5f, sound);
        AudioManager.ChangeVolume(0.5f, sound);
        AudioManager.OffsetPitch(0.25f, sound);
        AudioManager.OffsetPitch(0.25f, sound);

        Assert.Equal(0.25f, sound.currentSource.volume);
        Assert.Equal(1.5f, sound.currentSource.pitch);
    }

    /// <summary>
    /// The collapse sound is started by the playCollapse message, and the stick sound by the GunHit
    /// call on PlayerEvents.Instance, so the level holds a PlayerEvents object before the plunger
    /// sounds are added.
    /// </summary>
    [Fact]
    public void CollapseAndGunHitPlayTheirSounds()
    {
        FallingPlatform platform = null;
        PlungerSounds plunger = null;
        Play.Level(() =>
        {
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            platform = new GameObject("Platform").AddComponent<FallingPlatform>();
            platform.collapse = Levels.Sound("collapse", 1);
            plunger = new GameObject("Plunger").AddComponent<PlungerSounds>();
            plunger.stick = Levels.Sound("stick", 1);
        });

        platform.SendMessage("playCollapse");
        PlayerEvents.Instance.GunHit();

        Assert.True(platform.collapse.currentSource.isPlaying);
        Assert.True(plunger.stick.currentSource.isPlaying);
    }

    /// <summary>
    /// Both sounds play at the fear's position. The jump also gets linear rolloff, with MinDis 2
    /// and MaxDis 6 as its minimum and maximum distance.
    /// </summary>
    [Fact]
    public void FearSoundsPlayAtTheFearWithLinearRolloffForJumps()
    {
        FearEventAudio fear = null;
        Play.Level(() =>
        {
            fear = new GameObject("TheFear").AddComponent<FearEventAudio>();
            fear.transform.position = new Vector3(3, 1, 0);
            fear.jump = Levels.Sound("jump", 1);
            fear.footStep = Levels.Sound("step", 1);
            fear.MinDis = 2;
            fear.MaxDis = 6;
        });

        fear.SendMessage("JumpSound");
        fear.SendMessage("FootStep");

        AudioSource jump = fear.jump.currentSource;
        Assert.Equal(new Vector3(3, 1, 0), jump.transform.position);
        Assert.Equal(AudioRolloffMode.Linear, jump.rolloffMode);
        Assert.Equal(2f, jump.minDistance);
        Assert.Equal(6f, jump.maxDistance);
        Assert.Equal(new Vector3(3, 1, 0), fear.footStep.currentSource.transform.position);
    }

    /// <summary>
    /// Builds the boy outside a unit trigger at the origin, with a four-second narration at volume
    /// 0.9, the given English and Danish lines and two seconds of display per line. Host.Set writes
    /// these fields by name.
    /// </summary>
    static NarrationTrigger Narration(string[] english, string[] danish)
    {
        Boy(new Vector3(-5, 0, 0));
        NarrationTrigger narration = Levels.Trigger("Narration", Vector3.zero, Vector3.one).AddComponent<NarrationTrigger>();
        narration.narrationAudio = Levels.Sound("narration", 4);
        narration.narrationAudio.volume = 0.9f;
        Host.Set(narration, "_narrationSubLinesENG", english);
        Host.Set(narration, "_narrationSubLinesDA", danish);
        Host.Set(narration, "_lineDisplayTime", 2f);
        return narration;
    }

    /// <summary>
    /// The narration plays once, shows its lines two at a time, and lowers the music while the
    /// voice keeps its own volume.
    /// </summary>
    [Fact]
    public void NarrationPlaysOnceDucksTheMusicAndShowsItsLinesTwoAtATime()
    {
        NarrationTrigger narration = null;
        Play.Level(() =>
        {
            MusicManager music = new GameObject("AudioManager").AddComponent<MusicManager>();
            music.music = Clip("music", 60);
            music.volume = 0.8f;
            narration = Narration(new[] { "One.", "Two.", "Three." }, new string[0]);
        });
        EnterTrigger();
        AudioSource voice = narration.narrationAudio.currentSource;
        Assert.True(voice.isPlaying);
        Assert.Equal("One.\nTwo.", Lines());

        Host.Step(25);
        AudioSource music = GameObject.Find("Music").audio;
        // The music drops to 55% of its 0.8 volume, which is 0.44, while the voice stays at its
        // event volume of 0.9.
        Assert.Equal(0.55f * 0.8f, music.volume, 3);
        Assert.Equal(0.9f, voice.volume);

        // Walking out and back in does not restart the narration. The same pair of lines stays up,
        // and the third line follows on the first entry's schedule.
        Character.Instance.transform.position = new Vector3(-5, 0, 0);
        EnterTrigger();
        Host.Step(25);
        Assert.Equal("One.\nTwo.", Lines());
        Host.Step(75);
        Assert.Equal("Three.", Lines());

        // Once the narration has ended, the music comes back to 0.8 and the subtitles are cleared.
        Host.Step(150);
        Assert.Equal(0.8f, music.volume, 3);
        Assert.Equal("", Lines());
    }

    [Fact]
    public void NarrationShowsTheDanishLinesInDanish()
    {
        Play.Level(() => Narration(new[] { "English." }, new[] { "Dansk." }));
        // The language is a static setting, so the finally block puts it back to English for the
        // other tests.
        LanguageController.language = Language.Danish;
        try
        {
            EnterTrigger();
            Assert.Equal("Dansk.", Lines());
        }
        finally
        {
            LanguageController.language = Language.English;
        }
    }

    /// <summary>
    /// Each line shows for one second and the wait is one second. After 75 frames the first line
    /// has gone but the second narration has not started; 30 frames later it plays with its own
    /// line.
    /// </summary>
    [Fact]
    public void LastNarrationPlaysItsSecondNarrationAfterTheFirstLinesAndTheWait()
    {
        LastNarTrigger last = null;
        Play.Level(() =>
        {
            Boy(new Vector3(-5, 0, 0));
            last = Levels.Trigger("LastNarration", Vector3.zero, Vector3.one).AddComponent<LastNarTrigger>();
            last.narrationAudio1 = Levels.Sound("first", 2);
            last.narrationAudio2 = Levels.Sound("second", 2);
            Host.Set(last, "_narrationSubLinesENG1", new[] { "First." });
            Host.Set(last, "_narrationSubLinesENG2", new[] { "Second." });
            Host.Set(last, "_lineDisplayTime", 1f);
            Host.Set(last, "timeToWait", 1f);
        });
        EnterTrigger();
        Assert.True(last.narrationAudio1.currentSource.isPlaying);
        Assert.Equal("First.", Lines());

        Host.Step(75);
        Assert.Equal("", Lines());
        Assert.Null(last.narrationAudio2.currentSource);

        Host.Step(30);
        Assert.True(last.narrationAudio2.currentSource.isPlaying);
        Assert.Equal("Second.", Lines());
    }

    /// <summary>
    /// OutroSound starts its narration and subtitle when the level starts, with no trigger. The
    /// parents' voices start below their 0.5 event volume (0.2 after 25 frames) and rise to it.
    /// FadeOutParents then lowers them, reaching 0.25 after 6 frames and stopping at 0.
    /// </summary>
    [Fact]
    public void OutroSoundsPlayOnStartAndTheParentsFadeOut()
    {
        OutroSound outro = null;
        OutroParents parents = null;
        Play.Level(() =>
        {
            outro = new GameObject("Outro").AddComponent<OutroSound>();
            outro.narrationAudio = Levels.Sound("outro", 3);
            Host.Set(outro, "_narrationSubLinesENG", new[] { "The end." });
            parents = new GameObject("Parents").AddComponent<OutroParents>();
            parents.parrantsAudio = Levels.Sound("parents", 30);
            parents.parrantsAudio.volume = 0.5f;
            parents.fadeOutSpeed = 0.25f;
        });
        Host.Step(1);
        Assert.True(outro.narrationAudio.currentSource.isPlaying);
        Assert.Equal("The end.", Lines());
        AudioSource voices = parents.parrantsAudio.currentSource;
        Assert.True(voices.isPlaying);
        Host.Step(25);
        Assert.Equal(0.2f, voices.volume, 3);

        Host.Step(140);
        Assert.Equal(0.5f, voices.volume);
        // Nothing in this level starts the fade-out, so the test starts it by hand.
        parents.StartCoroutine(parents.FadeOutParents());
        Host.Step(6);
        Assert.Equal(0.25f, voices.volume);
        Host.Step(10);
        Assert.Equal(0f, voices.volume);
    }

    /// <summary>
    /// Subtitles added together share the text, one per line, and each is removed after its own
    /// duration, so the one-second line goes before the two-second one.
    /// </summary>
    [Fact]
    public void SubtitlesAddedTogetherShowTogetherAndEachLeavesAfterItsOwnTime()
    {
        Play.Level(() => { });
        Subtitles.AddSubtitle("Short.", 1);
        Subtitles.AddSubtitle("Long.", 2);
        Assert.Equal("Short.\nLong.", Lines());

        Host.Step(55);
        Assert.Equal("Long.", Lines());
        Host.Step(50);
        Assert.Equal("", Lines());
    }

    /// <summary>
    /// Starts from a reset host with the game's levels and empty PuzzleLevel and BossLevel scenes.
    /// Unless reached is null, it also saves reached as CONTINUE_currentLevel. It then loads Title,
    /// runs one frame and returns the scene's ChooseLevelMenu.
    /// </summary>
    static ChooseLevelMenu Title(string reached)
    {
        Host.Reset();
        Levels.Register();
        Host.RegisterLevel("PuzzleLevel", () => { });
        Host.RegisterLevel("BossLevel", () => { });
        if (reached != null) PlayerPrefs.SetString("CONTINUE_currentLevel", reached);
        Application.LoadLevel("Title");
        Host.Step(1);
        return Object.FindObjectOfType<ChooseLevelMenu>();
    }

    /// <summary>
    /// Tells whether the button held in the menu field of that name is active.
    /// </summary>
    static bool Shown(ChooseLevelMenu menu, string button)
    {
        return Host.Get<TouchableEvents>(menu, button).gameObject.activeSelf;
    }

    /// <summary>
    /// The tutorial button always shows. The Level 1 button appears once PuzzleLevel has been
    /// reached, and the boss button only for BossLevel, so a later saved level also unlocks the
    /// earlier ones.
    /// </summary>
    [Theory]
    [InlineData(null, false, false)]
    [InlineData("PuzzleLevel", true, false)]
    [InlineData("BossLevel", true, true)]
    public void LevelMenuShowsOnlyTheLevelsReached(string reached, bool level1, bool boss)
    {
        ChooseLevelMenu menu = Title(reached);
        Assert.True(Shown(menu, "_tutorialLevel"));
        Assert.Equal(level1, Shown(menu, "_level1"));
        Assert.Equal(boss, Shown(menu, "_bossLevel"));
    }

    /// <summary>
    /// The boss button is pressed and held for 20 frames, while Level 1 takes a plain tap. Either
    /// way the level loads, noSave becomes "true", and the saved lastCheckpointId of 3 is deleted
    /// so the level starts from its beginning.
    /// </summary>
    [Theory]
    [InlineData("_level1", "PuzzleLevel", false)]
    [InlineData("_bossLevel", "BossLevel", true)]
    public void LevelButtonLoadsItsLevelWithoutSavingAndFromTheStart(string button, string level, bool hold)
    {
        Title("BossLevel");
        PlayerPrefs.SetInt("lastCheckpointId", 3);
        Vector3 at = GameObject.Find(button).transform.position;
        if (hold)
        {
            Host.PressTouch(Play.Screen(at));
            Host.Step(20);
            Host.ReleaseTouch();
            Host.Step(1);
        }
        else
        {
            Play.Tap(at);
        }

        Assert.Equal(level, Application.loadedLevelName);
        Assert.Equal("true", PlayerPrefs.GetString("noSave"));
        Assert.False(PlayerPrefs.HasKey("lastCheckpointId"));
    }

    /// <summary>
    /// The back button moves the main camera to the position of TitleScreenCamera.
    /// </summary>
    [Fact]
    public void BackButtonMovesTheMenuCameraToTheTitleScreen()
    {
        ChooseLevelMenu menu = Title(null);
        menu.TitleScreenCamera.position = new Vector3(20, 5, -10);
        Play.Tap(GameObject.Find("_backButton").transform.position);
        Assert.Equal(new Vector3(20, 5, -10), Camera.main.transform.position);
    }

    /// <summary>
    /// The splash shows on load only when ShowSplashOnLoad is set, and the load clears the flag in
    /// both cases. The splash is hidden again after 150 frames.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TitleShowsItsSplashFirstOnlyWhenAsked(bool show)
    {
        TitleMenu.ShowSplashOnLoad = show;
        Title(null);
        GameObject splash = Host.Get<GameObject>(Object.FindObjectOfType<TitleMenu>(), "_splash");
        Assert.Equal(show, splash.activeSelf);
        Assert.False(TitleMenu.ShowSplashOnLoad);

        Host.Step(150);
        Assert.False(splash.activeSelf);
    }

    /// <summary>
    /// Builds a floor, the boy, a camera, a light switch set to lightOn, and a non-stickable door
    /// holding EndGame and OutroParents, with _timeToDoor and _timeAfterDoor set to 1. Title is
    /// registered so that the ending has a level to load, and two frames run before the door is
    /// returned.
    /// </summary>
    static EndGame Outro(bool lightOn)
    {
        EndGame end = null;
        Play.Level(() =>
        {
            new GameObject("PlayerEvents", typeof(PlayerEvents));
            new GameObject("TouchManager", typeof(TouchManager));
            Levels.Box("Floor", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 1), Levels.GROUND_LAYER);
            Levels.BuildBoy(Vector3.zero);
            Levels.MainCamera(new Vector3(0, 1, -10));
            LightSwitchOnOff lightSwitch = new GameObject("LightSwitch").AddComponent<LightSwitchOnOff>();
            lightSwitch.on = lightOn;
            GameObject door = Levels.Box("Door", new Vector3(4, 3, 0), Vector3.one);
            door.AddComponent<NonStickableSurface>();
            end = door.AddComponent<EndGame>();
            Host.Set(end, "_lightSwitch", lightSwitch);
            Host.Set(end, "_timeToDoor", 1f);
            Host.Set(end, "_timeAfterDoor", 1f);
            OutroParents parents = door.AddComponent<OutroParents>();
            parents.parrantsAudio = Levels.Sound("parents", 60);
            parents.fadeOutSpeed = 0.1f;
        });
        Host.RegisterLevel("Title", () => { });
        Host.Step(2);
        return end;
    }

    [Fact]
    public void DoorTapWithTheLightOffWalksTheBoyOutFadesAndRollsTheCreditsToTheTitle()
    {
        EndGame end = Outro(false);
        bool walked = false;
        PlayerEvents.Instance.OnWalkStart += () => walked = true;
        Animator animator = Character.Instance.GetComponent<Animator>();

        // A tap on the door starts the boy's walk and turns touch input off for the ending.
        Play.Tap(end.transform.position);
        Assert.True(walked);
        Assert.False(TouchManager.Instance.enabled);

        Host.Step(50);
        // The idle state is set by hand, and within the next 60 frames the sequence sets endBool.
        animator.Play("Base Layer.Idle");
        Host.Step(60);
        Assert.True(animator.GetBool("endBool"));
        Assert.InRange(end.GetComponent<OutroParents>().parrantsAudio.currentSource.volume, 0.5f, 0.95f);

        // After 55 more frames the screen is fully faded, touch is back on and endBool is cleared.
        // A further 1000 frames reach the load of Title.
        Host.Step(55);
        Assert.Equal(1f, Fade.Instance.alpha);
        Assert.True(TouchManager.Instance.enabled);
        Assert.False(animator.GetBool("endBool"));
        Host.Step(1000);
        Assert.Equal("Title", Application.loadedLevelName);
    }

    /// <summary>
    /// With the light on, EndGame does not take the tap. The boy does not walk, input stays on, and
    /// the tap still reaches other OnTap listeners.
    /// </summary>
    [Fact]
    public void DoorTapWithTheLightOnIsNotTaken()
    {
        EndGame end = Outro(true);
        bool walked = false, passedOn = false;
        PlayerEvents.Instance.OnWalkStart += () => walked = true;
        TouchManager.Instance.OnTap += point => passedOn = true;

        Play.Tap(end.transform.position);

        Assert.False(walked);
        Assert.True(passedOn);
        Assert.True(TouchManager.Instance.enabled);
    }

    /// <summary>
    /// In the editor, _clear deletes only lastCheckpointId and reloads the same level, named Test
    /// here, so the level is built twice. _resetAllProgress deletes all four keys, clears
    /// TitleMenu.ShowSplashOnLoad and loads Title instead.
    /// </summary>
    [Theory]
    [InlineData("_clear", false)]
    [InlineData("_resetAllProgress", true)]
    public void ClearCheckpointsInTheEditorClearsTheProgressAndReloads(string flag, bool all)
    {
        int builds = 0;
        Play.Level(() =>
        {
            // builds counts how often the level is built. Returning early after the first build
            // keeps ClearCheckpoints out of the reloaded level.
            if (++builds > 1) return;
            Application.isEditor = true;
            Host.Set(new GameObject("Editor").AddComponent<ClearCheckpoints>(), flag, true);
        });
        Host.RegisterLevel("Title", () => { });
        string[] keys = { "lastCheckpointId", "currentLevel", "CONTINUE_lastCheckpointId", "CONTINUE_currentLevel" };
        foreach (string key in keys)
        {
            PlayerPrefs.SetString(key, "PuzzleLevel");
        }
        TitleMenu.ShowSplashOnLoad = true;

        Host.Step(1);

        Assert.Equal(all ? "Title" : "Test", Application.loadedLevelName);
        Assert.Equal(all ? 1 : 2, builds);
        Assert.False(PlayerPrefs.HasKey(keys[0]));
        for (int i = 1; i < keys.Length; i++)
        {
            Assert.Equal(!all, PlayerPrefs.HasKey(keys[i]));
        }
        Assert.Equal(!all, TitleMenu.ShowSplashOnLoad);
    }

    /// <summary>
    /// In the editor, the checkpoint takes the safe material once _safe is set, and its z is
    /// flattened to 0. In a player both stay as they were and ClearCheckpoints removes itself. In
    /// both cases an unsafe checkpoint shows the dangerous material from the first frame.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void EditorHelpersRecolourAndFlattenInTheEditorAndRemoveThemselvesInAPlayer(bool editor)
    {
        Material safe = new Material(), dangerous = new Material();
        Checkpoint checkpoint = null;
        Play.Level(() =>
        {
            Application.isEditor = editor;
            new GameObject("TheFear").AddComponent<TheFear>();
            checkpoint = Levels.Trigger("Checkpoint", Vector3.zero, Vector3.one).AddComponent<Checkpoint>();
            Host.Set(checkpoint, "_safeMat", safe);
            Host.Set(checkpoint, "_dangerousMat", dangerous);
            checkpoint.gameObject.AddComponent<CheckPointColorChange>();
            checkpoint.gameObject.AddComponent<SetZaxisToZero>();
            checkpoint.gameObject.AddComponent<ClearCheckpoints>();
        });
        Host.Step(1);
        Assert.Same(dangerous, checkpoint.renderer.material);

        Host.Set(checkpoint, "_safe", true);
        checkpoint.transform.position = new Vector3(4, 2, -1);
        Host.Step(1);
        Assert.Same(editor ? safe : dangerous, checkpoint.renderer.material);
        Assert.Equal(new Vector3(4, 2, editor ? 0 : -1), checkpoint.transform.position);
        Assert.Equal(editor, checkpoint.GetComponent<ClearCheckpoints>() != null);
    }
}
