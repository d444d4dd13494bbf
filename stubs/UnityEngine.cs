// Stand-in for UnityEngine, the engine core (Unity itself is not rebuilt): objects and components,
// transforms and maths, camera and picking, input, time, PlayerPrefs, scenes and the frame loop
// (Engine), with only the members that the scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal Object Clone() => (Object)MemberwiseClone();

    // As in Unity, a destroyed object equals null.
    bool Gone => Engine.GameObjectOf(this) is GameObject g && g.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.Gone) && (b is null || b.Gone);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o && this == o;
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object
    {
        GameObject source = Engine.GameObjectOf(original);
        GameObject copy = Engine.Copy(source, null);
        List<Component> added = new List<Component>();
        Engine.Live(copy, added);
        Engine.Awake(added);
        return original is GameObject ? (T)(object)copy : (T)(object)copy.components[source.components.IndexOf((Component)(object)original)];
    }

    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        T copy = Instantiate(original);
        Engine.GameObjectOf(copy).transform.SetParent(parent);
        return copy;
    }

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        T copy = Instantiate(original);
        Engine.GameObjectOf(copy).transform.position = position;
        Engine.GameObjectOf(copy).transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(Object obj)
    {
        // When given a component, Unity destroys only that component, and only after the current
        // frame's updates; this stub drops the whole GameObject and its children at once.
        Engine.Drop(Engine.GameObjectOf(obj));
    }

    public static void DontDestroyOnLoad(Object target)
    {
        Engine.GameObjectOf(target).kept = true;
    }

    public static T[] FindObjectsOfType<T>() where T : Object
    {
        return Engine.live.OfType<T>().ToArray();
    }
}

public class GameObject : Object
{
    public string name;
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();
    internal bool live = Engine.building, kept, destroyed;

    public GameObject(string name = "GameObject", params Type[] components)
    {
        this.name = name;
        // Only RectTransform is read from the listed types; Unity adds every listed component,
        // while this stub ignores the rest.
        transform = components.Contains(typeof(RectTransform)) ? AddComponent<RectTransform>() : AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        // Unlike Unity, which runs Awake inside AddComponent on an active object, this stub only
        // registers the component; Engine runs Awake after a scene build or Instantiate.
        T component = new T { gameObject = this };
        components.Add(component);
        if (live)
            Engine.live.Add(component);
        return component;
    }

    public T GetComponent<T>()
    {
        return components.OfType<T>().FirstOrDefault();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>()
    {
        return gameObject.GetComponent<T>();
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        Engine.Routine running = new Engine.Routine { owner = this, body = routine };
        Engine.routines.Add(running);
        running.Step();
    }

    public void StopAllCoroutines()
    {
        Engine.routines.RemoveAll(r => r.owner == this);
    }
}

public enum Space { World, Self }

/// <summary>Positions are world positions; a parent only orders the hierarchy.</summary>
public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent { get; private set; }
    internal List<Transform> children = new List<Transform>();

    public int childCount => children.Count;
    public Vector3 right => rotation * new Vector3(1, 0, 0);
    public Vector3 up => rotation * Vector3.up;

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
    }

    public Transform GetChild(int index)
    {
        return children[index];
    }

    public void Rotate(float xAngle, float yAngle, float zAngle)
    {
        rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }

    public void Translate(Vector3 translation, Space relativeTo = Space.Self)
    {
        position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
    }

    public Vector3 TransformDirection(Vector3 direction)
    {
        return rotation * direction;
    }
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta;
    public Vector2 anchoredPosition;
    public Rect rect => new Rect { width = sizeDelta.x, height = sizeDelta.y };
}

public struct Rect
{
    public float width, height;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

    /// <summary>The counter-clockwise angle in degrees from one vector to the other.</summary>
    public static float SignedAngle(Vector2 from, Vector2 to)
    {
        return (float)(Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y) * 180 / Math.PI);
    }
}

public struct Vector3
{
    public float x, y, z;
    public static Vector3 up => new Vector3(0, 1, 0);

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float magnitude => (float)Math.Sqrt(Dot(this, this));
    /// <summary>
    /// Unity returns a zero vector when the magnitude is too small; here a zero vector divides by
    /// zero and gives NaN components.
    /// </summary>
    public Vector3 normalized => this / magnitude;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Project(Vector3 vector, Vector3 onNormal) => onNormal * (Dot(vector, onNormal) / Dot(onNormal, onNormal));

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
    {
        return SmoothDamp(current, target, ref currentVelocity, smoothTime, float.PositiveInfinity, Time.deltaTime);
    }

