/*
 * Builds one stage entirely from code through EngineHost's named scene builders, then drives it
 * with scripted key presses and prints what happens. Main registers builders for the level, the
 * loading screen and the world map, loads the level, and finds the player, the enemy and the
 * camera rig by the names their builders gave them. Each loop pass sets keys, steps one frame, and
 * compares state from before and after the step to report a scene change, the enemy's
 * deactivation, the level being beaten or, every 30 frames, a status line.
 */
using System;
using UnityEngine;

// The start: does the host's part for one stage built in code, steps it with scripted input and
// prints what happens.
public static class Program
{
    /// <summary>
    /// Each Step advances 1/60 s, about 0.0167 s, so 60 frames make one second of game time.
    /// </summary>
    const float Frame = 1f / 60f;

    public static void Main()
    {
        // The save file checked below sits in this same folder.
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LevelExample");
        EngineHost.Reset();
        EngineHost.SetDataFolder(folder);
        // The save file path built below starts with this profile name.
        GameData.Instance.m_ProfileName = "Example";
        // The win check below asks IsLevelBeaten for this same world 1, level 1.
        GameData.Instance.SetCurrentLevel(1, 1);
        EngineHost.RegisterScene("Level", BuildLevel);
        EngineHost.RegisterScene("LoadingScreen", BuildLoadingScreen);
        // The world map only has to exist as a named scene, so its builder makes one empty object.
        EngineHost.RegisterScene("WorldMap", () => new GameObject("WorldMap"));
        EngineHost.LoadScene("Level");

        // These lookups depend on the names used in BuildPlayer, BuildEnemy and BuildCameraRig, so
        // renaming an object there breaks them.
        GameObject player = GameObject.Find("NewHeroCharacter");
        ControllerStateManager states = player.GetComponent<ControllerStateManager>();
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        GameObject enemy = GameObject.Find("Enemy");
        Transform camera = GameObject.Find("CameraRig").transform;
        string saveFile = System.IO.Path.Combine(folder, "ExampleGameData.bin");
        // Removing an old save means File.Exists in the win message only reports a save written
        // during this run.
        System.IO.File.Delete(saveFile);

        // Stand, walk right over the coin, jump onto the enemy, walk on to the finish line; the
        // level then shows its summary and goes back to the world map through the loading screen.
        bool won = false;
        // Holds the scene name from before each step, so a load made during the step shows up as a
        // difference.
        string scene = Application.loadedLevelName;
        // Runs frames 0 to 900 inclusive: 901 steps, about 15 s of game time.
        for (int frame = 0; frame <= 900; frame++)
        {
            // Input is scripted only while the level is loaded.
            if (scene == "Level")
            {
                // Right is held from frame 30 on, half a second after the start.
                Hold(InputConstants.RIGHT, frame >= 30);
                // Jump is held for 10 frames, 185 to 194, roughly 3.08 s to 3.25 s.
                Hold(InputConstants.JUMP, frame >= 185 && frame < 195);
            }
            // Read before the step so the check after it catches the very frame the enemy goes
            // inactive; outside the level it stays false.
            bool enemyAlive = scene == "Level" && enemy.activeSelf;
            EngineHost.Step(Frame);
            string time = "t " + Time.time.ToString("F2") + "s  ";
            // The else-if chain prints at most one line per frame, and a scene change wins over
            // the other reports.
            if (Application.loadedLevelName != scene)
            {
                scene = Application.loadedLevelName;
                Console.WriteLine(time + "scene loaded: " + scene);
            }
            else if (enemyAlive && !enemy.activeSelf)
            {
                Console.WriteLine(time + "enemy killed, the player bounces off it");
            }
            else if (!won && GameData.Instance.IsLevelBeaten(1, 1))
            {
                // Latches so the win is reported once and the periodic status lines stop
                // afterwards.
                won = true;
                Console.WriteLine(time + "level won: 1-1 beaten, 1-2 unlocked " + GameData.Instance.IsLevelUnlocked(1, 2)
                    + ", coins saved " + GameData.Instance.NumberOfCoins + ", save written " + System.IO.File.Exists(saveFile));
            }
            else if (!won && frame % 30 == 29)
            {
                Console.WriteLine(time + "player " + Format(player.transform.position) + "  " + states.State
                    + "  coins " + LevelProgressionManager.Instance.TemporaryCoinsCollected + "  health " + health.Health
                    + "  camera " + Format(camera.position));
            }
        }
    }

