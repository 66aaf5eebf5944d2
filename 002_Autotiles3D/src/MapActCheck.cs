/*
 * Shows one act's map overlay when the map is enabled and hides the select prompt meanwhile. It
 * picks act 4 if its check passes, otherwise act 3 if its check passes, otherwise act 2. Disabling
 * hides the act 2, 3 and 4 overlays and shows the prompt again.
 */
using UnityEngine;

public class MapActCheck : MonoBehaviour
{
    private void OnEnable()
    {
        // Checks run from the latest act down, so act 3's check isn't consulted when act 4's
        // passes; if the chosen act's object is unassigned, no overlay shows, with no fallback to
        // an earlier act.
        if (this.act4Check.Output())
        {
            if (this.act4 != null)
            {
                this.act4.SetActive(true);
            }
        }
        else if (this.act3Check.Output())
        {
            if (this.act3 != null)
            {
                this.act3.SetActive(true);
            }
        }
        else if (this.act2 != null)
        {
            this.act2.SetActive(true);
        }
        this.selectPrompt.SetActive(false);
    }

    private void OnDisable()
    {
        if (this.act2 != null)
        {
            this.act2.SetActive(false);
        }
        if (this.act3 != null)
        {
            this.act3.SetActive(false);
        }
        if (this.act4 != null)
        {
            this.act4.SetActive(false);
        }
        this.selectPrompt.SetActive(true);
    }

    public GameObject selectPrompt;

    public GameObject act2;

    public GameObject act3;

    public GameObject act4;

    public GameObject act5;

    public StateCheck act3Check;

    public StateCheck act4Check;

    public StateCheck act5Check;
}
