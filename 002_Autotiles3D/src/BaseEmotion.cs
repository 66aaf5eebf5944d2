/*
 * Holds the shared show sequence for emotions; Cancel force-completes it, so its final steps still
 * run.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BaseEmotion : MonoBehaviour
{
    protected Sequence _showSequence;

    public virtual void ShowEmotion()
    {
    }

    public void Cancel()
    {
        _showSequence?.Kill(true);
    }
}
