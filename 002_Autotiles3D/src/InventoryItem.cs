/*
 * Defines an inventory item asset with localization keys, a category and a word type, plus a
 * loader that gathers item assets from one Resources subfolder into a dictionary keyed by asset
 * name. GetAlternativeSpelling turns the name key into a suffixed variant and keeps it only if
 * localization returns text for it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenuAttribute(menuName = "SYRINIA/Inventory Item")]
public class InventoryItem : ScriptableObject
{
    public enum ItemType
    {
        Key,
        Quest,
        Evidence,
        Word,
        None
    }
    
    public enum WordType
    {
        /// <summary>
        /// Values are explicit, so reordering members does not change the number stored for each.
        /// </summary>
        None = 0,
        Suspect = 1,
        Object = 2,
        Other = 3,
        FirstName = 10,
        LastName = 11,
        Profession = 4,
        Verb = 5,
        Place = 6,
        Preposition = 7,
    }
    
    public string nameKey;
    public string descriptionKey;
    public string flavorKey;
    public ItemType itemType;
    public Sprite inventorySprite;
    public WordType wordType;

    /// <summary>
    /// Example: nameKey "K" with Two yields "K.2", and "K" again if that lookup returns null.
    /// </summary>
    public string GetAlternativeSpelling(DeductionSO.AlternativeWordType alternative)
    {
        string returnString = nameKey;
        switch (alternative)
        {
            case DeductionSO.AlternativeWordType.One:
                returnString = nameKey + ".1";
                break;
            case DeductionSO.AlternativeWordType.Two:
                returnString = nameKey + ".2";
                break;
            case DeductionSO.AlternativeWordType.Three:
                returnString = nameKey + ".3";
                break;
            case DeductionSO.AlternativeWordType.Four:
                returnString = nameKey + ".4";
                break;
            case DeductionSO.AlternativeWordType.Five:
                returnString = nameKey + ".5";
                break;
            case DeductionSO.AlternativeWordType.Six:
                returnString = nameKey + ".6";
                break;
            case DeductionSO.AlternativeWordType.Seven:
                returnString = nameKey + ".7";
                break;
            case DeductionSO.AlternativeWordType.Eight:
                returnString = nameKey + ".8";
                break;
        }

        // None reaches here with the plain key, so a null result falls back to the same key.
        if(LocalizationService.GetLocalisedText(returnString, true) == null)
        {
            returnString = nameKey;
        }
        return returnString;
    }
}

/// <summary>
/// Keys are asset names, not nameKey, so two assets in different folders can share a nameKey.
/// </summary>
public class ItemGroup<T> where T : InventoryItem
{
    public Dictionary<string, T> items;

    public ItemGroup(string itemFolder)
    {
        // The path is "Items/" plus the folder, so only assets under that subfolder are loaded.
        List<T> itemList = Resources.LoadAll("Items/" + itemFolder, typeof(T)).Cast<T>().ToArray().ToList();
        items = new Dictionary<string, T>();
        foreach (T item in itemList)
        {
            // On a duplicate name the first asset loaded stays and each later one is only logged.
            if (items.ContainsKey(item.name))
            {
                DebugService.Log("already have item with name: " + item.name);
            }
            else
            {
                items.Add(item.name, item);
            }
        }
    }
}
