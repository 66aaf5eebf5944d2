/*
 * Builds a grid menu through the base class's setup steps, indexes each button by its column and
 * row in slots, and fades the menu in and out through a CanvasGroup. TurnOn and TurnOff share
 * _turnSequence and the _turningOffOrOn flag. Each one kills any running fade, raises the flag,
 * and clears it when its own fade completes.
 */
using System;
using System.Collections.Generic;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ScrollGridExample : BaseScrollGridMenu
{
    public int gridCount = 30;
    public Dictionary<Vector2Int, BaseButton> slots;
    public CanvasGroup canvasGroup;

    private Sequence _turnSequence;
    
    private void Start()
    {
        SetupGrid();
    }

    public void SetupGrid()
    {
        PreSetupGrid(gridCount);

        slots = new Dictionary<Vector2Int, BaseButton>();
        int total = 0;
        for (int row = 0; row < buttonRows.Count; row++)
        {
            for (int col = 0; col < buttonRows[row].items.Count; col++)
            {
                BaseButton button = buttonRows[row].items[col].GetComponent<BaseButton>();
                // Keys are (column, row); for example, the third button of the second row is
                // stored at (2, 1).
                slots.Add(new Vector2Int(col, row), button);
                total++;
            }
        }

        PostSetupGrid();
    }

    
    public override void TurnOn()
    {
        base.TurnOn();
        // Killing without completing skips the old sequence's OnComplete, so an interrupted
        // fade-out never calls base.TurnOff after the menu has been turned back on.
        _turnSequence?.Kill();
        canvasGroup.alpha = 0;
        _turningOffOrOn = true;
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        // The menu stays invisible for 0.3 seconds and then fades in over 0.25 seconds, so the
        // flag clears after about 0.55 seconds.
        _turnSequence.AppendInterval(0.3f);
        _turnSequence.Append(canvasGroup.DOFade(1, 0.25f).SetEase(Ease.Linear));
        _turnSequence.OnComplete(() =>
        {
            _turningOffOrOn = false;
        });
    }

    public override void TurnOff()
    {
        // Input is disabled before the 0.15-second fade-out, so the menu cannot be used while it
        // disappears.
        DisableInput();
        _turnSequence?.Kill();
        _turningOffOrOn = true;
        _turnSequence = DOTween.Sequence().SetUpdate(true);
        _turnSequence.Append(canvasGroup.DOFade(0, 0.15f).SetEase(Ease.Linear));
        
        _turnSequence.OnComplete(() =>
        {
            // The scroll position resets only after the fade ends, so the jump back to the top is
            // never seen.
            content.anchoredPosition = Vector2.zero;
            _turningOffOrOn = false;
            base.TurnOff();
        });
    }
}
