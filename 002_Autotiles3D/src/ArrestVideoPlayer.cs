/*
 * Plays an arrest cutscene: a police clip, then one clip for each picked suspect, then a slowly
 * zooming still chosen for the picked set, then a final clip, after which audio is restored and
 * OnFinished fires. Play resets the state, reads the picks from the force flags or saved bools,
 * starts the sound and the first clip, and schedules the first subtitle line two seconds later.
 * While _on is set, Update polls CheckCurrentShot, which moves _currentShot forward in enum order
 * once a clip has stopped or the still's timer runs out. PlayNextShot then starts the new shot and
 * skips unpicked suspects by recursing. Subtitle lines are chained through
 * VoiceOverService.OnLineFinished, where each handler unsubscribes itself, shows its line and
 * subscribes the next.
 */
using System;
using DG.Tweening;
using Febucci.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using WegoSystem;

public class ArrestVideoPlayer : MonoBehaviour
{
    public VideoPlayer policeVideoPlayer;
    public VideoPlayer manfredVideoPlayer;
    public VideoPlayer sophieVideoPlayer;
    public VideoPlayer borisVideoPlayer;
    public VideoPlayer duckVideoPlayer;
    
    public Image arrestStillShot;
    public Image rainImage;
    public RawImage videoImage;
    
    public Sprite manfredSprite;
    public Sprite sophieSprite;
    public Sprite borisSprite;
    public Sprite manfredSohpieSprite;
    public Sprite manfredBorisSprite;
    public Sprite sophieBorisSprite;
    public Sprite allSprite;
    
    /// <summary>
    /// Set in Play. They decide which suspect clips play, which still sprite is shown and which
    /// arrest sound is used.
    /// </summary>
    private bool _pickedManfred;
    private bool _pickedSophie;
    private bool _pickedBoris;

    /// <summary>
    /// Handle for the muted environment sound started in Play; Finish returns it.
    /// </summary>
    private AudioClipPlayer environmentMuteSnapshot;

    /// <summary>
    /// Gates Update. Play sets it and Finish clears it, so nothing is polled outside a showing.
    /// </summary>
    private bool _on = false;

    /// <summary>
    /// The declaration order is the playback order, because the code advances with _currentShot++.
    /// Reordering these values changes the sequence, and Arrest must stay between Boris and Duck.
    /// </summary>
    private enum VideoShot
    {
        Police,
        Manfred,
        Sophie,
        Boris,
        Arrest,
        Duck
    }

    /// <summary>
    /// A true force flag counts that suspect as picked whatever the saved bool says.
    /// </summary>
    public bool ForceManfred = false;
    public bool ForceSophie = false;
    public bool ForceBoris = false;

    private VideoShot _currentShot = VideoShot.Police;

    /// <summary>
    /// Seconds the arrest still stays on screen before the Duck shot starts.
    /// </summary>
    private float _arrestMax = 2.5f;
    private float _arrestTime;

    private float _time;

    /// <summary>
    /// Guards Finish so it runs only once per showing. Play sets it back to true.
    /// </summary>
    private bool _canFinish = true;

    public Action OnFinished;

    /// <summary>
    /// Fetched inside the delayed call in Play, so these stay null until that call runs two seconds
    /// in.
    /// </summary>
    private TextAnimatorPlayer _textAnimatorPlayer;
    private TextAnimatorPlayer _textAnimatorPlayerOutline;

