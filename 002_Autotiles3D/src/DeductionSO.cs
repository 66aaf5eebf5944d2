/*
 * Holds the settings for one deduction worksheet: text keys, hints, answer groups, colors, word
 * lists and the asset or conversation it uses. GetUnlockedWordsTotal reports progress as owned
 * words over all words in allWordList, asking PlayerInventory about each.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "SYRINIA/Deduction Work Sheet")]
public class DeductionSO : ScriptableObject
{
    /// <summary>
    /// InventoryItem.GetAlternativeSpelling maps One to Eight to the key suffixes ".1" to ".8";
    /// None keeps the plain key.
    /// </summary>
    public enum AlternativeWordType
    {
        None,
        One,
        Two,
        Three,
        Four,
        Five,
        Six,
        Seven,
        Eight,
    }
    
    public string NameKey;
    public string TextKey;
    /// <summary>
    /// Three is only the starting capacity; the list starts empty.
    /// </summary>
    public List<string> HintKeys = new List<string>(3);
    public List<AnswerGroup> AnswerGroups = new List<AnswerGroup>();
    
    public Color normal;
    public Color clicked;
    public StateCheck showCheck;
    public TextAsset OnCompleteConversation;
    
    public List<InventoryItem> correctWordList;
    public List<InventoryItem> allWordList;

    public Vector2Int GetUnlockedWordsTotal()
    {
        // Example: 5 words with 3 owned returns (3, 5); an empty list returns (0, 0).
        Vector2Int countValues = new Vector2Int(0, allWordList.Count);
        foreach (var word in allWordList)
        {
            if(PlayerInventory.HasItem(word))
            {
                countValues.x++;
            }
        }
        return countValues;
    }

    // this is populated with alternative spellings (0 = default name, 1 = alternative name 1)
    public List<AlternativeWordType> germanAlternativeWordType;

    public bool UseAnswerGroups;

    public GameObject picturePrefab;
}

[System.Serializable]
public class AnswerGroup
{
    public List<int> GroupedIndices = new List<int>();
}
