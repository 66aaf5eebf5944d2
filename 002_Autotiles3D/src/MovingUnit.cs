/*
 * Moves a CharacterController unit along a direction chosen by a subclass or along a list of path
 * points, and keeps its walk animation, facing and footstep effects in step with that motion. Each
 * Update asks GetMoveDirection for a direction, and Move turns it into smoothed velocity plus a
 * downward step. FinishedMoving then advances the path, picks the floor type for the walk and
 * spawns dust or ripples. StartPath sets the shared path state (points, index, goal, end facing,
 * speed), IncrementPath steps through it, and TeleportToFinalPointOnPath or CancelPath end it
 * early, with listeners told through the three Action fields.
 */
using System;
using UnityEngine;

public class MovingUnit : BaseUnit
{
	public CharacterController characterController;
	/// <summary>
	/// Speed used by Move; StartPath may lower or override it, and finishing or teleporting to a
	/// path's end restores movementSpeed.
	/// </summary>
	protected float _currentSpeed;
	public FacingDirection currentDirection;
	public Vector2 LastMovementDirection;
	public CharacterAnimator idleSqueeze;
	public bool DisableMovement;
	public Vector3 _currentGoalPosition;
	protected int _currentPathIndex;
	public bool OnPath;
	protected Vector3[] _travelPath;
	protected Vector3 _pathDirectionVector;
	public bool OnPathPaused;
	private float _dustCapacitor;
	public bool InWater;
	private float _rippleCapacitor;
	public bool InPond;
	public bool InLeaves;
	/// <summary>
	/// Once set, Start no longer applies its initial flip, so a facing given through
	/// SetFacingDirection before Start is kept.
	/// </summary>
	private bool _flippedOnStart;
	public bool OnSand;
	private float _sandCapacitor;
	private FacingDirection _endPathDirection;
	private bool _teleportToFinalPathPosition;
	private bool _loopingPath;
	public Action OnFinishPath;
	public Action OnCancelPath;
	public Action OnPathIncremented;

	private bool _firstFrame = true;
	private bool _secondFrame = true;
	public float drag = 10f;
	protected Vector3 _velocity = Vector3.zero;
	public float movementSpeed = 5f;
	private float _gravityConstant = -9.81f;
	private float _dustMax = 0.25f;
	private float _rippleMax = 0.25f;
	private bool _stepOn = true;
	private float _sandMax = 0.15f;

	public static float PondHeight = -1.65f;

	public enum FacingDirection
	{
		Right = 0,
		Left = 1,
		None = 2,
	}

	public FacingDirection LastFacingDirection { get; protected set; }

	protected virtual void Start()
	{
		_currentSpeed = movementSpeed;
		if (!_flippedOnStart)
		{
			_flippedOnStart = true;
			idleSqueeze.Flip(currentDirection == FacingDirection.Right, true);
		}
	}

	protected virtual void Update()
	{
		// A zero delta time skips the whole frame, so the two warm-up frames below are only used
		// up once time runs.
		if (TimeService.DeltaTime() == 0f)
		{
			return;
		}

		// Movement starts on the third running frame; the first two only clear these flags.
		if (_firstFrame)
		{
			_firstFrame = false;
			return;
		}

		if (_secondFrame)
		{
			_secondFrame = false;
			return;
		}

		if (characterController != null && characterController.enabled && !DisableMovement)
		{
			Move(GetMoveDirection());
		}
	}

	/// <summary>
	/// The goal vector is flattened before normalizing, so height differences don't slow horizontal
	/// travel; a paused path gives zero, which Move turns into easing to a stop.
	/// </summary>
	protected virtual Vector3 GetMoveDirection()
	{
		if (OnPath)
		{
			_pathDirectionVector = _currentGoalPosition - transform.position;
			_pathDirectionVector.y = 0f;
			_pathDirectionVector = _pathDirectionVector.normalized;
			if (OnPathPaused)
			{
				_pathDirectionVector = Vector3.zero;
			}
			LastMovementDirection = new Vector2(_pathDirectionVector.x, _pathDirectionVector.z);
			return _pathDirectionVector;
		}

		return Vector3.zero;
	}