    public void Play()
    {
        // Clears the render target so it shows black until the police clip delivers its first
        // frame.
        policeVideoPlayer.targetTexture.Clear(Color.black);
        gameObject.SetActive(true);
        // A showing before hid each clip's object once its shot was over.
        policeVideoPlayer.gameObject.SetActive(true);
        manfredVideoPlayer.gameObject.SetActive(true);
        sophieVideoPlayer.gameObject.SetActive(true);
        borisVideoPlayer.gameObject.SetActive(true);
        _on = true;
        _pickedManfred = ForceManfred || BoolService.CheckBool("b_act4_pick_manfred");
        _pickedSophie = ForceSophie || BoolService.CheckBool("b_act4_pick_sophie");
        _pickedBoris = ForceBoris || BoolService.CheckBool("b_act4_pick_boris");

        _currentShot = VideoShot.Police;
        _canFinish = true;
        _arrestTime = 0;
        // The scale is reset because the Arrest shot grows it every frame it is shown.
        arrestStillShot.transform.localScale = Vector3.one;
        arrestStillShot.sprite = GetArrestSprite();

        PlaySFX();

        environmentMuteSnapshot = AudioService.Instance.PlaySound("A_SN_MX_ENV_muted", Vector3.zero);
        AudioService.Instance.SetMusicType(AudioService.MusicType.C_Finale_SadSong);

        // Only the police clip is started here. PlayNextShot starts each later clip as the
        // sequence advances.
        policeVideoPlayer.Play();
        
        // The trailing true makes the two-second delay ignore Time.timeScale.
        DOVirtual.DelayedCall(2f, () =>
        {
            _textAnimatorPlayer = MenuService.Instance.videoSubtitles;
            _textAnimatorPlayerOutline = MenuService.Instance.videoSubtitlesOutline;
            _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(true);
            VoiceOverService.Instance.PlayDialogue("Arrest_line01");

            var lineText = LocalizationService.GetLocalisedText("Arrest_line01");
            _textAnimatorPlayer.ShowText(lineText);
            _textAnimatorPlayerOutline.ShowText(lineText);
            // Starts the chain line01 → line02 → HideLine. Each step runs when the voice-over
            // service reports that the current line has finished.
            VoiceOverService.OnLineFinished += PlayLine02;
        }, true);
    }

    private void PlayLine02()
    {
        // Unsubscribing first makes this handler run for only one finished line.
        VoiceOverService.OnLineFinished -= PlayLine02;
        VoiceOverService.Instance.PlayDialogue("Arrest_line02");
        var lineText = LocalizationService.GetLocalisedText("Arrest_line02");
        _textAnimatorPlayer.ShowText(lineText);
        _textAnimatorPlayerOutline.ShowText(lineText);
        VoiceOverService.OnLineFinished += HideLine;
    }
    
    /// <summary>
    /// Clears both subtitle layers. This is the last step of both the line01/02 chain and the
    /// line03–05 chain.
    /// </summary>
    private void HideLine()
    {
        VoiceOverService.OnLineFinished -= HideLine;
        _textAnimatorPlayer.ShowText("");
        _textAnimatorPlayerOutline.ShowText("");
    }
    
    /// <summary>
    /// Part of the chain that the Duck shot starts after line03: line04 → line05 → HideLine.
    /// </summary>
    private void PlayLine04()
    {
        VoiceOverService.OnLineFinished -= PlayLine04;
        VoiceOverService.Instance.PlayDialogue("Arrest_line04");
        var lineText = LocalizationService.GetLocalisedText("Arrest_line04");
        _textAnimatorPlayer.ShowText(lineText);
        _textAnimatorPlayerOutline.ShowText(lineText);
        VoiceOverService.OnLineFinished += PlayLine05;
    }
    
    private void PlayLine05()
    {
        VoiceOverService.OnLineFinished -= PlayLine05;
        VoiceOverService.Instance.PlayDialogue("Arrest_line05");
        var lineText = LocalizationService.GetLocalisedText("Arrest_line05");
        _textAnimatorPlayer.ShowText(lineText);
        _textAnimatorPlayerOutline.ShowText(lineText);
        VoiceOverService.OnLineFinished += HideLine;
    }

    /// <summary>
    /// Called right after _currentShot is incremented. It hides the previous clip's object and
    /// plays the new shot. For an unpicked suspect it increments again and recurses: with only
    /// Boris picked, Manfred falls through to Sophie, which falls through to Boris, and that clip
    /// plays. The Police case does nothing because Play already started that clip.
    /// </summary>
    private void PlayNextShot()
    {
        switch (_currentShot)
        {
            case VideoShot.Police:
                break;
            case VideoShot.Manfred:
                policeVideoPlayer.gameObject.SetActive(false);
                if (_pickedManfred)
                {
                    manfredVideoPlayer.Play();
                }
                else
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            case VideoShot.Sophie:
                manfredVideoPlayer.gameObject.SetActive(false);
                if (_pickedSophie)
                {
                    sophieVideoPlayer.Play();
                }
                else
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            case VideoShot.Boris:
                sophieVideoPlayer.gameObject.SetActive(false);
                if (_pickedBoris)
                {
                    borisVideoPlayer.Play();
                }
                else
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            // Swaps the video for the still and rain and hides the subtitles. It also prepares the
            // duck clip during the still's 2.5 seconds.
            case VideoShot.Arrest:
                borisVideoPlayer.gameObject.SetActive(false);
                videoImage.gameObject.SetActive(false);
                arrestStillShot.gameObject.SetActive(true);
                rainImage.gameObject.SetActive(true);
                _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(false);
                duckVideoPlayer.Prepare();
                break;
            // Returns to video, plays line03 and starts the line04/05 chain.
            case VideoShot.Duck:
                videoImage.gameObject.SetActive(true);
                arrestStillShot.gameObject.SetActive(false);
                rainImage.gameObject.SetActive(false);
                duckVideoPlayer.Play();
                _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(true);
                VoiceOverService.Instance.PlayDialogue("Arrest_line03");
                var lineText = LocalizationService.GetLocalisedText("Arrest_line03");
                _textAnimatorPlayer.ShowText(lineText);
                _textAnimatorPlayerOutline.ShowText(lineText);
                VoiceOverService.OnLineFinished += PlayLine04;
                break;
        }
    }

