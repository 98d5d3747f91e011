// Stand-in for UnityEngine's built-in components and assets (Camera, AudioSource, renderers,
// particles, colliders, Animator, textures): they keep their values; nothing is drawn or played.
// Not Unity's code.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float orthographicSize = 1f;

        /// <summary>
        /// Gives any camera under the first active root that has one, unlike Unity, which returns
        /// the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectOfType<Camera>(); }
        }

        // The UI camera maps one world unit to the screen's half height, centred.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = Screen.height * 0.5f / orthographicSize;
            return new Vector3((p.x - Screen.width * 0.5f) / unit, (p.y - Screen.height * 0.5f) / unit, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float unit = Screen.height * 0.5f / orthographicSize;
            return new Vector3(p.x * unit + Screen.width * 0.5f, p.y * unit + Screen.height * 0.5f, p.z);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        bool m_Playing;

        /// <summary>
        /// Stays true after Play until Stop or Pause, unlike Unity, where it turns false when the
        /// clip ends.
        /// </summary>
        public bool isPlaying
        {
            get { return m_Playing && enabled; }
        }

        public void Play()
        {
            m_Playing = clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public void Release()
        {
        }
    }

    public class Material : Object
    {
        public int renderQueue;
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial = new Material();
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public float time;

        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
        }
    }

    public class ParticleEmitter : Component
    {
        public float time;

        public void Simulate(float t)
        {
            time += t;
        }
    }

    public class ParticleRenderer : Renderer
    {
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
    }
}
