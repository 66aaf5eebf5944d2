/*
 * On start, writes the display string of one binding of an input action into a label, leaving out
 * interaction names. bindingIndex selects the binding within the action.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class TutorialForceMovementBinding : MonoBehaviour
{
    public InputActionReference action;
    public int bindingIndex;

    public TextMeshProUGUI label;

    void Start()
    {
      label.text = action?.action.GetBindingDisplayString(bindingIndex, out _, out _, InputBinding.DisplayStringOptions.DontIncludeInteractions);
    }
}
