/*
 * Tests saving and continuing: the autosave written on entering an area, forced saves, the
 * Continue button and LoadSaveCommand restoring every progress store, conversion of base64 text
 * saves, refusal of a binary save holding a foreign type, door and zone state kept across area
 * changes, and the standalone platform manager with its .backup copies. Town builds the Town and
 * Shed areas the tests move through and registers the Key item, with Player, Door and Zone filling
 * in those scenes. Walk and Click drive the player and the menu one frame at a time. Boot.Start
 * returns the data folder, and when it is called again with that folder it boots from what was
 * saved there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SaveAreasTests
{
    /// <summary>
    /// The Mayor conversation has two sections, start and later, so a saved start section can be
    /// told apart from the default.
    /// </summary>
    static readonly (string, string) Mayor = ("Mayor", "SPEECH\nsection start\n{\nMayor = Welcome.\n}\nsection later\n{\nMayor = Again?\n}\n");

    [Fact]
    public void SaveAndContinue_AreaAutosaveAndForcedSaveAreRestoredByContinue()
    {
        // Every progress store is filled before the area is entered, so the autosave written on
        // entering holds all of them.
        string data = Boot.Start(null, Mayor);
        var town = Town(out var _);
        BoolService.SetBool("b_met_mayor", true);
        DialogueService.LoadConversationStarts(new Dictionary<string, string> { ["Mayor"] = "later" });
        DialogueService.LoadConversationPlays(new Dictionary<string, int> { ["Mayor"] = 3 });
        DeductionWordMenu.Load(new Dictionary<string, DeductionWorkSave> { ["deduction_theft"] = new DeductionWorkSave(1) { Completed = true } });
        PlayerInventory.itemCounts["Key"] = 2;
        SuspectService.suspectCharacters["Mayor"] = new SuspectCharacter("Mae", "") { isMet = true };
        InvestigateMenu.CompletedInspections.Add("Inspect_Shed");
        InterrogateMenu.Load(new Dictionary<string, List<bool>> { ["Mayor"] = new List<bool> { true, false } });
        HintAreaMenu.Load(new Dictionary<string, List<bool>> { ["deduction_theft"] = new List<bool> { true, false } });
        AchievementService.Load(new HashSet<string> { "Achievement.EarlyBird" });

        // Entering Town at (4, 1, 2) writes save slot 0, SavegameData_0.hbf.
        InstanceService.ChangeInstance(town, new Vector3(4, 1, 2));
        Boot.RunUntil(() => PlayerUnit.Instance != null);
        string file = Path.Combine(data, "SavegameData_0.hbf");
        Assert.True(File.Exists(file));

        // Later progress in the area, kept by a forced save.
        UnityEngine.Object.FindAnyObjectByType<DoorObject>().Locked = false;
        BoolService.SetBool("b_shed_open", true);
        // A save puts the player back where they entered the area.
        PlayerUnit.Instance.transform.position = new Vector3(9, 0, 9);
        // The forced save keeps the unlocked door and b_shed_open, yet the restored position is
        // still the entry point (4, 1, 2), not (9, 0, 9).
        Scenes.Add<ForceAutoSaveCommand>(null).Execute();
        Boot.Run(0.1f);

        // Booting again from the same folder with Town rebuilt makes a save loadable, and the
        // Continue button restores it.
        Boot.Start(data, Mayor);
        Town(out var _);
        Assert.True(SaveService.CanLoadSave());
        Boot.Run(1);
        Click(UnityEngine.Object.FindAnyObjectByType<MainMenu>().GetComponentInChildren<MainMenuContinueButton>().gameObject);
        Boot.RunUntil(() => InstanceService.CurrentInstance?.name == "Town" && PlayerUnit.Instance != null);

        Assert.True(BoolService.CheckBool("b_met_mayor") && BoolService.CheckBool("b_shed_open"));
        Assert.Equal(2, PlayerInventory.GetItemCount("Key"));
        Assert.Equal("later", DialogueService.SaveConversationStarts()["Mayor"]);
        Assert.Equal(3, DialogueService.Instance.GetConversationPlays("Mayor"));
        Assert.True(DeductionWordMenu.Save()["deduction_theft"].Completed);
        Assert.True(SuspectService.suspectCharacters["Mayor"].isMet);
        Assert.Contains("Inspect_Shed", InvestigateMenu.Save());
        Assert.Equal(new List<bool> { true, false }, InterrogateMenu.Save()["Mayor"]);
        Assert.Equal(new List<bool> { true, false }, HintAreaMenu.Save()["deduction_theft"]);
        Assert.True(AchievementService.IsUnlocked("Achievement.EarlyBird"));
        Assert.False(UnityEngine.Object.FindAnyObjectByType<DoorObject>().Locked);
        Assert.Equal(new Vector3(4, 1, 2), PlayerUnit.Instance.transform.position);
        Assert.False(InteractObject.DisabledInteraction);
    }

    [Fact]
    public void SaveAndContinue_OldTextSaveIsConvertedLoadSaveCommandLoadsAndAFinishedGameIsKept()
    {
        string data = Boot.Start();
        InstanceService.ChangeInstance(Town(out var _), new Vector3(4, 1, 2));
        Boot.RunUntil(() => PlayerUnit.Instance != null);
        BoolService.SetBool("b_chapter2", true);
        // The Saves/DD1 folder under streaming assets is created before CreateSave stores the save
        // named Chapter2.
        Directory.CreateDirectory(Path.Combine(Application.streamingAssetsPath, "Saves", "DD1"));
        SaveService.CreateSave("Chapter2");

        // A save of the old builds is the same data as base64 text; the next boot rewrites it.
        string file = Path.Combine(data, "SavegameData_0.hbf");
        // The file is replaced with the base64 text of its own bytes. After the next boot it reads
        // back as Town and starts with a zero byte, showing it was rewritten as binary.
        File.WriteAllText(file, Convert.ToBase64String(File.ReadAllBytes(file)));
        Boot.Start(data);
        Town(out var _);
        Assert.Equal("Town", SaveService.Saves[0].CurrentInstance);
        Assert.Equal(0, File.ReadAllBytes(file)[0]);

        var load = Scenes.Add<LoadSaveCommand>(null);
        load.saveName = "Chapter2";
        // LoadSaveCommand loads Chapter2 by name, bringing back its flag and the entry position.
        load.Execute();
        Boot.RunUntil(() => InstanceService.CurrentInstance?.name == "Town" && PlayerUnit.Instance != null);
        Assert.True(BoolService.CheckBool("b_chapter2"));
        Assert.Equal(new Vector3(4, 1, 2), PlayerUnit.Instance.transform.position);

        // After the end the save is kept as it is, forced saves too.
        Boot.Run(0.2f);
        // Once b_end_game_state is set, a forced save leaves the file byte for byte as it was.
        BoolService.SetBool("b_end_game_state", true);
        byte[] finished = File.ReadAllBytes(file);
        Scenes.Add<ForceAutoSaveCommand>(null).Execute();
        Boot.Run(0.2f);
        Assert.Equal(finished, File.ReadAllBytes(file));

        // A save file naming a type that no save is made of is refused before the type is made.
        using (var stream = File.Create(file))
        {
#pragma warning disable SYSLIB0011
            // BinaryFormatter writes a graph whose root is NotASave. The next boot must reject it,
            // so slot 0 stays null and NotASave.Made stays false.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, new NotASave());
#pragma warning restore SYSLIB0011
        }
        Boot.Start(data);
        Assert.False(NotASave.Made);
        Assert.Null(SaveService.Saves[0]);
    }

    /// <summary>
    /// BinaryFormatter calls OnDeserialization after it has built the object, so Made stays false
    /// only if the object was never deserialized.
    /// </summary>
    [Serializable]
    class NotASave : System.Runtime.Serialization.IDeserializationCallback
    {
        public static bool Made;

        public void OnDeserialization(object sender)
        {
            Made = true;
        }
    }

    [Fact]
    public void AreasAndDoors_LockedDoorOpensAfterUnlockLeadsToItsRoomAndTheAreaIsRestoredOnReturn()
    {
        Boot.Start();
        var town = Town(out var shed);
        InstanceService.ChangeInstance(town);
        Boot.RunUntil(() => InstanceService.CurrentInstance == town && PlayerUnit.Instance != null);
        Boot.Run(0.2f);
        var door = Find<DoorObject>("ShedDoor");

        // Locked: walking into the entrance keeps the player in town.
        Walk(3);
        Boot.Run(0.5f);
        Assert.Equal(town, InstanceService.CurrentInstance);
        // Walking back to x = 0 leaves the entrance zone, so the zone can be entered again once
        // the door is open.
        Walk(-3);
        // A cutscene turns the bell zone off, and the door is unlocked.
        Find<OnEnterTrigger>("Bell").On = false;
        var unlock = Scenes.Add<UnlockDoorCommand>(null);
        unlock.door = door;
        unlock.Execute();
        Boot.Run(0.1f);
        Assert.False(door.Locked);

        // With the door unlocked, the same walk leads to the Shed. The player appears at the
        // ShedDoor's position, (2, 1, 1), in the Back room.
        Walk(3);
        Boot.RunUntil(() => InstanceService.CurrentInstance == shed && PlayerUnit.Instance != null);
        Boot.Run(0.2f);
        Assert.Equal(new Vector3(2, 1, 1), PlayerUnit.Instance.transform.position);
        Assert.Equal("Back", CameraFollow.Instance.cameraRooms.CurrentRoom.ID);
        // One more step puts the player at (3, 1, 1), inside the ToHall zone, which switches the
        // camera to Hall.
        Walk(1);
        Assert.Equal("Hall", CameraFollow.Instance.cameraRooms.CurrentRoom.ID);

        // Back to town: its door and zone come back as they were left, not as the scene has them.
        var enter = Scenes.Add<EnterDoorCommand>(null);
        enter.door = Find<DoorObject>("TownDoor");
        enter.Execute();
        Boot.RunUntil(() => GameObject.Find("Town") != null);
        Assert.False(Find<DoorObject>("ShedDoor").Locked);
        Assert.False(Find<OnEnterTrigger>("Bell").On);
        // A unique object under the scene's root is not kept across loads, so it comes back too.
        Boot.Run(0.1f);
        Assert.NotNull(GameObject.Find("Sign"));
    }

    [Fact]
    public void Platforms_OnlyTheStandaloneManagerRunsAndKeepsTheSavesOnDiskWithABackup()
    {
        // After Boot.Start there is one platform manager, the standalone one, and neither console
        // manager exists.
        string data = Boot.Start();
        var platform = PlatformManager.instance;
        Assert.IsType<StandalonePlatformManager>(platform);
        Assert.Same(platform, UnityEngine.Object.FindAnyObjectByType<PlatformManager>());
        Assert.Null(UnityEngine.Object.FindAnyObjectByType<XboxPlatformManager>());
        Assert.Null(UnityEngine.Object.FindAnyObjectByType<PlayStationPlatformManager>());

        // Each save copies the one before it to a .backup file.
        InstanceService.ChangeInstance(Town(out var _));
        Boot.RunUntil(() => PlayerUnit.Instance != null);
        string file = Path.Combine(data, "SavegameData_0.hbf");
        // The autosave written on entering Town becomes the .backup copy when the forced save
        // writes over it.
        byte[] first = File.ReadAllBytes(file);
        Scenes.Add<ForceAutoSaveCommand>(null).Execute();
        Boot.Run(0.1f);
        Assert.Equal(first, File.ReadAllBytes(file + ".backup"));

        // A platform loader loaded again leaves the running manager alone.
        var again = new GameObject("Boot");
        // The Boot object is built inactive so the loader is added before anything starts.
        // Activating it runs the loader, which must destroy itself and leave the running manager
        // in place.
        again.SetActive(false);
        var loader = Scenes.Add<PlatformLoader>(again.transform);
        again.SetActive(true);
        Boot.Run(0.1f);
        Assert.True(loader == null);
        Assert.Same(platform, UnityEngine.Object.FindAnyObjectByType<PlatformManager>());
    }

    static T Find<T>(string name) where T : Component
    {
        // GameObject.Find sees only active objects, and a name it cannot find makes the
        // GetComponent call throw on null.
        return GameObject.Find(name).GetComponent<T>();
    }

    static void Walk(float x)
    {
        // Moves the controller sideways by x, then steps one 1/30 s frame so the triggers react to
        // the new position.
        PlayerUnit.Instance.characterController.Move(new Vector3(x, 0, 0));
        Engine.Frame(1f / 30);
    }

    /// <summary>
    /// A Town area (the player, a locked door to the Shed's Back room walked through by its entrance
    /// zone, a Bell zone) and a Shed area (the player, a camera with Hall and Back rooms, a zone into
    /// the Hall, a door back to Town). Registers the Key item too.
    /// </summary>
    static InstanceArea Town(out InstanceArea shed)
    {
        var key = ScriptableObject.CreateInstance<InventoryItem>();
        key.name = "Key";
        // The Key item is registered where Resources finds it as Items/Key before SetupInventory
        // runs, so a count of 2 for Key can be saved and restored.
        Engine.AddResource("Items/Key", key);
        PlayerInventory.SetupInventory();
        shed = Boot.Area("Shed", root =>
        {
            var camera = Scenes.Add<CameraFollow>(root);
            camera.target = Player(root, Vector3.up).transform;
            camera.cameraRooms.AddRoom("Hall", Vector2.zero, new Vector2(10, 10), 20);
            camera.cameraRooms.AddRoom("Back", new Vector2(20, 0), new Vector2(10, 10), 10);
            Door(root, "TownDoor", "Town", Vector3.zero, false);
            Zone(Scenes.Add<OnEnterChangeRoom>(root, "ToHall"), new Vector3(3, 1, 1)).RoomID = "Hall";
        });
        return Boot.Area("Town", root =>
        {
            Player(root, Vector3.up);
            var door = Door(root, "ShedDoor", "Shed", new Vector3(2, 1, 1), true);
            // room = 1 is the index of Back, the second room the Shed's camera adds, and Back is
            // where the player arrives.
            door.room = 1;
            var entrance = Scenes.Add<OnEnterDoor>(root, "ShedEntrance");
            entrance.door = door;
            Zone(entrance, new Vector3(3, 1, 0));
            Zone(Scenes.Add<OnEnterTrigger>(root, "Bell"), new Vector3(0, 1, 5));
            // The sign's UniqueID is what the return to Town is checked against: Sign must exist
            // again after the reload.
            Scenes.Add<IxviVex.Utility.DontDestroyAndUnique>(root, "Sign").UniqueID = "Sign";
        });
    }


    static PlayerUnit Player(Transform parent, Vector3 at)
    {
        // Places a player on a 40x40 floor whose top is at y = 0, replacing the controller from
        // the prefilled field with one on the player itself.
        var player = Scenes.Add<PlayerUnit>(parent, "Player");
        player.transform.position = at;
        player.tag = "Player";
        UnityEngine.Object.Destroy(player.characterController.gameObject);
        player.characterController = player.gameObject.AddComponent<CharacterController>();
        player.interactionChecker = player.gameObject.AddComponent<InteractionChecker>();
        // The scene's pather and sprite move this player (the filled fields made others).
        player.pather.unit.gameObject.SetActive(false);
        player.pather.unit = player;
        player.spriteAnimator.idleSqueeze = player.idleSqueeze;
        var floor = new GameObject("Floor").AddComponent<BoxCollider>();
        floor.transform.SetParent(parent);
        floor.transform.position = new Vector3(0, -0.5f, 0);
        floor.size = new Vector3(40, 1, 40);
        return player;
    }

    static DoorObject Door(Transform parent, string name, string to, Vector3 position, bool locked)
    {
        // Builds a trigger door to the area that Resources loads as Areas/<to>; position is where
        // the player is placed in that area, as the Shed walk shows.
        var door = Scenes.Add<DoorObject>(parent, name);
        door.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        // A door's interact dot walks to no NPC (the filled field made one).
        door.smallDotButton.npc.gameObject.SetActive(false);
        door.smallDotButton.npc = null;
        door.specialPasswordMenu.gameObject.SetActive(false);
        door.specialPasswordMenu = null;
        door.area = Resources.Load<InstanceArea>("Areas/" + to);
        door.position = position;
        door.Locked = locked;
        return door;
    }

    static T Zone<T>(T zone, Vector3 at) where T : OnEnterTrigger
    {
        // Turns the zone on, places it, and makes its box collider, reused or added, a 1-unit
        // trigger.
        zone.On = true;
        zone.transform.position = at;
        var box = zone.GetComponent<BoxCollider>() ?? zone.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = Vector3.one;
        return zone;
    }

    static void Click(GameObject button)
    {
        // The mouse is moved and one frame runs, then a pointer enter is sent to the button before
        // the left button is pressed, so the click lands on that button.
        Engine.MousePosition(new Vector2(5, 5));
        Engine.Frame(1f / 30);
        Engine.PointerEnter(button);
        Boot.Press("<Mouse>/leftButton");
    }
}
