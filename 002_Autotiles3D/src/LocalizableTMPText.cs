/*
 * Keeps a TextMeshPro text showing the localized string for its key, drawn in the font chosen for
 * its font type. While enabled it subscribes LocaliseText to language changes and control changes,
 * and setting Key also redraws at once. OnLocalizedText is raised after each redraw so other
 * components can follow.
 */
using System;
using UnityEngine;
using TMPro;
using DG.Tweening;
using IxviVex.InputSystem;

[RequireComponent(typeof(TMP_Text))]
public class LocalizableTMPText : MonoBehaviour {

	protected TMP_Text _text;
	public FontType fontType;
	[SerializeField]
	protected string _key;
	public string Key
	{
		get
		{
			return _key;
		}

		set
		{
			_key = value;
			LocaliseText();
		}
	}
	public bool ignoreLocalisation = false;
	public Color color
	{
		get
		{
			if (_text == null)
			{
				_text = GetComponent<TMP_Text>();
			}
			return _text.color;
		}
		set
		{
			if (_text == null)
			{
				_text = GetComponent<TMP_Text>();
			}
			_text.color = value;
		}
	}
	private Tween _delayTween;
	public Action OnLocalizedText;
	protected bool _firstKeybindInit = true;

	public TMP_Text GetText()
	{
		if (_text == null)
		{
			_text = GetComponent<TMP_Text>();
		}
		return _text;
	}

    private void Start()
    {
        _text = GetComponent<TMP_Text>();
		LocalizationService.OnChangeLanguage += LocaliseText;
		InputService.Instance.OnControlsChanged += LocaliseText;
		LocaliseText();
		_firstKeybindInit = false;
    }

	/// <summary>
	/// Unity calls OnEnable before Start on the first activation, so the flag skips that call and
	/// leaves the first subscription to Start; later re-enables subscribe again after OnDisable
	/// removed the handlers.
	/// </summary>
	private void OnEnable()
	{
		if (_firstKeybindInit) return;
		_text = GetComponent<TMP_Text>();
		LocalizationService.OnChangeLanguage += LocaliseText;
		InputService.Instance.OnControlsChanged += LocaliseText;
		LocaliseText();
	}

	private void OnDisable()
	{
		LocalizationService.OnChangeLanguage -= LocaliseText;
		InputService.Instance.OnControlsChanged -= LocaliseText;
		_delayTween?.Kill();
	}

	protected virtual void LocaliseText()
	{

		if (_text == null)
		{
			_text = GetComponent<TMP_Text>();
		}

		if (!ignoreLocalisation)
		{
			_text.font = LocalizationService.GetLocalFont(fontType);
			_text.text = LocalizationService.GetLocalisedText(_key);
		} else
		{
			_text.text = _key;
		}

		// Killing the pending tween first means only the latest redraw copies maskable to the
		// sub-mesh after 0.5 seconds.
		_delayTween?.Kill();
		_delayTween = DOVirtual.DelayedCall(0.5f, delegate
		{
			TMP_SubMeshUI subText = transform.GetComponentInChildren<TMP_SubMeshUI>();
			if (subText != null)
			{
				subText.maskable = _text.maskable;
			}
		});

		OnLocalizedText?.Invoke();
	}
}
