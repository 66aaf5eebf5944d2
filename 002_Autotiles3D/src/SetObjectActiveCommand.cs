/*
 * Activates or deactivates theGameObject per On when the step plays; skipping applies the same
 * state at once, so the end result matches.
 */
using DG.Tweening;
using UnityEngine;

public class SetObjectActiveCommand : SequenceCommand
{
    public GameObject theGameObject;
    public bool On = true;

    public override Sequence Execute()
    {
        return base.Execute().Append(DOVirtual.DelayedCall(0f, delegate
        {
            theGameObject.SetActive(On);
        }));
	}

	public override void FinishEarly()
	{
        base.FinishEarly();
        theGameObject.SetActive(On);
	}
}
