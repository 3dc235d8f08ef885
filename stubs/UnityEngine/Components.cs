// Stand-in for the Unity 4 engine (not Unity's code): the plain components. Nothing is drawn or
// played; renderers, text and sound only keep the state that scripts set, for the player to show.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);

        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; mainTextureScale = source.mainTextureScale; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material ownMaterial;

        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material("")); }
            set { ownMaterial = value; }
        }

        /// <summary>
        /// Bounds here are a box at the world position sized by the local scale only; Unity derives
        /// them from the mesh in world space.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.localScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public float startWidth, endWidth;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        /// <summary>
        /// Play makes no sound in this stub, unlike Unity, which plays the source's clip.
        /// </summary>
        public void Play() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Colliders are tested on x and y only, from the object's position and scale.</summary>
    public abstract class Collider : Component
    {
        public bool enabled = true;
        internal abstract bool Contains(float x, float y);
    }

    public class BoxCollider : Collider
    {
        internal override bool Contains(float x, float y)
        {
            // Unity scales a box collider's own size by the world scale; here the local scale
            // alone is the box.
            Vector3 p = transform.position, s = transform.localScale;
            return Mathf.Abs(x - p.x) <= Mathf.Abs(s.x) / 2f && Mathf.Abs(y - p.y) <= Mathf.Abs(s.y) / 2f;
        }
    }

    public class SphereCollider : Collider
    {
        internal override bool Contains(float x, float y)
        {
            Vector3 p = transform.position, s = transform.localScale;
            float radius = Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) / 2f;
            return (x - p.x) * (x - p.x) + (y - p.y) * (y - p.y) <= radius * radius;
        }
    }

    /// <summary>An orthographic camera looking along +z, one unit a pixel at size 640.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 640f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = orthographicSize * 2f / Screen.height;
            Vector3 eye = transform.position;
            return new Vector3(eye.x + (screen.x - Screen.width / 2f) * unitsPerPixel,
                               eye.y + (screen.y - Screen.height / 2f) * unitsPerPixel, eye.z + screen.z);
        }

        public Ray ScreenPointToRay(Vector3 screen) { return new Ray(ScreenToWorldPoint(screen), Vector3.forward); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }
}
