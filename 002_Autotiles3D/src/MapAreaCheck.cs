/*
 * Shows a map area's exclamation mark when the area is discovered and still has work. Discovered
 * is judged as in MapArea. Work means an inspection key missing from the completed set or a
 * conversation played fewer than once. It is evaluated only on enable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapAreaCheck : MonoBehaviour
{
    private void OnEnable()
    {
        this.Setup();
    }

    private void Setup()
    {
        bool isDiscovered = InstanceService.CurrentInstance == this.area.area || InstanceService.InstanceSaves.ContainsKey(this.area.area.name);
        bool hasUnplayedConversation = false;
        bool hasIncompleteInspection = false;
        foreach (string key in this.inspections)
        {
            if (!InvestigateMenu.CompletedInspections.Contains(key))
            {
                hasIncompleteInspection = true;
                break;
            }
        }
        // Conversations are scanned only when every inspection is done, since one incomplete
        // inspection already decides the result; empty lists count as nothing left to do.
        if (!hasIncompleteInspection)
        {
            foreach (TextAsset textAsset in this.conversations)
            {
                if (DialogueService.Instance.GetConversationPlays(textAsset.name) < 1)
                {
                    hasUnplayedConversation = true;
                    break;
                }
            }
        }
        this.exclaimation.gameObject.SetActive(isDiscovered && (hasUnplayedConversation || hasIncompleteInspection));
    }

    public MapArea area;

    public List<string> inspections;

    public Image exclaimation;

    public List<TextAsset> conversations;
}
