/*
 * Runs a tabbed menu whose tabs are the TopBarButtons in subMenuButtons. On enable it indexes and
 * subscribes the buttons and re-selects the last open tab without sound, or tab 0 the first time.
 * Clicks, left and right input and the optional arrow buttons all lead to SwitchMenu, which swaps
 * the chosen tab and reports the new index through OnSwitchSubMenu. Start, decline and, when
 * closeOnTab is set, the player-menu input all request a close through OnClose.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using IxviVex.InputSystem;
using DG.Tweening;
using System;

public class TopBarMenu : MenuInput
{
    public CanvasGroup canvasGroup;
    public RectTransform rectTransform;
    public List<TopBarButton> subMenuButtons;

    protected bool closeOnTab = true;

    public Action OnClose;

    public Action<int> OnSwitchSubMenu;

    /// <summary>
    /// Stays -1 until the first switch, and is kept through disable so reopening returns to the
    /// same tab.
    /// </summary>
    protected int _currentSubMenu = -1;

    public BaseButton leftButton;
    public BaseButton rightButton;

    protected Sequence _switchSequence;

    protected override void OnEnable()
    {
        base.OnEnable();

        int index = 0;
        foreach (var button in subMenuButtons)
        {
            // A button's index is its list position with y 0; ClickedMenuButton uses GetIndex().x
            // as the tab number.
            button.SetupIndex(new Vector2Int(index, 0));
            button.OnPressed += ClickedMenuButton;
            index++;
        }

        if (_currentSubMenu == -1)
            SwitchMenu(0, false);
        else
            SwitchMenu(_currentSubMenu, false);

        if (leftButton != null)
            leftButton.OnPressed += GoLeft;

        if (rightButton != null)
            rightButton.OnPressed += GoRight;

    }

    protected override void OnDisable()
    {
        base.OnDisable();
        _switchSequence?.Kill(true);
        foreach (var button in subMenuButtons)
            button.OnPressed -= ClickedMenuButton;

        if (leftButton != null)
            leftButton.OnPressed -= GoLeft;

        if (rightButton != null)
            rightButton.OnPressed -= GoRight;
    }

    void ClickedMenuButton(BaseButton button)
    {
        var position = button.GetIndex();
        // Clicking the tab that is already open does nothing, so no sound plays and no event
        // fires.
        if (position.x != _currentSubMenu)
            SwitchMenu(position.x, true);
    }

    public virtual void SwitchMenu(int menu, bool playSound = true, int direction = 0)
    {
        if (_currentSubMenu != -1)
            subMenuButtons[_currentSubMenu].Unchosen();

        _currentSubMenu = menu;

        subMenuButtons[_currentSubMenu].Chosen();
        if (playSound)
            AudioService.Instance.PlaySound("audio_ui_book_change_tab");

        OnSwitchSubMenu?.Invoke(_currentSubMenu);
    }

    protected override void LeftDown()
    {
        base.LeftDown();
        int newMenu = _currentSubMenu - 1;
        // Wraps around: with 3 tabs, left from 0 goes to 2 and right from 2 goes to 0. With a
        // single tab the new index equals the current one, so no switch happens.
        if (newMenu < 0)
            newMenu = subMenuButtons.Count - 1;

        if (newMenu != _currentSubMenu)
            SwitchMenu(newMenu, true, -1);
    }

    protected override void RightDown()
    {
        base.RightDown();
        int newMenu = _currentSubMenu + 1;
        if (newMenu >= subMenuButtons.Count)
            newMenu = 0;

        if (newMenu != _currentSubMenu)
            SwitchMenu(newMenu, true, 1);
    }

    protected override void StartDown()
    {
        base.StartDown();
        CloseMenu();
    }

    protected override void PlayerMenuDown()
    {
        base.PlayerMenuDown();
        if (closeOnTab)
            CloseMenu();
    }
    
    protected override void DeclineDown()
    {
        base.DeclineDown();
        CloseMenu();
    }

    protected virtual bool CloseMenu()
    {
        
        // Closing is refused while the shared confirm dialog is visible; the return value tells
        // overrides whether OnClose fired.
        if (!MenuService.Instance.confirmMenu.baseObject.activeSelf)
        {
            OnClose?.Invoke();
            return true;

        }
        return false;
    }

    void GoLeft(BaseButton button)
    {
        LeftDown();
    }

    void GoRight(BaseButton button)
    {
        RightDown();
    }
}
