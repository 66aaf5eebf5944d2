/*
 * Drives the game's journal and item flow end to end through the Boot and Engine test harness.
 * Each test calls Boot.Start, registers items and a language through Items and Language, then
 * enters an area with EnterArea. It then presses keys with Keys and asserts on the item popup and
 * the journal's deduction, suspect, evidence and map pages. Whatever a test puts into the
 * services, the inventory or the journal must be set up before EnterArea. The exception is when it
 * needs the entered area itself, as the map test does with its office.
 */
using System;
using System.Linq;
using IxviVex.InputSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with Boot.Start, then builds only the fixtures it asserts on.
/// </summary>
public class JournalTests
{
    /// <summary>
    /// A game area (the journal does not open on the main menu), its objects built by build.
    /// </summary>
    static InstanceArea EnterArea(string name = "Office", Action<Transform> build = null)
    {
        // Wrapping build in a null-conditional call lets a null build make an area with nothing in
        // it.
        var area = Boot.Area(name, root => build?.Invoke(root));
        InstanceService.ChangeInstance(area);
        // Waits both for the switch to land and for no MainMenu object to remain, since the
        // journal keys do nothing while the main menu is up.
        Boot.RunUntil(() => InstanceService.CurrentInstance == area && UnityEngine.Object.FindAnyObjectByType(typeof(MainMenu)) == null);
        // Lets the entered area run for a further 0.6 seconds of game time before the caller
        // presses anything.
        Boot.Run(0.6f);
        return area;
    }

    /// <summary>
    /// Item assets as the game ships them under Resources/Items/<folder>; the game reads them at
    /// boot, these are read again once registered.
    /// </summary>
    static InventoryItem[] Items(string folder, InventoryItem.ItemType type, InventoryItem.WordType wordType, params string[] names)
    {
        // Each name becomes an item keyed by "Item." plus the name. For "item_hat" that gives
        // nameKey "Item.item_hat", descriptionKey "Item.item_hat.Desc" and resource path
        // "Items/QuestItems/item_hat", which the evidence test checks.
        var items = names.Select(n =>
        {
            var item = ScriptableObject.CreateInstance<InventoryItem>();
            item.name = n;
            item.nameKey = "Item." + n;
            item.descriptionKey = "Item." + n + ".Desc";
            item.itemType = type;
            item.wordType = wordType;
            Engine.AddResource("Items/" + folder + "/" + n, item);
            return item;
        }).ToArray();
        // Select is lazy, so the ToArray above has already created and registered every item
        // before the inventory rereads the resources here.
        PlayerInventory.SetupInventory();
        return items;
    }

    /// <summary>
    /// A translation (its UI text as "key,value" lines) switched on as the language setting does.
    /// </summary>
    static LanguageData Language(string name, params string[] lines)
    {
        // The lines become one newline-separated TextAsset, so "Item.item_pipe,Pipe" maps that key
        // to "Pipe".
        var language = new LanguageData { NameKey = name, UI = new TextAsset(string.Join("\n", lines)) };
        MainService.Instance.LanguageService.Languages.Add(language);
        LocalizationService._languageData[name] = language;
        LocalizationService.AvailableLanguages.Add(name);
        // The language is added to the service list, the localization dictionary and the available
        // names before ChangeLanguage switches to it.
        SettingsService.Instance.ChangeLanguage(name);
        // Returned so callers can add inspection images or alternative spellings to the same
        // language afterwards.
        return language;
    }

    /// <summary>
    /// Presses each key ("<Keyboard>/" keys by name) and lets the menus move, a beat each.
    /// </summary>
    static void Keys(params string[] keys)
    {
        foreach (var key in keys)
        {
            // Full control paths such as "<Mouse>/leftButton" pass unchanged; a bare "tab" becomes
            // "<Keyboard>/tab".
            Boot.Press(key.StartsWith("<") ? key : "<Keyboard>/" + key);
            Boot.Run(0.5f);
        }
    }

    /// <summary>
    /// The journal these tests open is MenuService's playerMenu.
    /// </summary>
    static JournalMenu Journal => MenuService.Instance.playerMenu;

