/*
 * Each frame, makes an image maskable and hides a text once the content's anchored y passes 17,
 * and reverses this at 17 or below. The comparison skips writes when nothing changed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MaskOnContentHeight : MonoBehaviour
{
    public RectTransform content;
    public Image image;
    public TextMeshProUGUI text;

    private void Update()
    {
        var mask = content.anchoredPosition.y > 17f;
        if (mask != image.maskable)
        {
            image.maskable = mask;
            text.enabled = !mask;
        }
    }
}
