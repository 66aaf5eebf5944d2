/*
 * Runs the inspection panel. Setup instantiates an inspection prefab inside it, picks a three-clue
 * or four-clue layout, and slides the panel in while fading the inspection up. Clue boxes reset to
 * unknown on each enable, and CheckComplete reports when none remains unknown. Closing slides and
 * fades the panel out, destroys the spyglass object, exits the menu, and may then start a
 * follow-up conversation. A static list of completed inspection names, kept through Save and Load,
 * decides which prompt shows and whether the close counts as a first time.
 */
using System;
using IxviVex.InputSystem;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class InvestigateMenu : MonoBehaviour
{
    public GameObject baseObject;
    public RectTransform rectTransform;
    public TutorialMessageSO inspectTutorial;
    public TutorialMessageSO suspectTutorial;
    /// <summary>
    /// Raised only when a first-time inspection closes with a follow-up conversation.
    /// </summary>
    public static System.Action OnCompleteInspection;
    public static List<string> CompletedInspections = new List<string>();
    private Sequence _showSequence;
    private CanvasGroup canvasGroup;

    public List<InvestigateClueBox> clueBoxes = new List<InvestigateClueBox>();
    private bool _firstTime;
    public InvestigateClueBox fourthClueBox;
    public BaseButton closeButton;
    public GameObject prompt1;
    public GameObject prompt2;

    private void OnEnable()
    {
        // Parks the panel off-screen at x 2000, the same spot the close animation slides to, so
        // Setup can slide it in from there.
        rectTransform.anchoredPosition = new Vector2(2000, 0);
        foreach (InvestigateClueBox clueBox in clueBoxes)
        {
            clueBox.SetMystery();
        }

        closeButton.OnPressed += CloseMenu;
        AudioService.Instance.SetMusicType(AudioService.MusicType.GP_Thinky);
    }

    private void OnDisable()
    {
        _showSequence?.Kill();
        closeButton.OnPressed -= CloseMenu;
        // Switches back to the current instance's music, undoing the thinky music set on enable.
        AudioService.Instance.SetMusicType(InstanceService.CurrentInstance.musicType);
    }

    public static List<string> Save()
    {
        // Returns a copy, so later changes to the static list do not alter the returned data.
        return new List<string>(CompletedInspections);
    }

    public static void Load(List<string> data)
    {
        CompletedInspections = data;
        // A null load becomes an empty list, so later Contains calls still work.
        if(CompletedInspections == null)
        {
            CompletedInspections = new List<string>();
        }
    }

    /// <summary>
    /// A box still showing "???" counts as unfound. An empty box list counts as complete.
    /// </summary>
    public bool CheckComplete()
    {
        foreach (InvestigateClueBox clueBox in clueBoxes)
        {
            if (clueBox.textLabel.Key == "???")
            {
                return false;
            }
        }
        return true;
    }

    public void Setup(GameObject prefab)
    {
        // These four prefab names use the four-clue layout; every other prefab gets three clues.
        SetFourClue(prefab.name == "InspectionObject_Busmap" ||
                    prefab.name == "InspectionObject_SuggestionBox" ||
                    prefab.name == "InspectionObject_EmployeeMonth" ||
                    prefab.name == "InspectionObject_SafeOpen");
        
        GameObject inspection = Instantiate(prefab, transform);
        inspection.name = prefab.name;
        RectTransform inspectionRect = inspection.GetComponent<RectTransform>();
        // On screens narrower than about 1.64:1, an inspection anchored left of center is moved 90
        // units right. For example, 1280×800 gives 1.6 and is shifted, while 1920×1080 gives about
        // 1.78 and is not.
        if(inspectionRect.anchoredPosition.x < 0 && Screen.width / (float)Screen.height < 1.64f)
        {
            inspectionRect.anchoredPosition += new Vector2(90, 0);
        }
        
        // Hands this menu to the spyglass inside the new inspection. CloseMenu later destroys that
        // spyglass's base object.
        inspection.GetComponentInChildren<SpyglassPosition>().Setup(this);

        canvasGroup = inspection.GetComponent<CanvasGroup>();
        // Starting fully transparent lets the show sequence fade the inspection in.
        canvasGroup.alpha = 0;

        _showSequence?.Kill();
        
        _showSequence = DOTween.Sequence();
        _showSequence.SetUpdate(true);
        // The 0.3 s slide to x 920 runs alongside the 1 s fade, so the whole sequence lasts 1 s.
        _showSequence.Append(rectTransform.DOAnchorPosX(920, 0.3f));
        _showSequence
            .Join(canvasGroup.DOFade(1, 1f))
            .SetEase(Ease.Linear);

        // An inspection completed before shows the second prompt, and _firstTime stays false, so
        // its follow-up conversation will not play again on close.
        bool completedBefore = CompletedInspections.Contains(prefab.name);
        prompt1.SetActive(!completedBefore);
        prompt2.SetActive(completedBefore);

        _firstTime = !completedBefore;
    }

    public void SetComplete()
    {
        prompt1.SetActive(false);
        prompt2.SetActive(true);
    }

    /// <summary>
    /// afterConvo names a conversation to play on first completion. When interval is true, a 0.6 s
    /// wait comes before sliding out. With the wait, the timeline is 0.6 s of waiting, a 0.3 s
    /// slide joined with a 0.25 s fade, and a 0.4 s pause, so cleanup runs after about 1.3 s.
    /// </summary>
    public void CloseMenu(string afterConvo = "", bool interval = true)
    {
        _showSequence?.Kill();

        _showSequence = DOTween.Sequence();
        _showSequence.SetUpdate(true);
        if(interval) _showSequence.AppendInterval(0.6f);
        _showSequence.Append(rectTransform.DOAnchorPosX(2000, 0.3f));
        _showSequence
            .Join(canvasGroup.DOFade(0, 0.25f))
            .SetEase(Ease.Linear);
        _showSequence.AppendInterval(0.4f);
        // Cleanup waits for the whole sequence, so the panel is off-screen before the spyglass and
        // base object go away.
        _showSequence.OnComplete(() =>
        {
            Destroy(SpyglassPosition.Instance.baseObject);
            baseObject.SetActive(false);
            MenuService.Instance.ExitMenu(false);

            // When there is no first-time follow-up, the suspect monologue plays once, but only if
            // the office card condition is unset, the player holds the first three listed word
            // items, and the player lacks the fourth.
            if (_firstTime && afterConvo != "")
            {
                OnCompleteInspection?.Invoke();
                DialogueService.Instance.PlayConversation(afterConvo);
            }
            else if (!BoolService.CheckCondition("c_has_office_card") &&
                     PlayerInventory.HasItem(
                         PlayerInventory.GetItem<InventoryItem>("item_word_lastName_giraffe")) &&
                     PlayerInventory.HasItem(
                         PlayerInventory.GetItem<InventoryItem>("item_word_firstName_giraffe")) &&
                     PlayerInventory.HasItem(PlayerInventory.GetItem<InventoryItem>("item_word_laura")) &&
                     !PlayerInventory.HasItem(
                         PlayerInventory.GetItem<InventoryItem>("item_word_name_giraffe")) &&
                     DialogueService.Instance.GetConversationPlays(
                         "ACT1_reception_tutorial_suspect_monologue") < 1)
            {
                DialogueService.Instance.PlayConversation("ACT1_reception_tutorial_suspect_monologue");
            }
        });
    }

    private void CloseMenu(BaseButton button)
    {
        // Unsubscribing first stops further presses from restarting the close sequence. The call
        // passes the spyglass's follow-up conversation name, or an empty string, and skips the
        // pre-close wait.
        closeButton.OnPressed -= CloseMenu;
        CloseMenu(SpyglassPosition.Instance.afterConversation != null ? SpyglassPosition.Instance.afterConversation.name : "", false);
    }

    /// <summary>
    /// Adds or removes the fourth box in clueBoxes, so CheckComplete counts it only when it is
    /// shown, then moves every listed box to its three-clue or four-clue position. The Contains
    /// guards prevent duplicate entries across repeated Setup calls.
    /// </summary>
    public void SetFourClue(bool on)
    {
        fourthClueBox.gameObject.SetActive(on);
        
        if (on)
        {
            if (!clueBoxes.Contains(fourthClueBox))
            {
                clueBoxes.Add(fourthClueBox);
            }

            foreach (InvestigateClueBox clueBox in clueBoxes)
            {
                clueBox.rectTransform.anchoredPosition = clueBox.fourPosition;
            }
        }
        else
        {
            if (clueBoxes.Contains(fourthClueBox))
            {
                clueBoxes.Remove(fourthClueBox);
            }

            foreach (InvestigateClueBox clueBox in clueBoxes)
            {
                clueBox.rectTransform.anchoredPosition = clueBox.threePosition;
            }
        }
    }
}
