/*
 * Slides a character portrait in from off the right edge, shows the character's normal sprite, and
 * plays a short squish on every emotion change after the first; KillPortrait slides it back out
 * and then destroys it.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class DialoguePortrait : MonoBehaviour
{
	public Image image;
	public RectTransform rectTransform;
	private int Direction;
	public DialogueCharacter myCharacter;
	private CharacterEmotions _currentCostume;
	private Tween _enterTween;
	private bool _firstSquish = true;
	public static Action<Emotion> OnChangeEmotion;
	private Sequence _squishSequence;

	protected void OnDisable()
	{
		// Completing the tween rather than only killing it snaps the portrait to its resting x if
		// it is disabled mid-slide.
		_enterTween?.Kill(true);
	}

	public void Setup(string id, bool firstTime = true)
	{
		myCharacter = CharactersService.Instance.GetCharacter(id);
		int side = 1;
		// side is fixed at 1, so the slide runs only on the first call or while Direction is still
		// 0. It starts at x = 3 × 593 = 1779 and eases to 593.
		if (firstTime || Direction != side)
		{
			Direction = side;
			float restX = 593f * ((side != 0) ? 1 : (-1));
			rectTransform.anchoredPosition = new Vector3(3f * restX, -176f);
			rectTransform.localEulerAngles = new Vector3(0f, 0f, 0f);

			_enterTween = rectTransform
				.DOAnchorPosX(((side == 0) ? (-1) : 1) * 593, 0.3f)
				.SetEase(Ease.OutSine).SetUpdate(true);
		}

		var costume = CharactersService.GetCostume(myCharacter);
		if (firstTime)
		{
			_currentCostume = costume;
			SetNormal();
		}
	}

	public void KillPortrait()
	{
		_enterTween?.Kill();
		// The exit target is 540 × 3 = 1620 on the same side, and the object is destroyed only
		// when that tween completes.
		_enterTween = 
			rectTransform.DOAnchorPosX(((Direction == 0) ? (-1) : 1) * 540 * 3 , 0.3f).
				SetEase(Ease.InSine).SetUpdate(true);
		_enterTween.OnComplete(() => { Destroy(gameObject); });
	}

	public void SetEmotion()
	{
		if (!_firstSquish)
		{
			// Killing the old sequence keeps repeated emotion changes from stacking scale tweens.
			_squishSequence?.Kill();
			_squishSequence = DOTween.Sequence().SetUpdate(true);
			_squishSequence
				.Append(transform.DOScale(new Vector3(0.95f, 0.975f, 0.975f), 0.075f))
				.Append(transform.DOScale(Vector3.one, 0.11f).SetEase(Ease.OutBack, 1.5f));
		}
		else
		{
			_firstSquish = false;
		}
	}

	private void SetNormal()
	{
		image.sprite = _currentCostume.Normal;
	}
}
