using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The colours of each word type, set in the inspector, for the word buttons and clue words.
/// </summary>
public class WordButtonColorsService : MonoBehaviour
{
    [Serializable]
    public class WordColors
    {
        public InventoryItem.WordType wordType;
        /// <summary>
        /// [0] is the normal and clicked colour, [1] the hover and text colour.
        /// </summary>
        public List<Color> colors;
    }

    public static WordButtonColorsService Instance;

    public List<WordColors> wordColors;

    private void Awake()
    {
        Instance = this;
    }

    public List<Color> GetWordColor(InventoryItem.WordType wordType)
    {
        return wordColors.Find(x => x.wordType == wordType).colors;
    }
}
