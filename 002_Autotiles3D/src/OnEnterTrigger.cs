/*
 * Trigger volume that reacts when the player, or a Freddy-tagged object when allowed, enters or
 * leaves. It filters by the On switch, the one-shot flag and an optional StateCheck, then calls
 * virtual OnEnter and OnExit for derived classes. OnEnter's return value decides whether the
 * trigger counts as fired. Each instance registers in a static map by GameObject name, and Save
 * and Load carry On and the fired flag through OnEnterData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(BoxCollider))]
public class OnEnterTrigger : MonoBehaviour, ISavable
{
    /// <summary>
    /// Shared by all instances and keyed by GameObject name, so names must be unique for each
    /// object's state to be stored.
    /// </summary>
    public static Dictionary<string, OnEnterTrigger> savables = new Dictionary<string, OnEnterTrigger>();

    public bool On = false;

    public bool TriggerOnce;
    
    protected bool _hasTriggered;

    public bool UseCheck;

    public StateCheck stateCheck;

    public bool negateCheck;
    
    public bool FreddyCanEnter = false;

    protected bool _isFreddy;

    protected bool _entered;
    
    private void Awake()
    {
        // On a name clash the first object stays registered and the later one is only logged.
        if (!savables.ContainsKey(name))
        {
            savables.Add(name, this);
        }
        else
        {
            DebugService.Log("duplicate name: " + name + "! Object data will be not be saved.");
        }
    }

    private void OnDestroy()
    {
        // Only the object registered under the name removes the entry, so destroying a duplicate
        // leaves the first object's entry.
        if (savables.TryGetValue(name, out OnEnterTrigger registered) && registered == this)
        {
            savables.Remove(name);
        }
    }
    
    /// <summary>
    /// Unity also calls a public Reset method in the editor when the component is added or reset.
    /// </summary>
    public void Reset()
    {
        _hasTriggered = false;
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (!On)
        {
            return;
        }

        // Once a TriggerOnce trigger has fired, exits are ignored as well. For example, after a
        // door opens on its one-shot entry, leaving never runs OnExit.
        if (_hasTriggered && TriggerOnce)
        {
            return;
        }
        
        if (other.tag == "Player" || (FreddyCanEnter && other.tag == "Freddy"))
        {
            // With UseCheck on, stateCheck must be set. negateCheck inverts its result, so the
            // trigger fires only while the state is false.
            if (!UseCheck || (negateCheck ? !stateCheck.Output() : stateCheck.Output()))
            {
                // Set before OnEnter so derived classes can tell which body entered.
                _isFreddy = FreddyCanEnter && other.tag == "Freddy";
                // Only a true result marks the trigger as fired, which lets a derived class refuse
                // an entry without using up a one-shot.
                if (OnEnter())
                {
                    _hasTriggered = true;
                }
            }
        }
    }

    protected virtual void OnTriggerExit(Collider other)
    {
        if (!On)
        {
            return;
        }
        
        if (_hasTriggered && TriggerOnce)
        {
            return;
        }
        
        if (other.tag == "Player" || (FreddyCanEnter && other.tag == "Freddy"))
        {
            // The check is evaluated again on exit, so if the state changed while the body was
            // inside, OnExit is skipped and _entered stays true.
            if (!UseCheck || (negateCheck ? !stateCheck.Output() : stateCheck.Output()))
            {
                _isFreddy = FreddyCanEnter && other.tag == "Freddy";
                OnExit();
            }
        }
    }

    /// <summary>
    /// Derived classes return this to keep _entered in step. A true result marks the trigger as
    /// fired.
    /// </summary>
    protected virtual bool OnEnter()
    {
        _entered = true;
        return true;
    }

    protected virtual void OnExit()
    {
        _entered = false;
    }

    public bool HasTriggered()
    {
        return _hasTriggered;
    }

    public SaveData Save()
    {
        return new OnEnterData(On, _hasTriggered);
    }

    /// <summary>
    /// The cast throws if the saved data is not an OnEnterData.
    /// </summary>
    public virtual void Load(SaveData data)
    {
        var loadData = (OnEnterData) data;
        On = loadData.On;
        _hasTriggered = loadData.HasTriggered;
    }
}
    
/// <summary>
/// Serializable record of a trigger's On switch and fired flag. The second constructor copies both
/// fields from another record.
/// </summary>
[System.Serializable]
public class OnEnterData : SaveData
{
    public bool On;
    public bool HasTriggered;

    public OnEnterData(bool on, bool hasTriggered)
    {
        On = on;
        HasTriggered = hasTriggered;
    }

    public OnEnterData(OnEnterData copy)
    {
        On = copy.On;
        HasTriggered = copy.HasTriggered;
    }
}
