/*
 * Turns a UI region into a clue spot that the player finds with a spyglass. Each spot tests every
 * frame whether the spyglass point lies inside its rect. Static state shared by all spots tracks
 * which spots are under the spyglass, which one is current and enlarged, and whether the spyglass
 * is zoomed. The zoom, rumble and sound start once the spyglass slows over a current spot, and
 * they are undone when it leaves every spot. FoundClue retires a spot and raises OnFoundClue.
 */
using System;
using IxviVex.InputSystem;
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

public class InvestigateSpot : BaseButton
{
    public int index;
    public List<string> wordKeys = new List<string>();
    public List<bool> wordClueKeys = new List<bool>();
    /// <summary>
    /// Update skips the first frame after each enable, so the rect test starts one frame later.
    /// </summary>
    private bool _firstFrame = true;

    /// <summary>
    /// Holds the spots under the spyglass in the order they were entered. When the current spot is
    /// left, the first spot in this list takes over.
    /// </summary>
    private static List<InvestigateSpot> _enteredSpots = new List<InvestigateSpot>();
    private static InvestigateSpot _currentSpot = null;
    private static bool _zoomedOut = false;
    private bool _found;
    private bool _isEntered;
    public Action<bool> OnEntering;

    public InventoryItem unlockWord;
    public InventoryItem unlockWord2;

    public Action OnFoundClue;

    private bool _selectable;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        EnableInput();
        _firstFrame = true;
    }

    private void Update()
    {
        if (_firstFrame)
        {
            _firstFrame = false;
            return;
        }

        if (!_found)
        {
            // Found spots stop testing, so they can never be entered again.
            bool entered = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, SpyglassPosition.Instance.transform.position);
            EnterClue(entered);
        }

        // The zoom is retried every frame, so it fires as soon as the spyglass stops moving fast.
        // _selectable follows the same speed and is true only while the spyglass is slow.
        if (_currentSpot == this)
        {
            ZoomOut();

            if (!_selectable && !SpyglassPosition.Instance.MovingFast)
            {
                _selectable = true;
            }

            if (_selectable && SpyglassPosition.Instance.MovingFast)
            {
                _selectable = false;
            }
        }
    }

    public void EnterClue(bool on)
    {
        // Only real changes of state get past this check, so OnEntering fires once per enter or
        // leave.
        if (_isEntered == on)
        {
            return;
        }

        _isEntered = on;
        
        OnEntering?.Invoke(_isEntered);

        if (_isEntered)
        {
            // With several spots under the glass, the spot entered first stays current until it is
            // left.
            if (_currentSpot == null)
            {
                SelectSpot(this);
            }
            _enteredSpots.Add(this);
        }
        else
        {
            _enteredSpots.Remove(this);
            if (this == _currentSpot)
            {
                DeselectSpot(this);
            }
        }
    }

    /// <summary>
    /// _zoomedOut makes the zoom, rumble and sound happen once for each stay over spots, and only
    /// while the spyglass is slow.
    /// </summary>
    private static void ZoomOut()
    {
        if (!SpyglassPosition.Instance.MovingFast && !_zoomedOut)
        {
            SpyglassPosition.Instance.ZoomMagnifyingGlass();
            if (SettingsService.Instance.Vibration)
            {
                InputService.Instance.Rumble(-1, 0, 0.1f);
            }
            AudioService.Instance.PlaySound("audio_ui_inspect_clue_enter", Vector3.zero);
            _zoomedOut = true;
        }
    }

    private static void SelectSpot(InvestigateSpot spot)
    {
        if (_currentSpot == null)
        {
            ZoomOut();
        }
        _currentSpot = spot;
        // The current spot is drawn at 1.4 times its size. DeselectSpot sets it back to 1.
        spot.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
    }

    private static void DeselectSpot(InvestigateSpot spot, bool finding = false)
    {
        spot.transform.localScale = new Vector3(1f, 1f, 1f);

        // When no entered spot remains, the current spot is cleared. After a find, the rumble
        // stops and the zoom flag resets without unzooming; a plain leave also unzooms if a zoom
        // happened. If entered spots remain, the earliest one becomes current.
        if (_enteredSpots.Count < 1)
        {
            _currentSpot = null;
            
            if (finding)
            {
                InputService.Instance.KillRumble();
                _zoomedOut = false;
            }
            else if (_zoomedOut)
            {
                InputService.Instance.KillRumble();
                SpyglassPosition.Instance.UnzoomMagnifyingGlass();
                _zoomedOut = false;
            }
        }
        else
        {
            SelectSpot(_enteredSpots[0]);
        }
    }

    /// <summary>
    /// True only for the current spot, and only while the spyglass is slow.
    /// </summary>
    public bool IsEnteredAndCurrent()
    {
        return _currentSpot == this && _selectable;
    }

    public void FoundClue()
    {
        // Clearing _isEntered and removing the spot from the list before DeselectSpot lets the
        // remaining count decide whether another spot takes over.
        _isEntered = false;
        _found = true;
        _enteredSpots.Remove(this);
        DeselectSpot(this, true);
        OnFoundClue?.Invoke();
    }
}
