using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// How many of each item the player has
/// </summary>
public static class PlayerInventory
{
    /// <summary>
    /// Amount of which items we have
    /// </summary>
    public static Dictionary<string, int> itemCounts = new Dictionary<string, int>();
    
    /// <summary>
    /// Dictionary of what key = .asset file's name, and o = the actual asset.
    /// Used so we can convert names back into assets and give the player corresponding items
    /// </summary>
    public static Dictionary<string, InventoryItem> items = new Dictionary<string, InventoryItem>();

    static ItemGroup<InventoryItem> evidenceItems;
    static ItemGroup<InventoryItem> questItems;
    static ItemGroup<InventoryItem> keyItems;
    
    /// <summary>
    /// Dictionary of all of the InventoryItems in the Word folder
    /// </summary>
    static ItemGroup<InventoryItem> wordItems;

    // Action that listens to when an item is added, to send to the quest menu
    public static Action<string, int> OnItemAdded;

    /// <summary>
    /// Sets up the InventoryItem assets, reading them from Resources and storing them in categorized ItemGroups so
    /// They can be used to populate menu arrays and more
    /// </summary>
    public static void SetupInventory()
    {
        // We always reset the dictionary,
        itemCounts = new Dictionary<string, int>();

        // Gets all of the assets from the Resources folder, and converts them to an InventoryItem
        List<InventoryItem> itemList = Resources.LoadAll("Items", typeof(InventoryItem)).Cast<InventoryItem>().ToList();
        // Both maps are rebuilt with the same keys, so every known item has a count entry.
        items = new Dictionary<string, InventoryItem>();
        
        // For each item
        foreach (InventoryItem item in itemList)
        {
            // If, for some reason, this is already in items, log a message
            if (itemCounts.ContainsKey(item.name))
            {
                DebugService.Log("already have item with name: " + item.name);
            }
            else
            {
                // Set the item count to be 0, because the player spawns in with nothing
                itemCounts.Add(item.name, 0);
                items.Add(item.name, item);
            }
        }

        // Sets up
        evidenceItems = new ItemGroup<InventoryItem>("Evidence");
        questItems = new ItemGroup<InventoryItem>("QuestItems");
        keyItems = new ItemGroup<InventoryItem>("KeyItems");
        wordItems = new ItemGroup<InventoryItem>("WordItems");
    }

    /// <summary>
    /// Loads a saved dictionary of how many of what items the player has.
    /// This makes sure the player has the proper items no matter which save they are in
    /// </summary>
    /// <param name="savedCounts"></param>
    public static void LoadInventory(Dictionary<string, int> savedCounts)
    {
        // For all current items, set the count to 0
        // This allows us to avoid scenarios where we load an old save, then go back in game and discover
        // that we still have some items we shouldn't
        itemCounts.Keys.ToList().ForEach(x => itemCounts[x] = 0);
        
        // For each item in the saved dictionary of items and their counts
        foreach (KeyValuePair<string, int> entry in savedCounts)
        {
            // If our game still has the item with the given key
            if (itemCounts.ContainsKey(entry.Key))
            {
                // Update it's count
                itemCounts[entry.Key] = entry.Value;
            }
        }
    }

    /// <summary>
    /// Saves a dictionary of all of the items keys and their count
    /// </summary>
    /// <returns></returns>
    public static Dictionary<string, int> SaveInventory()
    {
        // A copy is returned so later changes to the inventory do not alter saved data.
        return new Dictionary<string, int>(itemCounts);
    }

    /// <summary>
    /// Adds an item to the player's inventory
    /// </summary>
    /// <param name="item">The item to add</param>
    /// <param name="count">How many to add</param>
    /// <param name="delayNotification">Whether we should delay the notification of adding item (usually for story stuff)</param>
    /// <param name="forceNotification">Whether we should forcefully show a notification (usually for conversations)</param>
    public static void AddItem(InventoryItem item, int count = 1, bool delayNotification = false, bool forceNotification = false, bool killNotification = false)
    {
        // The get-item menu opens before any early return, so an already owned word still shows
        // it.
        if (!delayNotification) MenuService.Instance.OpenGetItemMenu(item);

        // Because Words count can theoretically get as high as we want, we don't count more than 1 of a Word.
        if (item.itemType == InventoryItem.ItemType.Word && itemCounts[item.name] >= 1)
        {
            // A word already held is pinned at 1 and OnItemAdded is not raised again.
            itemCounts[item.name] = 1;
            return;
        }

        // If we're still in cutscene mode and don't have any of the given item, queue the notification until the cutscene ends
        if(TriggerService.InCutscene && !killNotification && item.itemType != InventoryItem.ItemType.Word && itemCounts[item.name] < 1)
        {
            MenuService.Instance.getItemMenu.AddPendingNotification(item);
        }

        // Otherwise, increment the count of which item we just got
        itemCounts[item.name] += count;
        // killNotification adds the item silently, with no pending notification and no
        // OnItemAdded.
        if(!killNotification) OnItemAdded?.Invoke(item.name, count);
    }

