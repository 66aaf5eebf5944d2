/*
 * Shows one toast that slides in from the left, waits, slides back out, then reports completion
 * and destroys itself. Setup builds the localised text and starts the slide. MoveUp shifts the box
 * 150 units higher, either at once or over 0.4 seconds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class NotificationBox : MonoBehaviour
{
    public RectTransform rectTransform;
    public LocalizableTMPText infoText;

    private Sequence _showSequence;
    private Sequence _moveUpSequence;

    public Action<NotificationBox> OnComplete;

    private void OnDisable()
    {
        _moveUpSequence?.Kill();
        _showSequence?.Kill();
    }

    public void Setup(NotificationData data)
    {
        // By default the localised info is wrapped in a font tag and followed by the "added"
        // message. The achievement action replaces this text, without the font tag, and tints the
        // background green.
        infoText.Key = "<font=\"MochiyPopOne-Regular SDF\" > " + LocalizationService.GetLocalisedText(data.info, false) + "</font> " + LocalizationService.GetLocalisedText("Menu.Notify.Added", false);
        if(data.action == "Notify.Achievement")
        {
            infoText.Key = LocalizationService.GetLocalisedText(data.info, false) + LocalizationService.GetLocalisedText("Menu.Notify.Achievement", false);
            GetComponent<Image>().color = new Color(68f / 255f, 87f / 255f, 36f / 255f, 1);
        }

        // The start x of -550 is also the exit x. The box slides to -90 in 0.4 s, holds for 4.5 s
        // and slides back in 0.4 s, so it stays up 5.3 s in all.
        rectTransform.anchoredPosition = new Vector2(-550, -150);
        AudioService.Instance.PlaySound("audio_ui_ticker_getClue");
        _showSequence = DOTween.Sequence().SetUpdate(true);

        _showSequence.Append(rectTransform.DOAnchorPosX(-90, 0.4f));
        _showSequence.AppendInterval(4.5f);
        _showSequence.Append(rectTransform.DOAnchorPosX(-550, 0.4f));
        // The callback runs before Destroy, so the listener still gets a live reference to this
        // box.
        _showSequence.OnComplete(() => { OnComplete?.Invoke(this); Destroy(gameObject); });
    }

    public void MoveUp(bool instant)
    {
        // Killing with complete set to true jumps any running move to its end first. Otherwise a
        // quick second call would add 150 to a half-way y and lose part of the first shift.
        _moveUpSequence?.Kill(true);

        if(instant)
        {
            rectTransform.anchoredPosition += new Vector2(0, 150);
        }
        else
        {
            _moveUpSequence = DOTween.Sequence();
            _moveUpSequence.Append(rectTransform.DOAnchorPosY(rectTransform.anchoredPosition.y + 150, 0.4f));
        }
    }
}
