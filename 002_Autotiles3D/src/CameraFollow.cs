/*
 * Drives an orthographic camera that follows a target inside the bounds of the current room, or
 * instead flies along a list of MoveCamera waypoints with eased travel and holds. Each LateUpdate
 * runs in a fixed order. It tweens the orthographic size, recomputes the view's world extents from
 * that size, then either advances the path or lerps toward the clamped target position, and
 * finally applies screenshake to a separate parent transform. Room switches go through CameraRooms
 * and either snap size and position or start a size tween. _currentGoalTarget is shared by path
 * travel and room-change size tweens, and supplies TravelTime to both.
 */
using System.Collections.Generic;

using IxviVex.InputSystem;

using DG.Tweening;

using UnityEngine;
using UnityEngine.Rendering.Universal;

public class CameraFollow : MonoBehaviour
{
	public static CameraFollow Instance;
	private UniversalAdditionalCameraData _cameraData;

	public Camera cam;
	public Transform target;
	public float Size = 20f;
	public bool canFollow = true;
	private float _previousSize = 20f;
	public CameraRooms cameraRooms;

	Vector3 _cameraWorldExtents;
	Vector2 _screenSize;

	float _newSize, _cameraSizeCapacitor;
	bool _changingCameraSize;

	//Camera movement on Path
	public bool _onPath = false;
	MoveCamera _currentGoalTarget;
	int _currentPathIndex;
	MoveCamera[] _travelPath;
	float _pathCapacitor;
	bool _pathTravelling = false;
	Vector3 _previousPoint = Vector3.zero;
	private float _sizeModifier = 1f;

	private float _moveCameraLerpSpeed = 1f;

	public Transform screenshakeParent;

	ScreenshakeStruct _currentScreenshake;
	bool _screenshaking;
	float _screenshakeCapacitor;

	private void Awake()
	{
		// Singleton: a second instance destroys its whole GameObject and skips the size setup.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Destroy(gameObject);
			return;
		}

