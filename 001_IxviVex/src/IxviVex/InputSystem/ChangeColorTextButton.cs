/*
 * Adds a TextMeshPro label whose color follows the same button states as the image, using its own
 * set of label colors. ChangeState calls the base, which starts the image tween and returns the
 * final state, possibly Disabled. The label then tweens toward its color for that state over the
 * same 0.25 seconds, so image and label fade side by side.
 */
using DG.Tweening;
using UnityEngine;
using TMPro;

namespace IxviVex.InputSystem
{
    public class ChangeColorTextButton : ChangeColorButton
    {
        public Color normalColorLabel = Color.black;
        public Color enteredColorLabel = Color.black;
        public Color clickedColorLabel = Color.white;
        public Color disabledColorLabel = Color.white;

        public TextMeshProUGUI label;

        /// <summary>
        /// This field is separate from the private tween in ChangeColorButton, so stopping one does
        /// not stop the other.
        /// </summary>
        private Tween _colorTween;

        protected override void OnEnable()
        {
            base.OnEnable();

            label.color = normalColorLabel;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            _colorTween?.Kill(true);
        }
        /// <summary>
        /// Same mapping as the image colors, but reads the label fields.
        /// </summary>
        private Color GetColorFromState(ButtonState state)
        {
            switch (state)
            {
                case ButtonState.Entered:
                    return enteredColorLabel;
                case ButtonState.Clicked:
                    return clickedColorLabel;
                case ButtonState.Disabled:
                    return disabledColorLabel;
                default:
                    return normalColorLabel;
            }
        }

        protected override ButtonState ChangeState(ButtonState state)
        {
            // Using the state returned by the base keeps label and image in agreement when the
            // component is disabled.
            state = base.ChangeState(state);

            var targetColor = GetColorFromState(state);
            var startColor = label.color;
            if (startColor != targetColor)
            {
                _colorTween?.Kill(true);
                // Unscaled update, as for the image, so the label also animates while the game is
                // paused.
                _colorTween = DOVirtual.Float(0, 1, 0.25f, (f) =>
                {
                    label.color = Color.Lerp(startColor, targetColor, f);
                }).SetUpdate(true);
            }
            return state;
        }
    }
}
