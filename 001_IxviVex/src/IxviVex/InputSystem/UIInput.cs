/*
 * Base for UI input handlers. It binds a movement action and nine button actions on the player
 * input to handlers that keep a held flag per button. For each button, the started phase counts as
 * down and canceled as up. Each handler calls an Early hook, updates the flag, then calls the main
 * hook and a Late hook. Subclasses such as BaseButton override only the hooks they need, and
 * EnableInput clears every flag so input begins from a known released state.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace IxviVex.InputSystem
{
    public class UIInput : BaseInput
    {
        protected static string _movementKey = "Movement";
        protected static string _startKey = "Start";
        protected static string _mouse0Key = "Mouse0";
        protected static string _mouse1Key = "Mouse1";
        protected static string _declineKey = "Decline";
        protected static string _acceptKey = "Accept";
        protected static string _leftKey = "Left";
        protected static string _rightKey = "Right";

        protected static string _playerMenuKey = "PlayerMenu";
        protected static string _hintKey = "Hint";

        /// <summary>
        /// Last value read from the movement action; it is zero again after EnableInput or when the
        /// action is canceled.
        /// </summary>
        protected Vector2 _movementDirection;

        protected bool _startDown;

        /// <summary>
        /// BaseButton reads this in OnPointerEntered to start the down state when the pointer
        /// enters with the button held.
        /// </summary>
        protected bool _mouse0Down;
        protected bool _mouse1Down;

        protected bool _declineDown;
        protected bool _acceptDown;

        protected bool _leftDown;
        protected bool _rightDown;

        protected bool _playerMenuDown;
        protected bool _hintDown;

        /// <summary>
        /// State is reset only when the base enable succeeds. A release missed while input was
        /// disabled would otherwise leave a flag stuck true.
        /// </summary>
        public override bool EnableInput()
        {
            if (base.EnableInput())
            {
                _movementDirection = Vector2.zero;

                _startDown = false;

                _mouse0Down = false;
                _mouse1Down = false;
                
                _declineDown = false;
                _acceptDown = false;

                _leftDown = false;
                _rightDown = false;

                _playerMenuDown = false;
                _hintDown = false;

                return true;
            }
            
            return false;
        }

        /// <summary>
        /// The base registers first, then the UI handlers. Actions are found by identifier strings,
        /// so those identifiers must exist in the assigned action asset.
        /// </summary>
        protected override void AddControls()
        {
            base.AddControls();

            // Movement listens to performed and canceled; canceled reads a zero vector, so
            // releasing the stick clears the direction.
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].performed += CheckMovement;
            _input.actions["6e1c3522-683d-433c-90a6-2d01bb17001f"].canceled += CheckMovement;

            // Buttons use started for the down event and canceled for the up event; performed is
            // not used for them.
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].started += StartCheckDown;
            _input.actions["773c62a4-3070-4067-9a3b-a608f1a94780"].canceled += StartCheckUp;

            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].started += Mouse0CheckDown;
            _input.actions["b036f2b3-10e2-44fb-9859-bc52c1418655"].canceled += Mouse0CheckUp;

            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].started += Mouse1CheckDown;
            _input.actions["6f84792a-3493-4c9d-9224-954fb20c2fda"].canceled += Mouse1CheckUp;

            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].started += DeclineCheckDown;
            _input.actions["0f23ed2c-469a-4fd4-a29e-544320d18365"].canceled += DeclineCheckUp;

            _input.actions["60b149a2-c67a-48d6-83e4-968866fe0564"].started += AcceptCheckDown;
            _input.actions["60b149a2-c67a-48d6-83e4-968866fe0564"].canceled += AcceptCheckUp;

            _input.actions["fe97932e-2a87-458b-bf02-4f3438d3e488"].started += LeftCheckDown;
            _input.actions["fe97932e-2a87-458b-bf02-4f3438d3e488"].canceled += LeftCheckUp;

            _input.actions["f4d19d7a-39e4-479b-9369-9954436b7aa1"].started += RightCheckDown;
            _input.actions["f4d19d7a-39e4-479b-9369-9954436b7aa1"].canceled += RightCheckUp;

            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].started += PlayerMenuCheckDown;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].canceled += PlayerMenuCheckUp;

            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].started += HintCheckDown;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].canceled += HintCheckUp;
        }

        /// <summary>
        /// Unsubscribes in the same pairs as AddControls, then lets the base clean up last, the
        /// reverse of the add order.
        /// </summary>
        protected override void RemoveControls()
        {
            // A null input object means nothing was subscribed, so there is nothing to remove.
            if (_input == null)
                return;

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

            _input.actions["60b149a2-c67a-48d6-83e4-968866fe0564"].started -= AcceptCheckDown;
            _input.actions["60b149a2-c67a-48d6-83e4-968866fe0564"].canceled -= AcceptCheckUp;

            _input.actions["fe97932e-2a87-458b-bf02-4f3438d3e488"].started -= LeftCheckDown;
            _input.actions["fe97932e-2a87-458b-bf02-4f3438d3e488"].canceled -= LeftCheckUp;

            _input.actions["f4d19d7a-39e4-479b-9369-9954436b7aa1"].started -= RightCheckDown;
            _input.actions["f4d19d7a-39e4-479b-9369-9954436b7aa1"].canceled -= RightCheckUp;

            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].started -= PlayerMenuCheckDown;
            _input.actions["0dae9cd0-236e-41ea-8a99-02c6f06cb5be"].canceled -= PlayerMenuCheckUp;

            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].started -= HintCheckDown;
            _input.actions["c5f6615d-bc30-4351-adc9-01e1ed63e334"].canceled -= HintCheckUp;

            base.RemoveControls();
        }

        /// <summary>
        /// Virtual so subclasses can filter or react to direction changes; the base version only
        /// stores the value.
        /// </summary>
        protected virtual void CheckMovement(InputAction.CallbackContext context)
        {
            _movementDirection = context.ReadValue<Vector2>();
        }



        /// <summary>
        /// Order matters: EarlyStartDown still sees _startDown false, while StartDown and
        /// LateStartDown see it true.
        /// </summary>
        protected void StartCheckDown(InputAction.CallbackContext context)
        {
            EarlyStartDown();
            _startDown = true;
            StartDown();
            LateStartDown();
        }

        /// <summary>
        /// On release, EarlyStartUp still sees the button held; StartUp and LateStartUp see it
        /// released.
        /// </summary>
        protected void StartCheckUp(InputAction.CallbackContext context)
        {
            EarlyStartUp();
            _startDown = false;
            StartUp();
            LateStartUp();
        }

        /// <summary>
        /// Empty hooks; subclasses override whichever phase they need.
        /// </summary>
        protected virtual void EarlyStartDown() { }
        protected virtual void StartDown() { }
        protected virtual void LateStartDown() { }

        protected virtual void EarlyStartUp() { }
        protected virtual void StartUp() { }
        protected virtual void LateStartUp() { }



        /// <summary>
        /// Left mouse press. BaseButton overrides Mouse0Down, which runs after _mouse0Down is true.
        /// </summary>
        protected void Mouse0CheckDown(InputAction.CallbackContext context)
        {
            EarlyMouse0Down();
            _mouse0Down = true;
            Mouse0Down();
            LateMouse0Down();
        }

        /// <summary>
        /// Left mouse release. BaseButton's Mouse0Up treats this as a click when the pointer is
        /// over it.
        /// </summary>
        protected void Mouse0CheckUp(InputAction.CallbackContext context)
        {
            EarlyMouse0Up();
            _mouse0Down = false;
            Mouse0Up();
            LateMouse0Up();
        }

        /// <summary>
        /// EarlyMouse0Down and EarlyMouse0Up observe the flag before it changes; the main and Late
        /// hooks observe it after.
        /// </summary>
        protected virtual void EarlyMouse0Down() { }
        protected virtual void Mouse0Down() { }
        protected virtual void LateMouse0Down() { }

        protected virtual void EarlyMouse0Up() { }
        protected virtual void Mouse0Up() { }
        protected virtual void LateMouse0Up() { }



        /// <summary>
        /// Right mouse press and release follow the same early, flag, main, late order as the left
        /// button.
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

        /// <summary>
        /// Overridable hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyMouse1Down() { }
        protected virtual void Mouse1Down() { }
        protected virtual void LateMouse1Down() { }

        protected virtual void EarlyMouse1Up() { }
        protected virtual void Mouse1Up() { }
        protected virtual void LateMouse1Up() { }



        /// <summary>
        /// Decline press. The hooks run in the fixed order early, flag update, main, late.
        /// </summary>
        protected void DeclineCheckDown(InputAction.CallbackContext context)
        {
            EarlyDeclineDown();
            _declineDown = true;
            DeclineDown();
            LateDeclineDown();
        }

        /// <summary>
        /// Decline release clears _declineDown between the early and main hooks.
        /// </summary>
        protected void DeclineCheckUp(InputAction.CallbackContext context)
        {
            EarlyDeclineUp();
            _declineDown = false;
            DeclineUp();
            LateDeclineUp();
        }

        /// <summary>
        /// Empty by default; overriding one phase leaves the other two doing nothing.
        /// </summary>
        protected virtual void EarlyDeclineDown() { }
        protected virtual void DeclineDown() { }
        protected virtual void LateDeclineDown() { }

        protected virtual void EarlyDeclineUp() { }
        protected virtual void DeclineUp() { }
        protected virtual void LateDeclineUp() { }



        /// <summary>
        /// Accept press. EarlyAcceptDown can read _acceptDown to tell a new press from a repeated
        /// started event.
        /// </summary>
        protected void AcceptCheckDown(InputAction.CallbackContext context)
        {
            EarlyAcceptDown();
            _acceptDown = true;
            AcceptDown();
            LateAcceptDown();
        }

        /// <summary>
        /// Accept release, with the same flag timing as the other buttons.
        /// </summary>
        protected void AcceptCheckUp(InputAction.CallbackContext context)
        {
            EarlyAcceptUp();
            _acceptDown = false;
            AcceptUp();
            LateAcceptUp();
        }

        /// <summary>
        /// Overridable Accept hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyAcceptDown() { }
        protected virtual void AcceptDown() { }
        protected virtual void LateAcceptDown() { }

        protected virtual void EarlyAcceptUp() { }
        protected virtual void AcceptUp() { }
        protected virtual void LateAcceptUp() { }



        /// <summary>
        /// Left press. This is a separate action from the movement vector, so it can fire without
        /// changing _movementDirection.
        /// </summary>
        protected void LeftCheckDown(InputAction.CallbackContext context)
        {
            EarlyLeftDown();
            _leftDown = true;
            LeftDown();
            LateLeftDown();
        }

        /// <summary>
        /// Left release clears _leftDown before LeftUp runs.
        /// </summary>
        protected void LeftCheckUp(InputAction.CallbackContext context)
        {
            EarlyLeftUp();
            _leftDown = false;
            LeftUp();
            LateLeftUp();
        }

        /// <summary>
        /// Overridable Left hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyLeftDown() { }
        protected virtual void LeftDown() { }
        protected virtual void LateLeftDown() { }

        protected virtual void EarlyLeftUp() { }
        protected virtual void LeftUp() { }
        protected virtual void LateLeftUp() { }



        /// <summary>
        /// Right press, mirroring Left with its own action and flag.
        /// </summary>
        protected void RightCheckDown(InputAction.CallbackContext context)
        {
            EarlyRightDown();
            _rightDown = true;
            RightDown();
            LateRightDown();
        }

        /// <summary>
        /// Right release clears _rightDown between the early and main hooks.
        /// </summary>
        protected void RightCheckUp(InputAction.CallbackContext context)
        {
            EarlyRightUp();
            _rightDown = false;
            RightUp();
            LateRightUp();
        }

        /// <summary>
        /// Overridable Right hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyRightDown() { }
        protected virtual void RightDown() { }
        protected virtual void LateRightDown() { }

        protected virtual void EarlyRightUp() { }
        protected virtual void RightUp() { }
        protected virtual void LateRightUp() { }



        /// <summary>
        /// Player menu press. Its flag is set after EarlyPlayerMenuDown and before PlayerMenuDown.
        /// </summary>
        protected void PlayerMenuCheckDown(InputAction.CallbackContext context)
        {
            EarlyPlayerMenuDown();
            _playerMenuDown = true;
            PlayerMenuDown();
            LatePlayerMenuDown();
        }

        /// <summary>
        /// Player menu release, with the same order of hooks and flag update.
        /// </summary>
        protected void PlayerMenuCheckUp(InputAction.CallbackContext context)
        {
            EarlyPlayerMenuUp();
            _playerMenuDown = false;
            PlayerMenuUp();
            LatePlayerMenuUp();
        }

        /// <summary>
        /// Overridable player menu hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyPlayerMenuDown() { }
        protected virtual void PlayerMenuDown() { }
        protected virtual void LatePlayerMenuDown() { }

        protected virtual void EarlyPlayerMenuUp() { }
        protected virtual void PlayerMenuUp() { }
        protected virtual void LatePlayerMenuUp() { }



        /// <summary>
        /// Hint press. Like every button here, it updates _hintDown between the early and main
        /// hooks.
        /// </summary>
        protected void HintCheckDown(InputAction.CallbackContext context)
        {
            EarlyHintDown();
            _hintDown = true;
            HintDown();
            LateHintDown();
        }

        /// <summary>
        /// Hint release clears _hintDown before HintUp and LateHintUp run.
        /// </summary>
        protected void HintCheckUp(InputAction.CallbackContext context)
        {
            EarlyHintUp();
            _hintDown = false;
            HintUp();
            LateHintUp();
        }

        /// <summary>
        /// Overridable Hint hooks; each is empty in this class.
        /// </summary>
        protected virtual void EarlyHintDown() { }
        protected virtual void HintDown() { }
        protected virtual void LateHintDown() { }

        protected virtual void EarlyHintUp() { }
        protected virtual void HintUp() { }
        protected virtual void LateHintUp() { }
    }
}
