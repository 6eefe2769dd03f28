// Stand-in for Unity's runtime services (rendering records, camera projection, physics ray casts,
// input, time, screen, application, audio): written for this project, not Unity's code. Nothing
// is drawn or heard; each type keeps the state the scripts set and does the maths they call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Records what scripts set on renderers, audio and input, and does camera projection and ray
    /// casts against boxes found in the engine's shared component list. Input keeps the buttons
    /// held now and those held at the last EndFrame. A press or release shows for as long as those
    /// two sets differ, and EndFrame also clears every axis.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        public int sortingOrder;
        bool ownMaterial;

        // Reading material gives this renderer its own copy, as in Unity
        public Material material
        {
            get
            {
                // The copy keeps the source's name, whereas Unity's renderer.material names its
                // instance copy with an " (Instance)" suffix.
                if (!ownMaterial) sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                ownMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = false;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public Color startColor { get; private set; }
        public Color endColor { get; private set; }

        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }
    }

    /// <summary>
    /// A perspective camera looking along its +Z; the viewport runs 0..1 from the bottom left.
    /// </summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera" && Engine.Active(c)); }
        }

        float HalfHeight { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(0.5f + 0.5f * local.x / (local.z * HalfHeight * Aspect), 0.5f + 0.5f * local.y / (local.z * HalfHeight), local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * HalfHeight * Aspect, (2 * position.y / Screen.height - 1) * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public struct Ray
    {
        Vector3 directionField;
        public Vector3 origin;
        public Vector3 direction { get { return directionField; } set { directionField = value.normalized; } }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            directionField = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public abstract class Collider : Component
    {
        internal abstract bool Cast(Ray ray, out RaycastHit hit);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        // Slab test in the box's own frame; a ray starting inside the box does not hit it
        internal override bool Cast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            Quaternion toLocal = Quaternion.Inverse(transform.rotation);
            Vector3 o = toLocal * (ray.origin - transform.position) - center, d = toLocal * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2;
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (Mathf.Abs(o[i]) > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                if (Mathf.Min(t1, t2) > near)
                {
                    near = Mathf.Min(t1, t2);
                    axis = i;
                }
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (axis < 0 || near <= 0 || near > far) return false;
            Vector3 normal = Vector3.zero;
            normal[axis] = d[axis] > 0 ? -1 : 1;
            hit = new RaycastHit { point = ray.origin + ray.direction * near, normal = transform.rotation * normal, distance = near, collider = this };
            return true;
        }
    }

    public static class Physics
    {
        /// <summary>
        /// The default mask of -1 includes every layer, so objects on the Ignore Raycast layer are
        /// hit. Unity's default mask, DefaultRaycastLayers, leaves that layer out.
        /// </summary>
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            Ray ray = new Ray(origin, direction);
            var hits = new List<RaycastHit>();
            foreach (Collider c in Engine.components.OfType<Collider>().ToArray())
                if (Engine.Active(c) && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Cast(ray, out RaycastHit hit) && hit.distance <= maxDistance)
                    hits.Add(hit);
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
    }

    public struct LayerMask
    {
        static string[] layers;

        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

        // Layer names come from the layers list of ProjectSettings/TagManager.asset
        public static int NameToLayer(string layerName)
        {
            if (layers == null)
                layers = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                    .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith("-"))
                    .Select(l => l.Trim().Substring(1).Trim()).ToArray();
            return Array.IndexOf(layers, layerName);
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public static class Screen
    {
        public static int width { get; set; } = 800;
        public static int height { get; set; } = 600;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
    }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>
    /// Input as the host sets it; a button's Down and Up follow from the last frame's.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<int> held = new HashSet<int>(), heldLastFrame = new HashSet<int>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static bool touchSupported { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetMouseButton(int button) { return held.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return held.Contains(button) && !heldLastFrame.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !held.Contains(button) && heldLastFrame.Contains(button); }
        /// <summary>
        /// An axis the host has not set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

        // Axes such as the scroll wheel are one frame's motion
        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            axes.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; }
        public static string persistentDataPath { get; set; }

        public static bool CanStreamedLevelBeLoaded(string levelName)
        {
            return levelName != null && SceneManagement.SceneManager.scenes.ContainsKey(levelName);
        }
    }

    public class AsyncOperation
    {
        /// <summary>
        /// An operation is always finished with progress 1, and allowSceneActivation has no effect,
        /// unlike Unity, where an async load runs over frames.
        /// </summary>
        public float progress = 1;
        public bool isDone = true;
        public bool allowSceneActivation;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// No clip is needed and nothing ends playback, so isPlaying stays true until Stop, even
        /// with loop false.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
