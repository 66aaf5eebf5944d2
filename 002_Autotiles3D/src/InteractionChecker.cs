/*
 * Tracks the InteractObjects whose trigger volumes hold the player and keeps at most one of them
 * current. Objects add and remove themselves from the queue in their trigger callbacks, and the
 * first one queued becomes current at once. While more than one is queued, Update switches to the
 * nearest object that is not low priority. The new current object gets AllowInteraction and the
 * replaced one gets CloseInteraction, which drive the dot display.
 */
using System.Collections.Generic;
using UnityEngine;

public class InteractionChecker : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every checker; it is set when a current object is locked and
    /// cleared on unlock.
    /// </summary>
    public static bool Interacting { get; private set; }
    public InteractObject CurrentTrigger { get; private set; }
    
    private List<InteractObject> _lockingTriggers = new List<InteractObject>();

    public int GetLockingTriggerCount()
    {
        return _lockingTriggers.Count;
    }

    /// <summary>
    /// Does nothing while a current object exists, so the first object entered stays current until
    /// Update or a removal replaces it.
    /// </summary>
    void LockInteracting(InteractObject trigger)
    {
        if (CurrentTrigger == null)
        {
            CurrentTrigger = trigger;
            Interacting = true;

            trigger.AllowInteraction();
        }
    }

    private void UnlockInteracting(InteractObject trigger)
    {
        trigger.CloseInteraction();

        Interacting = false;
        CurrentTrigger = null;

        // The oldest remaining queued object is promoted, so the player still has a target while
        // inside another volume.
        if (_lockingTriggers.Count > 0)
        {
            LockInteracting(_lockingTriggers[0]);
        }
    }

    public void AddToQueue(InteractObject trigger)
    {
        // Duplicates are ignored, so repeated enters do not add extra entries.
        if (!_lockingTriggers.Contains(trigger))
        {
            _lockingTriggers.Add(trigger);
            LockInteracting(trigger);
        }
    }

    public void RemoveFromQueue(InteractObject trigger)
    {
        _lockingTriggers.Remove(trigger);

        if (trigger == CurrentTrigger)
        {
            UnlockInteracting(trigger);
        }
    }

    private void Update()
    {
        // No re-selection happens while movement or interaction is disabled.
        if (PlayerUnit.Instance.DisableMovement || InteractObject.DisabledInteraction) return;

        if (_lockingTriggers.Count > 1)
        {
            // The start value caps the squared distance at 9999, about 100 units, so objects
            // farther away are never picked by distance and the first entry is kept.
            float lowestDist = 9999f;
            var closestTrigger = _lockingTriggers[0];
            bool hasSelectionError = false;

            foreach (var trigger in _lockingTriggers)
            {
                // A destroyed object left in the queue compares equal to null in Unity; the queue
                // is then dropped instead of being searched.
                if (trigger == null)
                {
                    hasSelectionError = true;
                    break;
                }

                if (trigger.LowPriority) continue;

                float dist = (trigger.transform.position - transform.position).sqrMagnitude;
                if (dist < lowestDist)
                {
                    lowestDist = dist;
                    closestTrigger = trigger;
                }
            }

            if (hasSelectionError)
            {
                _lockingTriggers.Clear();
                return;
            }

            if (CurrentTrigger != closestTrigger)
            {
                // The swap bypasses LockInteracting and UnlockInteracting, so Interacting is left
                // unchanged.
                CurrentTrigger.CloseInteraction();
                closestTrigger.AllowInteraction();
                
                CurrentTrigger = closestTrigger;
            }
        }
    }

    /// <summary>
    /// Should be called after exiting interrogation/investigation menu prefab as errors might occur.
    /// </summary>
    public void ClearAll()
    {
        // The queue is emptied first, so UnlockInteracting finds nothing to promote and no object
        // stays current.
        _lockingTriggers.Clear();
        if (CurrentTrigger != null)
        {
            UnlockInteracting(CurrentTrigger);
        }
    }
}
