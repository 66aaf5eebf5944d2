/*
 * A yes/no confirmation popup whose labels are set by localization key through Setup. It reports
 * the choice through OnConfirmClosed after hiding its base object. Button handlers are attached on
 * enable and removed on disable, so they are never attached twice.
 */
using System;
using IxviVex.InputSystem;
using UnityEngine;

public class ConfirmMenu : HorizontalListMenu
{
    public Action<bool> OnConfirmClosed;
    public LocalizableTMPText messageText;
    public LocalizableTMPText yesText;
    public LocalizableTMPText noText;
    /// <summary>
    /// This is static, so the most recent close of any confirm menu sets it: true for the decline
    /// or start key, false for a button press.
    /// </summary>
    public static bool ClosedByKey;

    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (BaseButton button in buttons)
        {
            button.OnPressed += ButtonPressed;
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        foreach (BaseButton button in buttons)
        {
            button.OnPressed -= ButtonPressed;
        }
    }

    public void Setup(string message = "SaveLoad.ConfirmSave", string yes="SaveLoad.Yes", string no = "SaveLoad.No")
    {
        messageText.Key = message;
        yesText.Key = yes;
        noText.Key = no;
    }

    protected override void ButtonPressed(BaseButton button)
    {
        ClosedByKey = false;
        baseObject.SetActive(false);
        // The button at index x 1 counts as yes; any other button answers false.
        OnConfirmClosed?.Invoke(button.GetIndex().x == 1);
        AudioService.Instance.PlaySound("audio_ui_general_select");
    }
    
    protected override void DeclineDown()
    {
        ClosedByKey = true;
        baseObject.SetActive(false);
        OnConfirmClosed?.Invoke(false);
    }

    protected override void StartDown()
    {
        ClosedByKey = true;
        baseObject.SetActive(false);
        OnConfirmClosed?.Invoke(false);
    }
}
