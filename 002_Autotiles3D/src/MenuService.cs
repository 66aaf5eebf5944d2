using System;
using Febucci.UI;
using IxviVex.InputSystem;
using UnityEngine;

/// <summary>
/// Opens and closes the game's menus and keeps the state they share: while a menu is open game
/// time stops, the background fade is on and the "UI" action map is active; leaving the menu gives
/// back game time and the "Gameplay" map. It also takes the Start and PlayerMenu keys of both maps,
/// which toggle the pause menu and the journal.
/// </summary>
public class MenuService : HybridInput
{
    public static MenuService Instance;

    /// <summary>
    /// Turned off while the credits or the end stats show, so neither key opens its menu there.
    /// </summary>
    public static bool PauseMenuUsable = true;
    public static bool PlayerMenuUsable = true;

    public ConfirmMenu confirmMenu;
    public SettingsMenuTopBar settingsMenu;
    public AchievementMenu achievementMenu;
    public GetItemMenu getItemMenu;
    public JournalMenu playerMenu;
    public TruePauseMenu pauseMenu;
    public InvestigateMenu investigateMenu;
    public InterrogateMenu interrogateMenu;
    public OverlayTutorialBox tutorialOverlayMenu;
    public PauseBGFade bgFade;

    public TextAnimatorPlayer videoSubtitles;
    public TextAnimatorPlayer videoSubtitlesOutline;

    /// <summary>
    /// Raised with true when the HUD hides and with false when it comes back.
    /// </summary>
    public Action<bool> OnHideHUD;

    /// <summary>
    /// Raised when an interrogation closes for good, not when it only hides for a topic.
    /// </summary>
    public Action OnCloseInterrogateMenu;

    /// <summary>
    /// Set by cutscenes and the splash; while set, the pause menu and the journal do not open, the
    /// HUD stays hidden and waiting items wait on.
    /// </summary>
    public bool CutsceneForceNoMenu { get; set; }

    private bool _inMenu;

    /// <summary>
    /// The prefab of the inspection being opened, kept while its tutorial shows first.
    /// </summary>
    private GameObject _inspectPrefab;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Input is attached in Start, once every service of the scene (the input service too) is
    /// awake. The journal's own close keys come here too; a second close request in the same
    /// press finds the journal already sliding out and is ignored.
    /// </summary>
    private void Start()
    {
        EnableInput();
        playerMenu.OnClose += CheckToPlayerMenu;
    }

    protected override void StartDown()
    {
        base.StartDown();
        CheckToPause();
    }

    protected override void PlayerMenuDown()
    {
        base.PlayerMenuDown();
        CheckToPlayerMenu();
    }

    public bool IsInMenu()
    {
        return _inMenu;
    }

    /// <summary>
    /// A menu opened from inside another (a tutorial over an inspection) keeps the state of the
    /// first. The pause and the inspection leave the HUD where it is.
    /// </summary>
    public void EnterMenu(bool hideHud = true)
    {
        if (_inMenu)
        {
            return;
        }

        _inMenu = true;
        Time.timeScale = 0f;
        bgFade.On();
        InputService.SetActionMap("UI");
        if (hideHud)
        {
            HideHud(true);
        }
    }

    /// <summary>
    /// showHud is false where the HUD was never hidden (pause, inspection) or where a conversation
    /// follows at once (a hidden interrogation). A menu opened over a conversation (an item popup
    /// from a line command) gives the conversation back its keys; the HUD waits for its end.
    /// </summary>
    public void ExitMenu(bool showHud = true)
    {
        _inMenu = false;
        Time.timeScale = 1f;
        bgFade.Off();
        if (DialogueService.InDialogue)
        {
            InputService.SetActionMap("UI");
            return;
        }
        InputService.SetActionMap("Gameplay");
        if (showHud)
        {
            HideHud(false);
        }
    }

    /// <summary>
    /// Items that waited for the end of a cutscene or a menu show once the HUD comes back.
    /// </summary>
    public void HideHud(bool hide)
    {
        OnHideHUD?.Invoke(hide);
        if (!hide && !CutsceneForceNoMenu)
        {
            getItemMenu.TryShowPendingNotifications();
        }
    }

    /// <summary>
    /// The darkness of the background behind a menu; the item popup darkens it while it shows.
    /// </summary>
    public void SetBGFade(float alpha)
    {
        Color color = bgFade.bgImage.color;
        color.a = alpha;
        bgFade.bgImage.color = color;
    }

    /// <summary>
    /// Opens the pause menu from play and closes it again. Nothing happens while it slides, or
    /// while the settings opened from it are showing (then the pause menu itself is off).
    /// </summary>
    public void CheckToPause()
    {
        if (pauseMenu.IsTurningOnOrOff())
        {
            return;
        }

        if (pauseMenu.baseObject.activeSelf)
        {
            pauseMenu.TurnOff();
            ExitMenu(false);
        }
        else if (PauseMenuUsable && CanOpenMenu())
        {
            EnterMenu(false);
            pauseMenu.TurnOn();
            AudioService.Instance.PlaySound("audio_ui_general_pause");
        }
    }

