/*
 * Runs the interrogation menu. It is a grid of question buttons filled from a question asset, with
 * a static record per asset of which questions were asked. Opening scales the panel in
 * horizontally before base enabling runs. Closing scales it out, then deactivates it and tells the
 * menu service. Choosing an available question marks it asked, hides the menu, and plays its
 * conversation once the hide animation ends. Save and Load expose the asked-question record, keyed
 * by asset name with one flag per button index.
 */
using IxviVex.InputSystem;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InterrogateMenu : GridListMenu
{
    /// <summary>
    /// Keyed by the asset's name. Each list holds one asked flag per button index and is shared by
    /// every menu instance, since the field is static.
    /// </summary>
    private static Dictionary<string, List<bool>> _interrogationSaves = new Dictionary<string, List<bool>>();
    public List<InterrogateButton> buttons;
    private InterrogateSO _currentSO;
    public BaseButton closePromptButton;
    private Sequence _animateSequence;
    
    /// <summary>
    /// Returning early on an unchanged position keeps the navigate sound from playing when the same
    /// cell is chosen again. The sound also stays silent on the first frame.
    /// </summary>
    protected override void UpdatePosition(Vector2Int position)
    {
        if (position == _currentPosition)
        {
            return;
        }
        
        base.UpdatePosition(position);
        
        if (!_firstFrame)
        {
            AudioService.Instance.PlaySound("audio_ui_general_navigate", Vector3.zero);
        }
    }

    protected override void EnteredButtonFromMouse()
    {
        base.EnteredButtonFromMouse();
        AudioService.Instance.PlaySound("audio_ui_general_navigate", Vector3.zero);
    }

    protected override void OnEnable()
    {
        AudioService.Instance.PlaySound("audio_ui_general_pause", Vector3.zero);
        // Killing any running close animation first stops it from finishing and deactivating the
        // panel while it reopens.
        _animateSequence?.Kill();
        transform.localScale = new Vector3(0, 1, 1);
        
        _animateSequence = DOTween.Sequence();
        // SetUpdate(true) makes the tween ignore Time.timeScale, so it plays even while the game
        // is paused.
        _animateSequence.SetUpdate(true);
        _animateSequence.Append(transform.DOScaleX(1, 0.15f).SetEase(Ease.Linear));
        
        // Base enabling is deferred until the panel has reached full width, 0.15 s after opening.
        _animateSequence.OnComplete(() =>
        {
            base.OnEnable();
        });
        closePromptButton.OnPressed += CloseMenuButton;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        closePromptButton.OnPressed -= CloseMenuButton;
    }

    protected override void DeclineDown()
    {
        CloseMenu();
    }
    protected override void StartDown()
    {
        CloseMenu();
    }
    
    /// <summary>
    /// Scales the panel to zero width over 0.15 s. After a further 0.01 s it deactivates the base
    /// object and reports the close to the menu service, passing the hiding flag on. The sequence
    /// is returned so callers can chain work after it.
    /// </summary>
    private Sequence CloseMenu(bool hiding = false)
    {
        _animateSequence?.Kill();

        _animateSequence = DOTween.Sequence();
        _animateSequence.SetUpdate(true);
        _animateSequence.Append(transform.DOScaleX(0, 0.15f).SetEase(Ease.Linear));
        _animateSequence.Append(DOVirtual.DelayedCall(0.01f, () =>
        {
            baseObject.SetActive(false); 
            MenuService.Instance.CloseInterrogateMenu(hiding);
        }, true));

        return _animateSequence;
    }

    private void CloseMenuButton(BaseButton button)
    {
        CloseMenu();
    }

    /// <summary>
    /// Notifies the menu service of the hide before the close animation starts, and returns that
    /// animation so the caller can act when it ends.
    /// </summary>
    private Sequence HideMenu()
    {
        MenuService.Instance.HideInterrogateMenu();
        return CloseMenu(true);
    }

    public void Setup (InterrogateSO interrogateSO)
    {
        _currentSO = interrogateSO;
        // The first time an asset is seen, it is seeded with six false flags, one per question
        // slot.
        if (!_interrogationSaves.ContainsKey(_currentSO.name))
        {
            _interrogationSaves.Add(_currentSO.name, new List<bool>(){false, false, false, false, false, false});
        }

        // Button i takes the sprite, conversation, check and asked flag at index i of the parallel
        // lists.
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].Setup(interrogateSO.sprites[i], interrogateSO.conversations[i], interrogateSO.canAskChecks[i], _interrogationSaves[_currentSO.name][i]);
        }
    }

    protected override void ButtonPressed(BaseButton button)
    {
        base.ButtonPressed(button);
        InterrogateButton interrogateButton = (InterrogateButton)button;

        // A button whose asset image is disabled is rejected with the error sound, and nothing is
        // recorded.
        if (!interrogateButton.assetImage.enabled)
        {
            AudioService.Instance.PlaySound("audio_ui_general_error", Vector3.zero);
            return;
        }
        
        AudioService.Instance.PlaySound("audio_ui_general_select", Vector3.zero);
        
        UpdateSave(buttons.FindIndex(x => x == interrogateButton));
        
        // The NPC turn and the conversation wait for the close animation's completion callback, so
        // dialogue starts only after the menu has scaled away.
        HideMenu().OnComplete(() =>
        {
            PlayerUnit.Instance.TryTurningNpcToTalk();
            DialogueService.Instance.PlayConversation(interrogateButton.conversation.name);
        });
    }

    /// <summary>
    /// Rebuilds the buttons from the last asset so that flags set since opening are shown, then
    /// makes the panel visible.
    /// </summary>
    public void ReOpenMenu()
    {
        Setup(_currentSO);
        baseObject.SetActive(true);
    }

    /// <summary>
    /// The index is the pressed button's position in buttons, so it must line up with the flag
    /// list. For example, pressing the third button sets flag 2.
    /// </summary>
    private void UpdateSave(int index)
    {
        if (!_interrogationSaves.ContainsKey(_currentSO.name))
        {
            _interrogationSaves.Add(_currentSO.name, new List<bool>(){false, false, false, false, false, false});
        }

        _interrogationSaves[_currentSO.name][index] = true;
    }

    /// <summary>
    /// Replaces the whole record with the loaded dictionary.
    /// </summary>
    public static void Load(Dictionary<string, List<bool>> data)
    {
        _interrogationSaves = data;
    }

    /// <summary>
    /// Builds a new dictionary holding the same keys and the same list objects.
    /// </summary>
    public static Dictionary<string, List<bool>> Save()
    {
        Dictionary<string, List<bool>> data = new Dictionary<string, List<bool>>();

        foreach (KeyValuePair<string,List<bool>> save in _interrogationSaves)
        {
            data.Add(save.Key, save.Value);
        }

        return data;
    }
}
