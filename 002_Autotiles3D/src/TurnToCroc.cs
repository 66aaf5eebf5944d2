/// <summary>
/// Turns the player toward its follower, or away from it when turnAway is set.
/// </summary>
public class TurnToCroc : CustomCommand
{
	public bool turnAway;

	public override void Execute()
	{
		PlayerUnit.Instance.TurnToFaceFollower(turnAway);
	}

	public override void FinishEarly()
	{
		base.FinishEarly();
	}
}
