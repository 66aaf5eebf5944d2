/*
 * Serializable save record adding a conversation name to the base position; the second constructor
 * copies both.
 */
using UnityEngine;

[System.Serializable]
public class NPCUnitData : BaseUnitData
{
	public string Conversation;
	public NPCUnitData(Vector3 position, string conversationName) : base(position)
	{
		Conversation = conversationName;
	}

	public NPCUnitData(NPCUnitData copy) : base(copy.Position)
	{
		Conversation = copy.Conversation;
	}
}
