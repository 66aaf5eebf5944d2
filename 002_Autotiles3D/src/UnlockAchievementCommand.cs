/// <summary>
/// Unlocks achievementKey through AchievementService at once, on Execute and when skipped.
/// </summary>
public class UnlockAchievementCommand : CustomCommand
{
    public string achievementKey;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        AchievementService.UnlockAchievement(achievementKey); 
    }
}
