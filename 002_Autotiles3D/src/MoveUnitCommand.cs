/*
 * Walks a MovingUnit along Positions when the sequence reaches this step. With
 * endSequenceOnPathEnd, it ends the trigger on the unit's OnFinishPath, with FinishEarly as a
 * fallback after 15 seconds. Skipping restarts the path and, unless it loops, teleports the unit
 * to its end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoveUnitCommand : SequenceCommand
{
	[HideInInspector]
	public List<MovePosition> Positions = new List<MovePosition>();

	public MovingUnit unit;

	public MovingUnit.FacingDirection endFacingDirection;

	public bool IsWalking;

	public bool TeleportToFinalPoint;

	public bool loopPath;

	public float CustomSpeed = -1f;

	public bool dontTeleportToStart;

	public bool endSequenceOnPathEnd;

	private Tween _waitTween;

	public override Sequence Execute()
	{
		return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
		{
			if (endSequenceOnPathEnd)
			{
				// The fallback calls FinishEarly, not Trigger.End, so it only snaps the unit to
				// the end of the path.
				_waitTween = DOVirtual.DelayedCall(15f, delegate
				{
					FinishEarly();
				});
				unit.OnFinishPath += FinishPath;
			}
			unit.StartPath(PositionsToVector3Array(), endFacingDirection, false, IsWalking, TeleportToFinalPoint, loopPath, !dontTeleportToStart, CustomSpeed);
		}));
	}

	public override void FinishEarly()
	{
		base.FinishEarly();
		// Restarting the path before teleporting lets a skip place the unit at the last point even
		// if the step never played.
		unit.StartPath(PositionsToVector3Array(), endFacingDirection, false, IsWalking, TeleportToFinalPoint, loopPath, !dontTeleportToStart, CustomSpeed);
		if (!loopPath)
		{
			unit.TeleportToFinalPointOnPath();
		}
		// A looping path never finishes, so the wait for its end is dropped here.
		unit.OnFinishPath -= FinishPath;
	}

	private Vector3[] PositionsToVector3Array()
	{
		// Points are copied in list order; an empty list yields an empty array.
		Vector3[] positions = new Vector3[Positions.Count];
		int index = 0;
		foreach (MovePosition item in Positions)
		{
			positions[index] = item.Position;
			index++;
		}
		return positions;
	}

	private void FinishPath()
	{
		// Unsubscribing and killing the 15-second fallback keep a finished path from ending the
		// trigger twice or snapping the unit later.
		unit.OnFinishPath -= FinishPath;
		Trigger.End();
		_waitTween?.Kill();
	}

	private void OnDrawGizmos()
	{
		// The first point draws as a translucent cube and each later point as a line from the one
		// before it.
		for (int i = 0; i < Positions.Count; i++)
		{
			Gizmos.color = Color.green;
			if (i != 0)
			{
				Gizmos.DrawLine(Positions[i - 1].Position, Positions[i].Position);
				continue;
			}
			Gizmos.color = new Color(0f, 1f, 0f, 0.3f);
			Gizmos.DrawCube(Positions[i].Position, new Vector3(0.5f, 0.5f, 0.5f));
		}
	}
}
