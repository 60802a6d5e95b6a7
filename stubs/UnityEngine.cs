// Plain stand-in for the Unity engine: only the members the plug-in, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    /// <summary>
    /// Only null gives false here; in Unity a destroyed object also tests false.
    /// </summary>
    public static implicit operator bool(Object o) => o != null;
}

public class GameObject : Object
{
    readonly List<Component> components = new();
    public GameObject(string name) { this.name = name; AddComponent<Transform>(); }
    public Transform transform => GetComponent<Transform>();
    public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this }; components.Add(c); return c; }
    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Behaviour : Component { public bool enabled = true; }
public class MonoBehaviour : Behaviour { }

public class Transform : Component
{
    /// <summary>
    /// These are plain independent fields here; in Unity position and the right, up and forward
    /// axes follow from the rotation and the parents.
    /// </summary>
    public Vector3 localPosition, position, right = new(1, 0, 0), up = new(0, 1, 0), forward = new(0, 0, 1);
    public readonly List<Transform> children = new();
    public Transform GetChild(int index) => children[index];
    public Vector3 InverseTransformDirection(Vector3 v)
    {
        float Dot(Vector3 axis) => v.x * axis.x + v.y * axis.y + v.z * axis.z;
        return new(Dot(right), Dot(up), Dot(forward));
    }
}

public class AnimationState { public float speed = 1; }

public class Animation : Behaviour
{
    readonly Dictionary<string, AnimationState> states = new();
    public AnimationState this[string clip] => states.TryGetValue(clip, out var s) ? s : states[clip] = new();
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class MeshRenderer : Behaviour { public Material material = new(); }
public class Material { public Color color; }
public class Rigidbody : Component { public float mass = 1; public Vector3 velocity; }

public record struct Color(float r, float g, float b, float a);

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a) => a * -1;
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
}

/// <summary>
/// Fixed settable values here; in Unity deltaTime changes from frame to frame.
/// </summary>
public static class Time { public static float deltaTime = 0.02f, fixedDeltaTime = 0.02f; }
public static class Debug { public static void LogError(object message) => Console.Error.WriteLine(message); }
