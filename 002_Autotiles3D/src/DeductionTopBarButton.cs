/*
 * Shows the exclamation mark on the deductions tab when at least one deduction is ready. A
 * deduction is ready when it is not complete, passes its show check, and has every one of its
 * words unlocked. The check runs once on enable, which covers changes made while the tab was
 * disabled. It runs again on each completed deduction or suspect name, through static events
 * subscribed only while the tab is enabled.
 */
using UnityEngine;

public class DeductionTopBarButton : JournalTopBarButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        this.CheckDeductionsExclaimation();
        DeductionWordMenu.OnCompleteDeduction += this.CheckDeductionsExclaimation;
        SuspectNameVerticalList.OnCompleteName += this.CheckDeductionsExclaimation;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        DeductionWordMenu.OnCompleteDeduction -= this.CheckDeductionsExclaimation;
        SuspectNameVerticalList.OnCompleteName -= this.CheckDeductionsExclaimation;
    }

    private void CheckDeductionsExclaimation()
    {
        bool active = false;
        foreach (DeductionSO deductionSO in this.deductionListMenu.deductions)
        {
            if (!DeductionWordMenu.IsDeductionComplete(deductionSO) && deductionSO.showCheck.Output())
            {
                Vector2Int unlockedWordsTotal = deductionSO.GetUnlockedWordsTotal();
                // Example: 3 of 3 words unlocked lights the mark, and 2 of 3 does not; 0 of 0 is
                // excluded, so a deduction with no words never counts as ready.
                if (unlockedWordsTotal.x == unlockedWordsTotal.y && unlockedWordsTotal.y != 0)
                {
                    active = true;
                    break;
                }
            }
        }
        this.exclaimation.gameObject.SetActive(active);
    }

    public DeductionListMenu deductionListMenu;
}
