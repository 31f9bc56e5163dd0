/*
 * Checks switches, the event bus and the event camera by building level pieces by hand and
 * stepping the engine. Each test resets the engine, calls BuildManagers for the managers and
 * ground, and then adds a hero, camera rig, Switch or TriggerSwitch and EventCamera as needed. As
 * time runs, it asserts on camera position, time scale, hero movement and the switch events sent.
 * Builders make objects inactive, wire them, then activate them, so start-up code sees the wiring;
 * AsInspector first fills empty serialized fields as the inspector would. The builders and
 * RunUntil are shared with the other test classes.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EventBusTests
{
    [Fact]
    public void HeroWalkingIntoATriggerSwitchMakesTheEventCameraShowItsTargetAndComeBack()
    {
        EngineHost.Reset();
        BuildManagers();
        RaycastCharacterController hero = BuildHero();
        CameraFollow4 camera = BuildCamera(hero);
        Switch lever = BuildTriggerSwitch(new Vector3(3f, 0f, 0f), hero.GetComponentInChildren<HitBox>().gameObject);
        BuildEventCamera(lever, new Vector3(10f, 5f, 0f), true);

        EngineHost.SetKey(KeyCode.RightArrow, true);
        // The hero walks right into the TriggerSwitch at x 3. The pausing event camera then sets
        // timeScale to 0, which RunUntil waits up to 3 s for, and the hero's x at that moment is
        // kept.
        RunUntil(() => Time.timeScale == 0f, 3f);
        float heroX = hero.transform.position.x;

        // The transition and target times are 1 s each, so after 1.5 s the camera has reached the
        // target and sits on it, while the paused hero has not moved.
        EngineHost.RunSeconds(1.5f);
        PluginJobTests.AssertNear(new Vector3(10f, 5f, 0f), camera.transform.position);
        Assert.Equal(heroX, hero.transform.position.x);

        // A further 1.6 s, 3.1 s in all, covers the 1 s hold and the way back. The camera is then
        // at its starting position and time runs at scale 1 again.
        EngineHost.RunSeconds(1.6f);
        PluginJobTests.AssertNear(Vector3.zero, camera.transform.position);
        Assert.Equal(1f, Time.timeScale);
        EngineHost.RunSeconds(0.5f);
        // The hero still holds right, so half a second of unpaused time moves it on by more than
        // 0.5.
        Assert.True(hero.transform.position.x > heroX + 0.5f);
    }

    [Fact]
    public void SwitchSendsOneEventPerRealChangeAndTurnsOffWhenThePlayerRespawns()
    {
        EngineHost.Reset();
        BuildManagers();
        GameObject hitBox = BuildBody("HitBox", new Vector3(-3f, 0f, 0f));
        GameObject crate = BuildBody("Crate", new Vector3(-3f, 3f, 0f));
        Switch lever = BuildTriggerSwitch(Vector3.zero, hitBox);
        List<bool> sent = new List<bool>();
        // Each SwitchEventData's on flag is recorded in arrival order; the events from the first
        // two frames are cleared so only later changes count.
        EventManager.Instance.RegisterListener(GameEventType.e_SwitchInteraction, data => sent.Add(((SwitchEventData)data).m_SwitchedOn));
        EngineHost.Run(2);
        sent.Clear();

        // Only the object the TriggerSwitch waits for switches it.
        crate.transform.position = Vector3.zero;
        EngineHost.Run(3);
        Assert.Empty(sent);

        hitBox.transform.position = Vector3.zero;
        EngineHost.Run(3);
        // Calling SwitchOn on a switch that is already on adds no second true: only real changes
        // send an event.
        lever.SwitchOn();
        Assert.Equal(new[] { true }, sent);

        // Moving the hit box out of the box turns the switch off and sends false.
        hitBox.transform.position = new Vector3(-3f, 0f, 0f);
        EngineHost.Run(3);
        Assert.Equal(new[] { true, false }, sent);

        hitBox.transform.position = Vector3.zero;
        EngineHost.Run(3);
        // The hit box has re-entered (true). The respawn event, sent straight through the
        // EventManager with no frame run before the check, turns the switch off (false) because
        // m_UntoggleOnPlayerRespawn is set.
        GameEvent respawn = new GameEvent();
        respawn.m_Type = GameEventType.e_PlayerRespawn;
        EventManager.Instance.SendEvent(respawn);
        Assert.Equal(new[] { true, false, true, false }, sent);
    }

    [Fact]
    public void EventCameraThatDoesNotPauseActsOnlyOnItsOwnSwitchTurningOnAndHoldsTheFollowAndRunningWhilePanning()
    {
        EngineHost.Reset();
        BuildManagers();
        RaycastCharacterController hero = BuildHero();
        CameraFollow4 camera = BuildCamera(hero);
        Switch lever = new GameObject("Lever").AddComponent<Switch>();
        Switch otherLever = new GameObject("OtherLever").AddComponent<Switch>();
        BuildEventCamera(lever, new Vector3(10f, 5f, 0f), false);
        SimpleCharacterInput input = (SimpleCharacterInput)hero.characterInput;
        EngineHost.Run(2);

        // The event camera is not wired to this switch, so nothing changes: the follow stays
        // enabled and the camera stays at the origin.
        otherLever.SwitchOn();
        EngineHost.RunSeconds(0.5f);
        Assert.True(camera.enabled);
        PluginJobTests.AssertNear(Vector3.zero, camera.transform.position);

        lever.SwitchOn();
        EngineHost.RunSeconds(1.5f);
        // While a non-pausing pan is under way, the follow is disabled and the hero may not run,
        // yet timeScale stays 1.
        PluginJobTests.AssertNear(new Vector3(10f, 5f, 0f), camera.transform.position);
        Assert.False(camera.enabled);
        Assert.False(input.isAllowtoRun);
        Assert.Equal(1f, Time.timeScale);

        EngineHost.RunSeconds(1.6f);
        // After the 1 s hold and the way back, both the follow and running are given back.
        PluginJobTests.AssertNear(Vector3.zero, camera.transform.position);
        Assert.True(camera.enabled);
        Assert.True(input.isAllowtoRun);

        // Turning the switch off starts no pan, because the event camera acts only on turning on.
        lever.SwitchOff();
        EngineHost.RunSeconds(0.5f);
        Assert.True(camera.enabled);
        PluginJobTests.AssertNear(Vector3.zero, camera.transform.position);
    }

    [Fact]
    public void PausingEventCameraStepsTheTweenPlatformsItListsAndNoOthers()
    {
        EngineHost.Reset();
        BuildManagers();
        BuildCamera(BuildHero());
        // Both platforms tween 4 units right; only the first is put in the event camera's
        // m_PlatformsToUpdate below.
        Platform listed = PluginJobTests.BuildTweenPlatform("Listed", new Vector3(0f, -5f, 0f), new[] { new Vector3(4f, -5f, 0f) }, iTween.LoopType.none);
        Platform unlisted = PluginJobTests.BuildTweenPlatform("Unlisted", new Vector3(0f, -8f, 0f), new[] { new Vector3(4f, -8f, 0f) }, iTween.LoopType.none);
        Switch lever = new GameObject("Lever").AddComponent<Switch>();
        EventCamera eventCamera = BuildEventCamera(lever, new Vector3(10f, 5f, 0f), true);
        eventCamera.m_PlatformsToUpdate = new[] { listed };
        EngineHost.RunSeconds(0.5f);

        lever.SwitchOn();
        float unlistedX = unlisted.transform.position.x;
        EngineHost.RunSeconds(1f);
        Assert.Equal(0f, Time.timeScale);
        // timeScale is 0, yet after 1 s the listed platform has reached x 3 to one decimal place,
        // stepped by the event camera, while the unlisted one has stayed where it was when the
        // switch went on.
        Assert.Equal(3f, listed.transform.position.x, 1);
        Assert.Equal(unlistedX, unlisted.transform.position.x);
    }

    // The managers a level scene holds, and the ground.
    internal static void BuildManagers()
    {
        new GameObject("EventManager").AddComponent<EventManager>();
        new GameObject("ColliderObjectsManager").AddComponent<ColliderObjectsManager>();
        new GameObject("UIManager").AddComponent<UIManager>();
        GameObject ground = new GameObject("Ground");
        ground.transform.position = new Vector3(0f, -1.5f, 0f);
        // Centred at y -1.5 and 1 unit tall, the ground's top is at y -1; it spans x -20 to 20.
        ground.AddComponent<BoxCollider>().size = new Vector3(40f, 1f, 1f);
    }

    // The old-style hero standing on the ground at the origin, with its hit box as a child.
    internal static RaycastCharacterController BuildHero()
    {
        GameObject hero = new GameObject("Hero");
        // The hero is built inactive, so the controller starts up only after its input, probes and
        // hit box are set.
        hero.SetActive(false);
        hero.AddComponent<SimpleHealth>();
        RaycastCharacterController controller = hero.AddComponent<RaycastCharacterController>();
        AsInspector(controller);
        controller.characterInput = hero.AddComponent<SimpleCharacterInput>();
        // Each probe reaches 0.6 from its offset. The feet, at y -0.5, reach y -1.1 relative to
        // the hero, just past the ground's top at -1 for a hero at the origin.
        controller.feetColliders = new[] { Probe(-0.2f, -0.5f, RC_Direction.DOWN), Probe(0.2f, -0.5f, RC_Direction.DOWN) };
        controller.headColliders = new[] { Probe(0f, 0.5f, RC_Direction.UP) };
        controller.sides = new[] { Probe(0.3f, 0f, RC_Direction.RIGHT), Probe(-0.3f, 0f, RC_Direction.LEFT) };
        GameObject hitBox = BuildBody("HitBox", Vector3.zero);
        // The hit box is a child so it moves with the hero; the first test's TriggerSwitch waits
        // for this object.
        hitBox.transform.parent = hero.transform;
        hitBox.AddComponent<HitBox>();
        hero.SetActive(true);
        return controller;
    }

    // The camera rig following the hero, its camera a child named "Camera".
    internal static CameraFollow4 BuildCamera(RaycastCharacterController hero)
    {
        GameObject rig = new GameObject("CameraRig");
        rig.SetActive(false);
        GameObject child = new GameObject("Camera");
        child.AddComponent<Camera>();
        child.transform.parent = rig.transform;
        CameraFollow4 follow = rig.AddComponent<CameraFollow4>();
        // AsInspector runs before m_Properties.Offset is written, so a nested properties object
        // that was left empty has been created by then.
        AsInspector(follow);
        follow.m_Properties.Offset = new Vector3(0f, 0f, -10f);
        follow.player = hero;
        rig.SetActive(true);
        return follow;
    }

    /// <summary>
    /// Builds an event camera watching lever that pans to target in 1 s and holds there 1 s. It
    /// steps no platforms until a test sets m_PlatformsToUpdate.
    /// </summary>
    internal static EventCamera BuildEventCamera(Switch lever, Vector3 target, bool pausesGame)
    {
        GameObject targetObject = new GameObject("CameraTarget");
        targetObject.transform.position = target;
        EventCamera eventCamera = new GameObject("EventCamera").AddComponent<EventCamera>();
        eventCamera.m_Switch = lever;
        eventCamera.m_TargetTransform = targetObject.transform;
        eventCamera.m_PausesGame = pausesGame;
        eventCamera.m_TransitionTime = 1f;
        eventCamera.m_TargetTime = 1f;
        eventCamera.m_PlatformsToUpdate = new Platform[0];
        return eventCamera;
    }

    static Switch BuildTriggerSwitch(Vector3 position, GameObject triggeringObject)
    {
        GameObject lever = new GameObject("TriggerSwitch");
        // The switch is inactive until its TriggerSwitch knows its triggering object and untoggles
        // on respawn, and its trigger sits on the HeroTrigger layer.
        lever.SetActive(false);
        lever.layer = LayerMask.NameToLayer("HeroTrigger");
        lever.transform.position = position;
        lever.AddComponent<BoxCollider>().isTrigger = true;
        Switch result = lever.AddComponent<Switch>();
        TriggerSwitch trigger = lever.AddComponent<TriggerSwitch>();
        trigger.m_TriggeringObject = triggeringObject;
        trigger.m_UntoggleOnPlayerRespawn = true;
        lever.SetActive(true);
        return result;
    }

    // A small trigger box on the hit box layer, with the kinematic body triggers need.
    static GameObject BuildBody(string name, Vector3 position)
    {
        GameObject body = new GameObject(name);
        body.layer = LayerMask.NameToLayer("HitBox");
        body.transform.position = position;
        body.AddComponent<BoxCollider>().isTrigger = true;
        body.AddComponent<Rigidbody>().isKinematic = true;
        return body;
    }

    /// <summary>
    /// The probe casts 0.6 units from its offset in the given direction.
    /// </summary>
    static RaycastCollider Probe(float x, float y, RC_Direction direction)
    {
        RaycastCollider probe = new RaycastCollider();
        probe.offset = new Vector3(x, y, 0f);
        probe.distance = 0.6f;
        probe.direction = direction;
        return probe;
    }

    /// <summary>
    /// Steps 60 Hz frames until done holds or maxSeconds of frames have run, then asserts done. A
    /// limit of 3 s allows about 180 frames, and a condition that already holds runs none.
    /// </summary>
    internal static void RunUntil(Func<bool> done, float maxSeconds)
    {
        for (float t = 0f; t < maxSeconds && !done(); t += 1f / 60f)
        {
            EngineHost.Step(1f / 60f);
        }
        Assert.True(done());
    }

    // Fills the serialized members left empty as the inspector does: nested serializable classes
    // get an instance, arrays and lists start empty.
    static void AsInspector(object target)
    {
        // GetFields returns the instance fields of the runtime type, public and non-public, but
        // not the private fields declared on base classes.
        foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            Type type = field.FieldType;
            bool serialized = field.IsPublic || field.GetCustomAttribute<SerializeField>() != null;
            // It skips fields that are neither public nor marked SerializeField, fields that
            // already hold a value, Unity object references and delegates; those stay as they are.
            if (!serialized || field.GetValue(target) != null || typeof(UnityEngine.Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type))
            {
                continue;
            }
            if (type.IsArray)
            {
                // Arrays get a zero-length array of their element type, and List<T> fields get an
                // empty list.
                field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                field.SetValue(target, Activator.CreateInstance(type));
            }
            else if (type.IsClass && type != typeof(string) && type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                // Nested serializable classes are created and filled recursively before they are
                // stored. Strings are left out, so an empty string field stays null; a type
                // without a public parameterless constructor makes CreateInstance throw.
                object value = Activator.CreateInstance(type);
                AsInspector(value);
                field.SetValue(target, value);
            }
        }
    }
}
