/*
 * Settings-menu button that rebinds one binding of an input action, found by its binding GUID
 * string, and shows the current binding text. While the pointer is over it, the button listens for
 * any button press and applies that control as a binding override. Mouse1Down while inside writes
 * a touchscreen path that the label shows as blank. Enabled instances share a static list, so one
 * global onActionChange handler refreshes every button whose action, map or asset changed. An
 * optional otherButton receives the same path on its own binding.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.Utilities;

public class RebindButton : SettingsMenuButton
{
    [Tooltip("Reference to action that is to be rebound from the UI.")] [SerializeField]
    private InputActionReference m_Action;

    [SerializeField] private string m_BindingId;

    [Tooltip("Event that is triggered when the way the binding is display should be updated. This allows displaying "+
        "bindings in custom ways, e.g. using images instead of text.")]
    [SerializeField]
    private UpdateBindingUIEvent m_UpdateBindingUIEvent;
    [Tooltip("Text label that will receive the current, formatted binding string.")]
    [SerializeField]
    private TMPro.TextMeshProUGUI m_BindingText;
    public GameObject tooltipObject;
    public RebindButton otherButton;
    /// <summary>
    /// Created by the first enabled instance and set back to null when the last one disables. The
    /// global onActionChange handler is subscribed only while the list exists.
    /// </summary>
    private static System.Collections.Generic.List<RebindButton> s_RebindActionUIs;
    private System.IDisposable m_EventListener;
    [System.Serializable]
    public class InteractiveRebindEvent : UnityEvent<RebindButton, InputActionRebindingExtensions.RebindingOperation>
    {}
    [System.Serializable]
    public class UpdateBindingUIEvent : UnityEvent<RebindButton, string, string, string>
    {}
    public InputActionReference actionReference
    {
        get => m_Action;
        set
        {
            m_Action = value;
            UpdateBindingDisplay();
        }
    }

    public string bindingId
    {
        get => m_BindingId;
        set
        {
            m_BindingId = value;
            UpdateBindingDisplay();
        }
    }

    private InputActionRebindingExtensions.RebindingOperation m_RebindOperation;

    public bool ResolveActionAndBinding(out InputAction action, out int bindingIndex)
    {
        // Any false return leaves bindingIndex at -1. The action may still be set when only the
        // binding lookup failed.
        bindingIndex = -1;
        action = m_Action?.action;

        if (action == null)
            return false;

        if (string.IsNullOrEmpty(m_BindingId))
            return false;

        // Resolve binding ID to binding index.
        var bindingId = new System.Guid(m_BindingId);
        bindingIndex = action.bindings.IndexOf(x => x.id == bindingId);
        if (bindingIndex == -1)
        {
            Debug.LogError($"Cannot find binding with ID '{bindingId}' on '{action}'", this);
            return false;
        }

        return true;
    }

    bool UsingExcludedBinding(string path)
    {
        // Escape and both mouse buttons are never applied as bindings, because RebindOperation
        // returns early for these exact paths.
        if (path == "/Keyboard/escape" || path == "/Mouse/leftButton" || path == "/Mouse/rightButton")
        {
            return true;
        }

        return false;
    }

    public void UpdateBindingDisplay()
    {
        var displayString = string.Empty;
        string deviceLayoutName = null;
        string controlPath = null;

        // Get display string from action.
        var action = actionReference?.action;
        if (action != null)
        {
            // Matches on the GUID's string form. When nothing matches, the display string stays
            // empty and the event still fires with null layout and path.
            var bindingIndex = action.bindings.IndexOf(x => x.id.ToString() == m_BindingId);
            if (bindingIndex != -1)
                displayString = action.GetBindingDisplayString(bindingIndex, out deviceLayoutName, out controlPath, InputBinding.DisplayStringOptions.DontIncludeInteractions);
        }

        // Set on label (if any).
        if (m_BindingText != null)
        {
            m_BindingText.text = displayString;
            // The placeholder path written by OverrideToEmpty is shown as an empty label.
            if (displayString == "/Touchscreen/touch9/tap" || displayString == "touch9/tap")
            {
                m_BindingText.text = "";
            }
        }

        // Give listeners a chance to configure UI in response.
        m_UpdateBindingUIEvent?.Invoke(this, displayString, deviceLayoutName, controlPath);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (s_RebindActionUIs == null)
        {
            s_RebindActionUIs = new System.Collections.Generic.List<RebindButton>();
        }

        s_RebindActionUIs.Add(this);

        // Only the instance that brings the list to one subscribes, so the static handler is
        // attached once however many buttons are enabled.
        if (s_RebindActionUIs.Count == 1)
        {
            InputSystem.onActionChange += OnActionChange;
        }

        IxviVex.InputSystem.InputService.OnBindingsChanged += UpdateBindingDisplay;
        UpdateBindingDisplay();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        m_RebindOperation?.Dispose();
        m_RebindOperation = null;

        s_RebindActionUIs.Remove(this);
        if (s_RebindActionUIs.Count == 0)
        {
            s_RebindActionUIs = null;
            InputSystem.onActionChange -= OnActionChange;
        }

        IxviVex.InputSystem.InputService.OnBindingsChanged -= UpdateBindingDisplay;

        ShowTooltip(false);
    }

    // When the action system re-resolves bindings, we want to update our UI in response. While this will
    // also trigger from changes we made ourselves, it ensures that we react to changes made elsewhere. If
    // the user changes keyboard layout, for example, we will get a BoundControlsChanged notification and
    // will update our UI to reflect the current keyboard layout.
    static void OnActionChange(object changed, InputActionChange change)
    {
        if (change != InputActionChange.BoundControlsChanged)
            return;

        var action = changed as InputAction;
        // The changed object may be an action, a map or an asset. Each level falls back to a cast,
        // so for a map change the action is null and actionMap is the map itself.
        var actionMap = action?.actionMap ?? changed as InputActionMap;
        var actionAsset = actionMap?.asset ?? changed as InputActionAsset;

        for (var i = 0; i < s_RebindActionUIs.Count; ++i)
        {
            var component = s_RebindActionUIs[i];
            var referencedAction = component.actionReference?.action;
            if (referencedAction == null)
                continue;

            // A button refreshes if it references the changed action, any action in the changed
            // map, or any action in the changed asset.
            if (referencedAction == action ||
                referencedAction.actionMap == actionMap ||
                referencedAction.actionMap?.asset == actionAsset)
                component.UpdateBindingDisplay();
        }
    }

    public override void OnPointerEntered()
    {
        base.OnPointerEntered();
        // Each pointer entry subscribes to the next button press from any device. The subscription
        // is disposed on exit, including the exit that RebindOperation calls itself, so one press
        // is captured per hover.
        m_EventListener = InputSystem.onAnyButtonPress.Call((ctrl) =>
        {
            RebindOperation(ctrl);
        });
        ShowTooltip(true);
        AudioService.Instance.PlaySound("audio_ui_general_navigate");
    }

    public override void OnPointerExited()
    {
        base.OnPointerExited();
        m_EventListener.Dispose();
        ShowTooltip(false);
    }

    void ShowTooltip(bool on)
    {
        if (tooltipObject != null)
        {
            tooltipObject.SetActive(on);
        }
    }

    protected override void Mouse1Down()
    {
        base.Mouse1Down();

        if (IsEntered)
        {
            OverrideToEmpty();
        }
    }

    void OverrideToEmpty()
    {
        if (!ResolveActionAndBinding(out var action, out int bindingIndex))
            return;

        // The map is disabled while its override changes. It is re-enabled after a delay of twice
        // the current frame time, for example about 33 ms at 60 fps.
        action.actionMap.Disable();
        action.ApplyBindingOverride(bindingIndex, "/Touchscreen/touch9/tap");
        AudioService.Instance.PlaySound("audio_ui_general_click");
        IxviVex.InputSystem.InputService.KeybindingsChanged();
        DOVirtual.DelayedCall(2 * Time.deltaTime, () => { action.actionMap.Enable(); });
    }

    void RebindOperation(InputControl ctrl)
    {
        if (!ResolveActionAndBinding(out var action, out int bindingIndex))
            return;

        if (UsingExcludedBinding(ctrl.path))
            return;

        if (!isActiveAndEnabled)
        {
            Debug.Log("Reached trying to rebind even though I am turned off");
            return;
        }
        action.actionMap.Disable();
        string path = ctrl.path;
        // Splits into at most three parts. For example, "/Keyboard/space" gives "", "Keyboard" and
        // "space", which is rebuilt as "<Keyboard>/space".
        string[] splitPath = path.Split(new[] { '/' }, 3);
        path = $"<{splitPath[1]}>/{splitPath[2]}";
        action.ApplyBindingOverride(bindingIndex, path);
        // The linked button gets the same layout path without the exclusion check or the map
        // disable.
        otherButton?.SecondaryRebindOperation(ctrl, path);
        IxviVex.InputSystem.InputService.KeybindingsChanged();
        AudioService.Instance.PlaySound("audio_ui_general_select");
        DOVirtual.DelayedCall(2 * Time.deltaTime, () => { action.actionMap.Enable(); });
        // Ends the listener and hides the tooltip, so a second press needs the pointer to
        // re-enter.
        OnPointerExited();
    }

    public void SecondaryRebindOperation(InputControl ctrl, string path)
    {
        if (!ResolveActionAndBinding(out var action, out int bindingIndex))
            return;
        action.ApplyBindingOverride(bindingIndex, path);
    }
}
