/*
 * A state check that passes only when every HasItemCheck in the list passes, stopping at the first
 * failure; an empty list passes.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SYRINIA/State/Checks/Has Items")]
public class CheckForItemsInInventory : StateCheck
{
    public List<HasItemCheck> items = new List<HasItemCheck>();

    public override bool Output()
    {
        foreach (var check in items)
        {
            if (!check.Output())
            {
                return false;
            }
        }

        return true;
    }
}
