/*
 * Shows the suspects tab's exclamation mark while the suspect service reports that any name can be
 * completed. It checks on enable and again whenever a suspect name is completed.
 */
using UnityEngine;

public class SuspectTopBarButton : JournalTopBarButton
{
    protected override void OnEnable()
    {
        base.OnEnable();
        this.CheckSuspectsExclaimation();
        SuspectNameVerticalList.OnCompleteName += this.CheckSuspectsExclaimation;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        SuspectNameVerticalList.OnCompleteName -= this.CheckSuspectsExclaimation;
    }

    private void CheckSuspectsExclaimation()
    {
        bool active = SuspectService.CanCompleteAnyName();
        this.exclaimation.gameObject.SetActive(active);
    }
}
