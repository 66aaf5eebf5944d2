/// <summary>
/// Progress counters toward achievements, kept in the game save: [0] inspections completed,
/// [1] quacks. Counting starts when a game is first saved or loaded.
/// </summary>
public static class AchievementWorldService
{
    private static int[] _progress = new int[2];

    static AchievementWorldService()
    {
        InvestigateMenu.OnCompleteInspection += () => _progress[0]++;
        PlayerUnit.OnQuack += () => _progress[1]++;
    }

    public static int[] SaveProgressData()
    {
        return (int[])_progress.Clone();
    }

    /// <summary>
    /// A save without counters starts them again from zero.
    /// </summary>
    public static void LoadProgressData(int[] progress)
    {
        _progress = progress != null ? (int[])progress.Clone() : new int[2];
    }
}
