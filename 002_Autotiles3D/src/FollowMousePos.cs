/*
 * Turns mouse input into player movement. A click paths the player to the world point under the
 * cursor, or triggers an interactable there, and holding the button keeps re-pathing toward the
 * cursor. The object's own transform tracks the mouse's world position and is the destination
 * given to the CustomPather. LateMouse0Down resets the hold timers and defers the click decision
 * by a short tween; Update handles the hold and, on release, stops a hold-driven path.
 */
using UnityEngine;
using System.Linq;
using IxviVex.InputSystem;
using DG.Tweening;
using Pathfinding;
using UnityEngine.InputSystem;

public class FollowMousePos : GameplayInput
{
    public CustomPather pather;

    private Tween _checkTween;

    private float _holdMax = 0.5f;
    private bool _movedViaHold = false;
    private float _holdTime = 0f;

    private float _holdPathMax = 0.3f;
    private float _holdPathTime = 0f;
    
    protected override void OnEnable()
    {
        base.OnEnable();
        this.EnableInput();
    }

    private void Update()
    {
        if (!IxviVex.InputSystem.InputService.Instance.IsMousingMenus)
        {
            return;
        }

        if (InteractDotButton.PressedButtonThisInput) return;
        
        if (_mouse0Down)
        {
            if (MenuService.Instance.IsInMenu())
            {
                // Opening a menu while the button is down clears the held state, so no hold
                // movement follows.
                _mouse0Down = false;
            }
            else
            {
                transform.position = MouseService.Instance.GetMousePositionInWorld(PlayerUnit.Instance, true);
                
                // Re-pathing starts once the hold passes 0.5 s and then repeats every 0.3 s.
                if (_holdTime >= _holdMax)
                {
                    if (_holdPathTime >= _holdPathMax)
                    {
                        if (transform.position != Vector3.zero && pather != null)
                        {
                            if (!MenuService.Instance.IsInMenu() && !TriggerService.InCutscene && DialogueService.InDialogue == false && !PlayerUnit.Instance.DisableMovement)
                            {
                                pather.FindAndStartPath(transform.position, MovingUnit.FacingDirection.None); 
                                
                                _movedViaHold = true;
                            }
                        }
                        
                        _holdPathTime = 0f;
                    }
                    else
                    {
                        _holdPathTime += TimeService.DeltaTime();
                    }
                }
                else
                {
                    _holdTime += TimeService.DeltaTime();
                }
            }
        }
        else
        {
            // Releasing stops the player only if a hold started the movement; a plain click clears
            // _movedViaHold, so its path survives the release.
            if (_movedViaHold)
            {
                PlayerUnit.Instance.StopPath();

                _movedViaHold = false;
            }
        }
    }

    protected override void LateMouse0Down()
    {
        base.LateMouse0Down();

        _holdTime = 0f;
        // Starting at the maximum makes the first hold re-path fire as soon as the 0.5 s hold is
        // reached, not 0.3 s later.
        _holdPathTime = _holdPathMax;
        
        if (!IxviVex.InputSystem.InputService.Instance.IsMousingMenus)
        {
            return;
        }
        
        transform.position = MouseService.Instance.GetMousePositionInWorld(PlayerUnit.Instance, true);
        
        // Only the latest click's deferred check survives; a rapid second click kills the earlier
        // one.
        _checkTween?.Kill();
        // The check waits two unscaled frame times, ignoring time scale, so a button press handled
        // in the same input can set PressedButtonThisInput first.
        _checkTween = DOVirtual.DelayedCall(Time.unscaledDeltaTime * 2f, () =>
        {
            if (InteractDotButton.PressedButtonThisInput) return;

            if (pather != null)
            {
                if (!MenuService.Instance.IsInMenu() && !TriggerService.InCutscene && DialogueService.InDialogue == false && !PlayerUnit.Instance.DisableMovement)
                {
                    // An interactable under the cursor consumes the click, with no path, ripple or
                    // sound.
                    if (CheckToHitInteractObject()) return;

                    if (transform.position != Vector3.zero)
                    {
                        pather.FindAndStartPath(transform.position, MovingUnit.FacingDirection.None);
                        
                        PoolService.Instance.WaterRipplePool.Spawn(transform.position + new Vector3(0f, 0.25f, 0f));      
                        AudioService.Instance.PlaySound("audio_ui_general_move_click");

                        _movedViaHold = false;
                    }
                    
                }
            }
        }, true);
    }

    /// <summary>
    /// Casts a ray from the mouse through MouseService's camera, up to 1000 units, and hands a hit
    /// NPC, door or interactable to its small dot button. Returns true only when one of them was
    /// handled.
    /// </summary>
    private bool CheckToHitInteractObject()
    {
        Vector2 mousePosition = Mouse.current.position.ReadValue();
        Vector3 screenPos = new Vector3(mousePosition.x, mousePosition.y, 0f);

        Ray ray = MouseService.Instance.cam.ScreenPointToRay(screenPos);
        Debug.DrawLine(ray.origin, ray.origin + ray.direction * 1000f, Color.red, 5f);
        
        RaycastHit hit;
        int layerMask = ~(1 << 2); //ignore raycast layer mask

        layerMask &= ~(1 << 7); //player layer mask
        
        if (Physics.Raycast(ray, out hit, 1000f, layerMask, QueryTriggerInteraction.Ignore))
        {
            string hitName = hit.collider.name;
            
            // Checks run in the order NPC name, Door name, InteractableObject tag; a name match
            // without the expected component falls through to the next check.
            if (hitName.Contains("NPC"))
            {
                NPCUnit npcUnit = hit.transform.GetComponent<NPCUnit>();

                if (npcUnit != null)
                {
                    // The NPC passes its PlayerWalkPosition, while doors and objects pass
                    // Vector3.zero.
                    npcUnit.interact.smallDotButton.CheckInteract(npcUnit.PlayerWalkPosition.position);
                    
                    return true;
                }
            }

            if (hitName.Contains("Door"))
            {
                DoorObject doorObject = hit.transform.GetComponent<DoorObject>();

                if (doorObject != null)
                {
                    doorObject.smallDotButton.CheckInteract(Vector3.zero);
                    return true;
                }
            }

            if (hit.collider.tag == "InteractableObject")
            {
                InteractObjectClickCollider interactObject = hit.collider.GetComponent<InteractObjectClickCollider>();

                if (interactObject != null)
                {
                    interactObject.interactObject.smallDotButton.CheckInteract(Vector3.zero);
                    return true;
                }
            }
        }

        return false;
    }
}
