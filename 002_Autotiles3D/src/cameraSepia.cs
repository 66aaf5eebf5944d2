/*
 * Fades the Color Adjustments of a post-processing volume to sepia and back. SepiaOn saves each
 * parameter's value and override state, forces the overrides on, and tweens to the sepia targets
 * in half of length. SepiaOff tweens back to the saved values over length and then restores the
 * override states. Both sequences run independently of time scale, so they play while the game is
 * paused.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class CameraSepia : MonoBehaviour
{
	public static CameraSepia Instance;

	public Volume volume;
	ColorAdjustments colorAdjustments;
	private bool _postExposureState;
	private bool _contrastState;
	private bool _colorFilterState;
	private bool _hueShiftState;
	private bool _saturationState;
	private float _postExposureValue;
	private float _contrastValue;
	private float _hueShiftValue;
	private float _saturationValue;
	private Color _colorFilterValue;

	public float SepiaPostExposure;
	public float SepiaContrast = -15;
	public float SepiaHueShift;
	public float SepiaSaturation = -68.8f;
	[ColorUsage(true, true)]
	public Color _sepiaColorFilter = new(0.9734455f, 0.9559735f, 0.4019779f);
	private Sequence _sepiaSequence;
	private bool _sepiaOn;

	private float length = 0.75f;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			// A duplicate removes only this component, not its GameObject.
			Destroy(this);
			return;
		}
	}

	private void Start()
	{
		// This must run before SepiaOn or SepiaOff, which use colorAdjustments directly.
		volume.profile.TryGet(out colorAdjustments);
	}

	public void SepiaOn()
	{
		// Already on (or fading in), the saved originals are kept.
		if (_sepiaOn)
		{
			return;
		}
		_sepiaOn = true;
		// Completing rather than just killing a running fade-out fires its OnComplete, so override
		// states are restored before they are saved below.
		_sepiaSequence?.Kill(true);

		_postExposureState = colorAdjustments.postExposure.overrideState;
		_postExposureValue = colorAdjustments.postExposure.value;
		_contrastState = colorAdjustments.contrast.overrideState;
		_contrastValue = colorAdjustments.contrast.value;
		_colorFilterState = colorAdjustments.colorFilter.overrideState;
		_colorFilterValue = colorAdjustments.colorFilter.value;
		_hueShiftState = colorAdjustments.hueShift.overrideState;
		_hueShiftValue = colorAdjustments.hueShift.value;
		_saturationState = colorAdjustments.saturation.overrideState;
		_saturationValue = colorAdjustments.saturation.value;

		colorAdjustments.postExposure.overrideState = true;
		colorAdjustments.colorFilter.overrideState = true;
		colorAdjustments.contrast.overrideState = true;
		colorAdjustments.saturation.overrideState = true;
		colorAdjustments.hueShift.overrideState = true;

		// With the default length of 0.75, each parameter fades in over 0.375 seconds.
		_sepiaSequence = DOTween.Sequence().SetUpdate(true);
		_sepiaSequence.Append(DOVirtual.Float(_postExposureValue, SepiaPostExposure, length / 2, f =>
		{
			colorAdjustments.postExposure.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(_contrastValue, SepiaContrast, length / 2, f =>
		{
			colorAdjustments.contrast.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Color(_colorFilterValue, _sepiaColorFilter, length / 2, f =>
		{
			colorAdjustments.colorFilter.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(_hueShiftValue, SepiaHueShift, length / 2, f =>
		{
			colorAdjustments.hueShift.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(_saturationValue, SepiaSaturation, length / 2, f =>
		{
			colorAdjustments.saturation.Override(f);
		}));
	}

	public void SepiaOff()
	{
		_sepiaOn = false;
		// Killing without completing leaves a fade-in where it stopped, yet the fade-out still
		// starts from the sepia targets rather than the current values.
		_sepiaSequence?.Kill(false);
		_sepiaSequence = DOTween.Sequence().SetUpdate(true);
		_sepiaSequence.Append(DOVirtual.Float(SepiaPostExposure, _postExposureValue, length, f =>
		{
			colorAdjustments.postExposure.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(SepiaContrast, _contrastValue, length, f =>
		{
			colorAdjustments.contrast.Override(f);
		}));
		// The colour filter returns in a fifth of length, 0.15 seconds by default, well before the
		// other parameters.
		_sepiaSequence.Join(DOVirtual.Color(_sepiaColorFilter, _colorFilterValue, length / 5, f =>
		{
			colorAdjustments.colorFilter.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(SepiaHueShift, _hueShiftValue, length, f =>
		{
			colorAdjustments.hueShift.Override(f);
		}));
		_sepiaSequence.Join(DOVirtual.Float(SepiaSaturation, _saturationValue, length, f =>
		{
			colorAdjustments.saturation.Override(f);
		}));
		// Override states are restored only once the fade finishes; a SepiaOn that kills this
		// sequence completes it first.
		_sepiaSequence.OnComplete(() =>
		{
			colorAdjustments.postExposure.overrideState = _postExposureState;
			colorAdjustments.colorFilter.overrideState = _colorFilterState;
			colorAdjustments.contrast.overrideState = _contrastState;
			colorAdjustments.saturation.overrideState = _saturationState;
			colorAdjustments.hueShift.overrideState = _hueShiftState;
		});
	}
}
