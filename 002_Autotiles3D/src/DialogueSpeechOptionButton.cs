/*
 * Highlights a speech option on hover by whitening its text, sliding it 25 units right and showing
 * the arrow at the button's height, then undoes all three on exit.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class DialogueSpeechOptionButton : DialogueOptionButton
{
	public DialogueOptionArrow arrow;
	private Color selectedColor;
	private Color unselectedColor;

	public override void Setup(DialogueSectionEndOption option, Color light, Color dark)
	{
		base.Setup(option, light, dark);

		selectedColor = Color.white;
		unselectedColor = new Color(51 / 255f, 62 / 255f, 16 / 255f);
		arrow.canvasGroup.alpha = 0;
		// Options start unselected, in the dark colour, with the arrow hidden.
		text.color = unselectedColor;
		text.rectTransform.anchoredPosition =
			new Vector2(0, text.rectTransform.anchoredPosition.y); // the text doesn't share the same anchor.
	}

	public override void OnPointerEntered()
	{
		base.OnPointerEntered();
		text.color = selectedColor;

		// Killing the running slide lets a quick enter and exit reverse it from its current x.
		_enterTween?.Kill();
		_enterTween = text.rectTransform.DOAnchorPosX(25, 0.3f);

		arrow.Show(rectTransform.anchoredPosition.y);
	}

	public override void OnPointerExited()
	{
		base.OnPointerExited();
		text.color = unselectedColor;

		_enterTween?.Kill();
		_enterTween = text.rectTransform.DOAnchorPosX(0, 0.3f);

		arrow.Hide();
	}
}
