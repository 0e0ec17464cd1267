// Stands in for the Unity engine's frame: the host calls Engine.Frame once a frame, as Unity's player loop runs.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<Component> components = new List<Component>();
    static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

    // A fresh scene: no objects, nothing started, no key held.
    public static void Clear()
    {
        components.Clear();
        started.Clear();
        Input.SetFrame(new string[0], new Vector2(0, 0), 0);
        Input.NextFrame();
    }

    // Start once for each enabled behaviour not yet started, then each one's Update, in creation order.
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        // Only Start and Update are sent here. Unity would also call Awake, OnEnable, FixedUpdate
        // and LateUpdate.
        List<MonoBehaviour> behaviours = components.OfType<MonoBehaviour>().Where(behaviour => behaviour.enabled).ToList();
        foreach (MonoBehaviour behaviour in behaviours.Where(started.Add).ToList())
        {
            Send(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in behaviours)
        {
            Send(behaviour, "Update");
        }
        Input.NextFrame();
    }

    static void Send(MonoBehaviour behaviour, string message)
    {
        behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
    public static bool visible = true;
}
