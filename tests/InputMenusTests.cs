/*
 * Tests key rebinding, the pause menu, menu navigation across keyboard, mouse and gamepad, and
 * gamepad rumble. Each test boots the game, builds its UI or gameplay area in code and drives it
 * with simulated presses, pointer events, stick moves and 1/30 second frames. The fixture helpers
 * at the end build inactive canvases, rows of buttons, rebind buttons tied to an action's first
 * binding, and a playable area with a floor and the player. They reach private fields by
 * reflection where a component offers no setter. UI is activated only after it is filled in, so
 * its start-up code sees the finished setup.
 */
using System;
using System.Reflection;
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using static IxviVex.InputSystem.KeybindDisplay;

public class InputMenusTests
{
    /// <summary>
    /// This is the sprite markup the hints are expected to show for the keyboard space key and for
    /// the gamepad south button, compared exactly with the hint text.
    /// </summary>
    const string SpaceIcon = "<sprite=\"Keyboard_Mouse\\space\" index=0>";
    const string PadSouthIcon = "<sprite=\"Xbox_One\\buttonSouth\" index=0>";

    [Fact]
    public void KeyRebinding_NextKeyBecomesTheBindingTextAndHintFollowResetRemovesOverrides()
    {
        Boot.Start();
        // Interact is on the Gameplay map and Accept on the UI map. The second rebind button is
        // the first one's otherButton, so a single press rebinds both.
        var interact = InputService.InputActionAsset["Gameplay/Interact"];
        var accept = InputService.InputActionAsset["UI/Accept"];
        var page = Canvas();
        var rebind = Rebind(page.transform, interact);
        Rebind(rebind.otherButton, accept);
        var reset = Scenes.Add<ResetRebindsToDefault>(page.transform);
        var hint = Scenes.Add<KeybindText>(page.transform);
        hint.inputKey = InputKey.Interact;
        page.SetActive(true);
        // The label is a private field, so it is read by reflection.
        var label = Get<TextMeshProUGUI>(rebind, "m_BindingText");
        Assert.Equal("Space", label.text);
        Assert.Equal(SpaceIcon, hint.text.text);

        // Hovered with the mouse, the next key pressed becomes the binding, in both maps.
        MouseTo(new Vector2(400, 300));
        Engine.PointerEnter(rebind.gameObject);
        // Pressed while the rebind button is hovered, K becomes the effective path of binding 0 in
        // both actions.
        Boot.Press("<Keyboard>/k");
        Assert.Equal("<Keyboard>/k", interact.bindings[0].effectivePath);
        Assert.Equal("<Keyboard>/k", accept.bindings[0].effectivePath);
        Assert.Equal("K", label.text);
        Assert.Equal("K", Get<TextMeshProUGUI>(rebind.otherButton, "m_BindingText").text);
        Boot.Run(0.2f);

        // The key hint follows the device: the gamepad's button, then the new key again.
        Boot.Press("<Gamepad>/rightStickPress");
        // A gamepad press makes the gamepad the active device, and the hint switches from the
        // keyboard key to the gamepad's binding for Interact.
        Assert.True(InputService.Instance.IsGamepad());
        Assert.Equal(PadSouthIcon, hint.text.text);
        // A rebind row shown while the gamepad is in use comes up dimmed and blocked.
        var rows = Canvas();
        var row = Scenes.Add<SettingsRebindEnabler>(rows.transform);
        rows.SetActive(true);
        // The row is shown at alpha 0.6 and takes no interaction while the gamepad is current.
        Assert.Equal((0.6f, false), (row.canvasGroup.alpha, row.canvasGroup.interactable));
        // This press only switches the device back: the hint shows K, and the binding stays K even
        // though the rebind button is still hovered.
        Boot.Press("<Keyboard>/f");
        Assert.Equal("K", hint.text.text);
        Assert.Equal("<Keyboard>/k", interact.bindings[0].effectivePath);

        // Reset to defaults by a click.
        Engine.PointerExit(rebind.gameObject);
        MouseTo(new Vector2(400, 500));
        Engine.PointerEnter(reset.gameObject);
        Boot.Press("<Mouse>/leftButton");
        // Reset removes the overrides, so both actions and the label fall back to Space.
        Assert.Null(interact.bindings[0].overridePath);
        Assert.Null(accept.bindings[0].overridePath);
        Assert.Equal("Space", label.text);
    }

