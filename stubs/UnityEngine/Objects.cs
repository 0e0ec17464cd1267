// Stands in for the Unity engine: its objects, components and transform hierarchy, with no physics step and no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
}

public class GameObject : Object
{
    readonly List<Component> components = new List<Component>();

    public Transform transform { get; }

    public GameObject()
    {
        transform = AddComponent<Transform>();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        Engine.components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Transform parent { get; private set; }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;

    public int childCount => children.Count;

    public Transform GetChild(int index) => children[index];

    public void SetParent(Transform parent, bool worldPositionStays)
    {
        Vector3 worldPosition = position;
        Quaternion worldRotation = rotation;
        this.parent?.children.Remove(this);
        this.parent = parent;
        parent?.children.Add(this);
        if (worldPositionStays)
        {
            position = worldPosition;
            rotation = worldRotation;
        }
    }

    // Turns the transform's forward toward the target, its up kept toward the world's up.
    public void LookAt(Transform target)
    {
        Vector3 d = target.position - position;
        float pitch = MathF.Atan2(-d.y, MathF.Sqrt(d.x * d.x + d.z * d.z));
        rotation = Quaternion.Euler(Quaternion.Degrees(pitch), Quaternion.Degrees(MathF.Atan2(d.x, d.z)), 0);
    }

    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class Behaviour : Component
{
    public bool enabled { get; set; } = true;
}

public class MonoBehaviour : Behaviour
{
}

public class Camera : Behaviour
{
}

public class Collider : Component
{
    public bool enabled { get; set; } = true;
}

// Moves as it is told and stops on the ground, a plane at y = 0; nothing else is in its way.
public class CharacterController : Collider
{
    public bool isGrounded { get; private set; }

    public void Move(Vector3 motion)
    {
        Vector3 moved = transform.position + motion;
        isGrounded = moved.y <= 0;
        if (isGrounded)
        {
            moved.y = 0;
        }
        transform.position = moved;
    }
}

// Keeps what it is handed; nothing simulates the wheel, so rpm is what the host sets.
public class WheelCollider : Collider
{
    public float motorTorque;
    public float brakeTorque;
    public float steerAngle;
    public float rpm;

    public void GetWorldPose(out Vector3 pos, out Quaternion quat)
    {
        // This gives the collider's own position, with no suspension travel and no spin; Unity's
        // pose includes both.
        pos = transform.position;
        quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
    }
}

// No physics step runs: forces are taken and move nothing.
public class Rigidbody : Component
{
    public Vector3 centerOfMass;
    public Vector3 velocity;

    public void AddForce(float x, float y, float z, ForceMode mode)
    {
    }
}

public enum ForceMode { VelocityChange }

public static class Physics
{
    // The enabled colliders whose transform lies within the radius.
    public static Collider[] OverlapSphere(Vector3 position, float radius) => Engine.components.OfType<Collider>()
        .Where(collider => collider.enabled && (collider.transform.position - position).magnitude <= radius).ToArray();
}

public struct Keyframe
{
    public float time;
    public float value;

    public Keyframe(float time, float value)
    {
        this.time = time;
        this.value = value;
    }
}

// Linear between its keys, holding the end values outside them.
public class AnimationCurve
{
    readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys)
    {
        this.keys = keys;
    }

    public float Evaluate(float time)
    {
        if (time <= keys[0].time)
        {
            return keys[0].value;
        }
        for (int i = 1; i < keys.Length; i++)
        {
            if (time <= keys[i].time)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                // The stub draws straight lines between keys. Unity interpolates along the keys'
                // tangents, so its values between keys differ.
                return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
            }
        }
        return keys[keys.Length - 1].value;
    }
}
