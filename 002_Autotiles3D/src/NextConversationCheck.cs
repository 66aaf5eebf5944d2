/*
 * Pairs an optional StateCheck with the conversation to queue when that check passes.
 */
using UnityEngine;

[System.Serializable]
public class NextConversationCheck
{
    public StateCheck check;
    public TextAsset conversation;
}
