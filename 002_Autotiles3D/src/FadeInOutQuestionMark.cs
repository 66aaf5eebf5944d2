/*
 * Pulses a canvas group's alpha, fading in and out at 0.8 per second and holding fully transparent
 * for one second after each fade-out. Going from 1 to 0 takes about 1.25 s, then there is a 1 s
 * pause, then about 1.25 s back to 1.
 */
using UnityEngine;

public class FadeInOutQuestionMark : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public bool fadingOut;

    bool wait;
    float _waitTimer;
    private void Update()
    {
        if (wait)
        {
            _waitTimer += Time.deltaTime;
            if (_waitTimer >= 1f)
            {
                wait = false;
            }

            return;
        }

        if (fadingOut)
        {
            canvasGroup.alpha -= Time.deltaTime * 0.8f;
            if (canvasGroup.alpha <= 0f)
            {
                wait = true;
                _waitTimer = 0f;
                fadingOut = false;
            }
        }
        else if (!fadingOut)
        {
            canvasGroup.alpha += Time.deltaTime * 0.8f;
            if (canvasGroup.alpha >= 1f)
            {
                fadingOut = true;
            }
        }
    }
}
