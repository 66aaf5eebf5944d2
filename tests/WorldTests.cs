/*
 * Drives whole game scenes from xUnit facts, checking player movement, click-to-move pathing,
 * doors between areas, camera behaviour, trigger props and NPCs. Each fact boots the game, builds
 * areas in code through the helpers at the bottom, enters one with Enter, then feeds keyboard and
 * mouse input and runs time forward before asserting on positions, started sound paths and saved
 * state. The helpers build objects the way a prefab would have them: Add removes extra child
 * units, Unit swaps in a character controller on the unit's own object, and Prop parks a prop's
 * moving parts above the walk line. Areas are rebuilt on every Enter, so the state checks compare
 * values read after leaving and coming back.
 */
using System;
using FMODUnity;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class WorldTests
{
    [Fact]
    public void WalkAndInteract_MovesFacesAnimatesShowsTheDotAndGoesThroughTheDoor()
    {
        // Boot.Start comes first in every fact; the areas, services and inputs below are all used
        // after it.
        Boot.Start();
        DoorObject door = null;
        // The street is marked outside; its faster walking speed is what the last assertion relies
        // on.
        var outside = Area("Street", true, root => Player(root, Vector3.zero));
        var inside = Area("Flat", false, root =>
        {
            Player(root, Vector3.zero);
            // The door is a 2 by 2 by 2 trigger centred at x = 4, so its trigger begins at x = 3
            // on the line the player walks from the origin.
            door = Thing<DoorObject>(root, "FrontDoor", At(4, 0), new Vector3(2, 2, 2), true);
            door.area = outside;
        });
        Enter(inside);
        var player = PlayerUnit.Instance;
        // The player's idle footstep clip carries a plain event path, so the Contains checks below
        // can match the path string in RuntimeManager.Started.
        player.idleSqueeze.footstep = Clip("audio_step");
        // Holding d for 0.6 seconds carries the player toward the door, and the speed measured
        // indoors becomes the baseline for the outdoor comparison.
        float inSpeed = Walk("<Keyboard>/d", 0.6f);
        Assert.Equal(MovingUnit.FacingDirection.Right, player.currentDirection);
        Assert.Contains("audio_step", RuntimeManager.Started);
        Boot.Run(0.4f);
        // After 0.4 more seconds the test expects the small dot to be disabled even though its
        // appear sound has already started.
        Assert.False(door.interactDot.smallDot.enabled);
        Assert.Contains("audio_ui_dot_appear", RuntimeManager.Started);

        Boot.Press("<Keyboard>/space");
        // Space interacts with the door the player stands at, and the fact waits until the current
        // instance is the street area the door names.
        Boot.RunUntil(() => InstanceService.CurrentInstance == outside);
        Boot.Run(0.3f);
        float outSpeed = Walk("<Keyboard>/a", 0.6f);
        Assert.Equal(MovingUnit.FacingDirection.Left, PlayerUnit.Instance.currentDirection);
        // Outdoor speed must be more than 1.2 times indoor speed; with an indoor speed of 4 units
        // a second, the outdoor walk must be faster than 4.8.
        Assert.True(outSpeed > inSpeed * 1.2f);
    }

    [Fact]
    public void ClickToMove_WalksThePathAroundAWallAndWalksToAClickedDoorThenGoesThrough()
    {
        Boot.Start();
        var street = Area("Street", true, root => Player(root, Vector3.zero));
        var flat = Area("Flat", false, root =>
        {
            var player = Player(root, Vector3.zero);
            // The mouse mover is given the player's own pather, so a click sets the path the
            // player follows.
            Add<FollowMousePos>(root, "MouseMover").pather = player.pather;
            // The wall is centred at x = 3 and is 5 deep along z, so it stands in the straight
            // line from the origin to x = 6 and the path has to go round it.
            Box(new GameObject("Wall"), root, At(3, 0), new Vector3(1, 2, 5), false);
            var door = Thing<DoorObject>(root, "BackDoor", At(-6, 0), new Vector3(3, 2, 3), true);
            // A second, solid 0.2 by 2 by 1 box is added beside the trigger box that Thing made,
            // so the door has something a click can hit.
            door.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 2, 1);
            door.area = street;
            door.smallDotButton.extraAction = InteractDotButton.ExtraAction.Door;
        });
        Enter(flat);
        var cam = MouseService.Instance.cam;
        // The camera looks straight down from y = 20 and covers 10 units each side of its centre
        // vertically, so both click targets fall inside its view.
        cam.transform.position = new Vector3(0, 20, 0);
        cam.transform.eulerAngles = new Vector3(90, 0, 0);
        cam.orthographicSize = 10;

        // y = -1 is the top face of the floor (centre -1.5, height 1), so the click lands on the
        // floor 6 units to the right of the player.
        Click(cam, new Vector3(6, -1, 0));
        Assert.True(PlayerUnit.Instance.OnPath);
        Boot.RunUntil(() => !PlayerUnit.Instance.OnPath, 10);
        // Arriving within 0.7 units of x = 6 shows that the path went round the wall and reached
        // its end.
        Assert.True((PlayerUnit.Instance.transform.position - At(6, 0)).magnitude < 0.7f);
        Assert.Contains("audio_ui_general_move_click", RuntimeManager.Started);

        // y = 1 is the top of the 2-high door box at x = -6; clicking a door makes the player walk
        // to it and go through into the street.
        Click(cam, new Vector3(-6, 1, 0));
        Boot.RunUntil(() => InstanceService.CurrentInstance == street, 10);
    }

    [Fact]
    public void Camera_FollowsInItsRoomMovesOnCommandShakesOnlyWithTheSettingAndSwitchesEffects()
    {
        Boot.Start();
        CameraFollow follow = null;
        MoveCameraCommand move = null;
        ScreenshakeCommand shake = null;
        CameraVignette vignette = null;
        var park = Area("Park", true, root =>
        {
            var rig = new GameObject("CameraShake").transform;
            rig.SetParent(root);
            follow = Add<CameraFollow>(rig, "Camera");
            follow.screenshakeParent = rig;
            follow.target = Player(root, Vector3.zero).transform;
            // The room rectangle and the orthographic size of 5 set the limits that the follow
            // position is clamped to below.
            follow.cameraRooms.Rooms.Add(new Room("Lawn", new Rect(0, 0, 40, 60), 5));
            move = Add<MoveCameraCommand>(root, "Pan");
            move.ShowBars = true;
            // The pan takes 0.5 seconds to travel and then holds for 0.5 seconds at x = 0, z = 30
            // with a height of 12.
            move.Targets.Add(new MoveCamera { Position = At(0, 30), TravelTime = 0.5f, HoldTime = 0.5f, Height = 12 });
            shake = Add<ScreenshakeCommand>(root, "Shake");
            Add<CameraSepia>(root, "Sepia").volume.sharedProfile = Profile<ColorAdjustments>();
            vignette = Add<CameraVignette>(root, "Vignette");
            vignette.volume.sharedProfile = Profile<Vignette>();
        });
        // The screen width is set before the area is entered, so the camera and vignette work with
        // a width of 2560.
        Screen.width = 2560;
        Enter(park);
        // Reads the camera's local position, which is measured from the shake rig it is parented
        // to.
        Vector3 Cam() => follow.transform.localPosition;
        // Turned off and on again, the camera still has the UI camera stacked over it.
        follow.enabled = false;
        follow.enabled = true;
        Assert.Contains(CanvasFinder.Instance.uiOverlayCamera, follow.cam.GetUniversalAdditionalCameraData().cameraStack);

        Walk("<Keyboard>/d", 0.6f);
        // Inside the room, the camera's x tracks the player's x to two decimal places.
        Assert.Equal(PlayerUnit.Instance.transform.position.x, Cam().x, 2);
        Walk("<Keyboard>/d", 1.6f);
        // After the longer walk the camera stops at its clamp: 5 times 2560 over 1080 is about
        // 11.85, so it rests at about 8.15.
        Assert.Equal(20 - 5 * 2560f / 1080, Cam().x, 2);

        move.Execute();
        // 0.8 seconds covers the 0.5-second travel and part of the hold, so the camera should be
        // at the target with the cutscene bars raised to 100.
        Boot.Run(0.8f);
        Assert.Equal(At(0, 30), Cam());
        Assert.Equal(12, follow.cam.orthographicSize, 1);
        Assert.Equal(100, CutsceneBars.Instance.topBar.sizeDelta.y);
        // Three more seconds end the hold, and the camera returns to the clamped follow position
        // at size 5.
        Boot.Run(3f);
        Assert.Equal(20 - 5 * 2560f / 1080, Cam().x, 1);
        Assert.Equal(5, follow.cam.orthographicSize, 1);

        SettingsService.Instance.SetScreenshake(false);
        shake.Execute();
        Boot.Run(0.1f);
        // With screenshake turned off in the settings, the shake command leaves the rig at the
        // origin.
        Assert.Equal(Vector3.zero, follow.screenshakeParent.position);
        SettingsService.Instance.SetScreenshake(true);
        shake.Execute();
        Boot.Run(0.1f);
        Assert.NotEqual(Vector3.zero, follow.screenshakeParent.position);

        var grade = CameraSepia.Instance.volume.profile.components[0] as ColorAdjustments;
        CameraSepia.Instance.SepiaOn();
        Boot.Run(0.5f);
        // Half a second after SepiaOn, the test expects a saturation of -68.8.
        Assert.Equal(-68.8f, grade.saturation.value, 2);
        CameraSepia.Instance.SepiaOff();
        Boot.Run(1f);
        Assert.Equal(0f, grade.saturation.value, 2);
        // SepiaOff brings saturation back to 0 and also clears the override flag, so the grade no
        // longer affects the image.
        Assert.False(grade.saturation.overrideState);
        // The vignette is scaled by the aspect ratio against 1.77: 2560 / 1080 / 1.77 is about
        // 1.339, which gives an intensity of about 0.183.
        Assert.Equal(0.245f / (2560f / 1080 / 1.77f), ((Vignette)vignette.volume.profile.components[0]).intensity.value, 3);
    }

    [Fact]
    public void WorldObjects_ReactToThePlayerWalkingThroughThemAndKeepTheirStateAcrossAreas()
    {
        Boot.Start();
        OnEnterSpinChair chair = null;
        ScriptedPushUnit bin = null;
        PushableUnit ball = null;
        var hall = Area("Hall", false, root => Player(root, Vector3.zero));
        var flat = Area("Flat", false, root =>
        {
            Player(root, Vector3.zero);
            // The props are 1.5 units apart along x from 2 to 14, so a single five-second walk to
            // the right passes through each of them in turn.
            Prop<OnEnterFridgeDoor>(root, 2);
            Prop<OnEnterLaptopOpen>(root, 3.5f);
            Prop<OnEnterShowerDoor>(root, 5);
            Prop<OnEnterSuitcaseOpen>(root, 6.5f);
            Prop<OnEnterWaterFaucet>(root, 8);
            // The leaf pile fires once only, and that fired state is read back from the savables
            // table after the area is re-entered.
            Prop<OnEnterLeafPile>(root, 9.5f).TriggerOnce = true;
            Prop<OnEnterNewtonsCradle>(root, 11);
            chair = Prop<OnEnterSpinChair>(root, 12.5f);
            chair.angleToAdd = new Vector3(0, 90, 0);
            Prop<OnEnterBusDoor>(root, 14);
            bin = Add<ScriptedPushUnit>(root, "Bin");
            bin.transform.position = At(16, -3);
            bin.endPosition = new Vector3(16, -0.5f, -3.5f);
            bin.endRotation = new Vector3(90, 0, 0);
            Prop<OnEnterPushable>(root, 15.5f).pushableUnit = bin;
            // The water zone is 5 wide around x = 20, covering x from 17.5 to 22.5, so the ball at
            // x = 21.6 and the swing at z = 3 are both inside it.
            Prop<OnEnterWater>(root, 20, 5);
            ball = Thing<PushableUnit>(root, "Ball", At(21.6f, 0), Vector3.one, false);
            ball.gameObject.AddComponent<Rigidbody>();
            var swing = Thing<SwingableUnit>(root, "Swing", At(21, 3), Vector3.one, false);
            swing.gameObject.AddComponent<Rigidbody>();
            swing.swingSound = Clip("audio_swing");
        });
        Enter(flat);

        Walk("<Keyboard>/d", 5f);
        var sounds = RuntimeManager.Started;
        // Each name gets the "audio_" prefix before it is looked up among the started event paths.
        foreach (var sound in ("door_fridge_open door_fridge_close dd2_laptop_open dd2_laptop_close dd2_showerdoor_open dd2_suitcase_open dd2_suitcase_close " +
            "dd2_faucet_on dd2_faucet_off leaves_kick dd2_newtons_cradle chair_spin door_bus_open door_bus_close bin_fall paperball_kick").Split(' '))
            Assert.Contains("audio_" + sound, sounds);
        Assert.Equal(90, chair.chair.localEulerAngles.y, 1);
        Assert.Equal(bin.endPosition, bin.transform.localPosition);
        Assert.True(PlayerUnit.Instance.InWater);
        Assert.True(ball.GetComponent<Rigidbody>().linearVelocity.x > 0);
        // Walking up along z takes the player from the walk line to the swing at z = 3, which
        // starts its swing sound.
        Walk("<Keyboard>/w", 1f);
        Assert.Contains("audio_swing", sounds);

        Enter(hall);
        Enter(flat);
        // The table key is the prop's object name, which Prop takes from the type name.
        Assert.True(((OnEnterTrigger)OnEnterTrigger.savables["OnEnterLeafPile"]).HasTriggered());
        // After re-entry the bin is looked up again by name, and it must still be at its end
        // position.
        Assert.Equal(bin.endPosition, ((ScriptedPushUnit)PushableUnit.pushableObjs["Bin"]).transform.localPosition);
    }

    [Fact]
    public void NPCs_WalkTheirPathPauseForThePlayerFollowHimChangeConversationWithTheStoryAndKeepTheirState()
    {
        Boot.Start();
        var key = ScriptableObject.CreateInstance<InventoryItem>();
        key.name = "item_key";
        // The item is registered under its resource path before the inventory is set up.
        Engine.AddResource("Items/QuestItems/item_key", key);
        PlayerInventory.SetupInventory();
        MoveUnitCommand walk = null;
        var hall = Area("Hall", false, root => Player(root, Vector3.zero));
        var flat = Area("Flat", false, root =>
        {
            Player(root, Vector3.zero);
            // A unit with no conversation changer, loaded before the baker.
            var clerk = Unit<NPCUnit>(root, "NPC_Clerk", At(-4, 6));
            Drop(clerk.conversationChanger);
            clerk.conversationChanger = null;
            var baker = Unit<NPCUnit>(root, "NPC_Baker", At(0, 6));
            var lines = baker.conversationChanger;
            lines.interact = baker.interact;
            var hasKey = ScriptableObject.CreateInstance<CheckForItemsInInventory>();
            hasKey.items.Add(new HasItemCheck { item = key });
            // The key check is listed before the unconditional entry; the test expects baker_intro
            // with no key and baker_late once the key is held.
            lines.conversations.Add(new NextConversationCheck { check = hasKey, conversation = new TextAsset("") { name = "baker_late" } });
            lines.conversations.Add(new NextConversationCheck { conversation = new TextAsset("") { name = "baker_intro" } });
            walk = Add<MoveUnitCommand>(root, "BakerWalk");
            walk.unit = baker;
            walk.IsWalking = true;
            walk.Positions.Add(new MovePosition(At(0, 6)));
            walk.Positions.Add(new MovePosition(At(10, 6)));
            // The pause zone is centred at x = 3 and is 4 wide, spanning x from 1 to 5 on the
            // player's walk line.
            Prop<OnEnterPauseNPCPath>(root, 3, 4).unit = baker;
            Unit<CrocUnit>(root, "Croc", At(0, -3));
        });
        Enter(flat);
        var npc = NPCUnit.savableNPCs["NPC_Baker"];
        Assert.Equal("baker_intro", npc.interact.conversationAsset.name);

        walk.Execute();
        Walk("<Keyboard>/d", 0.6f);
        Vector3 paused = npc.transform.position;
        // Standing in the zone pauses the baker partway along the path, and the next check shows
        // it stays in place for a second.
        Assert.True(paused.x > 0 && npc.OnPathPaused);
        Boot.Run(1f);
        Assert.Equal(paused, npc.transform.position);
        // Walking further right leaves the zone, so the baker resumes and ends more than 2 units
        // past where it stopped.
        Walk("<Keyboard>/d", 1.6f);
        Boot.Run(3f);
        Assert.True(npc.transform.position.x > paused.x + 2);
        var player = PlayerUnit.Instance.transform.position;
        // The croc is expected to follow the player and stay between 1.5 and 4.5 units from them.
        Assert.InRange((CrocUnit.Instance.transform.position - player).magnitude, 1.5f, 4.5f);

        PlayerInventory.AddItem(key, 1, true, false, true);
        float left = npc.transform.position.x;
        Enter(hall);
        Enter(flat);
        npc = NPCUnit.savableNPCs["NPC_Baker"];
        // The baker's x is saved and restored across leaving and re-entering the area, to one
        // decimal place.
        Assert.Equal(left, npc.transform.position.x, 1);
        Assert.Equal("baker_late", npc.interact.conversationAsset.name);

        // A walk replaced by a path that is not walked goes at the unit's own speed.
        Vector3 from = npc.transform.position;
        npc.StartPath(new[] { from + At(-10, 0) }, MovingUnit.FacingDirection.Left, false, true, false, false);
        Boot.Run(0.2f);
        npc.StartPath(new[] { from + At(10, 0) }, MovingUnit.FacingDirection.Right, false, false, false, false);
        Boot.Run(1f);
        Assert.True(npc.transform.position.x > from.x + 2);
    }

    // A unit with its controller on its own object, as its prefab has it.
    static T Unit<T>(Transform root, string name, Vector3 at) where T : MovingUnit
    {
        var unit = Add<T>(root, name);
        unit.transform.position = at;
        Drop(unit.characterController);
        unit.characterController = unit.gameObject.AddComponent<CharacterController>();
        // A pather found on the unit or its children, inactive ones included, is pointed at this
        // unit.
        if (unit.GetComponentInChildren<CustomPather>(true) is CustomPather pather) pather.unit = unit;
        return unit;
    }

    // A prop's zone on the walk line; the parts it moves stand above it, out of the player's way.
    static T Prop<T>(Transform root, float x, float width = 1) where T : OnEnterTrigger
    {
        // The prop's own box is a trigger standing 2 high on y = 0, so the player walks into it.
        var prop = Thing<T>(root, typeof(T).Name, At(x, 0), new Vector3(width, 2, 2), true);
        prop.On = true;
        foreach (var part in prop.GetComponentsInChildren<Collider>(true))
            if (part.gameObject != prop.gameObject) part.transform.localPosition = new Vector3(0, 5, 0);
        return prop;
    }

    static VolumeProfile Profile<T>() where T : VolumeComponent, new()
    {
        var profile = ScriptableObject.CreateInstance<VolumeProfile>();
        // The profile holds only this one override, which is why the fact reads components[0].
        profile.Add<T>();
        return profile;
    }

    /// <summary>
    /// Places a point on the ground plane at height 0.
    /// </summary>
    static Vector3 At(float x, float z) => new Vector3(x, 0, z);

    static AudioClipSO Clip(string path)
    {
        var clip = ScriptableObject.CreateInstance<AudioClipSO>();
        clip.eventPath = path;
        return clip;
    }

    static void Click(Camera cam, Vector3 at)
    {
        // The world point is projected to screen pixels, and the mouse is moved there before the
        // button is pressed.
        Vector3 screen = cam.WorldToScreenPoint(at);
        Engine.MousePosition(new Vector2(screen.x, screen.y));
        Boot.Run(0.1f);
        Engine.Press("<Mouse>/leftButton");
        // The button is held for 0.15 seconds between press and release, with 0.1-second runs
        // around it.
        Boot.Run(0.15f);
        Engine.Release("<Mouse>/leftButton");
        Boot.Run(0.1f);
    }

    // Holds a key for some seconds and gives the player's speed over the last half of it.
    static float Walk(string key, float seconds)
    {
        Engine.Press(key);
        Boot.Run(seconds / 2);
        Vector3 from = PlayerUnit.Instance.transform.position;
        Boot.Run(seconds / 2);
        Engine.Release(key);
        // Only the second half counts, to leave out the start-up: over 0.6 seconds the distance
        // covered in the last 0.3 is divided by 0.3, so 1.2 units gives 4.
        float speed = (PlayerUnit.Instance.transform.position - from).magnitude / (seconds / 2);
        Boot.Run(0.1f);
        return speed;
    }

    // An area asset and its scene: a floor on layer 6, the Gameplay map and an opening cutscene.
    static InstanceArea Area(string name, bool outside, Action<Transform> build)
    {
        var area = Boot.Area(name, root =>
        {
            Scenes.Add<SetInputOnStart>(root).dropdown = SetInputOnStart.InputType.Gameplay;
            // The floor's top face is at y = -1, and its layer 6 is the surface that mouse clicks
            // are aimed at.
            Box(new GameObject("WoodFloor"), root, new Vector3(0, -1.5f, 0), new Vector3(60, 1, 60), false).gameObject.layer = 6;
            build(root);
            // The area's opening cutscene: it holds input and interactions until it ends.
            Scenes.Add<SequenceTrigger>(root, "Intro").DisableInputOnStart = true;
        });
        // The Outside flag is set on the area asset after the scene has been built.
        area.Outside = outside;
        return area;
    }

    static void Enter(InstanceArea area)
    {
        InstanceService.ChangeInstance(area);
        // Both conditions are needed: the instance can switch before the new area's player exists.
        Boot.RunUntil(() => InstanceService.CurrentInstance == area && PlayerUnit.Instance != null);
        Boot.Run(0.3f);
        // After a further 0.3 seconds the Gameplay action map must be active, as SetInputOnStart
        // asks.
        Assert.Equal("Gameplay", IxviVex.InputSystem.InputService.Instance.PlayerInput.currentActionMap.name);
    }

    // The player as its prefab has it: controller and interaction checker on the player object.
    static PlayerUnit Player(Transform root, Vector3 at)
    {
        var p = Unit<PlayerUnit>(root, "Player", at);
        p.tag = "Player";
        // The player is put on layer 7, apart from the floor's layer 6.
        p.gameObject.layer = 7;
        Drop(p.interactionChecker);
        // Replaces the interaction checker on a child object with one on the player object itself.
        p.interactionChecker = p.gameObject.AddComponent<InteractionChecker>();
        return p;
    }

    static T Thing<T>(Transform root, string name, Vector3 at, Vector3 size, bool trigger) where T : Component
    {
        var t = Add<T>(root, name);
        Box(t.gameObject, root, at, size, trigger);
        return t;
    }

    static BoxCollider Box(GameObject go, Transform root, Vector3 at, Vector3 size, bool trigger)
    {
        go.transform.SetParent(root);
        go.transform.position = at;
        // An existing box collider is reused, so the size and trigger flag are applied to it and
        // not to a second collider.
        var box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    // Scenes.Add fills unit fields of its parts with new units; a prefab leaves them to the scene.
    static T Add<T>(Transform root, string name) where T : Component
    {
        var t = Scenes.Add<T>(root, name);
        // The created component itself is kept when it is a unit, and every other unit in its
        // children is removed.
        foreach (var unit in t.GetComponentsInChildren<MovingUnit>(true)) if (unit != (Component)t) Drop(unit);
        return t;
    }

    static void Drop(Component c)
    {
        // Destroy only takes effect at the end of the frame, so the object is deactivated first to
        // take it out of play at once.
        c.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(c.gameObject);
    }
}
