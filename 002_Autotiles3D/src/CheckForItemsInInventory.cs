using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SYRINIA/State/Checks/Has Items")]
public class CheckForItemsInInventory : StateCheck
{
    public List<HasItemCheck> items = new List<HasItemCheck>();

    /// <summary>
    /// Passes only when every entry passes, and an empty list passes.
    /// </summary>
    public override bool Output()
    {
        foreach (var alist in items)
        {
            if (!alist.Output())
            {
                return false;
            }
        }

        return true;
    }
}