    static SequenceTrigger Trigger(Transform root, string name, params SequenceCommand[] commands)
    {
        var trigger = Scenes.Add<SequenceTrigger>(root, name);
        trigger.gameObject.tag = "Trigger";
        // Left disabled so it does not run by itself; tests start it with
        // TriggerService.PlayTrigger under the name given here.
        trigger.enabled = false;
        foreach (var command in commands)
        {
            // Commands are moved under the trigger and kept in the order passed.
            command.transform.SetParent(trigger.transform);
            trigger.Commands.Add(command);
        }
        return trigger;
    }

    /// <summary>
    /// With remove false the command gives the item; with true it takes it away.
    /// </summary>
    static AddRemoveItemCommand ItemCommand(Transform root, InventoryItem item, bool remove)
    {
        var command = Scenes.Add<AddRemoveItemCommand>(root);
        command.item = item;
        command.remove = remove;
        return command;
    }

    [Fact]
    public void ItemsAndInventory_ACutsceneGivesTheItemAndShowsItsPopupAtTheEnd()
    {
        Boot.Start();
        // Only one name is passed, so element 0 is the pipe.
        var pipe = Items("QuestItems", InventoryItem.ItemType.Quest, InventoryItem.WordType.None, "item_pipe")[0];
        Language("Testish", "Item.item_pipe,Pipe");
        var check = ScriptableObject.CreateInstance<CheckForItemsInInventory>();
        check.items.Add(new HasItemCheck { item = pipe });
        EnterArea(build: root =>
        {
            Scenes.Add<PlayerUnit>(root);
            Trigger(root, "GetPipe", ItemCommand(root, pipe, false)).DisableInputOnStart = true;
            Trigger(root, "DropPipe", ItemCommand(root, pipe, true));
        });
        // The pipe is not owned yet, so the inventory check fails before the trigger.
        Assert.False(check.Output());

        TriggerService.PlayTrigger("GetPipe");
        // Four seconds lets the giving cutscene finish, since the popup is expected at its end.
        Boot.Run(4f);
        var popup = MenuService.Instance.getItemMenu;
        Assert.True(popup.baseObject.activeSelf);
        // The popup shows the name translated by the Testish line, not the raw key.
        Assert.Equal("Pipe", popup.textItemName.text);
        Assert.Equal(1, PlayerInventory.GetItemCount(pipe));
        Assert.True(check.Output());
        // Game time stays stopped while the popup is open.
        Assert.Equal(0f, Time.timeScale);

        // Space dismisses the popup, which leaves no menu open and restarts time.
        Keys("space");
        Assert.False(popup.baseObject.activeSelf);
        Assert.False(MenuService.Instance.IsInMenu());
        Assert.Equal(1f, Time.timeScale);

        TriggerService.PlayTrigger("DropPipe");
        Boot.Run(0.5f);
        // Removing the pipe makes the check fail again and brings no popup back.
        Assert.False(check.Output());
        Assert.False(popup.baseObject.activeSelf);
    }

