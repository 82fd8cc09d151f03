// A plain stand-in for the Unity engine: the objects of a scene and the frame that runs them.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    public string name;

    // A copy of the original, with its components and their field values, placed in the scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = new GameObject(original.name);
        foreach (var component in original.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            copy.components.Add(clone);
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    // A second call does not postpone the first.
    public static void Destroy(GameObject obj, float t) => Engine.destroy_times.TryAdd(obj, Engine.clock + t);

    public static T[] FindObjectsOfType<T>() => Engine.scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string tag;
    public readonly Transform transform = new Transform();
    public readonly List<Component> components = new List<Component>();

    // As in Unity, a new object joins the loaded scene.
    public GameObject(string name)
    {
        this.name = name;
        transform.gameObject = this;
        Engine.scene.Add(this);
    }

    public bool activeSelf { get; private set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;

    // Unity calls Start, Update and the trigger messages by name, private or not.
    internal void send(string message, params object[] args)
    {
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion rotation;

    // A child's position follows its parent's.
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }
}

public class Collider2D : Component
{
    public Vector3 size;

    internal bool overlaps(Collider2D other)
    {
        Vector3 a = transform.position, b = other.transform.position;
        return Mathf.Abs(a.x - b.x) * 2 < size.x + other.size.x && Mathf.Abs(a.y - b.y) * 2 < size.y + other.size.y;
    }
}

// Not a Unity class: the host's side, which holds the scene and runs its frames.
public static class Engine
{
    public static readonly List<GameObject> scene = new List<GameObject>();
    internal static readonly Dictionary<GameObject, float> destroy_times = new Dictionary<GameObject, float>();
    internal static List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();
    internal static float clock;

    public static void run_frame(float delta_time, IEnumerable<KeyCode> held)
    {
        Time.deltaTime = delta_time;
        Input.hold(held);
        start_pending();
        step_physics();
        foreach (var behaviour in behaviours())
        {
            // An earlier Update may have deactivated it.
            if (behaviour.gameObject.activeInHierarchy)
            {
                behaviour.send("Update");
            }
        }
        clock += delta_time;
        foreach (var obj in destroy_times.Keys.Where(o => destroy_times[o] <= clock + 0.001f).ToList())
        {
            destroy_times.Remove(obj);
            scene.Remove(obj);
        }
        SceneManager.load_pending();
    }

    // Start runs once, before the first Update; a loaded scene's run as it loads.
    internal static void start_pending()
    {
        foreach (var behaviour in behaviours().Where(b => !b.started))
        {
            behaviour.started = true;
            behaviour.send("Start");
        }
    }

    static List<MonoBehaviour> behaviours() => Object.FindObjectsOfType<MonoBehaviour>().ToList();

    // Trigger messages to both sides of each pair of active colliders that began or stopped overlapping.
    static void step_physics()
    {
        var colliders = Object.FindObjectsOfType<Collider2D>();
        var overlaps = colliders.SelectMany((a, i) => colliders.Skip(i + 1).Where(a.overlaps).Select(b => (a, b))).ToList();
        var exits = contacts.Except(overlaps).ToList();
        var enters = overlaps.Except(contacts).ToList();
        contacts = overlaps;
        exits.ForEach(pair => send(pair, "OnTriggerExit2D"));
        enters.ForEach(pair => send(pair, "OnTriggerEnter2D"));
    }

    static void send((Collider2D a, Collider2D b) pair, string message)
    {
        foreach (var (to, other) in new[] { pair, (pair.b, pair.a) })
        {
            to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => behaviour.send(message, other));
        }
    }
}
