using FMODUnity;
using UnityEngine;

/// <summary>
/// One playing sound from AudioService's pool. It goes back to the pool (inactive) when the sound
/// ends or when Return is called.
/// </summary>
public class AudioClipPlayer : MonoBehaviour
{
    public StudioEventEmitter fmodEventEmitter;

    private void Update()
    {
        if (!fmodEventEmitter.IsPlaying())
        {
            Return();
        }
    }

    /// <summary>
    /// Stops the sound and gives the player back. A player already given back is left alone.
    /// </summary>
    public void Return()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        fmodEventEmitter.Stop();
        gameObject.SetActive(false);
    }
}
