// Stand-in for the Unity engine's audio, cameras and rendering, plain: an AudioSource keeps its clip,
// volume, mute and a playing flag; a Camera projects with a plain pinhole (or orthographic) model on the
// 960 x 640 screen; art assets are blank placeholders.
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 1f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake;
        bool playing;

        public bool isPlaying { get { return playing && clip != null; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void UnPause() { playing = clip != null; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }

    public class Texture : Object
    {
        public int width { get { return 2; } }
        public int height { get { return 2; } }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name; }
        public void SetColor(string property, Color c) { if (property == "_Color") color = c; }
    }

    public class Mesh : Object { }

    public class Renderer : Component
    {
        [SerializeField] bool mEnabled = true;
        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
        [SerializeField] Material mMaterial;
        public Material sharedMaterial { get { return mMaterial; } set { mMaterial = value; } }
        public Material material
        {
            get { return mMaterial ?? (mMaterial = new Material { name = "Default-Material" }); }
            set { mMaterial = value; }
        }
        public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) mMaterial = value[0]; } }
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 1f;
        public int cullingMask = -1;
        public float depth;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.LiveObjects())
                    if (go.activeInHierarchy && go.CompareTag("MainCamera"))
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }

        float Focal { get { return Screen.height * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float OrthoScale { get { return Screen.height * 0.5f / orthographicSize; } }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.InverseTransformDirection(world - transform.position);
            if (orthographic)
                return new Vector3(Screen.width * 0.5f + p.x * OrthoScale, Screen.height * 0.5f + p.y * OrthoScale, p.z);
            float z = Math.Abs(p.z) < 1e-5f ? 1e-5f : p.z;
            return new Vector3(Screen.width * 0.5f + p.x / z * Focal, Screen.height * 0.5f + p.y / z * Focal, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float dx = screen.x - Screen.width * 0.5f, dy = screen.y - Screen.height * 0.5f;
            Vector3 local = orthographic
                ? new Vector3(dx / OrthoScale, dy / OrthoScale, screen.z)
                : new Vector3(dx * screen.z / Focal, dy * screen.z / Focal, screen.z);
            return transform.position + transform.TransformDirection(local);
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), transform.forward);
            Vector3 far = ScreenToWorldPoint(new Vector3(screen.x, screen.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
    }
}
