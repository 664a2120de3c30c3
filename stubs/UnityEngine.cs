// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which no registry serves. It holds
// only the members that the game's scripts call, doing the small real work that they rely on, and
// the Engine class through which the player (example/) registers scenes and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public class Object {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a ? a : null, b ? b : null);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => base.Equals(o);
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// This stub casts to GameObject, so passing a component throws InvalidCastException, while
    /// Unity removes just that component. DontDestroyOnLoad casts the same way, while Unity applies
    /// it to a component's whole object.
    /// </summary>
    public static void Destroy(Object o, float t = 0) => Engine.doomed.Add(((GameObject)o, Engine.time + t));
    public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
        var copy = ((GameObject)original).Copy(null);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        // The copy is always made active in this stub, while Unity gives a clone the original's
        // active state.
        copy.active = true;
        Engine.Wake();
        return copy;
    }

    public static T[] FindObjectsOfType<T>() => Engine.Parts<T>().ToArray();
}

public sealed class GameObject : Object {
    internal static List<GameObject> all = new();
    internal List<Component> parts = new();
    internal bool active = true, kept;
    public string tag = "Untagged";
    public Transform transform;

    public GameObject(string name) {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;

    public T AddComponent<T>() where T : Component, new() {
        var c = new T { gameObject = this, name = name };
        parts.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : class => parts.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Where(t => t.gameObject.active)
            .Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// Only exact names match in this stub, while Unity's Find also accepts a hierarchy path with
    /// '/'.
    /// </summary>
    public static GameObject Find(string name) => Live().FirstOrDefault(g => g.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => Live().FirstOrDefault(g => g.tag == tag);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Live().Where(g => g.tag == tag).ToArray();
    static List<GameObject> Live() => all.Where(g => g.activeInHierarchy).ToList();

    internal GameObject Copy(Transform parent) {
        var g = new GameObject(parent ? name : name + "(Clone)") { tag = tag, active = active };
        g.transform.Attach(parent);
        g.transform.localPosition = transform.localPosition;
        g.transform.localRotation = transform.localRotation;
        foreach (var c in parts.Skip(1)) g.parts.Add(c.Clone(g));
        foreach (var t in transform.children) t.gameObject.Copy(g.transform);
        return g;
    }

    internal void Kill() {
        if (destroyed) return;
        destroyed = true;
        foreach (var m in parts.OfType<MonoBehaviour>().Where(m => m.awoken)) m.Call("OnDestroy");
        foreach (var c in parts) c.destroyed = true;
        foreach (var t in transform.children.ToList()) t.gameObject.Kill();
        transform.Attach(null);
        all.Remove(this);
    }
}

public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();

    internal virtual Component Clone(GameObject owner) {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        return c;
    }
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    public void Invoke(string method, float time) => Engine.invokes.Add((this, method, Engine.time + time));

    internal override Component Clone(GameObject owner) {
        var c = (MonoBehaviour)base.Clone(owner);
        c.awoken = c.started = false;
        return c;
    }

    // Calls a message method, private ones included; an exception is logged, as Unity does.
    internal bool Call(string method, params object[] args) {
        var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try {
            m?.Invoke(this, args);
        } catch (TargetInvocationException e) {
            Debug.LogError(e.InnerException);
        }
        return m != null;
    }
}

public class Transform : Component {
    internal Transform parentTransform;
    internal List<Transform> children = new();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent {
        get => parentTransform;
        set {
            var p = position;
            var r = rotation;
            Attach(value);
            position = p;
            rotation = r;
        }
    }

    internal void Attach(Transform p) {
        parentTransform?.children.Remove(this);
        parentTransform = p;
        p?.children.Add(this);
    }

    public Vector3 position {
        get => parent ? parent.position + parent.rotation * localPosition : localPosition;
        set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
    }

    public Quaternion rotation {
        get => parent ? parent.rotation * localRotation : localRotation;
        set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
    }

    public int childCount => children.Count;
    public Transform GetChild(int i) => children[i];
    public Transform FindChild(string name) => children.FirstOrDefault(t => t.gameObject.name == name);
    public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
    public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    internal float this[int i] => i == 0 ? x : i == 1 ? y : z;

    public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step) {
        var d = to - from;
        return d.magnitude <= step ? to : from + d * (step / d.magnitude);
    }

    internal static string F(float v) => (MathF.Round(v, 2) + 0f).ToString(CultureInfo.InvariantCulture);
    public override string ToString() => "(" + F(x) + ", " + F(y) + ", " + F(z) + ")";
}

public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);

    // Unity's order: about z, then x, then y.
    public static Quaternion Euler(Vector3 e) => Axis(e.y, 0, 1, 0) * Axis(e.x, 1, 0, 0) * Axis(e.z, 0, 0, 1);

    static Quaternion Axis(float degrees, float ax, float ay, float az) {
        var s = MathF.Sin(degrees * MathF.PI / 360);
        return new(ax * s, ay * s, az * s, MathF.Cos(degrees * MathF.PI / 360));
    }

    public static Quaternion LookRotation(Vector3 f) =>
        Euler(new(-MathF.Asin(f.y / f.magnitude) * 180 / MathF.PI, MathF.Atan2(f.x, f.z) * 180 / MathF.PI, 0));

    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
        var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
        return new(r.x, r.y, r.z);
    }
}