    [Fact]
    public void KeyRebinding_ReservedKeysAreNotBoundAndRightClickClearsTheBinding()
    {
        Boot.Start();
        var hint = InputService.InputActionAsset["Gameplay/Hint"];
        var page = Canvas();
        var rebind = Rebind(page.transform, hint);
        page.SetActive(true);
        var label = Get<TextMeshProUGUI>(rebind, "m_BindingText");
        MouseTo(new Vector2(400, 300));
        Engine.PointerEnter(rebind.gameObject);

        // Escape and the left mouse button are not taken as new bindings: no override is set and
        // the label keeps the default H.
        Boot.Press("<Keyboard>/escape");
        Boot.Press("<Mouse>/leftButton");
        Assert.Null(hint.bindings[0].overridePath);
        Assert.Equal("H", label.text);

        // Right-click clears the binding by overriding it with a touchscreen tap path, which the
        // label shows as empty text.
        Boot.Press("<Mouse>/rightButton");
        Assert.Equal("/Touchscreen/touch9/tap", hint.bindings[0].effectivePath);
        Assert.Equal("", label.text);

        // A deeper control, such as a d-pad direction, is bound itself, not its parent.
        Boot.Press("<Gamepad>/dpad/up");
        Assert.Equal("<Gamepad>/dpad/up", hint.bindings[0].effectivePath);
    }

