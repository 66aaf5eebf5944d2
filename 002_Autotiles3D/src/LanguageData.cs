using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// One translation: its UI text, its dialogue files and its translated images.
/// </summary>
[System.Serializable]
public class LanguageData
{
    public string NameKey;
    public string Identifier;

    /// <summary>
    /// UI text as CSV, "key,value" lines.
    /// </summary>
    public TextAsset UI;
    public List<TextAsset> DialogueFiles = new List<TextAsset>();

    public List<AlternativeSpellingData> AlternativeDeducktionSpellings = new List<AlternativeSpellingData>();
    public List<Sprite> LocalizableSprites = new List<Sprite>();
    public List<InspectionImageData> InspectionImages = new List<InspectionImageData>();

    /// <summary>
    /// The digit order of the hut lock puzzle; -1 in the first slot means the English order.
    /// </summary>
    public int[] hutLockDD2 = { -1, -1, -1 };

    /// <summary>
    /// All dialogue files as one CSV text.
    /// </summary>
    public string GetDialogueTexts()
    {
        return string.Join("\n", DialogueFiles.Select(x => x.text));
    }

    /// <summary>
    /// The translated image of a sprite, found by the sprite's name (an image read from a folder
    /// keeps its file extension in its name). Null when there is none.
    /// </summary>
    public InspectionImageData GetImage(string spriteName)
    {
        return InspectionImages.Find(x => Path.GetFileNameWithoutExtension(x.Image.name) == spriteName);
    }
}
