// Plain stand-in for the game's types: only the members the plug-in, the example and the tests call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PartModule : MonoBehaviour
{
    public enum StartState { None, Editor, Flying }
    public Part part => GetComponent<Part>();
    public Vessel vessel => part.vessel;
    public readonly BaseEventList Events = new();
    public virtual void OnStart(StartState state) { }
    public virtual void OnUpdate() { }
    public virtual void OnFixedUpdate() { }
}

public class Part : MonoBehaviour
{
    public enum PhysicalSignificance { FULL, NONE }
    public PhysicalSignificance physicalSignificance;
    public Rigidbody rb;
    public Vessel vessel;
    public string stagingIcon;
    public bool active;
    public void force_activate() => active = true;
    /// <summary>
    /// Unlike the game, where a force reaches the rigidbody through the physics step, this stub
    /// changes the velocity at once by force times fixedDeltaTime over mass: (2, 0, 0) on mass 2
    /// adds 0.02 to x.
    /// </summary>
    public void AddForce(Vector3d force) => rb.velocity += (Vector3)force * (Time.fixedDeltaTime / rb.mass);
    public Transform FindModelTransform(string name) => Find(transform, name);
    static Transform Find(Transform t, string name) =>
        t.gameObject.name == name ? t : t.children.Select(c => Find(c, name)).FirstOrDefault(found => found != null);
}

public class Vessel : MonoBehaviour
{
    public readonly List<Part> parts = new();
    public readonly FlightCtrlState ctrlState = new();
    public Transform ReferenceTransform => transform;
    public Vector3 GetSrfVelocity() => parts[0].rb.velocity;
}

public class FlightCtrlState { public float X, Y, Z; }
public class ModuleEnginesFX : PartModule { public float currentThrottle; public bool engineShutdown; }
public class BaseEvent { public bool guiActive; }

public class BaseEventList
{
    readonly Dictionary<string, BaseEvent> events = new();
    public BaseEvent this[string name] => events.TryGetValue(name, out var e) ? e : events[name] = new();
}

public class KSPActionParam { }
public static class HighLogic { public static bool LoadedSceneIsFlight; }
// No gravity body in the stand-in.
public static class FlightGlobals { public static Vector3d getGeeForceAtPosition(Vector3d position) => new(); }

public record struct Vector3d(double x, double y, double z)
{
    public static implicit operator Vector3(Vector3d v) => new((float)v.x, (float)v.y, (float)v.z);
    public static implicit operator Vector3d(Vector3 v) => new(v.x, v.y, v.z);
}

public class KSPField : Attribute { public bool isPersistant; }
public class KSPAction : Attribute { public KSPAction(string guiName) { } }
public class KSPEvent : Attribute { public string name, guiName; public bool active, guiActive; }
