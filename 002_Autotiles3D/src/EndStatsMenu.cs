/*
 * Ending screen that fades three canvas groups to zero in turn while sliding each profile rect to
 * y 170, then fades in a continue prompt. On enable it records this player's pick into Steam user
 * stats, guarded by stat_pickT so the pick is written once per account. When global stats are
 * available, it shows each pick's share with this player counted in. Closing saves settings with
 * the finished flag. The save callback then fades the groups back, re-enables the blocked menus
 * and changes to the credits area.
 */
using Steamworks;
using TMPro;
using UnityEngine;
using IxviVex.InputSystem;
using DG.Tweening;

public class EndStatsMenu : UIInput
{
    public InstanceArea creditsArea;
    public TextMeshProUGUI manfredText, sophieText, borisText;

    public BaseButton continueButton;

    public RectTransform manfredProfile, sophieProfile, borisProfile;
    public CanvasGroup manfredGroup, sophieGroup, borisGroup;
    public CanvasGroup promptGroup;

    private Sequence _sequence;

    /// <summary>
    /// Static flag that is true while this menu is enabled.
    /// </summary>
    public static bool On = false;
    /// <summary>
    /// Guards CloseMenu so accept, a mouse click and the continue button together start only one
    /// close.
    /// </summary>
    bool _closing = false;

    protected override void OnEnable()
    {
        _closing = false;
        On = true;
        InputService.SetActionMap("UI");
        MenuService.PauseMenuUsable = false;
        MenuService.PlayerMenuUsable = false;
        base.OnEnable();

        bool manfred = false;
        bool sophie = false;
        bool boris = false;

        manfred = BoolService.CheckBool("b_act4_pick_manfred");
        sophie = BoolService.CheckBool("b_act4_pick_sophie");
        boris = BoolService.CheckBool("b_act4_pick_boris");

        // Kills a sequence left from an earlier enable. SetUpdate(true) runs the tweens on
        // unscaled time, so they play even with the time scale at zero.
        _sequence?.Kill();
        _sequence = DOTween.Sequence().SetUpdate(true);
        _sequence.Append(manfredGroup.DOFade(0f, 1f).SetEase(Ease.OutSine));
        _sequence.Join(manfredProfile.DOAnchorPosY(170f, 1f));
        _sequence.Append(sophieGroup.DOFade(0f, 1f).SetEase(Ease.OutSine));
        _sequence.Join(sophieProfile.DOAnchorPosY(170f, 1f));
        _sequence.Append(borisGroup.DOFade(0f, 1f).SetEase(Ease.OutSine));
        _sequence.Join(borisProfile.DOAnchorPosY(170f, 1f));
        _sequence.AppendInterval(1f);
        _sequence.Append(promptGroup.DOFade(1f, 0.5f).SetEase(Ease.OutSine));
        // The continue button is subscribed and input enabled only after the whole sequence
        // finishes.
        _sequence.OnComplete(() =>
        {
            continueButton.OnPressed += CloseMenu;
            EnableInput();
        });

        if (SteamManager.Initialized)
        {
            int totalTries = 0;
            SteamUserStats.GetStat("stat_pickT",  out totalTries);
            // A stored stat_pickT below 1 means this account has not recorded a pick yet; setting
            // it to 1 stops a second write.
            if(totalTries < 1)
            {
                SteamUserStats.SetStat("stat_pickT", 1);
                if (manfred)
                    SteamUserStats.SetStat("stat_pick1", 1);
                if (sophie)
                    SteamUserStats.SetStat("stat_pick2", 1);
                if (boris)
                    SteamUserStats.SetStat("stat_pick3", 1);
                SteamUserStats.StoreStats();
            }
            if (SteamworksUtility.GlobalStatsReceived)
            {
                // The +1 and the per-pick +1 add this player to the global counts. For example, 99
                // global picks with 40 for manfred, and this player picking manfred, gives 41 /
                // 100 = 41%. Rounding each share separately means the three may not sum to 100.
                int total = SteamworksUtility.GetGlobalStat("stat_pickT")+1;
                int manfredTotal = SteamworksUtility.GetGlobalStat("stat_pick1") + (manfred ? 1 : 0);
                int sophieTotal = SteamworksUtility.GetGlobalStat("stat_pick2") + (sophie ? 1 : 0);
                int borisTotal = SteamworksUtility.GetGlobalStat("stat_pick3") + (boris ? 1 : 0);
                string percentSign = "%";
                // German output puts a space before the percent sign.
                if (SettingsService.Instance.CurrentLanguage == "German")
                {
                    percentSign = " %";
                }

                manfredText.text = (Mathf.RoundToInt(((float)manfredTotal / total) * 100f)).ToString() + percentSign;
                sophieText.text = (Mathf.RoundToInt(((float)sophieTotal / total) * 100f)).ToString() + percentSign;
                borisText.text = (Mathf.RoundToInt(((float)borisTotal / total) * 100f)).ToString() + percentSign;
            }
        }
    }

    protected override void OnDisable()
    {
        On = false;
        base.OnDisable();
        DisableInput();
        _sequence?.Kill();
        // Removing a handler that was never added does nothing, so this also works when the intro
        // sequence never completed.
        continueButton.OnPressed -= CloseMenu;
    }

    protected override void AcceptDown()
    {
        base.AcceptDown();
        CloseMenu(null);
    }

    protected override void Mouse0Down()
    {
        base.Mouse0Down();
        CloseMenu(null);
    }

    public void CloseMenu(BaseButton button)
    {
        if (_closing)
            return;
        _closing = true;
        SettingsService.FinishedGame = true;
        // Everything after this waits for the save callback, which runs without checking the
        // success flag.
        SaveService.SaveSettings(SettingsService.Instance.SaveSettings(), (bool success) =>
        {
            DisableInput();
            continueButton.OnPressed -= CloseMenu;
            _sequence?.Kill();

            _sequence = DOTween.Sequence().SetUpdate(true);
            _sequence.Append(manfredGroup.DOFade(1f, 0.5f).SetEase(Ease.OutSine));
            _sequence.Join(sophieGroup.DOFade(1f, 0.5f).SetEase(Ease.OutSine));
            _sequence.Join(borisGroup.DOFade(1f, 0.5f).SetEase(Ease.OutSine));
            _sequence.Join(promptGroup.DOFade(0f, 0.5f).SetEase(Ease.OutSine));
            _sequence.OnComplete(() =>
            {
                // Menus are re-enabled just before changing to the credits area.
                MenuService.PauseMenuUsable = true;
                MenuService.PlayerMenuUsable = true;
                InstanceService.ChangeInstance(creditsArea, Vector3.zero, -1, true, null, false);
            });
        });
    }
}
