/*
 * Lists one deduction by name in a hint list; it takes its label and colours from deductionSO,
 * which must be set before Setup runs.
 */
using IxviVex.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HintListButton : ChangeColorTextButton
{
	public DeductionSO deductionSO;
	public LocalizableTMPText nameLabel;
	public void Setup()
	{
		nameLabel.Key = deductionSO.NameKey;
		enteredColor = deductionSO.normal;
		clickedColor = deductionSO.clicked;
	}
    protected override ButtonState ChangeState(ButtonState state)
    {
	    return base.ChangeState(state);
    }

    public void ForcePointerExit()
    {
	    base.OnPointerExited();
    }

    public override void OnPointerEntered()
    {
	    // Pointer enter and exit do nothing while the mouse drives the menus. ForcePointerExit
	    // skips this check.
	    if (!InputService.Instance.IsMousingMenus)
	    {
		    base.OnPointerEntered();
	    }
    }

    public override void OnPointerExited()
    {
	    if (!InputService.Instance.IsMousingMenus)
	    {
		    base.OnPointerExited();
	    }
    }
}
