/*
 * Fills one interrogation entry. The sprite shows only if the state check passes, otherwise a
 * question mark shows, and finished entries are greyed and ticked.
 */
using UnityEngine;
using UnityEngine.UI;
using IxviVex.InputSystem;
using UnityEngine.EventSystems;

public class InterrogateButton : BaseButton
{
    public Image assetImage;
    public Image questionMark;
    public Image tickImage;
    public TextAsset conversation;

    public void Setup(Sprite sprite, TextAsset conversationFile, StateCheck check, bool done)
    {
        assetImage.sprite = sprite;
        conversation = conversationFile;
        var checkPassed = check.Output();
        assetImage.enabled = checkPassed;
        questionMark.enabled = !checkPassed;
        // The grey tint and tick follow done regardless of whether the check passed.
        assetImage.color = done ? Color.grey : Color.white;
        tickImage.enabled = done;
    }
}
