/*
 * Holds one serializable camera waypoint: a target, travel and hold times, an ease and a height,
 * for the path MoveCameraCommand hands to CameraFollow.
 */
using UnityEngine;

[System.Serializable]
public class MoveCamera
{
	/// <summary>
	/// Read only while Target is null, when MoveCameraCommand makes a marker at this point.
	/// </summary>
	public Vector3 Position;

	public Transform Target;

	public float TravelTime;

	public float HoldTime;

	public CameraEase TravelEase;

	public float Height = 20f;

	public enum CameraEase
	{
		Linear,
		OutSine,
		InSine
	}

	public MoveCamera()
	{
	}

	public MoveCamera(Transform target, float travelTime, float holdTime, CameraEase travelEase, float height)
	{
		Target = target;
		TravelTime = travelTime;
		HoldTime = holdTime;
		TravelEase = travelEase;
		Height = height;
	}
}
