/*
 * Player-controlled unit: a single instance moves by input unless on a path, quacks, shows an idle
 * animation after standing still, and turns itself and NPCs toward what it interacts with. Input
 * handlers feed TryInteractWithObject, which cancels any path and, for talks, turns the NPC toward
 * the player until DialogueService reports the conversation ended. It also respawns at
 * lastTeleportPosition after falling below y -10 and pushes non-kinematic rigidbodies it walks
 * into.
 */
using System.Linq;
using IxviVex;
using DG.Tweening;
using UnityEngine;
using IxviVex.InputSystem;

public class PlayerUnit : MovingUnit
{
	public CustomPather pather;
	public SpriteAnimator spriteAnimator;

	public Sprite normalSprite;
	public Sprite idleSprite;
	public Sprite quackSprite;
	public Transform followerPosition;
	
	public static PlayerUnit Instance;

	private bool _canQuack = true;
	public static System.Action OnQuack;
	private float _idleTimeMax = 20;

	/// <summary>
	/// Static, so it outlives this instance; used as the respawn and default teleport target.
	/// </summary>
	public static Vector3 lastTeleportPosition;
	
	public InteractionChecker interactionChecker;
	public EmotionHandler emotionHandler;
	private Sequence _quackSequence;
	private Sequence _idleSequence;
	private bool _isIdling;
	private float _idleCapacitor;
	private NPCUnit _talkingUnit;
	private FacingDirection _talkingNpcDirection;
	private float _pushForce = 1f;

	void Awake()
	{
		// A second player destroys its own GameObject and skips the rest of Awake.
		if (Instance == null)
			Instance = this;
		else
		{
			Destroy(gameObject);
			return;
		}

		// Taken from the spawn position only while it still equals Vector3.zero, so a stored
		// position is kept.
		if (lastTeleportPosition == Vector3.zero)
		{
			lastTeleportPosition = transform.position;
		}
	}
	
	protected override void Start()
	{
		if (InstanceService.CurrentInstance.Outside)
		{
			// Set before base.Start so _currentSpeed starts at the outdoor speed.
			movementSpeed = 6.5f;
		}
		base.Start();
		
		EnableInput();
	}

	protected override void LateInspectDown()
	{
		if (_canQuack && !MenuService.Instance.IsInMenu())
		{
			ResetIdle();
			_canQuack = false;
			AudioService.Instance.PlaySound("audio_char_duck_quack");
			spriteAnimator.ChangeSprite(quackSprite);
			OnQuack?.Invoke();
			_quackSequence?.Kill();
			// The quack sprite shows for 0.2 seconds, then a random 0.3 to 0.8 second wait
			// follows, so quacks are 0.5 to 1.0 second apart.
			_quackSequence = DOTween.Sequence();
			_quackSequence.AppendInterval(0.2f);
			_quackSequence.Append(DOVirtual.DelayedCall(0, () => { spriteAnimator.ChangeSprite(normalSprite); }));
			_quackSequence.AppendInterval(Random.Range(0.3f, 0.8f));
			_quackSequence.OnComplete(() => { _canQuack = true; });
		}
	}

	protected override void Update()
	{
		base.Update();
		
		if (!_isIdling)
		{
			// Idle time only builds in the Gameplay action map with input under squared 0.1; after
			// 20 seconds, and not mid-quack, the idle sprite shows for 10 seconds.
			if (InputService.Instance.PlayerInput.currentActionMap.name == "Gameplay" && _movementDirection.sqrMagnitude < 0.1f)
			{
				_idleCapacitor += Time.deltaTime;
			}
			else
			{
				_idleCapacitor = 0;
			}

			if (_idleCapacitor >= _idleTimeMax && _canQuack)
			{
				_idleCapacitor = 0;
				_isIdling = true;
				AudioService.Instance.PlaySound("audio_char_duck_idle");
				spriteAnimator.ChangeSprite(idleSprite);
				_idleSequence?.Kill();
				_idleSequence = DOTween.Sequence();
				_idleSequence.AppendInterval(10);
				_idleSequence.OnComplete(() =>
				{
					spriteAnimator.ChangeSprite(normalSprite);
					_isIdling = false;
				});
			}
		}
		else if (_movementDirection.sqrMagnitude > 0.1f || OnPath)
		{
			ResetIdle();
		}
	}

	private void ResetIdle()
	{
		if (_isIdling)
		{
			spriteAnimator.ChangeSprite(normalSprite);
		}
		_idleCapacitor = 0;
		_idleSequence?.Kill(true);
		_isIdling = false;
	}

	public void StopPath()
	{
		if (OnPath)
		{
			CancelPath(true);
		}
	}
	
	protected override Vector3 GetMoveDirection()
	{
		// Falling below y -10 respawns the unit at lastTeleportPosition.
		if (transform.position.y < -10)
		{
			TeleportToPosition(lastTeleportPosition, LastFacingDirection);
		}
		
		// Input above squared 0.25 cancels a path, except during cutscenes and dialogue.
		if (OnPath && !TriggerService.InCutscene && !DialogueService.InDialogue && _movementDirection.sqrMagnitude > 0.25)
		{
			CancelPath();
		}

		if (OnPath)
		{
			return base.GetMoveDirection();
		}
		else
		{
			// Input y maps to world z.
			return new Vector3(_movementDirection.x, 0, _movementDirection.y);
		}
	}