	protected void Move(Vector3 direction)
	{
		float deltaTime = TimeService.DeltaTime();
		// The scaled z also reaches FinishedMoving, so LastMovementDirection and effect rotations
		// see the scaled value.
		direction.z *= 1.414f;
		Vector3 targetVelocity = direction * _currentSpeed;
		// Velocity closes drag * deltaTime of the gap each frame: drag 10 at 60 fps closes about
		// 17%; once the factor reaches 1, Lerp clamps and velocity snaps to the target.
		_velocity = Vector3.Lerp(_velocity, targetVelocity, drag * deltaTime);
		if (!OnPathPaused)
		{
			// Gravity is a fixed downward step of 9.81 * deltaTime each frame, not an accumulated
			// fall speed.
			Vector3 motion = _velocity * deltaTime + new Vector3(0f, _gravityConstant * deltaTime, 0f);
			characterController.Move(motion);
		}
		FinishedMoving(direction);
	}

	/// <summary>
	/// Casts 2 units down from 0.15 below the transform and maps the collider name by
	/// case-sensitive substring; the first matching branch wins, so a name holding both Beach and
	/// Sand gives Sand, and no hit gives None.
	/// </summary>
	public static CharacterAnimator.FloorType GetFloorType(Transform transform)
	{
		CharacterAnimator.FloorType floorType = CharacterAnimator.FloorType.None;
		RaycastHit hit;
		int layerMask = 64;
		if (Physics.Raycast(transform.position + new Vector3(0f, -0.15f, 0f), Vector3.down, out hit, 2f, layerMask))
		{
			string floorName = hit.collider.name;
			if (floorName.Contains("Wood") || floorName.Contains("stair"))
			{
				floorType = CharacterAnimator.FloorType.WoodFloor;
			}
			else if (floorName.Contains("Tiles") || floorName.Contains("Kitchen"))
			{
				floorType = CharacterAnimator.FloorType.Tiles;
			}
			else if (floorName.Contains("Carpet") || floorName.Contains("Server") || floorName.Contains("FloorVan"))
			{
				floorType = CharacterAnimator.FloorType.Carpet;
			}
			else if (floorName.Contains("Side") || floorName.Contains("Road"))
			{
				floorType = CharacterAnimator.FloorType.Concrete;
			}
			else if (floorName.Contains("Grass"))
			{
				floorType = CharacterAnimator.FloorType.Grass;
			}
			else if (floorName.Contains("Beach") || floorName.Contains("Shore") || floorName.Contains("shore"))
			{
				floorType = CharacterAnimator.FloorType.Sand;
			}
			else if (floorName.Contains("Sand"))
			{
				floorType = CharacterAnimator.FloorType.Dirt;
			}
			else if (floorName.Contains("slide"))
			{
				floorType = CharacterAnimator.FloorType.Metal;
			}
		}
		else
		{
			DebugService.Log("not hit floor");
		}

		return floorType;
	}

