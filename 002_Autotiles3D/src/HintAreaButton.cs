/*
 * Runs one hint slot: the player presses and holds it to unlock it, and it then shows the hint
 * text. Update fills a radial image while the pointer is inside and held, and drains it otherwise.
 * A full fill calls Unlock, which swaps the locked placeholder for the hint text, resizes the box
 * to fit and raises OnUnlock. Setup must run before use, since it picks the starting state and
 * stores the key that Unlock shows.
 */
using System;
using IxviVex.InputSystem;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HintAreaButton : BaseButton
{
	private bool _buttonDown;
	/// <summary>
	/// Fill time in seconds of unscaled time; fillImage shows _fillAmount divided by this.
	/// </summary>
	private float _fillMax = 1.75f;
	private float _fillAmount;
	public Image fillImage;
	public GameObject lockCircle;
	public GameObject unlockCircle;
	private bool _unlocked;
	private bool _unlockable;
	public InvestigateStarEffect starEffect;
	public LocalizableTMPText hintText;
	public RectTransform hintBoxTransform;
	public Sprite lockSprite;
	public Sprite lightbulbSprite;
	public Image iconImage;
	private string _hintStringKey;
	/// <summary>
	/// Receives _index.y, the row of this button, when the player unlocks it by holding.
	/// </summary>
	public Action<int> OnUnlock;
	private AudioClipPlayer _holdSound;
    private void Update()
    {
	    if (_unlocked || !_unlockable)
	    {
		    return;
	    }
		if (IsEntered && _buttonDown)
		{
			// The 0.25 floor makes the first held frame jump to a quarter second, so a fresh hold
			// takes about 1.5 s to reach 1.75.
			_fillAmount = Mathf.Clamp(_fillAmount + Time.unscaledDeltaTime, 0.25f, _fillMax);
			if (_fillAmount >= _fillMax)
			{
				Unlock(true);
			}
		}
		else if (_fillAmount > 0f)
		{
			_fillAmount = Mathf.Max(0f, _fillAmount - Time.unscaledDeltaTime);
		}
		// After Unlock this reads 0, because Unlock resets _fillAmount.
		fillImage.fillAmount = _fillAmount / _fillMax;

	}
	public override void OnButtonDown()
	{
		base.OnButtonDown();
		_buttonDown = true;
		// The hold sound plays only when a hold can unlock; OnButtonUp and Unlock both return it
		// to the pool.
		if (!_unlocked && _unlockable)
		{
			_holdSound = AudioService.Instance.PlaySound("audio_dd2_UI_Load_Hint");
        }
    }
	public override void OnButtonUp()
	{
		base.OnButtonUp();
		_buttonDown = false;
		if (_holdSound != null)
		{
			_holdSound.Return();
			_holdSound = null;
		}
	}
	public void Setup(bool locked, bool unlockable, string hintKey)
	{
		// A key of "-1" hides the slot.
		if (hintKey == "-1")
		{
			gameObject.SetActive(false);
			return;
		}
		gameObject.SetActive(true);
		_fillAmount = 0f;
		// Runs before Lock, which reads _unlockable to choose the placeholder key.
		SetUnlockable(unlockable);
		_hintStringKey = hintKey;
		if (locked)
		{
			Lock();
		}
		else
		{
			Unlock(false);
		}
	}
	private void Unlock(bool animate)
	{
		_fillAmount = 0f;
		_unlocked = true;
		lockCircle.SetActive(false);
		unlockCircle.SetActive(true);
		hintText.Key = _hintStringKey;
		var text = hintText.GetText();
		text.alignment = TextAlignmentOptions.TopLeft;
		text.enableAutoSizing = false;
        text.fontSize = 26;
        text.lineSpacing = 10;
        // Forces a mesh rebuild so that textBounds measures the new text in this frame.
        text.ForceMeshUpdate(false, true);
		var height = text.textBounds.size.y;
		// A box of fixed 138 plus the text height; text 100 high gives 238.
		hintBoxTransform.sizeDelta = new Vector2(hintBoxTransform.sizeDelta.x, 138 + height);
		if (animate)
		{
			AudioService.Instance.PlaySound("audio_ui_book_name_correct");
			starEffect.AnimateStars();
			OnUnlock?.Invoke(_index.y);
		}
		if (_holdSound != null)
		{
			_holdSound.Return();
			_holdSound = null;
		}
    }
	private void Lock()
	{
        _unlocked = false;
        lockCircle.SetActive(true);
        unlockCircle.SetActive(false);
        hintText.Key = _unlockable ? "Hints.Unlock" : "Hints.Wait";
        var text = hintText.GetText();
        text.alignment = TextAlignmentOptions.Center;
        text.enableAutoSizing = true;
        text.lineSpacing = 0;
        // Locked boxes have one fixed height, whatever the placeholder text.
        hintBoxTransform.sizeDelta = new Vector2(hintBoxTransform.sizeDelta.x, 186.5f);
    }
	public void SetUnlockable(bool on)
	{
		_unlockable = on;
		iconImage.sprite = _unlockable ? lightbulbSprite : lockSprite;
		hintText.Key = _unlockable ? "Hints.Unlock" : "Hints.Wait";
	}
}
