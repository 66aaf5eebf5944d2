using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A one-shot surprise pop-up that cannot play again until 15 seconds after its last start.
/// </summary>
public class AggroImage : MonoBehaviour
{
    public Image image;
    
    private Sequence _playSequence;

    private float _waitMax = 15f;

    private bool _waiting = false;
    private float _waitCapacitor = 0f;
    private float _waitStart;

    private void Update()
    {
        if (_waiting)
        {
            _waitCapacitor += TimeService.DeltaTime();
            if (_waitCapacitor > _waitMax)
            {
                _waitCapacitor = 0f;
                _waiting = false;
            }
        }
    }

    public void Play()
    {
        // Calls during the cooldown are dropped and not queued. Update stops counting once the
        // pop-up has hidden itself, so the time since the last start ends the cooldown too.
        if (_waiting && Time.time - _waitStart <= _waitMax) return;

        _waiting = true;
        _waitCapacitor = 0f;
        _waitStart = Time.time;
        
        gameObject.SetActive(true);

        // Killed without completing so that the earlier OnComplete does not hide the object that
        // was just shown.
        _playSequence?.Kill();
        image.rectTransform.localScale = Vector3.zero;
        image.rectTransform.localEulerAngles = new Vector3(0, 0, -20);

        _playSequence = DOTween.Sequence();

        _playSequence.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });

        _playSequence.Insert(0f, image.rectTransform.DOScale(1, 0.3f).SetEase(Ease.OutBack, 2f));
        // Two yoyo loops tilt from -20 to 20 and back again, giving a 0.3 second wobble.
        _playSequence.Append(image.rectTransform.DOLocalRotate(new Vector3(0, 0, 20f), 0.15f).SetLoops(2, LoopType.Yoyo));

        _playSequence.Append(image.rectTransform.DOLocalRotate(new Vector3(0, 0, 0), 0.15f));
        _playSequence.Append(image.rectTransform.DOScale(0f, 0.3f).SetEase(Ease.InBack, 2f));
        
        AudioService.Instance.PlaySound("audio_npc_surprise");
    }

    /// <summary>
    /// Disabling force-completes the tween; the cooldown goes on.
    /// </summary>
    private void OnDisable()
    {
        Stop();
    }

    public void Stop()
    {
        _playSequence?.Kill(true);
        
        gameObject.SetActive(false);
    }
}
