// Stand-in for UnityEngine.Video's VideoPlayer and VideoClip: playback is a clock, no frames are decoded (engine replacement; not Unity's code).
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
        public double frameRate { get; set; } = 30.0;
    }

    // A Behaviour in Unity; a MonoBehaviour here so that the engine's Update message advances it.
    public class VideoPlayer : MonoBehaviour
    {
        VideoClip _clip;
        bool _playing;
        double _time;

        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }

        public VideoClip clip
        {
            get => _clip;
            set
            {
                if (_clip == value) return;
                _clip = value;
                bool wasPlaying = _playing;
                Stop();
                if (wasPlaying) Play();
            }
        }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying => _playing;
        public double length => _clip != null ? _clip.length : 0.0;
        public float frameRate => _clip != null ? (float)_clip.frameRate : 30f;
        public long frame => (long)System.Math.Floor(_time * frameRate);

        public void Prepare() { isPrepared = true; }

        // As in Unity, a player that is not active and enabled cannot start.
        public void Play()
        {
            if (_playing || !isActiveAndEnabled) return;
            if (_time >= length) _time = 0;
            isPrepared = true;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _time = 0;
            isPrepared = false;
        }

        void OnEnable() { if (playOnAwake) Play(); }
        void OnDisable() { Stop(); }

        // Runs on unscaled time; a clip that reaches its end stops there, still prepared, or starts
        // over when looping.
        void Update()
        {
            if (!_playing) return;
            _time += Time.unscaledDeltaTime;
            if (_time < length) return;
            if (isLooping && length > 0) _time %= length;
            else _playing = false;
        }
    }
}
