// Stands in for the Unity engine: objects and components, messages found by name, and the host's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    bool destroyed;
    public virtual string name { get; set; }
    internal virtual bool Destroyed => destroyed;

    public static void Destroy(Object obj)
    {
        // Marks the object at once, so it compares equal to null straight away; Unity delays
        // destruction until after the current Update loop.
        obj.destroyed = true;
    }

    public static GameObject Instantiate(GameObject original)
    {
        // The copy keeps the original's name, where Unity's Instantiate appends "(Clone)".
        GameObject copy = (GameObject)original.MemberwiseClone();
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        copy.transform = copy.GetComponent<Transform>();
        Host.objects.Add(copy);
        return copy;
    }

    public static bool operator ==(Object a, Object b)
    {
        if (a is null || a.Destroyed)
            return b is null || b.Destroyed;
        return ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object obj) => obj != null;
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Host.objects.Add(this);
    }

    public bool activeSelf { get; private set; } = true;

    public void SetActive(bool value)
    {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    public override string name => gameObject.name;
    internal override bool Destroyed => gameObject.Destroyed;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    // There is no hierarchy here, so only the object itself is searched.
    public T GetComponentInChildren<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
}

public class Transform : Component
{
    public Vector3 position;
}

// The host's side: scenes registered by name, the running scene's objects and one frame at a time.
public static class Host
{
    public static List<GameObject> objects = new List<GameObject>();
    public static bool quit;
    internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    public static void Register(string scene, Action build)
    {
        scenes[scene] = build;
    }

    public static IEnumerable<GameObject> Running() => objects.Where(o => o && o.activeSelf);

    public static void Frame(float deltaTime, KeyCode[] keys)
    {
        Time.deltaTime = deltaTime;
        Input.last = Input.held;
        Input.held = new HashSet<KeyCode>(keys);
        Physics2D.Step();
        List<MonoBehaviour> behaviours = Running().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (MonoBehaviour behaviour in behaviours)
        {
            if (started.Add(behaviour))
                Send(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in behaviours)
            Send(behaviour, "Update");
        objects.RemoveAll(o => !o);
    }

    internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
    {
        if (behaviour && behaviour.gameObject.activeSelf)
            behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, args);
    }
}
