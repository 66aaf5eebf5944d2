/*
 * Groups spots so that finding any one of them marks all of them found.
 */
using System.Collections.Generic;
using UnityEngine;

public class InvestigateSpotParent : MonoBehaviour
{
    public List<InvestigateSpot> connectedSpots = new List<InvestigateSpot>();

    private void OnEnable()
    {
        foreach (InvestigateSpot spot in connectedSpots)
        {
            spot.OnFoundClue += FoundClue;
        }
    }

    private void OnDisable()
    {
        foreach (InvestigateSpot spot in connectedSpots)
        {
            spot.OnFoundClue -= FoundClue;
        }
    }

    private void FoundClue()
    {
        // The handlers are removed first because each spot's FoundClue raises OnFoundClue again.
        // Left in place, that event would call this method back for every spot in turn.
        foreach (InvestigateSpot spot in connectedSpots)
        {
            spot.OnFoundClue -= FoundClue;
        }
        
        foreach (InvestigateSpot spot in connectedSpots)
        {
            spot.FoundClue();
        }
    }
}
