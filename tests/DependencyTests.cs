/*
 * Tests the dependency package: instances, TypeProxy factories and delegates registered in the
 * default container or in named ones, and filling fields marked with Dependency or Preload. A
 * DependencyTarget is filled while it is constructed, and other objects are filled on
 * ResolveDependencies. Failures throw with Cyclic or Unable resolve, while lookups passing true as
 * second argument return null instead. A DependencyUnloader GameObject clears its container when
 * destroyed, and DependancyBehaviour components register and unregister themselves.
 */
using System;
using System.Collections.Generic;
using dependency;
using UnityEngine;
using Xunit;

public class DependencyTests : EngineTest
{
    public class Engine { }
    /// <summary>
    /// Gear has a dependency of its own, so resolving a Car also checks that a produced Gear is
    /// filled.
    /// </summary>
    public class Gear { [Dependency] public Engine engine; }
    public class Wheel { }

    public class Car : DependencyTarget
    {
        [Dependency] public Engine engine;
        [Dependency(Name = "spare")] public Engine spare;
        [Dependency] public Gear gear;
        /// <summary>
        /// No Wheel is registered in J1, yet building a Car does not throw and leaves this field
        /// null.
        /// </summary>
        [Preload] public Wheel wheel;
    }

    public class A { [Dependency] public B b; }
    public class B { [Dependency] public A a; }
    public class Needs { [Dependency] public Wheel wheel; }
    public class Optional { [Dependency(NotRequired = true)] public Wheel wheel; }
    /// <summary>
    /// Both fields start non-null; only replaced allows resolution to overwrite it.
    /// </summary>
    public class Keeps { [Dependency] public Engine kept = new Engine(); [Dependency(ReplaceNonNull = true)] public Engine replaced = new Engine(); }

    static DependencyInjection Default => DependencyInjectionExt.GetDefault();

    [Fact]
    public void J1_FillsFieldsFromInstancesProxiesAndDelegates()
    {
        var engine = new Engine();
        engine.RegisterDependency();
        // The spare comes from a TypeProxy under the name "spare", so it is a new Engine rather
        // than the registered instance.
        Default.Register<Engine>(new TypeProxy<Engine>(), "spare");
        // The delegate sets fill to true, and the Gear it returns then gets its own engine field
        // from the container.
        Default.Register(typeof(Gear), (out bool fill) => { fill = true; return new Gear(); });

        var car = new Car();

        Assert.Same(engine, car.engine);
        Assert.NotSame(engine, car.spare);
        Assert.Same(engine, car.gear.engine);
        Assert.Null(car.wheel);
        Assert.Same(engine, car.ResolveType<Engine>());

        engine.UnregisterDependency();
        // After unregistering, a plain lookup throws, while passing true as second argument gives
        // null.
        Assert.Throws<Exception>(() => car.ResolveType<Engine>());
        Assert.Null(car.ResolveType<Engine>(string.Empty, true));
    }

    [Fact]
    public void CycleAndMissingProviderThrowAndLeaveNoTrace()
    {
        Default.Register<A>(new TypeProxy<A>());
        Default.Register<B>(new TypeProxy<B>());
        // A needs B and B needs A, both through proxies, so resolving A loops and is reported as
        // cyclic.
        var cycle = Assert.Throws<Exception>(() => Default.Resolve<A>());
        Assert.Contains("Cyclic", cycle.Message);

        // The failed resolve leaves nothing behind: once a Wheel is registered, a new Needs
        // resolves normally.
        var missing = Assert.Throws<Exception>(() => new Needs().ResolveDependencies());
        Assert.Contains("Unable resolve", missing.Message);
        var wheel = new Wheel();
        wheel.RegisterDependency();
        var needs = new Needs();
        needs.ResolveDependencies();
        Assert.Same(wheel, needs.wheel);
    }

    [Fact]
    public void NotRequiredStaysNullAndOnlyReplaceNonNullOverwrites()
    {
        var optional = new Optional();
        optional.ResolveDependencies();
        Assert.Null(optional.wheel);

        var engine = new Engine();
        engine.RegisterDependency();
        var keeps = new Keeps();
        var kept = keeps.kept;
        keeps.ResolveDependencies();
        Assert.Same(kept, keeps.kept);
        Assert.Same(engine, keeps.replaced);
    }

    [Fact]
    public void NamedContainersAndUnregisterByInstance()
    {
        var race = new DependencyInjection();
        race.Setup("race");
        var engine = new Engine();
        race.Register(engine, typeof(Engine));
        var gear = new Gear();
        // A named container is reached through DependencyInjectionExt.Dependencies. A second Setup
        // under the same name throws, and after UnSetup the name is gone.
        gear.ResolveDependencies(DependencyInjectionExt.Dependencies("race"));
        Assert.Same(engine, gear.engine);
        Assert.Throws<ArgumentException>(() => new DependencyInjection().Setup("race"));

        race.UnregisterInstance(engine);
        Assert.Null(race.Resolve<Engine>(string.Empty, true));
        race.UnSetup();
        Assert.Throws<KeyNotFoundException>(() => DependencyInjectionExt.Dependencies("race"));

        var wheel = new Wheel();
        // Registering and unregistering with an explicit type leaves the default container without
        // a Wheel.
        wheel.RegisterDependency(typeof(Wheel));
        wheel.UnregisterDependency(typeof(Wheel), null);
        Assert.Null(Default.Resolve<Wheel>(string.Empty, true));
    }

    [Fact]
    public void DestroyingTheUnloaderClearsItsContainer()
    {
        var di = new DependencyInjection();
        // Registering in a fresh container brings up a DependencyUnloader GameObject. Destroying
        // it clears that container, and the next registration creates it again.
        di.Register(new Engine());
        var unloader = GameObject.Find("DependencyUnloader");
        Assert.NotNull(unloader.GetComponent<DependencyUnloader>());

        UnityEngine.Object.Destroy(unloader);

        Assert.Null(di.Resolve<Engine>(string.Empty, true));
        di.Register(new Engine());
        Assert.True(GameObject.Find("DependencyUnloader"));
    }

    public class Registered : DependancyBehaviour { }

    [Fact]
    public void BehaviourRegistersUnderItsRuntimeType()
    {
        // The component registers under its runtime type when added and is unregistered when
        // destroyed, so a later one takes its place.
        var b = new GameObject("b").AddComponent<Registered>();
        Assert.Same(b, Default.Resolve<Registered>());
        UnityEngine.Object.Destroy(b);
        Assert.Null(Default.Resolve<Registered>(string.Empty, true));
        var next = new GameObject("next").AddComponent<Registered>();
        Assert.Same(next, Default.Resolve<Registered>());
    }
}
