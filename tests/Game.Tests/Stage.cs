using UnityEngine;

/// <summary>
/// Builds the pieces of a stage in code, as a scene would hold them: the level's managers, ground,
/// the player with the component controller stack, the camera rig. Public fields are set as the
/// inspector would set them. Objects that read their fields in Awake are built inactive and
/// switched on once filled in, as a scene's objects are loaded with their fields already set.
/// </summary>
public static class Stage
{
    public const string PlayerName = "NewHeroCharacter";

    // Half the player's height, from its centre to its feet or the top of its head.
    public const float HalfHeight = 0.8f;

    // Length of the side rays, from the player's centre to its sides.
    public const float SideReach = 0.4f;

    /// <summary>The level's managers: event bus, pool, collider lookup, level progression.</summary>
    public static void Managers()
    {
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        new GameObject("LevelProgressionManager").AddComponent<LevelProgressionManager>();
    }

    /// <summary>A solid box on the Default layer, its top face at top.</summary>
    public static GameObject Ground(float left, float right, float top, float thickness = 1f)
    {
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3((left + right) * 0.5f, top - thickness * 0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(right - left, thickness, 2f);
        return ground;
    }

    /// <summary>Holds or lets go of the key the game's InputManager binds to the action.</summary>
    public static void Hold(string action, bool held)
    {
        EngineHost.SetKey(InputManager.Instance.GetKeyMapping(action), held);
    }

    /// <summary>The component player's state manager, which holds its CharacterState.</summary>
    public static ControllerStateManager States(GameObject player)
    {
        return player.GetComponent<ControllerStateManager>();
    }

    /// <summary>
    /// The player on the component controller stack, standing with its feet at feet, as the
    /// level's player prefab holds it: the controller with its feet, head and side rays, the
    /// input, the state manager and collision manager, every movement (the state manager picks
    /// the last one in this order that can take over), the managers that ride on the player,
    /// health and sound, and the hit box child. Abilities off by default stay off (double jump,
    /// wall slide and jump, push/pull, balloon flight). Components that must exist before the
    /// player wakes can be added by build, called before the player is switched on.
    /// </summary>
    public static GameObject Player(Vector3 feet, System.Action<GameObject> build = null)
    {
        GameObject player = new GameObject(PlayerName);
        player.SetActive(false);
        player.tag = TagConstants.PLAYER;
        player.transform.position = feet + Vector3.up * HalfHeight;

        NewRaycastCharacterController controller = player.AddComponent<NewRaycastCharacterController>();
        controller.m_FeetColliders = Rays(RC_Direction.DOWN, HalfHeight, -0.3f, 0f, 0.3f);
        controller.m_HeadColliders = Rays(RC_Direction.UP, HalfHeight, -0.3f, 0f, 0.3f);
        controller.m_SideColliders = Concat(Rays(RC_Direction.RIGHT, SideReach, -0.5f, 0f, 0.5f), Rays(RC_Direction.LEFT, SideReach, -0.5f, 0f, 0.5f));
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_BackgroundLayer = LayerMask.NameToLayer(LayerConstants.DEFAULT);
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);

        player.AddComponent<NewSimpleCharacterInput>();
        player.AddComponent<ControllerStateManager>();
        player.AddComponent<CollisionManager>();

        GroundMovement ground = player.AddComponent<GroundMovement>();
        ground.m_Movement = Movement();
        ground.m_InvincibleMovement = Movement();
        AirMovement air = player.AddComponent<AirMovement>();
        Air(air);
        player.AddComponent<CrouchMovement>().m_Crouch = new CrouchMovement.CrouchDetails();
        player.AddComponent<WallMovement>().m_WallDetails = new WallMovement.WallDetails();
        player.AddComponent<ClimbMovement>().m_ClimbDetails = new ClimbMovement.ClimbDetails();
        player.AddComponent<DragMovement>().m_DragDetails = new DragMovement.DragDetails();
        player.AddComponent<FlyingMovement>().m_Flying = new FlyingMovement.FlyingDetails();
        player.AddComponent<StunMovement>().m_Stun = new StunMovement.StunDetails();
        Air(player.AddComponent<BurnMovement>());
        player.AddComponent<VehicleMovement>();

        player.AddComponent<LedgeManager>().m_LedgeDetails = new LedgeManager.LedgeDetails();
        player.AddComponent<InvincibilityManager>().m_InvincibilityDetails = new InvincibilityManager.InvincibilityDetails();
        player.AddComponent<GravityFieldManager>();
        player.AddComponent<CameraChangeTriggerManager>();
        ParticlesSoundsManager particlesSounds = player.AddComponent<ParticlesSoundsManager>();
        particlesSounds.m_ParticlesSounds = new ParticlesSoundsManager.ParticlesSoundsDetails();
        particlesSounds.m_ParticlesSounds.footsteps = new AudioClip[0];
        player.AddComponent<CharacterBlink>();
        player.AddComponent<AudioSource>();
        player.AddComponent<CustomAudioSource>();
        player.AddComponent<PlayerHealth>().m_ZeroHealthAction = ZeroHealthAction.RESPAWN;
        HitBox(player);

        if (build != null)
        {
            build(player);
        }
        player.SetActive(true);
        return player;
    }

