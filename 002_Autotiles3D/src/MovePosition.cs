/*
 * A single serializable point on a MoveUnitCommand path.
 */
using UnityEngine;

[System.Serializable]
public class MovePosition
{
	public Vector3 Position;

	public MovePosition(Vector3 position)
	{
		Position = position;
	}
}