    [Fact]
    public void Journal_OpensOnItsKeySwitchesPagesClosesAndOpensOnAPage()
    {
        Boot.Start();
        JournalOpenButton hudButton = null;
        EnterArea(build: root =>
        {
            // The HUD button used below to open the journal with the mouse.
            hudButton = Scenes.Add<JournalOpenButton>(root);
            var open = Scenes.Add<PlayCustomCommand>(root);
            open.customCommand = Scenes.Add<OpenBookMenuCommand>(root);
            ((OpenBookMenuCommand)open.customCommand).Menu = 2;
            // Playing this trigger opens the journal straight on page 2.
            Trigger(root, "ShowEvidence", open);
        });

        // Tab opens the journal on page 0, the deductions, pauses time and switches input to the
        // "UI" action map.
        Keys("tab");
        Assert.True(Journal.baseObject.activeSelf);
        Assert.Equal(0, Journal.GetCurrentPage());
        Assert.True(Journal.deductionPage.gameObject.activeSelf);
        Assert.Equal("PlayerMenu.Deductions", Journal.leftBannerTitle.Key);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("UI", InputService.Instance.PlayerInput.currentActionMap.name);

        // Q steps one page back and wraps, so from page 0 it lands on page 3, the map.
        Keys("q");
        Assert.Equal(3, Journal.GetCurrentPage());
        Assert.True(Journal.mapPage.gameObject.activeSelf);
        Assert.False(Journal.deductionPage.gameObject.activeSelf);

        // Backspace closes the journal and restores time and the "Gameplay" action map.
        Keys("backspace");
        Assert.False(Journal.baseObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Gameplay", InputService.Instance.PlayerInput.currentActionMap.name);

        // Pointing at the HUD button and clicking opens the journal; tab then closes it again.
        Engine.PointerEnter(hudButton.gameObject);
        Keys("<Mouse>/leftButton");
        Assert.True(Journal.baseObject.activeSelf);
        Keys("tab");
        Assert.False(Journal.baseObject.activeSelf);

        TriggerService.PlayTrigger("ShowEvidence");
        Boot.Run(1f);
        Assert.True(Journal.baseObject.activeSelf);
        Assert.Equal(2, Journal.GetCurrentPage());
        Assert.True(Journal.evidencePage.gameObject.activeSelf);
    }

    static DialogueCharacter Character(string id)
    {
        var character = ScriptableObject.CreateInstance<DialogueCharacter>();
        // Name and Id both take the given id; nameKey is "Char." plus the id.
        character.name = character.Id = id;
        character.nameKey = "Char." + id;
        character.CostumeOne = new CharacterEmotions();
        return character;
    }

    static Sprite Sprite(string name)
    {
        // A 4 by 4 texture at 100 pixels per unit with a zero pivot; tests only compare sprites by
        // identity.
        var sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);
        sprite.name = name;
        return sprite;
    }

    [Fact]
    public void Map_ShowsTheActMapItsVisitedAreasAndMetSuspects()
    {
        Boot.Start();
        // Element 0 is the letter that unlocks act 3 and element 1 is the crown for act 4.
        var letter = Items("QuestItems", InventoryItem.ItemType.Quest, InventoryItem.WordType.None, "item_letter", "item_crown");
        var act3 = ScriptableObject.CreateInstance<CheckForItemsInInventory>();
        act3.items.Add(new HasItemCheck { item = letter[0] });
        var act4 = ScriptableObject.CreateInstance<CheckForItemsInInventory>();
        act4.items.Add(new HasItemCheck { item = letter[1] });
        var cellar = ScriptableObject.CreateInstance<InstanceArea>();
        cellar.name = "Cellar";
        var map = Scenes.Add<MapActCheck>(Journal.mapPage.transform);
        map.act3Check = act3;
        map.act4Check = act4;
        // All act objects start hidden, so what the map shows comes only from its own checks.
        foreach (var act in new[] { map.act2, map.act3, map.act4 }) act.SetActive(false);
        // The lambda ignores each source area, so this only creates two MapArea objects under act
        // 3; their areas are set after EnterArea.
        var areas = new[] { InstanceService.CurrentInstance, cellar }.Select(a => Scenes.Add<MapArea>(map.act3.transform)).ToArray();
        var met = Scenes.Add<MapPortrait>(map.act3.transform);
        var stranger = Scenes.Add<MapPortrait>(map.act3.transform);
        met.character = Character("Heron");
        stranger.character = Character("Stork");
        // Only Heron is marked as met; Stork stays unmet.
        SuspectService.SetMet(met.character);
        var office = EnterArea();
        areas[0].area = office;
        areas[0].nameKey = "Map.Office";
        areas[1].area = cellar;
        areas[1].nameKey = "Map.Cellar";

        // With no letter owned, the map shows act 2, keeps act 3 hidden and shows no select
        // prompt.
        Keys("tab", "q");
        Assert.True(map.act2.activeSelf);
        Assert.False(map.act3.activeSelf);
        Assert.False(map.selectPrompt.activeSelf);
        Keys("tab");

        // The journal reopens on the page it was closed on, here 3, and now that the letter is
        // owned it shows act 3 instead of act 2.
        PlayerInventory.AddItem(letter[0], 1, true);
        Keys("tab");
        Assert.Equal(3, Journal.GetCurrentPage());
        Assert.True(map.act3.activeSelf);
        Assert.False(map.act2.activeSelf);
        Assert.Equal("Map.Office", areas[0].label.Key);
        Assert.Equal(areas[0].showSprite, areas[0].areaImage.sprite);
        // The cellar was never entered, so it keeps the "???" label and its hidden sprite.
        Assert.Equal("???", areas[1].label.Key);
        Assert.Equal(areas[1].hiddenSprite, areas[1].areaImage.sprite);
        // The met character shows a portrait, and the unmet one shows the question mark instead.
        Assert.True(met.portrait.gameObject.activeSelf);
        Assert.False(met.question.gameObject.activeSelf);
        Assert.False(stranger.portrait.gameObject.activeSelf);
        Assert.True(stranger.question.gameObject.activeSelf);
    }

