/*
 * Holds two demo-menu behaviours. DemoEndButtons wires its wishlist, exit and quack buttons while
 * enabled and maps Accept, Decline and Left to the same actions, with quacks limited by a cooldown
 * counted in unscaled time. DemoMenuLinkButton opens its configured link when pressed, shows a
 * background image while hovered, and reacts to Accept only while the pointer is over it.
 */
using DG.Tweening;
using FMODUnity;
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class DemoEndButtons : MenuInput {
    public BaseButton wishlistButton;
    public BaseButton exitButton;
    public BaseButton quackButton;

    public Transform duckTransform;

    private float _quackCooldown = 0.44f;
    private float _quackTimer;

    /// <summary>
    /// Handlers are added here and removed in OnDisable, so each button holds them only while the
    /// menu is enabled.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();

        wishlistButton.OnPressed += Wishlist;
        exitButton.OnPressed += Exit;
        quackButton.OnPressed += Quack;
    }

    protected override void OnDisable() {
        base.OnDisable();

        wishlistButton.OnPressed -= Wishlist;
        exitButton.OnPressed -= Exit;
        quackButton.OnPressed -= Quack;
    }

    protected override void AcceptDown() {
        base.AcceptDown();
        Wishlist(null);
    }

    protected override void DeclineDown() {
        base.DeclineDown();
        Exit(null);
    }

    protected override void LeftDown() {
        base.LeftDown();
        Quack(null);
    }

    private void Wishlist(BaseButton button) {
        // Opens the Steam store page for the game
        Application.OpenURL("https://store.steampowered.com/app/2637990/");
    }

    /// <summary>
    /// The item menu is closed before the switch to the main menu.
    /// </summary>
    private void Exit(BaseButton button) {
        MenuService.Instance.getItemMenu.CloseMenu();
        InstanceService.ChangeToMainMenu(true);
    }

    private void Quack(BaseButton button) {
        // A quack is ignored while the timer is above zero. With the 0.44 s cooldown, two presses
        // 0.2 s apart give one quack. The scale shake is completed before it restarts, so the duck
        // returns to its base scale first.
        if (_quackTimer <= 0) {
            AudioService.Instance.PlaySound("audio_char_duck_quack");
            _quackTimer = _quackCooldown;

            _squeezeTween?.Kill(true);
            _squeezeTween = duckTransform.DOShakeScale(0.5f, 0.1f).SetUpdate(true);
        }
    }

    DG.Tweening.Tween _squeezeTween;

    /// <summary>
    /// The cooldown counts down on unscaled time and stops at zero, so it keeps running while the
    /// time scale is zero.
    /// </summary>
    protected override void Update() {
        base.Update();
        if (_quackTimer > 0f) {
            _quackTimer = Mathf.Max(0, _quackTimer - Time.unscaledDeltaTime);
        }
    }
}

public class DemoMenuLinkButton : SettingsMenuPushButton {
    public Image textBG;
    public string link = "https://store.steampowered.com/app/2637990/";

    void Start() {
    }

    public override void OnButtonPressed() {
        base.OnButtonPressed();
        Application.OpenURL(link);
    }

    public override void OnPointerEntered() {
        base.OnPointerEntered();
        if (textBG != null) {
            textBG.enabled = true;
        }

        // The navigate sound plays only for buttons whose object name contains that word.
        if (name.Contains("Discord")) {
            AudioService.Instance.PlaySound("audio_ui_general_navigate");
        }
    }

    public override void OnPointerExited() {
        base.OnPointerExited();
        if (textBG != null) {
            textBG.enabled = false;
        }
    }

    /// <summary>
    /// Accept triggers the press only while hovered; otherwise the base handler is skipped as well.
    /// </summary>
    protected override void AcceptDown() {
        if (IsEntered) {
            base.AcceptDown();
            OnButtonPressed();
        }
    }
}
