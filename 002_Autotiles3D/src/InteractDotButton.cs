/*
 * On-screen interaction button that either interacts directly, walks the player to an NPC, or
 * walks to a door and interacts on arrival. Clicks are handled in the early mouse-down pass while
 * the pointer is over the button. The static PressedButtonThisInput marks that a button took the
 * current click and is cleared on mouse-up. The door path-finish and path-cancel handlers are
 * removed before each new interaction, when either fires, and on disable.
 */
using IxviVex.InputSystem;
using UnityEngine;
using UnityEngine.EventSystems;

public class InteractDotButton : GameplayInput, IPointerEnterHandler, IPointerExitHandler
{
  public enum ExtraAction
  {
    None, Npc, Door
  }

  public InteractObject.InteractType interactType;
  private bool _isMouseEntered;

  public ExtraAction extraAction;
  public static bool PressedButtonThisInput;
  public NPCUnit npc;

  protected override void OnEnable()
  {
    base.OnEnable();
    EnableInput();
  }

  protected override void OnDisable()
  {
    base.OnDisable();
    var player = PlayerUnit.Instance;
    player.OnFinishPath -= OnFinishPath;
    player.OnCancelPath -= OnCancelPath;
  }

  protected override void EarlyMouse0Down()
  {
    base.EarlyMouse0Down();
    if (_isMouseEntered)
    {
      // Without an NPC the position stays default, so CheckInteract replaces it with this button's
      // position.
      var position = npc != null ? npc.PlayerWalkPosition.position : default;
      CheckInteract(position);
      _isMouseEntered = false;
    }
  }

  public void CheckInteract(Vector3 walkPosition = default)
  {
    var player = PlayerUnit.Instance;
    PressedButtonThisInput = true;
    player.OnFinishPath -= OnFinishPath;
    player.OnCancelPath -= OnCancelPath;

    // A zero vector is treated as "not given" and replaced by this button's position.
    if (walkPosition == default)
    {
      walkPosition = transform.position;
    }

    switch (extraAction)
    {
      case ExtraAction.None:
        player.TryInteractWithObject(interactType);
        break;
      case ExtraAction.Npc:
        player.pather.FindAndStartPath(walkPosition, MovingUnit.FacingDirection.None);
        break;
      case ExtraAction.Door:
        // Any path already running is stopped before the path to the door starts.
        if (player.OnPath)
        {
          player.StopPath();
        }

        player.pather.FindAndStartPath(transform.position, MovingUnit.FacingDirection.None);
        // Interaction is deferred until the player arrives; a cancelled path only removes both
        // handlers.
        player.OnFinishPath += OnFinishPath;
        player.OnCancelPath += OnCancelPath;
        break;
    }
  }

  private void OnFinishPath()
  {
    var player = PlayerUnit.Instance;
    player.OnFinishPath -= OnFinishPath;
    player.OnCancelPath -= OnCancelPath;
    player.TryInteractWithObject(interactType);
  }

  private void OnCancelPath()
  {
    var player = PlayerUnit.Instance;
    player.OnFinishPath -= OnFinishPath;
    player.OnCancelPath -= OnCancelPath;
  }

  protected override void EarlyMouse0Up()
  {
    base.EarlyMouse0Up();
    if (PressedButtonThisInput)
    {
      PressedButtonThisInput = false;
    }
  }

  void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
  {
    _isMouseEntered = true;
  }

  void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
  {
    _isMouseEntered = false;
  }
}
