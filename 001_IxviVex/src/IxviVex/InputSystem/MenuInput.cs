using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxviVex.InputSystem {

    /// <summary>
    /// This class is generally used on panels that contain buttons. It handles input for all button interactions with the panel. Because this class is a type of MonoBehaviour, it cannot be instantiated in C# like typical classes. Instead, this class is meant to be attached to GameObjects that represent whatever menu the player could enter. For example, the pause panel GameObject will have a MenuInput attached to it. This class is expected to be extended for implmentation so that custom behaviors can work with the inherited input behaviors.
    /// </summary>
    public class MenuInput : UIInput {
        /// <summary>
        /// Will allow input to be passed even if the "menu" (typically, with a game of pause vs unpause, you enter and exit pause... pause will only let input be processed if the player is in a paused state, typically because a higher menu, like unpause, does not let input to be processed) isn't on the top of the stack (for example, GameMenu (which contains pause and unpause) is a higher menu than the pause panel GameObject... default input behaviors for the pause panel are meant to be there, so when navigating the menu with a gamepad for example, you can press START to close the game menu and continue playing. If there was "IgnoreFocusHeirachy", that would stop you from doing so, unless, IgnoreFocusHeirachy is on the topmost menu object).
        /// </summary>
        public bool IgnoreFocusHeirachy;

        #region Instances

        /// <summary>
        /// Since MenuInputs can be arranged in a heirachy of sorts, only one MenuInput can be "active" for input processing at any given time. This is to help assure inputs on menus can handle the input usage with clarity (Press START to close menu... if ALL menu inputs (give a single buttonpress of a game controller button, say START, all menu inputs will take input and close) are active, this issue will occur) Active input processing for menus will be dependent on an order of focus queue (note: MenuInputs may be prefents, and children each with their own instance of MenuInput).
        /// </summary>
        protected static MenuInput _currentMenu;
        /// <summary>
        /// Menus that take part in the focus order, least recently enabled first; when the current
        /// menu is disabled, the last entry gets focus back. Menus with IgnoreFocusHeirachy are
        /// never added.
        /// </summary>
        private static List<MenuInput> _activeMenus = new List<MenuInput>();
        protected static Action OnChangeCurrentMenu;
        protected Action OnMoveEarly;
        protected bool _cancelMove;

        #endregion

        #region Const Properties

        /// <summary>
        /// Seconds of hold before the next repeat move. It starts at _baseCritValue, and after the
        /// first repeat it drops to _smallestCritValue, so holding moves faster after the first
        /// step.
        /// </summary>
        private float _critValue = 0.30f;
        protected float _baseCritValue = 0.334f;
        protected float _smallestCritValue = 0.07f;

        #endregion

        #region Value Properties

        protected bool _holdMoving = true;

        protected bool _deselectOnDisable = true;
        protected bool _buttonSelectedOnEnable = true;
        protected bool _buttonExitFromMouse = true;

        protected bool _turningOffOrOn;

        /// <summary>
        /// Counts repeat moves since the direction last changed, capped at 2 in CheckToMoveAgain.
        /// It is reset to 0 on a new direction so listeners can tell a fresh press from an
        /// accelerating hold.
        /// </summary>
        private static int _moveCounter;
        public static Action<int> OnMoveCounterChanged;

        public static int MoveCounter {
            get => _moveCounter; set {
                _moveCounter = value;
                OnMoveCounterChanged?.Invoke(_moveCounter);
            }
        }

        #endregion

        #region Hierarchy Management

        /// <summary>
        /// A menu that takes part in the focus order becomes current and disables the previous
        /// current menu, so only one menu handles input at a time.
        /// </summary>
        public override bool EnableInput() {
            if (base.EnableInput()) {
                if (!IgnoreFocusHeirachy) {
                    _activeMenus.Remove(this);
                    _activeMenus.Add(this);
                    if (_currentMenu != this) {
                        _currentMenu?.DisableInput();
                    }
                    _currentMenu = this;
                    OnChangeCurrentMenu?.Invoke();
                }
                return true;
            }
            return false;
        }

        protected override void OnEnable() {
            base.OnEnable();

            // _firstFrame stays true until the end of this frame, so the press that opened this
            // menu cannot also fire AcceptDown here.
            _firstFrame = true;

            EnableInput();

            StartCoroutine(CoDisableFirstFrame());

            _xMoving = false;
            _yMoving = false;
        }

        protected override void OnDisable() {
            base.OnDisable();

            // The current menu is only handed back when the disabled menu was the current one.
            // With no menus left, the current menu is cleared and listeners are told.
            if (!IgnoreFocusHeirachy) {
                _activeMenus.Remove(this);
                if (_currentMenu == this) {
                    if (_activeMenus.Count > 0) {
                        // Re-enabling the most recent remaining menu makes it current again
                        // through EnableInput.
                        _activeMenus[^1].EnableInput();
                    }
                    else {
                        DisableInput();
                        _currentMenu = null;
                        OnChangeCurrentMenu?.Invoke();
                    }
                }
            }
        }

        private System.Collections.IEnumerator CoDisableFirstFrame() {
            yield return new WaitForEndOfFrame();
            _firstFrame = false;
        }

        #endregion

        #region Button Navigation

        protected Vector2Int _currentPosition;
        protected bool _canMove;

        private Vector2 _direction;

        private float _capacitor;

        private int _previousAdjacent;

        /// <summary>
        /// This number represents the amount of indices per given array for the horizontal (x) indices. Note that indices start at 0 (zero). Meaning, if this number is 4, the 4th index would be this number - 1, or 3. 
        /// </summary>
        protected int _xLength;
        /// <summary>
        /// This number represents the amount of indices per given array for the vertical (y) indices. Note that indices start at 0 (zero). Meaning, if this number is 4, the 4th index would be this number - 1, or 3. 
        /// </summary>
        protected int _yLength;

        /// <summary>
        /// Is the current configuration allowing x movement?
        /// </summary>
        protected bool _xMovement, _yMovement;
        protected bool _xMoving, _yMoving;

        protected bool _xWrap, _yWrap;

        protected bool _firstFrame;

        public GameObject baseObject;

        protected virtual void UpdatePosition(Vector2Int position) {
            _currentPosition = position;
        }

        /// <summary>
        /// Returns the current position of the highlighted button on the menu panel. Positions that are invalid have an x and y value of -1.
        /// </summary>
        /// <returns>The position of the button currently highlighted.</returns>
        public Vector2Int GetPosition() {
            return _currentPosition;
        }
        /// <summary>
        /// (-1, -1) is the default value of the position variable, and thus, is considered invalid.
        /// </summary>
        /// <returns></returns>
        public bool IsPositionValid() {
            return !(_currentPosition.x == -1 || _currentPosition.y == -1);
        }

        protected virtual void Update() {
            if (_inputEnabled) {
                // Rounding turns analog stick values into -1, 0 or 1 per axis, so a stick tilted
                // only slightly (below 0.5) counts as no input.
                Vector2 rounded = new Vector2(Mathf.Round(_movementDirection.x), Mathf.Round(_movementDirection.y));
                CheckMovement(rounded);
                if (_holdMoving) {
                    CheckToMoveAgain();
                }
            }
        }

        private void CheckToMoveAgain() {
            if (_canMove) {
                // Unscaled time keeps hold-repeat working while the game is paused with a
                // timeScale of 0.
                _capacitor += Time.unscaledDeltaTime;
                if (_capacitor > _critValue) {
                    // Acceleration only counts for lists longer than 3 on either axis.
                    if (_xLength > 3 || _yLength > 3) {
                        MoveCounter = Mathf.Min(2, MoveCounter + 1);
                    }
                    Move();
                    // The overshoot is subtracted rather than reset, so leftover time carries into
                    // the next interval. For example, 0.35 minus 0.334 leaves 0.016 toward the
                    // next 0.07.
                    _capacitor -= _critValue;
                    _critValue = _smallestCritValue;
                }
            }
        }
        protected virtual bool IsButtonActive(Vector2Int index) {
            return true;
        }

        private void Move() {
            // Handlers of OnMoveEarly can set _cancelMove to skip this one move. The flag is
            // cleared here so it only affects a single move.
            OnMoveEarly?.Invoke();
            if (_cancelMove) {
                _cancelMove = false;
                return;
            }
            if (_xMovement && _xMoving) {
                if (_direction.x < 0) {
                    int addTo = -1;
                    // Inactive buttons are skipped by stepping further. The walk stops at the edge
                    // or after 500 steps, so a row with no active buttons cannot loop forever.
                    while (!IsButtonActive(new Vector2Int(_currentPosition.x + addTo, _currentPosition.y))) {
                        addTo -= 1;
                        if (_currentPosition.x + addTo <= -1 || addTo < -500) {
                            break;
                        }
                    }
                    if (_currentPosition.x + addTo > -1) {
                        UpdatePosition(_currentPosition + new Vector2Int(addTo, 0));
                    }
                    else if (_currentPosition.x < 0) {
                        UpdatePosition(_currentPosition + new Vector2Int(1, 0));
                    }
                    else if (_xWrap) {
                        UpdatePosition(new Vector2Int(FindHighestActiveXIndex(), _currentPosition.y));
                    }
                }
                if (_direction.x > 0) {
                    int addTo = 1;
                    while (!IsButtonActive(new Vector2Int(_currentPosition.x + addTo, _currentPosition.y))) {
                        addTo += 1;
                        if (_currentPosition.x + addTo >= _xLength || addTo > 500) {
                            break;
                        }
                    }
                    if (_currentPosition.x + addTo < _xLength) {
                        UpdatePosition(_currentPosition + new Vector2Int(addTo, 0));
                    }
                    else if (_xWrap) {
                        UpdatePosition(new Vector2Int(FindLowestActiveXIndex(), _currentPosition.y));
                    }
                }
            }
            if (_yMovement && _yMoving) {
                // Positive y input means up, which here means moving toward a lower index.
                if (_direction.y > 0) {
                    int addTo = -1;
                    int offset = 0;
                    // When the button directly above is inactive, the neighbouring column is tried
                    // first. The side used last time is tried first, and the other side second.
                    if (!IsButtonActive(new Vector2Int(_currentPosition.x, _currentPosition.y + addTo))) {
                        offset = CheckAdjacent(addTo, _previousAdjacent == 1 ? 1 : -1);
                        if (offset == 0) {
                            offset = CheckAdjacent(addTo, _previousAdjacent == 1 ? -1 : 1);
                        }
                    }
                    // The side is stored negated, so the next blocked move prefers the column it
                    // came from.
                    _previousAdjacent = -offset;
                    if (offset == 0) {
                        while (!IsButtonActive(new Vector2Int(_currentPosition.x, _currentPosition.y + addTo))) {
                            addTo -= 1;
                            if (_currentPosition.y + addTo <= -1 || addTo < -500) {
                                break;
                            }
                        }
                    }
                    if (_currentPosition.y + addTo > -1) {
                        UpdatePosition(_currentPosition + new Vector2Int(offset, addTo));
                    }
                    else if (_currentPosition.y < 0) {
                        UpdatePosition(_currentPosition + new Vector2Int(offset, 1));
                    }
                    else if (_yWrap) {
                        UpdatePosition(new Vector2Int(_currentPosition.x, FindHighestActiveYIndex()));
                    }

                }
                if (_direction.y < 0) {
                    int addTo = 1;
                    int offset = 0;
                    if (!IsButtonActive(new Vector2Int(_currentPosition.x, _currentPosition.y + addTo))) {
                        offset = CheckAdjacent(addTo, _previousAdjacent == 1 ? 1 : -1);
                        if (offset == 0) {
                            offset = CheckAdjacent(addTo, _previousAdjacent == 1 ? -1 : 1);
                        }
                    }
                    _previousAdjacent = -offset;
                    if (offset == 0) {
                        while (!IsButtonActive(new Vector2Int(_currentPosition.x, _currentPosition.y + addTo))) {
                            addTo += 1;
                            if (_currentPosition.y + addTo >= _yLength || addTo > 500) {
                                break;
                            }
                        }
                    }
                    if (_currentPosition.y + addTo < _yLength) {
                        UpdatePosition(_currentPosition + new Vector2Int(offset, addTo));
                    }
                    else if (_yWrap) {
                        UpdatePosition(new Vector2Int(_currentPosition.x, FindLowestActiveYIndex()));
                    }
                }
            }
        }

        private int CheckAdjacent(int yStep, int adjacent) {
            return IsButtonActive(new Vector2Int(_currentPosition.x + adjacent, _currentPosition.y + yStep)) ? adjacent : 0;
        }

        /// <summary>
        /// If every button is inactive, this returns -1.
        /// </summary>
        private int FindHighestActiveYIndex() {
            int yIndex = _yLength - 1;
            for (yIndex = _yLength - 1; yIndex > -1; yIndex--) {
                if (IsButtonActive(new Vector2Int(_currentPosition.x, yIndex))) break;
            }
            return yIndex;
        }
        /// <summary>
        /// If no button is active, the loop stops at the last index and returns _yLength - 1, not
        /// -1.
        /// </summary>
        private int FindLowestActiveYIndex() {
            int yIndex = 0;
            for (yIndex = 0; yIndex < _yLength - 1; yIndex += 1) {
                if (IsButtonActive(new Vector2Int(_currentPosition.x, yIndex))) break;
            }
            return yIndex;
        }
        private int FindHighestActiveXIndex() {
            int xIndex = _xLength - 1;
            for (xIndex = _xLength - 1; xIndex > -1; xIndex--) {
                if (IsButtonActive(new Vector2Int(xIndex, _currentPosition.y))) break;
            }
            return xIndex;
        }
        private int FindLowestActiveXIndex() {
            int xIndex = 0;
            for (xIndex = 0; xIndex < _xLength - 1; xIndex += 1) {
                if (IsButtonActive(new Vector2Int(xIndex, _currentPosition.y))) break;
            }
            return xIndex;
        }

        private void CheckMovement(Vector2 movement) {
            Vector2 previousDirection = _direction;
            _direction = movement;
            // Only a fresh press on an axis (previously 0) picks which axis is moving, so a held
            // diagonal keeps moving along the first axis chosen.
            if (movement.x != 0 && previousDirection.x == 0) {
                if (_xMovement) {
                    _xMoving = true; _yMoving = false;
                }
            }
            if (movement.y != 0 && previousDirection.y == 0) {
                if (_yMovement) {
                    _xMoving = false; _yMoving = true;
                }
            }
            if (_direction.sqrMagnitude > 0) {
                if ((_xMovement && previousDirection.x != _direction.x) || (_yMovement && previousDirection.y != _direction.y)) {
                    MoveCounter = 0;
                    _critValue = _baseCritValue;
                }
                // Moves once right away on a new press; after that, CheckToMoveAgain handles the
                // repeats.
                if (!_canMove) Move();
                _canMove = true;
            }
            else {
                _capacitor = 0;
                _canMove = false;
                _critValue = _baseCritValue;
                _xMoving = false;
                // On release, _yMoving is set to true rather than false.
                _yMoving = true;
            }
        }

        #endregion

        #region Menu Management

        public bool IsTurningOnOrOff() {
            return _turningOffOrOn;
        }
        public virtual void TurnOn() {
            // Activating the object calls OnEnable, which enables input. So EnableInput is only
            // called directly when the object is already active.
            if (baseObject.activeSelf == false) {
                baseObject.SetActive(true);
            }
            else {
                EnableInput();
            }
        }
        public virtual void TurnOff() {
            DisableInput();
            baseObject.SetActive(false);
        }

        #endregion

        #region Item Retrieval

        public virtual bool GetCurrentButton(out BaseButton button) {
            button = null;
            return false;
        }

        #endregion

        #region Action Override

        protected override void AcceptUp() {
            // While the mouse drives the menus, accept actions are left to the buttons' own
            // pointer events.
            if (!InputService.Instance.IsMousingMenus) {
                if (_inputEnabled && GetCurrentButton(out BaseButton button)) {
                    button.OnButtonPressed();
                }
            }
        }

        protected override void AcceptDown() {
            if (!_firstFrame && !InputService.Instance.IsMousingMenus) {
                if (_inputEnabled && GetCurrentButton(out BaseButton button)) {
                    button.OnButtonDown();
                }
            }
        }

        #endregion

    }

}
