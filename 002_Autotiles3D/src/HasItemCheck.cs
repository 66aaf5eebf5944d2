/// <summary>
/// One entry of CheckForItemsInInventory: passes while the player has the item.
/// </summary>
[System.Serializable]
public class HasItemCheck
{
    public InventoryItem item;

    public bool Output()
    {
        return PlayerInventory.HasItem(item);
    }
}
