using DG.Tweening;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Marks the player, or the croc unit when Freddy entered, as in water while inside the trigger.
/// For ponds it also sets the in-pond flag and the shared pond height.
/// </summary>
public class OnEnterWater : OnEnterTrigger
{
    public float PondHeight = -1.65f;

    public bool IsPond;
    
    protected override bool OnEnter()
    {
        if (IsPond)
        {
            // PondHeight is a static on MovingUnit, so the last pond entered sets it for every
            // unit.
            MovingUnit.PondHeight = PondHeight;
        }

        SetInWater(true);

        return base.OnEnter();
    }

    protected override void OnExit()
    {
        SetInWater(false);

        base.OnExit();
    }

    private void SetInWater(bool on)
    {
        // _isFreddy was set by the enter or exit event that led here, so the flags go to whichever
        // body caused it.
        if (_isFreddy)
        {
            CrocUnit.Instance.InWater = on;
            CrocUnit.Instance.InPond = on && IsPond;
        }
        else
        {
            PlayerUnit.Instance.InWater = on;
            PlayerUnit.Instance.InPond = on && IsPond;
        }
    }
}
