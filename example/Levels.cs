/*
 * Builds the game's levels in code and registers them, with two marker prefabs, under names Host
 * can load. Register runs RegisterPrefabs first, then hands Host BuildTitle and BuildTutorialLevel
 * as the builders for "Title" and "TutorialLevel". The builders share the helpers Box, Trigger,
 * Sound and MainCamera, and the layer constants, which BuildBoy turns into rope masks. Private
 * component fields are given values by name through Host.Set, so each name string must match the
 * field in its class.
 */
using UnityEngine;

/// <summary>
/// The host's side of the game's scenes and prefabs, which are engine assets: the title level, one
/// playable tutorial level and the WalkTarget and Target prefabs, built in code from the game's classes.
/// </summary>
public static class Levels
{
    /// <summary>
    /// These layer numbers are for the floor, the rope's sticking blocks and the rope itself;
    /// BuildBoy shifts them into masks.
    /// </summary>
    public const int GROUND_LAYER = 8;
    public const int STICK_LAYER = 9;
    public const int ROPE_LAYER = 16;

    public static void Register()
    {
        RegisterPrefabs();
        Host.RegisterLevel("Title", BuildTitle);
        Host.RegisterLevel("TutorialLevel", BuildTutorialLevel);
    }

    public static void RegisterPrefabs()
    {
        // Both prefabs are the same hidden marker and differ only in which BossSpawnFeedback
        // subclass they carry.
        Host.RegisterPrefab("WalkTarget", go => Marker<WalkTarget>(go));
        Host.RegisterPrefab("Target", go => Marker<Target>(go));
    }

    /// <summary>
    /// Gives the object an invisible renderer and a T whose scaleCurve rises linearly from 0 at
    /// time 0 to 1 at time 1.
    /// </summary>
    static void Marker<T>(GameObject go) where T : BossSpawnFeedback
    {
        go.AddComponent<MeshRenderer>().enabled = false;
        go.AddComponent<T>().scaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    }

    /// <summary>
    /// Makes an object with a renderer and a box collider whose extent comes from scale: scale (40,
    /// 1, 1) gives a box 40 wide and 1 high, centred on position.
    /// </summary>
    public static GameObject Box(string name, Vector3 position, Vector3 scale, int layer = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.position = position;
        // Scale is local, so under a scaled parent the box's world size is multiplied by the
        // parent's scale.
        go.transform.localScale = scale;
        go.layer = layer;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<BoxCollider>();
        return go;
    }

    public static GameObject Trigger(string name, Vector3 position, Vector3 scale, Transform parent = null)
    {
        GameObject go = Box(name, position, scale, 0, parent);
        go.collider.isTrigger = true;
        return go;
    }

