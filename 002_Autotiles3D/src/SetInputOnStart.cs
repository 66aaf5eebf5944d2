/*
 * Selects the input action map once at Start by passing InputService.SetActionMap the name that
 * matches the inspector choice.
 */
using UnityEngine;
using IxviVex.InputSystem;

public class SetInputOnStart : MonoBehaviour
{
    public enum InputType
    {
        Gameplay,
        UI,
        Empty
    }

    /// <summary>
    /// Inspector choice; each value maps to an action map with the same name.
    /// </summary>
    public InputType dropdown;

    void Start()
    {
        switch (dropdown)
        {
            case InputType.Gameplay:
                InputService.SetActionMap("Gameplay");
                break;

            case InputType.UI:
                InputService.SetActionMap("UI");
                break;
            
            case InputType.Empty:
                InputService.SetActionMap("Empty");
                break;
        }
    }
}
