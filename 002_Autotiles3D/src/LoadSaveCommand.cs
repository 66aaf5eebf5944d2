/*
 * Loads the named save half a second after executing or being skipped.
 */
using DG.Tweening;

public class LoadSaveCommand : CustomCommand
{
    public string saveName = "newSave";
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        // SetUpdate(true) runs the delay on unscaled time, so it still fires while the time scale
        // is zero.
        DOVirtual.DelayedCall(0.5f, () => SaveService.LoadSave(saveName)).SetUpdate(true);
    }
}
