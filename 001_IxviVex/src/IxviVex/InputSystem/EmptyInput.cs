/*
 * Input component with no controls of its own: it reuses the base binding and skips the release
 * when nothing is bound.
 */
using UnityEngine;

namespace IxviVex.InputSystem {

public class EmptyInput : BaseInput
{
  public override bool EnableInput ()
  {
    if (base.EnableInput())
      return true;

    return false;
  }

  protected override void AddControls ()
  {
    base.AddControls();
  }

  protected override void RemoveControls ()
  {
    if (_input == null)
      return;

    base.RemoveControls();
  }
}

}
