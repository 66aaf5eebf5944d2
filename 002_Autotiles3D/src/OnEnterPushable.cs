using UnityEngine;

/// <summary>
/// Plays the scripted unit's push animation each time a valid entry fires.
/// </summary>
public class OnEnterPushable : OnEnterTrigger
{
    public ScriptedPushUnit pushableUnit;

    protected override bool OnEnter()
    {
        pushableUnit.PushAnimation();

        return base.OnEnter();
    }
}