    /// <summary>
    /// A critically damped spring towards the target, solved exactly over the step; the change
    /// is limited to maxSpeed * smoothTime, and the target is never passed.
    /// </summary>
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
    {
        float omega = 2f / Math.Max(0.0001f, smoothTime);
        Vector3 change = current - target;
        float limit = maxSpeed * smoothTime;
        if (change.magnitude > limit)
            change = change.normalized * limit;
        float decay = (float)Math.Exp(-omega * deltaTime);
        Vector3 temp = (currentVelocity + change * omega) * deltaTime;
        currentVelocity = (currentVelocity - temp * omega) * decay;
        Vector3 result = target + (change + temp) * decay;
        if (Dot(target - current, result - target) > 0)
        {
            currentVelocity = new Vector3();
            return target;
        }
        return result;
    }
}

public struct Quaternion
{
    public float x, y, z, w;
    public static Quaternion identity => new Quaternion { w = 1 };

    static Quaternion Axis(float degrees, float ax, float ay, float az)
    {
        double half = degrees * Math.PI / 360;
        float s = (float)Math.Sin(half);
        return new Quaternion { x = ax * s, y = ay * s, z = az * s, w = (float)Math.Cos(half) };
    }

    /// <summary>Turns about z, then x, then y, as Unity does.</summary>
    public static Quaternion Euler(float x, float y, float z)
    {
        return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
    }

    public Vector3 eulerAngles
    {
        get
        {
            double ex = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
            double ey = Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
            double ez = Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            Func<double, float> degrees = r => (float)((r * 180 / Math.PI + 360) % 360);
            return new Vector3(degrees(ex), degrees(ey), degrees(ez));
        }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion
    {
        x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
    };

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion r = q * new Quaternion { x = v.x, y = v.y, z = v.z } * new Quaternion { x = -q.x, y = -q.y, z = -q.z, w = q.w };
        return new Vector3(r.x, r.y, r.z);
    }
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180);
    public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    public static float Abs(float f) => Math.Abs(f);
    public static float Tan(float f) => (float)Math.Tan(f);
    public static int RoundToInt(float f) => (int)Math.Round(f);

    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
    {
        Vector3 velocity = new Vector3(currentVelocity, 0, 0);
        float result = Vector3.SmoothDamp(new Vector3(current, 0, 0), new Vector3(target, 0, 0), ref velocity, smoothTime, maxSpeed, deltaTime).x;
        currentVelocity = velocity.x;
        return result;
    }
}

public class Material
{
    readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

    public Color color
    {
        get => GetColor("_Color");
        set => SetColor("_Color", value);
    }

    public void SetColor(string name, Color value) => colors[name] = value;
    public Color GetColor(string name) => colors.GetValueOrDefault(name);
}

public class Texture2D
{
    public int width, height;
    Color[] pixels;

    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        pixels = new Color[width * height];
    }

    /// <summary>
    /// Unity copies the colours into the texture and needs Apply before rendering them; this stub
    /// keeps the given array itself.
    /// </summary>
    public void SetPixels(Color[] colors) => pixels = colors;

    Color Pixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

    /// <summary>The colour at u, v (0 to 1), blended from the four nearest pixels.</summary>
    public Color GetPixelBilinear(float u, float v)
    {
        float fx = u * width - 0.5f, fy = v * height - 0.5f;
        int x = (int)Math.Floor(fx), y = (int)Math.Floor(fy);
        float tx = fx - x, ty = fy - y;
        Func<Color, Color, float, Color> mix = (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        return mix(mix(Pixel(x, y), Pixel(x + 1, y), tx), mix(Pixel(x, y + 1), Pixel(x + 1, y + 1), tx), ty);
    }
}

public class Sprite
{
    public Texture2D texture;
}

public class HingeJoint : Component
{
    public bool useMotor;
}

public class SphereCollider : Component
{
    public float radius = 0.5f;
}

public class CanvasGroup : Component
{
    public float alpha = 1;
    public bool interactable = true, blocksRaycasts = true;
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Transform transform;
}

