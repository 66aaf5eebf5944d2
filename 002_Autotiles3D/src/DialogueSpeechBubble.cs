/*
 * Places and animates a speech bubble above the speaking character's screen position, on top of
 * the BaseDialogue flow. A conversation starts with the bubble at zero scale, and each ShowLine
 * grows it back and prints the speech. CheckTextBoxCentering sizes the text box and then calls
 * SetPositionAroundCharacterInWorld, which clamps the bubble into renderArea through
 * CheckIfInScreenBounds and may move it below the character. Options appear under the box and lift
 * it if they would leave the screen. Choosing one waits for the hide animation before the base
 * class handles it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueSpeechBubble : BaseDialogue
{
	public LayoutElement textLayout;
	public Image optionsShadow;
	public RectTransform renderArea;
	public RectTransform pointyBitShadow;

	private Image _nameLabelBox;

	public override Sequence StartConversation(DialogueConversation conversation, bool restart = false)
	{
		var sequence = base.StartConversation(conversation, restart);
		// A null from the base is passed straight back, and the bubble's scale and animation are
		// left untouched.
		if (sequence == null)
		{
			return null;
		}

		textboxImage.rectTransform.localScale = Vector3.zero;

		_animationSequence = sequence;
		return sequence;
	}

	public override Sequence HideConversation(bool conversationEnd = false)
	{
		var sequence = base.HideConversation(conversationEnd);

		sequence
			.Append(textboxImage.rectTransform.DOScale(0, 0.3f).SetEase(Ease.OutSine)
			);

		_animationSequence = sequence;
		return _animationSequence;
	}

	protected override void ShowLine()
	{
		// Completing the previous animation first makes a half-played grow or shrink end at its
		// target before the new sequence is built.
		_animationSequence?.Kill(true);
		_animationSequence = DOTween.Sequence();

		// The bubble drops to zero scale only when the line's speaker id differs from the current
		// character (ignoring case) or either one is missing. For the same speaker it stays at
		// full size, so the grow below changes nothing.
		if (_currentCharacter == null || _currentLine == null ||
		    _currentLine.CharacterId.ToLower() != _currentCharacter.Id.ToLower())
		{
			textboxImage.rectTransform.localScale = Vector3.zero;
		}

		base.ShowLine();

		_animationSequence.Append(textboxImage.rectTransform.DOScale(1, 0.3f).SetEase(Ease.OutSine)
		);

		PrintSpeech(GetDialogueText());

		PostSetupBox();
	}

	public void SetPositionAroundCharacterInWorld()
	{
		var character = CharactersService.Instance.GetCharacter( _currentLine.CharacterId );
		var scenePosition = SceneDialogueCharacters.Instance.GetCharacter(character).position;
		
		var screenPosition = Camera.main.WorldToScreenPoint(scenePosition);
		textboxImage.rectTransform.position = screenPosition;

		Canvas.ForceUpdateCanvases();
		// move thing
		
		float scale = 5.8f / CameraFollow.Instance.cam.orthographicSize;

		// The lift scales inversely with the camera's orthographic size: 170 at size 5.8, and 147
		// × 5.8 / 4 ≈ 213 at size 4. Half the box height is added, so a 200-high box at size 5.8
		// moves up 270.
		float cutOffEdgeDistance = 170f;
		if (CameraFollow.Instance.cam.orthographicSize <= 4)
		{
			cutOffEdgeDistance = 147f;
		}
		
		float offSet = cutOffEdgeDistance * scale;
		float moveUpOffset = offSet + textboxImage.rectTransform.sizeDelta.y * 0.5f;

		textboxImage.rectTransform.anchoredPosition += new Vector2(0, moveUpOffset);

		// When the top edge overflowed and the character is below the top of the screen, the box
		// is moved below the character instead. It keeps the clamped x, drops by the same offset,
		// and gets a flipped pointer on its top edge. It is then pushed up if its bottom comes
		// within 30 units of the render area's bottom.
		if (CheckIfInScreenBounds(textboxImage.rectTransform))
		{
			if (screenPosition.y < Screen.height)
			{
				var clampedX = textboxImage.rectTransform.anchoredPosition.x;
				textboxImage.rectTransform.position = screenPosition;
				textboxImage.rectTransform.anchoredPosition =
					new Vector2(clampedX, textboxImage.rectTransform.anchoredPosition.y);
				textboxImage.rectTransform.anchoredPosition -= new Vector2(0, moveUpOffset);


				pointyBitShadow.anchorMin = new Vector2(0.5f, 1);
				pointyBitShadow.anchorMax = new Vector2(0.5f, 1);
				pointyBitShadow.pivot = new Vector2(0.5f, 1);
				pointyBitShadow.anchoredPosition = new Vector2(20f, -40f);
				pointyBitShadow.localScale = new Vector3(1, -1, 1);

				float minY = renderArea.anchoredPosition.y + renderArea.rect.yMin;
				float boxBottom = textboxImage.rectTransform.anchoredPosition.y - textboxImage.rectTransform.sizeDelta.y / 2;
				boxBottom -= 30f;
				if (boxBottom < minY)
				{
					textboxImage.rectTransform.anchoredPosition += new Vector2(0, (minY - boxBottom));
				}
			}
		}
		else
		{
			// With no overflow at the top, the pointer is anchored unflipped to the box's bottom
			// edge.
			pointyBitShadow.anchorMin = new Vector2(0.5f, 0);
			pointyBitShadow.anchorMax = new Vector2(0.5f, 0);
			pointyBitShadow.pivot = new Vector2(0.5f, 0);
			pointyBitShadow.anchoredPosition = new Vector2(20f, -40f);
			pointyBitShadow.localScale = new Vector3(1, 1, 1);
		}
	}

	/// <summary>
	/// Compares the rect's anchored edges with renderArea's, allowing 50 extra units at the top,
	/// and shifts the rect back by the overflow; top wins over bottom and right over left. For
	/// example, a top edge of 600 + 50 against a render top of 540 moves it down 110. Returns true
	/// only when the top overflowed.
	/// </summary>
	public bool CheckIfInScreenBounds(RectTransform rectToCheck)
	{
		Vector2 rectPosition = rectToCheck.anchoredPosition;
		Vector2 renderYRange = new Vector2(renderArea.anchoredPosition.y + renderArea.rect.yMin,
			renderArea.anchoredPosition.y + renderArea.rect.yMax);
		float rectMaxY = rectPosition.y + rectToCheck.rect.yMax;
		float rectMinY = rectPosition.y + rectToCheck.rect.yMin;
		rectMaxY += 50f;

		Vector2 renderXRange = new Vector2(renderArea.anchoredPosition.x + renderArea.rect.xMin,
			renderArea.anchoredPosition.x + renderArea.rect.xMax);
		float rectMaxX = rectPosition.x + rectToCheck.rect.xMax;
		float rectMinX = rectPosition.x + rectToCheck.rect.xMin;

		Vector2 moveBy = Vector2.zero;
		bool movedDownOnly = false;
		if (rectMaxY > renderYRange.y)
		{
			moveBy.y = rectMaxY - renderYRange.y;
			rectPosition.y -= moveBy.y;
			movedDownOnly = true;
		}
		else if (rectMinY < renderYRange.x)
		{
			moveBy.y = rectMinY - renderYRange.x;
			rectPosition.y -= moveBy.y;
		}

		if (rectMaxX > renderXRange.y)
		{
			moveBy.x = rectMaxX - renderXRange.y;
			rectPosition.x -= moveBy.x;
		}
		else if (rectMinX < renderXRange.x)
		{
			moveBy.x = rectMinX - renderXRange.x;
			rectPosition.x -= moveBy.x;
		}

		rectToCheck.anchoredPosition = rectPosition;

		return movedDownOnly;
	}

	protected override void SetupBox()
	{
		base.SetupBox();

		Color darker = _currentCharacter.GetDarkerColor();

		if (_nameLabelBox == null)
		{
			_nameLabelBox = nameLabelShadow.transform.GetChild(0).GetComponent<Image>();
		}

		_nameLabelBox.color = _currentCharacter.Color;
	}

	private void PostSetupBox()
	{

		// Boxes narrower than 180 units show no name label. Otherwise the name is measured at 160
		// width, capped at the box width minus 60, and its shadow is 60 wider. A 120-wide name in
		// a 200-wide box gives 120 and 180.
		if (dialogueBoxText.rectTransform.sizeDelta.x < 180)
		{
			nameLabelShadow.gameObject.SetActive(false);
		}
		else
		{
			nameLabelShadow.gameObject.SetActive(true);
			
			nameLabelText.text = _currentCharacter.GetCharacterNameForDialogue();
			
			nameLabelText.rectTransform.sizeDelta = new Vector2(160, 44.7f);
			
			nameLabelText.ForceMeshUpdate();
			Vector2 renderedSize = nameLabelText.GetRenderedValues();

			nameLabelText.rectTransform.sizeDelta = new Vector2(Mathf.Min(renderedSize.x, dialogueBoxText.rectTransform.sizeDelta.x - 60), 44.7f);
			
			nameLabelShadow.rectTransform.sizeDelta = new Vector2(nameLabelText.rectTransform.sizeDelta.x + 60,
				nameLabelShadow.rectTransform.sizeDelta.y);
			nameLabelShadow.rectTransform.anchoredPosition = new Vector2(75, 13.8f);
			nameLabelText.rectTransform.anchoredPosition = new Vector2(30, 3f);
		}
	}

	protected override void CheckTextBoxCentering(string speech)
	{
		textLayout.preferredWidth = 350;
		dialogueBoxText.text = textAnimator._FormatText(speech, 0);
		dialogueBoxText.ForceMeshUpdate();
		dialogueBoxText.enableAutoSizing = false;
		dialogueBoxText.fontSize = 36;

		if (_smoll)
		{
			dialogueBoxText.fontSize = 27.5f;
		}
		else if (SettingsService.Instance.CurrentLanguage == "German")
		{
			dialogueBoxText.enableAutoSizing = true;
		}

		// The measured width is clamped. Over 490 becomes 490 and left-aligned so the text wraps;
		// a line followed by options is widened to at least 385; anything under 150 becomes 150.
		// For example, 200 stays 200, or becomes 385 if options follow.
		textLayout.preferredWidth = dialogueBoxText.preferredWidth;
		dialogueBoxText.alignment = TextAlignmentOptions.Center;

		if (dialogueBoxText.preferredWidth > 490)
		{
			textLayout.preferredWidth = 490;
			dialogueBoxText.alignment = TextAlignmentOptions.Left;
		}
		else if (CurrentLineWillHaveOptions() && dialogueBoxText.preferredWidth < 385)
		{
			textLayout.preferredWidth = 385;
		}
		else if (dialogueBoxText.preferredWidth < 150)
		{
			textLayout.preferredWidth = 150;
		}

		Canvas.ForceUpdateCanvases();
		// The bubble is the text area plus 135 by 90 of padding. The measured text is then emptied
		// before the bubble is placed.
		textboxImage.rectTransform.sizeDelta =
			dialogueBoxText.rectTransform.sizeDelta + new Vector2(135, 90);

		dialogueBoxText.text = "";


		SetPositionAroundCharacterInWorld();
	}

	/// <summary>
	/// Options count only at the end of a section. A single option with empty text is treated as a
	/// plain continue, not a choice.
	/// </summary>
	private bool CurrentLineWillHaveOptions()
	{
		if (_currentConversation.IsLineEndOfSection())
		{
			List<DialogueSectionEndOption> optionsList = _currentConversation.GetFinalOptions();

			if (optionsList.Count == 1 && optionsList[0].OptionText.Length == 0)
			{
				return false;
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	protected override void ShowOptions(List<DialogueSectionEndOption> options)
	{
		base.ShowOptions(options);

		optionsShadow.gameObject.SetActive(true);

		// The check works in screen units offset by half the screen height.
		float optionsShadowHeight = optionsShadow.rectTransform.sizeDelta.y;
		// Example: box y -300, box height 200, options height 250 and screen height 1080 give -300
		// - 350 + 540 = -110, so the box slides up to y -190 over 0.4 s.
		float bottom = textboxImage.rectTransform.anchoredPosition.y - (optionsShadowHeight + textboxImage.rectTransform.sizeDelta.y * .5f) +
		               Screen.height / 2f;

		if (bottom < 0)
		{
			_animationSequence?.Kill(true);
			_animationSequence = DOTween.Sequence();
			_animationSequence.Append(
				textboxImage.rectTransform.DOAnchorPosY(textboxImage.rectTransform.anchoredPosition.y - bottom, 0.4f));
		}
	}

	protected override void HideOptions(int index)
	{
		// The choice reaches the base class only after the shrink finishes, and the options shadow
		// stays visible until then.
		HideConversation().OnComplete(() =>
		{
			base.HideOptions(index);
			optionsShadow.gameObject.SetActive(false);
		});
	}
}
