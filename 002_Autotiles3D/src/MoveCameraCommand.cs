/*
 * Runs a camera path as a sequence step. Execute first gives each waypoint that lacks a Target a
 * marker transform. When the step plays, the cutscene bars are shown or hidden, and CameraFollow
 * starts on the waypoints. Skipping teleports the camera to the last point.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MoveCameraCommand : SequenceCommand
{
	[HideInInspector]
	public List<MoveCamera> Targets = new List<MoveCamera>();

	public bool ShowBars;

	public bool UseLocalSpace;

	public override Sequence Execute()
	{
		PrepareTransforms();
		return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
		{
			if (ShowBars)
			{
				CutsceneBars.Instance.ShowBars();
			}
			else
			{
				CutsceneBars.Instance.HideBars();
			}
			if (Targets.Count > 0)
			{
				CameraFollow.Instance.StartPath(Targets);
			}
		}));
	}

	public override void FinishEarly()
	{
		base.FinishEarly();
		if (Targets.Count > 0)
		{
			CameraFollow.Instance.TeleportToFinalPointOnPath();
		}
	}

	private void PrepareTransforms()
	{
		foreach (MoveCamera target in Targets)
		{
			if (target.Target == null)
			{
				// Markers stay as children and are stored in Target, so later runs reuse them;
				// with UseLocalSpace, Position (0,0,5) on a command at (10,0,0) gives a marker at
				// (10,0,5).
				GameObject marker = new GameObject();
				marker.transform.parent = base.transform;
				marker.transform.position = target.Position;
				target.Target = marker.transform;
				if (UseLocalSpace)
				{
					marker.transform.position += base.transform.position;
				}
			}
		}
	}
}
