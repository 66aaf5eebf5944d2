/*
 * Marks a scene object with a collider that the player can talk to, inspect or interrogate, or
 * that fires a named trigger. The player's InteractionChecker queues it from OnTriggerEnter and
 * OnTriggerExit. The checker calls AllowInteraction or CloseInteraction as the object becomes or
 * stops being current, which shows or hides its InteractDot. The dot's options come from the
 * conversation, the inspect prefab and the interrogation asset. A static registry of enabled
 * instances lets a played conversation make every object re-check itself and deactivate if nothing
 * showable remains. DoAction routes the chosen option to the trigger, dialogue or menu services.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Collider))]
public class InteractObject : MonoBehaviour
{
    /// <summary>
    /// InteractionChecker's nearest-object scan skips objects with this set; such an object can
    /// still stay current if it is first in the queue and no other object qualifies.
    /// </summary>
    public bool LowPriority = false;
    public InteractDot interactDot;
    public InteractDotButton smallDotButton;
    public Image smallDotImage;
    
    /// <summary>
    /// The grey variants are shown once HasDoneInteractions reports that nothing is left to do.
    /// </summary>
    public Sprite smallDot, smallDotGrey;
    public Image bigDotInspect, bigDotTalk, bigDotInterrogate;
    public Sprite bigDot, bigDotGrey;
    
    public string customInteractMessage;
    /// <summary>
    /// _isEnteredByPlayer is true while InteractionChecker holds this as the current object;
    /// _hidden is true while interactions are globally disabled and stops AllowInteraction and
    /// CloseInteraction from touching the dot.
    /// </summary>
    private bool _isEnteredByPlayer, _hidden;

    /// <summary>
    /// Filled by OnEnable and emptied by OnDisable, so an object deactivated by
    /// CheckIfConversationPlayable drops out and is not re-checked through this list.
    /// </summary>
    private static List<InteractObject> _interactObjects = new List<InteractObject>();

    public static bool DisabledInteraction { get; private set; }

    /// <summary>
    /// Every enabled instance subscribes TryHideMessage and TryShowMessage; DisableInteractions
    /// raises them.
    /// </summary>
    public static Action OnDisableInteraction;
    public static Action OnEnableInteraction;
    
    private void Start()
    {
        // Doors and trigger objects skip conversation setup.
        if (!_isDoor && !UseTrigger)
        {
            SetConversation(conversationAsset);
        }
        
        if (smallDotImage != null)
        {
            smallDotImage.sprite = HasDoneInteractions() ? smallDotGrey : smallDot;
        }
    }
    
    private void CheckAllObjectsForConversation()
    {
        // Iterates over a copy because a re-check can deactivate an object, and its OnDisable then
        // removes it from _interactObjects mid-loop.
        foreach (var interactObject in new List<InteractObject>(_interactObjects))
        {
            interactObject.CheckIfConversationPlayable();
        }
    }

    private void CheckIfConversationPlayable()
    {
        // An object with only an unshowable conversation hides itself; an inspect prefab, an
        // interrogation, a trigger or being a door keeps it visible.
        if (!_isDoor && !UseTrigger && (_conversationName != null && _conversationName != "") && !DialogueService.Instance.IsConversationShowable(_conversationName)
        && inspectPrefab == null && interrogationSO == null)
        {
            // Deactivation runs OnDisable, which removes this object from the registry and from
            // the player's queue.
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }
    }
    
    public bool UseTrigger;
    public TextAsset conversationAsset;
    public string triggerName;
    protected string _conversationName;

    public void SetConversation(TextAsset text)
    {
        // Cleared first, so a null asset leaves no conversation and a Talk action then returns
        // false.
        _conversationName = "";
        conversationAsset = text;
        if (conversationAsset != null)
        {
            _conversationName = text.name;
            CheckIfConversationPlayable();
        }
    }

    public void SetConversation(string conversationName)
    {
        // Activated first so a previously hidden object can come back; the check that follows may
        // deactivate it again.
        gameObject.SetActive(true);
        _conversationName = conversationName;
        CheckIfConversationPlayable();
    }
    
    public GameObject inspectPrefab;
    public StateCheck inspectStateCheck;
    public InterrogateSO interrogationSO;
    protected bool _isDoor = false;
    /// <summary>
    /// When set, DoAction returns false at once for every option.
    /// </summary>
    public bool dontInterat;

    /// <summary>
    /// Per-instance callback, invoked only when DoAction succeeds.
    /// </summary>
    public Action OnDoAction;
    
    public DialogueCharacter dialogueCharacter;
    
    public PasswordMenu specialPasswordMenu;

    /// <summary>
    /// Each subscription here is paired with a removal in OnDisable; MenuService.Instance must
    /// exist by the time this runs.
    /// </summary>
    protected virtual void OnEnable()
    {
        OnDisableInteraction += TryHideMessage;
        OnEnableInteraction += TryShowMessage;
        MenuService.Instance.OnHideHUD += HideInteractDot;

        _interactObjects.Add(this);

        
        if (conversationAsset != null)
        {
            // On the first enable _conversationName is still null, so the asset name is used;
            // after that, a name set through SetConversation(string) is kept.
            SetConversation(_conversationName ?? conversationAsset.name);
        }
    }

    protected virtual void OnDisable()
    {
        OnDisableInteraction -= TryHideMessage;
        OnEnableInteraction -= TryShowMessage;
        MenuService.Instance.OnHideHUD -= HideInteractDot;

        _interactObjects.Remove(this);

        // Leaving the queue stops a deactivated object from remaining the player's current target.
        if (PlayerUnit.Instance != null)
        {
            PlayerUnit.Instance.interactionChecker.RemoveFromQueue(this);
        }
    }

    /// <summary>
    /// The flag is set before raising an event, so the handlers, such as TryShowMessage, already
    /// see the new value.
    /// </summary>
    public static void DisableInteractions(bool disable)
    {
        DisabledInteraction = disable;
        
        if (DisabledInteraction)
        {
            OnDisableInteraction?.Invoke();
        }
        else
        {
            OnEnableInteraction?.Invoke();
        }
    }
    
    /// <summary>
    /// Subscribed to the HUD hide event; it toggles the first child and refreshes the small dot's
    /// sprite.
    /// </summary>
    protected void HideInteractDot(bool hide)
    {
        if (transform.childCount > 0)
            transform.GetChild(0).gameObject.SetActive(!hide);

        if (smallDotImage != null)
        {
            smallDotImage.sprite = HasDoneInteractions() ? smallDotGrey : smallDot;
        }
    }

    public enum InteractType
    {
        Talk,
        Inspect,
        Evidence,
    }

    /// <summary>
    /// Returns whether an action started. A trigger object fires its trigger for any option. An
    /// Inspect with a specialPasswordMenu opens that menu without checking inspectPrefab. The Talk,
    /// Inspect and Evidence options fail on the same conditions that ShowMessage uses to leave
    /// their dots off.
    /// </summary>
    public virtual bool DoAction(InteractType interactType = InteractType.Talk)
    {
        if (dontInterat)
        {
            return false;
        }
        
        if (UseTrigger)
        {
            TriggerService.PlayTrigger(triggerName);
        }
        else if (interactType == InteractType.Talk)
        {
            if (_conversationName != null && _conversationName != "")
            {
                DialogueService.Instance.PlayConversation(_conversationName);
                // A played conversation can change which conversations are showable, so every
                // registered object re-checks whether to stay active.
                CheckAllObjectsForConversation();
            }
            else
            {
                return false;
            }
        }
        else if (interactType == InteractType.Inspect)
        {
            if (specialPasswordMenu != null)
            {
                specialPasswordMenu.baseObject.SetActive(true);
                OnDoAction?.Invoke();
                return true;
            }

            if (inspectPrefab == null || inspectStateCheck == null || !inspectStateCheck.Output())
            {
                return false;
            }

            MenuService.Instance.OpenInvestigateMenu(inspectPrefab);
        }
        else if (interactType == InteractType.Evidence)
        {
            // The met requirement applies only when dialogueCharacter is set; the flag
            // "b_can_interrogate" must also be true.
            if (!BoolService.CheckBool("b_can_interrogate") || interrogationSO == null ||
                (dialogueCharacter != null && !SuspectService.GetSuspect(dialogueCharacter).isMet))
            {
                return false;
            }

            MenuService.Instance.OpenInterrogateMenu(this, interrogationSO);
        }

        OnDoAction?.Invoke();
        return true;
    }

    /// <summary>
    /// True only while this is the player's current object and interactions are not globally
    /// disabled.
    /// </summary>
    public bool CanInteract()
    {
        if (_isEnteredByPlayer && !DisabledInteraction)
        {
            return true;
        }

        return false;
    }
    
    protected virtual void HideMessage() { if (interactDot != null) interactDot.Hide(); }

    protected virtual void ShowMessage()
    {
        if (interactDot != null && !DisabledInteraction)
        {
            // Called for its sprite updates on the big dots; the returned value is not used here.
            HasDoneInteractions();
            
            // The flags are set before Show so it animates only the enabled dots, moving them to
            // freshly computed positions; doors get the talk option even without a conversation.
            interactDot.AllowInspection(inspectPrefab != null && inspectStateCheck != null && inspectStateCheck.Output());
            interactDot.AllowInterrogation(BoolService.CheckBool("b_can_interrogate") && interrogationSO != null && (dialogueCharacter == null || SuspectService.GetSuspect(dialogueCharacter).isMet));
            interactDot.AllowTalk(_isDoor || (_conversationName != null && _conversationName != ""));
            
            interactDot.Show();
        }
    }

    private void TryHideMessage()
    {
        // Set even when this object is not current, so a later AllowInteraction does not show the
        // dot while interactions are disabled.
        _hidden = true;
        if (_isEnteredByPlayer) HideMessage();
    }

    private void TryShowMessage()
    {
        // Returns early while interactions are disabled, which keeps _hidden set.
        if (DisabledInteraction) return;
        
        _hidden = false;
        if (_isEnteredByPlayer) ShowMessage();
    }

    protected virtual void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            // The Player-tagged collider is expected to carry an InteractionChecker, which decides
            // whether this object becomes current.
            other.GetComponent<InteractionChecker>().AddToQueue(this);
        }
    }

    public void AllowInteraction()
    {
        _isEnteredByPlayer = true;

        if (gameObject == null)
        {
            Debug.Log(gameObject.name + " : " + interactDot);
        }
        
        // While _hidden is set, only the flag is recorded; TryShowMessage shows the dot later if
        // this object is still current.
        if (!_hidden) ShowMessage();
    }
    public void CloseInteraction()
    {
        _isEnteredByPlayer = false;

        if (!_hidden) HideMessage();
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            other.GetComponent<InteractionChecker>().RemoveFromQueue(this);
        }
    }

    /// <summary>
    /// Returns true when every configured option is used up. That means the conversation is
    /// exhausted, the inspect prefab's name is in CompletedInspections, and the interrogation asset
    /// has no conversation available. Each configured option's big dot is recoloured along the way.
    /// An object with no options returns true, and a door always returns false.
    /// </summary>
    protected virtual bool HasDoneInteractions() 
    {
        if (_isDoor) return false;
        bool allDone = true;
        
        if (conversationAsset != null)
        {
            bool canPerformConvo = !DialogueService.Instance.IsConversationExhausted(conversationAsset.name);
            bigDotTalk.sprite = canPerformConvo ? bigDot : bigDotGrey;
            if (canPerformConvo) allDone = false;
        }

        if (inspectPrefab != null)
        {
            bool canPerformInspect = !InvestigateMenu.CompletedInspections.Contains(inspectPrefab.name);
            bigDotInspect.sprite = canPerformInspect ? bigDot : bigDotGrey;
            if (canPerformInspect) allDone = false;
        }

        if (interrogationSO != null)
        {
            bool canPerformInterrogation = interrogationSO.IsThereAvailableConversation();
            bigDotInterrogate.sprite = canPerformInterrogation ? bigDot : bigDotGrey;
            if (canPerformInterrogation) allDone = false;
        }

        return allDone;
    }
}
