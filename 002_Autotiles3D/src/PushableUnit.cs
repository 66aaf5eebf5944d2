/*
 * Physics object that registers itself by GameObject name in a static lookup, so an instance
 * snapshot can save and restore its local position and rotation. Pushes arrive through OnPush,
 * which plays a kick sound gated by a cooldown that Update counts down. Bottles also track whether
 * they have tipped over and whether they are inside water or leaf-pile triggers. Those flags
 * select the Surface parameter of the hit sound. PushableUnitData carries the rotation alongside
 * the base position.
 */
using System.Collections.Generic;
using FMOD;
using UnityEngine;
using UnityEngine.InputSystem;
using Debug = UnityEngine.Debug;

public class PushableUnit : BaseUnit, ISavable, IPushable
{
    /// <summary>
    /// Keyed by GameObject name and read by InstanceSave when it builds a snapshot.
    /// </summary>
    public static Dictionary<string, PushableUnit> pushableObjs = new Dictionary<string, PushableUnit>();
    public string kickSound = "audio_paperball_kick";
    /// <summary>
    /// Seconds that must pass after a kick sound before another one can play.
    /// </summary>
    float _soundMax = .65f;
    /// <summary>
    /// Starts false, so no kick sound plays during the first 0.65 seconds after spawn.
    /// </summary>
    bool _canSound;
    float _soundCapacitor;
    public bool isBottle;
    public bool noFallOver;
    /// <summary>
    /// Once true, Update plays no further tip-over sound for this bottle.
    /// </summary>
    bool _fallenOver;
    Rigidbody _rigidbody;
    public bool InWater;
    public bool InLeaves;

    void Awake()
    {
        // Only the first object with a given name is registered. Later duplicates are neither
        // saved nor restored.
        if (!pushableObjs.ContainsKey(name))
            pushableObjs.Add(name, this);
        else
            DebugService.Log($"duplicate name: {name}! Object data will be not be saved.");
    }

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();

        // Bottles that are allowed to tip and spawn lying down start in the fallen state, so Update
        // plays no landing sound on spawn.
        if (isBottle && !noFallOver && transform.up.y < .2f)
            _fallenOver = true;
    }

    void OnDestroy()
    {
        // Removes the entry only when it is this object's; Awake registers only the first holder of
        // a name, so a destroyed duplicate leaves the original's entry.
        if (pushableObjs.ContainsKey(name) && pushableObjs[name] == this)
            pushableObjs.Remove(name);
    }

    public override SaveData Save()
    {
        // Stores local, not world, position and Euler angles, so the values are relative to the
        // parent.
        return new PushableUnitData(transform.localPosition, transform.localEulerAngles);
    }

    public override void Load(SaveData data)
    {
        var baseSave = (BaseUnitData)data;
        //Check if it's pushed by moving to a transition
        if (transform.localPosition != baseSave.Position)
        {
            // The kinematic flag is released before base.Load moves the object, and only when the
            // saved position differs from the current one.
            Rigidbody rb = GetComponent<Rigidbody>();
            if (rb != null)
            {
                rb.isKinematic = false;
            }
        }

        base.Load(data);
        var pushSave = (PushableUnitData)data;
        transform.localEulerAngles = pushSave.Rotation;
        // The comparison with zero is exact. Any nonzero saved rotation marks the object as
        // fallen, which stops Update from playing a tip-over sound right after loading.
        if (transform.localEulerAngles != Vector3.zero)
            _fallenOver = true;
    }

    public void OnPush(float sqrdVelocity)
    {
        if (_canSound)
        {
            AudioClipPlayer clip = AudioService.Instance.PlaySound(kickSound, Vector3.zero);

            if (isBottle)
            {
                // KickForce is 1 when the squared push speed is at least 25, that is a speed of 5.
                // For example, sqrdVelocity 16 gives 0.
                clip.fmodEventEmitter.SetParameter("KickForce", sqrdVelocity >= 25f ? 1 : 0);
                if (_fallenOver)
                {
                    AudioClipPlayer hitClip = AudioService.Instance.PlaySound("audio_bottle_hit_surface", Vector3.zero);
                    hitClip.fmodEventEmitter.SetParameter("KickForce", _rigidbody.linearVelocity.sqrMagnitude >= 25f ? 1 : 0);
                    // Water takes priority over leaves, and both override the floor type from
                    // MovingUnit. A bottle in water and leaves reports 5.
                    hitClip.fmodEventEmitter.SetParameter("Surface", InWater ? 5 : InLeaves ? 6 : (int)MovingUnit.GetFloorType(transform));
                    if (InWater)
                    {
                        AudioService.Instance.PlaySound("audio_bottle_water_splatter", Vector3.zero);
                    }
                }
            }
        
            // Restarts the cooldown that Update counts, whether or not this object is a bottle.
            _canSound = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!_canSound)
        {
            _soundCapacitor += Time.deltaTime;
            if (_soundCapacitor >= _soundMax)
            {
                _soundCapacitor = 0;
                _canSound = true;
            }
        }

        if (isBottle)
        {
            if (!_fallenOver && !noFallOver)
            {
                // An up-axis y below 0.2 means the bottle is tilted more than about 78 degrees
                // from upright.
                if (transform.up.y < .2f)
                {        
                    AudioClipPlayer clip = AudioService.Instance.PlaySound("audio_bottle_hit_surface", Vector3.zero);
                    clip.fmodEventEmitter.SetParameter("KickForce", _rigidbody.linearVelocity.sqrMagnitude >= 25f ? 1 : 0);
                    clip.fmodEventEmitter.SetParameter("Surface", InWater ? 5 : InLeaves ? 6 : (int)MovingUnit.GetFloorType(transform));
                    _fallenOver = true;
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (isBottle)
        {
            OnEnterLeafPile leafPile = other.GetComponent<OnEnterLeafPile>();
            OnEnterWater water = other.GetComponent<OnEnterWater>();
            // Both components are checked on their own, so a collider carrying both sets both
            // flags.
            if (leafPile != null)
            {
                InLeaves = true;
            }
            if (water != null)
            {
                InWater = true;
                AudioService.Instance.PlaySound("audio_bottle_water_splatter", Vector3.zero);
            }
        }

    }
    void OnTriggerExit(Collider other)
    {
        if (isBottle)
        {
            OnEnterLeafPile leafPile = other.GetComponent<OnEnterLeafPile>();
            OnEnterWater water = other.GetComponent<OnEnterWater>();
            if (leafPile != null)
            {
                // The flags are booleans, not counts, so leaving any one leaf or water trigger
                // clears the matching flag.
                InLeaves = false;
            }
            if (water != null)
            {
                InWater = false;
            }
        }
    }

}

[System.Serializable]
public class PushableUnitData : BaseUnitData
{
    public Vector3 Rotation;

    public PushableUnitData(Vector3 position, Vector3 rotation) : base(position)
    {
        Rotation = rotation;
    }

    public PushableUnitData(PushableUnitData copy) : base(copy.Position)
    {
        this.Rotation = copy.Rotation;
    }
}
