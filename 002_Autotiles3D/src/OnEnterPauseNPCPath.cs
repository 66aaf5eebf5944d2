using UnityEngine;

/// <summary>
/// Holds an NPC on its path and turns it toward the player while the player is inside the trigger,
/// and releases it on exit.
/// </summary>
public class OnEnterPauseNPCPath : OnEnterTrigger
{
    public NPCUnit unit;

    public bool walksOnSpot;

    protected override bool OnEnter()
    {
        unit.OnPathPaused = true;

        // The direction comes from the NPC-to-player offset at the moment of entry and is not
        // updated while the player stays.
        var dirToPlayer = unit.GetDirectionFromVector3(PlayerUnit.Instance.transform.position - unit.transform.position);

        unit.SetDirectionForConversation(dirToPlayer);

        return base.OnEnter();
    }

    protected override void OnExit()
    {
        unit.OnPathPaused = false;
        base.OnExit();
    }

    private void Update()
    {
        // While entered, walksOnSpot makes the idle squeeze play its walk motion every frame.
        if (_entered && walksOnSpot)
        {
            unit.idleSqueeze.Walks(2.2f, true);
        }
    }
}
