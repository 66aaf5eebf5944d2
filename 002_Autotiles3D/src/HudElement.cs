/*
 * Slides a HUD panel between a shown and a hidden anchored position when MenuService raises its
 * hide-HUD event. It listens only while enabled, and snaps straight to the hidden position if a
 * menu is already open when it is enabled. Any other change is animated by a DOTween sequence that
 * runs even when time scale is zero.
 */
using DG.Tweening;
using UnityEngine;

public class HudElement : MonoBehaviour
{
    public RectTransform rectTransform;
    public Vector2 hidePosition;
    public Vector2 showPosition;
    protected Sequence _hideSequence;
    private float _slideDuration = 0.3f;

    public bool HideInDialogue;

    private void OnEnable()
    {
        MenuService.Instance.OnHideHUD += Hiding;

        if(MenuService.Instance.IsInMenu())
        {
            rectTransform.anchoredPosition = hidePosition;
        }
    }

    private void OnDisable()
    {
        MenuService.Instance.OnHideHUD -= Hiding;
    }

    protected virtual void Hiding(bool hide)
    {
        // During a forced no-menu cutscene or in the main menu, only hide requests get through, so
        // the panel cannot be shown there.
        if (MenuService.Instance.CutsceneForceNoMenu || InstanceService.IsMainMenu())
        {
            if (!hide)
            {
                return;
            }
        }

        if (DialogueService.InDialogue && !HideInDialogue)
        {
            return;
        }

        // The previous slide is killed first, so two tweens never fight over the same anchored
        // position.
        _hideSequence?.Kill();
        _hideSequence = DOTween.Sequence().SetUpdate(UpdateType.Normal, true);

        _hideSequence.Append(rectTransform.DOAnchorPos(hide ? hidePosition : showPosition, _slideDuration));
    }
}
