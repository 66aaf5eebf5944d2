/*
 * Writes the app version into a label on start, adding " demo" when the demo flag is set.
 */
using TMPro;
using UnityEngine;

public class BuildLabelText : MonoBehaviour
{
    public TextMeshProUGUI label;

    private void Start()
    {
        label.text = "v" + Application.version + (BoolService.CheckBool("b_is_demo") ? " demo" : "");
    }
}
