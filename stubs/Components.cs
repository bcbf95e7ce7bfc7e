// Stand-in for the Unity engine, not Unity itself: the built-in components and services that src/ uses. They
// hold the state the code reads and writes; physics queries compute over the active colliders' axis-aligned
// bounds, and nothing moves by itself or is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// The frame's time times timeScale.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Application
    {
        public static bool isPlaying => true;

        /// <summary>
        /// Set when Quit was asked; the host decides what to do with it.
        /// </summary>
        public static bool quitRequested { get; internal set; }

        public static void Quit() => quitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing in this stub, while Unity draws a wire sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 linearVelocity { get; set; }
        public LayerMask excludeLayers { get; set; }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds => new Bounds(transform.position + center, size);
    }

    public class Collision
    {
        public GameObject gameObject { get; init; }
    }

    public static class Physics
    {
        internal static readonly List<(Collider, Collider)> ignored = new List<(Collider, Collider)>();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) => Engine.Colliders()
            .Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(Closest(c.bounds, position), position) <= radius)
            .ToArray();

        static Vector3 Closest(Bounds b, Vector3 p) => new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));

        /// <summary>
        /// The nearest collider in front of the ray's origin; one the origin lies inside is not hit.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            float nearest = float.MaxValue;
            foreach (Collider c in Engine.Colliders())
            {
                float enter = 0;
                float exit = float.MaxValue;
                float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
                float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
                Bounds b = c.bounds;
                float[] min = { b.min.x, b.min.y, b.min.z };
                float[] max = { b.max.x, b.max.y, b.max.z };
                for (int i = 0; i < 3; i++)
                {
                    if (Math.Abs(d[i]) < 1e-6f)
                    {
                        exit = o[i] < min[i] || o[i] > max[i] ? -1 : exit;
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i];
                    float t2 = (max[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                bool inside = o.Select((v, i) => v >= min[i] && v <= max[i]).All(b => b);
                if (!inside && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * enter, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Only records the pair, as there is no simulation to apply it to.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            ignored.Remove((collider1, collider2));
            if (ignore)
            {
                ignored.Add((collider1, collider2));
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2) => ignored.Contains((collider1, collider2)) || ignored.Contains((collider2, collider1));
    }

    /// <summary>
    /// Play sets the current state at once; there are no transitions, so a state lasts until the next Play.
    /// </summary>
    public class Animator : Component
    {
        string state;

        public float speed { get; set; } = 1;

        public void Play(string stateName) => state = stateName;

        /// <summary>
        /// layerIndex is ignored here, while Unity answers for the given layer; the clip is a new
        /// object named after the last Play.
        /// </summary>
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => state == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = new AnimationClip { name = state } } };
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; init; }
    }

    public class AnimationClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
    }

    public class LineRenderer : Component
    {
        readonly List<Vector3> positions = new List<Vector3>();

        public int positionCount
        {
            get => positions.Count;
            set
            {
                while (positions.Count < value)
                {
                    positions.Add(Vector3.zero);
                }
                positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class AudioClip : Object
    {
        public float length { get; init; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        /// <summary>
        /// Stays true after Play or PlayOneShot until Stop, since nothing plays out here; in Unity
        /// it turns false once a non-looping sound ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void PlayOneShot(AudioClip clip) => isPlaying = true;
    }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1;
    }

    /// <summary>
    /// A pinhole camera looking along +z; its rotation is not used.
    /// </summary>
    public class Camera : Component
    {
        public float fieldOfView = 60;
        /// <summary>
        /// Fixed at 1920×1080 and settable here, whereas Unity's pixelWidth and pixelHeight are
        /// read-only and follow the screen or render target.
        /// </summary>
        public int pixelWidth = 1920;
        public int pixelHeight = 1080;

        public static Camera main => Engine.objects.Where(g => g.CompareTag("MainCamera") && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        float UnitsPerPixel(float depth) => depth * (float)Math.Tan(fieldOfView * Math.PI / 360) / (pixelHeight / 2f);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float k = UnitsPerPixel(position.z);
            return transform.position + new Vector3((position.x - pixelWidth / 2f) * k, (position.y - pixelHeight / 2f) * k, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float k = UnitsPerPixel(d.z);
            return new Vector3(d.x / k + pixelWidth / 2f, d.y / k + pixelHeight / 2f, d.z);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }
}
