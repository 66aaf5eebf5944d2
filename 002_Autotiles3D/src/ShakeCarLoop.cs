/*
 * Shakes this transform in an endless loop that keeps running even when time scale is zero, and
 * kills the loop when the object is disabled.
 */
using DG.Tweening;
using UnityEngine;

public class ShakeCarLoop : MonoBehaviour
{
    private Sequence _sequence;

    // Start is called before the first frame update
    void Start()
    {
        // A loop count of -1 means the sequence repeats forever.
        _sequence = DOTween.Sequence().SetLoops(-1).SetUpdate(true);

        // Three identical 2-second shakes are appended, so one loop lasts 6 seconds.
        _sequence.Append(transform.DOShakePosition(2, new Vector3(10, 20, 0), 2, 90, false, true, ShakeRandomnessMode.Harmonic));
        _sequence.Append(transform.DOShakePosition(2, new Vector3(10, 20, 0), 2, 90, false, true, ShakeRandomnessMode.Harmonic));
        _sequence.Append(transform.DOShakePosition(2, new Vector3(10, 20, 0), 2, 90, false, true, ShakeRandomnessMode.Harmonic));
    }

    private void OnDisable()
    {
        _sequence?.Kill();
    }
}
