using IxviVex.InputSystem;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Arrow button used by PasswordButton to issue Up/Down commands
/// </summary>
public class PasswordArrowButton : BaseButton
{

}
