/*
 * Drives the world map through a headless engine host. Each test first calls StartMap to reset the
 * engine, send saves to a fresh temp folder and wipe the profile. It then changes the profile and
 * builds nodes, links, worlds, bridges, portals and the map hero from plain GameObjects, all
 * before the first EngineHost.Run. Key presses are simulated by holding a key through
 * EngineHost.SetKey for some frames and then running more frames. Results are read back both from
 * transforms and from GameData's saved current level, and AssertStandsOn checks the two together.
 * GameData.Instance holds the profile for every test, which is why StartMap deletes the data at
 * the start of each one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The world map: the map hero walking the node links, the world name label, stage loading from a
// node, world unlocks with their bridges, portals and the timed popup of a beaten stage.
public class WorldMapTests
{
    /// <summary>
    /// Stage 1-2 is current and 1-3 is unlocked, while 1-4 is built but never unlocked. The first
    /// Down press must leave the hero on 1-2 because Down leads only to that locked node; the other
    /// presses walk each open link both ways.
    /// </summary>
    [Fact]
    public void MapHeroStandsOnTheCurrentStageAndWalksTheLinksToUnlockedNodesOnly()
    {
        StartMap();
        GameData.Instance.UnlockLevel(1, 2);
        GameData.Instance.UnlockLevel(1, 3);
        GameData.Instance.SetCurrentLevel(1, 2);
        MapNode first = BuildNode(1, 1, new Vector3(0f, 0f, 0f));
        MapNode second = BuildNode(1, 2, new Vector3(3f, 0f, 0f));
        MapNode above = BuildNode(1, 3, new Vector3(3f, 0f, 3f));
        MapNode locked = BuildNode(1, 4, new Vector3(3f, 0f, -3f));
        Link(first, MapNode.NodeDirection.e_Right, second, MapNode.NodeDirection.e_Left);
        Link(second, MapNode.NodeDirection.e_Up, above, MapNode.NodeDirection.e_Down);
        Link(second, MapNode.NodeDirection.e_Down, locked, MapNode.NodeDirection.e_Up);
        Transform hero = BuildMapHero().transform;

        // Two frames let the map move the hero from its start at z = -10 onto the current stage
        // 1-2 at (3, 0, 0).
        EngineHost.Run(2);
        Assert.True(Vector3.Distance(second.transform.position, hero.position) < 0.01f);

        Press(KeyCode.DownArrow);
        AssertStandsOn(second, hero);
        Press(KeyCode.UpArrow);
        AssertStandsOn(above, hero);
        Press(KeyCode.DownArrow);
        AssertStandsOn(second, hero);
        Press(KeyCode.LeftArrow);
        AssertStandsOn(first, hero);
        Press(KeyCode.RightArrow);
        AssertStandsOn(second, hero);
    }

    /// <summary>
    /// While the hero stands on a node the label reads world number, world name and stage, as in "1
    /// Forest - 1". World 1 takes the first list entry. While walking, the stage part is dropped.
    /// </summary>
    [Fact]
    public void WorldNameShowsTheWorldAndStageOfTheNodeTheHeroStandsOn()
    {
        StartMap();
        GameData.Instance.UnlockLevel(1, 2);
        MapNode first = BuildNode(1, 1, new Vector3(0f, 0f, 0f));
        MapNode second = BuildNode(1, 2, new Vector3(3f, 0f, 0f));
        Link(first, MapNode.NodeDirection.e_Right, second, MapNode.NodeDirection.e_Left);
        BuildMapHero();
        GameObject nameLabel = new GameObject("WorldName");
        UILabel label = nameLabel.AddComponent<UILabel>();
        nameLabel.AddComponent<WorldNameManager>().m_WorldNames = new List<string> { "Forest", "Caves" };

        EngineHost.Run(2);
        Assert.Equal("1 Forest - 1", label.text);

        // Holding Right for ten frames keeps the hero between nodes, so the label must show only
        // the world.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        EngineHost.Run(10);
        Assert.Equal("1 Forest", label.text);

        EngineHost.SetKey(KeyCode.RightArrow, false);
        // After the key is released, four seconds let the walk finish on 1-2, and the stage number
        // comes back.
        EngineHost.RunSeconds(4f);
        Assert.Equal("1 Forest - 2", label.text);
    }

    /// <summary>
    /// Scene names are registered with factories so that Application.loadedLevelName can change.
    /// Confirm on node 1-1 must first show LoadingScreen, and one more second of frames must reach
    /// Stage 1-1.
    /// </summary>
    [Fact]
    public void ConfirmOnAStageNodeLoadsThatStageThroughTheLoadingScreen()
    {
        StartMap();
        EngineHost.RegisterScene("LoadingScreen", () => LoadingTests.BuildLoadingScreen(1f));
        EngineHost.RegisterScene("Stage 1-1", () => new GameObject("Stage"));
        BuildNode(1, 1, Vector3.zero);
        BuildMapHero();
        EngineHost.Run(2);

        // Only 0.1 s follows the press, so the check sees the loading screen before the stage
        // replaces it.
        Press(KeyCode.Return, 0.1f);
        Assert.Equal("LoadingScreen", Application.loadedLevelName);

        EngineHost.RunSeconds(1f);
        Assert.Equal("Stage 1-1", Application.loadedLevelName);
    }

    /// <summary>
    /// World 2 is unlocked in the profile and world 3 is not. World 2's unlock clip must play at
    /// speed 1 and its particle object must be cloned. World 3's clip and the bridge into world 2
    /// must still be at speed 0.
    /// </summary>
    [Fact]
    public void ANewlyUnlockedWorldPlaysItsUnlockAndThenItsBridgeOpens()
    {
        WorldMap map = StartMap();
        GameData.Instance.UnlockLevel(2, 1);
        MapWorld first = BuildWorld(1);
        MapWorld second = BuildWorld(2);
        MapWorld locked = BuildWorld(3);
        second.m_WorldUnlockedParticles = new GameObject("UnlockSparks");
        Animation bridge = BuildBridge(first, second);
        Animation closedBridge = BuildBridge(second, locked);
        BuildMapHero();

        EngineHost.Run(2);
        Assert.Equal(1f, second.animation["WorldUnlock"].speed);
        Assert.True(second.animation.isPlaying);
        Assert.NotNull(GameObject.Find("UnlockSparks(Clone)"));
        Assert.Equal(0f, locked.animation["WorldUnlock"].speed);
        Assert.Equal(0f, bridge["OpenBridge"].speed);
        Assert.True(map.IsUnlocking());

        // A second later the unlock has finished and the bridge from world 1 to 2 starts. The map
        // still counts as unlocking until that clip ends about 1.1 s on. The bridge from world 2
        // into locked world 3 never moves.
        EngineHost.RunSeconds(1f);
        Assert.True(second.HasBeenUnlocked);
        Assert.Equal(1f, bridge["OpenBridge"].speed);
        Assert.True(bridge.isPlaying);
        Assert.True(map.IsUnlocking());

        EngineHost.RunSeconds(1.1f);
        Assert.False(bridge.isPlaying);
        Assert.False(map.IsUnlocking());
        Assert.Equal(0f, closedBridge["OpenBridge"].speed);
    }

    /// <summary>
    /// The two portals point at each other. With world 2 unlocked, Confirm on portal 1-1 must move
    /// the hero 20 units to portal 2-1 and make 2-1 the saved current level.
    /// </summary>
    [Fact]
    public void PortalTakesTheHeroToItsOtherSideWhenThatWorldIsUnlocked()
    {
        StartMap();
        GameData.Instance.UnlockLevel(2, 1);
        Portal here = BuildPortal(1, 1, Vector3.zero);
        Portal there = BuildPortal(2, 1, new Vector3(20f, 0f, 0f));
        here.m_OtherSideOfPortal = there;
        there.m_OtherSideOfPortal = here;
        Transform hero = BuildMapHero().transform;
        EngineHost.Run(2);

        Press(KeyCode.Return, 0.5f);
        AssertStandsOn(there, hero);
    }

    /// <summary>
    /// The saved position 2-0 matches no built node, so the map must place the hero on world 2's
    /// node 2-1 rather than on 1-1.
    /// </summary>
    [Fact]
    public void HeroSavedBetweenNodesStartsOnItsWorldsFirstStage()
    {
        StartMap();
        GameData.Instance.UnlockLevel(2, 1);
        GameData.Instance.SetCurrentLevel(2, 0);
        BuildNode(1, 1, Vector3.zero);
        MapNode worldStart = BuildNode(2, 1, new Vector3(10f, 0f, 0f));
        Transform hero = BuildMapHero().transform;

        EngineHost.Run(2);
        AssertStandsOn(worldStart, hero);
    }

    /// <summary>
    /// The waypoint is level 0 of world 1 and needs wall jump, and Right from 1-1 toward 1-2 passes
    /// through it. Without the ability the hero halts there, and Confirm there must load no scene.
    /// Once the ability is unlocked, one Right press from 1-1 carries the hero past the waypoint to
    /// 1-2 within six seconds.
    /// </summary>
    [Fact]
    public void AWaypointHaltsTheHeroUnlessItsAbilityIsUnlockedAndConfirmThereLoadsNothing()
    {
        StartMap();
        GameData.Instance.UnlockLevel(1, 2);
        MapNode first = BuildNode(1, 1, Vector3.zero);
        MapNode waypoint = BuildNode(1, 0, new Vector3(3f, 0f, 0f));
        MapNode second = BuildNode(1, 2, new Vector3(6f, 0f, 0f));
        waypoint.m_RequiredAbility = GameData.Ability.e_WallJump;
        // 1-1's Right exit names 1-2 as its destination but the waypoint as its first stop, so the
        // walk ends at the waypoint whenever it blocks.
        Route(first, MapNode.NodeDirection.e_Right, second, waypoint);
        Route(waypoint, MapNode.NodeDirection.e_Left, first, first);
        Route(waypoint, MapNode.NodeDirection.e_Right, second, second);
        WorldMapInput hero = BuildMapHero();
        EngineHost.Run(2);

        Press(KeyCode.RightArrow);
        AssertStandsOn(waypoint, hero.transform);
        Press(KeyCode.Return, 0.1f);
        Assert.Equal("", Application.loadedLevelName);

        GameData.Instance.UnlockAbility(GameData.Ability.e_WallJump, hero.GetComponent<RaycastCharacterController>());
        Press(KeyCode.LeftArrow);
        AssertStandsOn(first, hero.transform);
        Press(KeyCode.RightArrow, 6f);
        AssertStandsOn(second, hero.transform);
    }

    /// <summary>
    /// Stage 1-1 is beaten, so its light must be on and yellow. 1-2 is newly unlocked, so its pad
    /// starts about one unit down and rises while the hero is held. 1-3 stays locked, and its pad
    /// stays at y = -1.
    /// </summary>
    [Fact]
    public void ANewlyUnlockedStageRisesWhileTheMapHoldsTheHeroAndBeatenStagesAreLit()
    {
        StartMap();
        GameData.Instance.BeatCurrentLevel();
        GameData.Instance.UnlockLevel(1, 2);
        MapNode first = BuildNode(1, 1, Vector3.zero);
        MapNode second = BuildNode(1, 2, new Vector3(3f, 0f, 0f));
        MapNode locked = BuildNode(1, 3, new Vector3(6f, 0f, 0f));
        Link(first, MapNode.NodeDirection.e_Right, second, MapNode.NodeDirection.e_Left);
        Light firstLight = SetOnPad(first);
        Light secondLight = SetOnPad(second);
        SetOnPad(locked);
        Transform hero = BuildMapHero().transform;

        EngineHost.Run(2);
        Assert.True(firstLight.enabled);
        Assert.Equal(Color.yellow, firstLight.color);
        Assert.False(secondLight.enabled);
        Assert.True(second.transform.parent.position.y < -0.9f);

        // Right pressed during the rise must be ignored, so after a second the hero is still on
        // 1-1.
        Press(KeyCode.RightArrow, 1f);
        AssertStandsOn(first, hero);

        // Four more seconds let the pad reach y = 0, after which Right walks to 1-2.
        EngineHost.RunSeconds(4f);
        Assert.True(second.transform.parent.position.y > -0.01f);
        Assert.Equal(-1f, locked.transform.parent.position.y);
        Press(KeyCode.RightArrow);
        AssertStandsOn(second, hero);
    }

    /// <summary>
    /// This uses the same portal pair, but world 2 is never unlocked, so Confirm must leave the
    /// hero on portal 1-1.
    /// </summary>
    [Fact]
    public void PortalStaysShutWhileTheWorldOnItsOtherSideIsLocked()
    {
        StartMap();
        Portal here = BuildPortal(1, 1, Vector3.zero);
        Portal there = BuildPortal(2, 1, new Vector3(20f, 0f, 0f));
        here.m_OtherSideOfPortal = there;
        there.m_OtherSideOfPortal = here;
        Transform hero = BuildMapHero().transform;
        EngineHost.Run(2);

        Press(KeyCode.Return, 0.5f);
        AssertStandsOn(here, hero);
    }

    /// <summary>
    /// The popup over node 1-1 opens once the hero has stood there for the one-second delay. It is
    /// still closed at 0.9 s, open by 1.1 s, and fully faded in, with panel alpha 1, a second after
    /// that.
    /// </summary>
    [Fact]
    public void LevelTimedPopupOpensAfterItsDelayClosesWhenTheHeroLeavesAndCountsAgain()
    {
        StartMap();
        GameData.Instance.BeatCurrentLevel();
        GameData.Instance.UnlockLevel(1, 2);
        MapNode first = BuildNode(1, 1, Vector3.zero);
        MapNode second = BuildNode(1, 2, new Vector3(3f, 0f, 0f));
        Link(first, MapNode.NodeDirection.e_Right, second, MapNode.NodeDirection.e_Left);
        BuildMapHero();
        WorldMapPopup popup = BuildTimedPopup(1f);
        EngineHost.RunSeconds(0.9f);
        Assert.False(popup.IsOpen());
        EngineHost.RunSeconds(0.2f);
        Assert.True(popup.IsOpen());
        EngineHost.RunSeconds(1f);
        Assert.Equal(1f, popup.GetComponent<UIPanel>().alpha);

        // Starting to walk must close the popup. It stays closed while the hero is on 1-2, which
        // is not the popup's node.
        EngineHost.SetKey(KeyCode.RightArrow, true);
        EngineHost.Run(3);
        EngineHost.SetKey(KeyCode.RightArrow, false);
        Assert.False(popup.IsOpen());
        EngineHost.RunSeconds(4f);
        Assert.False(popup.IsOpen());

        // The press has no wait, and RunUntilOn stops on the frame the hero reaches 1-1, so the
        // delay is counted from arrival. The popup is still closed then and must be open 1.1 s
        // later.
        Press(KeyCode.LeftArrow, 0f);
        RunUntilOn(first);
        Assert.False(popup.IsOpen());
        EngineHost.RunSeconds(1.1f);
        Assert.True(popup.IsOpen());
    }

    // ---- scene building -------------------------------------------------------------------

    // Empties the scene, starts a fresh profile (stage 1-1 unlocked and current) and builds the
    // map's managers and its ground.
    static WorldMap StartMap()
    {
        EngineHost.Reset();
        // A temp folder named with a new GUID keeps each test's save files apart from other runs,
        // and DeleteData then gives the profile its clean start.
        EngineHost.SetDataFolder(Path.Combine(Path.GetTempPath(), "WorldMapTests-" + Guid.NewGuid()));
        GameData.Instance.DeleteData("WorldMapTests");
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        new GameObject("UIManager").AddComponent<UIManager>().m_CurrentMenu = UIManager.MenuState.e_WorldMap;
        // The ground's top face lies at y = 0 (centre -0.5, height 1), so heroes and nodes placed
        // at y = 0 rest on it. Its 100 by 100 size covers every position used here, the farthest
        // being x = 20.
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        return new GameObject("WorldMap").AddComponent<WorldMap>();
    }

    // A map node: its small trigger, which the hero's hit box reaches, on the Ignore Raycast layer
    // so the hero's feet do not stand on it.
    static MapNode BuildNode(int world, int level, Vector3 position)
    {
        return BuildNode<MapNode>(world, level, position);
    }

    static T BuildNode<T>(int world, int level, Vector3 position) where T : MapNode
    {
        GameObject spot = new GameObject("Node " + world + "-" + level);
        // The object stays inactive while components are added and fields set. As a result, no
        // component's Awake or OnEnable runs until world and level numbers are in place.
        spot.SetActive(false);
        spot.layer = 2;
        spot.transform.position = position;
        BoxCollider trigger = spot.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // The trigger is 0.4 wide and 2 tall, centred on the node. It overlaps the hero's 0.4 by 1
        // hit box, centred 0.5 up, whenever the hero stands on the node.
        trigger.size = new Vector3(0.4f, 2f, 0.4f);
        spot.AddComponent<InteractiveObject>();
        T node = spot.AddComponent<T>();
        node.m_WorldNumber = world;
        node.m_LevelNumber = level;
        spot.SetActive(true);
        return node;
    }

    // Links two nodes both ways, each direct to the other.
    static void Link(MapNode a, MapNode.NodeDirection aToB, MapNode b, MapNode.NodeDirection bToA)
    {
        Route(a, aToB, b, b);
        Route(b, bToA, a, a);
    }

    // From a node, one direction leads to a destination by way of its first stop.
    static void Route(MapNode from, MapNode.NodeDirection direction, MapNode destination, MapNode firstStop)
    {
        // The three lists are parallel: entry i of each describes the same exit. They must
        // therefore always be appended together and in step.
        from.m_ConnectingNodes.Add(destination);
        from.m_ConnectingNodesDirections.Add(direction);
        from.m_NextMapNodeOnPathToDestinationNode.Add(firstStop);
    }

    // The map hero, which WorldMap finds by name and places on the current stage.
    static WorldMapInput BuildMapHero()
    {
        // The hero starts ten units from every node, so a test passes only if the map moves it
        // onto the current stage.
        return BuildHero<WorldMapInput>("MapHeroCharacter", new Vector3(0f, 0f, -10f));
    }

    // A hero: the character controller driven by the given input, with a hit box the pads see.
    internal static T BuildHero<T>(string name, Vector3 position) where T : RaycastCharacterInput
    {
        GameObject hero = new GameObject(name);
        // The hero stays inactive until the controller has its input, movement details and ray
        // colliders, so none of its components start half set up.
        hero.SetActive(false);
        hero.transform.position = position;
        RaycastCharacterController controller = hero.AddComponent<RaycastCharacterController>();
        T input = hero.AddComponent<T>();
        controller.characterInput = input;
        controller.m_Movement = new MovementDetails();
        controller.m_Movement.drag = 20f;
        controller.m_InvincibleMovement = new MovementDetails();
        Stage.OldDetails(controller);
        // Every ray starts 0.5 above the hero's origin. The feet ray reaches 0.5 down, exactly to
        // the ground's top at y = 0 when the hero stands at y = 0. The side rays reach 0.2 out.
        controller.feetColliders = new RaycastCollider[] { Ray(0.5f, RC_Direction.DOWN) };
        controller.headColliders = new RaycastCollider[] { Ray(0.5f, RC_Direction.UP) };
        controller.sides = new RaycastCollider[] { Ray(0.2f, RC_Direction.RIGHT), Ray(0.2f, RC_Direction.LEFT) };

        GameObject hitBox = new GameObject("HitBox");
        // The Player tag and layer 10 mark this box for the node triggers. The kinematic Rigidbody
        // below is needed because Unity reports trigger contacts only when one of the two
        // colliders has a Rigidbody.
        hitBox.tag = "Player";
        hitBox.layer = 10;
        hitBox.transform.parent = hero.transform;
        hitBox.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        BoxCollider box = hitBox.AddComponent<BoxCollider>();
        box.size = new Vector3(0.4f, 1f, 0.4f);
        box.isTrigger = true;
        hitBox.AddComponent<Rigidbody>().isKinematic = true;
        hitBox.AddComponent<HitBox>();
        hero.SetActive(true);
        return input;
    }

    // Puts a node on a stage pad (a mesh that rises and sinks) with the node's light, off.
    static Light SetOnPad(MapNode node)
    {
        GameObject pad = new GameObject("Pad " + node.name);
        // The node becomes a child of the pad, so moving the pad also moves the node and its
        // light. Tests read the pad's height through node.transform.parent.
        pad.AddComponent<MeshRenderer>();
        pad.transform.position = node.transform.position;
        node.transform.parent = pad.transform;
        GameObject lamp = new GameObject("Light");
        lamp.transform.parent = node.transform;
        Light light = lamp.AddComponent<Light>();
        // The light starts off so that a test can see the map switch on the lights of beaten
        // stages.
        light.enabled = false;
        return light;
    }

    // A world island with its unlock animation.
    static MapWorld BuildWorld(int world)
    {
        GameObject island = new GameObject("World " + world);
        island.SetActive(false);
        // The clip is stored under the name WorldUnlock, which is the name the tests read speeds
        // from.
        island.AddComponent<Animation>().AddClip(new AnimationClip(), "WorldUnlock");
        MapWorld mapWorld = island.AddComponent<MapWorld>();
        mapWorld.m_WorldNumber = world;
        island.SetActive(true);
        return mapWorld;
    }

    // A bridge between two worlds, its opening animation on a child.
    static Animation BuildBridge(MapWorld origin, MapWorld destination)
    {
        GameObject bridge = new GameObject("Bridge");
        bridge.SetActive(false);
        GameObject planks = new GameObject("Planks");
        planks.transform.parent = bridge.transform;
        // The Animation sits on a child, so tests must use the component returned here rather than
        // look on the bridge object.
        Animation animation = planks.AddComponent<Animation>();
        animation.AddClip(new AnimationClip(), "OpenBridge");
        WorldBridge worldBridge = bridge.AddComponent<WorldBridge>();
        worldBridge.m_OriginWorld = origin;
        worldBridge.m_DestinationWorld = destination;
        bridge.SetActive(true);
        return animation;
    }

    // A portal node; the hero steps through it with Confirm.
    static Portal BuildPortal(int world, int level, Vector3 position)
    {
        Portal portal = BuildNode<Portal>(world, level, position);
        // With this flag set, the portal tests press Return instead of only walking onto the
        // portal.
        portal.GetComponent<InteractiveObject>().m_RequiresInputFromPlayer = true;
        return portal;
    }

    // The popup of a beaten stage: an NGUI panel under the UI root that pops up over the stage's
    // pad after the delay.
    static WorldMapPopup BuildTimedPopup(float delay)
    {
        GameObject camera = new GameObject("Camera");
        // The MainCamera tag makes Camera.main return this camera.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 5f, -10f);
        camera.AddComponent<Camera>();
        GameObject root = new GameObject("UI Root");
        GameObject panel = new GameObject("StagePopup");
        panel.SetActive(false);
        panel.transform.parent = root.transform;
        panel.AddComponent<UIPanel>();
        WorldMapPopup popup = panel.AddComponent<WorldMapPopup>();
        // GameObject.Find needs node 1-1 to exist already, so callers must build it before calling
        // this.
        popup.m_ObjectWherePopsUp = GameObject.Find("Node 1-1");
        // The timer sits on the same panel as the popup it opens.
        panel.AddComponent<LevelTimedPopup>().m_TimeBeforePopup = delay;
        panel.SetActive(true);
        return popup;
    }

    /// <summary>
    /// Builds one ray collider for BuildHero, with its origin 0.5 above the hero and the given
    /// length and direction.
    /// </summary>
    static RaycastCollider Ray(float distance, RC_Direction direction)
    {
        return new RaycastCollider { offset = new Vector3(0f, 0.5f, 0f), distance = distance, direction = direction };
    }

    // ---- input and checks -------------------------------------------------------------------

    // Holds a key for a few frames, lets go, and gives the hero time to walk.
    static void Press(KeyCode key, float secondsAfter = 4f)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Run(3);
        EngineHost.SetKey(key, false);
        EngineHost.RunSeconds(secondsAfter);
    }

    // Steps until the hero reaches the node (at most ten seconds).
    static void RunUntilOn(MapNode node)
    {
        int world, level;
        // 600 steps of 1/60 s make the ten-second cap. The loop returns as soon as the saved
        // current level names the node, and otherwise just ends without asserting.
        for (int frame = 0; frame < 600; frame++)
        {
            GameData.Instance.GetCurrentLevel(out world, out level);
            if (world == node.m_WorldNumber && level == node.m_LevelNumber)
            {
                return;
            }
            EngineHost.Step(1f / 60f);
        }
    }

    /// <summary>
    /// Checks that the hero is within 0.5 of the node on the ground plane, with height ignored, and
    /// that the saved current level names the node. Both are compared as "world-level" strings, so
    /// a failure shows both values.
    /// </summary>
    static void AssertStandsOn(MapNode node, Transform hero)
    {
        Vector3 offset = hero.position - node.transform.position;
        offset.y = 0f;
        Assert.True(offset.magnitude < 0.5f, "hero at " + hero.position + ", node at " + node.transform.position);
        int world, level;
        GameData.Instance.GetCurrentLevel(out world, out level);
        Assert.Equal(node.m_WorldNumber + "-" + node.m_LevelNumber, world + "-" + level);
    }
}
