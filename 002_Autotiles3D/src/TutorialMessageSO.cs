/*
 * Tutorial asset holding a title key, its pages, and what happens on close, read by
 * OverlayTutorialBox.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(fileName = "Tutorial Message", menuName = "SYRINIA/Tutorial SO")]
public class TutorialMessageSO : ScriptableObject
{
    public string titleKey; 
    public List<TutorialMessage> messages;

    /// <summary>
    /// -1 means no player menu page opens after closing. When exitMenu is true, closing leaves the
    /// menu instead of reopening the investigate menu.
    /// </summary>
    public int openSubMenu = -1;
    public bool exitMenu = true;
    public StateBool boolToSet;
    public StateCheck checkForConvoOnClose;
    public TextAsset conversationOnClose;
}

[System.Serializable]
public class TutorialMessage
{
    public VideoClip videoClip;
    public string messageKey; 
}
