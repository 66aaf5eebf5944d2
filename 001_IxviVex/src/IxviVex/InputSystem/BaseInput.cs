/*
 * Tracks whether input is enabled and, while the component is active, binds to or drops the shared
 * PlayerInput from InputService; disabling the component drops it too.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace IxviVex.InputSystem {

public class BaseInput : MonoBehaviour
{
  protected PlayerInput _input;

  protected bool _inputEnabled;

  protected virtual void OnEnable ()
  {

  }

  protected virtual void OnDisable ()
  {
    RemoveControls();
  }

  protected virtual void AddControls ()
  {
    _input = InputService.Instance.PlayerInput;
  }

  protected virtual void RemoveControls ()
  {
    _input = null;
  }

  public virtual bool EnableInput ()
  {
    if (isActiveAndEnabled)
      AddControls();

    // EnableInput returns true only on a switch from disabled to enabled, so repeated calls return
    // false.
    bool wasDisabled = !_inputEnabled;
    _inputEnabled = true;
    return wasDisabled;
  }

  public virtual void DisableInput ()
  {
    if (isActiveAndEnabled)
      RemoveControls();
    _inputEnabled = false;
  }
}

}