	/// <summary>
	/// Runs after every Move and also with Vector3.zero when a path ends or the unit teleports,
	/// which stops the walk animation.
	/// </summary>
	protected void FinishedMoving(Vector3 direction)
	{
		LastMovementDirection = new Vector2(direction.x, direction.z);
		if (OnPath)
		{
			Vector3 position = transform.position;
			position.y = 0f;
			Vector3 goal = _currentGoalPosition;
			goal.y = 0f;
			// Arrival means within 0.5 units horizontally. If IncrementPath ended the path it has
			// already called this method with zero, so returning skips the stale direction.
			if ((goal - position).sqrMagnitude < 0.25f)
			{
				IncrementPath();
				if (!OnPath)
				{
					return;
				}
			}
		}

		if (direction.sqrMagnitude > 0f)
		{
			CharacterAnimator.FloorType floorType = GetFloorType(transform);
			OnSand = floorType == CharacterAnimator.FloorType.Sand;
			// Water and leaves replace the raycast floor type for the walk, while OnSand still
			// follows the raycast.
			if (InWater)
			{
				if (InPond)
				{
					floorType = CharacterAnimator.FloorType.DeepWater;
				}
				else
				{
					floorType = CharacterAnimator.FloorType.Puddle;
				}
			}
			else if (InLeaves)
			{
				floorType = CharacterAnimator.FloorType.Leaves;
			}

			idleSqueeze.StartWalks(floorType);
			idleSqueeze.Walks(Mathf.Min(_velocity.magnitude, movementSpeed), false);
			if (direction.x != 0f)
			{
				idleSqueeze.Flip(direction.x > 0f, false);
				currentDirection = GetDirectionFromVector3(direction);
			}
		}
		else
		{
			idleSqueeze.StopWalks();
		}

		if (direction.sqrMagnitude > 0.1f)
		{
			if (InWater)
			{
				// A ripple spawns per _rippleMax seconds of movement, keeping the overshoot; the
				// interval set here, 0.125 in a pond or 0.25 elsewhere, applies from the next
				// ripple on.
				_rippleCapacitor += TimeService.DeltaTime();
				if (_rippleCapacitor > _rippleMax)
				{
					_rippleCapacitor -= _rippleMax;
					Vector3 ripplePosition = transform.position;
					if (InPond)
					{
						_rippleMax = 0.125f;
						ripplePosition.y = PondHeight;
					}
					else
					{
						_rippleMax = 0.25f;
						ripplePosition.y--;
					}

					GameObject ripple = PoolService.Instance.WaterRipplePool.Spawn(ripplePosition);
					// Moving along +x gives angle 0 and yaw -90; moving along +z gives angle 90
					// and yaw -180.
					float angle = Mathf.Rad2Deg * Mathf.Atan2(LastMovementDirection.y, LastMovementDirection.x);
					ripple.transform.eulerAngles = new Vector3(0f, -90f - angle, 0f);
				}
			}
			else
			{
				_dustCapacitor += TimeService.DeltaTime();
				if (_dustCapacitor > _dustMax)
				{
					_dustCapacitor -= _dustMax;
					GameObject dust = PoolService.Instance.WalkingDustPool.Spawn(transform.position - new Vector3(0f, 0.8f, -0.15f));
					float angle = Mathf.Rad2Deg * Mathf.Atan2(LastMovementDirection.y, LastMovementDirection.x);
					dust.transform.eulerAngles = new Vector3(0f, -90f - angle, 0f);
				}
			}
		}
	}

	public void SetFacingDirection(FacingDirection direction)
	{
		if (direction == FacingDirection.None)
		{
			direction = currentDirection;
		}
		_flippedOnStart = true;
		idleSqueeze.Flip(direction == FacingDirection.Right, false);
		currentDirection = direction;
	}

	/// <summary>
	/// Only the sign of x decides; zero keeps currentDirection.
	/// </summary>
	public FacingDirection GetDirectionFromVector3(Vector3 direction)
	{
		Vector2 flat = new Vector2(direction.x, direction.z);
		Vector2 normalized = flat.normalized;
		FacingDirection facing = currentDirection;
		if (normalized.x > 0f)
		{
			facing = FacingDirection.Right;
		}
		else if (normalized.x < 0f)
		{
			facing = FacingDirection.Left;
		}
		return facing;
	}

