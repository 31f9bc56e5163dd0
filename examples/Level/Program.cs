using System;
using UnityEngine;

// The start: does the host's part for one stage built in code, steps it with scripted input and
// prints what happens.
public static class Program
{
    const float Frame = 1f / 60f;

    public static void Main()
    {
        EngineHost.Reset();
        EngineHost.SetDataFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "LevelExample"));
        EngineHost.RegisterScene("Level", BuildLevel);
        EngineHost.LoadScene("Level");

        GameObject player = GameObject.Find("NewHeroCharacter");
        ControllerStateManager states = player.GetComponent<ControllerStateManager>();
        Transform camera = GameObject.Find("CameraRig").transform;

        // Stand, walk right, jump while walking, let go and come to rest.
        for (int frame = 0; frame <= 300; frame++)
        {
            Hold(InputConstants.RIGHT, frame >= 30 && frame < 200);
            Hold(InputConstants.JUMP, frame >= 120 && frame < 130);
            EngineHost.Step(Frame);
            if (frame % 15 == 14)
            {
                Console.WriteLine("t " + Time.time.ToString("F2") + "s  player " + Format(player.transform.position)
                    + "  " + states.State + "  camera " + Format(camera.position));
            }
        }
    }

    static void Hold(string action, bool held)
    {
        EngineHost.SetKey(InputManager.Instance.GetKeyMapping(action), held);
    }

    static string Format(Vector3 v)
    {
        return "(" + v.x.ToString("F2") + ", " + v.y.ToString("F2") + ")";
    }

    static void BuildLevel()
    {
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ObjectPool").AddComponent<ObjectPool>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        new GameObject("LevelProgressionManager").AddComponent<LevelProgressionManager>();

        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(10f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 2f);

        GameObject player = BuildPlayer(new Vector3(0f, 0.8f, 0f));
        BuildCameraRig(player);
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
        controller.m_FeetColliders = Rays(RC_Direction.DOWN, 0.8f, new Vector3(-0.3f, 0f), Vector3.zero, new Vector3(0.3f, 0f));
        controller.m_HeadColliders = Rays(RC_Direction.UP, 0.8f, new Vector3(-0.3f, 0f), Vector3.zero, new Vector3(0.3f, 0f));
        RaycastCollider[] right = Rays(RC_Direction.RIGHT, 0.4f, new Vector3(0f, -0.5f), Vector3.zero, new Vector3(0f, 0.5f));
        RaycastCollider[] left = Rays(RC_Direction.LEFT, 0.4f, new Vector3(0f, -0.5f), Vector3.zero, new Vector3(0f, 0.5f));
        controller.m_SideColliders = new RaycastCollider[] { right[0], right[1], right[2], left[0], left[1], left[2] };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);

        player.AddComponent<NewSimpleCharacterInput>();
        player.AddComponent<ControllerStateManager>();
        player.AddComponent<CollisionManager>();
        GroundMovement ground = player.AddComponent<GroundMovement>();
        ground.m_Movement = Movement();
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
        particlesSounds.m_ParticlesSounds.footsteps = new AudioClip[0];
        player.AddComponent<AudioSource>();
        player.AddComponent<CustomAudioSource>();
        player.AddComponent<PlayerHealth>().m_ZeroHealthAction = ZeroHealthAction.RESPAWN;

        GameObject hitBox = new GameObject("HitBox");
        hitBox.tag = TagConstants.PLAYER;
        hitBox.layer = LayerMask.NameToLayer(LayerConstants.HIT_BOX);
        hitBox.transform.parent = player.transform;
        hitBox.transform.localPosition = Vector3.zero;
        BoxCollider box = hitBox.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(0.7f, 1.6f, 1f);
        hitBox.AddComponent<Rigidbody>().isKinematic = true;
        hitBox.AddComponent<HitBox>();

        player.SetActive(true);
        return player;
    }

    static RaycastCollider[] Rays(RC_Direction direction, float distance, params Vector3[] offsets)
    {
        RaycastCollider[] rays = new RaycastCollider[offsets.Length];
        for (int i = 0; i < offsets.Length; i++)
        {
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
        GroundMovement.MovementDetails movement = new GroundMovement.MovementDetails();
        movement.m_Acceleration = 15f;
        movement.m_Drag = 2.5f;
        return movement;
    }

    static void BuildCameraRig(GameObject player)
    {
        GameObject rig = new GameObject("CameraRig");
        rig.SetActive(false);
        CameraFollow4 follow = rig.AddComponent<CameraFollow4>();
        follow.m_Properties = new CameraFollowProperties();
        follow.m_Properties.Offset = new Vector3(0f, 1f, -10f);
        follow.m_Properties.upperLimit = 3f;
        follow.m_Properties.cameraSpeed = 5f;
        follow.m_Properties.m_CameraAcceleration = 5f;
        follow.m_CameraChangeManager = player.GetComponent<CameraChangeTriggerManager>();
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = rig.transform;
        camera.AddComponent<Camera>();
        rig.SetActive(true);
    }
}
