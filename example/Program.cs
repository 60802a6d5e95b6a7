// The start: does the game's part for one craft that carries both modules, then runs its frames.
using System;
using Droplet;
using UnityEngine;

var craft = new Craft();
craft.engine.currentThrottle = args.Length > 0 ? float.Parse(args[0], System.Globalization.CultureInfo.InvariantCulture) : 1;
Console.WriteLine($"Rings at throttle {craft.engine.currentThrottle}:");
float y = -2.4f;
for (int frame = 1; frame <= 120; frame++)
{
    craft.ring.OnUpdate();
    var c = craft.renderer.material.color;
    if (frame % 3 == 0)
        Console.WriteLine($"{frame * Time.deltaTime:0.00}s y={y:0.00} shown={craft.renderer.enabled} playing={craft.animation.isPlaying} colour {c.r:0.00} {c.g:0.00} {c.b:0.00} {c.a:0.00}");
    // As the engage clip does: a new wave starts at -2.4, a playing one spreads to -6 in ten frames.
    y = craft.renderer.enabled && y <= -6 ? -2.4f : craft.animation.isPlaying ? Math.Max(y - 0.36f, -6f) : y;
    craft.wave.localPosition = new Vector3(0, y, 0);
}

craft.part.rb.velocity = new Vector3(2, -1, 0.5f);
craft.vessel.ctrlState.X = 0.5f;
Console.WriteLine("Damper on, drifting at (2, -1, 0.5), pilot input X = 0.5:");
craft.inertia.Activate();
for (int step = 1; step <= 4; step++)
{
    if (step == 4) craft.inertia.Deactivate();
    craft.inertia.OnFixedUpdate();
    var v = craft.part.rb.velocity;
    Console.WriteLine($"step {step}, damper {(craft.inertia.IsActivaed ? "on" : "off")}: velocity ({v.x:0.00}, {v.y:0.00}, {v.z:0.00})");
}

// One craft as the game builds it: a vessel with one part, whose model holds the ring.
public class Craft
{
    public Vessel vessel = new GameObject("vessel").AddComponent<Vessel>();
    public Part part;
    public Animation animation;
    public Transform wave;
    public MeshRenderer renderer;
    public ModuleEnginesFX engine;
    public DropletRing ring;
    public DropletInertia inertia;

    public Craft()
    {
        var partObject = new GameObject("part");
        part = partObject.AddComponent<Part>();
        part.rb = partObject.AddComponent<Rigidbody>();
        part.rb.mass = 2;
        part.vessel = vessel;
        vessel.parts.Add(part);
        animation = new GameObject("ring").AddComponent<Animation>();
        renderer = new GameObject("wave").AddComponent<MeshRenderer>();
        wave = renderer.transform;
        wave.localPosition = new Vector3(0, -2.4f, 0);
        animation.transform.children.Add(wave);
        partObject.transform.children.Add(animation.transform);
        engine = partObject.AddComponent<ModuleEnginesFX>();
        ring = partObject.AddComponent<DropletRing>();
        inertia = partObject.AddComponent<DropletInertia>();
        HighLogic.LoadedSceneIsFlight = true;
        ring.OnStart(PartModule.StartState.Flying);
        inertia.OnStart(PartModule.StartState.Flying);
    }
}
