/// <summary>
/// Swings the linked painting at once, on Execute and on skip alike.
/// </summary>
public class PaintingSwingCommand : CustomCommand
{
    public PaintingSavable painting;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        painting.SwingPainting();
    }
}
