// A plain stand-in for the part of the Unity engine that the scripts in src/ call: it is not Unity.
// It holds one scene of GameObjects, calls their messages by name as Unity does, and plays frames
// of 0.02 s when the host calls Engine.Play. It has no rendering, physics or animation: the host
// delivers collision, trigger and animation events with SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>The host's entry point (not a Unity API): plays frames, clears the scene and reseeds Random.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> doomed = new List<GameObject>();
        internal static List<Call> calls = new List<Call>();
        internal static int frame;

        internal class Call
        {
            public MonoBehaviour owner;
            public string name;
            public float due, rate;
            public IEnumerator routine;
        }

        /// <summary>Each frame: pending Starts, FixedUpdate, due Invokes, Update, due coroutines, pending Destroys.</summary>
        public static void Play(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
            {
                frame++;
                Each(c =>
                {
                    if (!c.started)
                    {
                        c.started = true;
                        c.Send("Start");
                    }
                });
                Each(c => c.Send("FixedUpdate"));
                RunDue(false);
                Each(c => c.Send("Update"));
                RunDue(true);
                foreach (GameObject go in doomed.ToArray())
                {
                    go.Remove();
                }
                doomed.Clear();
            }
        }

        public static void Clear()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
            }
            objects.Clear();
            doomed.Clear();
            calls.Clear();
            frame = 0;
            Random.InitState(0);
        }

        static void Each(Action<Component> action)
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (go.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
                    {
                        action(c);
                    }
                }
            }
        }

        static void RunDue(bool routines)
        {
            foreach (Call call in calls.ToArray())
            {
                if ((call.routine != null) == routines && call.due <= Time.time + 0.001f && calls.Contains(call))
                {
                    if (routines)
                    {
                        Resume(call);
                    }
                    else
                    {
                        if (call.rate > 0)
                        {
                            call.due += call.rate;
                        }
                        else
                        {
                            calls.Remove(call);
                        }
                        call.owner.Send(call.name);
                    }
                }
            }
        }

        internal static void Resume(Call call)
        {
            if (call.routine.MoveNext())
            {
                call.due = Time.time + (call.routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime / 2);
            }
            else
            {
                calls.Remove(call);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here, so Time.time is the frame count times 0.02; in Unity, deltaTime
        /// varies from frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        internal virtual bool Alive => !destroyed;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && o.Alive;

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = a, bLive = b;
            return aLive && bLive ? ReferenceEquals(a, b) : aLive == bLive;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = original.Copy(null);
            if (copy.activeInHierarchy)
            {
                copy.Activate();
            }
            return copy;
        }

        /// <summary>Takes effect at the end of the current frame, for the object and its children.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            components.Add(transform = new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Activate();
            }
            else if (was && !activeInHierarchy)
            {
                Deactivate();
            }
        }

        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                c.Enable();
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active && activeInHierarchy)
                {
                    child.gameObject.Activate();
                }
            }
        }

        void Deactivate()
        {
            foreach (Component c in components)
            {
                c.Send("OnDisable");
                Engine.calls.RemoveAll(call => call.owner == c && call.routine != null);
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.active)
                {
                    child.gameObject.Deactivate();
                }
            }
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name) { tag = tag, layer = layer, active = active };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.Attach(parent);
            foreach (Component c in components.Skip(1))
            {
                copy.components.Add(c.CopyTo(copy));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }

        internal void Remove()
        {
            destroyed = true;
            Engine.objects.Remove(this);
            Engine.calls.RemoveAll(call => ReferenceEquals(call.owner.gameObject, this));
            transform.Attach(null);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Remove();
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy)
            {
                c.Enable();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            T found = activeInHierarchy ? GetComponent<T>() : default;
            foreach (Transform child in transform.children)
            {
                if (found == null)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        /// <summary>
        /// A tag that no active object has gives null here; Unity throws for a tag that is not
        /// defined in the project.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);

        /// <summary>Calls the method of that name, with or without the argument, on each component.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // In this stub the message goes out even when the object is inactive, and a name with
            // no receiver is silently ignored. Unity sends no messages to inactive objects and by
            // default logs an error when no receiver exists.
            foreach (Component c in components.ToArray())
            {
                c.Send(methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal override bool Alive => gameObject;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public Transform transform => gameObject.transform;

        public string tag
        {
            get => gameObject.tag;
            set => gameObject.tag = value;
        }

        public bool CompareTag(string tag) => gameObject.tag == tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        /// <summary>Awake the first time, then OnEnable.</summary>
        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        internal Component CopyTo(GameObject owner)
        {
            // MemberwiseClone copies fields as they are, so a reference to an object inside the
            // original still points there in the copy. Unity's Instantiate redirects references
            // within the copied hierarchy to the new copies.
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.started = false;
            return copy;
        }

        internal object Send(string name, object value = null)
        {
            (Type, string) key = (GetType(), name);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = methods[key] = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == name);
            }
            try
            {
                return method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                return null;
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.calls.Add(new Engine.Call { owner = this, name = methodName, due = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke(string methodName) => Engine.calls.RemoveAll(call => call.owner == this && call.name == methodName && call.routine == null);

        public void StartCoroutine(string methodName)
        {
            Engine.Call call = new Engine.Call { owner = this, name = methodName, routine = (IEnumerator)Send(methodName) };
            Engine.calls.Add(call);
            Engine.Resume(call);
        }

        public void StopCoroutine(string methodName) => Engine.calls.RemoveAll(call => call.owner == this && call.name == methodName && call.routine != null);
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Parent scale is left out here; Unity's world position also applies the parents'
            // scale.
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public int childCount => children.Count;

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                Attach(value);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        internal void Attach(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public void SetParent(Transform value) => parent = value;

        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => (float)Math.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        /// <summary>Turns current toward target by at most maxRadiansDelta; the length moves by at most maxMagnitudeDelta.</summary>
        public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
        {
            float from = current.magnitude, to = target.magnitude;
            float length = from + Math.Clamp(to - from, -maxMagnitudeDelta, maxMagnitudeDelta);
            Vector3 a = current.normalized, b = target.normalized;
            float angle = (float)Math.Acos(Math.Clamp(Dot(a, b), -1f, 1f));
            Vector3 side = (b - a * Dot(a, b)).normalized;
            if (angle <= maxRadiansDelta || side.sqrMagnitude == 0)
            {
                return (angle <= maxRadiansDelta ? b : a) * length;
            }
            return (a * (float)Math.Cos(maxRadiansDelta) + side * (float)Math.Sin(maxRadiansDelta)) * length;
        }

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x; this.y = y; this.z = z; this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        static Quaternion Axis(float degrees, float x, float y, float z)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(x * s, y * s, z * s, (float)Math.Cos(half));
        }

        /// <summary>Unity's order: z about Z, then x about X, then y about Y.</summary>
        public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);

        public Vector3 eulerAngles
        {
            get
            {
                double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1f, 1f));
                double ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        static float Degrees(double radians)
        {
            float degrees = (float)(radians * 180 / Math.PI) % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }

        /// <summary>Looks along forward with world up: yaw and pitch, no roll.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0)
            {
                return identity;
            }
            return Euler((float)(-Math.Asin(f.y) * 180 / Math.PI), (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI), 0);
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => Blend(a, b, t, false);
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => Blend(a, b, t, true);

        static Quaternion Blend(Quaternion a, Quaternion b, float t, bool spherical)
        {
            t = Math.Clamp(t, 0f, 1f);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            float sign = dot < 0 ? -1 : 1;
            double angle = Math.Acos(Math.Min(1, Math.Abs(dot)));
            double wa = 1 - t, wb = t;
            if (spherical && angle > 1e-3)
            {
                wa = Math.Sin((1 - t) * angle) / Math.Sin(angle);
                wb = Math.Sin(t * angle) / Math.Sin(angle);
            }
            wb *= sign;
            Quaternion q = new Quaternion((float)(a.x * wa + b.x * wb), (float)(a.y * wa + b.y * wb), (float)(a.z * wa + b.z * wb), (float)(a.w * wa + b.w * wb));
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r; this.g = g; this.b = b; this.a = a;
        }

        public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
    }

    public static class Random
    {
        static System.Random generator = new System.Random(0);

        /// <summary>
        /// Draws come from System.Random, so a given seed yields a different sequence than the same
        /// seed in Unity.
        /// </summary>
        public static void InitState(int seed) => generator = new System.Random(seed);

        public static int Range(int min, int max) => min >= max ? min : generator.Next(min, max);
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1);
                return v;
            }
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory only and for ints only; Unity's PlayerPrefs also stores floats and
        /// strings and keeps values between runs.
        /// </summary>
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void DeleteAll() => values.Clear();
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        void OnDisable() => velocity = Vector3.zero;

        /// <summary>A force over one fixed frame on a mass of 1; nothing moves the body.</summary>
        public void AddForce(Vector3 force) => velocity = velocity + force * Time.deltaTime;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class Collision
    {
        public GameObject gameObject;

        public Collision(GameObject gameObject) => this.gameObject = gameObject;

        public Transform transform => gameObject.transform;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> values = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => values[name] = value;

        /// <summary>
        /// The trigger stays set until ResetTrigger, with no transition to consume it as a Unity
        /// animator would.
        /// </summary>
        public void SetTrigger(string name) => values[name] = true;

        public void ResetTrigger(string name) => values[name] = false;

        /// <summary>
        /// An unknown name gives false here; Unity logs a warning for a parameter the controller
        /// lacks.
        /// </summary>
        public bool GetBool(string name) => values.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        /// <summary>
        /// isPlaying stays true after Play, with nothing to stop it; in Unity, a non-looping system
        /// stops playing at the end of its duration.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Texture : Object { }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
        public Texture mainTexture;
    }

    public class MeshRenderer : Component
    {
        public Material[] materials = { new Material() };

        public Material material
        {
            // Returns the array entry itself; Unity's renderer.material gives back a per-renderer
            // copy of the material the first time it is read.
            get => materials[0];
            set => materials[0] = value;
        }
    }

    public struct LayerMask
    {
        public int value;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class SpaceAttribute : System.Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HeaderAttribute : System.Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : System.Attribute { }
}

namespace UnityEngine.AI
{
    /// <summary>Drives its transform straight toward the destination on a flat nav mesh that covers everything.</summary>
    public class NavMeshAgent : Behaviour
    {
        public bool isStopped;
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3 destination;
        bool hasPath;

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, destination) : 0;

        public bool SetDestination(Vector3 target)
        {
            destination = new Vector3(target.x, transform.position.y, target.z);
            hasPath = true;
            return true;
        }

        void Update()
        {
            float distance = remainingDistance;
            if (!isStopped && distance > stoppingDistance)
            {
                transform.position = transform.position + (destination - transform.position).normalized * Math.Min(speed * Time.deltaTime, distance - stoppingDistance);
            }
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // Always succeeds at the source point, ignoring maxDistance and areaMask; Unity
            // returns false when no nav mesh lies within maxDistance.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshSurface : Behaviour
    {
        /// <summary>How often the nav mesh was built: the stand-in's record of it.</summary>
        public int builds;

        public void BuildNavMesh() => builds++;
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
        public float fillAmount = 1;
    }
}
