// Stand-ins for Unity's rendering, physics and sound components. Nothing is drawn or heard:
// they keep the values the game sets and reads. Written for this project from the game's calls.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; } }
        /// <summary>
        /// Returns the same object as sharedMaterial, so edits reach every user of it, whereas
        /// Unity's renderer.material makes a per-renderer copy on first access.
        /// </summary>
        public Material material { get { return m_Material ?? (m_Material = new Material((Shader)null)); } set { m_Material = value; } }
        /// <summary>
        /// Only one material is kept: the getter gives a one-element array and the setter keeps
        /// just the first entry, unlike Unity, which keeps every slot.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { m_Material = value != null && value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return materials; } set { materials = value; } }
        /// <summary>
        /// A zero-size box at the transform's position, whereas Unity gives the world-space box
        /// around the rendered mesh.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class MeshRenderer : Renderer { }

    public class TrailRenderer : Renderer { public float time { get; set; } }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
        public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindWithTag("MainCamera");
                // Falls back to any Camera when none is tagged MainCamera, whereas Unity's
                // Camera.main returns null in that case.
                return go != null ? go.GetComponent<Camera>() : (Camera)FindObjectOfType(typeof(Camera));
            }
        }

        public Color backgroundColor { get; set; }
        public float depth { get; set; }
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 1f;
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

        // Orthographic projection: orthographicSize world units from the centre to the top edge; the
        // camera's own scale plays no part, as in Unity.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            // The orthographic flag is never read, so a perspective camera is projected as
            // orthographic too, unlike Unity.
            Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            Rect px = pixelRect;
            float unitsToPixels = px.height / (2f * orthographicSize);
            return new Vector3(px.x + px.width / 2f + local.x * unitsToPixels, px.y + px.height / 2f + local.y * unitsToPixels, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Rect px = pixelRect;
            float pixelsToUnits = (2f * orthographicSize) / px.height;
            var local = new Vector3((screen.x - px.x - px.width / 2f) * pixelsToUnits, (screen.y - px.y - px.height / 2f) * pixelsToUnits, screen.z);
            return transform.position + transform.rotation * local;
        }


    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class GUIText : Behaviour
    {
        public string text { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public Vector2 pixelOffset { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public float startSize { get; set; } = 1f;
        public float startSpeed { get; set; } = 5f;
        public float gravityModifier { get; set; }
        public bool loop { get; set; }

        public void Play() { isPlaying = true; isPaused = false; }
        public void Pause() { isPaused = true; isPlaying = false; }
        public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.Play(); }
        public void Pause(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) p.Pause(); }
        ParticleSystem[] Family(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
        public void Stop() { isPlaying = false; isPaused = false; }
        public void Clear() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
