/*
 * Scrolls a credits panel upward every frame on unscaled time, faster while inputs are held, and
 * blocks the pause and player menus while enabled. In main-menu mode the close button, decline or
 * start closes it and turns the given menu back on. Otherwise, reaching the bottom of the scroll
 * view sets a story flag and changes instance to the end area, once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using IxviVex.InputSystem;

public class CreditsScroll : MenuInput
{
    public RectTransform content;

    public BaseButton closeButton;

    public MenuInput menu;

    public InstanceArea endArea;

    public ScrollRect scrollRect;

    public bool isMainMenu = true;

    private int _scrollSpeed = 140;

    bool _changingScene = false;

    protected override void OnEnable()
    {
        base.OnEnable();
        if (isMainMenu)
        {
            closeButton.OnPressed += CloseMenu;
        }
        // Resets the content to its top position, so the credits start from the beginning each
        // time they are enabled.
        content.anchoredPosition = new Vector2(0f, 0f);

        EnableInput();
        MenuService.PauseMenuUsable = false;
        MenuService.PlayerMenuUsable = false;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (isMainMenu)
        {
            closeButton.OnPressed -= CloseMenu;
        }
        MenuService.PauseMenuUsable = true;
        MenuService.PlayerMenuUsable = true;
    }

    protected override void Update()
    {
        base.Update();
        // Worked values: no direction gives 1; full down (y = -1) gives 7; full up (y = 1) gives
        // -5, which scrolls backward. Holding accept or decline adds 6, so neutral plus accept
        // gives 7.
        float speedModifier = 1f + (_movementDirection.y * -6f);
        speedModifier += (_acceptDown || _declineDown) ? 6f : 0f;
        content.anchoredPosition += new Vector2(0f, _scrollSpeed * Time.unscaledDeltaTime * speedModifier);

        // The 0.016 threshold counts as the bottom of the scroll view; _changingScene makes the
        // instance change fire only once.
        if(!isMainMenu && !_changingScene && scrollRect.verticalNormalizedPosition <= 0.016f)
        {
            _changingScene = true;
            BoolService.SetBool("b_act4_final_started", true);
            InstanceService.ChangeInstance(endArea, Vector3.zero, -1, false, null, false);
        }
    }

    protected override void DeclineDown()
    {
        base.DeclineDown();
        if (isMainMenu)
        {
            CloseMenu(null);
        }
    }

    protected override void StartDown()
    {
        base.StartDown();
        if (isMainMenu)
        {
            CloseMenu(null);
        }
    }

    void CloseMenu(BaseButton button)
    {
        AudioService.Instance.PlaySound("audio_ui_general_back", Vector3.zero);
        // Hides the base class's object before turning the other menu on.
        baseObject.SetActive(false);
        menu.TurnOn();
    }
}
