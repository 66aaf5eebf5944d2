/*
 * A pause menu that frees a locked cursor while it is open, locks it again when it closes, and
 * closes itself on decline.
 */
using UnityEngine;

public class TruePauseMenu : PauseMenu
{
    private bool _mouseIsLocked;
    
    protected override void OnEnable()
    {
        Debug.Log("Current Instance is: " + InstanceService.CurrentInstance);
        base.OnEnable();
        // Remembers whether the cursor was locked, so OnDisable relocks it only in that case.
        _mouseIsLocked = Cursor.lockState is CursorLockMode.Locked;
        Cursor.lockState = CursorLockMode.None;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if( _mouseIsLocked)
        {
            _mouseIsLocked = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    protected override void DeclineDown()
    {
        // Decline is ignored on the first frame and while the open or close animation is running.
        if (!_firstFrame && !_turningOffOrOn)
        {
            TurnOff();
            MenuService.Instance.ExitMenu(false);
        }
    }
}
