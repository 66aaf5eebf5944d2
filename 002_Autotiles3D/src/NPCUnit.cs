/*
 * Registers an NPC by GameObject name for saving, saves and restores its position and
 * conversation, and may pause its path walking for a short random time at each path step. Start
 * runs the conversation changer only if Load has not already run it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class NPCUnit : MovingUnit
{
	public static Dictionary<string, NPCUnit> savableNPCs = new Dictionary<string, NPCUnit>();

	public InteractObject interact;
	public ChangeConversationOnStart conversationChanger;
	private bool _loaded;

	public EmotionHandler emotionHandler;
	public DialogueCharacter dialogueCharacter;
	private Tween _pausePathTween;
	private float PauseOnPathChance;
	private float PausePathTimeMin = 1f;
	private float PausePathTimeMax = 2f;
	public Transform PlayerWalkPosition;

	void Awake()
	{
		// A duplicate name is not registered, so only the first unit with that name is saved.
		if (!savableNPCs.ContainsKey(name))
		{
			savableNPCs.Add(name, this);
		}
		else
		{
			DebugService.Log($"duplicate name: {name}! Object data will be not be saved.");
		}
	}

	protected override void Start()
	{
		base.Start();
		
		if (!_loaded && conversationChanger != null)
		{
			conversationChanger.ChangeConversation();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		OnPathIncremented += PausePath;
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		OnPathIncremented -= PausePath;
	}

	private void PausePath()
	{
		if (Random.Range(0f, 1f) < PauseOnPathChance)
		{
			OnPathPaused = true;
			// Killing the old tween keeps a single resume timer; the unit resumes after 1 to 2
			// seconds.
			_pausePathTween?.Kill();
			_pausePathTween = DOVirtual.DelayedCall(Random.Range(PausePathTimeMin, PausePathTimeMax),
				() =>
				{
					OnPathPaused = false;
					_pausePathTween = null;
				});
		}
		
	}
	private void OnDestroy()
	{
		// Removes the entry only if it is this unit, so destroying a duplicate leaves the first
		// one registered.
		if (savableNPCs.TryGetValue(name, out NPCUnit registered) && registered == this)
		{
			savableNPCs.Remove(name);
		}
	}
	public override SaveData Save()
	{
		// An empty name is stored when no conversation asset is set.
		return new NPCUnitData(transform.localPosition, interact.conversationAsset ? interact.conversationAsset.name : "");
	}

	public override void Load(SaveData data)
	{
		base.Load(data);
		NPCUnitData npcUnitData = (NPCUnitData) data;

		// The conversation is applied only if the interact object is active, but the changer, where
		// the unit has one, runs either way.
		if (interact.gameObject.activeSelf)
		{
			interact.SetConversation(npcUnitData.Conversation);
		}

		if (conversationChanger != null)
		{
			conversationChanger.ChangeConversation();
		}
		_loaded = true;
	}

	public void SetDirectionForConversation(FacingDirection direction)
	{
		SetFacingDirection(direction);
		LastFacingDirection = direction;
	}
}
