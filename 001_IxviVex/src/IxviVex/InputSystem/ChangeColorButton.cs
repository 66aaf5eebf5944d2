/*
 * Tints the button's image to match its StateButton state, blending from the current color to the
 * target over 0.25 seconds with a DOTween float tween. ChangeState first lets the base swap the
 * requested state for Disabled, then maps that result to a color. OnEnable snaps the image to
 * normalColor, and OnDisable completes any running tween so the final color is applied.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace IxviVex.InputSystem
{
    public class ChangeColorButton : StateButton
    {
        public Color normalColor = Color.white;
        public Color enteredColor = Color.grey;
        public Color clickedColor = Color.black;
        public Color disabledColor = Color.grey;

        private Tween _colorTween;

        protected override void OnEnable()
        {
            base.OnEnable();

            image.color = normalColor;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _colorTween?.Kill(true);
        }

        /// <summary>
        /// Normal and any unlisted state fall through to normalColor.
        /// </summary>
        private Color GetColorFromState(ButtonState state)
        {
            switch(state)
            {
                case ButtonState.Entered:
                    return enteredColor;
                case ButtonState.Clicked:
                    return clickedColor;
                case ButtonState.Disabled:
                    return disabledColor;
                default:
                    return normalColor;
            }
        }

        protected override ButtonState ChangeState(ButtonState state)
        {
            state = base.ChangeState(state);

            var targetColor = GetColorFromState(state);
            var startColor = image.color;
            // When the image already has the target color, no tween is started.
            if (startColor != targetColor)
            {
                // Kill(true) completes the previous tween first, so only one tween writes the
                // image color at a time.
                _colorTween?.Kill(true);
                _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) =>
                {
                    image.color = Color.Lerp(startColor, targetColor, f);
                }).SetUpdate(true);
            }
            return state;
        }

        /// <summary>
        /// Requests Normal, but a disabled component still ends up in Disabled.
        /// </summary>
        public void ForceChangeNormalState()
        {
            ChangeState(ButtonState.Normal);
        }
    }
}
