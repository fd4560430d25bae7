using System;
using System.Collections.Generic;
using dependency;
using PelvaLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FoundationTests : EngineTest
{
    [Fact]
    public void J2_SingletonesHolderKeepsEightNamedEntries()
    {
        // The holder keeps one default entry and eight named ones. The ninth named registration
        // logs "Instancies overflow!" and is dropped, and earlier entries stay reachable.
        var holder = new SingletonesHolder<GameObject>();
        var def = new GameObject("default");
        holder.Register(def);
        var named = new List<GameObject>();
        for (int i = 0; i < 8; i++)
        {
            named.Add(new GameObject("n" + i));
            holder.Register(named[i], "n" + i);
        }
        var errors = new List<string>();
        Application.logMessageReceived += (c, s, t) => errors.Add(c);
        holder.Register(new GameObject("n8"), "n8");

        Assert.Contains("Instancies overflow!", errors);
        Assert.Null(holder.Resolve("n8"));
        Assert.Same(def, holder.Resolve());
        Assert.Same(named[5], holder.Resolve("n5"));

        // Unregistering by instance frees that name without disturbing the others, so n7 still
        // resolves; removing the default leaves the unnamed lookup null.
        holder.Unregister(named[2]);
        Assert.Null(holder.Resolve("n2"));
        Assert.Same(named[7], holder.Resolve("n7"));
        holder.Unregister(def);
        Assert.Null(holder.Resolve());
    }

    [Fact]
    public void J3_CarDescResetAndCopyFrom()
    {
        var source = new CarDesc();
        // Reset fills the stock values, including the five default gear ratios checked here.
        source.Reset();
        Assert.Equal(3800, source.gearBox.gearUpRPM);
        Assert.Equal(new[] { 3.63f, 1.95f, 1.36f, 0.94f, 0.78f }, source.gearBox.gears);
        source.gearBox.gears = new[] { 3f, 2f };
        source.engine.maxTorque = 640;
        source.transmission.gearType = GearType.Rear;

        var copy = new CarDesc();
        // CopyFrom keeps the target's own sub-objects and copies values into them. It copies the
        // gears array rather than sharing it.
        var engine = copy.engine;
        copy.CopyFrom(source);

        Assert.Same(engine, copy.engine);
        Assert.Equal(640, copy.engine.maxTorque);
        Assert.Equal(GearType.Rear, copy.transmission.gearType);
        Assert.Equal(source.gearBox.gears, copy.gearBox.gears);
        Assert.NotSame(source.gearBox.gears, copy.gearBox.gears);
    }

    [Fact]
    public void J4_MarkersResolveByNameWhileTheyExist()
    {
        // Make sets markerName before the object is switched on; a marker without a name resolves
        // as the unnamed entry.
        var first = Make<StartMarker>("start", m => m.markerName = "lane1");
        var plain = Make<StartMarker>("start");
        var end = Make<EndMarker>("end", m => m.markerName = "finish");
        var di = DependencyInjectionExt.GetDefault();

        Assert.Same(first, di.Resolve<StartMarker>("lane1"));
        Assert.Same(plain, di.Resolve<StartMarker>());
        Assert.Same(end, di.Resolve<EndMarker>("finish"));

        // Destroying a marker removes only its own entry, so the unnamed start marker still
        // resolves.
        UnityEngine.Object.Destroy(first.gameObject);
        UnityEngine.Object.Destroy(end.gameObject);

        Assert.Null(di.Resolve<StartMarker>("lane1", true));
        Assert.Same(plain, di.Resolve<StartMarker>());
        Assert.Null(di.Resolve<EndMarker>("finish", true));
    }

    [Fact]
    public void J5_CallbacksByName()
    {
        var actions = new GameObject("ui").AddComponent<CallbackAction>();
        var calls = new List<string>();
        // A second Add under "ok" adds no handler, so only ok1 runs. After Remove, Execute("ok")
        // runs nothing, while "cancel" still runs.
        actions.Add("ok", () => calls.Add("ok1"));
        actions.Add("ok", () => calls.Add("ok2"));
        actions.Add("cancel", () => calls.Add("cancel"));

        actions.Execute("ok");
        actions.Remove("ok");
        actions.Execute("ok");
        actions.Execute("cancel");

        Assert.Equal(new[] { "ok1", "cancel" }, calls);
    }

    [Fact]
    public void J5_DisablingAGroupAndRollingItBack()
    {
        var root = new GameObject("screen").AddComponent<ComponentsDisabler>();
        var child = new GameObject("buttons");
        child.transform.SetParent(root.transform);
        var toggle = child.AddComponent<UIToggle>();
        var box = child.AddComponent<BoxCollider>();
        var off = new GameObject("off").AddComponent<BoxCollider>();
        off.enabled = false;
        // Group 3 holds a toggle, an enabled collider and an already disabled one; group 4 holds
        // an unrelated collider that must stay on.
        var group = new ToDisableComponents.Container { groupId = 3 };
        group.toggles.Add(toggle);
        group.uiColliders.Add(box);
        group.uiColliders.Add(off);
        var other = new ToDisableComponents.Container { groupId = 4 };
        other.colliders.Add(new GameObject("c").AddComponent<BoxCollider>());
        var disable = child.AddComponent<ToDisableComponents>();
        disable.containers = new List<ToDisableComponents.Container> { group, other };

        EngineLoop.Frame();
        // With createDump the prior state is recorded and its id returned, 0 for the first dump;
        // repeating DisableAll on the same group gives -1.
        var rid = root.DisableAll(3, createDump: true);

        Assert.Equal(0, rid);
        Assert.False(toggle.enabled);
        Assert.False(box.enabled);
        Assert.True(other.colliders[0].enabled);
        Assert.Equal(-1, root.DisableAll(3));

        // Rollback restores each component to its state before the dump, so off, already disabled,
        // stays disabled.
        root.Rollback(rid);
        Assert.True(toggle.enabled);
        Assert.True(box.enabled);
        Assert.False(off.enabled);
    }

    [Fact]
    public void J6_DispatcherRaisesApplicationEvents()
    {
        var dispatcher = new ApplicationEventDispatcher();
        var events = new List<string>();
        dispatcher.OnUpdate += dt => events.Add("update " + dt);
        dispatcher.OnLevelLoaded += () => events.Add("level");
        ApplicationEventDispatcher.OnLogError += (c, s, t) => events.Add("error " + c);

        // The expected list is traced as follows. The frame raises OnUpdate with 0.02 and
        // LoadScene raises OnLevelLoaded. The first pause finds no OnSuspend handler and records
        // nothing, the second records suspend, and unpausing records resume. Only LogError reaches
        // OnLogError, and quitting raises suspend once more.
        EngineLoop.Frame();
        SceneManager.LoadScene("Garage");
        dispatcher.OnResume += () => events.Add("resume");
        EngineLoop.ApplicationPause(true);
        dispatcher.OnSuspend += () => events.Add("suspend");
        EngineLoop.ApplicationPause(true);
        EngineLoop.ApplicationPause(false);
        Debug.LogError("boom");
        Debug.Log("fine");
        EngineLoop.ApplicationQuit();

        Assert.Equal(new[] { "update 0.02", "level", "suspend", "resume", "error boom", "suspend" }, events);
    }

    [Fact]
    public void J7_AcceleratedValueAndRotationReachTheTarget()
    {
        var value = new AcceleratedValue(10f, 0.1f, 0.05f, 0f);
        float v = 0f;
        // RunUntil stops once the value is within 0.05 of the target 5, after at most 500 frames.
        EngineLoop.RunUntil(() => { v = value.Update(5f); return Mathf.Abs(v - 5f) < 0.05f; }, 500);
        Assert.InRange(v, 4.9f, 5.1f);

        var rotation = new AcceleratedRotation(360f, 0.1f, 1f);
        var dir = Vector3.forward;
        // With a step of 0.02 the rotation must land exactly on Vector3.right, not merely near it,
        // within 300 steps.
        for (int i = 0; i < 300 && dir != Vector3.right; i++)
            dir = rotation.Calculate(dir, Vector3.right, 0.02f);
        Assert.Equal(Vector3.right, dir);
    }

    [Fact]
    public void J8_LaunchAndShiftGrades()
    {
        // Launch grades against 6000: 5000 is perfect, 4500 good, 0 bad, and 6100, above it, a
        // warning.
        Assert.Equal(Grade.PERFECT, StatisticsUtils.LaunchGrade(5000, 6000));
        Assert.Equal(Grade.GOOD, StatisticsUtils.LaunchGrade(4500, 6000));
        Assert.Equal(Grade.BAD, StatisticsUtils.LaunchGrade(0, 6000));
        Assert.Equal(Grade.WARN, StatisticsUtils.LaunchGrade(6100, 6000));
        var points = new[] { 0f, 6000f, 6500f };
        // ShiftGrade indexes into points: index 1 grades 5800 as perfect, while index 0 and index
        // 3, past the end, give NA.
        Assert.Equal(Grade.PERFECT, StatisticsUtils.ShiftGrade(5800, 1, points));
        Assert.Equal(Grade.NA, StatisticsUtils.ShiftGrade(5800, 0, points));
        Assert.Equal(Grade.NA, StatisticsUtils.ShiftGrade(5800, 3, points));
    }
}
