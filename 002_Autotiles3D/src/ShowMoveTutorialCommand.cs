/// <summary>
/// Shows the linked box's first tutorial at once, on Execute and when skipped.
/// </summary>
public class ShowMoveTutorialCommand : CustomCommand
{
    public TutorialBox tutorial;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        tutorial.ShowFirstTutorial();
    }
}