		if (!_changingCameraSize)
		{
			cam.orthographicSize = Size * _sizeModifier;
		}
	}

	void Start()
	{
		// OnEnable also adds the overlay camera, but on first enable _cameraData is still null, so
		// only this call adds it. Later re-enables add it again after OnDisable has cleared the
		// stack.
		_cameraData = cam.GetUniversalAdditionalCameraData();
		_cameraData.cameraStack.Add(CanvasFinder.Instance.uiOverlayCamera);

		EnterClosestRoom();
	}

	void OnEnable()
	{
		if (_cameraData != null)
			_cameraData.cameraStack.Add(CanvasFinder.Instance.uiOverlayCamera);
		DialogueService.OnStartConversation += StartDialogue;
	}


	void OnDisable()
	{
		if (_cameraData != null && _cameraData.cameraStack != null)
		{
			_cameraData.cameraStack.Clear();
		}

		DialogueService.OnStartConversation -= StartDialogue;
	}

	private void CalculateCameraWorldSize()
	{
		float aspect = cam.aspect;
		float viewHeight = cam.orthographicSize * 2f;

		// Extents are only recomputed when the aspect or the view height has changed since the
		// last call.
		if (_screenSize.x != aspect || _screenSize.y != viewHeight)
		{
			_screenSize = new Vector2(aspect, viewHeight);
			// X extent is half the view width (height times aspect), and Y is half the height
			// scaled by 1.414. For size 20 at aspect 16:9 the height is 40, so the X extent is
			// about 35.6.
			_cameraWorldExtents = new Vector3(viewHeight * aspect * 0.5f, viewHeight * 1.414f * 0.5f, 0f);
		}
	}

	private void StartDialogue()
	{
		// The follow lerp drops to 0.01 and LateUpdate raises it by 0.1 per second, so it takes
		// about 9.9 seconds to reach 1 again.
		_moveCameraLerpSpeed = 0.01f;
	}

	private void LateUpdate()
	{
		// Size is updated before extents, and extents before position, so the room clamp in the
		// same frame uses the current view size.
		if (_changingCameraSize)
		{
			UpdateCameraSize();
		}

		CalculateCameraWorldSize();

		//move camera
		if (_onPath)
		{
			MoveCameraOnPath();
		}
		else if (canFollow && !DialogueService.InDialogue)
		{
			this.MoveCamera(_moveCameraLerpSpeed);
			// Starting from 0.1 after a path or room change, the lerp reaches 1 after about 9
			// seconds.
			if (_moveCameraLerpSpeed < 1f)
				_moveCameraLerpSpeed += (TimeService.PCDeltaTime() * 0.1f);
		}

		//Screenshake
		if (_screenshaking) { ShakeScreen(); }
	}

	private static float EvaluateSineIn(float x)
	{
		return 1f - Mathf.Cos((x * Mathf.PI) / 2f);
	}

	private static float EvaluateSineOut(float x)
	{
		return Mathf.Sin((x * Mathf.PI) / 2f);
	}

	void UpdateCameraSize()
	{
		// A TravelTime of zero or less snaps straight to the target size.
		if (_currentGoalTarget.TravelTime <= 0)
		{
			_changingCameraSize = false;
			cam.orthographicSize = _newSize;
			return;
		}

		// Off a path, progress is raw seconds, so a room-change size tween lasts one second. On a
		// path it is divided by the waypoint's TravelTime.
		_cameraSizeCapacitor += TimeService.PCDeltaTime();
		float progress = _cameraSizeCapacitor;
		if (_onPath)
		{
			progress /= _currentGoalTarget.TravelTime;
		}

		cam.orthographicSize = Mathf.Lerp(_previousSize, _newSize, EvaluateSineOut(Mathf.Min(progress, 1f)));

		// The final frame may overshoot past 1 before this stops; it is held at 1, where the sine
		// peaks at the target size.
		if (progress > 1)
		{
			_changingCameraSize = false;
		}
	}

	void ChangeCameraSize(float newSize)
	{
		_previousSize = cam.orthographicSize;
		// A requested size below 1, such as a waypoint Height of 0, falls back to the current
		// room's size.
		if (newSize * _sizeModifier < 1)
		{
			_newSize = cameraRooms.CurrentRoom.CameraSize * _sizeModifier;
		}
		else
		{
			_newSize = (newSize * _sizeModifier);
		}
		// If the size is unchanged, no tween starts.
		if (_newSize != _previousSize)
		{
			_cameraSizeCapacitor = 0;
			_changingCameraSize = true;
		}
	}

	void ShakeScreen()
	{
		_screenshakeCapacitor += TimeService.PCDeltaTime();

		float offsetX = _currentScreenshake.Evaluate(_screenshakeCapacitor);

		// Shake offsets go on the X and Z of screenshakeParent and leave the camera's own follow
		// position untouched.
		screenshakeParent.transform.position = new Vector3(offsetX, 0, _currentScreenshake.EvaluateCos(_screenshakeCapacitor));

		if (_screenshakeCapacitor > _currentScreenshake.time)
		{
			_screenshaking = false;
			screenshakeParent.transform.position = Vector3.zero;
		}
	}

	void MoveCameraOnPath()
	{
		if (_pathTravelling)
		{
			// A TravelTime of zero or less jumps straight to the waypoint in one frame.
			if (_currentGoalTarget.TravelTime <= 0)
			{
				_pathCapacitor = 1;
			}
			else
			{
				_pathCapacitor += TimeService.PCDeltaTime() / _currentGoalTarget.TravelTime;
			}

			float easedProgress;
			// Any ease other than OutSine or InSine is linear.
			switch (_currentGoalTarget.TravelEase)
			{
				case global::MoveCamera.CameraEase.OutSine:
					easedProgress = EvaluateSineOut(_pathCapacitor);
					break;
				case global::MoveCamera.CameraEase.InSine:
					easedProgress = EvaluateSineIn(_pathCapacitor);
					break;
				default:
					easedProgress = _pathCapacitor;
					break;
			}

			Vector3 lerpPoint = Vector3.Lerp(_previousPoint, _currentGoalTarget.Target.position, easedProgress);
			transform.localPosition = lerpPoint;
			// A non-zero HoldTime switches to the hold branch, with the capacitor reset so it
			// counts seconds. A HoldTime of zero moves on to the next waypoint at once.
			if (_pathCapacitor >= 1)
			{
				if (_currentGoalTarget.HoldTime != 0)
				{
					_pathTravelling = false;
					_pathCapacitor = 0;
				}
				else
				{
					IncrementPath();
				}
			}
		}
		else
		{
			Vector3 desiredPos = _currentGoalTarget.Target.position;
			transform.localPosition = desiredPos;

			// A negative HoldTime is never counted, so the camera stays on this waypoint until
			// TeleportToFinalPointOnPath or a new StartPath.
			if (_currentGoalTarget.HoldTime >= 0)
			{
				_pathCapacitor += TimeService.PCDeltaTime();
				if (_pathCapacitor > _currentGoalTarget.HoldTime)
				{
					IncrementPath();
				}
			}
		}
	}

	void MoveCamera(float lerpValue)
	{
		transform.localPosition = GetCameraPosition(lerpValue);
	}

	public Vector3 GetCameraPosition(float lerpValue)
	{
		Vector3 desiredPos = GetClosestPositionInsideRoom(target.position);
		// Height follows at a fixed 5% per frame whatever lerpValue is; only X and Z use
		// lerpValue.
		float y = Mathf.Lerp(transform.localPosition.y, desiredPos.y, 0.05f);
		Vector3 xz = Vector3.Lerp(transform.localPosition, desiredPos, lerpValue);
		Vector3 finalPos = new Vector3(xz.x, y, xz.z);

		return finalPos;
	}

	public void TeleportCameraToCorrectPos()
	{
		Vector3 desiredPos = GetClosestPositionInsideRoom(target.position);

		transform.localPosition = desiredPos;
	}

	private Vector3 GetClosestPositionInsideRoom(Vector3 targetPos)
	{
		// A room Rect's x and y are its centre, and the room's y maps to world Z. With centre x 0,
		// width 40 and X extent 10, camera X is kept within -10 to 10, so a target at 15 gives 10.
		Rect roomDimensions = cameraRooms.CurrentRoom.Dimensions;

		float xMin = roomDimensions.x - roomDimensions.width / 2 + _cameraWorldExtents.x;
		float xMax = roomDimensions.x + roomDimensions.width / 2 - _cameraWorldExtents.x;
		float yMin = roomDimensions.y - roomDimensions.height / 2 + _cameraWorldExtents.y;
		float yMax = roomDimensions.y + roomDimensions.height / 2 - _cameraWorldExtents.y;

		bool isAtMaxX = false;
		bool isAtMaxY = false;

		//If the room is narrower than the camera viewport, lock X to its center. If not, constrain movement to stay within bounds.
		if (roomDimensions.width < _cameraWorldExtents.x * 2)
		{
			targetPos.x = roomDimensions.x;
		}
		else
		{
			if (targetPos.x > xMax)
			{
				targetPos.x = xMax; //maximum allowed position on X
				isAtMaxX = true;
			}

			if (targetPos.x < xMin)
			{
				if (isAtMaxX)
				{
					targetPos.x = target.position.x;
				}
				else
				{
					targetPos.x = xMin;
				}
			}
		}

		//If the room is shorter than the camera viewport, lock Y to its center. If not, constrain movement to stay within bounds.
		if (roomDimensions.height < _cameraWorldExtents.y * 2)
		{
			targetPos.z = roomDimensions.y;
		}
		else
		{
			if (targetPos.z > yMax)
			{
				targetPos.z = yMax; //maximum allowed position on Y
				isAtMaxY = true;
			}

			if (targetPos.z < yMin)
			{
				if (isAtMaxY)
				{
					targetPos.y = target.position.y;
				}
				else
				{
					targetPos.z = yMin;
				}
			}
		}

		return targetPos;
	}

	public void Screenshake(ScreenshakeStruct screenshake)
	{
		// The visual shake depends on the Screenshake setting and the rumble on the Vibration
		// setting, each independently.
		if (SettingsService.Instance.Screenshake)
		{
			_currentScreenshake = screenshake;
			_screenshaking = true;
			_screenshakeCapacitor = 0;
		}

		if (SettingsService.Instance.Vibration)
		{
			InputService.Instance.Rumble(0.2f, 0.15f, 0.15f);
		}
	}

	public void StopScreenshake()
	{
		_screenshaking = false;
		screenshakeParent.transform.position = Vector3.zero;
	}

	public void StartPath(List<MoveCamera> path)
	{
		_onPath = true;
		// The list is copied to an array, so later edits to it don't change the running path. An
		// empty list throws on the index below.
		_travelPath = path.ToArray();
		_currentPathIndex = 0;
		_currentGoalTarget = _travelPath[_currentPathIndex];
		_pathCapacitor = 0;
		_pathTravelling = true;

		// Travel to each waypoint starts from wherever the camera is at that moment.
		_previousPoint = new Vector3(transform.localPosition.x, transform.localPosition.y,
			transform.localPosition.z);

		ChangeCameraSize(_currentGoalTarget.Height);
	}

	void IncrementPath()
	{
		_currentPathIndex++;
		// Past the last waypoint the camera goes back to following with a slow lerp that ramps
		// back up, and starts tweening to the room's size.
		if (_currentPathIndex > _travelPath.Length - 1)
		{
			_onPath = false;
			ChangeCameraSize(cameraRooms.CurrentRoom.CameraSize * _sizeModifier);
			_moveCameraLerpSpeed = 0.1f;
			return;
		}

		_previousPoint = new Vector3(transform.localPosition.x, transform.localPosition.y,
			transform.localPosition.z);
		_pathCapacitor = 0;
		_pathTravelling = true;
		_currentGoalTarget = _travelPath[_currentPathIndex];
		ChangeCameraSize(_currentGoalTarget.Height * _sizeModifier);
	}

	public void TeleportToFinalPointOnPath()
	{
		if (_onPath)
		{
			_onPath = false;
			//Set position
			if (_travelPath[_travelPath.Length - 1].Target != null)
			{
				_changingCameraSize = false;
				if (_travelPath[_travelPath.Length - 1].HoldTime < 0)
				{
					transform.localPosition = _travelPath[_travelPath.Length - 1].Target.position;
					cam.orthographicSize = _sizeModifier * (cameraRooms.CurrentRoom.CameraSize > 0 ? cameraRooms.CurrentRoom.CameraSize : Size);
					_moveCameraLerpSpeed = 0.1f;
				}
				else
				{
					ChangeRoom(cameraRooms.CurrentRoom.ID, true);
				}
			}
			else
			{
				DebugService.Log("Final target on camera path is null.");
			}
		}
	}

	public void EnterClosestRoom()
	{
		// Called from Start, so the camera begins in the room holding the player, with no tween.
		string roomID = cameraRooms.ComputeCurrentRoom(PlayerUnit.Instance.transform.position);
		if (roomID != null)
		{
			ChangeRoom(roomID, true);
		}
	}

	public void EnterPreviousRoom()
	{
		// PreviousRoomIndex stays -1 until a second room entry, and is -1 again after entering
		// from an exited state.
		if (cameraRooms.PreviousRoomIndex != -1)
		{
			ChangeRoom(cameraRooms.PreviousRoomIndex, true);
		}
	}

	public void ChangeRoom(int id, bool instant = false)
	{
		cameraRooms.EnterRoom(id);
		ChangeRoom(instant);
	}

	public void ChangeRoom(string id, bool instant = false)
	{
		cameraRooms.EnterRoom(id);
		ChangeRoom(instant);
	}

	private void ChangeRoom(bool instant)
	{
		if (instant)
		{
			// A room CameraSize of zero or less falls back to Size.
			cam.orthographicSize = _sizeModifier * (cameraRooms.CurrentRoom.CameraSize > 0 ? cameraRooms.CurrentRoom.CameraSize : Size);
			CalculateCameraWorldSize();
			TeleportCameraToCorrectPos();
		}
		else
		{
			// A fresh MoveCamera with TravelTime 1 keeps UpdateCameraSize from snapping. Because
			// _onPath stays false, the position keeps following at a lerp of 0.1 that ramps up.
			_currentGoalTarget = new MoveCamera();
			_currentGoalTarget.TravelTime = 1f;
			_pathTravelling = true;
			_moveCameraLerpSpeed = 0.1f;

			ChangeCameraSize(cameraRooms.CurrentRoom.CameraSize * _sizeModifier);
		}
	}
}
