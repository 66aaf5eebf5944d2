using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The built-in translations; community languages from workshop folders are added at boot.
/// </summary>
public class LanguageService : ScriptableObject
{
    public List<LanguageData> Languages = new List<LanguageData>();
}
