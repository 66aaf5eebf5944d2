using UnityEngine;

/// <summary>
/// The sanatorium window, switched on by SetSanatoriumWindowCommand: the lit window object is
/// shown.
/// </summary>
public class ChangeSanatoriumWindow : MonoBehaviour
{
    public GameObject windowOn;

    public void SetWindowOn()
    {
        windowOn.SetActive(true);
    }
}
