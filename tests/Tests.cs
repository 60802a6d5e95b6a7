/*
 * Runs the plug-in's two modules on the Craft from the example: the ring's colour, visibility and
 * wave timing, and the inertia damper's switch, its events, its actions and the velocity it sets.
 * xUnit makes a new Tests object for each fact, so every fact gets its own craft. The scene flag
 * is static and outlives that craft, so a fact that clears it must set it again.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One class: the scene flag is static.
public class Tests
{
    /// <summary>
    /// The Craft constructor sets the flight flag and starts both modules as Flying before any fact
    /// runs.
    /// </summary>
    readonly Craft craft = new Craft();

    /// <summary>
    /// Finds the one non-public instance method with this name that carries KSPAction and calls it
    /// with a new KSPActionParam. Single throws if none or more than one match.
    /// </summary>
    void Fire(string action) => typeof(DropletInertia).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
        .Single(m => m.Name == action && m.GetCustomAttribute<KSPAction>() != null).Invoke(craft.inertia, new object[] { new KSPActionParam() });

    void AssertVelocity(float x, float y, float z)
    {
        var v = craft.part.rb.velocity;
        // Rounding to four places keeps float error in the damper's arithmetic from failing the
        // exact tuple comparison.
        Assert.Equal((x, y, z), (MathF.Round(v.x, 4), MathF.Round(v.y, 4), MathF.Round(v.z, 4)));
    }

    [Fact]
    public void RingsColourBySpreadAndHideWhenFullySpread()
    {
        craft.engine.currentThrottle = 1;
        Assert.Equal(3.5f, craft.animation["engage"].speed);
        craft.wave.localPosition = new Vector3(0, -4.2f, 0);
        craft.ring.OnUpdate();
        var c = craft.renderer.material.color;
        // -4.2 is midway between the -2.4 start and the -6 end of a wave. Channels are compared in
        // 0 to 255 units rounded to two places.
        Assert.Equal(new[] { 171, 102.5f, 127.5f, 60 }, new[] { c.r, c.g, c.b, c.a }.Select(v => MathF.Round(v * 255, 2)));
        Assert.True(craft.renderer.enabled);
        craft.wave.localPosition = new Vector3(0, -6f, 0);
        craft.ring.OnUpdate();
        Assert.False(craft.renderer.enabled);
    }

    [Fact]
    public void NextWaveAfterFourOverThrottleTenthsWithThrottleClampedAtOneFifth()
    {
        craft.engine.currentThrottle = 0.1f;
        craft.wave.localPosition = new Vector3(0, -6f, 0);
        int frame = 0;
        do { craft.ring.OnUpdate(); frame++; } while (!craft.animation.isPlaying);
        // Matches the rule in the name: 0.1 is raised to 0.2, two tenths, so 4 / 2 = 2 seconds,
        // which at deltaTime 0.02 is 100 frames. 101 leaves room for float drift.
        Assert.InRange(frame, 100, 101);
        Assert.True(craft.renderer.enabled);
    }

    [Fact]
    public void RingsIgnoreOtherScenesAndHideAndStopWithTheEngine()
    {
        craft.engine.currentThrottle = 1;
        craft.animation.Play();
        craft.engine.engineShutdown = true;
        HighLogic.LoadedSceneIsFlight = false;
        craft.ring.OnUpdate();
        Assert.True(craft.renderer.enabled && craft.animation.isPlaying);
        // Set again because the flag is static and the later steps need the flight scene.
        HighLogic.LoadedSceneIsFlight = true;
        craft.ring.OnUpdate();
        Assert.False(craft.renderer.enabled || craft.animation.isPlaying);
    }

    [Fact]
    public void SwitchStartsInFlightOnlyAndEventsAndActionSwapIt()
    {
        // The constructor's Flying start is expected to have activated the part. An Editor start
        // must leave a cleared part off.
        Assert.True(craft.part.active);
        craft.part.active = false;
        craft.inertia.OnStart(PartModule.StartState.Editor);
        Assert.False(craft.part.active);
        var events = craft.inertia.Events;
        craft.inertia.Activate();
        Assert.True(craft.inertia.IsActivaed && events["Deactivate"].guiActive && !events["Activate"].guiActive);
        craft.inertia.Deactivate();
        Assert.False(craft.inertia.IsActivaed || events["Deactivate"].guiActive || !events["Activate"].guiActive);
        Fire("ActionActivate");
        Assert.True(craft.inertia.IsActivaed);
        // A second firing turns the damper off again, so the action toggles it.
        Fire("ActionActivate");
        Assert.False(craft.inertia.IsActivaed);
    }

    [Fact]
    public void SyncCancelsCrossDriftReversesBackwardKeepsForwardAndSteers()
    {
        craft.inertia.Activate();
        craft.part.rb.velocity = new Vector3(2, -1, 0.5f);
        craft.inertia.OnFixedUpdate();
        // From (2, -1, 0.5), x and z are cancelled and y keeps its size with its sign flipped.
        // Here the reference transform's axes are the world axes.
        AssertVelocity(0, 1, 0);
        craft.part.rb.velocity = new Vector3(0, 3, 0);
        craft.vessel.ctrlState.X = 1;
        craft.vessel.ctrlState.Y = 0.5f;
        craft.vessel.ctrlState.Z = -1;
        craft.inertia.OnFixedUpdate();
        // Forward 3 is kept. The inputs X = 1, Y = 0.5 and Z = -1 are expected to shift the axes
        // by -1, +1 and -0.5.
        AssertVelocity(-1, 4, -0.5f);
    }

    [Fact]
    public void SyncOnlyFromTheTurnActionWhenOffAndNeverForPartsNotFull()
    {
        craft.part.rb.velocity = new Vector3(2, -1, 0);
        craft.inertia.OnFixedUpdate();
        // While the damper is off, a fixed update leaves the velocity alone.
        AssertVelocity(2, -1, 0);
        Fire("turn");
        // The turn action makes the same change once, without switching the damper on.
        AssertVelocity(0, 1, 0);
        Assert.False(craft.inertia.IsActivaed);
        craft.part.rb.velocity = new Vector3(2, -1, 0);
        craft.inertia.Activate();
        craft.part.physicalSignificance = Part.PhysicalSignificance.NONE;
        craft.inertia.OnFixedUpdate();
        // Even with the damper on, a part whose physical significance is NONE keeps its velocity.
        AssertVelocity(2, -1, 0);
    }
}
