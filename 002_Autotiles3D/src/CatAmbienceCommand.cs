/*
 * Sets the cat ambience on or off from On, both when executed and when skipped, since Execute goes
 * straight to FinishEarly.
 */
using UnityEngine;

public class CatAmbienceCommand : CustomCommand
{
    public bool On = false;
    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        AudioService.SetCatAmbience(On);
    }
}
