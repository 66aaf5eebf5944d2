/// <summary>
/// Turns the window on when executed; skipping leaves it as it is.
/// </summary>
public class SetSanatoriumWindowCommand : CustomCommand
{
    public ChangeSanatoriumWindow window;

    public override void Execute()
    {
        window.SetWindowOn();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
    }
}
