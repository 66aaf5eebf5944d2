/// <summary>
/// Marks the first three attributes of crocChar's suspect as found and adds the croc inspection to
/// the completed list, unless that inspection is already recorded.
/// </summary>
public class UnlockCrocForDD2 : CustomCommand
{
    public DialogueCharacter crocChar;

    public override void Execute()
    {
        FinishEarly();
    }

    public override void FinishEarly()
    {
        base.FinishEarly();
        
        // Recording the inspection makes later runs skip this block; foundsAttributes needs at
        // least three entries.
        if(!InvestigateMenu.CompletedInspections.Contains("InspectionObject_Croc"))
        {
            SuspectService.GetSuspect(crocChar).foundsAttributes[0] = true;
            SuspectService.GetSuspect(crocChar).foundsAttributes[1] = true;
            SuspectService.GetSuspect(crocChar).foundsAttributes[2] = true;
            InvestigateMenu.CompletedInspections.Add("InspectionObject_Croc");
        }
    }
}