    /// <summary>
    /// Removes an item from the players inventory
    /// </summary>
    /// <param name="item">Which item to remove</param>
    /// <param name="count">How many to remove</param>
    private static void RemoveItem(InventoryItem item, int count)
    {
        // Get the count
        int currentCount = itemCounts[item.name];
        
        // Remove from the count. We make sure we don't dip below 0 with Mathf.Max()
        currentCount = Mathf.Max(currentCount - count, 0);
        
        itemCounts[item.name] = currentCount;
    }
    
    // Removes an item if we have enough of it to remove
    public static bool TryRemoveItem(InventoryItem item, int count)
    {
        // Removal needs the full amount: with 2 held, removing 3 fails and leaves the count
        // unchanged.
        if (itemCounts[item.name] - count >= 0)
        {
            RemoveItem(item, count);
            return true;
        }

        return false;
    }

    public static int GetItemCount(InventoryItem item)
    {
        // A null item or an unknown name counts as 0 instead of throwing.
        if (item != null)
        {
            if (itemCounts.ContainsKey(item.name))
            {
                return itemCounts[item.name];
            }
        }

        return 0;
    }

    // Gets item count by passing in string
    public static int GetItemCount(string itemName)
    {
        if (itemCounts.ContainsKey(itemName))
        {
            return itemCounts[itemName];
        }

        return 0;
    }

    // If the player has more than 0 copies of the item, they have that item
    public static bool HasItem(InventoryItem item)
    {
        return GetItemCount(item) > 0;
    }

    // Getting method to get an item from a string key
    public static T GetItem<T>(string key) where T : InventoryItem
    {
        if (items.ContainsKey(key))
        {
            // The cast throws if the stored item is not a T; an unknown key returns null.
            return (T) items[key];
        }

        return null;
    }
    
    /// <summary>
    /// Gets all of the items of a given time
    /// </summary>
    /// <param name="itemType">Which type of item we are looking for</param>
    /// <returns>List of all items of type itemType</returns>
    public static List<InventoryItem> GetAllItemsOfType(InventoryItem.ItemType itemType)
    {
        // Based on the type of item we are getting, get all items of that type
        switch (itemType)
        {
            case InventoryItem.ItemType.Evidence:
                return evidenceItems.items.Values.ToList();
            case InventoryItem.ItemType.Key:
                return keyItems.items.Values.ToList();
            case InventoryItem.ItemType.Quest:
                return questItems.items.Values.ToList();
            case InventoryItem.ItemType.Word:
                return wordItems.items.Values.ToList();                
        }

        // ItemType.None, or any unlisted type, returns an empty list.
        return new List<InventoryItem>();
    }
    
    /// <summary>
    /// Gets a list of all InventoryItems of type Word, of a given WordType
    /// </summary>
    /// <param name="wordType">Which type of word to get</param>
    /// <returns>List of InventoryItems of type Word</returns>
    public static List<InventoryItem> GetAllWordsOfType(InventoryItem.WordType wordType)
    {
        // Filters on every loaded item, not just words, so any item whose wordType matches is
        // included.
        return items.Values.ToList().FindAll(x => x.wordType == wordType);
    }

    /// <summary>
    /// Gets a list of all Word Items of a given type that the player HAS
    /// </summary>
    /// <param name="wordType">Which type of word to get</param>
    /// <returns>List of InventoryItems of all words of a given type that the player HAS</returns>
    public static List<InventoryItem> GetAllOwnedWordsOfType(InventoryItem.WordType wordType)
    {
        var allWordsOfType = items.Values.ToList().FindAll(x => x.wordType == wordType);
        var ownedWordsOfType = new List<InventoryItem>();
        foreach (var word in allWordsOfType)
        {
            if (HasItem(word))
            {
                ownedWordsOfType.Add(word);
            }
        }

        return ownedWordsOfType;
    }
    
    /// <summary>
    /// Gets the number of items in total
    /// </summary>
    /// <returns>Total count of items from the folder</returns>
    public static int GetTotalItemCount()
    {
        // Counts every loaded item asset, owned or not.
        return items.Count;
    }
    
    
}
