/*
 * Plays a star burst on unscaled time. The star group grows from nothing, the stars spin one full
 * turn, and then they shrink away.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InvestigateStarEffect : MonoBehaviour
{
    private Sequence _starSequence;
    public Transform starsParent;
    public List<Image> starImages;

    private void OnDisable()
    {
        // Kill(true) completes the tween instead of just stopping it, so the stars are left in
        // their end state.
        _starSequence?.Kill(true);
    }

    public void AnimateStars()
    {
        _starSequence?.Kill(true);

        starsParent.localScale = Vector3.zero;
        foreach (Image star in starImages)
        {
            star.transform.localScale = Vector3.one;
        }

        _starSequence = DOTween.Sequence();
        _starSequence.SetUpdate(true);
        _starSequence.Append(starsParent.DOScale(1, 0.3f));
        _starSequence.AppendInterval(0.1f);
        // Each star's shrink joins the last 0.2 s interval. The parent grows from 0 to 0.3 s,
        // there is a pause until 0.4 s, and the stars shrink from 0.4 to 0.6 s.
        _starSequence.AppendInterval(0.2f);

        foreach (Image star in starImages)
        {
            _starSequence.Join(star.transform.DOScale(0f, 0.2f));
        }

        foreach (Image star in starImages)
        {
            // Each spin is inserted at time 0 and lasts 0.8 s, which stretches the whole sequence
            // to 0.8 s.
            _starSequence.Insert(0, star.transform.DORotate(new Vector3(0, 0, 360), 0.8f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
        }
    }
}
