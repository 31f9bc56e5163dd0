/*
 * Builds small enemy scenes and checks how they behave over time: the tests step the engine frame
 * by frame and assert on positions, health, coins and whether objects are active. Each test first
 * calls EngineHost.Reset and Stage.Managers, then lays ground, the player and enemies. Enemy
 * builds every enemy inactive and wakes it only after the test's build callback has added its
 * input and changed its fields. Coin makes the template for the coin an enemy drops, and RunUntil
 * steps frames until a condition holds or fails the test once its time is up.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies on the component controller stack: they walk and turn, jump, die when the player lands
/// on them and hurt the player from the side.
/// </summary>
public class EnemyTests
{
    /// <summary>
    /// One step of a 60 frames a second clock. Loops run seconds / Frame steps, so 12 s is 720
    /// steps.
    /// </summary>
    const float Frame = 1f / 60f;

    // Half an enemy's height and the reach of its side rays.
    const float HalfHeight = 0.5f;
    /// <summary>
    /// A side ray reaching 0.45 from the centre stops a walker with its centre 0.45 from a wall's
    /// face. With the block's face at x -5, the leftmost point is -5 + 0.45 = -4.55.
    /// </summary>
    const float SideReach = 0.45f;

    [Fact]
    public void PatrollingEnemiesWalkAndTurnAtTheirPatrolEndAtWallsAndAtLedges()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        Stage.Ground(-6f, -5f, 3f, 3f);
        Stage.Ground(8f, 11f, 3f, 1f);
        Stage.Player(new Vector3(-15f, 0f, 0f));
        // The asserts expect the patroller never to pass right of its start at -2, and to turn at
        // the block whose face is at -5, before an 8 long patrol would end.
        Transform patrol = Enemy("Patroller", new Vector3(-2f, 0f, 0f), e => e.AddComponent<EnemyPatrolInput>().m_PatrolLength = 8f).transform;
        // It starts on the raised ground from 8 to 11 with its top at 3. It must turn back inside
        // both ledges and never fall, so its height stays 3 + HalfHeight.
        Transform ledge = Enemy("LedgeAvoider", new Vector3(9.5f, 3f, 0f), e => e.AddComponent<LedgeAvoidingEnemyInput>().m_LayersToAvoid = new LayerMask { value = 1 }).transform;

        float patrolLeft = patrol.position.x;
        float patrolRight = patrolLeft;
        float ledgeLeft = ledge.position.x;
        float ledgeRight = ledgeLeft;
        // 720 steps, recording each enemy's leftmost and rightmost x.
        for (int i = 0; i < 12f / Frame; i++)
        {
            EngineHost.Step(Frame);
            patrolLeft = Mathf.Min(patrolLeft, patrol.position.x);
            patrolRight = Mathf.Max(patrolRight, patrol.position.x);
            ledgeLeft = Mathf.Min(ledgeLeft, ledge.position.x);
            ledgeRight = Mathf.Max(ledgeRight, ledge.position.x);
        }

        Assert.Equal(-5f + SideReach, patrolLeft, 1);
        Assert.Equal(-2f, patrolRight, 1);
        Assert.InRange(ledgeLeft, 8.5f, 9.2f);
        Assert.InRange(ledgeRight, 9.8f, 10.5f);
        // Three decimals: the centre sits exactly HalfHeight above the top at 3, so any fall fails
        // this.
        Assert.Equal(3f + HalfHeight, ledge.position.y, 3);
    }

    [Fact]
    public void AJumpingEnemyRunsAndEveryTwoSecondsJumpsAheadWhereItCanLand()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-40f, 20f, 0f);
        Stage.Player(new Vector3(15f, 0f, 0f));
        // GetComponent finds JumpingEnemyInput only if adding JumpingEnemy brings it along.
        // Otherwise the call returns null and the assignment throws.
        GameObject enemy = Enemy("Jumper", Vector3.zero, e => e.AddComponent<JumpingEnemy>().GetComponent<JumpingEnemyInput>().m_LayersToAvoid = new LayerMask { value = 1 });
        Transform jumper = enemy.transform;

        float groundedHeight = 0f;
        float peak = 0f;
        // Four seconds of steps, long enough for the jump due at 2 s to rise and land again.
        for (int i = 0; i < 4f / Frame; i++)
        {
            EngineHost.Step(Frame);
            // Before 1.9 s no jump is due yet, so the height seen in that time must stay at
            // HalfHeight.
            if (Time.time < 1.9f)
            {
                groundedHeight = Mathf.Max(groundedHeight, jumper.position.y);
            }
            peak = Mathf.Max(peak, jumper.position.y);
        }

        Assert.Equal(HalfHeight, groundedHeight, 3);
        Assert.True(peak > HalfHeight + 1f, "jumped");
        Assert.Equal(HalfHeight, jumper.position.y, 3);
        // The player waits at x 15, and the asserts expect the jump to carry the enemy left, past
        // x -1.
        Assert.True(jumper.position.x < -1f, "jumped ahead, to the left");
    }

    [Fact]
    public void LandingOnAnEnemyBouncesThePlayerAndKillsItDroppingItsCoinAndItsSideHurts()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        // Feet at 2.5 over an enemy whose 1 high box ends at 1, so the player drops onto it. The
        // EnemyManager is added to the player for this contact.
        GameObject player = Stage.Player(new Vector3(0f, 2.5f, 0f), p => p.AddComponent<EnemyManager>());
        PlayerHealth health = player.GetComponent<PlayerHealth>();
        GameObject coin = Coin();
        // 4410 samples at 44100 a second: a 0.1 s mono clip.
        AudioClip pop = AudioClip.Create("Pop", 4410, 1, 44100, false, false);
        GameObject standing = Enemy("Standing", Vector3.zero, e =>
        {
            // A horizontal direction of 0 keeps the enemy in place under the falling player.
            e.AddComponent<EnemyBounceAndFallInput>().m_HorizontalDirection = 0f;
            e.GetComponent<DeathManager>().m_DeathSound = pop;
        }, coin);
        bool killed = false, popHeard = false;
        // Set by the kill event, so the loop below can watch the sound while the dying enemy is
        // still active.
        EventManager.Instance.RegisterListener(GameEventType.e_PlayerKilledEnemy, data => killed = true);
        GameObject walker = Enemy("Walker", new Vector3(16f, 0f, 0f), e =>
        {
            // This walker keeps its default input, with nothing at 0, and deals 2 damage. From 3
            // health the player is left with 1.
            e.AddComponent<EnemyBounceAndFallInput>();
            e.AddComponent<DamageAmount>().m_DamageAmount = 2;
        }, coin);

        float peak = 0f;
        for (int i = 0; i < 2.5f / Frame; i++)
        {
            EngineHost.Step(Frame);
            // Only in frames between the kill event and the enemy turning inactive is its audio
            // source checked for the pop.
            if (killed && standing.activeSelf)
            {
                popHeard |= standing.GetComponent<CustomAudioSource>().IsPlaying(pop);
            }
            if (!standing.activeSelf)
            {
                // The peak is counted only once the enemy has gone. It must beat the start height
                // of 2.5 + Stage.HalfHeight to show a bounce.
                peak = Mathf.Max(peak, player.transform.position.y);
            }
        }
        int coins = LevelProgressionManager.Instance.TemporaryCoinsCollected;
        int unhurt = health.Health;
        // Steps for up to 3 s and stops in the first frame the health leaves 3, which is the
        // walker's hit.
        for (int i = 0; i < 3f / Frame && health.Health == 3; i++)
        {
            EngineHost.Step(Frame);
        }

        Assert.False(standing.activeSelf, "the enemy landed on died");
        Assert.True(popHeard, "its death sound plays while it vanishes");
        Assert.True(peak > 2.5f + Stage.HalfHeight, "the player bounced");
        // One array compare for both values: one coin collected, and 3 health before the walker
        // arrives.
        Assert.Equal(new[] { 1, 3 }, new[] { coins, unhurt });
        // 3 - 2 damage from the walker.
        Assert.Equal(1, health.Health);
        Assert.True(walker.activeSelf);
    }

    [Fact]
    public void AnEnemyWithTwoHitPointsIsStunnedByTheFirstLandingAndKilledByTheSecond()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        GameObject player = Stage.Player(new Vector3(0f, 2.5f, 0f), p => p.AddComponent<EnemyManager>());
        GameObject enemy = Enemy("Tough", Vector3.zero, e =>
        {
            e.AddComponent<EnemyBounceAndFallInput>().m_HorizontalDirection = 0f;
            e.GetComponent<EnemyHealth>().m_MaxHealth = 2;
            // With 2 hit points and a 1 s stun, the first second must show a stun and leave the
            // enemy active. A second landing within 3 more seconds must remove it.
            e.AddComponent<StunManager>().m_StunTime = 1f;
        });
        ControllerStateManager enemyStates = enemy.GetComponent<ControllerStateManager>();

        bool stunned = false;
        for (int i = 0; i < 1f / Frame; i++)
        {
            EngineHost.Step(Frame);
            stunned |= enemyStates.IsStunned;
        }
        bool aliveAfterOne = enemy.activeSelf;
        RunUntil(() => !enemy.activeSelf, 3f);

        Assert.True(stunned, "the first landing stuns it");
        Assert.True(aliveAfterOne, "one landing leaves it alive");
        // Neither landing costs the player health.
        Assert.Equal(3, player.GetComponent<PlayerHealth>().Health);
    }

    [Fact]
    public void AnInvinciblePlayerKillsTheEnemiesItRunsIntoUnhurt()
    {
        EngineHost.Reset();
        Stage.Managers();
        Stage.Ground(-20f, 20f, 0f);
        GameObject player = Stage.Player(Vector3.zero, p => p.AddComponent<EnemyManager>());
        GameObject enemy = Enemy("Walker", new Vector3(4f, 0f, 0f), e => e.AddComponent<EnemyBounceAndFallInput>().m_HorizontalDirection = 0f);
        EngineHost.Run(5, Frame);
        Stage.States(player).IsInvincible = true;

        Stage.Hold(InputConstants.RIGHT, true);
        RunUntil(() => !enemy.activeSelf, 3f);

        // With invincibility set, running into the enemy must remove it without costing health.
        Assert.Equal(3, player.GetComponent<PlayerHealth>().Health);
    }

    // ---- builders ----

    // Steps frames until the condition holds, for at most the given seconds.
    static void RunUntil(Func<bool> condition, float seconds)
    {
        // The condition is checked before each step, so one that already holds steps no frames. At
        // most seconds / Frame steps run, e.g. 180 for 3 s.
        for (int i = 0; i < seconds / Frame && !condition(); i++)
        {
            EngineHost.Step(Frame);
        }
        // Checked again after the loop, so running out of time fails the test with its limit in
        // the message.
        Assert.True(condition(), "reached within " + seconds + " s");
    }

    // The coin an enemy drops, as its prefab holds it (inactive, as a prefab is): a small solid
    // ball that falls and rests on the ground, with the CollectableParent noting the player's
    // touch, over the coin's own trigger.
    static GameObject Coin()
    {
        GameObject coin = new GameObject("DroppedCoin");
        // Inactive as a template, so its Rigidbody does not fall or collide in the scene by
        // itself.
        coin.SetActive(false);
        coin.layer = LayerMask.NameToLayer(LayerConstants.COLLECTIBLES);
        coin.AddComponent<SphereCollider>().radius = 0.25f;
        coin.AddComponent<Rigidbody>();
        coin.AddComponent<CollectableParent>();
        coin.AddComponent<MeshRenderer>();
        // The child carries the trigger and the Collectable worth one coin, which gives the one
        // coin in the landing test. The parent's solid sphere is what lands and rests.
        GameObject item = new GameObject("Coin");
        item.layer = coin.layer;
        item.transform.parent = coin.transform;
        item.AddComponent<SphereCollider>().isTrigger = true;
        Collectable collectable = item.AddComponent<Collectable>();
        collectable.m_CollectableInfo = new CollectableInfo();
        collectable.m_CollectableInfo.m_NumberOfCoins = 1;
        return coin;
    }

    /// <summary>
    /// An enemy on the component controller stack, feet at feet, as the level's enemy prefabs hold
    /// it: tagged Enemy on the Enemy layer with its solid box, the controller with its rays, the
    /// state and collision managers, ground, air and stun movements, and what meets the player:
    /// the PlayerCollisionManager routing the player's contacts, the damage it does, the bounce
    /// it gives, the damage it takes, its health and its death, which drops a coin. The input
    /// (patrol, ledge avoiding, jumping) is added by build, which can also change what the enemy
    /// holds before it wakes.
    /// </summary>
    static GameObject Enemy(string name, Vector3 feet, Action<GameObject> build, GameObject coin = null)
    {
        GameObject enemy = new GameObject(name);
        // Inactive so that no component wakes before every field and the build callback are in
        // place.
        enemy.SetActive(false);
        enemy.tag = TagConstants.ENEMY;
        enemy.layer = LayerMask.NameToLayer(LayerConstants.ENEMY);
        // The transform is the centre, HalfHeight above the feet.
        enemy.transform.position = feet + Vector3.up * HalfHeight;
        enemy.AddComponent<BoxCollider>().size = new Vector3(0.8f, HalfHeight * 2f, 1f);

        NewRaycastCharacterController controller = enemy.AddComponent<NewRaycastCharacterController>();
        // Feet and head rays reach HalfHeight, ending at the bottom and top of the 1 high box.
        // Side rays reach SideReach, both right and left.
        controller.m_FeetColliders = Stage.Rays(RC_Direction.DOWN, HalfHeight, -0.3f, 0f, 0.3f);
        controller.m_HeadColliders = Stage.Rays(RC_Direction.UP, HalfHeight, -0.3f, 0f, 0.3f);
        controller.m_SideColliders = Stage.Concat(Stage.Rays(RC_Direction.RIGHT, SideReach, -0.3f, 0f, 0.3f), Stage.Rays(RC_Direction.LEFT, SideReach, -0.3f, 0f, 0.3f));
        controller.m_Slope = new NewRaycastCharacterController.SlopeDetails();
        controller.m_BackgroundLayer = LayerMask.NameToLayer(LayerConstants.DEFAULT);
        controller.m_ClimableLayer = LayerMask.NameToLayer(LayerConstants.CLIMBABLE);

        enemy.AddComponent<ControllerStateManager>();
        enemy.AddComponent<CollisionManager>();
        GroundMovement ground = enemy.AddComponent<GroundMovement>();
        ground.m_Movement = new GroundMovement.MovementDetails();
        ground.m_InvincibleMovement = new GroundMovement.MovementDetails();
        AirMovement air = enemy.AddComponent<AirMovement>();
        air.m_Movement = new GroundMovement.MovementDetails();
        air.m_InvincibleMovement = new GroundMovement.MovementDetails();
        // Caps the fall speed at 15 a second downward.
        air.m_Jump.m_TerminalVelocity = -15f;
        air.m_InvincibleJump.m_TerminalVelocity = -15f;
        enemy.AddComponent<StunMovement>().m_Stun = new StunMovement.StunDetails();
        enemy.AddComponent<AudioSource>();
        enemy.AddComponent<CustomAudioSource>();

        enemy.AddComponent<PlayerCollisionManager>();
        enemy.AddComponent<DamageToPlayerManager>();
        // The upward speed given to a player who lands on this enemy.
        enemy.AddComponent<BounceManager>().m_PlayerBounceVelocity = 8f;
        enemy.AddComponent<EnemyDamageManager>();
        enemy.AddComponent<EnemyHealth>();
        DeathManager death = enemy.AddComponent<DeathManager>();
        // Null unless the test passes a coin, so only enemies given one can drop one.
        death.m_CoinPrefab = coin;
        death.m_ParticlesSpawnPoint = enemy.transform;

        // Runs while the enemy is still inactive, so the input and field changes made there are in
        // place when it wakes.
        build(enemy);
        enemy.SetActive(true);
        return enemy;
    }
}