    // The jump and air control shared by the air movements. A terminal velocity must be set: at
    // its default of 0 the character could not fall.
    static void Air(AirMovement air)
    {
        air.m_Movement = Movement();
        air.m_InvincibleMovement = Movement();
        air.m_Jump.m_TerminalVelocity = -15f;
        air.m_InvincibleJump.m_TerminalVelocity = -15f;
    }

    /// <summary>
    /// The camera rig following the component player: CameraFollow4 on the rig, which finds the
    /// player through its CameraChangeTriggerManager, and the camera itself on the child
    /// "Camera", set back from the player by the properties' offset.
    /// </summary>
    public static CameraFollow4 CameraRig(GameObject player)
    {
        GameObject rig = new GameObject("CameraRig");
        rig.SetActive(false);
        CameraFollow4 follow = rig.AddComponent<CameraFollow4>();
        follow.m_Properties = CameraProperties(new Vector3(0f, 1f, -10f));
        follow.m_CameraChangeManager = player.GetComponent<CameraChangeTriggerManager>();
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = rig.transform;
        camera.AddComponent<Camera>();
        rig.SetActive(true);
        return follow;
    }

    /// <summary>Camera settings with the given offset of the camera from the rig.</summary>
    public static CameraFollowProperties CameraProperties(Vector3 offset)
    {
        CameraFollowProperties properties = new CameraFollowProperties();
        properties.Offset = offset;
        properties.m_ZoomInOffset = offset;
        properties.upperLimit = 3f;
        properties.cameraSpeed = 5f;
        properties.m_CameraAcceleration = 5f;
        properties.RecenterTime = 0.5f;
        return properties;
    }

    /// <summary>
    /// A camera change trigger: a trigger box on the Ignore Raycast layer, out of the
    /// controller's rays, that the player's hit box enters.
    /// </summary>
    public static CameraChangeTrigger CameraTrigger(float left, float right, CameraFollowProperties properties)
    {
        CameraChangeTrigger cameraTrigger = Zone<CameraChangeTrigger>("CameraChangeTrigger", left, right);
        cameraTrigger.m_CameraProperties = properties;
        return cameraTrigger;
    }

    /// <summary>
    /// A zone from left to right, 4 high from the ground: a trigger box on the Ignore Raycast
    /// layer, out of the controller's rays, that the player's hit box enters, with a T.
    /// </summary>
    public static T Zone<T>(string name, float left, float right) where T : Component
    {
        GameObject zone = new GameObject(name);
        zone.layer = LayerMask.NameToLayer("Ignore Raycast");
        zone.transform.position = new Vector3((left + right) * 0.5f, 2f, 0f);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(right - left, 4f, 2f);
        return zone.AddComponent<T>();
    }

    /// <summary>
    /// A player on the all-in-one RaycastCharacterController with SimpleCharacterInput, feet at
    /// feet. Being tagged Player, the controller unlocks the balloon on waking, so the normal and
    /// invincible models each carry one.
    /// </summary>
    public static GameObject OldPlayer(Vector3 feet)
    {
        GameObject player = new GameObject("Hero");
        player.SetActive(false);
        player.tag = TagConstants.PLAYER;
        player.transform.position = feet + Vector3.up * HalfHeight;

        RaycastCharacterController controller = player.AddComponent<RaycastCharacterController>();
        controller.feetColliders = Rays(RC_Direction.DOWN, HalfHeight, -0.3f, 0f, 0.3f);
        controller.headColliders = Rays(RC_Direction.UP, HalfHeight, -0.3f, 0f, 0.3f);
        controller.sides = Concat(Rays(RC_Direction.RIGHT, SideReach, -0.5f, 0f, 0.5f), Rays(RC_Direction.LEFT, SideReach, -0.5f, 0f, 0.5f));
        controller.m_Movement = OldMovement();
        controller.m_InvincibleMovement = OldMovement();
        OldDetails(controller);
        controller.backgroundLayer = LayerMask.NameToLayer(LayerConstants.DEFAULT);
        controller.climableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
        controller.characterInput = player.AddComponent<SimpleCharacterInput>();

        player.AddComponent<SimpleHealth>();
        player.AddComponent<AudioSource>();
        player.AddComponent<CustomAudioSource>();
        Model(player, "Clown", "Clown1:Balloon");
        Model(player, "Invincible", "RobotClown:Balloon");
        HitBox(player);

        player.SetActive(true);
        return player;
    }

