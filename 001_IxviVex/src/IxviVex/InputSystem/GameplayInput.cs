/*
 * Tracks which gameplay buttons are held, plus the latest movement and aim vectors, by subscribing
 * handlers to actions on the inherited _input object. AddControls wires each button action's
 * started and canceled events, and each vector action's performed and canceled events, to
 * handlers; RemoveControls removes the same pairs. Each button handler runs an Early hook, then
 * updates its flag, then runs the plain and Late hooks. Subclasses react through those empty
 * virtual methods rather than through the fixed handlers. EnableInput and DisableInput clear every
 * field so no press or direction carries across a toggle.
 */
#region Usings

using UnityEngine;
using UnityEngine.InputSystem;

#endregion

namespace IxviVex.InputSystem
{
    public class GameplayInput : BaseInput
    {
        #region Static Input Keys Or Input Keys for the V2 Input
        /// <summary>
        /// Action name strings, one for each input this class tracks. They are static and
        /// protected, so this class and every subclass share a single copy.
        /// </summary>
        protected static string _movementKey = "Movement";
        protected static string _directionKey = "Direction";
        protected static string _interactKey = "Interact";
        protected static string _evidenceKey = "Evidence";
        protected static string _inspectKey = "Inspect";
        protected static string _mouse0Key = "Mouse0";
        protected static string _mouse1Key = "Mouse1";
        protected static string _startKey = "Start";
        protected static string _playerMenuKey = "PlayerMenu";
        protected static string _declineKey = "Decline";
        protected static string _hintKey = "Hint";
        #endregion

        #region Checkable Inputs
        /// <summary>
        /// Last vector read from the movement action. It is zero until the first event, and zero
        /// again after a cancel, because ReadValue in a canceled callback yields the control's
        /// default value.
        /// </summary>
        protected Vector2 _movementDirection;
        /// <summary>
        /// Last vector read from the aim action, kept the same way as _movementDirection.
        /// </summary>
        protected Vector2 _aimDirection;
        /// <summary>
        /// Held flags: each is true from a started event until the matching canceled event, and is
        /// reset to false by EnableInput and DisableInput.
        /// </summary>
        protected bool _interactDown;
        protected bool _evidenceDown;
        protected bool _inspectDown;
        protected bool _mouse0Down;
        protected bool _mouse1Down;
        protected bool _startDown;
        protected bool _playerMenuDown;
        protected bool _declineDown;
        protected bool _hintDown;
        #endregion

