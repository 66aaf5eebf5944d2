/*
 * A single-column selector whose cursor moves only vertically and wraps; input stays off after
 * enable until Activate turns it on. Player moves are reported through OnUpdatePosition before the
 * base update, while SetPosition moves the cursor without raising the event.
 */
using System;
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.UI;

public class PasswordSubMenu : MenuInput
{
    public Action<Vector2Int> OnUpdatePosition;
    
    public void Setup(int length)
    {
        _xMovement = false;
        _yMovement = true;
        _holdMoving = false;
        _xWrap = false;
        _yWrap = true;
        _yLength = length;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _inputEnabled = false;
    }

    protected override void UpdatePosition(Vector2Int position)
    {
        OnUpdatePosition?.Invoke(position);
        base.UpdatePosition(position);
    }

    public void SetPosition(Vector2Int position)
    {
        base.UpdatePosition(position);
    }

    public void Activate(bool enable)
    {
        _inputEnabled = enable;
    }
}
