using System;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

namespace WegoSystem
{
    /// <summary>
    /// Plays voice lines, one at a time. A line is the FMOD event named by its localisation key.
    /// Its length is taken from its localised text, as long as reading it takes, and
    /// OnLineFinished is raised when it is over.
    /// </summary>
    public class VoiceOverService : MonoBehaviour
    {
        public static VoiceOverService Instance;

        /// <summary>
        /// Raised when the current line is over. A line cut off by the next one raises nothing.
        /// </summary>
        public static Action OnLineFinished;

        private const float SecondsPerCharacter = 0.07f;
        private const float MinimumLineLength = 1.5f;

        private EventInstance _line;
        private Tween _lineTimer;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// The key alone names the line, so the speaker does not change what plays. Empty keys
        /// play nothing.
        /// </summary>
        public void PlayDialogue(string key, DialogueCharacter speaker = null)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }

            // The line before is cut off, and its timer with it.
            _lineTimer?.Kill();
            _line.stop(STOP_MODE.ALLOWFADEOUT);

            _line = RuntimeManager.CreateInstance(key);
            _line.start();
            _line.release();

            string text = LocalizationService.GetLocalisedText(key) ?? "";
            float length = Mathf.Max(MinimumLineLength, text.Length * SecondsPerCharacter);
            _lineTimer = DOVirtual.DelayedCall(length, () =>
            {
                // Cleared first: a handler may start the next line from here.
                _lineTimer = null;
                _line.stop(STOP_MODE.ALLOWFADEOUT);
                OnLineFinished?.Invoke();
            });
        }
    }
}
