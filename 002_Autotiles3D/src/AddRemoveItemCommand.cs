/*
 * Adds or removes an inventory item as one step of a DOTween command sequence. Execute appends a
 * zero-delay call that runs FinishEarly, so playing the step and skipping it both make the same
 * inventory change.
 */
using DG.Tweening;
using UnityEngine;

public class AddRemoveItemCommand : SequenceCommand
{
    public InventoryItem item;

    public int amount = 1;

    public bool remove;

    [Header("Will halt trigger sequence completely")]  
    public bool showNotificationNow;
    
    [Header("Will not show at end of sequence")]
    public bool dontShow;
    
    public override DG.Tweening.Sequence Execute()
    {
        return base.Execute().Append(DG.Tweening.DOVirtual.DelayedCall(0, () =>
        {
            FinishEarly();
        }));
    }

    public override void FinishEarly()
    {
        // The flag comes from the base class. Once it is set, a later call changes the inventory
        // no more and only runs base.FinishEarly.
        if (!_finishedEarlyOnce)
        {
            if (!remove)
            {
                // The third argument is the negation of showNotificationNow.
                PlayerInventory.AddItem(item, amount, !showNotificationNow, false, dontShow);
            }
            else
            {
                PlayerInventory.TryRemoveItem(item, amount);
            }
        }
        
        base.FinishEarly();
    }
}
