/*
 * Shows one investigation word in a box colored for a clue word or a plain word. It can return the
 * word to the local position it had when Start ran.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InvestigateClueWord : MonoBehaviour
{
    public LocalizableTMPText wordLabel;
    public RectTransform rectTransform;
    public CanvasGroup canvasGroup;
    public Color normalColor;
    public Color clueColor;
    public Image box;

    private Vector3 _position;

    private void Start()
    {
        // The position is recorded only once, so later moves can be undone by ResetPosition.
        _position = transform.localPosition;
    }

    public void Setup(string key, bool clueWord)
    {
        wordLabel.Key = key;
        box.color = clueWord ? clueColor : normalColor;
    }

    public void ResetPosition()
    {
        transform.localPosition = _position;
    }
}