    /// <summary>
    /// Opens the journal from play and closes it from inside.
    /// </summary>
    public void CheckToPlayerMenu()
    {
        if (playerMenu.IsTurningOnOrOff())
        {
            return;
        }

        if (playerMenu.baseObject.activeSelf)
        {
            playerMenu.TurnOff();
            AudioService.Instance.PlaySound("audio_ui_book_close");
            ExitMenu();
        }
        else if (PlayerMenuUsable && CanOpenMenu())
        {
            EnterMenu();
            playerMenu.TurnOn();
        }
    }

    /// <summary>
    /// Page 0 is deductions, 1 suspects, 2 evidence, 3 the map. False when the journal cannot open
    /// now, so the caller can ask again later.
    /// </summary>
    public bool OpenPlayerMenuOnSpecificPage(int page)
    {
        if (!playerMenu.baseObject.activeSelf)
        {
            if (!PlayerMenuUsable || !CanOpenMenu())
            {
                return false;
            }

            EnterMenu();
            playerMenu.TurnOn();
        }

        if (playerMenu.GetCurrentPage() != page)
        {
            playerMenu.SwitchMenu(page, false);
        }

        return true;
    }

    private bool CanOpenMenu()
    {
        return !_inMenu && !CutsceneForceNoMenu && !DialogueService.InDialogue && !InstanceService.IsMainMenu();
    }

    /// <summary>
    /// The first inspection shows the inspect tutorial first; closing it opens the inspection
    /// through OpenInvestigateMenu().
    /// </summary>
    public void OpenInvestigateMenu(GameObject inspectPrefab)
    {
        _inspectPrefab = inspectPrefab;
        EnterMenu(false);

        TutorialMessageSO tutorial = investigateMenu.inspectTutorial;
        if (!BoolService.CheckBool(tutorial.boolToSet.name))
        {
            OpenTutorialOverlayMenu(tutorial);
        }
        else
        {
            OpenInvestigateMenu();
        }
    }

    /// <summary>
    /// Opens the inspection set by the last OpenInvestigateMenu(GameObject).
    /// </summary>
    public void OpenInvestigateMenu()
    {
        EnterMenu(false);
        investigateMenu.baseObject.SetActive(true);
        investigateMenu.Setup(_inspectPrefab);
    }

    public void OpenInterrogateMenu(InteractObject npc, InterrogateSO interrogationSO)
    {
        EnterMenu();
        interrogateMenu.Setup(interrogationSO);
        interrogateMenu.baseObject.SetActive(true);
    }

    /// <summary>
    /// A topic was picked: the menu opens again, with that topic ticked, when its conversation
    /// ends.
    /// </summary>
    public void HideInterrogateMenu()
    {
        DialogueService.OnEndedConversation += ReOpenInterrogateMenu;
    }

    /// <summary>
    /// Runs once the menu has closed. A hidden menu leaves the HUD to the conversation that
    /// follows.
    /// </summary>
    public void CloseInterrogateMenu(bool hiding)
    {
        ExitMenu(!hiding);
        if (!hiding)
        {
            OnCloseInterrogateMenu?.Invoke();
        }
    }

    private void ReOpenInterrogateMenu()
    {
        DialogueService.OnEndedConversation -= ReOpenInterrogateMenu;
        EnterMenu();
        interrogateMenu.ReOpenMenu();
    }

    /// <summary>
    /// The item is queued and shows at once when no menu is open; otherwise after the open one
    /// (or the popup already showing) closes.
    /// </summary>
    public void OpenGetItemMenu(InventoryItem item)
    {
        getItemMenu.AddPendingNotification(item);
        getItemMenu.TryShowPendingNotifications();
    }

    /// <summary>
    /// The tutorial is set up before it turns on, so its arrows and close prompt follow its own
    /// page count.
    /// </summary>
    public void OpenTutorialOverlayMenu(TutorialMessageSO tutorial)
    {
        EnterMenu();
        tutorialOverlayMenu.SetupTutorial(tutorial);
        tutorialOverlayMenu.TurnOn();
    }

    public void CloseSettings()
    {
        settingsMenu.TurnOff();
        TurnOnPreviousMenu();
    }

    public void CloseAchievements()
    {
        achievementMenu.TurnOff();
        TurnOnPreviousMenu();
    }

    /// <summary>
    /// Settings and achievements open from the main menu or from the pause menu, which turned
    /// itself off; the main menu is the one its area shows on start.
    /// </summary>
    private void TurnOnPreviousMenu()
    {
        if (InstanceService.IsMainMenu())
        {
            FindAnyObjectByType<ShowMenuOnStart>().menu.TurnOn();
        }
        else
        {
            pauseMenu.TurnOn();
        }
    }
}
