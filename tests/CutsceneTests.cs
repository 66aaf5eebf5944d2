/*
 * Drives cutscene triggers, speech-bubble and cutscene dialogue, and video cutscenes through the
 * booted game using only simulated time and key presses. Each test calls Boot.Start first,
 * sometimes with conversation scripts given as (name, text) pairs. It then calls Area, which
 * builds a small area with the player, a tagged main camera, a sepia volume and the dialogue
 * characters, adds the test's own objects and enters it. Trigger, Step, Flag and EndedBy assemble
 * sequence triggers, Boot.Run advances time in seconds and Boot.Press taps a key. Sound is checked
 * through RuntimeManager.Started (events started so far) and Playing (the music still running).
 */
using System;
using FMODUnity;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
    [Fact]
    public void CutsceneTriggers_WalkingInRunsTheCommandsInOrderAndSkippingFinishesThem()
    {
        Boot.Start();
        SequenceTrigger trigger = null, outer = null;
        GameObject prop = null;
        Area(root =>
        {
            prop = new GameObject("Prop");
            prop.transform.SetParent(root);
            trigger = Trigger(root, "T5_Cutscene");
            trigger.DisableInputOnStart = true;
            // The flag step comes before the delay, so the flag is already set 0.2 s in while the
            // prop is still shown.
            Flag(trigger, "b_t5_seen");
            Step<DelayCommand>(trigger);
            var hide = Step<SetObjectActiveCommand>(trigger);
            hide.theGameObject = prop;
            hide.On = false;
            // The assignment's value is the AudioClipSO, so sound names that asset, and the next
            // line sets the event path that RuntimeManager.Started is later searched for.
            var sound = Step<PlaySoundCommand>(trigger).sound = Asset<AudioClipSO>("Door");
            sound.eventPath = "audio_t5_door";
            // The zone at x 5 with a box 2 wide spans x 4 to 6, and at y 1 with height 4 it spans
            // y -1 to 3. The player starts at (0, 1.1), so the 5-unit move below lands inside it.
            var zone = Scenes.Add<OnEnterTriggerSequence>(root, "Zone");
            zone.On = zone.TriggerOnce = true;
            zone.sequence = trigger;
            zone.transform.position = new Vector3(5, 1, 0);
            var box = zone.GetComponent<BoxCollider>();
            box.size = new Vector3(2, 4, 2);
            box.isTrigger = true;
            // A trigger that leaves input alone, holding one that locks it.
            outer = Trigger(root, "T5_Outer");
            var holder = new GameObject("T5_Inner");
            holder.SetActive(false);
            holder.transform.SetParent(outer.transform);
            var inner = holder.AddComponent<SequenceTrigger>();
            // SubSequence marks it as run by the outer trigger, and it alone asks for input to be
            // locked; the last check shows that this lock is released once the outer trigger is
            // done.
            inner.SubSequence = inner.DisableInputOnStart = true;
            inner.SubStateCheck = Asset<StateCheck>("Always");
            outer.Commands.Add(inner);
            holder.SetActive(true);
        });
        bool ended = false;
        // The handler stays subscribed for the whole test, so ended is reset by hand before each
        // replay that checks it.
        TriggerService.OnTriggerEnded += () => ended = true;

        // The controller sits on the player object itself (see Area), so this moves the player 5
        // units along x into the zone.
        PlayerUnit.Instance.characterController.Move(new Vector3(5, 0, 0));
        // At 0.2 s the delay step is still running: the flag is set, the prop is still shown, and
        // menus and interaction are locked.
        Boot.Run(0.2f);
        Assert.True(TriggerService.InCutscene);
        Assert.True(BoolService.CheckBool("b_t5_seen"));
        Assert.True(prop.activeSelf);
        Assert.True(MenuService.Instance.CutsceneForceNoMenu && InteractObject.DisabledInteraction);
        // By 1.2 s the delay is over, the prop is hidden, the door sound has started, and the
        // trigger has ended and released every lock.
        Boot.Run(1f);
        Assert.False(prop.activeSelf);
        Assert.Contains("audio_t5_door", RuntimeManager.Started);
        Assert.True(ended);
        Assert.False(TriggerService.InCutscene || MenuService.Instance.CutsceneForceNoMenu || InteractObject.DisabledInteraction);

        // Played again by name and skipped in its delay: the rest jumps to its end state at once.
        prop.SetActive(true);
        // Clearing the started events lets the checks below show that the skipped run never plays
        // the door sound.
        RuntimeManager.Started.Clear();
        ended = false;
        TriggerService.PlayTrigger("T5_Cutscene");
        Boot.Run(0.2f);
        // Killing the trigger at 0.2 s, inside the delay, applies the later steps' end states at
        // once: the prop is hidden, but the sound step is not played, not even 1.5 s later.
        TriggerService.KillCurrentTrigger();
        Assert.False(prop.activeSelf);
        Assert.True(ended);
        Assert.DoesNotContain("audio_t5_door", RuntimeManager.Started);
        Assert.False(TriggerService.InCutscene || MenuService.Instance.CutsceneForceNoMenu);
        Boot.Run(1.5f);
        Assert.DoesNotContain("audio_t5_door", RuntimeManager.Started);

        // Ending while a dialogue is open, it still gives back what it locked at its start.
        TriggerService.PlayTrigger("T5_Cutscene");
        Boot.Run(0.2f);
        // InDialogue is set at 0.2 s and cleared only after the 1 s run, so the trigger ends while
        // a dialogue counts as open.
        DialogueService.InDialogue = true;
        Boot.Run(1f);
        DialogueService.InDialogue = false;
        Assert.False(MenuService.Instance.CutsceneForceNoMenu || InteractObject.DisabledInteraction);

        // The nested trigger's lock is given back when its parent ends.
        TriggerService.PlayTrigger("T5_Outer");
        // The outer trigger has no lock of its own, and after 0.2 s neither it nor its inner
        // sub-sequence leaves anything locked.
        Boot.Run(0.2f);
        Assert.False(TriggerService.InCutscene || MenuService.Instance.CutsceneForceNoMenu || InteractObject.DisabledInteraction);
    }

    [Fact]
    public void CutsceneTriggers_EmotionsShowAgainAfterTheSurpriseCooldownAndOverTheLastOne()
    {
        Boot.Start();
        SadEmotion sad = null;
        Area(root =>
        {
            sad = Scenes.Add<SadEmotion>(root);
            sad.endPos = 10;
        });
        // Made with no parent and no npc, the surprise is checked on the player's own aggro image.
        var surprise = Scenes.Add<ShowEmotionCommand>(null);
        surprise.emotion = Emotion.Surprised;
        surprise.npc = null;
        var aggro = PlayerUnit.Instance.emotionHandler.aggroImage;
        // The first surprise comes at 0 s, and after 2 s the image is no longer shown.
        surprise.Execute();
        Boot.Run(2f);
        Assert.False(aggro.gameObject.activeSelf);
        // A second surprise at 2 s falls inside the cooldown and shows nothing.
        surprise.Execute();
        Boot.Run(0.1f);
        Assert.False(aggro.gameObject.activeSelf);
        // At about 16.1 s the cooldown has passed, so the third surprise shows the image again.
        Boot.Run(14f);
        surprise.Execute();
        Boot.Run(0.1f);
        Assert.True(aggro.gameObject.activeSelf);

        // The second ShowEmotion comes 0.5 s into the first one's showing; 0.5 s later the sad
        // image is enabled and fully opaque.
        sad.ShowEmotion();
        Boot.Run(0.5f);
        sad.ShowEmotion();
        Boot.Run(0.5f);
        Assert.True(sad.sadImage.enabled && sad.sadImage.color.a == 1);
    }

    [Fact]
    public void SpeechBubbleDialogue_ShowsLinesOverTheSpeakerTakesAChoiceAndGivesTheGameBack()
    {
        // The script is a SPEECH conversation made of sections. [T5_Wave] runs that trigger, "Name
        // = text" is a line for that speaker, and each end-check line is an option: "go more"
        // leads to section more, and "end-dialogue" ends the conversation.
        Boot.Start(null, ("T5_talk", "SPEECH\nsection start\n{\n[T5_Wave]\nDuck = Hello there.\nFrog = Lovely pond, deep green.\n" +
            "end-check go more = Tell me more\nend-check end-dialogue none = Bye\n}\nsection more\n{\nFrog = The pond is deep.\n}\n"));
        Transform frog = null;
        Area(root =>
        {
            Flag(Trigger(root, "T5_Wave"), "b_t5_waved");
            // The frog's dialogue anchor sits one unit above it, at (3, 2, 0), and the bubble is
            // later placed at that anchor's screen x.
            frog = Speaker(root, "Frog", new Vector3(3, 1, 0));
        });
        var bubble = DialogueService.Instance.dialogueSpeechBubble;
        bool hud = false;
        // hud ends up true only if the last OnHideHUD call showed the HUD again.
        MenuService.Instance.OnHideHUD += hide => hud = !hide;

        DialogueService.Instance.PlayConversation("T5_talk");
        // Half a second in, the wave trigger has run and the first line shows in the bubble, with
        // input on the UI map.
        Boot.Run(0.5f);
        Assert.True(BoolService.CheckBool("b_t5_waved"));
        Assert.True(bubble.gameObject.activeSelf);
        Assert.Equal("Hello there.", bubble.dialogueBoxText.text);
        Assert.Equal("UI", IxviVex.InputSystem.InputService.Instance.PlayerInput.currentActionMap.name);
        // The bubble is centred on the speaker's anchor in x (precision 0 rounds both values to
        // whole pixels) and sits more than 50 px above it.
        Vector3 duck = Camera.main.WorldToScreenPoint(PlayerUnit.Instance.dialogueAnchor.position);
        Assert.Equal(duck.x, bubble.textboxImage.rectTransform.position.x, 0);
        Assert.True(bubble.textboxImage.rectTransform.position.y > duck.y + 50);
        Assert.True(bubble.nameLabelShadow.gameObject.activeSelf);
        Assert.Equal(CharactersService.Instance.GetCharacter("Duck").Color, NameBox(bubble).color);

        // Space moves on to the next line, spoken by the frog.
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.Equal("Lovely pond, deep green.", bubble.dialogueBoxText.text);
        // The longer line widens the bubble's layout to a preferred width between 386 and 490.
        Assert.InRange(bubble.textLayout.preferredWidth, 386f, 490f);
        Assert.Equal(Camera.main.WorldToScreenPoint(frog.position + Vector3.up).x, bubble.textboxImage.rectTransform.position.x, 0);
        Assert.Equal(CharactersService.Instance.GetCharacter("Frog").Color, NameBox(bubble).color);
        Assert.True(bubble.optionMenu.gameObject.activeSelf);
        Assert.Equal("Tell me more", bubble.optionMenu.buttonsToSetup[0].text.text);
        Assert.Equal("Bye", bubble.optionMenu.buttonsToSetup[1].text.text);

        // The s key followed by space takes the first option, "Tell me more", as the line from
        // section more then shows.
        Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/space");
        Boot.Run(1f);
        Assert.Equal("The pond is deep.", bubble.dialogueBoxText.text);
        // Space past the last line of section more ends the conversation: the bubble closes, the
        // HUD comes back, input returns to the Gameplay map and one play is counted.
        Boot.Press("<Keyboard>/space");
        Boot.Run(1f);
        Assert.False(DialogueService.InDialogue);
        Assert.False(bubble.gameObject.activeSelf);
        Assert.True(hud);
        Assert.Equal("Gameplay", IxviVex.InputSystem.InputService.Instance.PlayerInput.currentActionMap.name);
        Assert.Equal(1, DialogueService.Instance.GetConversationPlays("T5_talk"));
    }

    [Fact]
    public void SpeechBubbleDialogue_AnItemPopupFromALineCommandGivesTheConversationItsKeysBack()
    {
        Boot.Start(null, ("T5_gift", "SPEECH\nsection start\n{\n[T5_Gift]\nDuck = Take this.\nDuck = Bye.\n}\n"));
        // The item is registered as a resource under Items/Quest before SetupInventory runs.
        var pipe = Asset<InventoryItem>("item_t5_pipe");
        pipe.nameKey = "Item.item_t5_pipe";
        Engine.AddResource("Items/Quest/item_t5_pipe", pipe);
        PlayerInventory.SetupInventory();
        Area(root =>
        {
            var gift = Step<AddRemoveItemCommand>(Trigger(root, "T5_Gift"));
            gift.item = pipe;
            gift.showNotificationNow = true;
        });
        var bubble = DialogueService.Instance.dialogueSpeechBubble;

        DialogueService.Instance.PlayConversation("T5_gift");
        // After 4 s the gift's item popup is open over the conversation, which is still on its
        // first line.
        Boot.Run(4f);
        Assert.True(MenuService.Instance.getItemMenu.baseObject.activeSelf);
        // The item also waits in the popup's queue while the line's trigger runs, so it shows twice.
        for (int i = 0; i < 2; i++)
        {
            Boot.Press("<Keyboard>/space");
            Boot.Run(4f);
        }
        // With both popups closed, the first line is still shown and the next space moves on, so
        // the conversation has its keys back.
        Assert.False(MenuService.Instance.getItemMenu.baseObject.activeSelf);
        Assert.Equal("Take this.", bubble.dialogueBoxText.text);
        Boot.Press("<Keyboard>/space");
        Boot.Run(0.5f);
        Assert.Equal("Bye.", bubble.dialogueBoxText.text);
    }

    [Fact]
    public void SpeechBubbleDialogue_HoldingDeclineSkipsToTheLastLineAndAutoPlayEndsIt()
    {
        // The [T5_Skipped] trigger sits between lines One and Two, so skipping past it shows
        // whether a skipped trigger still runs.
        Boot.Start(null, ("T5_count", "SPEECH\nsection start\n{\nDuck = One.\n[T5_Skipped]\nDuck = Two.\nDuck = Three.\n}\n"));
        Area(root => Flag(Trigger(root, "T5_Skipped"), "b_t5_skipped"));
        var bubble = DialogueService.Instance.dialogueSpeechBubble;
        DialogueService.Instance.PlayConversation("T5_count");
        Boot.Run(0.5f);

        // Backspace stays held from here until the Release below.
        Engine.Press("<Keyboard>/backspace");
        Boot.Run(0.5f);
        // After 0.5 s of holding, the skip bar is between 0.3 and 0.7 full and nothing is skipped
        // yet.
        Assert.InRange(bubble.skipper.fillBar.fillAmount, 0.3f, 0.7f);
        Assert.Equal("One.", bubble.dialogueBoxText.text);
        // At 1.2 s of holding the skip has gone through. After release the dialogue is on its last
        // line, the skipped trigger's flag is set and the skip bar has faded to alpha 0.
        Boot.Run(0.7f);
        Engine.Release("<Keyboard>/backspace");
        Boot.Run(0.2f);
        Assert.Equal("Three.", bubble.dialogueBoxText.text);
        Assert.True(BoolService.CheckBool("b_t5_skipped"));
        Assert.Equal(0f, bubble.skipper.canvasGroup.alpha);

        // With auto-play on, the last line ends the conversation within 2.5 s without any key.
        SettingsService.Instance.SetAutoPlay(true);
        Boot.Run(2.5f);
        Assert.False(DialogueService.InDialogue);
    }

    [Fact]
    public void CutsceneDialogue_SlidesInWithPortraitsBackgroundAndSepiaAndEndsOnTheChoice()
    {
        // A CUTSCENE conversation uses the cutscene box instead of the bubble, and its [T5_Dark]
        // trigger fades in the cutscene background.
        Boot.Start(null, ("T5_night", "CUTSCENE\nsection start\n{\n[T5_Dark]\nDuck = It was a dark night.\nFrog = Who goes there?\n" +
            "end-check end-dialogue none = Leave\n}\n"));
        Area(root =>
        {
            var fade = Step<FadeCommand>(Trigger(root, "T5_Dark"));
            fade.cutsceneBackground = true;
            fade.start = 0.2f;
            fade.hold = -1;
            Speaker(root, "Frog", new Vector3(3, 1, 0));
        });
        var box = DialogueService.Instance.dialogueCutscene;
        // The sepia volume's profile starts empty, so components[0] is the ColorAdjustments that
        // Area added.
        var grade = CameraSepia.Instance.volume.profile.components[0] as UnityEngine.Rendering.Universal.ColorAdjustments;

        DialogueService.Instance.PlayConversation("T5_night");
        // After 1 s the background is opaque, the text box has slid up to anchored y 190, Duck's
        // portrait shows and saturation is at the sepia value.
        Boot.Run(1f);
        Assert.Equal(1f, box.background.bg.color.a);
        Assert.Equal(190f, box.textboxImage.rectTransform.anchoredPosition.y);
        Assert.Equal("It was a dark night.", box.dialogueBoxText.text);
        Assert.Equal("Duck", box.GetComponentInChildren<DialoguePortrait>().myCharacter.Id);
        Assert.Equal(CameraSepia.Instance.SepiaSaturation, grade.saturation.value);

        // The options come and are taken while the game is paused too.
        Time.timeScale = 0;
        Boot.Press("<Keyboard>/space");
        Boot.Run(1f);
        Assert.Equal("Who goes there?", box.dialogueBoxText.text);
        // Duck's portrait is gone and Frog's is the only one left.
        Assert.Equal("Frog", Assert.Single(box.GetComponentsInChildren<DialoguePortrait>()).myCharacter.Id);
        Assert.True(box.optionMenu.gameObject.activeSelf);
        Assert.Equal("Leave", box.optionMenu.buttonsToSetup[0].text.text);

        Boot.Press("<Keyboard>/s");
        Boot.Press("<Keyboard>/space");
        Boot.Run(1f);
        Assert.False(box.optionMenu.gameObject.activeSelf);
        // Time is restored before the 1.5 s run in which the box slides back to -256, saturation
        // returns to 0 and the portraits are removed.
        Time.timeScale = 1;
        Boot.Run(1.5f);
        Assert.False(DialogueService.InDialogue);
        Assert.False(box.gameObject.activeSelf);
        Assert.Equal(-256f, box.textboxImage.rectTransform.anchoredPosition.y);
        Assert.Equal(0f, grade.saturation.value);
        Assert.Empty(box.GetComponentsInChildren<DialoguePortrait>(true));
    }

    [Fact]
    public void Videos_PlayWithSubtitlesAndVoiceMuteTheMusicAndEndTheTrigger()
    {
        Boot.Start();
        VideoPlay video = null;
        Area(root =>
        {
            video = Scenes.Add<VideoPlay>(root);
            // A 3 s clip whose player object starts inactive; after playing it must be inactive
            // again.
            video.videoPlayer.clip = new UnityEngine.Video.VideoClip { length = 3 };
            video.videoPlayer.targetTexture = new RenderTexture(64, 64, 0);
            video.videoPlayer.gameObject.SetActive(false);
            // The subtitles are at frames 0 and 45: the first is started 0.5 s in and the second
            // by 2 s, each under its subtitle key in the started events.
            video.introVideoSubtitles.Add(new VideoSubtitle { Frame = 0, SubtitleKey = "Video.Line1" });
            video.introVideoSubtitles.Add(new VideoSubtitle { Frame = 45, SubtitleKey = "Video.Line2" });
            var play = Scenes.Add<PlayVideoCommand>(root);
            play.videoPlay = video;
            play.sequenceTrigger = EndedBy(play, Trigger(root, "T5_Video"));
        });
        // The subtitle panel is the subtitle text's grandparent.
        var panel = MenuService.Instance.videoSubtitles.transform.parent.parent.gameObject;
        var volume = Camera.main.GetComponent<UnityEngine.Rendering.Volume>();

        TriggerService.PlayTrigger("T5_Video");
        Boot.Run(0.5f);
        // While the video plays, the subtitle panel is shown, the camera's volume is off, and the
        // music changes to the muted snapshot with the comic song.
        Assert.True(video.videoPlayer.isPlaying && panel.activeSelf && !volume.enabled);
        Assert.Contains("Video.Line1", RuntimeManager.Started);
        Assert.Equal(new[] { "A_SN_MX_ENV_muted", "C_Comic_Song" }, Playing());
        Boot.Run(1.5f);
        Assert.Contains("Video.Line2", RuntimeManager.Started);
        // At 2 s the 3 s clip is still running, so the trigger still holds the cutscene.
        Assert.True(TriggerService.InCutscene);

        // By 3.5 s the clip has ended and the trigger with it; the player, panel and volume are
        // back as before, with GP_Thinky playing.
        Boot.Run(1.5f);
        Assert.False(TriggerService.InCutscene);
        Assert.False(video.videoPlayer.gameObject.activeSelf || panel.activeSelf || !volume.enabled);
        Assert.Equal(new[] { "GP_Thinky" }, Playing());

        // A ghost cutscene whose clip reports under 10 fps stops early, and the next one plays.
        video.GhostCutscene = true;
        video.videoPlayer.clip = new UnityEngine.Video.VideoClip { length = 3, frameRate = 5 };
        video.Play();
        // At 5 fps the ghost clip stops before 1.5 s of its 3 s length, and a normal clip played
        // next starts as usual.
        Boot.Run(1.5f);
        Assert.False(video.videoPlayer.gameObject.activeSelf);
        video.videoPlayer.clip = new UnityEngine.Video.VideoClip { length = 3 };
        video.Play();
        Boot.Run(1f);
        Assert.True(video.videoPlayer.isPlaying);
    }

    [Fact]
    public void Videos_ArrestPlaysThePickedSuspectsShotsAndChainsItsVoiceLines()
    {
        Boot.Start();
        ArrestVideoPlayer arrest = null;
        Area(root =>
        {
            arrest = Scenes.Add<ArrestVideoPlayer>(root);
            foreach (var player in new[] { arrest.policeVideoPlayer, arrest.manfredVideoPlayer, arrest.sophieVideoPlayer, arrest.borisVideoPlayer, arrest.duckVideoPlayer })
            {
                player.playOnAwake = false;
                // Duck's clip lasts 5 s and every other clip 1 s; only the police player gets a
                // render texture.
                player.clip = new UnityEngine.Video.VideoClip { length = player == arrest.duckVideoPlayer ? 5 : 1 };
            }
            arrest.policeVideoPlayer.targetTexture = new RenderTexture(64, 64, 0);
            arrest.sophieSprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero, 100);
            arrest.gameObject.SetActive(false);
            var play = Scenes.Add<PlayArrestCommand>(root);
            play.videoPlay = arrest;
            play.sequenceTrigger = EndedBy(play, Trigger(root, "T5_Arrest"));
        });
        // This flag picks Sophie as the suspect, so hers is the only suspect clip that plays.
        BoolService.SetBool("b_act4_pick_sophie", true);

        TriggerService.PlayTrigger("T5_Arrest");
        // At 1.5 s the 1 s police clip is done and Sophie's is playing, with the first arrest
        // sound started.
        Boot.Run(1.5f);
        Assert.Contains("audio_cutscene_arrest1", RuntimeManager.Started);
        Assert.True(arrest.sophieVideoPlayer.isPlaying);
        Assert.False(arrest.manfredVideoPlayer.isPlaying || arrest.borisVideoPlayer.isPlaying);
        // At 2.5 s the still shot shows her sprite, and the music has changed to the sad finale
        // song over the muted snapshot.
        Boot.Run(1f);
        Assert.True(arrest.arrestStillShot.gameObject.activeSelf);
        Assert.Same(arrest.sophieSprite, arrest.arrestStillShot.sprite);
        Assert.Equal(new[] { "A_SN_MX_ENV_muted", "C_Finale_SadSong" }, Playing());
        Boot.Run(3f);
        Assert.True(arrest.duckVideoPlayer.isPlaying && TriggerService.InCutscene);
        Assert.Equal(new[] { "Arrest_line01", "Arrest_line02", "Arrest_line03" }, RuntimeManager.Started.FindAll(e => e.StartsWith("Arrest_line")));

        Boot.Run(4.5f);
        Assert.False(TriggerService.InCutscene || arrest.gameObject.activeSelf);
        Assert.Equal(new[] { "Arrest_line04", "Arrest_line05" }, RuntimeManager.Started.FindAll(e => e.StartsWith("Arrest_line")).GetRange(3, 2));
        Assert.Equal(new[] { "GP_Outside" }, Playing());

        // A second showing plays its clips again.
        arrest.Play();
        // The police clip plays again 0.5 s into the second showing.
        Boot.Run(0.5f);
        Assert.True(arrest.policeVideoPlayer.isPlaying);
    }

    // ---- fixture ----

    /// <summary>
    /// The music and the music-muting snapshot playing now.
    /// </summary>
    static string[] Playing()
    {
        // Only these five paths are searched for, in this order, so the result can be compared
        // with an ordered array.
        var events = new[] { "A_SN_MX_ENV_muted", "C_Comic_Song", "C_Finale_SadSong", "GP_Thinky", "GP_Outside" };
        return Array.FindAll(events, e => RuntimeManager.Playing.Exists(p => p.Path == e));
    }

    /// <summary>
    /// An area with the player (its controller on the player object), built by the scene's loading
    /// and entered as the game enters areas.
    /// </summary>
    static void Area(Action<Transform> build)
    {
        // The test's build callback runs last inside the area's root builder, after the shared
        // pieces, so its objects join the same area.
        var area = Boot.Area("T5Area", root =>
        {
            var player = Scenes.Add<PlayerUnit>(root, "Player");
            player.tag = "Player";
            // The player's separate controller object is destroyed and a CharacterController is
            // added to the player itself, so Move shifts the player's own transform.
            UnityEngine.Object.Destroy(player.characterController.gameObject);
            player.characterController = player.gameObject.AddComponent<CharacterController>();
            // The floor's centre at -0.5 and height 1 put its top at y 0, just under the player at
            // 1.1.
            player.transform.position = new Vector3(0, 1.1f, 0);
            var floor = new GameObject("Floor").AddComponent<BoxCollider>();
            floor.transform.SetParent(root);
            floor.transform.position = new Vector3(0, -0.5f, 0);
            floor.size = new Vector3(30, 1, 30);
            Scenes.Add<SetInputOnStart>(root).dropdown = SetInputOnStart.InputType.Gameplay;
            var follow = Scenes.Add<CameraFollow>(root, "Camera");
            // Tagged MainCamera so Camera.main returns it; at z -10 and looking along +z it sees
            // the area, and the dialogue screen-position checks go through it.
            follow.cam.tag = "MainCamera";
            follow.cam.transform.position = new Vector3(0, 0, -10);
            // This plain volume on the camera is the one the video test sees switched off.
            follow.cam.gameObject.AddComponent<UnityEngine.Rendering.Volume>();
            Scenes.Add<CameraSepia>(root).volume.profile.Add<UnityEngine.Rendering.Universal.ColorAdjustments>();
            // Duck speaks for the player unit.
            Scenes.Add<SceneDialogueCharacters>(root).characters.Add(new SceneDialogueCharacter { character = Character("Duck"), unit = player });
            build(root);
        });
        InstanceService.ChangeInstance(area);
        // Waits until the area change is done and the player exists, then runs 0.5 s more.
        Boot.RunUntil(() => InstanceService.CurrentInstance == area && PlayerUnit.Instance != null);
        Boot.Run(0.5f);
    }

    static UnityEngine.UI.Image NameBox(DialogueSpeechBubble bubble)
    {
        // The name box image is the first child of the name label shadow, and its colour is the
        // speaking character's.
        return bubble.nameLabelShadow.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>();
    }

    // A dialogue character on the characters service's list.
    static DialogueCharacter Character(string id)
    {
        var character = Asset<DialogueCharacter>(id);
        character.Id = id;
        character.nameKey = "Name." + id;
        // Blue is the id's first character over 255: "D" gives 68/255 and "F" 70/255, so Duck and
        // Frog get different colours.
        character.Color = new Color(0.2f, 0.4f, id[0] / 255f);
        CharactersService.Instance.DialogueCharacters.Add(character);
        return character;
    }

    // A unit in the area that speaks for a character.
    static Transform Speaker(Transform root, string id, Vector3 at)
    {
        var unit = Scenes.Add<BaseUnit>(root, id);
        unit.transform.position = at;
        // The anchor is one unit above the unit; the bubble position checks compare against it.
        unit.dialogueAnchor.position = at + Vector3.up;
        // Adds to the area's single SceneDialogueCharacters list, found even while inactive.
        root.GetComponentInChildren<SceneDialogueCharacters>(true).characters.Add(new SceneDialogueCharacter { character = Character(id), unit = unit });
        return unit.transform;
    }

    // A tagged trigger object: its component is off until played.
    static SequenceTrigger Trigger(Transform root, string name)
    {
        var trigger = Scenes.Add<SequenceTrigger>(root, name);
        trigger.tag = "Trigger";
        trigger.enabled = false;
        return trigger;
    }

    /// <summary>
    /// The trigger's one step plays the command, which ends the trigger itself.
    /// </summary>
    static SequenceTrigger EndedBy(CustomCommand command, SequenceTrigger trigger)
    {
        // With EndsOnSequenceFinish off, finishing the single step does not end the trigger; the
        // command ends it.
        trigger.EndsOnSequenceFinish = false;
        Step<PlayCustomCommand>(trigger).customCommand = command;
        return trigger;
    }

    static void Flag(SequenceTrigger trigger, string name)
    {
        var flag = Step<ChangeBoolCommand>(trigger);
        flag.stateBool = Asset<StateBool>(name);
        flag.newValue = true;
    }

    static T Step<T>(SequenceTrigger trigger) where T : SequenceCommand
    {
        var step = Scenes.Add<T>(trigger.transform);
        // Commands run in list order, so steps run in the order they are added here.
        trigger.Commands.Add(step);
        return step;
    }

    static T Asset<T>(string name) where T : ScriptableObject, new()
    {
        var asset = ScriptableObject.CreateInstance<T>();
        // The name identifies the asset: a StateBool's name is the key BoolService.CheckBool
        // reads, as the Flag checks show.
        asset.name = name;
        return asset;
    }
}
