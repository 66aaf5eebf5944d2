// Jobs 17 Investigation, 19 Interrogation, 20 Password lock, 21 Hints, 24 Tutorials.
using System;
using System.Collections.Generic;
using System.Linq;
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PuzzleTests
{
    [Fact]
    public void Investigation_SpyglassFindsTheCluesRecordsTheInspectionAndPlaysItsConversation()
    {
        // One conversation named T7_after_inspect is registered; the name matches the spyglass's
        // afterConversation asset, so its play count can be checked after the menu closes.
        Boot.Start(null, ("T7_after_inspect", Speech));
        Area(root =>
        {
            var obj = Interactable(root);
            // The inspection comes from InspectionPrefab; its root's name, InspectionObject_T7, is
            // the entry the completed-inspections set is later asserted to hold.
            obj.inspectPrefab = InspectionPrefab();
            obj.inspectStateCheck = ScriptableObject.CreateInstance<StateCheck>();
        });
        BoolService.SetBool("b_tutorial_inspect", true);

        // The player stands inside the object's 4-unit trigger, so the interact key opens the
        // investigate menu.
        Boot.Press("<Keyboard>/e");
        Boot.Run(1f);
        var menu = MenuService.Instance.investigateMenu;
        Assert.True(menu.baseObject.activeSelf);
        var glass = SpyglassPosition.Instance;
        foreach (var spot in glass.clueSpots)
        {
            // Each click is aimed at the spot's position shifted by (67, -67). One second of
            // frames passes before the click and three after it.
            Engine.MousePosition((Vector2)spot.transform.position + new Vector2(67, -67));
            Boot.Run(1f);
            Boot.Press("<Mouse>/leftButton");
            Boot.Run(3f);
        }
        // Spot i carries the single word key Clue.Word{i}, so once all three spots are clicked,
        // clue box i holds that key in spot order.
        for (int i = 0; i < 3; i++) Assert.Equal("Clue.Word" + i, menu.clueBoxes[i].textLabel.Key);
        Assert.Contains("InspectionObject_T7", InvestigateMenu.CompletedInspections);

        // Backing out closes the menu and plays the spyglass's after-conversation exactly once.
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(2f);
        Assert.False(menu.baseObject.activeSelf);
        Assert.Equal(1, DialogueService.Instance.GetConversationPlays("T7_after_inspect"));
    }

    [Fact]
    public void Interrogation_OffersTopicsWhoseChecksPassPlaysTheChosenOneAndSavesIt()
    {
        // Six conversations, T7_topic0 to T7_topic5, are registered so each topic's plays can be
        // counted.
        Boot.Start(null, Enumerable.Range(0, 6).Select(i => ("T7_topic" + i, Speech)).ToArray());
        var so = ScriptableObject.CreateInstance<InterrogateSO>();
        so.name = "Interrogate_T7";
        so.conversations = Enumerable.Range(0, 6).Select(i => new TextAsset("") { name = "T7_topic" + i }).ToList();
        // Six null sprites keep the sprite list the same length as the conversations and checks.
        so.sprites = new List<Sprite>(new Sprite[6]);
        // Check(i > 0) makes topic 0 the only failing topic, because it asks for an item the
        // player never has.
        so.canAskChecks = Enumerable.Range(0, 6).Select(i => Check(i > 0)).ToList();
        Area(root => Interactable(root).interrogationSO = so);
        BoolService.SetBool("b_can_interrogate", true);

        Boot.Press("<Keyboard>/q");
        Boot.Run(0.5f);
        var menu = MenuService.Instance.interrogateMenu;
        Assert.True(menu.baseObject.activeSelf && MenuService.Instance.IsInMenu());
        // A topic whose check fails hides its picture and shows a question mark; a passing topic
        // shows its picture.
        Assert.False(menu.buttons[0].assetImage.enabled);
        Assert.True(menu.buttons[0].questionMark.enabled);
        Assert.True(menu.buttons[1].assetImage.enabled);

        // The unavailable topic plays nothing.
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.True(menu.baseObject.activeSelf);
        Assert.Equal(0, DialogueService.Instance.GetConversationPlays("T7_topic0"));

        // d moves the cursor from topic 0 to topic 1, and space asks that topic: the menu hides
        // while its conversation plays.
        Boot.Press("<Keyboard>/d");
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.False(menu.baseObject.activeSelf);
        Assert.Equal(1, DialogueService.Instance.GetConversationPlays("T7_topic1"));
        // The saved list is keyed by the SO's name and has one flag per topic; only index 1 is
        // set.
        Assert.Equal(new[] { false, true, false, false, false, false }, InterrogateMenu.Save()["Interrogate_T7"]);

        // When the topic's conversation ends the menu comes back with the topic ticked.
        DialogueService.Instance.EndConversationEarly();
        Boot.Run(1f);
        Assert.True(menu.baseObject.activeSelf);
        Assert.True(menu.buttons[1].tickImage.enabled && !menu.buttons[2].tickImage.enabled);
    }

    [Fact]
    public void PasswordLock_ArrowsSetDigitsWrongShowsStrokesRightOpensAndPlaysItsConversation()
    {
        Boot.Start(null, ("T7_unlocked", Speech));
        SettingsService.Instance.SetStoryMode(true);
        PasswordMenu lockMenu = null;
        // The interactable's password menu is the hut lock built under the same root; the chained
        // assignment also keeps it for the assertions.
        Area(root => Interactable(root).specialPasswordMenu = lockMenu = HutLock(root));
        var digits = lockMenu.buttons.ConvertAll(x => (PasswordButton)x);

        Boot.Press("<Keyboard>/e");
        Boot.Run(0.5f);
        Assert.True(PasswordMenu.On && MenuService.Instance.IsInMenu());

        // English order 2-3-1: the first digit right, the others wrong.
        Boot.Press("<Keyboard>/s");
        // Each s press raises the selected digit by one from 0, so two presses give 2, the first
        // correct digit, while the other two stay at 0.
        Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        // A wrong code keeps the lock open and colours each digit's stroke: green where the digit
        // matches, red where it does not.
        Assert.True(PasswordMenu.On);
        Assert.Equal(DeductionWordButton.GreenColor, digits[0].strokeImage.color);
        Assert.Equal(DeductionWordButton.RedColor, digits[1].strokeImage.color);
        Assert.True(digits[2].strokeImage.enabled);

        // d selects the next digit, and three s presses take it from 0 to 3. On the third digit, w
        // steps down from 0 and wraps to 3, as the asserted 2, 3, 3 shows.
        Boot.Press("<Keyboard>/d");
        for (int i = 0; i < 3; i++) Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/d");
        Boot.Press("<Keyboard>/w");
        Assert.Equal(new[] { 2, 3, 3 }, digits.ConvertAll(x => x.GetPosition()));
        // Two more s presses wrap the third digit 3 → 0 → 1, giving 2-3-1, which opens the lock,
        // leaves the menu and plays T7_unlocked once.
        Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/space");
        Boot.Run(2f);
        Assert.False(PasswordMenu.On || MenuService.Instance.IsInMenu());
        Assert.Equal(1, DialogueService.Instance.GetConversationPlays("T7_unlocked"));
    }

    [Fact]
    public void Tutorials_OverlayShowsTheCurrentKeysClosesOnItsKeySetsItsFlagAndTheMoveHintFollowsTheDevice()
    {
        Boot.Start();
        ShowTutorialCommand overlayCommand = null;
        ShowMoveTutorialCommand moveCommand = null;
        Area(root =>
        {
            // Both commands sit on the area root, and the move tutorial box starts hidden so that
            // its showing can be checked.
            overlayCommand = Scenes.Add<ShowTutorialCommand>(root);
            moveCommand = Scenes.Add<ShowMoveTutorialCommand>(root);
            moveCommand.tutorial.gameObject.SetActive(false);
        });
        // This builds a two-page tutorial whose flag is a StateBool named b_tutorial_t7, which
        // closing the tutorial must set.
        var tutorial = ScriptableObject.CreateInstance<TutorialMessageSO>();
        tutorial.titleKey = "Tutorial.Inspect.Title";
        tutorial.boolToSet = ScriptableObject.CreateInstance<StateBool>();
        tutorial.boolToSet.name = "b_tutorial_t7";
        tutorial.messages = new[] { "Tutorial.Inspect", "Tutorial.Inspect2" }.Select(key => new TutorialMessage { messageKey = key }).ToList();
        overlayCommand.overlayTutorial = tutorial;

        overlayCommand.Execute();
        Boot.Run(1f);
        var overlay = MenuService.Instance.tutorialOverlayMenu;
        Assert.True(overlay.baseObject.activeSelf);
        Assert.True(MenuService.Instance.IsInMenu());
        // The message carries the current inspect binding, which on keyboard is >E<, and the
        // counter shows page 1 of 2.
        Assert.Contains(">E<", overlay.message.GetText().text);
        Assert.Equal("1/2", overlay.valueText.text);

        // It closes on its key only once the last page was shown.
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.True(overlay.baseObject.activeSelf);
        // d turns to page 2, which moves the counter to 2/2; space then closes the overlay, leaves
        // the menu and sets the flag.
        Boot.Press("<Keyboard>/d");
        Boot.Run(0.5f);
        Assert.Equal("2/2", overlay.valueText.text);
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.False(overlay.baseObject.activeSelf);
        Assert.False(MenuService.Instance.IsInMenu());
        Assert.True(BoolService.CheckBool("b_tutorial_t7"));

        var box = moveCommand.tutorial;
        moveCommand.Execute();
        Boot.Run(1.5f);
        // The move hint first shows the keyboard prompt; a small left-stick move switches it to
        // the gamepad prompt and the interact prompt.
        Assert.True(box.gameObject.activeSelf && box.keyboardMovePrompt.activeSelf && !box.gamepadMovePrompt.activeSelf);
        Engine.Move("<Gamepad>/leftStick", new Vector2(0.1f, 0));
        Boot.Run(0.5f);
        Assert.True(box.gamepadMovePrompt.activeSelf && box.interactPrompt.activeSelf && !box.keyboardMovePrompt.activeSelf);
        // After seven more seconds the box has hidden itself.
        Boot.Run(7f);
        Assert.False(box.gameObject.activeSelf);
    }

    [Fact]
    public void Hints_AreaHintsUnlockInOrderAreSavedAndTheHintKeyPlaysTheMonologueOutsideMenus()
    {
        // ACT1_hints_monologue is registered so the play started by the hint key can be counted.
        Boot.Start(null, ("ACT1_hints_monologue", Speech));
        HintListMenu list = null;
        Area(root =>
        {
            Scenes.Add<HintOpenButton>(root);
            list = Scenes.Add<HintListMenu>(root, "HintList");
            // As in InspectionPrefab, the slot prefab sits under an inactive holder so it stays
            // out of the live scene.
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            list.slotPrefab = Scenes.Add<HintListButton>(holder.transform).gameObject;
            var area = list.areaMenu;
            // The area menu's object is active but its component is disabled; it gets a grid
            // cursor and three hint buttons, each in its own one-item row.
            area.gameObject.SetActive(true);
            area.enabled = false;
            area.cursor = Scenes.Add<GridMenuCursor>(area.transform);
            for (int i = 0; i < 3; i++)
            {
                area.buttons.Add(Scenes.Add<HintAreaButton>(area.transform, "Hint" + i));
                area.buttonRows.Add(new BaseButtonGroup { items = new List<BaseButton> { area.buttons[i] } });
            }
        });
        // One deduction's show check passes and the other's asks for a missing item, so the list
        // must hold only Deduction_Shown.
        var deductions = MenuService.Instance.playerMenu.deductionListMenu.deductions;
        deductions.Add(Deduction("Deduction_Shown", Check(true)));
        deductions.Add(Deduction("Deduction_Hidden", Check(false)));

        // Opened from its button.
        MenuService.Instance.EnterMenu();
        list.TurnOn();
        Boot.Run(0.5f);
        Assert.Single(list.buttonRows);
        Assert.Equal("Deduction_Shown", list.buttonRows[0].items[0].GetComponent<HintListButton>().deductionSO.name);
        var hints = list.areaMenu.buttons;
        // With no hint unlocked, the first slot offers to unlock and the later slots wait.
        Assert.Equal(new[] { "Hints.Unlock", "Hints.Wait", "Hints.Wait" }, hints.ConvertAll(x => x.hintText.Key));

        // d moves into the area menu, and space is held for two seconds and then released. That
        // unlocks the first hint: slot 0 shows Deduction_Shown.1, slot 1 offers unlock, and the
        // saved flags become true, false, false.
        Boot.Press("<Keyboard>/d");
        Engine.Press("<Keyboard>/space");
        Boot.Run(2f);
        Engine.Release("<Keyboard>/space");
        Boot.Run(0.2f);
        Assert.Equal(new[] { "Deduction_Shown.1", "Hints.Unlock", "Hints.Wait" }, hints.ConvertAll(x => x.hintText.Key));
        Assert.Equal(new[] { true, false, false }, HintAreaMenu.Save()["Deduction_Shown"]);

        // A deduction with saved hints and only two hint keys shows those two.
        var shorter = Deduction("Deduction_Short", Check(true));
        // Removing the third key leaves two hint keys against a saved list of three flags.
        shorter.HintKeys.RemoveAt(2);
        var saves = HintAreaMenu.Save();
        saves["Deduction_Short"] = new List<bool> { true, false, false };
        HintAreaMenu.Load(saves);
        // Setup fills the first two slots from the two keys: the saved true shows the first key
        // and the next slot offers unlock.
        list.areaMenu.Setup(shorter);
        Assert.Equal(new[] { "Deduction_Short.1", "Hints.Unlock" }, hints.GetRange(0, 2).ConvertAll(x => x.hintText.Key));
        // The area menu is set back to the shown deduction before the menus are closed.
        list.areaMenu.Setup(MenuService.Instance.playerMenu.deductionListMenu.deductions[0]);

        // Two backspaces leave the area menu and then the list, so no menu is open, and h then
        // plays the hint monologue at once.
        Boot.Press("<Keyboard>/backspace");
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(0.5f);
        Assert.False(list.baseObject.activeSelf);
        Assert.False(MenuService.Instance.IsInMenu());
        Boot.Press("<Keyboard>/h");
        Assert.Equal(1, DialogueService.Instance.GetConversationPlays("ACT1_hints_monologue"));
    }

    [Fact]
    public void PasswordLock_HutLockDigitOrderFollowsTheLanguage()
    {
        Boot.Start();
        var languages = MainService.Instance.LanguageService.Languages;
        // Pirate's order contains 5, above the highest digit, 3, and Elvish has no order at all.
        languages.Add(new LanguageData { NameKey = "Pirate", hutLockDD2 = new[] { 1, 0, 5 } });
        languages.Add(new LanguageData { NameKey = "Elvish" });
        var lockMenu = HutLock(new GameObject("Root").transform);
        // A folder language's order is clamped to the digits; one without an order, or an unknown one, uses English's.
        foreach (var (language, x, y, z) in new[] { ("German", 2, 1, 3), ("Pirate", 1, 0, 3), ("Elvish", 2, 3, 1), ("Klingon", 2, 3, 1) })
        {
            // The lock's object is switched on after each language change before correctIndicies
            // is checked. German gives 2-1-3, Pirate's 1-0-5 becomes 1-0-3, and Elvish and the
            // unknown Klingon both give English's 2-3-1.
            SettingsService.Instance.ChangeLanguage(language);
            lockMenu.baseObject.SetActive(true);
            Assert.Equal(new Vector3(x, y, z), lockMenu.correctIndicies);
            lockMenu.baseObject.SetActive(false);
        }
    }

    // The hut's combination lock: three digits 0-3, each with its up/down column.
    static PasswordMenu HutLock(Transform root)
    {
        var lockMenu = Scenes.Add<PasswordMenu>(root, "HutLock");
        lockMenu.isHutLock = true;
        // This is the conversation for a right code; its name matches the T7_unlocked speech that
        // the lock test registers.
        lockMenu.correctAfterConvo = new TextAsset("") { name = "T7_unlocked" };
        for (int i = 0; i < 3; i++)
        {
            var digit = Scenes.Add<PasswordButton>(lockMenu.transform, "Digit" + i);
            // Each digit steps through the four keys 0 to 3.
            digit.wordKeys.AddRange(new[] { "0", "1", "2", "3" });
            digit.subMenu.IgnoreFocusHeirachy = true;
            digit.subMenu.gameObject.SetActive(true);
            lockMenu.buttons.Add(digit);
        }
        return lockMenu;
    }

    // A check that passes, or one that asks for an item the player lacks.
    static StateCheck Check(bool passes)
    {
        var check = ScriptableObject.CreateInstance<CheckForItemsInInventory>();
        // A freshly made item that the player is never given makes the check fail; an empty item
        // list passes.
        if (!passes) check.items.Add(new HasItemCheck { item = ScriptableObject.CreateInstance<InventoryItem>() });
        return check;
    }

    /// <summary>
    /// Builds a deduction whose name and name key are both the given name, shown when its show
    /// check passes, with the three hint keys name.1, name.2 and name.3.
    /// </summary>
    static DeductionSO Deduction(string name, StateCheck show)
    {
        var deduction = ScriptableObject.CreateInstance<DeductionSO>();
        deduction.name = name;
        deduction.NameKey = name;
        deduction.showCheck = show;
        deduction.HintKeys.AddRange(new[] { name + ".1", name + ".2", name + ".3" });
        return deduction;
    }

    // ---- fixture ----

    static void Area(Action<Transform> build)
    {
        // Builds T7Area with a player just above the origin over a 20x20 floor, gameplay input,
        // and whatever build adds. It then switches to the area and runs until the player exists,
        // plus one second more.
        var area = Boot.Area("T7Area", root =>
        {
            var player = Scenes.Add<PlayerUnit>(root, "Player");
            player.tag = "Player";
            player.characterController = player.gameObject.AddComponent<CharacterController>();
            player.interactionChecker = player.gameObject.AddComponent<InteractionChecker>();
            player.transform.position = new Vector3(0, 1.1f, 0);
            // The pather came with its own unit; that unit is dropped and the pather is pointed at
            // this player.
            Drop(player.pather.unit);
            player.pather.unit = player;
            var floor = Scenes.Add<BoxCollider>(root, "Floor");
            floor.transform.position = new Vector3(0, -0.5f, 0);
            floor.size = new Vector3(20, 1, 20);
            Scenes.Add<SetInputOnStart>(root).dropdown = SetInputOnStart.InputType.Gameplay;
            build(root);
        });
        InstanceService.ChangeInstance(area);
        Boot.RunUntil(() => InstanceService.CurrentInstance == area && PlayerUnit.Instance != null);
        Boot.Run(1f);
    }

    // An object whose trigger the player stands in.
    static InteractObject Interactable(Transform root)
    {
        var obj = Scenes.Add<InteractObject>(root, "Object");
        // Not a password object, and the dot button walks to no NPC.
        Drop(obj.specialPasswordMenu);
        obj.specialPasswordMenu = null;
        Drop(obj.smallDotButton.npc);
        obj.smallDotButton.npc = null;
        // A 4-unit trigger box centred on the origin contains the player placed at (0, 1.1, 0).
        var box = obj.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(4, 4, 4);
        return obj;
    }

    // An inspection picture (1000x600) with the spyglass and a clue spot at each position.
    static GameObject InspectionPrefab()
    {
        var spots = new[] { new Vector2(200, 150), new Vector2(700, 450), new Vector2(450, 300) };
        // A prefab: kept out of the live scene under an inactive holder.
        var prefab = new GameObject("InspectionObject_T7");
        var holder = new GameObject("Prefabs");
        holder.SetActive(false);
        prefab.transform.SetParent(holder.transform);
        prefab.AddComponent<RectTransform>().sizeDelta = new Vector2(1000, 600);
        prefab.AddComponent<CanvasGroup>();
        var glass = Scenes.Add<SpyglassPosition>(prefab.transform, "Spyglass");
        glass.gameObject.SetActive(true);
        glass.baseObject = prefab;
        // The spyglass starts at the picture's bottom-left corner, and its Mask limits what it
        // shows to its own rect.
        glass.rectTransform = BottomLeft(glass.gameObject, Vector2.zero);
        glass.gameObject.AddComponent<Mask>();
        glass.afterConversation = new TextAsset("") { name = "T7_after_inspect" };
        for (int i = 0; i < spots.Length; i++)
        {
            var spot = Scenes.Add<InvestigateSpot>(prefab.transform, "Spot" + i);
            spot.index = i;
            // BottomLeft anchors each spot at the parent's bottom-left corner, so its anchored
            // position is its place in the 1000x600 picture.
            spot.rectTransform = BottomLeft(spot.gameObject, spots[i]);
            spot.wordKeys.Add("Clue.Word" + i);
            spot.wordClueKeys.Add(false);
            glass.clueSpots.Add(spot);
        }
        glass.clueWords.Add(Scenes.Add<InvestigateClueWord>(glass.transform, "Word"));
        return prefab;
    }

    /// <summary>
    /// The object is deactivated before being destroyed, because Destroy only takes effect at the
    /// end of the frame; deactivating it takes it out of play at once.
    /// </summary>
    static void Drop(Component placeholder)
    {
        placeholder.gameObject.SetActive(false);
        UnityEngine.Object.Destroy(placeholder.gameObject);
    }

    /// <summary>
    /// Reuses an existing RectTransform or adds one, puts both anchors at (0, 0) and sets the
    /// anchored position, so the position is measured from the parent's bottom-left corner.
    /// </summary>
    static RectTransform BottomLeft(GameObject go, Vector2 position)
    {
        var rect = go.GetComponent<RectTransform>() ?? go.AddComponent<RectTransform>();
        rect.anchorMin = rect.anchorMax = Vector2.zero;
        rect.anchoredPosition = position;
        return rect;
    }

    /// <summary>
    /// A minimal speech script with one section, start, shared by every conversation these tests
    /// register.
    /// </summary>
    const string Speech = "SPEECH\nsection start\n{\nDuck = Hello.\n}\n";
}
