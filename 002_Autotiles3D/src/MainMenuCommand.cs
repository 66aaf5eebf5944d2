/// <summary>
/// Returns to the main menu at once, whether executed or skipped.
/// </summary>
public class MainMenuCommand : CustomCommand
{
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        InstanceService.ChangeToMainMenu();
    }
}
