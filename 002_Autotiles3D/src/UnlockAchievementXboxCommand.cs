/// <summary>
/// Completes at once through FinishEarly, which only sets the base flag.
/// </summary>
public class UnlockAchievementXboxCommand : CustomCommand
{
    public string achievementKey;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