        #region Main Methods
        /// <summary>
        /// Clears state only when the base call returns true. On false, every field keeps its
        /// previous value and false is passed back to the caller.
        /// </summary>
        public override bool EnableInput()
        {
            if (base.EnableInput()) {
                _movementDirection = new Vector2();
                _aimDirection = new Vector2();
                _interactDown = false;
                _evidenceDown = false;
                _inspectDown = false;
                _mouse0Down = false;
                _mouse1Down = false;
                _startDown = false;
                _playerMenuDown = false;
                _declineDown = false;
                _hintDown = false;
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// The base call runs first, then all state is cleared whatever the base did. Code reading
        /// the fields after disabling sees no held buttons and zero vectors.
        /// </summary>
        public override void DisableInput()
        {
            base.DisableInput();
            _movementDirection = new Vector2();
            _aimDirection = new Vector2();
            _interactDown = false;
            _evidenceDown = false;
            _inspectDown = false;
            _mouse0Down = false;
            _mouse1Down = false;
            _startDown = false;
            _playerMenuDown = false;
            _declineDown = false;
            _hintDown = false;
        }

        /// <summary>
        /// Base controls are added before this class's own. The action is looked up again for each
        /// event it is wired to, and a key missing from the action asset makes the indexer throw.
        /// </summary>
        protected override void AddControls()
        {
            base.AddControls();
            // Vector actions use performed plus canceled: performed reports each new value, and
            // canceled delivers the zero vector, so movement stops when the control is released.
            _input.actions["f577426e-c72b-468f-816f-771cfa9659be"].performed += CheckMovement;
            _input.actions["f577426e-c72b-468f-816f-771cfa9659be"].canceled += CheckMovement;
            _input.actions["cf68dbd7-cf4b-4520-b761-46218e42483a"].performed += CheckDirection;
            _input.actions["cf68dbd7-cf4b-4520-b761-46218e42483a"].canceled += CheckDirection;
            // Button actions use started and canceled, so the flag turns true at the start of the
            // press rather than when an interaction completes, and false on release.
            _input.actions["8034b409-22f4-4a14-a8e3-5d2ebb004338"].started += InteractCheckDown;
            _input.actions["8034b409-22f4-4a14-a8e3-5d2ebb004338"].canceled += InteractCheckUp;
            _input.actions["4149978a-6a89-41bf-a035-c3a7de7d2c7c"].started += EvidenceCheckDown;
            _input.actions["4149978a-6a89-41bf-a035-c3a7de7d2c7c"].canceled += EvidenceCheckUp;
            _input.actions["e1a15424-e78f-4f6a-a7cd-ed3e73c5dd21"].started += InspectCheckDown;
            _input.actions["e1a15424-e78f-4f6a-a7cd-ed3e73c5dd21"].canceled += InspectCheckUp;
            _input.actions["732ae94e-712d-45db-8c29-42c57c0f74fb"].started += Mouse0CheckDown;
            _input.actions["732ae94e-712d-45db-8c29-42c57c0f74fb"].canceled += Mouse0CheckUp;
            _input.actions["aa91f93e-00cd-4c7d-b01a-40f7302507c1"].started += Mouse1CheckDown;
            _input.actions["aa91f93e-00cd-4c7d-b01a-40f7302507c1"].canceled += Mouse1CheckUp;
            _input.actions["c03345b3-f872-4cd0-8ae3-d04a56141bad"].started += StartCheckDown;
            _input.actions["c03345b3-f872-4cd0-8ae3-d04a56141bad"].canceled += StartCheckUp;
            _input.actions["2cd1be9d-2fbc-4dc1-9d1f-c84c33e13849"].started += PlayerMenuCheckDown;
            _input.actions["2cd1be9d-2fbc-4dc1-9d1f-c84c33e13849"].canceled += PlayerMenuCheckUp;
            _input.actions["6ebd87de-7046-4b8e-a64b-e3464135f617"].started += DeclineCheckDown;
            _input.actions["6ebd87de-7046-4b8e-a64b-e3464135f617"].canceled += DeclineCheckUp;
            _input.actions["28291200-6517-42f7-9751-094275828e93"].started += HintCheckDown;
            _input.actions["28291200-6517-42f7-9751-094275828e93"].canceled += HintCheckUp;
        }

        /// <summary>
        /// Returns at once when _input is null, since every line below indexes into it. Handlers
        /// are removed in the same event pairs AddControls added them, and before the base removes
        /// its own. A pair left out here keeps firing after removal. Removing a handler that is not
        /// subscribed does nothing, so each line has no effect on a repeat call.
        /// </summary>
        protected override void RemoveControls()
        {
            if (_input == null) {
                return;
            }
            _input.actions["f577426e-c72b-468f-816f-771cfa9659be"].performed -= CheckMovement;
            _input.actions["f577426e-c72b-468f-816f-771cfa9659be"].canceled -= CheckMovement;
            _input.actions["cf68dbd7-cf4b-4520-b761-46218e42483a"].performed -= CheckDirection;
            _input.actions["cf68dbd7-cf4b-4520-b761-46218e42483a"].canceled -= CheckDirection;
            _input.actions["8034b409-22f4-4a14-a8e3-5d2ebb004338"].started -= InteractCheckDown;
            _input.actions["8034b409-22f4-4a14-a8e3-5d2ebb004338"].canceled -= InteractCheckUp;
            _input.actions["4149978a-6a89-41bf-a035-c3a7de7d2c7c"].started -= EvidenceCheckDown;
            _input.actions["4149978a-6a89-41bf-a035-c3a7de7d2c7c"].canceled -= EvidenceCheckUp;
            _input.actions["e1a15424-e78f-4f6a-a7cd-ed3e73c5dd21"].started -= InspectCheckDown;
            _input.actions["e1a15424-e78f-4f6a-a7cd-ed3e73c5dd21"].canceled -= InspectCheckUp;
            _input.actions["732ae94e-712d-45db-8c29-42c57c0f74fb"].started -= Mouse0CheckDown;
            _input.actions["732ae94e-712d-45db-8c29-42c57c0f74fb"].canceled -= Mouse0CheckUp;
            _input.actions["aa91f93e-00cd-4c7d-b01a-40f7302507c1"].started -= Mouse1CheckDown;
            _input.actions["aa91f93e-00cd-4c7d-b01a-40f7302507c1"].canceled -= Mouse1CheckUp;
            _input.actions["c03345b3-f872-4cd0-8ae3-d04a56141bad"].started -= StartCheckDown;
            _input.actions["c03345b3-f872-4cd0-8ae3-d04a56141bad"].canceled -= StartCheckUp;
            _input.actions["2cd1be9d-2fbc-4dc1-9d1f-c84c33e13849"].started -= PlayerMenuCheckDown;
            _input.actions["2cd1be9d-2fbc-4dc1-9d1f-c84c33e13849"].canceled -= PlayerMenuCheckUp;
            _input.actions["6ebd87de-7046-4b8e-a64b-e3464135f617"].started -= DeclineCheckDown;
            _input.actions["6ebd87de-7046-4b8e-a64b-e3464135f617"].canceled -= DeclineCheckUp;
            _input.actions["28291200-6517-42f7-9751-094275828e93"].started -= HintCheckDown;
            _input.actions["28291200-6517-42f7-9751-094275828e93"].canceled -= HintCheckUp;
            base.RemoveControls();
        }
        #endregion

        #region Control Handling Methods
        /// <summary>
        /// Virtual so subclasses can change how movement is stored. An override that skips the
        /// assignment leaves _movementDirection at its old value.
        /// </summary>
        protected virtual void CheckMovement(InputAction.CallbackContext context)
        {
            _movementDirection = context.ReadValue<Vector2>();
        }

        /// <summary>
        /// Virtual for the same reason as CheckMovement; the value read here only ever lands in
        /// _aimDirection.
        /// </summary>
        protected virtual void CheckDirection(InputAction.CallbackContext context)
        {
            _aimDirection = context.ReadValue<Vector2>();
        }

        /// <summary>
        /// The order is fixed: EarlyInteractDown runs while _interactDown still holds its old
        /// value, and InteractDown and LateInteractDown run after it becomes true. For example, on
        /// a first press an EarlyInteractDown override reads false and an InteractDown override
        /// reads true. The method is not virtual, so subclasses change behaviour only through the
        /// hooks.
        /// </summary>
        protected void InteractCheckDown(InputAction.CallbackContext context)
        {
            EarlyInteractDown();
            _interactDown = true;
            InteractDown();
            LateInteractDown();
        }

        /// <summary>
        /// Mirror of the press path: EarlyInteractUp still sees true, then the flag clears before
        /// InteractUp and LateInteractUp run.
        /// </summary>
        protected void InteractCheckUp(InputAction.CallbackContext context)
        {
            EarlyInteractUp();
            _interactDown = false;
            InteractUp();
            LateInteractUp();
        }

        /// <summary>
        /// Empty hooks for subclasses. Since the base bodies do nothing, an override does not need
        /// to call base.
        /// </summary>
        protected virtual void EarlyInteractDown()
        {
        }

        protected virtual void InteractDown()
        {
        }

        protected virtual void LateInteractDown()
        {
        }

        protected virtual void EarlyInteractUp()
        {
        }

        protected virtual void InteractUp()
        {
        }

        protected virtual void LateInteractUp()
        {
        }

        /// <summary>
        /// Same Early, flag, plain, Late order as the interact handlers, applied to _evidenceDown.
        /// </summary>
        protected void EvidenceCheckDown(InputAction.CallbackContext context)
        {
            EarlyEvidenceDown();
            _evidenceDown = true;
            EvidenceDown();
            LateEvidenceDown();
        }

        /// <summary>
        /// Release path for evidence: EarlyEvidenceUp reads true, and the later two hooks read
        /// false.
        /// </summary>
        protected void EvidenceCheckUp(InputAction.CallbackContext context)
        {
            EarlyEvidenceUp();
            _evidenceDown = false;
            EvidenceUp();
            LateEvidenceUp();
        }

        protected virtual void EarlyEvidenceDown()
        {
        }

        protected virtual void EvidenceDown()
        {
        }

        protected virtual void LateEvidenceDown()
        {
        }

        protected virtual void EarlyEvidenceUp()
        {
        }

        protected virtual void EvidenceUp()
        {
        }

        protected virtual void LateEvidenceUp()
        {
        }

        /// <summary>
        /// Same order as the interact handlers, applied to _inspectDown.
        /// </summary>
        protected void InspectCheckDown(InputAction.CallbackContext context)
        {
            EarlyInspectDown();
            _inspectDown = true;
            InspectDown();
            LateInspectDown();
        }

        /// <summary>
        /// EarlyInspectUp still reads the flag as held; InspectUp and LateInspectUp see it cleared.
        /// </summary>
        protected void InspectCheckUp(InputAction.CallbackContext context)
        {
            EarlyInspectUp();
            _inspectDown = false;
            InspectUp();
            LateInspectUp();
        }

        protected virtual void EarlyInspectDown()
        {
        }

        protected virtual void InspectDown()
        {
        }

        protected virtual void LateInspectDown()
        {
        }

        protected virtual void EarlyInspectUp()
        {
        }

        protected virtual void InspectUp()
        {
        }

        protected virtual void LateInspectUp()
        {
        }

        /// <summary>
        /// Same order, applied to _mouse0Down.
        /// </summary>
        protected void Mouse0CheckDown(InputAction.CallbackContext context)
        {
            EarlyMouse0Down();
            _mouse0Down = true;
            Mouse0Down();
            LateMouse0Down();
        }

        /// <summary>
        /// Release path for _mouse0Down, with the flag cleared between the Early and plain hooks.
        /// </summary>
        protected void Mouse0CheckUp(InputAction.CallbackContext context)
        {
            EarlyMouse0Up();
            _mouse0Down = false;
            Mouse0Up();
            LateMouse0Up();
        }

        protected virtual void EarlyMouse0Down()
        {
        }

        protected virtual void Mouse0Down()
        {
        }

        protected virtual void LateMouse0Down()
        {
        }

        protected virtual void EarlyMouse0Up()
        {
        }

        protected virtual void Mouse0Up()
        {
        }

        protected virtual void LateMouse0Up()
        {
        }

        /// <summary>
        /// Same order, applied to _mouse1Down.
        /// </summary>
        protected void Mouse1CheckDown(InputAction.CallbackContext context)
        {
            EarlyMouse1Down();
            _mouse1Down = true;
            Mouse1Down();
            LateMouse1Down();
        }

        protected void Mouse1CheckUp(InputAction.CallbackContext context)
        {
            EarlyMouse1Up();
            _mouse1Down = false;
            Mouse1Up();
            LateMouse1Up();
        }

        protected virtual void EarlyMouse1Down()
        {
        }

        protected virtual void Mouse1Down()
        {
        }

        protected virtual void LateMouse1Down()
        {
        }

        protected virtual void EarlyMouse1Up()
        {
        }

        protected virtual void Mouse1Up()
        {
        }

        protected virtual void LateMouse1Up()
        {
        }

        /// <summary>
        /// Same order, applied to _startDown.
        /// </summary>
        protected void StartCheckDown(InputAction.CallbackContext context)
        {
            EarlyStartDown();
            _startDown = true;
            StartDown();
            LateStartDown();
        }

        protected void StartCheckUp(InputAction.CallbackContext context)
        {
            EarlyStartUp();
            _startDown = false;
            StartUp();
            LateStartUp();
        }

        protected virtual void EarlyStartDown()
        {
        }

        protected virtual void StartDown()
        {
        }

        protected virtual void LateStartDown()
        {
        }

        protected virtual void EarlyStartUp()
        {
        }

        protected virtual void StartUp()
        {
        }

        protected virtual void LateStartUp()
        {
        }

        /// <summary>
        /// Same order, applied to _playerMenuDown.
        /// </summary>
        protected void PlayerMenuCheckDown(InputAction.CallbackContext context)
        {
            EarlyPlayerMenuDown();
            _playerMenuDown = true;
            PlayerMenuDown();
            LatePlayerMenuDown();
        }

        protected void PlayerMenuCheckUp(InputAction.CallbackContext context)
        {
            EarlyPlayerMenuUp();
            _playerMenuDown = false;
            PlayerMenuUp();
            LatePlayerMenuUp();
        }

        protected virtual void EarlyPlayerMenuDown()
        {
        }

        protected virtual void PlayerMenuDown()
        {
        }

        protected virtual void LatePlayerMenuDown()
        {
        }

        protected virtual void EarlyPlayerMenuUp()
        {
        }

        protected virtual void PlayerMenuUp()
        {
        }

        protected virtual void LatePlayerMenuUp()
        {
        }

        /// <summary>
        /// Same order, applied to _declineDown.
        /// </summary>
        protected void DeclineCheckDown(InputAction.CallbackContext context)
        {
            EarlyDeclineDown();
            _declineDown = true;
            DeclineDown();
            LateDeclineDown();
        }

        protected void DeclineCheckUp(InputAction.CallbackContext context)
        {
            EarlyDeclineUp();
            _declineDown = false;
            DeclineUp();
            LateDeclineUp();
        }

        protected virtual void EarlyDeclineDown()
        {
        }

        protected virtual void DeclineDown()
        {
        }

        protected virtual void LateDeclineDown()
        {
        }

        protected virtual void EarlyDeclineUp()
        {
        }

        protected virtual void DeclineUp()
        {
        }

        protected virtual void LateDeclineUp()
        {
        }

        /// <summary>
        /// Same order, applied to _hintDown.
        /// </summary>
        protected void HintCheckDown(InputAction.CallbackContext context)
        {
            EarlyHintDown();
            _hintDown = true;
            HintDown();
            LateHintDown();
        }

        /// <summary>
        /// EarlyHintUp reads true; HintUp and LateHintUp read false.
        /// </summary>
        protected void HintCheckUp(InputAction.CallbackContext context)
        {
            EarlyHintUp();
            _hintDown = false;
            HintUp();
            LateHintUp();
        }

        protected virtual void EarlyHintDown()
        {
        }

        protected virtual void HintDown()
        {
        }

        protected virtual void LateHintDown()
        {
        }

        /// <summary>
        /// Like every hook in this class, these are empty until a subclass overrides them.
        /// </summary>
        protected virtual void EarlyHintUp()
        {
        }

        protected virtual void HintUp()
        {
        }

        protected virtual void LateHintUp()
        {
        }
        #endregion
    }
}
