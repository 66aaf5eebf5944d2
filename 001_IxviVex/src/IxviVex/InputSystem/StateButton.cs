/*
 * Adds a four-value visual state to BaseButton, mapping down, up, enter and exit events to
 * Clicked, Entered, Entered and Normal.
 */
namespace IxviVex.InputSystem
{
    public class StateButton : BaseButton
    {
        protected enum ButtonState
        {
            Normal,
            Entered,
            Clicked,
            Disabled
        }

        /// <summary>
        /// Subclasses use the returned state rather than the requested one.
        /// </summary>
        protected virtual ButtonState ChangeState(ButtonState state)
        {
            // A disabled component always yields Disabled, whatever state was requested.
            if (enabled == false)
                state = ButtonState.Disabled;

            return state;
        }

        public override void OnButtonDown()
        {
            base.OnButtonDown();
            ChangeState(ButtonState.Clicked);
        }
        public override void OnButtonUp()
        {
            base.OnButtonUp();
            // Releasing returns to Entered, not Normal; the exit event sets Normal afterwards.
            ChangeState(ButtonState.Entered);
        }
        public override void OnPointerEntered()
        {
            base.OnPointerEntered();
            ChangeState(ButtonState.Entered);
        }
        public override void OnPointerExited()
        {
            base.OnPointerExited();
            ChangeState(ButtonState.Normal);
        }
    }
}
