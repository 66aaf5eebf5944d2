using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A translated inspection image and where its clue spots go on it.
/// </summary>
[System.Serializable]
public class InspectionImageData
{
    public Sprite Image;

    /// <summary>
    /// In clue order; Vector2.zero keeps the spot where the inspection places it.
    /// </summary>
    public List<Vector2> ClueSpotPositions = new List<Vector2>();
}
