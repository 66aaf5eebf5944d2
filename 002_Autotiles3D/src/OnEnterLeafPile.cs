/*
 * Flags the player as in leaves while inside the trigger. On entry it spawns a pooled leaf impact
 * at the trigger's position and plays a kick sound.
 */
using UnityEngine;

public class OnEnterLeafPile : OnEnterTrigger
{
    protected override bool OnEnter()
    {
        PlayerUnit.Instance.InLeaves = true;
        PoolService.Instance.LeafImpactPool.Spawn(transform.position);
        AudioService.Instance.PlaySound("audio_leaves_kick", Vector3.zero);
        return base.OnEnter();
    }

    protected override void OnExit()
    {
        PlayerUnit.Instance.InLeaves = false;
        base.OnExit();
    }
}