    /// <summary>
    /// Resolves the action to its key through InputManager's mapping, so the script follows
    /// whatever key the action is bound to.
    /// </summary>
    static void Hold(string action, bool held)
    {
        EngineHost.SetKey(InputManager.Instance.GetKeyMapping(action), held);
    }

    /// <summary>
    /// Only x and y are printed, with two decimals; z is left out.
    /// </summary>
    static string Format(Vector3 v)
    {
        return "(" + v.x.ToString("F2") + ", " + v.y.ToString("F2") + ")";
    }

    static void BuildLevel()
    {
        // The managers are added first, on active objects, so their Awake runs at once and, for
        // EventManager, sets Instance before the player and enemy wake.
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        new GameObject("LevelProgressionManager").AddComponent<LevelProgressionManager>();

        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(10f, -0.5f, 0f);
        // Centred at x 10 and 40 wide, the ground spans x -10 to 30 with its top at y 0.
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 2f);

        // From y 0.8, the player's 0.8-long feet rays reach exactly the ground's top at y 0.
        GameObject player = BuildPlayer(new Vector3(0f, 0.8f, 0f));
        // Must follow BuildPlayer, since the rig reads the player's CameraChangeTriggerManager.
        BuildCameraRig(player);
        BuildCoin(new Vector3(4f, 1f, 0f));
        // At y 0.5 with a box 1 high, the enemy's bottom rests at y 0; its 0.5 feet rays reach the
        // same point.
        BuildEnemy(new Vector3(10f, 0.5f, 0f));
        BuildFinishLine(new Vector3(18f, 1f, 0f));
    }

    // A coin: its trigger on the Collectibles layer, out of the controller's rays, under a
    // parent it shrinks to hide itself once collected.
    static void BuildCoin(Vector3 position)
    {
        GameObject holder = new GameObject("Coin");
        holder.transform.position = position;
        GameObject coin = new GameObject("CoinItem");
        coin.layer = LayerMask.NameToLayer(LayerConstants.COLLECTIBLES);
        coin.transform.parent = holder.transform;
        coin.transform.localPosition = Vector3.zero;
        coin.AddComponent<SphereCollider>().isTrigger = true;
        Collectable collectable = coin.AddComponent<Collectable>();
        collectable.m_CollectableInfo = new CollectableInfo();
        collectable.m_CollectableInfo.m_NumberOfCoins = 1;
    }

    // An enemy standing on the ground on the component controller stack, which the player's
    // contacts reach through its PlayerCollisionManager: landing on it bounces the player and
    // kills it, its side hurts.
    static void BuildEnemy(Vector3 position)
    {
        GameObject enemy = new GameObject("Enemy");
        // Inactive while its components are added and filled in; Unity defers Awake on an inactive
        // object until SetActive(true) below.
        enemy.SetActive(false);
        enemy.tag = TagConstants.ENEMY;
        enemy.layer = LayerMask.NameToLayer(LayerConstants.ENEMY);
        enemy.transform.position = position;
        enemy.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 1f);
        NewRaycastCharacterController controller = enemy.AddComponent<NewRaycastCharacterController>();
        controller.m_FeetColliders = Rays(RC_Direction.DOWN, 0.5f, Vector3.zero);
        controller.m_HeadColliders = Rays(RC_Direction.UP, 0.5f, Vector3.zero);
        // One side ray each way, 0.45 long, just past the half width of the 0.8-wide box.
        controller.m_SideColliders = new RaycastCollider[] { Rays(RC_Direction.RIGHT, 0.45f, Vector3.zero)[0], Rays(RC_Direction.LEFT, 0.45f, Vector3.zero)[0] };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
        EnemyBounceAndFallInput input = enemy.AddComponent<EnemyBounceAndFallInput>();
        input.m_HorizontalDirection = 0f;
        input.m_DetectsAndFollowsHero = false;
        enemy.AddComponent<ControllerStateManager>();
        enemy.AddComponent<CollisionManager>();
        enemy.AddComponent<GroundMovement>().m_Movement = Movement();
        AirMovement air = enemy.AddComponent<AirMovement>();
        air.m_Movement = Movement();
        air.m_Jump.m_TerminalVelocity = -15f;
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<CustomAudioSource>();
        enemy.AddComponent<PlayerCollisionManager>();
        enemy.AddComponent<DamageToPlayerManager>();
        // The upward speed given to the player after landing on the enemy.
        enemy.AddComponent<BounceManager>().m_PlayerBounceVelocity = 8f;
        enemy.AddComponent<EnemyDamageManager>();
        enemy.AddComponent<EnemyHealth>();
        enemy.AddComponent<DeathManager>();
        enemy.SetActive(true);
    }

    // The finish line, with what it reaches for: the main camera's music, the menus' manager and
    // the level summary that lists the items collected.
    static void BuildFinishLine(Vector3 position)
    {
        GameObject line = new GameObject("Win");
        // Ignore Raycast is Unity's built-in layer that raycasts with the default mask skip.
        line.layer = LayerMask.NameToLayer("Ignore Raycast");
        line.transform.position = position;
        BoxCollider box = line.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // 1 wide and 2 tall around (18, 1), the trigger spans x 17.5 to 18.5 and y 0 to 2.
        box.size = new Vector3(1f, 2f, 2f);
        line.AddComponent<AudioSource>();
        Win win = line.AddComponent<Win>();
        win.fireworksEffects = new GameObject("Fireworks");
        // The fireworks object starts hidden.
        win.fireworksEffects.SetActive(false);
        win.m_WorldUnlocked = 1;
        // The win message checks IsLevelUnlocked(1, 2), which these two values name.
        win.m_LevelUnlocked = 2;

        GameObject ui = new GameObject("UI");
        ui.AddComponent<UIManager>();
        GameObject summary = new GameObject("LevelSummary");
        summary.transform.parent = ui.transform;
        summary.AddComponent<UIPanel>();
        // The summary pops up at the finish line object.
        summary.AddComponent<WorldMapPopup>().m_ObjectWherePopsUp = line;
        GameObject itemSprite = new GameObject("ItemSprite");
        itemSprite.AddComponent<UISprite>();
        // A scene object serves as the item prefab here.
        summary.AddComponent<ItemManager>().m_ItemPrefab = itemSprite;
    }

    // The loading screen, which loads the scene asked for once it has shown for a second.
    static void BuildLoadingScreen()
    {
        GameObject screen = new GameObject("LoadingScreen");
        // Inactive so the manager's fields are set before it wakes.
        screen.SetActive(false);
        LoadingScreenManager manager = screen.AddComponent<LoadingScreenManager>();
        manager.m_LoadingTexture = screen.AddComponent<UISprite>();
        manager.m_MinLoadingTime = 1f;
        // A single image name in the list.
        screen.AddComponent<LoadingImageManager>().m_LoadingImages = new System.Collections.Generic.List<string> { "Loading1" };
        screen.SetActive(true);
    }

    // The player on the component controller stack, filled in before it wakes as a scene's
    // objects are.
    static GameObject BuildPlayer(Vector3 position)
    {
        GameObject player = new GameObject("NewHeroCharacter");
        player.SetActive(false);
        player.tag = TagConstants.PLAYER;
        player.transform.position = position;

        NewRaycastCharacterController controller = player.AddComponent<NewRaycastCharacterController>();
        // Three feet rays at x -0.3, 0 and 0.3; the head rays below use the same spread.
        controller.m_FeetColliders = Rays(RC_Direction.DOWN, 0.8f, new Vector3(-0.3f, 0f), Vector3.zero, new Vector3(0.3f, 0f));
        controller.m_HeadColliders = Rays(RC_Direction.UP, 0.8f, new Vector3(-0.3f, 0f), Vector3.zero, new Vector3(0.3f, 0f));
        // Side rays at y -0.5, 0 and 0.5, 0.4 long, just past the hit box's 0.35 half width.
        RaycastCollider[] right = Rays(RC_Direction.RIGHT, 0.4f, new Vector3(0f, -0.5f), Vector3.zero, new Vector3(0f, 0.5f));
        RaycastCollider[] left = Rays(RC_Direction.LEFT, 0.4f, new Vector3(0f, -0.5f), Vector3.zero, new Vector3(0f, 0.5f));
        // The three right rays come first, then the three left.
        controller.m_SideColliders = new RaycastCollider[] { right[0], right[1], right[2], left[0], left[1], left[2] };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);

        player.AddComponent<NewSimpleCharacterInput>();
        player.AddComponent<ControllerStateManager>();
        player.AddComponent<CollisionManager>();
        GroundMovement ground = player.AddComponent<GroundMovement>();
        ground.m_Movement = Movement();
        // The invincible variants get the same movement values as the normal ones.
        ground.m_InvincibleMovement = Movement();
        AirMovement air = player.AddComponent<AirMovement>();
        air.m_Movement = Movement();
        air.m_InvincibleMovement = Movement();
        air.m_Jump.m_TerminalVelocity = -15f;
        air.m_InvincibleJump.m_TerminalVelocity = -15f;
        player.AddComponent<StunMovement>().m_Stun = new StunMovement.StunDetails();
        player.AddComponent<VehicleMovement>();
        player.AddComponent<GravityFieldManager>();
        player.AddComponent<CameraChangeTriggerManager>();
        ParticlesSoundsManager particlesSounds = player.AddComponent<ParticlesSoundsManager>();
        particlesSounds.m_ParticlesSounds = new ParticlesSoundsManager.ParticlesSoundsDetails();
        // An empty array rather than none, so there is a footsteps list with no clips.
        particlesSounds.m_ParticlesSounds.footsteps = new AudioClip[0];
        player.AddComponent<AudioSource>();
        player.AddComponent<CustomAudioSource>();
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        // At zero health the player respawns, and after a hit is invulnerable for 1.5 s.
        health.m_ZeroHealthAction = ZeroHealthAction.RESPAWN;
        health.m_InvulnerableTime = 1.5f;
        player.AddComponent<EnemyManager>();

        GameObject hitBox = new GameObject("HitBox");
        // Tagged like the player so trigger handlers that compare tags respond to the hit box.
        hitBox.tag = TagConstants.PLAYER;
        hitBox.layer = LayerMask.NameToLayer(LayerConstants.HIT_BOX);
        hitBox.transform.parent = player.transform;
        hitBox.transform.localPosition = Vector3.zero;
        BoxCollider box = hitBox.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.7f, 1.6f, 1f);
        // Unity raises trigger messages only when one side of a contact has a Rigidbody; kinematic
        // keeps physics from moving it, so it follows the player.
        hitBox.AddComponent<Rigidbody>().isKinematic = true;
        hitBox.AddComponent<HitBox>();

        player.SetActive(true);
        return player;
    }

    /// <summary>
    /// Makes one ray per offset, all with the same direction and length; no offsets gives an empty
    /// array.
    /// </summary>
    static RaycastCollider[] Rays(RC_Direction direction, float distance, params Vector3[] offsets)
    {
        RaycastCollider[] rays = new RaycastCollider[offsets.Length];
        for (int i = 0; i < offsets.Length; i++)
        {
            // A new object for each slot, so the rays share no instance.
            rays[i] = new RaycastCollider();
            rays[i].direction = direction;
            rays[i].distance = distance;
            rays[i].offset = offsets[i];
        }
        return rays;
    }

    // Walking levels off under the walk speed, running reaches the run speed.
    static GroundMovement.MovementDetails Movement()
    {
        // Only acceleration and drag are set; every other field keeps its default.
        GroundMovement.MovementDetails movement = new GroundMovement.MovementDetails();
        movement.m_Acceleration = 15f;
        movement.m_Drag = 2.5f;
        return movement;
    }

    static void BuildCameraRig(GameObject player)
    {
        GameObject rig = new GameObject("CameraRig");
        // Inactive so CameraFollow4 wakes with its properties and manager in place.
        rig.SetActive(false);
        CameraFollow4 follow = rig.AddComponent<CameraFollow4>();
        follow.m_Properties = new CameraFollowProperties();
        // Puts the camera 1 unit above and 10 units back along -z from what it follows.
        follow.m_Properties.Offset = new Vector3(0f, 1f, -10f);
        follow.m_Properties.upperLimit = 3f;
        follow.m_Properties.cameraSpeed = 5f;
        follow.m_Properties.m_CameraAcceleration = 5f;
        follow.m_CameraChangeManager = player.GetComponent<CameraChangeTriggerManager>();
        GameObject camera = new GameObject("Camera");
        // The MainCamera tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.transform.parent = rig.transform;
        camera.AddComponent<Camera>();
        AudioSource music = camera.AddComponent<AudioSource>();
        // 44100 * 60 samples at 44100 Hz on one channel make a 60-second mono clip, neither 3D nor
        // streamed.
        music.clip = AudioClip.Create("LevelMusic", 44100 * 60, 1, 44100, false, false);
        music.loop = true;
        camera.AddComponent<MusicManager>();
        rig.SetActive(true);
    }
}
