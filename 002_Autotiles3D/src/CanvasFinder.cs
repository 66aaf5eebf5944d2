using UnityEngine;

/// <summary>
/// Points to the objects of the UI canvas that other scenes need: the overlay camera the area
/// cameras stack, and the two dialogue boxes.
/// </summary>
public class CanvasFinder : MonoBehaviour
{
    public static CanvasFinder Instance;

    public Camera uiOverlayCamera;
    public DialogueCutscene cutscene;
    public DialogueSpeechBubble speech;

    private void Awake()
    {
        Instance = this;
    }
}
