/*
 * Animates a small interaction dot that bursts into up to three larger option dots and collapses
 * back, using one DOTween sequence at a time. The owner first calls AllowTalk, AllowInspection and
 * AllowInterrogation. Each of these toggles one big dot's GameObject and recomputes the target
 * anchored positions. The owner then calls Show or Hide. Show fades out the small dot while each
 * allowed big dot fades in and slides to its stored position. Hide fades the small dot back in and
 * pulls the big dots to the origin. Raycast blocking and interactability change only in each
 * sequence's completion callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InteractDot : MonoBehaviour
{
    /// <summary>
    /// Visible while collapsed: Show fades it out and disables the Image when finished, and Hide
    /// re-enables it before fading it back in.
    /// </summary>
    public Image smallDot;
    /// <summary>
    /// Talk, inspect and interrogate dots in that order, matching AllowTalk, AllowInspection and
    /// AllowInterrogation; fades and the raycast and interactable flags act on these groups.
    /// </summary>
    public CanvasGroup bigDot1;
    public CanvasGroup bigDot2;
    public CanvasGroup bigDot3;

    /// <summary>
    /// Each Show or Hide kills this before building a new one, so an interrupted animation
    /// continues from the current values instead of two tweens fighting over the same properties.
    /// </summary>
    private Sequence _animationSequence;

    /// <summary>
    /// Written by the Allow methods; Show and Hide read them to choose which big dots join the
    /// sequence, and SetDotPositions reads them to choose a layout.
    /// </summary>
    private bool _allowInspection, _allowInterrogate, _allowTalk;

    public CanvasGroup canvasGroup;

    /// <summary>
    /// Animated through anchoredPosition; Hide returns them to Vector2.zero so they stack under the
    /// small dot.
    /// </summary>
    public RectTransform bigDot1RectTransform;
    public RectTransform bigDot2RectTransform;
    public RectTransform bigDot3RectTransform;

    /// <summary>
    /// Targets for Show, filled by SetDotPositions; a dot's entry is only rewritten by layouts that
    /// include it, so a disallowed dot keeps its last value.
    /// </summary>
    private Vector2 _bigDot1Position;
    private Vector2 _bigDot2Position;
    private Vector2 _bigDot3Position;

    private void OnDisable()
    {
        // Stops any running show or hide tween once this component is disabled.
        _animationSequence?.Kill();
    }

    public void Hide()
    {
        // Without these two references the call does nothing, not even the sound.
        if (bigDot1 == null || smallDot == null) return;

        // The sound is skipped while a menu is open, but the animation still runs.
        if (!MenuService.Instance.IsInMenu())
        {
            AudioService.Instance.PlaySound("audio_ui_dot_disappear");
        }
        
        _animationSequence?.Kill();
        _animationSequence = DOTween.Sequence();
        
        smallDot.enabled = true;
        // Append starts the sequence and every Join after it runs in parallel over the same 0.18
        // s, so the whole collapse lasts 0.18 s.
        _animationSequence.Append(smallDot.rectTransform.DOScale(1f,0.18f).SetEase(Ease.InSine));
        _animationSequence.Join(smallDot.DOFade(1f,0.18f).SetEase(Ease.OutSine));
        _animationSequence.Join(bigDot1.transform.DOScale(1f,0.18f).SetEase(Ease.InSine));
        _animationSequence.Join(bigDot1.DOFade(0f,0.18f).SetEase(Ease.OutSine));
        
        // The talk dot is collapsed whatever _allowTalk is; the other two only when allowed.
        _animationSequence.Join(bigDot1RectTransform.DOAnchorPos(Vector2.zero, 0.18f).SetEase(Ease.OutSine));
        if (_allowInspection)
        {
            _animationSequence.Join(bigDot2.transform.DOScale(1f, 0.18f).SetEase(Ease.InSine));
            _animationSequence.Join(bigDot2.DOFade(0f, 0.18f).SetEase(Ease.OutSine));
            _animationSequence.Join(bigDot2RectTransform.DOAnchorPos(Vector2.zero, 0.18f).SetEase(Ease.OutSine));
        }
        if (_allowInterrogate)
        {
            _animationSequence.Join(bigDot3.transform.DOScale(1f, 0.18f).SetEase(Ease.InSine));
            _animationSequence.Join(bigDot3.DOFade(0f, 0.18f).SetEase(Ease.OutSine));
            _animationSequence.Join(bigDot3RectTransform.DOAnchorPos(Vector2.zero, 0.18f).SetEase(Ease.OutSine));
        }
        // Input is switched off only once the collapse finishes; a sequence killed earlier leaves
        // the flags as they were.
        _animationSequence.OnComplete(() =>
        {
            if (bigDot1 != null)
            {
                bigDot1.blocksRaycasts = false;
                bigDot1.interactable = false;
            }
            
            if (bigDot2 != null)
            {
                bigDot2.blocksRaycasts = false;
                bigDot2.interactable = false;
            }
            
            if (bigDot3 != null)
            {
                bigDot3.blocksRaycasts = false;
                bigDot3.interactable = false;
            }
        });
    }

    public void Show()
    {
        if (bigDot1 == null || smallDot == null) return;

        if (!MenuService.Instance.IsInMenu())
        {
            AudioService.Instance.PlaySound("audio_ui_dot_appear");
        }
        
        _animationSequence?.Kill();
        _animationSequence = DOTween.Sequence();
        // The small dot doubles in size while fading to transparent, so it appears to burst into
        // the big dots.
        _animationSequence.Append(smallDot.rectTransform.DOScale(2f,0.18f).SetEase(Ease.InSine));
        _animationSequence.Join(smallDot.DOFade(0f,0.18f).SetEase(Ease.OutSine));

        if (_allowTalk)
        {
            // Scale and fade take 0.18 s but the slide takes 0.3 s, so a Show with any allowed dot
            // lasts 0.3 s.
            _animationSequence.Join(bigDot1.transform.DOScale(2f, 0.18f).SetEase(Ease.InSine));
            _animationSequence.Join(bigDot1.DOFade(1f, 0.18f).SetEase(Ease.OutSine));
            _animationSequence.Join(bigDot1RectTransform.DOAnchorPos(_bigDot1Position, 0.3f));
        }

        if (_allowInspection)
        {
            _animationSequence.Join(bigDot2.transform.DOScale(2f, 0.18f).SetEase(Ease.InSine));
            _animationSequence.Join(bigDot2.DOFade(1f, 0.18f).SetEase(Ease.OutSine));
            _animationSequence.Join(bigDot2RectTransform.DOAnchorPos(_bigDot2Position, 0.3f));
        }

        if (_allowInterrogate)
        {
            _animationSequence.Join(bigDot3.transform.DOScale(2f, 0.18f).SetEase(Ease.InSine));
            _animationSequence.Join(bigDot3.DOFade(1f, 0.18f).SetEase(Ease.OutSine));
            _animationSequence.Join(bigDot3RectTransform.DOAnchorPos(_bigDot3Position, 0.3f));
        }
        
        // Each dot accepts input only if its GameObject is active, which the Allow methods tie to
        // whether that option is allowed.
        _animationSequence.OnComplete(() =>
        {
            if (bigDot1 != null)
            {
                bigDot1.blocksRaycasts = bigDot1.gameObject.activeSelf;
                bigDot1.interactable = bigDot1.gameObject.activeSelf;
            }
            
            if (bigDot2 != null)
            {
                bigDot2.blocksRaycasts = bigDot2.gameObject.activeSelf;
                bigDot2.interactable = bigDot2.gameObject.activeSelf;
            }
            
            if (bigDot3 != null)
            {
                bigDot3.blocksRaycasts = bigDot3.gameObject.activeSelf;
                bigDot3.interactable = bigDot3.gameObject.activeSelf;
            }

            if (smallDot != null)
            {
                smallDot.enabled = false;
            }
        });
    }

    /// <summary>
    /// Each Allow call toggles one dot and recomputes every position; call them before Show, which
    /// reads the stored positions.
    /// </summary>
    public void AllowTalk(bool allow)
    {
        _allowTalk = allow;
        bigDot1.gameObject.SetActive(allow);
        SetDotPositions();
    }

    public void AllowInspection(bool allow)
    {
        _allowInspection = allow;
        bigDot2.gameObject.SetActive(allow);
        
        SetDotPositions();
    }
    
    public void AllowInterrogation(bool allow)
    {
        _allowInterrogate = allow;
        bigDot3.gameObject.SetActive(allow);
        
        SetDotPositions();
    }

    /// <summary>
    /// Dots sit 100 units apart on x: with all three, inspect is at -100, talk at 0 and interrogate
    /// at 100; with two, they sit at -50 and 50, e.g. talk plus inspect puts inspect at -50 and
    /// talk at 50; a single dot goes to 0. When nothing is allowed, no branch runs and the
    /// positions are left unchanged.
    /// </summary>
    private void SetDotPositions()
    {
        if (_allowInspection && _allowInterrogate && _allowTalk)
        {
            _bigDot1Position = new Vector2(0, 0);
            _bigDot2Position = new Vector2(-100, 0);
            _bigDot3Position = new Vector2(100, 0);
        }
        else if (_allowInspection && _allowTalk)
        {
            _bigDot1Position = new Vector2(50, 0);
            _bigDot2Position = new Vector2(-50, 0);
        }
        else if (_allowInterrogate && _allowTalk)
        {
            _bigDot1Position = new Vector2(-50, 0);
            _bigDot3Position = new Vector2(50, 0);
        }
        else if (_allowInterrogate && _allowInspection)
        {
            _bigDot2Position = new Vector2(-50, 0);
            _bigDot3Position = new Vector2(50, 0);
        }
        else if (_allowTalk)
        {
            _bigDot1Position = new Vector2(0, 0);
        }
        else if (_allowInterrogate)
        {
            _bigDot3Position = new Vector2(0, 0);
        }
        else if (_allowInspection)
        {
            _bigDot2Position = new Vector2(0, 0);
        }
    }
}