	protected override void InteractUp()
	{
		ResetIdle();
		TryInteractWithObject(InteractObject.InteractType.Talk);
	}

	protected override void InspectDown()
	{
		ResetIdle();
		TryInteractWithObject(InteractObject.InteractType.Inspect);
	}

	protected override void EvidenceUp()
	{
		ResetIdle();
		TryInteractWithObject(InteractObject.InteractType.Evidence);
	}

	public void TryInteractWithObject(InteractObject.InteractType interactType)
	{
		if (DisableMovement)
		{
			return;
		}
		
		if (OnPath)
		{
			CancelPath();
		}

		// Turning only follows a successful DoAction; Talk also turns the NPC, Evidence turns only
		// the player, Inspect turns nobody.
		if (interactionChecker.CurrentTrigger != null &&
			!InteractObject.DisabledInteraction &&
			interactionChecker.CurrentTrigger.DoAction(interactType))
		{
			AudioService.Instance.PlaySound("audio_ui_general_move_click");
			if (interactType == InteractObject.InteractType.Talk)
			{
				TryTurnNpc(true);
			}
			else if (interactType == InteractObject.InteractType.Evidence)
			{
				TryTurnNpc(false);
			}
		}
	}

	private void TryTurnNpc(bool isTalk)
	{
		if (interactionChecker.CurrentTrigger != null)
		{
			var directionToFace = GetDirectionFromVector3(interactionChecker.CurrentTrigger.transform.position - transform.position);
				
			SetFacingDirection(directionToFace);
			LastFacingDirection = directionToFace;

			if (isTalk)
			{
				TryTurningNpcToTalk();
			}
		}
	}

	/// <summary>
	/// Expects a current trigger; the NPC is looked up on the trigger's parent, and its facing
	/// before the talk is saved for ReturnNpcDirection.
	/// </summary>
	public void TryTurningNpcToTalk()
	{
		if (interactionChecker.CurrentTrigger.transform.parent != null)
		{
			_talkingUnit = interactionChecker.CurrentTrigger.transform.parent.GetComponent<NPCUnit>();
			if (_talkingUnit != null)
			{
				_talkingNpcDirection = _talkingUnit.currentDirection;
				var directionToFace =
					GetDirectionFromVector3(transform.position - interactionChecker.CurrentTrigger.transform.position);
				_talkingUnit.SetDirectionForConversation(directionToFace);
				if (_talkingUnit.dialogueCharacter != null)
				{
					SuspectService.SetMet(_talkingUnit.dialogueCharacter);
				}
				DialogueService.OnEndedConversation += ReturnNpcDirection;
			}
		}
	}

	private void ReturnNpcDirection()
	{
		// Unsubscribing here makes the restore run once per conversation it was added for.
		MenuService.Instance.OnCloseInterrogateMenu -= ReturnNpcDirection;
		DialogueService.OnEndedConversation -= ReturnNpcDirection;
		if (_talkingUnit != null)
		{
			_talkingUnit.SetDirectionForConversation(_talkingNpcDirection);
		}
	}

	/// <summary>
	/// Turns toward CrocUnit.Instance, or away with faceAway, by the sign of x only.
	/// </summary>
	public void TurnToFaceFollower(bool faceAway = false)
	{
		var toFollower = CrocUnit.Instance.transform.position - transform.position;
		if (faceAway)
			toFollower = -toFollower;
		var directionToFace = GetDirectionFromVector3(toFollower);
		
		SetFacingDirection(directionToFace);
		LastFacingDirection = directionToFace;
	}

	public override void TeleportToPosition(Vector3 position, FacingDirection newDirection)
	{
		// A position equal to Vector3.one is replaced with lastTeleportPosition.
		if (position == Vector3.one)
		{
			position = lastTeleportPosition;
		}
		characterController.enabled = false;
		interactionChecker.ClearAll();
		base.TeleportToPosition(position, newDirection);
	}

	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Slow contact, squared speed under 0.5, pushes nothing.
		if (characterController.velocity.sqrMagnitude < 0.5f)
		{
			return;
		}
		
		var body = hit.collider.attachedRigidbody;
		
		if (body != null && !body.isKinematic)
		{
			Vector3 pushDir = hit.gameObject.transform.position - transform.position;
			pushDir.y = 0;
			pushDir.Normalize();
			// Each axis is rounded, so pushes run along axes or diagonals: (0.8, 0, 0.6) becomes
			// (1, 0, 1) and (0.3, 0, 0.95) becomes (0, 0, 1).
			pushDir.x = Mathf.Round(pushDir.x);
			pushDir.z = Mathf.Round(pushDir.z);
			body.AddForce(pushDir * _pushForce, ForceMode.Impulse);
			
			var pushable = body.GetComponent<IPushable>();
			
			if (pushable != null)
			{
				// The pushable receives the unit's squared smoothed velocity.
				pushable.OnPush(_velocity.sqrMagnitude);
			}
		}
	}
}
