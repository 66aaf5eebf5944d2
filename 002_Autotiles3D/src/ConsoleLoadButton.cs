/*
 * A colour-changing text button type that adds no behaviour of its own.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class ConsoleLoadButton : ChangeColorTextButton
{
    
}
