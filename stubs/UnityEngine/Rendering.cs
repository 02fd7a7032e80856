/*
 * Stand-in for Unity's rendering, animation and audio components (UnityEngine.Sprite,
 * SpriteRenderer, Material, Camera, Animator, TrailRenderer, AudioSource and AudioClip). Nothing is
 * drawn or heard: each keeps the state the game sets and reads. A sprite is a blank 1 x 1 unit
 * placeholder; the main camera is orthographic and maps the world to a 1920 x 1080 screen.
 */
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Bounds bounds { get { return new Bounds { size = new Vector3(1, 1, 0) }; } }
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        private Material m_Material;
        public int sortingOrder;

        public Material material
        {
            get
            {
                if (ReferenceEquals(m_Material, null))
                {
                    m_Material = new Material("Sprites-Default");
                }
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite = new Sprite { name = "Blank" };
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear()
        {
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main { get { return Engine.s_MainCamera ? Engine.s_MainCamera : null; } }

        private Vector2 HalfView { get { return new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 offset = position - transform.position;
            return new Vector3((offset.x / HalfView.x + 1) * Screen.width / 2, (offset.y / HalfView.y + 1) * Screen.height / 2, offset.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (position.x * 2 / Screen.width - 1) * HalfView.x, camera.y + (position.y * 2 / Screen.height - 1) * HalfView.y, camera.z + position.z);
        }
    }

    /// <summary>
    /// Keeps the triggers it was given, in order.
    /// </summary>
    public class Animator : Behaviour
    {
        public readonly System.Collections.Generic.List<string> triggers = new System.Collections.Generic.List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }
    }
}
