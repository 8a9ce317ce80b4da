// Stand-in for the Unity engine: objects, components, behaviours and the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Base of everything in a scene. A destroyed Object compares equal to null, as in Unity.
/// </summary>
public class Object
{
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) =>
        a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj)
    {
        obj.destroyed = true;
        if (obj is Component component)
            Component.all.Remove(component);
        if (obj is GameObject gameObject)
            foreach (Component c in gameObject.components)
                Destroy(c);
    }

    /// <summary>
    /// Clones the original's GameObject with all its components and returns the clone's copy
    /// of the original.
    /// </summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Component
    {
        GameObject clone = new GameObject(original.gameObject.name + "(Clone)");
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        foreach (Component component in original.gameObject.components)
            clone.Attach((Component)component.MemberwiseClone());
        return (T)clone.components[original.gameObject.components.IndexOf(original)];
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
    }

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new() => Attach(new T());

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    internal T Attach<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        Component.all.Add(component);
        return component;
    }
}

public class Component : Object
{
    /// <summary>
    /// Every live component of the scene in creation order; prefabs held by Resources are not in it.
    /// </summary>
    internal static readonly List<Component> all = new();

    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool started;

    internal void Call(string message)
    {
        if (!destroyed)
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
}

public class ScriptableObject : Object { }

/// <summary>
/// The host's frame: a pending scene load, Awake for new behaviours in creation order, then
/// Start for each, then Update for enabled behaviours on active objects.
/// </summary>
public static class Engine
{
    public static void Frame()
    {
        SceneManagement.SceneManager.LoadPending();
        Time.frameCount++;
        foreach (MonoBehaviour b in Live().Where(b => !b.awoken))
        {
            b.awoken = true;
            b.Call("Awake");
        }
        foreach (MonoBehaviour b in Live().Where(b => !b.started && b.enabled))
        {
            b.started = true;
            b.Call("Start");
        }
        foreach (MonoBehaviour b in Live().Where(b => b.enabled))
            b.Call("Update");
        Input.EndFrame();
    }

    private static List<MonoBehaviour> Live() =>
        Component.all.OfType<MonoBehaviour>().Where(b => b.gameObject.activeSelf).ToList();
}

public static class Resources
{
    private static readonly Dictionary<string, GameObject> assets = new();

    /// <summary>
    /// Makes a prefab loadable by path; it leaves the scene, so scene loads keep it.
    /// </summary>
    public static void Register(string path, GameObject prefab)
    {
        assets[path] = prefab;
        Component.all.RemoveAll(c => c.gameObject == prefab);
    }

    public static T Load<T>(string path) where T : Object =>
        assets.TryGetValue(path, out GameObject prefab) ? prefab.GetComponent<T>() : null;
}

public class SerializeField : Attribute { }

public class CreateAssetMenuAttribute : Attribute
{
    public string fileName;
    public string menuName;
    public int order;
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class RequireComponent : Attribute
{
    public RequireComponent(Type requiredComponent) { }
}