public static class Physics
{
    /// <summary>The nearest sphere collider that the ray passes through within maxDistance.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = new RaycastHit();
        foreach (SphereCollider sphere in Engine.live.OfType<SphereCollider>())
        {
            Vector3 to = sphere.transform.position - ray.origin;
            float along = Vector3.Dot(to, ray.direction);
            float off = Vector3.Dot(to, to) - along * along, r2 = sphere.radius * sphere.radius;
            float hit = along - (float)Math.Sqrt(Math.Max(0, r2 - off));
            if (off <= r2 && hit >= 0 && hit <= maxDistance)
            {
                maxDistance = hit;
                hitInfo.transform = sphere.transform;
            }
        }
        return hitInfo.transform != null;
    }
}

/// <summary>Looks along +z from its position; screen pixels count from the bottom left.</summary>
public class Camera : Behaviour
{
    public float fieldOfView = 60;
    public float aspect => (float)Screen.width / Screen.height;
    /// <summary>
    /// Unity takes the first enabled camera with this tag; this stub does not check enabled.
    /// </summary>
    public static Camera main => Engine.live.OfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

    // World units per pixel at a depth of 1.
    float Scale => 2 * Mathf.Tan(Mathf.Deg2Rad * fieldOfView / 2) / Screen.height;

    /// <summary>
    /// The camera's rotation is never read, here or in ScreenPointToRay, unlike Unity, which
    /// applies it in both.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 v = position - transform.position;
        return new Vector3(Screen.width / 2f + v.x / (v.z * Scale), Screen.height / 2f + v.y / (v.z * Scale), v.z);
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float s = position.z * Scale;
        return transform.position + new Vector3((position.x - Screen.width / 2f) * s, (position.y - Screen.height / 2f) * s, position.z);
    }

    public Ray ScreenPointToRay(Vector3 position)
    {
        position.z = 1;
        return new Ray { origin = transform.position, direction = (ScreenToWorldPoint(position) - transform.position).normalized };
    }
}

public static class Screen
{
    /// <summary>
    /// Fixed at 1440 x 2560 and writable; in Unity these values are read-only and follow the device
    /// or window.
    /// </summary>
    public static int width = 1440, height = 2560;
}

public enum KeyCode { Escape }
public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch
{
    public Vector2 position;
    public TouchPhase phase;
    public int tapCount;
}

/// <summary>The host sets the touches and keys of the next frame; the frame clears them.</summary>
public static class Input
{
    public static readonly List<Touch> touches = new List<Touch>();
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
    public static int touchCount => touches.Count;
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    // There is no mouse.
    public static Vector3 mousePosition => new Vector3();
    public static bool GetMouseButtonDown(int button) => false;
    public static bool GetMouseButton(int button) => false;
    public static bool GetMouseButtonUp(int button) => false;
}

public static class Time
{
    public static float timeScale = 1, unscaledDeltaTime = 1 / 60f, unscaledTime, timeSinceLevelLoad;
    public static float deltaTime => unscaledDeltaTime * timeScale;
}

public static class QualitySettings
{
    public static int antiAliasing;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class WaitForSecondsRealtime
{
    internal readonly float seconds;

    public WaitForSecondsRealtime(float time)
    {
        seconds = time;
    }
}

/// <summary>Kept in memory, and in the file that the host names with UseFile.</summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, string> values = new Dictionary<string, string>();
    static string file;

    public static void UseFile(string path)
    {
        values.Clear();
        file = path;
        if (path != null && File.Exists(path))
            foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('\t', 2)))
                values[pair[0]] = pair[1];
    }

    public static bool HasKey(string key) => values.ContainsKey(key);
    public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key, defaultValue);
    public static int GetInt(string key, int defaultValue = 0) => HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue;
    public static void SetInt(string key, int value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string key, float value) => SetString(key, value.ToString(CultureInfo.InvariantCulture));

    public static void SetString(string key, string value)
    {
        values[key] = value;
        // Unity writes prefs to disk on PlayerPrefs.Save or on quit; this stub rewrites the whole
        // file on every set.
        if (file != null)
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
    }
}

/// <summary>
/// Stand-in only: the scenes and the frame loop. A scene is a build action that the host
/// registers; objects made while it runs are live, and a prefab made outside is not.
/// </summary>
public static class Engine
{
    public static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    public static string scene;
    internal static string pending;
    internal static bool building;
    internal static readonly List<Component> live = new List<Component>();
    internal static readonly List<Routine> routines = new List<Routine>();
    internal static readonly List<Action> mainThread = new List<Action>();

