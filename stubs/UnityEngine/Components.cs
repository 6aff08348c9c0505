// Stand-in for Unity's built-in components. Physics, rendering and audio are not rebuilt: these hold
// what is set on them and nothing moves by itself. Physics.Raycast answers from the colliders in the
// world with a plain ray test. Camera projects orthographically (5 world units to half the screen).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Every name gives a new shader here, while Unity's Shader.Find gives null for a name it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            colors = new Dictionary<string, Color>(source.colors);
            vectors = new Dictionary<string, Vector4>(source.vectors);
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public void SetVector(string name, Vector4 vector) { vectors[name] = vector; }
    }

    public class Renderer : Component
    {
        Material shared;
        Material instance;
        public bool enabled = true;

        /// <summary>
        /// With no material set, a read makes a new material named after the object, where Unity
        /// gives null.
        /// </summary>
        public Material sharedMaterial { get { return shared ?? (shared = new Material { name = name }); } set { shared = value; instance = null; } }

        /// <summary>As Unity: the first read makes this renderer its own copy of the shared material,
        /// which sharedMaterial answers from then on.</summary>
        public Material material
        {
            get { return instance ?? (instance = shared = new Material(sharedMaterial)); }
            set { instance = value; shared = value; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Camera : Behaviour
    {
        const float HalfHeight = 5f;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main { get { return (Camera)Object.FindObjectOfType(typeof(Camera)); } }
        public static Camera mainCamera { get { return main; } }

        float UnitsPerPixel { get { return HalfHeight * 2f / Screen.height; } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * UnitsPerPixel, (position.y - Screen.height * 0.5f) * UnitsPerPixel, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Screen.width * 0.5f, local.y / UnitsPerPixel + Screen.height * 0.5f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.forward);
        }
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get { return transform.position; } }
        /// <summary>
        /// The world-space torque divided by mass goes straight into angularVelocity: (0,2,0) with
        /// mass 2 adds (0,1,0). Unity applies torque during the physics step through the inertia
        /// tensor.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque) { angularVelocity += transform.rotation * torque / mass; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Distance along the ray to this collider, or -1; a plain box or sphere test in
        /// world space around the transform.</summary>
        internal virtual float Hit(Ray ray)
        {
            // The box is the lossy scale around the position, axis-aligned whatever the rotation,
            // and the collider's size and centre are ignored. Because near starts at 0, a ray that
            // starts inside hits at distance 0, which Unity does not report.
            Vector3 half = transform.lossyScale * 0.5f;
            Vector3 min = transform.position - Abs(half), max = transform.position + Abs(half);
            float near = 0f, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
                float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
                float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
                if (Math.Abs(d) < 1e-8f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1f;
            }
            return near;
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class SphereCollider : Collider
    {
        internal override float Hit(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float radius = 0.5f * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - transform.position;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - radius * radius;
            float disc = b * b - c;
            if (disc < 0f) return -1f;
            float t = -b - Mathf.Sqrt(disc);
            // From inside the sphere the exit point is taken, so the ray still hits, unlike Unity.
            if (t < 0f) t = -b + Mathf.Sqrt(disc);
            return t < 0f ? -1f : t;
        }
    }

    /// <summary>What a collision message carries; tests make one for the object that hit.</summary>
    public class Collision
    {
        public Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
        public Transform transform { get { return gameObject.transform; } }
    }

    public struct LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        /// <summary>Unity's built-in layers, then each new name gets the next free layer (8 up).</summary>
        public static int NameToLayer(string layerName)
        {
            // Unity gives -1 for a name that no layer has. Here the name is added as a new layer.
            int i = layers.IndexOf(layerName);
            if (i >= 0) return i;
            while (layers.Count < 8) layers.Add("");
            layers.Add(layerName);
            return layers.Count - 1;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// Passing -1 lets the Ignore Raycast layer be hit too, while Unity's default mask leaves
        /// that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.MaxValue, -1); }

        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit hit; return Raycast(ray, out hit, maxDistance, -1); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (GameObject go in PlayerLoop.LiveObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    if (col == null || !col.enabled || col.destroyed) continue;
                    float d = col.Hit(ray);
                    if (d < 0f || d > best) continue;
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d };
                }
            }
            return found;
        }
    }

    public class AudioClip : Object { }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, while in Unity it turns false when a non-looping clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                // An unknown name makes a new state here, where Unity gives null.
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { clip = new AnimationClip { name = name } };
                return s;
            }
        }

        /// <summary>Nothing is animated.</summary>
        public bool Play(string animation) { return true; }
    }

    public class ParticleSystem : Component
    {
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public void Play() { }
        public void Play(bool withChildren) { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; }
        public void Emit() { }
    }

    public class GUIStyle { }

    /// <summary>The renderer isn't rebuilt: GUI draws nothing.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void Label(string text) { }
        public static void Space(float pixels) { }
    }
}
