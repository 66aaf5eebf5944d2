/*
 * Moves a UI selection cursor onto a target RectTransform and pulses its four corner claws. The
 * cursor snaps into place when it is hidden or when menus are being driven by the mouse; otherwise
 * it slides there over 0.15 seconds. Each move replaces the single DOTween sequence held in
 * _moveSequence, and ForceFinishMove jumps that sequence to its end state.
 */
using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;

public class GridMenuCursor : MonoBehaviour
{
    public RectTransform rectTransform;
    public RectTransform bottomLeftClaw;
    public RectTransform bottomRightClaw;
    public RectTransform topRightClaw;
    public RectTransform topLeftClaw;
    private Sequence _moveSequence;
    
    void Setup(RectTransform startTransformPos)
    {
        // Making the cursor the last sibling draws it on top of the buttons it frames.
        rectTransform.SetAsLastSibling();
        rectTransform.anchoredPosition = startTransformPos.anchoredPosition;
    }

    public void MovePosition(RectTransform newPosTransform)
    {
        // A visible cursor already at the target returns early, so repeated calls don't restart
        // the claw pulse; a hidden cursor always goes on so it gets shown.
        if (gameObject.activeSelf && newPosTransform.anchoredPosition == rectTransform.anchoredPosition) return;
        _moveSequence?.Kill();
        // SetUpdate(true) runs the sequence on unscaled time, so it still plays while
        // Time.timeScale is 0.
        _moveSequence = DOTween.Sequence().SetUpdate(true);
        if (!gameObject.activeSelf || InputService.Instance.IsMousingMenus)
        {
            gameObject.SetActive(true);
            Setup(newPosTransform);
        }
        else
        {
            _moveSequence.Append(rectTransform.DOAnchorPos(newPosTransform.anchoredPosition, 0.15f));
        }
        Vector3 targetScale = Vector3.one * 1.1f;
        bottomLeftClaw.localScale = targetScale;
         bottomRightClaw.localScale= targetScale;
         topRightClaw.localScale= targetScale;
        topLeftClaw.localScale= targetScale;
        // The shrink is appended after any slide, so the claws settle only once the cursor
        // arrives; the three Join calls make all four claws scale together from 1.1 to 0.9.
        _moveSequence.Append(bottomLeftClaw.DOScale(0.9f,0.25f));
        _moveSequence.Join(bottomRightClaw.DOScale(0.9f,0.25f));
        _moveSequence.Join(topRightClaw.DOScale(0.9f,0.25f));
        _moveSequence.Join(topLeftClaw.DOScale(0.9f,0.25f));

    }

    public void ForceFinishMove()
    {
        if (_moveSequence == null) return;
        // Kill(true) completes the tweens before killing them, leaving the cursor at its target
        // with the claws at 0.9.
        _moveSequence.Kill(true);
    }
}
