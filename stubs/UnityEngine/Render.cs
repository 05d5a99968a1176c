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
        public bool mute;
        bool playing;

        public bool isPlaying { get { return playing && clip != null; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
    }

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
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 1f;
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
