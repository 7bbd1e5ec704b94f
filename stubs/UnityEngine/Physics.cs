// Stand-in for the Unity engine: colliders, raycasts, camera projection, renderers, lights, navigation and audio.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Every collider type but BoxCollider reports zero-size bounds at its position, and rays
        /// test only these bounds. Unity tests each collider's real shape.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        internal bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            float d;
            Bounds b = bounds;
            if (b.Contains(ray.origin) || !b.IntersectRay(ray, out d) || d > distance) return false;
            hitInfo = new RaycastHit { collider = this, distance = d, point = ray.GetPoint(d) };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = t.lossyScale;
                Vector3 sz = Vector3.Scale(size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
                return new Bounds(t.TransformPoint(center), sz);
            }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
        {
            Ray ray = new Ray(origin, direction);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Engine.LiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                RaycastHit h;
                if (c.Raycast(ray, out h, distance)) hits.Add(h);
            }
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Count > 0;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The orthographic size is fixed at 5, Unity's default, and cannot be set as it can in
        /// Unity.
        /// </summary>
        const float orthographicSize = 5f;
        public float fieldOfView { get; set; } = 60f;
        public bool isOrthoGraphic { get; set; }
        public int cullingMask { get; set; } = -1;
        float aspect { get { return (float)Screen.width / Math.Max(1, Screen.height); } }

        public static Camera main
        {
            get { return Engine.LiveComponents<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        float Focal { get { return 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f); } }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
            Vector3 l = isOrthoGraphic ? new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, v.z)
                                       : new Vector3(nx * aspect * v.z / Focal, ny * v.z / Focal, v.z);
            return transform.position + transform.rotation * l;
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float nx, ny;
            if (isOrthoGraphic)
            {
                nx = l.x / (orthographicSize * aspect);
                ny = l.y / orthographicSize;
            }
            else
            {
                float z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
                nx = l.x * Focal / (aspect * z);
                ny = l.y * Focal / z;
            }
            return new Vector3((nx + 1f) / 2f * Screen.width, (ny + 1f) / 2f * Screen.height, l.z);
        }
    }

    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material
        {
            get
            {
                if (mat == null) mat = new Material { name = gameObject.name + " (Instance)" };
                return mat;
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class NavMeshAgent : Behaviour
    {
        /// <summary>
        /// The agent moves in a straight line at a fixed 3.5 units a second, Unity's default speed,
        /// with no path finding around obstacles. SetDestination always reports success.
        /// </summary>
        const float speed = 3.5f;
        Vector3 dest;
        bool pathSet, stopped;
        public bool SetDestination(Vector3 target)
        {
            dest = target;
            pathSet = true;
            stopped = false;
            return true;
        }
        public float remainingDistance { get { return pathSet ? Vector3.Distance(transform.position, dest) : 0f; } }
        public void Stop() { stopped = true; }
        public void ResetPath() { pathSet = false; }
        internal override void StateChanged(bool on)
        {
            if (!on)
            {
                pathSet = false;
                stopped = false;
            }
        }

        internal void Move(float dt)
        {
            if (!pathSet || stopped) return;
            Vector3 pos = transform.position;
            Vector3 d = dest - pos;
            float dist = d.magnitude;
            if (dist <= 1e-4f) return;
            float step = Math.Min(speed * dt, dist);
            Vector3 dir = d / dist;
            transform.position = pos + dir * step;
            if (dir.x != 0f || dir.z != 0f) transform.rotation = Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.z));
        }
    }

    public class OffMeshLink : Component
    {
        public Transform startTransform { get; set; }
        public Transform endTransform { get; set; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return playing && clip != null; } }
        public void Play()
        {
            if (clip == null) return;
            playing = true;
            Print(clip, volume);
        }
        public void Stop()
        {
            if (playing && clip != null) Print(clip, 0f);
            playing = false;
        }
        public void PlayOneShot(AudioClip c) { if (c != null) Print(c, volume); }
        static void Print(AudioClip c, float v)
        {
            Console.Out.WriteLine("[audio] " + c.name + " volume " + v.ToString("0.##", CultureInfo.InvariantCulture));
        }
    }
}
