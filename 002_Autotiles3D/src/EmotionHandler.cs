/*
 * Passes emotion requests on to the aggro pop-up and the sad, happy and angry BaseEmotion
 * components. CancelEmotions, which also runs on disable, stops only the aggro pop-up; the other
 * emotions keep running.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EmotionHandler : MonoBehaviour
{
    public AggroImage aggroImage;
    
    private Sequence _sadSequence;

    public Image sadImage;
    public BaseEmotion sad;
    public BaseEmotion happy;
    public BaseEmotion angry;

    private void OnDisable()
    {
        CancelEmotions();
    }

    public void GetAggresive()
    {
        aggroImage.Play();
    }

    public void CancelEmotions()
    {
        aggroImage.Stop();
        _sadSequence?.Kill(true);
    }

    public void GetSad()
    {
        sad.ShowEmotion();
    }

    public void GetHappy()
    {
        happy.ShowEmotion();
    }

    public void GetAngry()
    {
        angry.ShowEmotion();
    }
}
