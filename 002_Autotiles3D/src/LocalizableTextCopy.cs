/*
 * Mirrors a localized text into another label: whenever copyText raises OnLocalizedText while this
 * is enabled, label gets the same string.
 */
using UnityEngine;
using TMPro;

public class LocalizableTextCopy : MonoBehaviour
{
    public LocalizableTMPText copyText;
    public TextMeshProUGUI label;

    private void OnEnable()
    {
        copyText.OnLocalizedText += Copy;
    }

    private void OnDisable()
    {
        copyText.OnLocalizedText -= Copy;
    }

    private void Copy()
    {
    	label.text = copyText.GetText().text;
    }
}
