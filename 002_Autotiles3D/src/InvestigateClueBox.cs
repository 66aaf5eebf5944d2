/*
 * Shows one clue slot of an investigation. The slot is either unknown, with a question icon and a
 * "???" label, or found, with a tick, the clue word, and colors that mark whether the clue adds an
 * item. A first reveal plays a star burst and pops the label in. The two stored positions are
 * where the menu places the box for the three-clue and four-clue layouts.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InvestigateClueBox : MonoBehaviour
{
    public RectTransform rectTransform;
    public Color foundColor;
    public Color mysteryColor;
    public Color itemColor;
    public Color itemColorText;
    public Sprite tickSprite;
    public Sprite questionSprite;
    public LocalizableTMPText textLabel;
    public Image boxImage;
    public Image iconImage;
    public InvestigateStarEffect starEffect;
    public Vector3 threePosition;
    public Vector3 fourPosition;

    public void SetMystery()
    {
        boxImage.color = mysteryColor;
        iconImage.sprite = questionSprite;
        // The menu counts a box as unfound while its key is exactly "???", so this literal must
        // match that check.
        textLabel.Key = "???";
        textLabel.color = Color.white;
    }

    public void SetFound(string wordKey, bool addsItem, bool firstTime = true)
    {
        boxImage.color = addsItem ? itemColor : foundColor;
        textLabel.color = addsItem ? itemColorText : Color.white;
        iconImage.sprite = tickSprite;
        textLabel.Key = wordKey;

        // A first reveal pops the label from 30% to full size over 0.15 s with an overshoot. A
        // repeat reveal sets full size at once, clearing any scale left from an earlier pop.
        if (firstTime)
        {
            starEffect.AnimateStars();
            textLabel.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            textLabel.transform.DOScale(1f, 0.15f).SetEase(Ease.OutBack).SetUpdate(true);
        }
        else
        {
            textLabel.transform.localScale = Vector3.one;
        }
    }
}
