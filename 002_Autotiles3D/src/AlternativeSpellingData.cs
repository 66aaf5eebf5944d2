using System.Collections.Generic;

/// <summary>
/// A deduction's word forms in a translation: NameKey is the deduction's asset name, and each
/// entry is a DeductionSO.AlternativeWordType for the word slot at that index.
/// </summary>
[System.Serializable]
public class AlternativeSpellingData
{
    public string NameKey;
    public List<int> AlternativeSpellings = new List<int>();
}
