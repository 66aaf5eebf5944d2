/*
 * Animates a character each frame in code. While CanIdle is true, Update breathes the Y scale
 * between 1 and 0.94. Outside code calls StartWalks once and then Walks every frame, which rocks
 * the Z rotation between 4.2 and -4.2 degrees and plays footsteps; StopWalks returns to breathing.
 * Flip tweens the X scale to face left or right.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CharacterAnimator : MonoBehaviour
{
    private Sequence _flipSequence;

    public System.Action OnFlip;

    [HideInInspector] 
    public bool CanIdle = true;
    
    /// <summary>
    /// Values are sent as integers to the footstep sound's Surface parameter; None (-1) stays until
    /// StartWalks sets a floor.
    /// </summary>
    public enum FloorType
    {
        None = -1,
        Concrete = 0,
        Carpet = 1,
        WoodFloor = 2,
        Tiles = 3,
        Grass = 4,
        Puddle = 5,
        Leaves = 6,
        Dirt = 7,
        Sand = 8,
        Metal = 9,
        DeepWater = 10
    }
    private FloorType _currentFloorType = FloorType.None;
    
    public AudioClipSO footstep;

    private float _squeezeMax = 1.3f;
    private float _squeezeStart = 1f;
    private float _squeezeEnd = 0.94f;

    private float _squeezeTime;
    private bool _squeezeDirection;

    private bool _canWalk;

    private float _walkMax = 0.18f;
    private float _walkStart = 4.2f;
    private float _walkEnd = -4.2f;

    private float _walkTime;
    private bool _walkDirection;

    private bool _direction = false;
    
    private void Start()
    {
        // Characters under a parent whose name contains "Cat" breathe faster: one half-cycle takes
        // 0.75 s instead of 1.3 s.
        if (transform.parent.name.Contains("Cat"))
        {
            _squeezeMax = 0.75f;
        }
        
        // A random phase and direction keep several characters from breathing in step.
        _squeezeTime = UnityEngine.Random.Range(0f, 1.3f);
        _squeezeDirection = UnityEngine.Random.Range(0f, 1f) > 0.5f;
        
        Idles();
    }

    private void OnDisable()
    {
        _flipSequence?.Kill(true);
    }

    private void Idles()
    {
        _squeezeTime += (_squeezeDirection ? -1f : 1f) * TimeService.DeltaTime();
        _squeezeTime = Mathf.Clamp(_squeezeTime, 0, _squeezeMax);

        float scaleY = Mathf.Lerp(_squeezeStart, _squeezeEnd, _squeezeTime / _squeezeMax);
        
        // X and Z are read back, so the breathing never overrides the facing set by Flip.
        transform.localScale = new Vector3(transform.localScale.x, scaleY, transform.localScale.z);
        
        if (_squeezeTime <= 0f || _squeezeTime >= _squeezeMax)
        {
            _squeezeDirection = !_squeezeDirection;
        }
    }

    private void Update()
    {
        if (CanIdle)
        {
            Idles();
        }
    }

    /// <summary>
    /// forceOn lets a walk run without StartWalks, but then _canWalk stays false, StopWalks does
    /// nothing and CanIdle stays false.
    /// </summary>
    public void Walks(float walkSpeed, bool forceOn = false)
    {
        if (!_canWalk && !forceOn) return;
        
        CanIdle = false;

        walkSpeed = Mathf.Min(5f, walkSpeed);
        
        // Speed is capped at 5 and scaled by 0.3: at speed 1 a half swing of 0.18 takes 0.6 s, and
        // at speed 5 it takes 0.12 s.
        _walkTime += (_walkDirection ? -1f : 1f) * TimeService.DeltaTime() * walkSpeed * 0.3f;
        _walkTime = Mathf.Clamp(_walkTime, 0, _walkMax);

        float rot = Mathf.Lerp(_walkStart, _walkEnd, _walkTime / _walkMax);

        transform.localEulerAngles = new Vector3(25f, transform.eulerAngles.y, rot);
        
        if (_walkTime <= 0f || _walkTime >= _walkMax)
        {
            _walkDirection = !_walkDirection;

            // A footstep plays only at the _walkMax end, so once per full rock back and forth.
            if (_walkTime >= _walkMax)
            {
                if (footstep != null)
                {
                    AudioClipPlayer instance = AudioService.PlaySound(footstep, transform.position);
                    instance.fmodEventEmitter.SetParameter("Surface", (int) _currentFloorType, false);
                }
            }
        }
    }

    public void StopWalks()
    {
        if (_canWalk)
        {
            transform.localEulerAngles = new Vector3(25f, transform.eulerAngles.y, 0f);
            _canWalk = false;
            CanIdle = true;
        }
    }

    public void StartWalks(FloorType floorType)
    {
        _canWalk = true;
        _currentFloorType = floorType;
    }

    public bool GetDirection()
    {
        // Completing a running flip first means the scale already matches the direction returned.
        _flipSequence?.Kill(true);
        
        return _direction;
    }

    public void Flip(bool right, bool instant = false)
    {
        if (right != _direction)
        {
            _direction = right;
            OnFlip?.Invoke();
            
            _flipSequence?.Kill(true);
            _flipSequence = DOTween.Sequence();
            
            _flipSequence.Append(transform.DOScaleX(right ? -1f : 1f, instant ? 0f : 0.15f));
        }
    }
}
