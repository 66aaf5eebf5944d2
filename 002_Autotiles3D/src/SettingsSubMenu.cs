/*
 * A one-row, non-wrapping horizontal menu whose input stays off after enabling until
 * Activate(true) is called. Setup must set the length first, since both setters clamp x into 0 to
 * length - 1.
 */
using System;
using IxviVex.InputSystem;
using UnityEngine;

public class SettingsSubMenu : MenuInput
{
    public Action<Vector2Int> OnUpdatePosition;
    
    public void Setup(int length)
    {
        _xMovement = true;
        _yMovement = false;
        _holdMoving = true;
        _xWrap = false;
        _yWrap = false;

        _xLength = length;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _inputEnabled = false;
    }
    
    public void UpdateXPosition(int change)
    {
        // Moves by an offset: x = 2 with change +5 and length 4 clamps to 3.
        _currentPosition.x = Mathf.Clamp(_currentPosition.x + change, 0, _xLength - 1);
    }
    
    public void SetXPosition(int pos)
    {
        _currentPosition.x = Mathf.Clamp(pos, 0, _xLength - 1);
    }

    public int GetLength()
    {
        return _xLength;
    }
    
    protected override void UpdatePosition(Vector2Int position)
    {
        // Listeners see the new position before the base class applies it.
        OnUpdatePosition?.Invoke(position);

        base.UpdatePosition(position);
    }

    public void Activate(bool enable)
    {
        _inputEnabled = enable;
    }
}
