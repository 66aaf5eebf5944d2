using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// All behaviour comes from BaseDialogue.
/// </summary>
public class DialogueCutscene : BaseDialogue
{
}
