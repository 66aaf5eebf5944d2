/*
 * A minimal BaseInput subclass whose overrides only forward to the base and add no controls of
 * their own.
 */
namespace IxviVex.InputSystem
{
    public class MAP_NAME : BaseInput
    {
        public override bool EnableInput()
        {
            if (base.EnableInput())
            {
                return true;
            }

            return false;
        }

        protected override void AddControls()
        {
            base.AddControls();
        }

        protected override void RemoveControls()
        {
            // Nothing is removed when no input object has been set.
            if (_input == null)
                return;

            base.RemoveControls();
        }
    }
}