    public static AudioEvent Sound(string name, float seconds)
    {
        AudioEvent audio = new AudioEvent();
        // One mono clip at 44100 samples a second, so the sample count is seconds times 44100: 0.2
        // s gives 8820 samples and 4 s gives 176400.
        audio.clips = new AudioClip[] { AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false) };
        return audio;
    }

    public static Camera MainCamera(Vector3 position)
    {
        GameObject go = new GameObject("Main Camera");
        // Camera.main looks for this tag, and Program's screen conversion depends on it.
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    static void BuildTitle()
    {
        Camera camera = MainCamera(new Vector3(0, 0, -10));
        new GameObject("TouchManager", typeof(TouchManager));

        GameObject splash = new GameObject("Splash");
        TitleMenu title = new GameObject("TitleMenu").AddComponent<TitleMenu>();
        Host.Set(title, "_splash", splash);
        Host.Set(title, "_menuCamera", camera.transform);

        ChooseLevelMenu menu = new GameObject("ChooseLevelMenu").AddComponent<ChooseLevelMenu>();
        string[] buttons = { "_tutorialLevel", "_level1", "_bossLevel", "_backButton" };
        for (int i = 0; i < buttons.Length; i++)
        {
            // Buttons sit 2 units apart at x = -3, -1, 1 and 3; each field name is also the
            // object's name, which is how GameObject.Find("_tutorialLevel") reaches the first
            // button.
            GameObject button = Box(buttons[i], new Vector3(-3 + 2 * i, 0, 0), Vector3.one);
            Host.Set(menu, buttons[i], button.AddComponent<TouchableEvents>());
        }
        menu.clickSound = Sound("click", 0.2f);
        menu.TitleScreenCamera = new GameObject("TitleScreen").transform;
        Host.Set(menu, "_titleMenu", title);
        Host.Set(menu, "_noSaveText", new GameObject("NoSaveText").AddComponent<TextMesh>());
    }

    static void BuildTutorialLevel()
    {
        // The rope layer 16 stops colliding with the default layer 0; this is a setting of the
        // whole physics world, so it lasts beyond this level.
        Physics.IgnoreLayerCollision(ROPE_LAYER, 0);

        new GameObject("PlayerEvents", typeof(PlayerEvents));
        new GameObject("TouchManager", typeof(TouchManager));
        // A centre of x = 10 and a width of 40 give a floor from x = -10 to 30, with its top at y
        // = 0 where the boy stands.
        Box("Floor", new Vector3(10, -0.5f, 0), new Vector3(40, 1, 1), GROUND_LAYER);
        // It is on STICK_LAYER so the rope's stick mask accepts it, and it spans y = 5.25 to 5.75
        // above the start.
        Box("Block", new Vector3(2, 5.5f, 0), new Vector3(1, 0.5f, 1), STICK_LAYER);

        BuildBoy(Vector3.zero);
        GameObject fear = BuildFear(new Vector3(-2, 0, 0));

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        MusicManager music = audio.gameObject.AddComponent<MusicManager>();
        music.music = AudioClip.Create("music", 44100 * 60, 1, 44100, false);

        NarrationTrigger narration = Trigger("NarrationTrigger", new Vector3(4, 1, 0), new Vector3(1, 3, 1)).AddComponent<NarrationTrigger>();
        narration.narrationAudio = Sound("narration", 4);
        Host.Set(narration, "_narrationSubLinesENG", new string[] { "The night was long.", "The boy was not alone.", "Something followed him." });
        Host.Set(narration, "_narrationSubLinesDA", new string[0]);

        Transform checkpoints = new GameObject("Checkpoints").transform;
        // The trigger spans x = 5 to 7, and its components all share this object, because
        // PuzzleComplete finds Checkpoint and every SocksDefeatedCondition with GetComponent(s).
        GameObject checkpoint = Trigger("Checkpoint 1", new Vector3(6, 1, 0), new Vector3(2, 3, 1), checkpoints);
        Host.Set(checkpoint.AddComponent<Checkpoint>(), "_id", 1);
        checkpoint.AddComponent<HintTalkSystem>()._hints = new string[] { "Light the socks" };
        checkpoint.AddComponent<PuzzleComplete>();
        SocksDefeatedCondition condition = checkpoint.AddComponent<SocksDefeatedCondition>();
        condition.socks = new Sock[] { BuildSock(new Vector3(9, 1, 0)), BuildSock(new Vector3(10, 1, 0)) };

        // With LightSource's defaults of range 5 and angle 45, the cone from (7, 1) along +x
        // reaches x = 12, so both socks, 2 and 3 units straight ahead, are inside it.
        LightSource light = new GameObject("Light").AddComponent<LightSource>();
        light.transform.position = new Vector3(7, 1, 0);
        // It is disabled at once, so LightSourceManager drops it and the socks stay unlit until
        // LightSwitch enables it.
        light.enabled = false;
        Host.Set(Box("LightSwitch", new Vector3(7, 3, 0), Vector3.one).AddComponent<LightSwitch>(), "_light", light);

        new GameObject("CheckPointController", typeof(CheckPointController));
        NextLevel next = Trigger("NextLevel", new Vector3(14, 1, 0), new Vector3(1, 3, 1)).AddComponent<NextLevel>();
        next.nextLevel = "Title";
        next.lastPuzzleCheckpoint = checkpoint.GetComponent<Checkpoint>();

        MainCamera(Vector3.zero).gameObject.AddComponent<CameraMovement>();
    }

    /// <summary>
    /// BuildBoy gives the boy the components that Character and the rope fetch with GetComponent,
    /// such as Character.Awake fetching PlayerRope.
    /// </summary>
    public static GameObject BuildBoy(Vector3 position)
    {
        GameObject boy = new GameObject("Boy");
        boy.transform.position = position;
        BoxCollider body = boy.AddComponent<BoxCollider>();
        // A centre of 0.75 and a height of 1.4 place the collider from y = 0.05 to 1.45.
        // GroundCheckPlayer's ray starts at 0.1, inside this collider, and skips it as his own.
        body.center = new Vector3(0, 0.75f, 0);
        body.size = new Vector3(0.5f, 1.4f, 0.5f);
        boy.AddComponent<Rigidbody>();
        boy.AddComponent<Animator>();
        boy.AddComponent<GroundChecker.GroundCheckPlayer>();

        PlayerRope rope = boy.AddComponent<PlayerRope>();
        rope.plungerGunBone = new GameObject("PlungerGunBone").transform;
        rope.plungerGunBone.parent = boy.transform;
        rope.plungerGunBone.localPosition = new Vector3(0, 0.7f, 0);
        rope.plunger = new GameObject("Plunger").transform;
        rope.plunger.parent = rope.plungerGunBone;
        // The masks come from the layers: the stick mask is 1 << 9 = 512, and the block mask is 1
        // << 8 | 1 << 9 = 768, which covers both the floor and the block.
        Host.Set(rope, "_stickLayers", (LayerMask)(1 << STICK_LAYER));
        Host.Set(rope, "_blockLayers", (LayerMask)(1 << GROUND_LAYER | 1 << STICK_LAYER));

        boy.AddComponent<Character>();
        boy.AddComponent<CharacterMovement>();
        return boy;
    }

    public static GameObject BuildFear(Vector3 position)
    {
        GameObject fear = new GameObject("TheFear");
        fear.transform.position = position;
        fear.AddComponent<BoxCollider>().center = new Vector3(0, 0.5f, 0);
        fear.AddComponent<Rigidbody>();
        fear.AddComponent<Animator>();
        fear.AddComponent<TheFear>();
        fear.AddComponent<TheFearMovement>();
        fear.AddComponent<TutorialHint>();
        return fear;
    }

    public static Sock BuildSock(Vector3 position)
    {
        GameObject go = new GameObject("Sock");
        go.transform.position = position;
        go.AddComponent<Animator>();
        go.AddComponent<WormBehavior>();
        go.AddComponent<EvilSockAnimation>();

        GameObject sock = new GameObject("sock");
        sock.transform.parent = go.transform;
        sock.transform.localPosition = Vector3.zero;
        GameObject evil = new GameObject("evil");
        evil.transform.parent = go.transform;
        evil.transform.localPosition = Vector3.zero;
        // The sock's only collider sits on a grandchild, which is why Character.CheckSockHit
        // climbs the parents to find the Sock.
        GameObject evilSock = Box("evilSock", position, new Vector3(0.5f, 1, 0.5f), 0, evil.transform);
        GameObject eye = new GameObject("eye");
        eye.transform.parent = go.transform;

        Sock s = go.AddComponent<Sock>();
        Host.Set(s, "_sock", sock.AddComponent<MeshRenderer>());
        Host.Set(s, "_evilSock", evilSock.renderer);
        Host.Set(s, "_sockEye", eye);
        return s;
    }
}
