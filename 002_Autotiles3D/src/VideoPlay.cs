/*
 * Plays one video with frame-timed subtitles and voice lines, muting environment sound and
 * disabling the main camera's Volume while it runs. Play resets the subtitle index and slow-frame
 * counter, starts the audio and music, and sets _isPlaying. Update then shows each VideoSubtitle
 * once its Frame is reached and calls TryStop. Stop restores the Volume and audio, clears the
 * subtitles, and raises OnFinished; for ghost cutscenes that happens two seconds later on unscaled
 * time.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Video;
using WegoSystem;

public class VideoPlay : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public AudioClipSO audioClip;

    private bool _isPlaying;

    public Action OnFinished;

    private AudioClipPlayer environmentMuteSnapshot;

    /// <summary>
    /// When set, Play starts a separate clip instead of switching music, and Stop returns that clip
    /// instead of restoring the instance's music.
    /// </summary>
    public bool DemoEndVideo;
    public bool GhostCutscene;

    private AudioClipPlayer audioClipPlayer;
    /// <summary>
    /// Counts Update frames in which a ghost cutscene reports under 10 fps. After more than 40 such
    /// frames the cutscene stops early. Each Play counts anew.
    /// </summary>
    private int _slowFrameCount = 0;

    /// <summary>
    /// Stops when a started clip no longer plays, or on too many slow frames. Stop clears
    /// _isPlaying and Update then returns early, so Stop is reached once per Play from here.
    /// </summary>
    private void TryStop()
    {
        if(GhostCutscene && videoPlayer.frameRate < 10)
            _slowFrameCount++;
        
        if ((_isPlaying && !videoPlayer.isPlaying) || _slowFrameCount > 40)
            Stop();
    }

    public void Stop()
    {
        Camera.main.GetComponent<Volume>().enabled = true;
        videoPlayer.gameObject.SetActive(false);
        
        if(!GhostCutscene)
            OnFinished?.Invoke();
        else
            DOVirtual.DelayedCall(2, () => OnFinished?.Invoke(), true).SetUpdate(true);
            
        _textAnimatorPlayer.ShowText("");
        _textAnimatorPlayerOutline.ShowText("");
        _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(false);

        _isPlaying = false;

        environmentMuteSnapshot.Return();


        if (!DemoEndVideo)
        {
            AudioService.Instance.SetMusicType(InstanceService.CurrentInstance.musicType);
        }
        else
        {
            audioClipPlayer.Return();
        }
    }

    /// <summary>
    /// Index of the next entry in introVideoSubtitles to show. It only increases and is reset in
    /// Play.
    /// </summary>
    private int _currentSubtitleIndex;

    private Febucci.UI.TextAnimatorPlayer _textAnimatorPlayer;
    private Febucci.UI.TextAnimatorPlayer _textAnimatorPlayerOutline;
    
    public List<VideoSubtitle> introVideoSubtitles;

    public void Play()
    {
        videoPlayer.targetTexture.Clear(Color.black);
        _textAnimatorPlayer = MenuService.Instance.videoSubtitles;
        _textAnimatorPlayerOutline = MenuService.Instance.videoSubtitlesOutline;
        _textAnimatorPlayer.transform.parent.parent.gameObject.SetActive(true);
        _isPlaying = true;
        videoPlayer.targetCamera = Camera.main;
        videoPlayer.gameObject.SetActive(true);
        _textAnimatorPlayer.ShowText("");
        _textAnimatorPlayerOutline.ShowText("");
        _currentSubtitleIndex = 0;
        _slowFrameCount = 0;
        if (audioClip != null)
        {
            AudioService.PlaySound(audioClip, Vector3.zero);
        }

        // Stop re-enables this Volume, so the two calls must stay paired.
        Camera.main.GetComponent<Volume>().enabled = false;
        environmentMuteSnapshot = AudioService.Instance.PlaySound("A_SN_MX_ENV_muted", Vector3.zero);

        if (!DemoEndVideo)
        {
            AudioService.Instance.SetMusicType(AudioService.MusicType.C_Comic_Song);
        }
        else
        {
            audioClipPlayer = AudioService.PlaySound(AudioService.Instance.shortInShortOut, Vector3.zero);
        }
    }

    private void Update()
    {
        if(!_isPlaying)
            return;

        // Only the entry at the index is checked, so the list must be sorted by Frame, and at most
        // one subtitle advances per frame. For entries at frames 0 and 120, the first shows on the
        // first playing frame and the second once videoPlayer.frame reaches 120.
        if (videoPlayer.isPlaying && _currentSubtitleIndex < introVideoSubtitles.Count &&
            introVideoSubtitles[_currentSubtitleIndex].Frame <= videoPlayer.frame)
        {
            string key = introVideoSubtitles[_currentSubtitleIndex].SubtitleKey;
            var subtitleText = LocalizationService.GetLocalisedText(key);
            _textAnimatorPlayer.ShowText(subtitleText);
            _textAnimatorPlayerOutline.ShowText(subtitleText);
            // An entry with an empty or null key still replaces the shown text but plays no voice.
            // Voices use the Pigeon character for ghost cutscenes and Duck otherwise.
            if (key != "" && key != null)
            {
                VoiceOverService.Instance.PlayDialogue(key, 
                    CharactersService.Instance.GetCharacter(GhostCutscene ? "Pigeon" : "Duck"));
            }
            _currentSubtitleIndex++;
        }

        TryStop();
    }
}

/// <summary>
/// One subtitle cue: the video frame at which it appears and the localisation key used for its text
/// and voice line.
/// </summary>
[Serializable]
public class VideoSubtitle
{
    public int Frame;
    public string SubtitleKey;
}