	/// <summary>
	/// positions must hold at least one point, since the first goal is read at once; starting while
	/// on a path fires OnCancelPath for the old path first.
	/// </summary>
	public void StartPath(Vector3[] positions, FacingDirection finalDirection, bool ignoreGravity, bool walking, bool teleportToFinal, bool loopingPath, bool canTeleportToStart = false, float customMoveSpeed = -1f)
	{
		if (walking)
		{
			_currentSpeed = 1f;
		}
		else
		{
			// Any other path goes at the unit's own speed, also one that replaces a walk.
			_currentSpeed = movementSpeed;
		}

		if (customMoveSpeed > 0f)
		{
			_currentSpeed = customMoveSpeed;
		}

		if (OnPath)
		{
			OnCancelPath?.Invoke();
		}

		OnPath = true;
		_loopingPath = loopingPath;
		_travelPath = positions;
		_currentPathIndex = _loopingPath ? FindClosestPointOnPath() : 0;
		_currentGoalPosition = _travelPath[_currentPathIndex];
		_endPathDirection = finalDirection;
		_teleportToFinalPathPosition = teleportToFinal;

		if (canTeleportToStart)
		{
			// Teleports when the first goal is over about 11.8 units away (squared 140), or for a
			// single-point path with teleportToFinal; the IncrementPath that follows finishes such
			// a path unless it loops.
			if ((_currentGoalPosition - transform.position).sqrMagnitude > 140f || _teleportToFinalPathPosition && _travelPath.Length == 1)
			{
				characterController.enabled = false;
				transform.position = _currentGoalPosition;
				characterController.enabled = true;
				IncrementPath();
			}
		}

		for (int i = 0; i < positions.Length; i++)
		{
			if (i == 0)
			{
				Debug.DrawLine(transform.position, positions[i], Color.green);
			}
			else
			{
				Debug.DrawLine(positions[i - 1], positions[i], Color.green);
			}
		}
	}

	/// <summary>
	/// OnPathIncremented fires before the end check, so listeners also hear about arrival at the
	/// last point.
	/// </summary>
	private void IncrementPath()
	{
		_currentPathIndex++;
		OnPathIncremented?.Invoke();

		if (_currentPathIndex > _travelPath.Length - 1)
		{
			if (_loopingPath)
			{
				_currentPathIndex = 0;
				_currentGoalPosition = _travelPath[_currentPathIndex];
				return;
			}

			// OnPath is cleared first so the FinishedMoving call stops walking without re-entering
			// path arrival.
			OnPath = false;
			FinishedMoving(Vector3.zero);
			SetFacingDirection(_endPathDirection);
			LastFacingDirection = _endPathDirection;
			_currentSpeed = movementSpeed;
			OnFinishPath?.Invoke();
			return;
		}

		// With teleportToFinal the final leg is never walked: with three points, reaching point 1
		// jumps straight to point 2.
		if (_currentPathIndex == _travelPath.Length - 1 && _teleportToFinalPathPosition)
		{
			TeleportToFinalPointOnPath();
			return;
		}

		_currentGoalPosition = _travelPath[_currentPathIndex];
	}

	public void TeleportToFinalPointOnPath()
	{
		// OnPath is cleared before TeleportToPosition so its FinishedMoving call doesn't treat the
		// end point as a path step.
		if (OnPath)
		{
			_currentSpeed = movementSpeed;
			OnPath = false;
			TeleportToPosition(_travelPath[_travelPath.Length - 1], _endPathDirection);
			OnFinishPath?.Invoke();
		}
	}

	public virtual void TeleportToPosition(Vector3 position, FacingDirection newDirection)
	{
		// Disabled while the position is set directly, so the CharacterController does not
		// override the jump.
		characterController.enabled = false;
		transform.position = position;
		characterController.enabled = true;
		FinishedMoving(Vector3.zero);
		SetFacingDirection(newDirection);
		LastFacingDirection = newDirection;
	}

	/// <summary>
	/// Fires OnCancelPath rather than OnFinishPath; setDirection applies the end facing given to
	/// StartPath.
	/// </summary>
	protected virtual void CancelPath(bool setDirection = false)
	{
		if (setDirection)
		{
			SetFacingDirection(_endPathDirection);
			LastFacingDirection = _endPathDirection;
		}
		OnPath = false;
		OnCancelPath?.Invoke();
	}

	private int FindClosestPointOnPath()
	{
		// Points 999 or more away are never picked, leaving index 0; ties keep the earlier point
		// because the comparison is strict.
		float closestDistance = 999f;
		int closestIndex = 0;
		int index = 0;
		foreach (Vector3 point in _travelPath)
		{
			float distance = Vector3.Distance(point, transform.position);
			if (distance < closestDistance)
			{
				closestIndex = index;
				closestDistance = distance;
			}
			index++;
		}
		return closestIndex;
	}
}