public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1, 1, 1);
    public static Color cyan => new(0, 1, 1);
    public static Color yellow => new(1, 0.92f, 0.016f);
    public override string ToString() => "RGBA(" + Vector3.F(r) + ", " + Vector3.F(g) + ", " + Vector3.F(b) + ", " + Vector3.F(a) + ")";
}

public static class Mathf {
    public const float Infinity = float.PositiveInfinity;
    public static float Floor(float f) => MathF.Floor(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
}

public static class Time {
    /// <summary>
    /// Fixed at 0.02 s in this stub, unlike Unity, where deltaTime is the measured length of the
    /// last frame.
    /// </summary>
    public static float deltaTime => 0.02f;
}

public class HideInInspector : Attribute { }

public enum ForceMode { Impulse }

public class Rigidbody : Component {
    public bool isKinematic;
    public float mass = 1;
    public Vector3 velocity;
    /// <summary>
    /// Nothing else changes velocity in this stub: there is no gravity, drag or collision response,
    /// whereas a Unity Rigidbody falls under gravity by default.
    /// </summary>
    public void AddRelativeForce(Vector3 force, ForceMode mode) => velocity = velocity + transform.rotation * force * (1 / mass);
}

public class Collider : Component {
    public bool isTrigger;
    public bool enabled = true;
}

public class BoxCollider : Collider {
    public Vector3 size = new(1, 1, 1);
    internal Vector3 Low => transform.position - size * 0.5f;
    internal Vector3 High => transform.position + size * 0.5f;
    internal bool Holds(Vector3 p) => Low.x < p.x && p.x < High.x && Low.y < p.y && p.y < High.y && Low.z < p.z && p.z < High.z;
    internal bool Overlaps(BoxCollider o) => Low.x < o.High.x && o.Low.x < High.x && Low.y < o.High.y && o.Low.y < High.y && Low.z < o.High.z && o.Low.z < High.z;
}

public class Collision {
    public GameObject gameObject;
    public Collider collider;
}

public struct RaycastHit {
    public Collider collider;
    public float distance;
}

public static class Physics {
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
        hit = default;
        // Triggers are always skipped in this stub, whereas Unity's Raycast hits triggers by
        // default; only box colliders are tested.
        foreach (var b in Engine.Boxes().Where(b => !b.isTrigger && !b.Holds(origin))) {
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++) {
                float t1 = (b.Low[i] - origin[i]) / direction[i], t2 = (b.High[i] - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= far && (!hit.collider || near < hit.distance)) hit = new RaycastHit { collider = b, distance = near };
        }
        return hit.collider;
    }
}

