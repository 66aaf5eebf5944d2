/// <summary>
/// Marks character as met in SuspectService at once, on Execute and when skipped.
/// </summary>
public class SetMetCommand : CustomCommand
{
    public DialogueCharacter character;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        SuspectService.SetMet(character);
    }
}