    public static bool Loading => pending != null;

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal float wakeAt;
        internal bool done;

        internal void Step()
        {
            done = !body.MoveNext();
            wakeAt = body.Current is WaitForSecondsRealtime wait ? Time.unscaledTime + wait.seconds : 0;
        }
    }

    /// <summary>Clears everything: objects, scenes, time, input, prefs and the services.</summary>
    public static void Reset()
    {
        live.ForEach(c => c.gameObject.destroyed = true);
        live.Clear();
        routines.Clear();
        mainThread.Clear();
        scenes.Clear();
        scene = pending = null;
        Time.timeScale = 1;
        Time.unscaledTime = Time.timeSinceLevelLoad = 0;
        Input.touches.Clear();
        Input.keysDown.Clear();
        PlayerPrefs.UseFile(null);
        QualitySettings.antiAliasing = 0;
        Advertisements.Advertisement.Banner.shown = false;
        Firebase.Auth.FirebaseAuth.DefaultInstance = new Firebase.Auth.FirebaseAuth();
        Firebase.Database.FirebaseDatabase.DefaultInstance = new Firebase.Database.FirebaseDatabase();
    }

    /// <summary>
    /// One frame: a pending scene is loaded, then Start for components not yet started, Update
    /// for all, continuations and coroutines, and time advances.
    /// </summary>
    public static void Frame()
    {
        if (pending != null)
        {
            foreach (Component c in live.Where(c => !c.gameObject.kept))
                c.gameObject.destroyed = true;
            live.RemoveAll(c => c.gameObject.destroyed);
            scene = pending;
            pending = null;
            int first = live.Count;
            building = true;
            scenes.Find(s => s.name == scene).build();
            building = false;
            Time.timeSinceLevelLoad = 0;
            Awake(live.GetRange(first, live.Count - first));
        }
        // Unity calls Start only on an enabled script; this loop starts disabled scripts too.
        foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().ToArray())
            if (!m.started && !m.gameObject.destroyed)
            {
                m.started = true;
                Call(m, "Start");
            }
        foreach (MonoBehaviour m in live.OfType<MonoBehaviour>().ToArray())
            if (m.enabled && !m.gameObject.destroyed)
                Call(m, "Update");
        foreach (Action action in mainThread.ToArray())
        {
            mainThread.Remove(action);
            action();
        }
        foreach (Routine r in routines.ToArray())
            if (!r.done && !r.owner.gameObject.destroyed && Time.unscaledTime >= r.wakeAt)
                r.Step();
        routines.RemoveAll(r => r.done || r.owner.gameObject.destroyed);
        Time.unscaledTime += Time.unscaledDeltaTime;
        Time.timeSinceLevelLoad += Time.deltaTime;
        Input.touches.Clear();
        Input.keysDown.Clear();
    }

    internal static void Awake(List<Component> components)
    {
        foreach (MonoBehaviour m in components.OfType<MonoBehaviour>())
            Call(m, "Awake");
    }

    static void Call(MonoBehaviour m, string message)
    {
        m.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(m, null);
    }

    internal static GameObject GameObjectOf(Object obj) => obj as GameObject ?? (obj as Component)?.gameObject;

    /// <summary>Copies names, tags, transforms and components with their field values; UI events start empty.</summary>
    internal static GameObject Copy(GameObject source, Transform parent)
    {
        GameObject copy = (GameObject)source.Clone();
        copy.live = true;
        copy.components = source.components.Select(c => (Component)c.Clone()).ToList();
        foreach (Component c in copy.components)
        {
            c.gameObject = copy;
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
                    field.SetValue(c, Activator.CreateInstance(field.FieldType));
        }
        copy.transform = (Transform)copy.components[0];
        copy.transform.children = new List<Transform>();
        copy.transform.SetParent(parent);
        foreach (Transform child in source.transform.children)
            Copy(child.gameObject, copy.transform);
        return copy;
    }

    internal static void Live(GameObject obj, List<Component> added)
    {
        added.AddRange(obj.components);
        live.AddRange(obj.components);
        foreach (Transform child in obj.transform.children)
            Live(child.gameObject, added);
    }

    internal static void Drop(GameObject obj)
    {
        obj.destroyed = true;
        live.RemoveAll(c => c.gameObject == obj);
        foreach (Transform child in obj.transform.children)
            Drop(child.gameObject);
    }
}
