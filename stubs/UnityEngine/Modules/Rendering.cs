// Stand-in for UnityEngine's camera, textures, sprites, materials, renderers and IMGUI/Gizmos drawing, headless (engine replacement; not Unity's code).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum RenderTextureReadWrite { Default }
    public enum CustomRenderTextureUpdateMode { OnLoad, OnDemand }
    public enum CustomRenderTextureInitializationSource { TextureAndColor }
    public enum ScaleMode { StretchToFill }

    public class Camera : Behaviour
    {
        // First active, enabled camera tagged "MainCamera"; else the first active, enabled camera.
        public static Camera main
        {
            // Unity's Camera.main gives null when no enabled camera is tagged MainCamera, but this
            // stub falls back to the first active, enabled camera.
            get
            {
                Camera first = null;
                foreach (GameObject go in GameObject.AllObjects)
                    foreach (Camera c in go.GetComponents<Camera>())
                    {
                        if (!c.isActiveAndEnabled) continue;
                        if (go.tag == "MainCamera") return c;
                        if (first == null) first = c;
                    }
                return first;
            }
        }

        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public float aspect => (float)Width / Height;

        int Width => targetTexture != null ? targetTexture.width : Screen.width;
        int Height => targetTexture != null ? targetTexture.height : Screen.height;
        float PixelsPerUnit => Height / (2f * orthographicSize);

        // Orthographic projection along the camera's forward (+z when unrotated).
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            // This stub always projects orthographically and has no orthographic switch, whereas a
            // Unity camera is perspective unless set otherwise.
            Vector3 d = position - transform.position;
            float k = PixelsPerUnit;
            return new Vector3(Vector3.Dot(d, transform.right) * k + Width * 0.5f, Vector3.Dot(d, transform.up) * k + Height * 0.5f, Vector3.Dot(d, transform.forward));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Width, position.y / Height, position.z);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float k = PixelsPerUnit;
            Vector3 origin = transform.position + transform.right * ((pos.x - Width * 0.5f) / k) + transform.up * ((pos.y - Height * 0.5f) / k);
            return new Ray(origin, transform.forward);
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        static Texture2D _gray;
        public static Texture2D linearGrayTexture => _gray ?? (_gray = new Texture2D(4, 4) { name = "LinearGray" });

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Keeps the size read from a PNG or JPEG header; no pixels are decoded.
        public bool LoadImage(byte[] data)
        {
            // Data in any other format, or a PNG or JPEG whose size field is never reached, still
            // returns true here and keeps the old size, where Unity returns false for data it
            // cannot load.
            if (data == null || data.Length == 0) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
            }
            else if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 9 < data.Length && data[i] == 0xFF;)
                {
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(data, i + 5, 2);
                        width = BigEndian(data, i + 7, 2);
                        break;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return true;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int i = 0; i < count; i++) v = (v << 8) | d[at + i];
            return v;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        static RenderTexture() { Engine.ResetHooks += () => active = null; }

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public bool autoGenerateMips { get; set; } = true;
        public bool useMipMap { get; set; }
        // The colour the texture was last filled with (GL.Clear or initialization).
        internal Color fill;
    }

    public class CustomRenderTexture : RenderTexture
    {
        public CustomRenderTexture(int width, int height, RenderTextureFormat format, RenderTextureReadWrite readWrite) : base(width, height, 0, format) { }

        public CustomRenderTextureUpdateMode initializationMode { get; set; } = CustomRenderTextureUpdateMode.OnLoad;
        public CustomRenderTextureInitializationSource initializationSource { get; set; }
        public Color initializationColor { get; set; } = Color.white;
        public void Initialize() { if (initializationSource == CustomRenderTextureInitializationSource.TextureAndColor) fill = initializationColor; }
    }

    public static class GL
    {
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            // Only the colour is recorded, and only on an active render texture: depth is not
            // modelled, and with no active texture nothing happens, whereas Unity clears the
            // current target, including the screen.
            if (clearColor && RenderTexture.active != null) RenderTexture.active.fill = backgroundColor;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Material : Object
    {
        Dictionary<string, int> _ints = new Dictionary<string, int>();

        internal Material(string name) { this.name = name; }

        public Texture mainTexture { get; set; }
        public void SetInt(string name, int value) { _ints[name] = value; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        string _state;
        /// <summary>
        /// Play only keeps the state name here; no animation is evaluated, unlike Unity.
        /// </summary>
        public void Play(string stateName) { _state = stateName; }
    }

    public class ParticleSystem : Component
    {
        bool _playing, _loop = true;
        float _startTime, _duration = 5f;

        // A non-looping system stops by itself once its duration has passed (scaled time).
        public bool isPlaying => _playing && (_loop || Time.time - _startTime < _duration);
        public MainModule main => new MainModule(this);

        public void Play()
        {
            if (isPlaying) return;
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() { _playing = false; }

        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public bool loop { get => _ps._loop; set => _ps._loop = value; }
        }
    }

    public class GUIStyle
    {
        public int fontSize { get; set; }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    // Immediate-mode drawing has no screen here: the calls keep their state and draw nothing.
    public static class GUI
    {
        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;
        public static GUISkin skin { get; set; } = new GUISkin();
        static GUI() { Engine.ResetHooks += () => { depth = 0; color = Color.white; skin = new GUISkin(); }; }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        static Gizmos() { Engine.ResetHooks += () => color = Color.white; }
        /// <summary>
        /// These draw nothing here, where Unity draws gizmos in the Scene view; only color keeps
        /// state.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