    /// <summary>
    /// The all-in-one controller's settings groups other than its movement, as the inspector
    /// makes them.
    /// </summary>
    public static void OldDetails(RaycastCharacterController controller)
    {
        controller.m_Jump = new JumpDetails();
        controller.m_InvincibleJump = new JumpDetails();
        controller.wall = new WallDetails();
        controller.slopes = new SlopeDetails();
        controller.climbing = new ClimbDetails();
        controller.ledgeHanging = new LedgeDetails();
        controller.crouch = new CrouchDetails();
        controller.m_Smoke = new RaycastCharacterController.SmokeDetails();
        controller.m_ParticlesSounds = new RaycastCharacterController.ParticlesSoundsDetails();
        controller.m_ParticlesSounds.footsteps = new System.Collections.Generic.List<AudioClip>();
        controller.m_PushPull = new RaycastCharacterController.PushPullDetails();
        controller.m_Stun = new RaycastCharacterController.StunDetails();
        controller.m_Balloon = new RaycastCharacterController.BalloonDetails();
        controller.m_SlopeMovement = new RaycastCharacterController.SlopeMovementDetails();
        controller.m_Invincibility = new RaycastCharacterController.InvincibilityDetails();
    }

    // A model child holding the balloon the controller looks up by path.
    static void Model(GameObject player, string name, string balloonName)
    {
        GameObject model = new GameObject(name);
        model.transform.parent = player.transform;
        model.transform.localPosition = Vector3.zero;
        GameObject balloon = new GameObject(balloonName);
        balloon.transform.parent = model.transform;
        balloon.transform.localPosition = Vector3.up * 1.5f;
        balloon.AddComponent<MeshRenderer>();
        balloon.AddComponent<SphereCollider>().radius = 0.5f;
        balloon.AddComponent<Balloon>();
    }

    // The player's hit box: a trigger tagged Player on the HitBox layer, which the level's
    // triggers meet through its kinematic body.
    static void HitBox(GameObject player)
    {
        GameObject hitBox = new GameObject("HitBox");
        hitBox.tag = TagConstants.PLAYER;
        hitBox.layer = LayerMask.NameToLayer(LayerConstants.HIT_BOX);
        hitBox.transform.parent = player.transform;
        hitBox.transform.localPosition = Vector3.zero;
        BoxCollider box = hitBox.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.7f, HalfHeight * 2f, 1f);
        hitBox.AddComponent<Rigidbody>().isKinematic = true;
        hitBox.AddComponent<HitBox>();
    }

    // Walking (input 0.5) levels off at about 2.9 units a second, under the 3 of the walk speed;
    // running (input 1) is held at the run speed of 5.
    static GroundMovement.MovementDetails Movement()
    {
        GroundMovement.MovementDetails movement = new GroundMovement.MovementDetails();
        movement.m_Acceleration = 15f;
        movement.m_Drag = 2.5f;
        return movement;
    }

    // The same tuning for the all-in-one controller.
    static MovementDetails OldMovement()
    {
        MovementDetails movement = new MovementDetails();
        movement.acceleration = 15f;
        movement.drag = 2.5f;
        return movement;
    }

    // One ray per offset along the side the ray does not point to, all of one length.
    public static RaycastCollider[] Rays(RC_Direction direction, float distance, params float[] offsets)
    {
        bool vertical = direction == RC_Direction.UP || direction == RC_Direction.DOWN;
        RaycastCollider[] rays = new RaycastCollider[offsets.Length];
        for (int i = 0; i < offsets.Length; i++)
        {
            rays[i] = new RaycastCollider();
            rays[i].direction = direction;
            rays[i].distance = distance;
            rays[i].offset = vertical ? new Vector3(offsets[i], 0f, 0f) : new Vector3(0f, offsets[i], 0f);
        }
        return rays;
    }

    public static RaycastCollider[] Concat(RaycastCollider[] a, RaycastCollider[] b)
    {
        RaycastCollider[] all = new RaycastCollider[a.Length + b.Length];
        a.CopyTo(all, 0);
        b.CopyTo(all, a.Length);
        return all;
    }
}
