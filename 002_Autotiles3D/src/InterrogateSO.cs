/*
 * Holds one interrogation's questions as three parallel lists that are read with the same index.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SYRINIA/InterrogateSO")]
public class InterrogateSO : ScriptableObject
{
    public List<TextAsset> conversations;
    public List<Sprite> sprites;
    public List<StateCheck> canAskChecks;

    /// <summary>
    /// Returns true when some conversation has never been played and its check at the same index
    /// passes. For example, if one conversation was played once and another is unplayed with a
    /// passing check, the result is true.
    /// </summary>
    public bool IsThereAvailableConversation()
    {
        for (int i = 0; i < conversations.Count; i++)
        {
            if (DialogueService.Instance.GetConversationPlays(conversations[i].name) < 1 && canAskChecks[i].Output())
            {
                return true;
            }
        }

        return false;
    }
}
