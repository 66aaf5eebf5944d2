/*
 * On Awake, shows or hides this object by its state check, optionally negated, and destroys it
 * when hidden if destroyOnFail is set.
 */
using UnityEngine;

public class SetObjectActiveOnSceneStart : MonoBehaviour
{
    public StateCheck stateCheck;
    public bool negate;
    public bool destroyOnFail = true;

    private void Awake()
    {
        bool shouldSee = stateCheck.Output();
        if (negate)
        {
            shouldSee = !shouldSee;
        }
        gameObject.SetActive(shouldSee);
        if (destroyOnFail && !shouldSee)
        {
            Destroy(gameObject);
        }
    }
}
