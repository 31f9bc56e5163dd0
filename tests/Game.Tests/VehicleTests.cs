/*
 * Checks the game's vehicles (a driven tank, a helicopter and a cannon enemy) by building them
 * from components in code and stepping an engine host in fixed 1/60 s frames. Each test first
 * calls Level, which resets the host's one shared scene and lays the floor, so it must come before
 * any other builder. The test then builds prefabs under the inactive holder from Assets, a
 * vehicle, its zone and a driver. After that it holds inputs through Stage.Hold, steps frames, and
 * records values as it goes. Pooled copies are found by name under the object pool, and every
 * assert runs after the steps.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class VehicleTests
{
    /// <summary>
    /// One engine step. Drive turns seconds into a whole number of these, so 1 s is 60 steps, 0.3 s
    /// is 18, and Frame itself is one.
    /// </summary>
    const float Frame = 1f / 60f;

    // The stage every vehicle test plays on: the level's managers and a long floor. Hero triggers
    // (the vehicle zones) sit on their own layer, which the project's layer matrix lets meet only
    // the hit boxes, so shots and explosions fly through them.
    static void Level()
    {
        // Resets the host before anything is built, because the builders below all add to whatever
        // scene is current and earlier tests share the same process.
        EngineHost.Reset();
        Stage.Managers();
        // The tests' asserts put the top of this floor at y 0: a tank with a 1-high hull comes to
        // rest at y 0.5.
        Stage.Ground(-20f, 60f, 0f);
        int heroTrigger = LayerMask.NameToLayer(LayerConstants.HERO_TRIGGER);
        for (int layer = 0; layer < 32; layer++)
        {
            // The third argument is true for every layer except the hit box, so the hero trigger
            // layer ignores all 32 layers, itself included, and meets only hit boxes.
            Physics.IgnoreLayerCollision(heroTrigger, layer, layer != LayerMask.NameToLayer(LayerConstants.HIT_BOX));
        }
    }

    // Steps frames until the condition holds, for at most the given time.
    static void Until(System.Func<bool> condition, float seconds)
    {
        // The condition is checked before each step, so a condition that already holds costs no
        // frame.
        for (float time = 0f; !condition(); time += Frame)
        {
            // Fails once the frames stepped reach the limit. A 0.2 s limit allows about 12 steps,
            // give or take one for float rounding in the running sum.
            Assert.True(time < seconds, "timed out");
            EngineHost.Step(Frame);
        }
    }

    // Steps the given time, adds each state the vehicle takes on to the list (once per run of
    // frames in it) and returns the highest the vehicle got.
    static float Drive(float seconds, Vehicle vehicle, List<VehicleState> states)
    {
        // The peak starts at the current height, so a run in which the vehicle only stays put or
        // sinks returns its height at the start.
        float peak = vehicle.transform.position.y;
        // Rounds seconds to frames: 2.5 s is 150 steps.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Frame); i++)
        {
            EngineHost.Step(Frame);
            peak = Mathf.Max(peak, vehicle.transform.position.y);
            VehicleState now = vehicle.StateManager.State;
            // Adds a state only when it differs from the last one listed. Staying in a state adds
            // nothing, but a later return to it is listed again, as in Idle, Jumping, Idle.
            // Because the list is passed in, runs keep going across several Drive calls.
            if (states.Count == 0 || states[states.Count - 1] != now)
            {
                states.Add(now);
            }
        }
        return peak;
    }

    // The pooled instances of a prefab that are in play.
    static List<GameObject> Live(string prefabName)
    {
        List<GameObject> live = new List<GameObject>();
        // Looks only at the direct children of the pool's own transform.
        foreach (Transform pooled in ObjectPool.Instance.transform)
        {
            // Instantiated copies carry the prefab's name plus "(Clone)". Only copies that are
            // switched on count as in play.
            if (pooled.gameObject.activeSelf && pooled.name == prefabName + "(Clone)")
            {
                live.Add(pooled.gameObject);
            }
        }
        return live;
    }

    // Holds the prefabs: switched off, so its children are in no scene until instantiated.
    static GameObject Assets()
    {
        GameObject assets = new GameObject("Assets");
        // The children keep activeSelf true, so their copies come out switched on, but while they
        // sit under this inactive holder none of their components run.
        assets.SetActive(false);
        return assets;
    }

    /// <summary>
    /// Sets the parent before the local position, so the offset is taken from the parent. The
    /// identity local rotation makes the child face the way its parent faces, which is what lets a
    /// muzzle point along its barrel.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.transform.localPosition = localPosition;
        child.transform.localRotation = Quaternion.identity;
        return child;
    }

    /// <summary>
    /// The player on the component controller with its model, whose colliders its VehicleMovement
    /// switches off while it rides.
    /// </summary>
    static GameObject Driver(Vector3 feet)
    {
        return Stage.Player(feet, player =>
        {
            // The model's box is 0.6 wide and 1.4 high.
            GameObject model = Child(player, "Model", Vector3.zero);
            // The model goes on Ignore Raycast, which raycasts skip by default, so the player's
            // own rays pass through it.
            model.layer = LayerMask.NameToLayer("Ignore Raycast");
            BoxCollider box = model.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(0.6f, 1.4f, 0.6f);
            // Gives VehicleMovement the model's ColliderManager. The first test checks that the
            // model collider is switched off while the player rides and on again afterwards.
            player.GetComponent<VehicleMovement>().m_Model = model.AddComponent<ColliderManager>();
        });
    }

    /// <summary>
    /// The zone in which the player gets into the vehicle and out of which it gets out: a trigger
    /// on the hero trigger layer from left to right, from the floor 20 up.
    /// </summary>
    static VehicleTrigger Zone(Vehicle vehicle, float left, float right)
    {
        GameObject zone = new GameObject("VehicleTrigger");
        zone.layer = LayerMask.NameToLayer(LayerConstants.HERO_TRIGGER);
        // Centres the zone between the edges at height 10. Together with the 20-high box below, it
        // spans y 0 to 20. For Zone(tank, -2, 8) the centre is x 3 and the width is 10.
        zone.transform.position = new Vector3((left + right) * 0.5f, 10f, 0f);
        BoxCollider box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(right - left, 20f, 2f);
        VehicleTrigger trigger = zone.AddComponent<VehicleTrigger>();
        trigger.m_ManagedVehicle = vehicle;
        return trigger;
    }

    // An enemy's body on the Enemy layer whose contacts its PlayerCollisionManager hands on.
    static GameObject Enemy(string name, Vector3 position, Vector3 size, bool trigger)
    {
        GameObject enemy = new GameObject(name);
        enemy.tag = TagConstants.ENEMY;
        // The tag and the Enemy layer are what the explosions and vehicle hits look for.
        enemy.layer = LayerMask.NameToLayer(LayerConstants.ENEMY);
        enemy.transform.position = position;
        BoxCollider box = enemy.AddComponent<BoxCollider>();
        box.size = size;
        // The cannon-fire test passes false, giving the tank's shell a solid body to strike. The
        // health test and the cannon enemy pass true.
        box.isTrigger = trigger;
        enemy.AddComponent<PlayerCollisionManager>();
        enemy.AddComponent<DamageToPlayerManager>();
        return enemy;
    }

    // The explosion prefab: a brief trigger that hits enemies, with a kinematic body so it meets
    // the enemies' colliders, and its effect.
    static GameObject Explosion(GameObject assets)
    {
        GameObject effect = Child(assets, "ExplosionEffect", Vector3.zero);
        // The effect lives 0.5 s, the same as the blast. Tests that wait 0.6 s afterwards expect
        // no explosion left in play.
        effect.AddComponent<LifeTime>().m_LifeTime = 0.5f;
        GameObject explosion = Child(assets, "Explosion", Vector3.zero);
        explosion.layer = LayerMask.NameToLayer(LayerConstants.EXPLOSION);
        SphereCollider sphere = explosion.AddComponent<SphereCollider>();
        sphere.isTrigger = true;
        sphere.radius = 1f;
        explosion.AddComponent<Rigidbody>().isKinematic = true;
        explosion.AddComponent<AudioSource>();
        explosion.AddComponent<CustomAudioSource>();
        Explosion blast = explosion.AddComponent<Explosion>();
        // Makes the blast hurt enemies; the stun tests depend on this.
        blast.m_HitsEnemies = true;
        blast.m_ExplosionLifeTime = 0.5f;
        blast.m_ExplosionEffect = effect;
        return explosion;
    }

    /// <summary>
    /// A shot prefab: a small ball leaving along its spawn point's forward at speed, dying after
    /// its life time. With an explosion it is an explosive projectile, tagged as the vehicle's
    /// shots, which explodes on anything else.
    /// </summary>
    static GameObject Shell(GameObject assets, string name, float speed, bool gravity, GameObject explosion, string sender)
    {
        GameObject shell = Child(assets, name, Vector3.zero);
        // Every shot is tagged as a vehicle's, whichever sender tag it gets below.
        shell.tag = TagConstants.VEHICLE;
        // The bomb passes gravity true and speed 0, so it only falls. The cannon shells pass
        // false, so they fly straight at their speed.
        shell.AddComponent<Rigidbody>().useGravity = gravity;
        shell.AddComponent<SphereCollider>().radius = 0.15f;
        shell.AddComponent<LifeTime>().m_LifeTime = 3f;
        // Builds an ExplosiveProjectile when an explosion is given and a plain VehicleProjectile
        // otherwise. The cast below is valid only in the first case, which is why it sits behind
        // the same check.
        VehicleProjectile projectile = explosion != null ? shell.AddComponent<ExplosiveProjectile>() : shell.AddComponent<VehicleProjectile>();
        if (explosion != null)
        {
            ((ExplosiveProjectile)projectile).m_ExplosionPrefab = explosion;
        }
        // The sender tag is Player for the driven vehicles' shots and Enemy for the cannon
        // enemy's.
        projectile.m_SenderTag = sender;
        projectile.m_InitialForwardSpeed = speed;
        projectile.m_ForwardDirection = VehicleProjectile.Direction.e_Forward;
        projectile.m_RightDirection = VehicleProjectile.Direction.e_Right;
        return shell;
    }

    /// <summary>
    /// The tank as its prefab holds it: a body 2 wide and 1 high sliding on a frictionless
    /// material, its model turned to face right with four wheels under it, the mount point on top,
    /// the vehicle hit box around it, state manager, sound and health. build adds to it before it
    /// wakes.
    /// </summary>
    static Tank BuildTank(GameObject assets, System.Action<GameObject> build = null)
    {
        GameObject tank = new GameObject("Tank");
        // Kept inactive until build has run, so every component and field is in place when the
        // tank's components first run.
        tank.SetActive(false);
        // The tank starts at y -50, well below the floor.
        tank.transform.position = new Vector3(0f, -50f, 0f);
        Rigidbody body = tank.AddComponent<Rigidbody>();
        // Freezes turning about x and y and movement along z. The tank stays in the x-y plane but
        // can tip about z, which is how the second test knocks it over and watches it right
        // itself.
        body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezePositionZ;
        BoxCollider hull = tank.AddComponent<BoxCollider>();
        hull.size = new Vector3(2f, 1f, 1f);
        // Zero dynamic friction lets the moving hull slide on the floor, so the drive can reach
        // and hold its top speed.
        hull.sharedMaterial = new PhysicMaterial("Frictionless") { dynamicFriction = 0f };
        tank.AddComponent<AudioSource>();
        tank.AddComponent<CustomAudioSource>();
        tank.AddComponent<VehicleStateManager>();

        GameObject model = Child(tank, "Model", Vector3.zero);
        // Turning the model 90 degrees about y points its forward (local z) along world +x, so the
        // wheels spread across the hull from x -0.75 to 0.75, and the cannon built later faces
        // right.
        model.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
        model.AddComponent<VehicleRotation>();
        foreach (float x in new[] { -0.75f, -0.25f, 0.25f, 0.75f })
        {
            // Each wheel centre sits 0.2 below the body centre with radius 0.3, so its bottom is
            // at -0.5, the bottom of the 1-high hull.
            WheelCollider wheel = Child(model, "Wheel", new Vector3(0f, -0.2f, x)).AddComponent<WheelCollider>();
            wheel.radius = 0.3f;
            wheel.suspensionDistance = 0.1f;
        }
        // Puts the seat on top of the hull (0.5) plus the player's half height, so the rider's
        // centre sits there. The first test checks exactly this offset.
        Child(tank, "MountPoint", new Vector3(0f, 0.5f + Stage.HalfHeight, 0f)).AddComponent<MountPoint>();
        // Slightly larger than the 2 x 1 hull, so hits reach the box before they reach the body.
        VehicleHitBox(tank, new Vector3(2.2f, 1.2f, 1f));

        Tank vehicle = tank.AddComponent<Tank>();
        Tank.TankDetails details = vehicle.m_TankDetails;
        details.m_Torque = 1f;
        details.m_BrakeTorque = 1f;
        details.m_DragForce = 2f;
        // The top speed of 5 is the value the second test expects the driven tank to hold.
        details.m_MaxSpeed = 5f;
        details.m_JumpForce = 40f;
        details.m_JumpDuration = 0.5f;
        details.m_JumpHorizonalForce = 10f;
        details.m_StunForce = 100f;
        details.m_LandingParticlesPrefab = Child(assets, "LandingParticles", Vector3.zero);
        VehicleHealth health = tank.AddComponent<VehicleHealth>();
        // Three health lets the health test see it drop 3, 2, 1, 0, one hit at a time.
        health.m_MaxHealth = 3;
        health.m_InvulnerableTime = 1f;
        health.m_StunTime = 0.5f;

        if (build != null)
        {
            // Runs before the tank is switched on, so weapons and animation added here are set up
            // before the tank first wakes.
            build(tank);
        }
        tank.SetActive(true);
        return vehicle;
    }

    // The vehicle's hit box: a trigger tagged Player on the HitBox layer, moving with the body.
    static void VehicleHitBox(GameObject vehicle, Vector3 size)
    {
        GameObject hitBox = Child(vehicle, "VehicleHitBox", Vector3.zero);
        hitBox.tag = TagConstants.PLAYER;
        hitBox.layer = LayerMask.NameToLayer(LayerConstants.HIT_BOX);
        BoxCollider box = hitBox.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        hitBox.AddComponent<HitBox>().m_VehicleHitBox = true;
    }

    /// <summary>
    /// The tank's cannon on its model, pointing the way the model faces, turning up from level to
    /// 30 degrees at 60 a second, firing the projectile from the muzzle 1.2 along the barrel.
    /// </summary>
    static T Cannon<T>(GameObject tank, GameObject projectile) where T : VehicleWeapon
    {
        // Mounts the barrel on the model, 0.3 up and 0.5 along the model's forward, which in world
        // terms means toward +x.
        GameObject barrel = Child(tank.transform.Find("Model").gameObject, "Cannon", new Vector3(0f, 0.3f, 0.5f));
        T weapon = tank.AddComponent<T>();
        weapon.m_Cannon = barrel.transform;
        // The muzzle is 1.2 along the barrel. Raising the barrel by 30 degrees lifts it by 1.2 *
        // sin 30 = 0.6, which is what the aiming test checks.
        weapon.m_ProjectileSpawn = Child(barrel, "Muzzle", new Vector3(0f, 0f, 1.2f)).transform;
        weapon.m_ProjectilePrefab = projectile;
        weapon.m_FiringTime = 0.5f;
        weapon.m_MinAngle = 0f;
        weapon.m_MaxAngle = 30f;
        weapon.m_RotationSpeed = 60f;
        // A positive turn about Vector3.left lifts the barrel's forward end. At 60 degrees a
        // second, a 1 s hold would reach 60, so the 30 maximum is what stops it.
        weapon.m_RotationAxis = Vector3.left;
        return weapon;
    }

    // The tank's animation: its clips, the eyes it switches and TankAnimation choosing the clip
    // by the state, which the driver plays as its vehicle animation.
    static void Animated(GameObject tank)
    {
        Animation animation = tank.AddComponent<Animation>();
        foreach (string clip in new[] { "Tank_Idle", "Tank_Walk", "Tank_SleepBegin", "Tank_Sleep", "Tank_SleepEnd", "Tank_Hurt", "Tank_Fire" })
        {
            AnimationClip animationClip = new AnimationClip();
            // Every clip gets a length of 0.5 s.
            animationClip.length = 0.5f;
            animation.AddClip(animationClip, clip);
        }
        EyeSwitch eyes = tank.AddComponent<EyeSwitch>();
        eyes.m_EyeNormal = Child(tank, "EyeNormal", Vector3.up).transform;
        eyes.m_EyeHurt = Child(tank, "EyeHurt", Vector3.up).transform;
        // The hurt eye is scaled to half size.
        eyes.m_EyeHurt.localScale = Vector3.one * 0.5f;
        tank.AddComponent<TankAnimation>();
    }

    // Presses fire for a frame. The tank's weapon reads the rider's input before the input reads
    // the keys, so it acts on the press a frame later.
    static void Fire()
    {
        // Held for one step and released on the next, so fire counts as a single press. The call
        // uses two frames in all.
        Stage.Hold(InputConstants.RUN, true);
        EngineHost.Step(Frame);
        Stage.Hold(InputConstants.RUN, false);
        EngineHost.Step(Frame);
    }

    // Feet, head and side rays for a body of the given half size, as the controller's prefab sets.
    static void Rays(NewRaycastCharacterController controller, float halfWidth, float halfHeight)
    {
        // Three foot rays at -0.8, 0 and 0.8 of the half width, each reaching the half height down
        // from the centre.
        controller.m_FeetColliders = new[] { Ray(RC_Direction.DOWN, halfHeight, -halfWidth * 0.8f), Ray(RC_Direction.DOWN, halfHeight, 0f), Ray(RC_Direction.DOWN, halfHeight, halfWidth * 0.8f) };
        controller.m_HeadColliders = new[] { Ray(RC_Direction.UP, halfHeight, -halfWidth * 0.8f), Ray(RC_Direction.UP, halfHeight, 0f), Ray(RC_Direction.UP, halfHeight, halfWidth * 0.8f) };
        // One side ray each way at the centre's height, each reaching the half width.
        controller.m_SideColliders = new[] { Ray(RC_Direction.RIGHT, halfWidth, 0f), Ray(RC_Direction.LEFT, halfWidth, 0f) };
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_BackgroundLayer = LayerMask.NameToLayer(LayerConstants.DEFAULT);
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);
    }

    static RaycastCollider Ray(RC_Direction direction, float distance, float offset)
    {
        RaycastCollider ray = new RaycastCollider();
        ray.direction = direction;
        ray.distance = distance;
        // Up and down rays are spread along x, and left and right rays along y.
        ray.offset = direction == RC_Direction.UP || direction == RC_Direction.DOWN ? new Vector3(offset, 0f, 0f) : new Vector3(0f, offset, 0f);
        return ray;
    }

    /// <summary>
    /// The helicopter: its own controller with gravity off, flying up to 4 across and 3 up with
    /// drag 2 and no bob; the rider sits in the cabin; under it the bomb bay with its weapon, and
    /// two hatch doors that open 80 degrees in half a second while the booster is held.
    /// </summary>
    static Helicopter BuildHelicopter(GameObject bomb)
    {
        GameObject helicopter = new GameObject("Helicopter");
        helicopter.SetActive(false);
        helicopter.transform.position = new Vector3(0f, -50f, 0f);
        NewRaycastCharacterController controller = helicopter.AddComponent<NewRaycastCharacterController>();
        // Half width 1 and half height 0.6. In the ceiling test the head rays stop the helicopter
        // 0.6 below the ceiling's underside.
        Rays(controller, 1f, 0.6f);
        // With gravity off, only the Helicopter component moves it up or down.
        controller.m_ApplyGravity = false;
        helicopter.AddComponent<CollisionManager>();
        helicopter.AddComponent<AudioSource>();
        helicopter.AddComponent<CustomAudioSource>();
        helicopter.AddComponent<VehicleStateManager>();
        Child(helicopter, "MountPoint", new Vector3(0f, 0.2f, 0f)).AddComponent<MountPoint>();
        VehicleHitBox(helicopter, new Vector3(2f, 1.2f, 1f));

        Helicopter flying = helicopter.AddComponent<Helicopter>();
        flying.m_HelicopterDetails = new Helicopter.HelicopterDetails();
        // At 10 a second squared, the top speeds of 4 across and 3 up are reached within 0.4 s,
        // well inside the test's 2 s hold.
        flying.m_HelicopterDetails.m_Acceleration = new Vector2(10f, 10f);
        flying.m_HelicopterDetails.m_MaxSpeed = new Vector2(4f, 3f);
        // The flight test checks the drift after release: 2 across and 1.5 up, which is the speeds
        // at release divided by this drag.
        flying.m_HelicopterDetails.m_Drag = new Vector2(2f, 2f);
        flying.m_HelicopterDetails.m_WaveMinDuration = new Vector2(1f, 1f);
        flying.m_HelicopterDetails.m_WaveMaxDuration = new Vector2(2f, 2f);
        helicopter.AddComponent<VehicleHealth>();

        GameObject bay = Child(helicopter, "BombBay", new Vector3(0f, -0.8f, 0f));
        // Turning the bay 90 degrees about x points its forward straight down, the way bombs leave
        // from the spawn.
        bay.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
        VehicleWeapon bombs = bay.AddComponent<VehicleWeapon>();
        bombs.m_ProjectilePrefab = bomb;
        bombs.m_ProjectileSpawn = bay.transform;
        // At most one bomb a second. The flight test holds the booster for 0.55 s and expects
        // exactly one.
        bombs.m_FiringTime = 1f;
        HelicopterBomb ability = helicopter.AddComponent<HelicopterBomb>();
        ability.m_BombWeapon = bombs;
        ability.m_HatchBones = new[] { Child(helicopter, "HatchLeft", new Vector3(-0.3f, -0.6f, 0f)).transform, Child(helicopter, "HatchRight", new Vector3(0.3f, -0.6f, 0f)).transform };
        // The two hatches swing 80 and 280 degrees, that is +80 and -80, so they open as mirror
        // images.
        ability.m_HatchOpenLocalEulerAngles = new[] { new Vector3(0f, 0f, 80f), new Vector3(0f, 0f, 280f) };
        ability.m_HatchOpeningDuration = 0.5f;

        helicopter.SetActive(true);
        return flying;
    }

    /// <summary>
    /// A cannon enemy: a vehicle on its own controller whose input, switched off from the keys,
    /// holds fire, so its cannon fires every half second; a stun manager that explosions stun for
    /// 2 seconds, and on the barrel the CannonStunManager that tilts it 45 degrees at 90 a second.
    /// </summary>
    static GameObject CannonEnemy(Vector3 position, GameObject shell)
    {
        // The 1 x 1 trigger body is lifted 0.5, so its bottom rests on the floor at y 0.
        GameObject cannon = Enemy("CannonEnemy", position + Vector3.up * 0.5f, Vector3.one, true);
        cannon.SetActive(false);
        Rays(cannon.AddComponent<NewRaycastCharacterController>(), 0.5f, 0.5f);
        cannon.AddComponent<CollisionManager>();
        NewSimpleCharacterInput input = cannon.AddComponent<NewSimpleCharacterInput>();
        // Stops the input from reading the keys, so test key presses do not drive the cannon
        // enemy.
        input.isAllowtoRun = false;
        // Holding shoot keeps it firing each time the weapon's half-second firing time allows.
        input.m_Shoot = true;
        cannon.AddComponent<AudioSource>();
        cannon.AddComponent<CustomAudioSource>();
        cannon.AddComponent<CharacterBlink>();
        cannon.AddComponent<VehicleStateManager>();
        Vehicle vehicle = cannon.AddComponent<Vehicle>();
        vehicle.m_RotatesWithInput = false;
        cannon.AddComponent<StunManager>().m_StunTime = 2f;

        GameObject barrel = Child(cannon, "Barrel", new Vector3(0f, 0.3f, 0f));
        // Turning the barrel -90 degrees about y points its forward along -x, so its shells fly
        // left at 8 a second. The stun tests place their blast 0.5 to its left.
        barrel.transform.localEulerAngles = new Vector3(0f, -90f, 0f);
        VehicleWeapon weapon = cannon.AddComponent<VehicleWeapon>();
        weapon.m_Cannon = barrel.transform;
        weapon.m_ProjectileSpawn = Child(barrel, "Muzzle", new Vector3(0f, 0f, 1f)).transform;
        weapon.m_ProjectilePrefab = shell;
        weapon.m_FiringTime = 0.5f;
        CannonStunManager stun = barrel.AddComponent<CannonStunManager>();
        stun.m_StunnedAngle = 45f;
        stun.m_Speed = 90f;
        // The barrel gets a particle system for its stun smoke.
        stun.m_StunSmokeParticles = Child(barrel, "StunSmoke", Vector3.zero).AddComponent<ParticleSystem>();

        cannon.SetActive(true);
        return cannon;
    }

    [Fact]
    public void PlayerGetsIntoTheTankInItsZoneAndOutAgainWhenDrivingOutOfIt()
    {
        // The zone spans x -2 to 8, and the driver starts at -5, outside it, so the player has to
        // walk in.
        Level();
        Tank tank = BuildTank(Assets());
        Zone(tank, -2f, 8f);
        GameObject player = Driver(new Vector3(-5f, 0f, 0f));
        Collider model = player.transform.Find("Model").collider;
        // Lets the scene settle for 10 frames before the tank's hidden state is read.
        EngineHost.Run(10, Frame);
        bool hiddenAtFirst = !tank.gameObject.activeSelf;

        Stage.Hold(InputConstants.RIGHT, true);
        // Walking right carries the player into the zone, and the tank takes it in.
        Until(() => Stage.States(player).State == CharacterState.IN_VEHICLE, 3f);
        float mountedAt = player.transform.position.x;
        Transform seat = player.transform.parent;
        bool modelOff = !model.enabled;
        bool controllerOff = !player.GetComponent<NewRaycastCharacterController>().IsEnabled;
        // One second of driving right with the player mounted.
        EngineHost.RunSeconds(1f, Frame);
        float drivenTo = tank.transform.position.x;
        Vector3 riding = player.transform.position - tank.transform.position;
        // Holding right drives the tank on until its hit box leaves the zone at x 8 and the player
        // is let out.
        Until(() => Stage.States(player).State != CharacterState.IN_VEHICLE, 5f);
        Stage.Hold(InputConstants.RIGHT, false);
        // Gives the player 1.5 s to settle on the floor after getting out.
        EngineHost.RunSeconds(1.5f, Frame);

        Assert.True(hiddenAtFirst, "the tank waits hidden");
        // Got in as the hit box, 0.35 either side of the player, crossed the zone's left edge.
        Assert.InRange(mountedAt, -2f - 0.35f - 0.1f, -2f);
        Assert.Same(tank.MountPoint, seat);
        Assert.True(modelOff, "the player's model is out of the way");
        Assert.True(controllerOff, "the tank has the player's controls");
        Assert.True(drivenTo > mountedAt + 1f, "the tank drives right");
        Assert.Equal(new Vector3(0f, 0.5f + Stage.HalfHeight, 0f), riding);
        // Got out as the hit box left the zone's right edge; the tank is put away where it was.
        Assert.InRange(tank.transform.position.x, 8f, 8.5f);
        Assert.False(tank.gameObject.activeSelf);
        Assert.Null(player.transform.parent);
        Assert.True(model.enabled);
        Assert.Equal(CharacterState.IDLE, Stage.States(player).State);
        Assert.Equal(Stage.HalfHeight, player.transform.position.y, 3);
    }

    /// <summary>
    /// Records every state change across the whole run through the shared list, so the final assert
    /// covers idle, driving, both boosts and the landings.
    /// </summary>
    [Fact]
    public void TankDrivesOnItsWheelsBoostsIntoTheAirAndRightsItself()
    {
        Level();
        Tank tank = BuildTank(Assets());
        Zone(tank, -10f, 50f);
        Driver(Vector3.zero);
        WheelCollider wheel = tank.GetComponentInChildren<WheelCollider>();
        List<VehicleState> states = new List<VehicleState>();
        // One second at rest, so the list opens with Idle.
        Drive(1f, tank, states);

        Stage.Hold(InputConstants.RIGHT, true);
        Drive(2f, tank, states);
        // Read after 2 s of holding right, long enough to reach the top speed of 5.
        float speed = tank.rigidbody.velocity.x;
        // At 5 a second, a wheel of radius 0.3 (circumference about 1.885) turns about 2.65 times
        // a second, which is about 159 rpm, comfortably above the 100 checked.
        bool onWheels = wheel.isGrounded && wheel.rpm > 100f;
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, true);
        // The peak over the second with the booster held.
        float boosted = Drive(1f, tank, states);
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, false);
        Stage.Hold(InputConstants.RIGHT, false);
        // Releasing both inputs and waiting 2 s lets the tank land.
        Drive(2f, tank, states);
        float landedAt = tank.transform.position.x;

        Stage.Hold(InputConstants.VEHICLE_BOOSTER, true);
        // A short boost gets the tank off the floor.
        Drive(0.3f, tank, states);
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, false);
        // Knocked over in the air.
        tank.transform.rotation = Quaternion.Euler(0f, 0f, 60f);
        Drive(2f, tank, states);

        // Held at the top speed of 5.
        Assert.InRange(speed, 4.9f, 5.01f);
        Assert.True(onWheels, "the wheels are on the ground and turning");
        Assert.True(boosted > 3f, "the booster lifts the tank off");
        Assert.True(landedAt > 10f, "it flew on to the right");
        Assert.True(Vector3.Angle(Vector3.up, tank.transform.up) < 1f, "righted itself: " + tank.transform.up);
        Assert.Equal(0.5f, tank.transform.position.y, 2);
        Assert.Equal(new[] { VehicleState.e_Idle, VehicleState.e_Moving, VehicleState.e_Jumping, VehicleState.e_Idle, VehicleState.e_Jumping, VehicleState.e_Idle }, states);
    }

    [Fact]
    public void HelicopterFliesWithDragAndASpeedCapAndItsBombDropsOnceTheHatchIsOpen()
    {
        Level();
        GameObject assets = Assets();
        // The bomb has speed 0 and gravity on, so it drops straight down from the bay and explodes
        // as the Player's shot.
        Helicopter helicopter = BuildHelicopter(Shell(assets, "Bomb", 0f, true, Explosion(assets), TagConstants.PLAYER));
        HelicopterBomb ability = helicopter.GetComponent<HelicopterBomb>();
        Zone(helicopter, -10f, 50f);
        Driver(Vector3.zero);
        // Half a second to settle after the driver mounts before the start position is taken.
        EngineHost.RunSeconds(0.5f, Frame);
        Vector3 start = helicopter.transform.position;

        Stage.Hold(InputConstants.RIGHT, true);
        Stage.Hold(InputConstants.UP, true);
        // Two seconds of right and up, long enough to reach the cap, so the velocity reads exactly
        // (4, 3).
        EngineHost.RunSeconds(2f, Frame);
        Vector2 capped = helicopter.BaseVelocity;
        Vector3 flown = helicopter.transform.position;
        Stage.Hold(InputConstants.RIGHT, false);
        Stage.Hold(InputConstants.UP, false);
        // Three seconds with no input for the drag to bring the speed near zero.
        EngineHost.RunSeconds(3f, Frame);
        Vector2 dragged = helicopter.BaseVelocity;
        Vector3 drifted = helicopter.transform.position;

        Stage.Hold(InputConstants.VEHICLE_BOOSTER, true);
        // After 0.25 s of the 0.5 s opening, the hatch is part way open and no bomb should be out
        // yet.
        EngineHost.RunSeconds(0.25f, Frame);
        float halfOpen = ability.m_HatchBones[0].localEulerAngles.z;
        int bombsWhileOpening = Live("Bomb").Count;
        // At 0.55 s the hatch is fully open. With a firing time of 1 s, only one bomb has dropped.
        EngineHost.RunSeconds(0.3f, Frame);
        float open = ability.m_HatchBones[0].localEulerAngles.z;
        List<GameObject> dropped = Live("Bomb");
        VehicleState shooting = helicopter.StateManager.State;
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, false);
        // Waits up to 2 s for the bomb to reach the floor and explode. The blast's x should match
        // the helicopter's, because the bomb only falls.
        Until(() => Live("Explosion").Count > 0, 2f);
        Vector3 blast = Live("Explosion")[0].transform.position;
        // 0.6 s outlasts the 0.5 s blast. With the booster released, the hatch is expected back at
        // 0 degrees.
        EngineHost.RunSeconds(0.6f, Frame);

        Assert.Equal(new Vector2(4f, 3f), capped);
        Assert.True(flown.x > start.x + 5f && flown.y > start.y + 3f, "flew up and right: " + flown);
        Assert.True(dragged.magnitude < 0.02f, "drag stops it: " + dragged);
        // Drag 2 lets the speed at release carry it on half that far: 4 / 2 and 3 / 2.
        Assert.InRange(drifted.x - flown.x, 1.8f, 2.01f);
        Assert.InRange(drifted.y - flown.y, 1.3f, 1.51f);
        // No bomb until the hatch is fully open; it falls from the bay and blows up on the floor.
        Assert.Equal(0, bombsWhileOpening);
        Assert.InRange(halfOpen, 20f, 60f);
        Assert.Equal(80f, open, 1);
        Assert.Single(dropped);
        Assert.Equal(VehicleState.e_Shooting, shooting);
        Assert.Equal(drifted.x, blast.x, 1);
        Assert.InRange(blast.y, 0f, 0.3f);
        Assert.Equal(0f, ability.m_HatchBones[0].localEulerAngles.z, 1);
    }

    [Fact]
    public void TankCannonAimsWithWeaponUpAndDownAndItsShellExplodesOnAnEnemy()
    {
        Level();
        GameObject assets = Assets();
        GameObject shell = Shell(assets, "Shell", 15f, false, Explosion(assets), TagConstants.PLAYER);
        VehicleWeapon weapon = null;
        Tank tank = BuildTank(assets, t => weapon = Cannon<VehicleWeapon>(t, shell));
        Zone(tank, -10f, 50f);
        Driver(Vector3.zero);
        // A solid body 1 wide and 1.5 high, standing on the floor with its left face at x 7.5, in
        // the path of the tank's cannon.
        GameObject enemy = Enemy("Enemy", new Vector3(8f, 0.75f, 0f), new Vector3(1f, 1.5f, 1f), false);
        float stunnedFor = 0f;
        enemy.AddComponent<StunManager>().m_StunTime = 2f;
        // Records the stun time passed to the listener, so the test can check that the blast gave
        // the full 2 s.
        enemy.GetComponent<StunManager>().RegisterStunEvent(time => stunnedFor = time);
        EngineHost.RunSeconds(0.5f, Frame);
        Transform muzzle = weapon.m_ProjectileSpawn;
        // The muzzle height with the barrel level, the reference for both the raised and lowered
        // checks.
        float level = muzzle.position.y;

        Stage.Hold(InputConstants.WEAPON_UP, true);
        // One second of holding aim up, which reaches the 30 degree maximum at 60 a second.
        EngineHost.RunSeconds(1f, Frame);
        Stage.Hold(InputConstants.WEAPON_UP, false);
        float raisedAngle = weapon.CannonAngle;
        float raised = muzzle.position.y;
        Stage.Hold(InputConstants.WEAPON_DOWN, true);
        // One second of holding aim down, which brings the barrel back to the 0 degree minimum.
        EngineHost.RunSeconds(1f, Frame);
        Stage.Hold(InputConstants.WEAPON_DOWN, false);
        float loweredAngle = weapon.CannonAngle;
        float lowered = muzzle.position.y;

        Fire();
        VehicleState shooting = tank.StateManager.State;
        // The first live shell is the one just fired.
        GameObject fired = Live("Shell")[0];
        Vector3 firedAt = fired.transform.position;
        // The shell flies at 15 a second from near x 2, so it has about 5 to cover to reach the
        // enemy, and it should stun it within the 1 s limit.
        Until(() => stunnedFor > 0f, 1f);
        List<GameObject> blasts = Live("Explosion");
        bool shellHidden = !fired.collider.enabled;
        // After 0.6 s the 0.5 s blast is over, and the spent shell is expected to be out of play.
        EngineHost.RunSeconds(0.6f, Frame);

        Assert.Equal(30f, raisedAngle, 3);
        Assert.Equal(level + 1.2f * Mathf.Sin(30f * Mathf.Deg2Rad), raised, 2);
        Assert.Equal(0f, loweredAngle, 3);
        Assert.Equal(level, lowered, 3);
        Assert.Equal(VehicleState.e_Shooting, shooting);
        Assert.True((firedAt - muzzle.position).magnitude < 0.3f, "fired from the muzzle: " + firedAt);
        Assert.Equal(2f, stunnedFor);
        Assert.Single(blasts);
        Assert.InRange(blasts[0].transform.position.x, 7f, 7.5f);
        Assert.True(shellHidden, "the shell is spent");
        Assert.False(fired.activeSelf);
        Assert.Empty(Live("Explosion"));
    }

    [Fact]
    public void PouringWeaponStreamsFromTheCannonWhileFireIsHeld()
    {
        Level();
        GameObject assets = Assets();
        GameObject stream = Child(assets, "Stream", Vector3.zero);
        ParticleSystem particles = stream.AddComponent<ParticleSystem>();
        // Emitting 40 a second, each particle living 0.3 s, keeps about 12 alive while the stream
        // pours.
        particles.emissionRate = 40f;
        particles.startLifetime = 0.3f;
        // The stream object itself lives 1 s.
        stream.AddComponent<LifeTime>().m_LifeTime = 1f;
        PouringVehicleWeapon weapon = null;
        Tank tank = BuildTank(assets, t => weapon = Cannon<PouringVehicleWeapon>(t, stream));
        Zone(tank, -10f, 50f);
        Driver(Vector3.zero);
        EngineHost.RunSeconds(0.5f, Frame);

        Stage.Hold(InputConstants.RUN, true);
        int fewest = int.MaxValue;
        // Ninety frames is 1.5 s of holding fire.
        for (int i = 0; i < 90; i++)
        {
            EngineHost.Step(Frame);
            // The first ten frames are left out of the count, because the stream is still filling
            // then.
            if (i >= 10)
            {
                fewest = Mathf.Min(fewest, Particles(weapon.m_Cannon));
            }
        }
        int pouring = Emitting(weapon.m_Cannon);
        Stage.Hold(InputConstants.RUN, false);
        // Two frames after release, no stream on the cannon should still be emitting.
        EngineHost.Run(2, Frame);
        int afterRelease = Emitting(weapon.m_Cannon);
        // Half a second outlasts the 0.3 s particle life, so every particle should be gone.
        EngineHost.RunSeconds(0.5f, Frame);

        Assert.True(fewest > 5, "the stream never runs dry: " + fewest);
        Assert.Equal(1, pouring);
        Assert.Equal(0, afterRelease);
        Assert.Equal(0, Particles(weapon.m_Cannon));
    }

    // The streams on the cannon still emitting, and the particles they have out.
    static int Emitting(Transform cannon)
    {
        int emitting = 0;
        // GetComponentsInChildren includes the cannon itself but skips inactive objects, so only
        // streams still in play are counted.
        foreach (ParticleSystem stream in cannon.GetComponentsInChildren<ParticleSystem>())
        {
            emitting += stream.enableEmission ? 1 : 0;
        }
        return emitting;
    }

    /// <summary>
    /// Adds up the live particles of every active stream on the cannon.
    /// </summary>
    static int Particles(Transform cannon)
    {
        int count = 0;
        foreach (ParticleSystem stream in cannon.GetComponentsInChildren<ParticleSystem>())
        {
            count += stream.particleCount;
        }
        return count;
    }

    [Fact]
    public void DrivenTankLosesHealthOnEachHitAndItsDriverDiesWithIt()
    {
        Level();
        Tank tank = BuildTank(Assets());
        Zone(tank, -10f, 50f);
        GameObject player = Driver(Vector3.zero);
        PlayerHealth driver = player.GetComponent<PlayerHealth>();
        // A trigger enemy 1 x 0.8 standing at x 6, right in the path of the tank as it drives.
        Enemy("Enemy", new Vector3(6f, 0.4f, 0f), new Vector3(1f, 0.8f, 1f), true);
        EngineHost.RunSeconds(0.5f, Frame);
        List<int> health = new List<int> { tank.VehicleHealth.Health };
        bool stunned = false;

        Stage.Hold(InputConstants.RIGHT, true);
        // Keeps driving right into the enemy until the driver's health reaches 0, giving up after
        // 15 s.
        for (float time = 0f; driver.Health > 0 && time < 15f; time += Frame)
        {
            EngineHost.Step(Frame);
            stunned |= tank.StateManager.State == VehicleState.e_Stunned;
            // Adds each new health value only while the tank is still active, so anything read
            // after it has been put away is left out.
            if (tank.VehicleHealth.Health != health[health.Count - 1] && tank.gameObject.activeSelf)
            {
                health.Add(tank.VehicleHealth.Health);
            }
        }
        int driverHealth = driver.Health;
        // A short wait lets the player come off the tank before the checks.
        EngineHost.RunSeconds(0.2f, Frame);

        Assert.Equal(new[] { 3, 2, 1, 0 }, health);
        Assert.True(stunned, "each hit stuns the tank");
        Assert.Equal(0, driverHealth);
        Assert.Null(player.transform.parent);
        Assert.False(tank.gameObject.activeSelf);
    }

    [Fact]
    public void CannonEnemyStunnedByAnExplosionTiltsAndHoldsItsFireForTheStunTime()
    {
        Level();
        GameObject assets = Assets();
        GameObject explosion = Explosion(assets);
        // The cannon enemy stands at x 5 and fires shells left at 8 a second. Its shells have no
        // explosion.
        GameObject cannon = CannonEnemy(new Vector3(5f, 0f, 0f), Shell(assets, "Shell", 8f, false, null, TagConstants.ENEMY));
        Transform barrel = cannon.transform.Find("Barrel");
        VehicleWeapon weapon = cannon.GetComponent<VehicleWeapon>();
        List<float> shots = new List<float>();
        // Logs the time each time the cannon enemy enters Shooting, which is when it fires.
        cannon.GetComponent<VehicleStateManager>().RegisterListener((previous, current) =>
        {
            if (current == VehicleState.e_Shooting)
            {
                shots.Add(Time.time);
            }
        });
        // At one shot per half second, 1.2 s allows 2 or 3 shots, depending on whether the first
        // comes straight away.
        EngineHost.RunSeconds(1.2f, Frame);
        int firedBefore = shots.Count;

        // The blast lands 0.5 to the enemy's left, inside its radius of 1.
        ObjectPool.Instance.Instantiate(explosion, cannon.transform.position + Vector3.left * 0.5f, Quaternion.identity);
        Until(() => !weapon.enabled, 0.2f);
        float stunnedAt = Time.time;
        // At 90 degrees a second the barrel reaches its 45 degree tilt in 0.5 s, so it is at full
        // tilt after 1 s.
        EngineHost.RunSeconds(1f, Frame);
        float tilt = Vector3.Angle(Vector3.up, barrel.up);
        // This brings the time to 2.8 s after the stun, past the 2 s stun while the barrel is
        // still coming back, and the weapon should still be off.
        EngineHost.RunSeconds(1.8f, Frame);
        bool stillHeld = !weapon.enabled;
        EngineHost.RunSeconds(1f, Frame);

        Assert.InRange(firedBefore, 2, 3);
        Assert.Equal(45f, tilt, 1);
        Assert.True(stillHeld, "the weapon stays off while the barrel comes back");
        Assert.DoesNotContain(shots, time => time > stunnedAt && time < stunnedAt + 2f);
        Assert.Contains(shots, time => time > stunnedAt + 2f);
        Assert.True(weapon.enabled);
        Assert.Equal(0f, Vector3.Angle(Vector3.up, barrel.up), 1);
    }

    [Fact]
    public void ParkedTankFallsAsleepAndItsFirstShotOnlyWakesIt()
    {
        Level();
        GameObject assets = Assets();
        GameObject shell = Shell(assets, "Shell", 15f, false, Explosion(assets), TagConstants.PLAYER);
        // The tank gets both a cannon and its animation, so the driver's vehicle animation name
        // can be read.
        Tank tank = BuildTank(assets, t => { Cannon<VehicleWeapon>(t, shell); Animated(t); });
        Zone(tank, -10f, 50f);
        ControllerStateManager driver = Stage.States(Driver(Vector3.zero));
        Stage.Hold(InputConstants.RIGHT, true);
        // Half a second of driving, then the tank is left alone.
        EngineHost.RunSeconds(0.5f, Frame);
        Stage.Hold(InputConstants.RIGHT, false);

        // Still idle after 4.5 s without input, but asleep by 6 s.
        EngineHost.RunSeconds(4.5f, Frame);
        VehicleState dozing = tank.StateManager.State;
        EngineHost.RunSeconds(1.5f, Frame);
        VehicleState asleep = tank.StateManager.State;
        string sleeping = driver.VehicleAnimationName;
        // The first press while asleep only wakes the tank: back to idle, playing SleepEnd, with
        // no shell fired.
        Fire();
        VehicleState woken = tank.StateManager.State;
        string waking = driver.VehicleAnimationName;
        int shellsOnWaking = Live("Shell").Count;
        // One second of rest later, a second press fires a single shell and plays Tank_Fire.
        EngineHost.RunSeconds(1f, Frame);
        Fire();

        Assert.Equal(VehicleState.e_Idle, dozing);
        Assert.Equal(VehicleState.e_Sleeping, asleep);
        Assert.Equal("Tank_Sleep", sleeping);
        Assert.Equal(VehicleState.e_Idle, woken);
        Assert.Equal("Tank_SleepEnd", waking);
        Assert.Equal(0, shellsOnWaking);
        Assert.Equal(VehicleState.e_Shooting, tank.StateManager.State);
        Assert.Equal("Tank_Fire", driver.VehicleAnimationName);
        Assert.Single(Live("Shell"));
    }

    [Fact]
    public void HeldBoosterLiftsTheTankOnceAndOnlyAFreshPressLiftsItAgain()
    {
        Level();
        Tank tank = BuildTank(Assets());
        Zone(tank, -10f, 50f);
        Driver(Vector3.zero);
        EngineHost.RunSeconds(0.5f, Frame);
        List<VehicleState> states = new List<VehicleState>();

        Stage.Hold(InputConstants.VEHICLE_BOOSTER, true);
        // Two and a half seconds of holding the booster: one lift, then the landing.
        Drive(2.5f, tank, states);
        // The booster is still held, but the tank stays at its resting height of 0.5, so a held
        // booster does not lift it again.
        float stillHeld = Drive(1f, tank, states);
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, false);
        // Releasing the booster for one frame is enough for the next press to count as fresh.
        Drive(Frame, tank, states);
        Stage.Hold(InputConstants.VEHICLE_BOOSTER, true);
        float pressedAgain = Drive(1f, tank, states);

        Assert.Equal(0.5f, stillHeld, 2);
        Assert.True(pressedAgain > 3f, "a fresh press lifts it again: " + pressedAgain);
        Assert.Equal(new[] { VehicleState.e_Idle, VehicleState.e_Jumping, VehicleState.e_Idle, VehicleState.e_Jumping }, states);
    }

    [Fact]
    public void HelicopterAgainstACeilingDropsItsClimbAndGoesDownAtOnce()
    {
        Level();
        GameObject assets = Assets();
        Helicopter helicopter = BuildHelicopter(Shell(assets, "Bomb", 0f, true, Explosion(assets), TagConstants.PLAYER));
        Zone(helicopter, -10f, 50f);
        // A second ground placed at height 5 acts as a ceiling. The assert below puts its
        // underside at y 4.
        Stage.Ground(-20f, 60f, 5f);
        Driver(Vector3.zero);
        EngineHost.RunSeconds(0.5f, Frame);

        Stage.Hold(InputConstants.RIGHT, true);
        Stage.Hold(InputConstants.UP, true);
        // Two seconds of climbing right brings the helicopter up against the ceiling. It ends 0.6,
        // its head-ray reach, below the underside, with its climb speed dropped to 0.
        EngineHost.RunSeconds(2f, Frame);
        float under = helicopter.transform.position.y;
        Vector2 pressing = helicopter.BaseVelocity;
        Stage.Hold(InputConstants.UP, false);
        // Pressing down right after leaving the ceiling must move the helicopter down within 0.2
        // s. No leftover climb speed may hold it in place.
        Stage.Hold(InputConstants.DOWN, true);
        EngineHost.RunSeconds(0.2f, Frame);

        Assert.Equal(4f - 0.6f, under, 2);
        Assert.Equal(new Vector2(4f, 0f), pressing);
        Assert.True(helicopter.transform.position.y < under - 0.1f, "goes down at once");
    }

    [Fact]
    public void CannonEnemyOnlyBlinksOnAFirstHitIgnoresHitsMeanwhileAndIsStunnedByTheNext()
    {
        Level();
        GameObject assets = Assets();
        GameObject explosion = Explosion(assets);
        GameObject cannon = CannonEnemy(new Vector3(5f, 0f, 0f), Shell(assets, "Shell", 8f, false, null, TagConstants.ENEMY));
        StunManager stun = cannon.GetComponent<StunManager>();
        // Two hits are needed for a full stun. The first hit only mini-stuns for 0.5 s.
        stun.m_NumberOfHitsToAffect = 2;
        stun.m_MiniStunTime = 0.5f;
        // After a mini stun, further hits are ignored for 1 s.
        cannon.GetComponentInChildren<CannonStunManager>().m_InvulnerableTimeOnMiniStun = 1f;
        Transform barrel = cannon.transform.Find("Barrel");
        VehicleWeapon weapon = cannon.GetComponent<VehicleWeapon>();
        CharacterBlink blink = cannon.GetComponent<CharacterBlink>();
        Vector3 blast = cannon.transform.position + Vector3.left * 0.5f;
        EngineHost.RunSeconds(0.5f, Frame);

        // First hit at time 0. By 0.3 s the weapon is held and the enemy is blinking.
        ObjectPool.Instance.Instantiate(explosion, blast, Quaternion.identity);
        EngineHost.RunSeconds(0.3f, Frame);
        bool heldAndBlinking = !weapon.enabled && blink.IsBlinking;
        EngineHost.RunSeconds(0.3f, Frame);
        // The second hit lands at 0.6 s, within the 1 s of ignored hits, so the barrel stays
        // upright when checked at 0.9 s.
        ObjectPool.Instance.Instantiate(explosion, blast, Quaternion.identity);
        EngineHost.RunSeconds(0.3f, Frame);
        float tiltMeanwhile = Vector3.Angle(Vector3.up, barrel.up);
        EngineHost.RunSeconds(0.3f, Frame);
        bool recovered = weapon.enabled && !blink.IsBlinking;
        // By 1.2 s the mini stun is over and the 1 s of ignored hits has ended, so this third hit
        // stuns. At 90 a second the barrel tilts past 40 degrees within the 0.6 s that follow.
        ObjectPool.Instance.Instantiate(explosion, blast, Quaternion.identity);
        EngineHost.RunSeconds(0.6f, Frame);

        Assert.True(heldAndBlinking, "the first hit holds its fire and makes it blink");
        Assert.Equal(0f, tiltMeanwhile);
        Assert.True(recovered, "it fires again once the mini stun is over");
        Assert.False(weapon.enabled);
        Assert.True(Vector3.Angle(Vector3.up, barrel.up) > 40f, "the next hit stuns it");
    }
}
