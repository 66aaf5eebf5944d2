/*
 * Boots the game, builds its areas in code and drives time and key presses through Boot, then
 * checks what the late systems leave behind. Unlock follows one achievement from the command
 * through the toast, Steam, the achievement menu and a save reloaded at the next launch. The two
 * ending tests follow the last sequence either straight to the credits or through the stats
 * screen, and both check the finished flag written to settings.st. Boot.Start returns the data
 * folder, and passing that folder back to Boot.Start stands for the next launch over the same
 * files.
 */
using System;
using System.IO;
using System.Linq;
using IxviVex.InputSystem;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndingTests
{
    [Fact]
    public void Achievements_UnlockIsRecordedOnceNotifiedSentToSteamShownInTheMenuAndSaved()
    {
        // The client records unlocked achievement names, stats and global-stat requests, which the
        // assertions read back.
        var steam = new SteamClient();
        Boot.WithSteam(steam, () => Unlock(steam));
    }

    static void Unlock(SteamClient steam)
    {
        // The folder is kept so the reboot further down starts over the same data that holds the
        // save.
        string data = Boot.Start();
        // The Office area is built again with the same contents after the reboot, so that Continue
        // has an area to load into.
        Action<Transform> office = root =>
        {
            Scenes.Add<SetInputOnStart>(root).dropdown = SetInputOnStart.InputType.Gameplay;
            Scenes.Add<PlayerUnit>(root);
        };
        InstanceService.ChangeInstance(Boot.Area("Office", office));
        Boot.RunUntil(() => PlayerUnit.Instance != null);
        Boot.Run(1);

        // A quack counts toward the progress kept in the save.
        Boot.Press("<Keyboard>/e");
        Assert.Equal(1, AchievementWorldService.SaveProgressData()[1]);

        // Run, then skipped: recorded and notified once.
        var unlock = Scenes.Add<UnlockAchievementCommand>(new GameObject("Cutscene").transform);
        unlock.achievementKey = "Achievement.Snoop";
        // Both Execute and FinishEarly are called, so the single toast and single Steam entry
        // prove that the second call records nothing more.
        unlock.Execute();
        unlock.FinishEarly();
        Assert.True(AchievementService.IsUnlocked("Achievement.Snoop"));
        var toast = Assert.Single(Toasts());
        Assert.Equal("Snoop: Achievement unlocked!", toast.infoText.GetText().text);
        Assert.Equal(new[] { "Achievement.Snoop" }, steam.Achievements);
        Boot.Run(1);
        // One second in, the toast sits at x = -90 to one decimal place, and five seconds later it
        // has been removed.
        Assert.Equal(-90, toast.rectTransform.anchoredPosition.x, 1);
        Boot.Run(5);
        Assert.Empty(Toasts());

        // The menu (on the UI keys, as the main menu opens it) ticks it and fills its bar: 1 of 11.
        var menu = MenuService.Instance.achievementMenu;
        InputService.SetActionMap("UI");
        menu.TurnOn();
        Boot.Run(1);
        var entry = menu.GetComponentsInChildren<AchievementButton>().Single(b => b.AchievementKey == "Achievement.Snoop");
        Assert.True(entry.isUnlocked && entry.tick.enabled);
        // 1 / 11 ≈ 0.0909, which the menu shows rounded as 9%.
        Assert.Equal("9%", menu.fillText.text);
        Boot.Press("<Keyboard>/backspace");
        Boot.Run(1);
        Assert.False(menu.baseObject.activeSelf);

        // Saved with the game and given back by Continue at the next boot.
        Scenes.Add<ForceAutoSaveCommand>(unlock.transform).FinishEarly();
        Boot.Start(data);
        // The unlock is gone from memory right after the reboot, so the later true can only come
        // from the loaded save.
        Assert.False(AchievementService.IsUnlocked("Achievement.Snoop"));
        Boot.Area("Office", office);
        SaveService.LoadSave(0);
        Boot.RunUntil(() => InstanceService.CurrentInstance?.name == "Office");
        Assert.True(AchievementService.IsUnlocked("Achievement.Snoop"));
        Assert.Equal(1, AchievementWorldService.SaveProgressData()[1]);
    }

    [Fact]
    public void Ending_CutsceneEndSavesFinishedGameScrollsTheCreditsFadesAndReturnsToTheMainMenu()
    {
        string data = Boot.Start();
        CanvasGroup fade = null;
        // TheEnd holds the fade and a sequence that returns to the main menu after a 6 second
        // delay.
        var end = Boot.Area("TheEnd", root =>
        {
            fade = Scenes.Add<FadeTheEnd>(root).canvasGroup;
            var back = Scenes.Add<SequenceTrigger>(root);
            back.Commands.Add(Scenes.Add<DelayCommand>(back.transform));
            ((DelayCommand)back.Commands[0]).DelayLength = 6f;
            back.Commands.Add(Command(back, Scenes.Add<MainMenuCommand>(back.transform)));
        });
        ScrollRect scroll = null;
        // The credits roll is given TheEnd as its end area.
        var credits = Boot.Area("Credits", root => scroll = Credits(root, end));
        // With only creditsArea set and no stats screen, the go-to-credits step leads straight to
        // the credits.
        InstanceService.ChangeInstance(Boot.Area("Finale", root =>
        {
            var trigger = Scenes.Add<SequenceTrigger>(root);
            var go = Scenes.Add<GoToCreditsOnEndCommand>(trigger.transform);
            go.trigger = trigger;
            go.creditsArea = credits;
            trigger.Commands.Add(Command(trigger, go));
        }));

        // scroll is assigned only when the Credits area is built, so this waits for the switch to
        // the credits.
        Boot.RunUntil(() => scroll != null);
        Assert.True(SettingsService.FinishedGame);
        Assert.Contains("FinishedGame=True", File.ReadAllText(Path.Combine(data, "settings.st")));
        Assert.False(MenuService.PauseMenuUsable);

        // The credits scroll on their own down to the end area.
        Boot.Run(1);
        // ScrollRect's vertical position is 1 at the top and falls toward 0, so a smaller value
        // one second later means the roll moved down by itself.
        float top = scroll.verticalNormalizedPosition;
        Boot.Run(1);
        Assert.True(scroll.verticalNormalizedPosition < top);
        // fade is assigned only when TheEnd is built.
        Boot.RunUntil(() => fade != null);
        Assert.True(BoolService.CheckBool("b_act4_final_started"));
        Assert.True(MenuService.PauseMenuUsable);

        Boot.Run(3);
        // Three seconds into TheEnd the fade is full, and after the 6 second delay the main menu
        // shows with the fade back at 0.
        Assert.Equal(1f, fade.alpha, 2);
        Boot.RunUntil(() => InstanceService.IsMainMenu() && UnityEngine.Object.FindAnyObjectByType(typeof(MainMenu)) != null);
        Assert.Equal(0f, fade.alpha, 2);

        // Read back at the next boot.
        Boot.Start(data);
        Assert.True(SettingsService.FinishedGame);
    }

    [Fact]
    public void Ending_WithSteamTheStatsScreenShowsThePickSharesTakesAcceptAfterItsRevealThenGoesToTheCredits()
    {
        var steam = new SteamClient();
        // These are the global totals before this player's vote: 99 picks in all, split 49 / 30 /
        // 20.
        steam.GlobalStats = new System.Collections.Generic.Dictionary<string, long> { ["stat_pickT"] = 99, ["stat_pick1"] = 49, ["stat_pick2"] = 30, ["stat_pick3"] = 20 };
        Boot.WithSteam(steam, () => StatsScreen(steam));
    }

    static void StatsScreen(SteamClient steam)
    {
        string data = Boot.Start();
        BoolService.SetBool("b_act4_pick_manfred", true);
        var credits = Boot.Area("Credits", root => Credits(root, null));
        EndStatsMenu stats = null;
        InstanceService.ChangeInstance(Boot.Area("Finale", root =>
        {
            stats = Scenes.Add<EndStatsMenu>(root);
            stats.creditsArea = credits;
            // The stats screen starts hidden, and the go-to-credits step shows it in place of
            // going straight to the credits.
            stats.gameObject.SetActive(false);
            var trigger = Scenes.Add<SequenceTrigger>(root);
            var go = Scenes.Add<GoToCreditsOnEndCommand>(trigger.transform);
            go.trigger = trigger;
            go.statsEndScreen = stats.gameObject;
            trigger.Commands.Add(Command(trigger, go));
        }));
        Boot.RunUntil(() => stats != null && stats.gameObject.activeSelf);

        // This player's pick is counted on Steam once, and added to the global totals shown.
        Assert.Equal(new[] { "50%", "30%", "20%" }, new[] { stats.manfredText.text, stats.sophieText.text, stats.borisText.text });
        // The client holds only this player's increments: 1 to the total and 1 to the first pick.
        // Global stats were requested once.
        Assert.Equal((1, 1, 1), (steam.Stats["stat_pickT"], steam.Stats["stat_pick1"], steam.GlobalStatsRequests));
        Assert.False(steam.Stats.ContainsKey("stat_pick2"));

        // Space pressed during the reveal is ignored: the game is not yet marked finished and the
        // pause menu stays blocked.
        Boot.Press("<Keyboard>/space");
        Boot.Run(1);
        Assert.False(SettingsService.FinishedGame);
        Assert.False(MenuService.PauseMenuUsable);

        // Four seconds later the prompt is fully shown, and only then does Space lead on to the
        // credits and the finished flag.
        Boot.Run(4);
        Assert.Equal(1f, stats.promptGroup.alpha, 2);
        Boot.Press("<Keyboard>/space");
        Boot.RunUntil(() => InstanceService.CurrentInstance == credits);
        Assert.True(SettingsService.FinishedGame);
        Assert.Contains("FinishedGame=True", File.ReadAllText(Path.Combine(data, "settings.st")));
    }

    /// <summary>
    /// Lists every notification box under the service, so an empty result means every toast is
    /// gone.
    /// </summary>
    static NotificationBox[] Toasts()
    {
        return NotificationService.Instance.GetComponentsInChildren<NotificationBox>();
    }

    /// <summary>
    /// Wraps a custom command as a PlayCustomCommand step on the trigger's object; the caller adds
    /// the step to Commands in running order.
    /// </summary>
    static PlayCustomCommand Command(SequenceTrigger trigger, CustomCommand command)
    {
        var step = Scenes.Add<PlayCustomCommand>(trigger.transform);
        step.customCommand = command;
        return step;
    }

    /// <summary>
    /// The credits of the end (not the main menu's): a 3000-high roll in a 500-high view.
    /// </summary>
    static ScrollRect Credits(Transform root, InstanceArea end)
    {
        var credits = Scenes.Add<CreditsScroll>(root);
        credits.isMainMenu = false;
        credits.endArea = end;
        credits.scrollRect.content = credits.content;
        // A 3000 high content in a 500 high view leaves 2500 units to scroll through.
        credits.content.sizeDelta = new Vector2(100, 3000);
        ((RectTransform)credits.scrollRect.transform).sizeDelta = new Vector2(100, 500);
        credits.baseObject.SetActive(true);
        return credits.scrollRect;
    }
}