public enum NavMeshPathStatus { PathComplete }

/// <summary>Moves straight toward its destination at speed; no mesh is walked.</summary>
public class NavMeshAgent : Behaviour {
    public float speed = 3.5f;
    public bool isStopped;
    bool hasDestination;
    Vector3 target;

    public Vector3 destination {
        get => target;
        set { target = value; hasDestination = true; }
    }

    public bool SetDestination(Vector3 d) {
        destination = d;
        return true;
    }

    public float remainingDistance => hasDestination ? (target - transform.position).magnitude : Mathf.Infinity;
    public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
    public void Stop() => isStopped = true;
    public void Resume() => isStopped = false;

    internal void Step() {
        if (hasDestination && !isStopped) transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }
}

/// <summary>Records the state played; a state with a pose moves the local position to it at 2 units a second.</summary>
public class Animator : Behaviour {
    public string state;
    public Dictionary<string, Vector3> poses = new();
    public void Play(string name) => state = name;
    public void Rebind() => state = null;

    internal void Step() {
        if (state != null && poses.TryGetValue(state, out var pose))
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, pose, 2 * Time.deltaTime);
    }
}

public class AudioSource : Behaviour {
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    public void Pause() => isPlaying = false;
}

public class SpriteRenderer : Component {
    public bool enabled = true;
}

/// <summary>Ints by key, kept in a small file in the working folder.</summary>
public static class PlayerPrefs {
    public static string path = "PlayerPrefs.txt";
    static Dictionary<string, int> data;

    static Dictionary<string, int> Data => data ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new();

    public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value) {
        Data[key] = value;
        Save();
    }

    public static void DeleteAll() {
        Data.Clear();
        Save();
    }

    static void Save() => File.WriteAllLines(path, Data.Select(p => p.Key + "=" + p.Value));
}

public static class Application {
    public static int loadedLevel { get; internal set; }
    public static void LoadLevel(int index) => Engine.next = index;

    public static void LoadLevel(string name) {
        var i = Engine.scenes.FindIndex(s => s.name == name);
        if (i < 0) Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
        else Engine.next = i;
    }

    /// <summary>
    /// Only logs the address in this stub; Unity opens it with the system's handler.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    /// <summary>
    /// Only raises the flag the host loop reads in this stub; Unity's Quit ends the running player.
    /// </summary>
    public static void Quit() => Engine.quit = true;

    public static void CaptureScreenshot(string filename, int superSize) {
        // Writes an empty file in this stub, unlike Unity, which saves a PNG of the game view.
        File.WriteAllBytes(filename, Array.Empty<byte>());
        Debug.Log("Screenshot saved: " + filename);
    }
}

/// <summary>
/// Only three keys exist in this stub, unlike Unity's full KeyCode list.
/// </summary>
public enum KeyCode { C, O, P }

public static class Input {
    internal static HashSet<KeyCode> down = new(), pressed = new();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    /// <summary>Host: the key reads as pressed down in the next frame.</summary>
    public static void Press(KeyCode key) => pressed.Add(key);
}

public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
    /// <summary>
    /// Empty in this stub; Unity draws the ray in the Scene view.
    /// </summary>
    public static void DrawRay(Vector3 start, Vector3 direction, Color color) { }
}

/// <summary>The host's side: the build list, scene loading and the frame loop.</summary>
public static class Engine {
    public static readonly List<(string name, Action build)> scenes = new();
    public static double time;
    public static bool quit;
    internal static int? next;
    internal static List<(MonoBehaviour who, string method, double due)> invokes = new();
    internal static List<(GameObject what, double due)> doomed = new();
    static HashSet<(BoxCollider, BoxCollider)> touching = new();