    [Fact]
    public void Evidence_ShowsOwnedItemsAndTheTranslatedInspectionImageAndText()
    {
        Boot.Start();
        var items = Items("QuestItems", InventoryItem.ItemType.Quest, InventoryItem.WordType.None, "item_pipe", "item_hat");
        var knife = Sprite("insp_knife");
        var knifeTranslated = Sprite("insp_knife.png");
        // The language supplies a translated inspection image next to the untranslated knife
        // sprite.
        Language("Testish", "Item.item_pipe,Pipe").InspectionImages.Add(new InspectionImageData { Image = knifeTranslated });
        var evidence = Journal.evidencePage.GetComponentInChildren<EvidenceMenu>(true);
        evidence.questItems.AddRange(items);
        // Fills 8 rows of 4 evidence buttons under the menu content.
        for (int y = 0; y < 8; y++)
        {
            evidence.buttonRows.Add(new BaseButtonGroup { items = Enumerable.Range(0, 4).Select(x => (BaseButton)Scenes.Add<EvidenceButton>(evidence.content)).ToList() });
        }
        // Row 0, column 1 is made into the knife inspection, which counts as done through
        // CompletedInspections below.
        var inspection = (EvidenceButton)evidence.buttonRows[0].items[1];
        inspection.inspectionName = "Inspection.Knife";
        inspection.inspectionDesc = "Inspection.Knife.Desc";
        inspection.inspectSprite = knife;
        inspection.trait1 = "Trait.Sharp";
        inspection.trait4 = "";
        InvestigateMenu.CompletedInspections.Add("Inspection.Knife");
        // Only the hat is owned; the pipe stays out of the page.
        PlayerInventory.AddItem(items[1], 1, true);
        EnterArea();

        // From page 0, two presses of q go to 3, then 2, the evidence page.
        Keys("tab", "q", "q");
        Assert.Equal(2, Journal.GetCurrentPage());
        var view = evidence.evidenceViewArea;
        // The owned hat takes the first cell, and the view shows its name and description keys at
        // full alpha.
        Assert.Equal(items[1], ((EvidenceButton)evidence.buttonRows[0].items[0]).item);
        Assert.Equal(1f, view.canvasGroup.alpha);
        Assert.Equal("Item.item_hat", view.nameLabel.Key);
        Assert.Equal("Item.item_hat.Desc", view.descriptionLabel.Key);

        // D moves to the inspection cell. Its untranslated sprite fills itemImage, and the
        // translated one appears in itemImageLocalized.
        Keys("d");
        Assert.Equal("Inspection.Knife", view.nameLabel.Key);
        Assert.Equal("Trait.Sharp", view.trait1.Key);
        Assert.Equal(knife, view.itemImage.sprite);
        Assert.True(view.itemImageLocalized.gameObject.activeSelf);
        Assert.Equal(knifeTranslated, view.itemImageLocalized.sprite);

        // A further d reaches a cell with nothing in it, and the view fades out to alpha 0.
        Keys("d");
        Assert.Equal(0f, view.canvasGroup.alpha);
    }

