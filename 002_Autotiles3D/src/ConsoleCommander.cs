/*
 * Adds one static On flag, shared by all instances, to a horizontal list menu.
 */
using IxviVex.InputSystem;
using UnityEngine;

public class ConsoleCommander : HorizontalListMenu
{
    public static bool On;
}