    [Fact]
    public void Pause_StartKeyAndButtonStopTimeBackResumesUnstuckHintAndQuitDoTheirs()
    {
        // The extra file gives the hint monologue a single line of speech for the Hint button to
        // play.
        Boot.Start(null, ("ACT1_hints_monologue", "SPEECH\nsection start\n{\nDuck = Hello.\n}\n"));
        PauseOpenButton hudButton = null;
        Area("PauseRoom", root => hudButton = Scenes.Add<PauseOpenButton>(root));
        var pause = MenuService.Instance.pauseMenu;
        var player = PlayerUnit.Instance;

        // Start key pauses: menu shows, game time stops; Back resumes.
        Boot.Press("<Keyboard>/escape");
        Assert.True(pause.baseObject.activeSelf);
        // Both Unity's time scale and the game's own delta time are zero while paused.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, TimeService.DeltaTime());
        Boot.Run(1f);
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(0.5f);
        Assert.False(pause.baseObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Closing the pause menu gives the Gameplay action map back.
        Assert.Equal("Gameplay", InputService.Instance.PlayerInput.currentActionMap.name);

        // The HUD pause button opens it too; Unstuck (second) puts a stuck player back.
        player.TeleportToPosition(new Vector3(6, 0, 6), MovingUnit.FacingDirection.None);
        Boot.Run(0.2f);
        Engine.PointerEnter(hudButton.gameObject);
        Boot.Press("<Mouse>/leftButton");
        Assert.True(pause.baseObject.activeSelf);
        Boot.Run(1f);
        // Down from the first button selects the second, Unstuck, and Enter presses it.
        Boot.Press("<Keyboard>/downArrow");
        Boot.Press("<Keyboard>/enter");
        Boot.Run(0.5f);
        Assert.False(pause.baseObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // Only the horizontal offset is checked, and it must be within 0.2 units of the saved
        // position.
        Vector3 off = player.transform.position - InstanceService.PlayerSavePosition;
        Assert.True(new Vector2(off.x, off.z).magnitude < 0.2f, "unstuck left the player at " + player.transform.position);

        // Hint (third) closes the menu and plays the hint monologue.
        OpenPause();
        // Two downs from the first button reach the third, Hint.
        Boot.Press("<Keyboard>/downArrow");
        Boot.Press("<Keyboard>/downArrow");
        Boot.Press("<Keyboard>/enter");
        Boot.Run(0.5f);
        Assert.False(pause.baseObject.activeSelf);
        Assert.True(DialogueService.InDialogue);
        DialogueService.Instance.EndConversationEarly();
        Boot.RunUntil(() => !DialogueService.InDialogue);
        Boot.Run(0.5f);

        // Quit, clicked with the mouse, resumes and returns to the main menu.
        OpenPause();
        MouseTo(new Vector2(200, 200));
        // buttons[4] is the fifth pause button, Quit, pressed here by hovering and clicking and
        // not by keys.
        Engine.PointerEnter(pause.buttons[4].gameObject);
        Boot.Press("<Mouse>/leftButton");
        Boot.RunUntil(() => InstanceService.IsMainMenu() && UnityEngine.Object.FindAnyObjectByType(typeof(MainMenu)) != null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(pause.baseObject.activeSelf);
    }

    [Fact]
    public void MenuNavigation_KeysMoveAndPressMouseTakesOverGamepadSwitchesHintsFocusReturns()
    {
        Boot.Start();
        Boot.Run(1f);
        // The main menu stays open under the grid, and its selected button is recorded to show
        // that the grid alone takes the keys.
        var main = UnityEngine.Object.FindAnyObjectByType<MainMenu>();
        var canvas = Canvas();
        var grid = Scenes.Add<GridListMenu>(canvas.transform);
        var b = Buttons(grid.transform, 3);
        // The first row holds b0 and b1 side by side, and the second holds b2 alone.
        grid.buttonRows.Add(new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { b[0], b[1] } });
        grid.buttonRows.Add(new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { b[2] } });
        var hint = Scenes.Add<KeybindText>(grid.transform);
        hint.inputKey = InputKey.Accept;
        BaseButton pressed = null;
        foreach (var button in b) button.OnPressed += p => pressed = p;
        main.GetCurrentButton(out var mainButton);
        canvas.SetActive(true);

        grid.TurnOn();
        Frame();
        Assert.True(b[0].IsEntered);
        Assert.Equal(SpaceIcon, hint.text.text);
        Boot.Press("<Keyboard>/rightArrow");
        Assert.True(b[1].IsEntered && !b[0].IsEntered);
        // Down from b1 in column 1 into the one-button second row lands on b2, so the grid
        // position reads column 0, row 1.
        Boot.Press("<Keyboard>/downArrow");
        Assert.True(b[2].IsEntered && !b[1].IsEntered);
        Boot.Press("<Keyboard>/enter");
        Assert.Same(b[2], pressed);
        Assert.Equal(new Vector2Int(0, 1), grid.GetPosition());
        main.GetCurrentButton(out var stillMain);
        Assert.Same(mainButton, stillMain);

        // Moving the mouse drops the key selection; hover and click take over.
        MouseTo(new Vector2(300, 200));
        // A mouse move switches to mouse mode and clears the key selection.
        Assert.True(InputService.Instance.IsMousingMenus);
        Assert.DoesNotContain(b, x => x.IsEntered);
        Engine.PointerEnter(b[1].gameObject);
        Assert.True(b[1].IsEntered);
        Boot.Press("<Mouse>/leftButton");
        Assert.Same(b[1], pressed);

        // A gamepad moves the selection again and the key hints switch to it.
        Engine.Move("<Gamepad>/dpad", new Vector2(-1, 0));
        Frame();
        Engine.Move("<Gamepad>/dpad", Vector2.zero);
        Frame();
        Assert.False(InputService.Instance.IsMousingMenus);
        Assert.True(b[0].IsEntered && !b[1].IsEntered);
        Assert.Equal(PadSouthIcon, hint.text.text);

        // Closing the menu gives the keys back to the menu under it.
        grid.TurnOff();
        Engine.Move("<Gamepad>/dpad", new Vector2(0, -1));
        Frame();
        main.GetCurrentButton(out var moved);
        Assert.NotSame(mainButton, moved);
        Assert.True(moved.IsEntered);
    }

    [Fact]
    public void MenuNavigation_VerticalWrapsHorizontalStopsScrollGridScrollsRadialPicksByAngle()
    {
        Boot.Start();
        // The main menu is turned off so that only the menus built here respond.
        UnityEngine.Object.FindAnyObjectByType<MainMenu>().TurnOff();
        var canvas = Canvas();
        var vertical = Scenes.Add<VerticalListMenu>(canvas.transform);
        var v = Buttons(vertical.transform, 3);
        vertical.buttons.AddRange(v);
        var horizontal = Scenes.Add<HorizontalListMenu>(canvas.transform);
        var h = Buttons(horizontal.transform, 2);
        horizontal.buttons.AddRange(h);
        var scroll = Scenes.Add<BaseScrollGridMenu>(canvas.transform);
        // A 100 high view over two 100 high slots stacked 100 apart starts by showing only the
        // first slot.
        scroll.scrollView.sizeDelta = new Vector2(300, 100);
        var s = Buttons(scroll.content, 2);
        for (int i = 0; i < 2; i++)
        {
            s[i].rectTransform.sizeDelta = new Vector2(100, 100);
            s[i].rectTransform.anchoredPosition = new Vector2(0, -100 * i);
            scroll.buttonRows.Add(new BaseButtonGroup { items = new System.Collections.Generic.List<BaseButton> { s[i] } });
        }
        var radial = Scenes.Add<BaseRadialMenu>(canvas.transform);
        var r = Buttons(radial.transform, 4);
        radial.buttons.AddRange(r);
        // The radial menu stays inactive until its own part of the test.
        radial.gameObject.SetActive(false);
        canvas.SetActive(true);

        // Kept across disables, the selection shows again when the menu is turned back on.
        Set(vertical, "_deselectOnDisable", false);
        vertical.TurnOn();
        Frame();
        Assert.True(v[0].IsEntered);
        // Up from the first of three buttons wraps to the last.
        Boot.Press("<Keyboard>/upArrow");
        Assert.True(v[2].IsEntered && !v[0].IsEntered);
        vertical.TurnOff();
        vertical.TurnOn();
        Frame();
        Assert.True(v[2].IsEntered && !v[0].IsEntered);
        vertical.TurnOff();

        horizontal.TurnOn();
        Frame();
        // Unlike the vertical list, this menu starts with nothing selected.
        Assert.DoesNotContain(h, x => x.IsEntered);
        // Whatever the first press selects, three rights on two buttons end on the last one, so
        // the row stops at its end and does not wrap.
        Boot.Press("<Keyboard>/rightArrow");
        Boot.Press("<Keyboard>/rightArrow");
        Boot.Press("<Keyboard>/rightArrow");
        Assert.True(h[1].IsEntered && !h[0].IsEntered);
        horizontal.TurnOff();

        // A slot below the visible area scrolls the content up to show it with a margin.
        scroll.TurnOn();
        Frame();
        Assert.Equal(0f, scroll.content.anchoredPosition.y);
        Boot.Press("<Keyboard>/downArrow");
        Boot.Run(0.3f);
        Assert.True(s[1].IsEntered);
        Assert.Equal(140f, scroll.content.anchoredPosition.y, 3);
        scroll.TurnOff();

        // The radial menu picks the slice the stick points at; Accept presses it.
        BaseButton pressed = null;
        foreach (var button in r) button.OnPressed += p => pressed = p;
        // Activating the radial menu here runs its start-up with the four buttons already listed.
        radial.gameObject.SetActive(true);
        Frame();
        // Slices follow the stick's angle from +x: up at 90 degrees selects r[1] and left at 180
        // degrees selects r[2].
        Engine.Move("<Gamepad>/leftStick", new Vector2(0, 1));
        Frame();
        Assert.True(r[1].IsEntered);
        Engine.Move("<Gamepad>/leftStick", new Vector2(-1, 0));
        Frame();
        Assert.True(r[2].IsEntered && !r[1].IsEntered);
        Boot.Press("<Gamepad>/buttonSouth");
        Assert.Same(r[2], pressed);
        // Just below the +x axis is past the last boundary and wraps to the first slice.
        Engine.Move("<Gamepad>/leftStick", new Vector2(1, -0.1f));
        Frame();
        Assert.True(r[0].IsEntered && !r[2].IsEntered);
        Engine.Move("<Gamepad>/leftStick", Vector2.zero);
        Frame();
        Assert.DoesNotContain(r, x => x.IsEntered);
    }

    [Fact]
    public void MenuNavigation_RumblesOnlyWithVibrationOn()
    {
        Boot.Start();
        // The screenshake runs in an area with a following camera placed 10 units back.
        Area("ShakeRoom", root => Scenes.Add<CameraFollow>(root, "Camera").cam.transform.position = new Vector3(0, 0, -10));

        SettingsService.Instance.SetVibration(false);
        new ScreenshakeCommand().Execute();
        Boot.Run(0.1f);
        Assert.Equal(0f, Gamepad.current.highFrequencyMotorSpeed);

        SettingsService.Instance.SetVibration(true);
        new ScreenshakeCommand().Execute();
        Boot.Run(0.1f);
        // With vibration on, the high-frequency motor runs at 0.15 a tenth of a second in, and is
        // back at 0 by 0.4 seconds.
        Assert.Equal(0.15f, Gamepad.current.highFrequencyMotorSpeed);
        Boot.Run(0.3f);
        Assert.Equal(0f, Gamepad.current.highFrequencyMotorSpeed);
    }

    // ---- fixture ----

    static void Frame() => Engine.Frame(1f / 30);

    static void MouseTo(Vector2 position)
    {
        // The frame step lets the new mouse position take effect before the next check.
        Engine.MousePosition(position);
        Frame();
    }

    /// <summary>
    /// A UI root, inactive while it is built, as a loaded scene's objects are.
    /// </summary>
    static GameObject Canvas()
    {
        var canvas = new GameObject("Canvas");
        // The canvas stays inactive until the test calls SetActive(true), so components added
        // meanwhile start up only once fully set.
        canvas.SetActive(false);
        return canvas;
    }

    static BaseButton[] Buttons(Transform parent, int count)
    {
        var buttons = new BaseButton[count];
        // The buttons are named Button0, Button1 and so on under the given parent.
        for (int i = 0; i < count; i++) buttons[i] = Scenes.Add<BaseButton>(parent, "Button" + i);
        return buttons;
    }

    /// <summary>
    /// A rebind button on binding 0 (keyboard) of the action.
    /// </summary>
    static RebindButton Rebind(Transform parent, InputAction action)
    {
        return Rebind(Scenes.Add<RebindButton>(parent, "Rebind" + action.name), action);
    }

    static RebindButton Rebind(RebindButton button, InputAction action)
    {
        // m_Action is private, so the action reference is set by reflection, and bindingId picks
        // binding 0 by its id.
        Set(button, "m_Action", InputActionReference.Create(action));
        button.bindingId = action.bindings[0].id.ToString();
        return button;
    }

    static void OpenPause()
    {
        // Escape opens the pause menu, and one second passes before any menu input.
        Boot.Press("<Keyboard>/escape");
        Assert.True(MenuService.Instance.pauseMenu.baseObject.activeSelf);
        Boot.Run(1f);
    }

    /// <summary>
    /// A gameplay area with a floor and the player, entered from the main menu.
    /// </summary>
    static InstanceArea Area(string name, Action<Transform> build)
    {
        var area = Boot.Area(name, root =>
        {
            Scenes.Add<SetInputOnStart>(root).dropdown = SetInputOnStart.InputType.Gameplay;
            var floor = new GameObject("Floor");
            floor.transform.SetParent(root);
            // The floor's top face is at y = -1.0 (centre -1.5, height 1) and spans 60 by 60.
            floor.transform.position = new Vector3(0, -1.5f, 0);
            floor.AddComponent<BoxCollider>().size = new Vector3(60, 1, 60);
            var player = Scenes.Add<PlayerUnit>(root, "Player");
            player.tag = "Player";
            player.characterController = player.gameObject.AddComponent<CharacterController>();
            player.interactionChecker = player.gameObject.AddComponent<InteractionChecker>();
            build(root);
        });
        InstanceService.ChangeInstance(area);
        // This waits until the area is current and the player exists, then one more second, before
        // the caller drives it.
        Boot.RunUntil(() => InstanceService.CurrentInstance == area && PlayerUnit.Instance != null);
        Boot.Run(1f);
        return area;
    }

    static void Set(object target, string field, object value)
    {
        // This finds only instance non-public fields declared on the runtime type, not private
        // fields of a base type. A missing field makes GetField return null, so the call throws a
        // NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static T Get<T>(object target, string field)
    {
        // Uses the same lookup as Set, with the value cast to T.
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
