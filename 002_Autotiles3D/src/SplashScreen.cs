/*
 * Plays the start-up splash: it clears the video's target texture, hides the HUD, blocks
 * interactions, then plays a logo video while the group fades and scales in. In demo builds it
 * crossfades to a demo message. When the timeline ends it lifts the cutscene lock, sets the static
 * isFinished flag and changes to the main menu.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class SplashScreen : MonoBehaviour
{
    private Sequence _sequence;
    public static bool isFinished;

    public Transform scaler;
    public CanvasGroup canvasGroup;
    public CanvasGroup demoMessage;
    public VideoPlayer videoPlayer;
    public RawImage rawImage;

    // Start is called before the first frame update
    void Start()
    {
        ShowSplash();
    }

    private void OnDisable()
    {
        _sequence?.Kill();
    }

    private void ShowSplash()
    {
        // A fresh transparent render texture replaces the video target before playback, so no
        // stale frame is drawn before the first video frame arrives.
        ClearTexture();

        bool demoOn = BoolService.CheckBool("b_is_demo");

        videoPlayer.Prepare();
        // Setting the cutscene flag before HideHud means HUD elements accept the hide request and
        // refuse to show again until the flag is cleared.
        MenuService.Instance.CutsceneForceNoMenu = true;
        MenuService.Instance.HideHud(true);
        InteractObject.DisableInteractions(true);

        _sequence = DOTween.Sequence().SetUpdate(true);

        // Timeline: the video starts at 1 s, the group fades in from 1 to 2 s, and the joined
        // scale-up runs from 1 to 9 s.
        _sequence.Append(DOVirtual.DelayedCall(1f, () => { videoPlayer.Play(); AudioService.Instance.PlaySound("audio_logo_splash"); }));
        _sequence.Append(canvasGroup.DOFade(1f, 1f));
        _sequence.Join(scaler.DOScale(1.1f, 8f).SetEase(Ease.Linear));

        if (demoOn)
        {
            // In demo mode the video and group fade out from 4.5 to 5.5 s, and the demo message
            // fades in from 5.5 s.
            _sequence.Insert(4.5f, rawImage.DOFade(0f, 1f));
            _sequence.Insert(4.5f, canvasGroup.DOFade(0f, 1f));
            _sequence.Insert(5.5f, demoMessage.DOFade(1f, 1f));
            _sequence.Insert(5.6f, demoMessage.transform.DOScale(1.1f, 8f).SetEase(Ease.Linear));
        }

        // A zero-delay call inserted at a set time works as a timed callback: it fires at 10 s in
        // demo mode and at 5.3 s otherwise.
        _sequence.Insert(demoOn ? 10f : 5.3f, DOVirtual.DelayedCall(0f, () => { MenuService.Instance.CutsceneForceNoMenu = false; isFinished = true; InstanceService.ChangeToMainMenu(true); }));
    }

    private void ClearTexture()
    {
        CustomRenderTexture blank = new CustomRenderTexture(1280, 720, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
        blank.initializationMode = CustomRenderTextureUpdateMode.OnDemand;
        blank.initializationSource = CustomRenderTextureInitializationSource.TextureAndColor;
        blank.initializationColor = new Color(1f, 0f, 0f, 0f);
        blank.autoGenerateMips = false;
        blank.useMipMap = false;
        blank.Initialize();

        videoPlayer.targetTexture = blank;
        rawImage.material.mainTexture = blank;
    }
}
