// Stand-in for the engine's rendering, animation and audio: they keep what the code sets and
// draw or play nothing. Clips are blank, so they end as soon as they start unless they loop.
using System.Collections.Generic;

namespace UnityEngine
{
    // Screen point (x, y) is world (position.x + x, position.y + y); rays go along +z from the camera's z.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.Objects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.Find(typeof(Camera)) is Camera c && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Ray(new Vector3(p.x + position.x, p.y + position.y, p.z), Vector3.forward);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position - transform.position;
        }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

        public Texture mainTexture { get; set; }

        public void SetColor(string name, Color color) => _colors[name] = color;
        public Color GetColor(string name) => _colors.TryGetValue(name, out Color c) ? c : Color.clear;
        public void SetTextureOffset(string name, Vector2 offset) => _offsets[name] = offset;
        public Vector2 GetTextureOffset(string name) => _offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material _material;

        public bool enabled { get; set; } = true;
        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1, 1, 0, 0);
        public Material sharedMaterial { get; set; }

        // The renderer's own copy of its shared material, made on first use.
        public Material material
        {
            get
            {
                if (_material == null)
                {
                    // The copy keeps the shared material's name, and sharedMaterial still points
                    // at the original; Unity adds an " (Instance)" suffix to the copy and makes it
                    // the renderer's shared material from then on.
                    _material = sharedMaterial ? (Material)sharedMaterial.CloneAsset() : new Material { name = name };
                }
                return _material;
            }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets a flag, so isPlaying stays true until Stop, whereas in Unity it turns
        /// false by itself once a non-looping system has finished.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // Clips are blank: a played clip runs until the frame ends or Stop.
    public class Animation : Behaviour
    {
        int _frame = -1;

        public string clipName { get; private set; }
        public bool isPlaying => _frame == Time.frameCount;

        public bool Play()
        {
            return Play("");
        }

        public bool Play(string animation)
        {
            clipName = animation;
            _frame = Time.frameCount;
            // Any clip name is reported as a success, whereas Unity returns false when there is no
            // clip by that name or no default clip.
            return true;
        }

        public void Stop()
        {
            _frame = -1;
        }
    }

    // The state played or triggered holds for its frame; then the controller is back in "Idle".
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        string _state = "Idle";
        int _frame = -1;

        public void Play(string stateName)
        {
            _state = stateName;
            _frame = Time.frameCount;
        }

        public void SetTrigger(string name)
        {
            // A trigger here switches at once to the state with the trigger's name, whereas Unity
            // only sets a trigger parameter and leaves any state change to the controller's
            // transitions.
            Play(name);
        }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float v) ? v : 0;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(_frame == Time.frameCount ? _state : "Idle");
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string _name;

        internal AnimatorStateInfo(string name)
        {
            _name = name;
        }

        public bool IsName(string name) => _name == name;
    }

    public class AudioClip : Object
    {
        public float length => 0;
    }

    public class AudioSource : Behaviour
    {
        bool _playing;
        bool _paused;
        float _start;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => _playing && clip && (loop || Time.time < _start + clip.length);

        public void Play()
        {
            _playing = true;
            _paused = false;
            _start = Time.time;
        }

        public void Pause()
        {
            _paused = _playing;
            _playing = false;
        }

        public void UnPause()
        {
            _playing |= _paused;
            _paused = false;
        }

        public void Stop()
        {
            _playing = _paused = false;
        }

        // Plays over the current clip; a blank clip ends at once.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