    /// <summary>
    /// Checks the largest set first. With Manfred and Boris picked, the first two tests fail for
    /// lack of Sophie, and the third returns manfredBorisSprite. It returns null when nobody was
    /// picked.
    /// </summary>
    private Sprite GetArrestSprite()
    {
        if (_pickedBoris && _pickedManfred && _pickedSophie)
            return allSprite;
        
        if (_pickedManfred && _pickedSophie)
            return manfredSohpieSprite;
        
        if (_pickedManfred && _pickedBoris)
            return manfredBorisSprite;

        if (_pickedSophie && _pickedBoris)
            return sophieBorisSprite;

        if (_pickedManfred)
            return manfredSprite;

        if (_pickedSophie)
            return sophieSprite;

        if (_pickedBoris)
            return borisSprite;

        return null;
    }

    /// <summary>
    /// Chooses the sound by how many suspects were picked: three, exactly two, or otherwise, which
    /// includes zero.
    /// </summary>
    private void PlaySFX()
    {
        if (_pickedBoris && _pickedManfred && _pickedSophie)
        {
            AudioService.Instance.PlaySound("audio_cutscene_arrest3", Vector3.zero);
        }
        else if ((_pickedManfred && _pickedSophie) || (_pickedManfred && _pickedBoris) ||
                 (_pickedSophie && _pickedBoris))
        {
            AudioService.Instance.PlaySound("audio_cutscene_arrest2", Vector3.zero);
        }
        else
        {
            AudioService.Instance.PlaySound("audio_cutscene_arrest1", Vector3.zero);
        }
    }
    
    

    private void CheckCurrentShot()
    {
        switch (_currentShot)
        {
            // A clip still preparing does not report isPlaying yet, so a shot ends only once its
            // clip is prepared and has stopped.
            case VideoShot.Police:
                if (policeVideoPlayer.isPrepared && !policeVideoPlayer.isPlaying)
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            case VideoShot.Manfred:
                if (manfredVideoPlayer.isPrepared && !manfredVideoPlayer.isPlaying)
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            case VideoShot.Sophie:
                if (sophieVideoPlayer.isPrepared && !sophieVideoPlayer.isPlaying)
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            case VideoShot.Boris:
                if (borisVideoPlayer.isPrepared && !borisVideoPlayer.isPlaying)
                {
                    _currentShot++;
                    PlayNextShot();
                }
                break;
            // Finish runs once the duck clip reports it is not playing, and only while _canFinish
            // is set.
            case VideoShot.Duck:
                if (!duckVideoPlayer.isPlaying)
                {
                    if(_canFinish)
                        Finish();
                }

                break;
            case VideoShot.Arrest:
                // Counts up with deltaTime until it reaches 2.5 seconds. Meanwhile the scale grows
                // by 0.016 per second, ending near 1 + 2.5 × 0.016 = 1.04.
                _arrestTime += Time.deltaTime;
                if (_arrestTime >= _arrestMax)
                {
                    _currentShot++;
                    PlayNextShot();
                }
                else
                {
                    arrestStillShot.transform.localScale += Vector3.one * Time.deltaTime * 0.016f;
                }
                break;
        }
    }

    private void Update()
    {
        if (!_on)
            return;
        CheckCurrentShot();
    }

    /// <summary>
    /// Clears and hides the subtitles and the player, and stops polling. It then returns the muted
    /// sound, switches the music, and invokes OnFinished last.
    /// </summary>
    private void Finish()
    {
        _textAnimatorPlayer.ShowText("");
        _textAnimatorPlayerOutline.ShowText("");
        _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
        _on = false;
        _canFinish = false;
        environmentMuteSnapshot.Return();
        AudioService.Instance.SetMusicType(AudioService.MusicType.GP_Outside);
        OnFinished?.Invoke();
    }
}
