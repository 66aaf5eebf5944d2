/*
 * Shows or hides an exclamation marker depending on whether any suspect or deduction is ready to
 * be finished. The check runs once on enable and again whenever a deduction or a suspect name is
 * completed, through two static events that are removed on disable. Suspects are checked first,
 * and deductions are scanned only when no suspect qualified.
 */
using UnityEngine;

public class ExclaimHudCheck : MonoBehaviour
{
    public DeductionListMenu deductionListMenu;
    public GameObject exclaimation;

    protected void OnEnable()
    {
        CheckExclaimation();
        DeductionWordMenu.OnCompleteDeduction += CheckExclaimation;
        SuspectNameVerticalList.OnCompleteName += CheckExclaimation;
    }

    protected void OnDisable()
    {
        DeductionWordMenu.OnCompleteDeduction -= CheckExclaimation;
        SuspectNameVerticalList.OnCompleteName -= CheckExclaimation;
    }

    public void CheckExclaimation()
    {
        var completable = false;
        var emptyCharacters = new System.Collections.Generic.List<string>();
        foreach (var character in SuspectService.suspectCharacters)
        {
            var dialogueCharacter = CharactersService.Instance.GetCharacter(character.Key);
            // Keys with no matching character are collected here and removed after the loop,
            // because removing entries from a dictionary while enumerating it throws.
            if (dialogueCharacter == null)
            {
                emptyCharacters.Add(character.Key);
                continue;
            }

            // A suspect qualifies when it is not yet solved correctly but can be completed now.
            if (!SuspectService.CheckForCorrect(dialogueCharacter) &&
                SuspectService.CheckCanComplete(dialogueCharacter))
            {
                completable = true;
                break;
            }
        }

        foreach (var character in emptyCharacters)
        {
            if (SuspectService.suspectCharacters.ContainsKey(character))
            {
                SuspectService.suspectCharacters.Remove(character);
            }
        }

        if (!completable)
        {
            foreach (var deduction in deductionListMenu.deductions)
            {
                // Only visible deductions that are not yet complete are considered.
                if (!DeductionWordMenu.IsDeductionComplete(deduction) && deduction.showCheck.Output())
                {
                    var count = deduction.GetUnlockedWordsTotal();
                    // Both components must be equal and the second non-zero: (4,4) makes the
                    // deduction completable, while (0,0) does not.
                    if (count.x == count.y && count.y != 0)
                    {
                        completable = true;
                        break;
                    }
                }
            }
        }

        exclaimation.SetActive(completable);
    }
}
