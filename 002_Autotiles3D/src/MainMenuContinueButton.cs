/*
 * On press, starts the fade animation, hides the parent menu and loads save slot 0 after a 0.6
 * second delay.
 */
using UnityEngine;
using DG.Tweening;

public class MainMenuContinueButton : MainMenuButton
{
    public override void OnButtonPressed()
    {
        base.OnButtonPressed();
        FadeAnimation.Instance.Play(0.5f);
        transform.parent.gameObject.SetActive(false);
        DOVirtual.DelayedCall(0.6f, () => {
            SaveService.LoadSave(0);
        });
    }
}