    [Fact]
    public void Suspects_AMetSuspectIsNamedFromWordItemsAndShowsFoundAttributes()
    {
        Boot.Start();
        // Both first names are owned below, but only Ann is Heron's correct one.
        var first = Items("WordItems", InventoryItem.ItemType.Word, InventoryItem.WordType.FirstName, "word_ann", "word_bob");
        var last = Items("WordItems", InventoryItem.ItemType.Word, InventoryItem.WordType.LastName, "word_lee");
        // The full-name word is not owned at first; it is expected to be granted once both names
        // are right.
        var fullName = Items("WordItems", InventoryItem.ItemType.Word, InventoryItem.WordType.Suspect, "word_ann_lee")[0];
        Language("Testish", "Item.word_ann,Ann", "Item.word_bob,Bob", "Item.word_lee,Lee");
        var heron = Character("Heron");
        heron.firstNameCorrect = first[0];
        heron.lastNameCorrect = last[0];
        heron.fullNameWordItem = fullName;
        heron.attribute1 = "Attr.Scarf";
        CharactersService.Instance.DialogueCharacters.AddRange(new[] { heron, Character("Stork") });
        // Two cells, for Heron and Stork.
        Journal.suspectsPage.GetComponentInChildren<SuspectScrollGrid>(true).gridCount = 2;
        SuspectService.SetMet(heron);
        // Only Heron's first attribute counts as found.
        SuspectService.GetSuspect(heron).foundsAttributes[0] = true;
        foreach (var word in first.Concat(last)) PlayerInventory.AddItem(word, 1, true);
        EnterArea();

        // E steps forward from page 0 to page 1, the suspects page.
        Keys("tab", "e");
        var view = Journal.suspectsPage.GetComponentInChildren<SuspectViewArea>(true);
        Assert.Equal(1, Journal.GetCurrentPage());
        Assert.Equal(1f, view.canvasGroup.alpha);
        Assert.Equal("Attr.Scarf", view.attribute1.Key);
        // An attribute that is not found shows "???" in place of its key.
        Assert.Equal("???", view.attribute2.Key);

        // This key sequence ends with Ann and Lee picked, so the pair matches, the full-name word
        // is granted and the label reads "Ann\nLee".
        Keys("space", "space", "space", "s", "space", "space");
        Assert.Equal("word_ann", SuspectService.GetSuspect(heron).firstName);
        Assert.Equal("word_lee", SuspectService.GetSuspect(heron).lastName);
        Assert.True(SuspectService.CheckForCorrect(heron));
        Assert.True(PlayerInventory.HasItem(fullName));
        Assert.Equal("Ann\nLee", view.nameLabel.text);

        // In a larger grid the seventh cell is hidden and the cells after it take every character
        // after the sixth.
        var grid = Journal.suspectsPage.GetComponentInChildren<SuspectScrollGrid>(true);
        var characters = CharactersService.Instance.DialogueCharacters;
        while (characters.Count < 9) characters.Add(Character("Bird" + characters.Count));
        grid.gridCount = 9;
        grid.SetupGrid();
        Assert.Equal(characters.GetRange(6, 2), grid.slots.Values.Skip(6).Select(slot => slot.dialogueCharacter));
    }