    internal static List<T> Parts<T>() => GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.parts.OfType<T>()).ToList();
    internal static List<BoxCollider> Boxes() => Parts<BoxCollider>().Where(b => b.enabled).ToList();

    /// <summary>Destroys everything and starts the clock again.</summary>
    public static void Reset() {
        foreach (var g in GameObject.all.ToList()) g.Kill();
        invokes.Clear();
        doomed.Clear();
        touching.Clear();
        time = 0;
        quit = false;
        next = null;
    }

    /// <summary>Destroys all but DontDestroyOnLoad objects, builds scene i and wakes it.</summary>
    public static void Load(int i) {
        foreach (var g in GameObject.all.Where(g => !g.kept && !g.transform.parent).ToList()) g.Kill();
        Application.loadedLevel = i;
        scenes[i].build();
        Wake();
    }

    internal static void Wake() {
        foreach (var m in Parts<MonoBehaviour>().Where(m => !m.awoken)) {
            m.awoken = true;
            m.Call("Awake");
        }
    }

    /// <summary>One frame, which is also one fixed step; true when it ended in a scene load.</summary>
    public static bool Frame() {
        (Input.down, Input.pressed) = (Input.pressed, new());
        Wake();
        foreach (var m in Parts<MonoBehaviour>()) {
            if (m.enabled && !m.started && m.gameObject.activeInHierarchy) {
                m.started = true;
                m.Call("Start");
            }
        }
        Each("FixedUpdate");
        Step();
        Each("Update");
        foreach (var a in Parts<NavMeshAgent>()) a.Step();
        foreach (var a in Parts<Animator>()) a.Step();
        time += Time.deltaTime;
        foreach (var i in invokes.Where(i => i.due <= time + 1e-6).ToList()) {
            invokes.Remove(i);
            if (i.who && !i.who.Call(i.method))
                Debug.LogError("Trying to Invoke method: " + i.who.GetType().Name + "." + i.method + " couldn't be called.");
        }
        foreach (var d in doomed.Where(d => d.due <= time + 1e-6).ToList()) {
            doomed.Remove(d);
            d.what.Kill();
        }
        Input.down.Clear();
        if (next is not int n) return false;
        next = null;
        Load(n);
        return true;
    }

    static void Each(string method) {
        foreach (var m in Parts<MonoBehaviour>())
            if (m.enabled && m.started && m.gameObject.activeInHierarchy) m.Call(method);
    }

    // Moves bodies, then sends enter and exit messages for the pairs of boxes that began or ceased to overlap.
    static void Step() {
        foreach (var r in Parts<Rigidbody>().Where(r => !r.isKinematic))
            r.transform.position = r.transform.position + r.velocity * Time.deltaTime;
        var boxes = Boxes();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        for (int i = 0; i < boxes.Count; i++)
            for (int j = i + 1; j < boxes.Count; j++)
                if (boxes[i].Overlaps(boxes[j]) && Meets(boxes[i], boxes[j])) now.Add((boxes[i], boxes[j]));
        foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Contact(p.Item1, p.Item2, "Enter");
        foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1 && p.Item2)) Contact(p.Item1, p.Item2, "Exit");
        touching = now;
    }

    static bool Meets(Collider a, Collider b) {
        Rigidbody ra = a.GetComponent<Rigidbody>(), rb = b.GetComponent<Rigidbody>();
        if (a.isTrigger || b.isTrigger) return ra || rb;
        return ra && !ra.isKinematic || rb && !rb.isKinematic;
    }

    static void Contact(Collider a, Collider b, string phase) {
        bool trigger = a.isTrigger || b.isTrigger;
        Send(a, b, trigger, phase);
        Send(b, a, trigger, phase);
    }

    static void Send(Collider self, Collider other, bool trigger, string phase) {
        object arg = trigger ? other : new Collision { gameObject = other.gameObject, collider = other };
        foreach (var m in self.gameObject.parts.OfType<MonoBehaviour>().ToList())
            m.Call((trigger ? "OnTrigger" : "OnCollision") + phase, arg);
    }
}
}

namespace UnityEngine.UI {

public class Text : Behaviour {
    public string text = "";
}

public class Image : Behaviour {
    public Color color = Color.white;
}

public class Button : Behaviour {
    public bool interactable = true;
}
}
