/*
 * Extends the gameplay input with a second set of actions wired to the same handlers, so movement,
 * start, both mouse inputs, decline, player menu and hint can each be driven from either set. Both
 * sets write the same fields, so whichever event fires last sets the value. AddControls adds its
 * subscriptions after the base does, and RemoveControls removes them before calling the base.
 */
#region Usings

using UnityEngine;
using UnityEngine.InputSystem;

#endregion

namespace IxviVex.InputSystem
{
    public class HybridInput : GameplayInput
    {
        #region Main Methods
        /// <summary>
        /// Returns exactly the base result, so clearing state still happens only in
        /// GameplayInput.EnableInput.
        /// </summary>
        public override bool EnableInput()
        {
            if (base.EnableInput())
            {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// The base subscriptions run first. These lines add a second action feeding each listed
        /// handler, so that handler runs for events from both actions.
        /// </summary>
        protected override void AddControls()
        {
            base.AddControls();
            // Routes into CheckMovement as well, so canceling this action writes a zero vector
            // even while the other movement action is still held.
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].performed += CheckMovement;
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].canceled += CheckMovement;
            // Button pairs again use started for the press and canceled for the release, matching
            // the base, so the Early, flag, Late order is unchanged.
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].started += StartCheckDown;
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].canceled += StartCheckUp;
            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].started += Mouse0CheckDown;
            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].canceled += Mouse0CheckUp;
            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].started += Mouse1CheckDown;
            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].canceled += Mouse1CheckUp;
            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].started += DeclineCheckDown;
            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].canceled += DeclineCheckUp;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].started += PlayerMenuCheckDown;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].canceled += PlayerMenuCheckUp;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].started += HintCheckDown;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].canceled += HintCheckUp;
        }

        /// <summary>
        /// Returns before touching _input when it is null; otherwise it removes exactly the pairs
        /// added above.
        /// </summary>
        protected override void RemoveControls()
        {
            if (_input == null) {
                return;
            }
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].performed -= CheckMovement;
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].canceled -= CheckMovement;
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].started -= StartCheckDown;
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].canceled -= StartCheckUp;
            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].started -= Mouse0CheckDown;
            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].canceled -= Mouse0CheckUp;
            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].started -= Mouse1CheckDown;
            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].canceled -= Mouse1CheckUp;
            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].started -= DeclineCheckDown;
            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].canceled -= DeclineCheckUp;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].started -= PlayerMenuCheckDown;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].canceled -= PlayerMenuCheckUp;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].started -= HintCheckDown;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].canceled -= HintCheckUp;
            // Called last, so the base removal mirrors the base-first order in AddControls.
            base.RemoveControls();
        }
        #endregion
    }
}