    [Fact]
    public void Deductions_WordsPickedForTheLinkedSlotsAreCheckedAndASolvedSheetPlaysItsConversation()
    {
        // Boot.Start receives a conversation named conv_motive whose only speech gives Duck the
        // line "Solved.".
        Boot.Start(null, ("conv_motive", "SPEECH\nsection start\n{\nDuck = Solved.\n}\n"));
        var suspects = Items("WordItems", InventoryItem.ItemType.Word, InventoryItem.WordType.Suspect, "duck", "goose");
        var knife = Items("WordItems", InventoryItem.ItemType.Word, InventoryItem.WordType.Object, "knife")[0];
        // The deduction text has two linked blanks, K1 and K2, so its sheet gets two word slots.
        // "Item.knife.1" is knife's alternative spelling, and the spelling entry for
        // deduction_motive lists indexes 0 and 1.
        Language("Testish", "Deduction.Motive.Text,The <link=K1>___</link> used the <link=K2>___</link>.", "Item.duck,Duck",
            "Item.goose,Goose", "Item.knife,Knife", "Item.knife.1,Knives").AlternativeDeducktionSpellings
            .Add(new AlternativeSpellingData { NameKey = "deduction_motive", AlternativeSpellings = { 0, 1 } });
        SettingsService.Instance.SetStoryMode(true);
        var sheet = ScriptableObject.CreateInstance<DeductionSO>();
        sheet.name = "deduction_motive";
        sheet.NameKey = "Deduction.Motive";
        sheet.TextKey = "Deduction.Motive.Text";
        sheet.showCheck = ScriptableObject.CreateInstance<StateCheck>();
        sheet.correctWordList = new System.Collections.Generic.List<InventoryItem> { suspects[0], knife };
        sheet.allWordList = new System.Collections.Generic.List<InventoryItem> { suspects[0], suspects[1], knife };
        // The asset's own text is empty, and the "Solved." asserted at the end comes only from the
        // conversation given to Boot.Start under the same name.
        sheet.OnCompleteConversation = new TextAsset("") { name = "conv_motive" };
        Journal.deductionListMenu.deductions.Add(sheet);
        // Every word the sheet offers is owned, so all three can be picked.
        foreach (var word in sheet.allWordList) PlayerInventory.AddItem(word, 1, true);
        var duck = Character("Duck");
        CharactersService.Instance.DialogueCharacters.Add(duck);
        EnterArea(build: root =>
        {
            Scenes.Add<CameraFollow>(root, "Camera").cam.tag = "MainCamera";
            // Duck gets a unit in the area, along with a camera tagged MainCamera.
            Scenes.Add<SceneDialogueCharacters>(root).characters.Add(new SceneDialogueCharacter { character = duck, unit = Scenes.Add<PlayerUnit>(root) });
        });
        bool talked = false;
        // Set once any conversation starts; checked after the sheet is solved.
        DialogueService.OnStartConversation += () => talked = true;

        // Tab opens the journal on the deductions page, and the next keys open the motive sheet
        // with one button per linked blank.
        Keys("tab", "space", "s");
        var sheetMenu = Journal.deductionListMenu.wordMenu;
        var slots = sheetMenu.GetComponentsInChildren<DeductionWordButton>();
        Assert.Equal(2, slots.Length);
        // These picks leave Goose in the first slot and Knife, shown as "Knives", in the second.
        // The second slot is green, so a correct item counts even under its alternative spelling.
        // The wrong first slot turns red and shows the wrong label.
        Keys("space", "s", "space", "d", "space", "space");
        Assert.Equal(new[] { "Goose", "Knives" }, slots.Select(x => x.label.text));
        Assert.Equal(DeductionWordButton.RedColor, slots[0].strokeImage.color);
        Assert.Equal(DeductionWordButton.GreenColor, slots[1].strokeImage.color);
        Assert.True(sheetMenu.wrongLabel.gameObject.activeSelf);
        Assert.False(DeductionWordMenu.IsDeductionComplete(sheet));

        // A returns to the first slot and the picks put Duck there, which completes the sheet.
        Keys("a", "space", "space");
        Assert.True(DeductionWordMenu.IsDeductionComplete(sheet));
        // The save stores the picked item names, not the displayed spellings.
        Assert.Equal(new[] { "duck", "knife" }, DeductionWordMenu.Save()["deduction_motive"].currentWords);
        // After three seconds the journal has closed and Duck's line from conv_motive is in the
        // speech bubble.
        Boot.Run(3f);
        Assert.False(Journal.baseObject.activeSelf);
        Assert.True(talked);
        Assert.Equal("Solved.", DialogueService.Instance.dialogueSpeechBubble.dialogueBoxText.text);
    }
}
