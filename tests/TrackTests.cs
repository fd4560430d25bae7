/*
 * Runs track, traffic, scenery, collision and visibility components through the engine test loop,
 * on lanes built as straight or curved splines. Lane turns points into a cached spline. Track
 * wraps lanes in a TrackControl that later components in a test use without a reference to it.
 * Agent builds traffic agents with their own speed control. Dispose empties the default dependency
 * container before the base teardown, so registrations made in one test do not reach the next.
 */
using System;
using System.Collections.Generic;
using dependency;
using PelvaLix;
using UnityEngine;
using Xunit;

public class TrackTests : EngineTest
{
    public override void Dispose()
    {
        DependencyInjectionExt.GetDefault().Clear();
        base.Dispose();
    }

    /// <summary>
    /// Each point becomes one spline node at that world position, in order. The cache is built only
    /// after all nodes exist, and Length and the position queries in the tests read from it.
    /// </summary>
    internal static CachedSpline Lane(string name, params Vector3[] points)
    {
        var go = new GameObject(name);
        var spline = go.AddComponent<Spline>();
        foreach (var p in points)
            spline.AddSplineNode().transform.position = p;
        var cached = go.AddComponent<CachedSpline>();
        cached.CreateCache(null, true);
        return cached;
    }

    /// <summary>
    /// Lanes keep their order here. That index is the one the helper's distance and progress
    /// arrays, GetTrack's _1 and an agent's trackId refer to.
    /// </summary>
    internal static TrackControl Track(int direction, params CachedSpline[] lanes)
    {
        return Make<TrackControl>("Track", t => { t.tracks = lanes; t.direction = direction; });
    }

    /// <summary>
    /// Compares by distance, not per component, so eps bounds the whole error. The message shows
    /// both vectors on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float eps = 0.01f)
    {
        Assert.True((expected - actual).magnitude < eps, expected + " != " + actual);
    }

    [Fact]
    public void J40_SplinePositionsNearestPointsAndTrackTools()
    {
        // A straight lane 100 long, so global position 0.25 lies at z = 25.
        var lane = Lane("lane", new Vector3(0, 0, 0), new Vector3(0, 0, 50), new Vector3(0, 0, 100));
        Assert.Equal(100f, lane.Length, 2);
        Near(new Vector3(0, 0, 25), lane.GetPositionOnSpline(0.25f));

        float offset;
        Vector3 point, tangent;
        // Projecting (3,0,40) gives position 40/100 = 0.4, the foot point (0,0,40), a forward
        // tangent and an offset of 3, the sideways distance.
        var pos = lane.GetPositionOnSpline(new Vector3(3, 0, 40), out offset, out point, out tangent);
        Assert.Equal(0.4f, pos.globalPosition, 3);
        Assert.Equal(3f, offset, 3);
        Near(new Vector3(0, 0, 40), point);
        Near(Vector3.forward, tangent);
        // A point at x = -2 gives offset -2, so the offset carries the side it lies on.
        lane.GetPositionOnSpline(new Vector3(-2, 0, 70), out offset, out point, out tangent);
        Assert.Equal(-2f, offset, 3);

        // The RouteChange at z = 20 is expected to get a child TrackPoint named after the lane and
        // moved onto it at (0,0,20), with posOnRoute1 = 20/100 = 0.2. Route 2 is never set, so
        // posOnRoute2 stays 0.
        var change = Make<RouteChange>("change", r => { r.transform.position = new Vector3(5, 0, 20); r.route1 = lane; });
        var tp = change.GetComponentInChildren<TrackPoint>();
        Assert.Equal("trackPoint_lane", tp.name);
        Near(new Vector3(0, 0, 20), tp.transform.position);
        Assert.Equal(0.2f, change.posOnRoute1, 3);
        Assert.Equal(0f, change.posOnRoute2);
        // Matching point and lane pairs pass, and a null point fails.
        Assert.True(TrackPoint.CheckPoints(tp, lane, tp, lane));
        Assert.False(TrackPoint.CheckPoints(tp, lane, null, lane));

        var snapper = Make<SplineInfoDrawer>("drawer", d => d.spline = lane);
        // After one frame the drawer moves from (4,1,60) onto the lane at (0,0,60), dropping both
        // the sideways and the height offset.
        snapper.transform.position = new Vector3(4, 1, 60);
        EngineLoop.Frame();
        Near(new Vector3(0, 0, 60), snapper.transform.position);

        // The second lane is 200 long, so the same z gives a different progress on it than on the
        // 100 long lane.
        var other = Lane("other", new Vector3(10, 0, 0), new Vector3(10, 0, 200));
        var track = Track(0, lane, other);
        var helper = Make<TrackProgressHelper>("helper");
        helper.transform.position = new Vector3(2, 0, 30);
        EngineLoop.Frame();
        // At z = 30 the helper reports the distance left to each lane's end and the progress along
        // it. Lane 0 gives 100 - 30 = 70 and 0.3. The other lane gives 200 - 30 = 170 and 30/200 =
        // 0.15.
        Assert.Equal(70f, helper.distance[0], 1);
        Assert.Equal(0.3f, helper.progress[0], 3);
        Assert.Equal(170f, helper.distance[1], 1);
        Assert.Equal(0.15f, helper.progress[1], 3);
        // A half-unit step is expected to leave progress at 0.3 rather than 30.5/100 = 0.305, so a
        // move this small is not picked up.
        helper.transform.position = new Vector3(2, 0, 30.5f);
        EngineLoop.Frame();
        Assert.Equal(0.3f, helper.progress[0], 3);

        // With direction 1 the lanes run the other way. At z = 80 the distance left is 80 and
        // progress is (100 - 80)/100 = 0.2.
        track.direction = 1;
        helper.transform.position = new Vector3(2, 0, 80);
        EngineLoop.Frame();
        Assert.Equal(80f, helper.distance[0], 1);
        Assert.Equal(0.2f, helper.progress[0], 3);
        // From (7,0,50) the other lane at x = 10 is 3 away and lane 0 is 7 away, so _1 is expected
        // to be 1 and _3 to be 3.
        var near = track.GetTrack(new Vector3(7, 0, 50), -1);
        Assert.Equal(1, near._1);
        Assert.Equal(3f, near._3, 3);
    }

    [Fact]
    public void J40_CurveIsMeasuredByArcLength()
    {
        // Nine points on a quarter circle of radius 50, each 90/8 = 11.25 degrees further round.
        var points = new Vector3[9];
        for (int i = 0; i < points.Length; i++)
        {
            float a = Mathf.PI / 2 * i / 8;
            points[i] = new Vector3(50 * Mathf.Cos(a), 0, 50 * Mathf.Sin(a));
        }
        var arc = Lane("arc", points);
        // A true quarter circle of radius 50 is 2π·50/4 ≈ 78.54 long, and the range allows a
        // little either side of that.
        Assert.InRange(arc.Length, 78.2f, 78.8f);
        // Half the length is expected at the 45 degree point, (35.36, 0, 35.36), within 0.1.
        Near(new Vector3(50 * Mathf.Cos(Mathf.PI / 4), 0, 50 * Mathf.Sin(Mathf.PI / 4)), arc.GetPositionOnSpline(0.5f), 0.1f);
        // A point on the x axis beyond the arc's first node is closest to the start, so the
        // parameter is expected at 0.
        var param = arc.spline.GetClosestPointParam(new Vector3(60, 0, 0), 10, 0, 1, 0.01f);
        Assert.True(param < 0.001f);
        // (60,0,-5) lies before the arc's start, and the nearest point is expected to be the first
        // node, (50,0,0).
        Near(new Vector3(50, 0, 0), arc.GetPointOnSpline(new Vector3(60, 0, -5)));
    }

    [Fact]
    public void J40_HintedSearchKeepsToTheLocalLeg()
    {
        // Two parallel legs 20 apart, joined by a turn at the top. (4,0,10) is nearest the first
        // leg, near its start.
        var hairpin = Lane("hairpin", new Vector3(0, 0, 0), new Vector3(0, 0, 100), new Vector3(10, 0, 110), new Vector3(20, 0, 100), new Vector3(20, 0, 0));
        var onFar = hairpin.GetPositionOnSpline(new Vector3(19, 0, 10), null);
        var fromStart = hairpin.GetPositionOnSpline(new Vector3(4, 0, 10), null);
        Assert.True(fromStart.globalPosition < 0.1f);
        // Hinted with a position on the far leg, the search is expected to stay on that leg, above
        // 0.9. It does not jump to the nearest point on the whole spline.
        var hinted = hairpin.GetPositionOnSpline(new Vector3(4, 0, 10), onFar);
        Assert.True(hinted.globalPosition > 0.9f);
        Assert.False(hinted.Equals(fromStart));
        // Hinting with the unhinted result gives back an equal position.
        Assert.True(hairpin.GetPositionOnSpline(new Vector3(4, 0, 10), fromStart).Equals(fromStart));
    }

    [Fact]
    public void J40_SplineDumpRestoresNodes()
    {
        var lane = Lane("lane", new Vector3(0, 0, 0), new Vector3(5, 0, 50), new Vector3(0, 0, 100));
        float length = lane.Length;
        // Dump moves the nodes into the SplineDump's keys and leaves the spline empty. A second
        // Dump on the empty spline keeps the three keys and does not replace them with none.
        SplineDump.Dump(lane.spline);
        Assert.Empty(lane.spline.SplineNodes);
        Assert.Equal(3, lane.GetComponent<SplineDump>().keys.Count);
        SplineDump.Dump(lane.spline);
        Assert.Equal(3, lane.GetComponent<SplineDump>().keys.Count);

        // Restore rebuilds the three nodes, named node_ plus their index, at their old positions.
        // So the length matches the one measured before the dump.
        SplineDump.Restore(lane.spline);
        var nodes = lane.spline.SplineNodes;
        Assert.Equal(3, nodes.Length);
        Assert.Equal("node_1", nodes[1].name);
        Near(new Vector3(5, 0, 50), nodes[1].Position);
        Assert.Equal(length, lane.spline.Length, 3);
    }

    [Fact]
    public void J37_TrafficStarterStartsGeneratorsAndAgentsDrive()
    {
        var track = Track(0, Lane("lane", Vector3.zero, new Vector3(0, 0, 100)));
        // The prototype is kept inactive, and the generators place their agents from it.
        var proto = Make<TrafficAgent>("car", a => a.speed = 10);
        proto.gameObject.SetActive(false);
        // This generator is not main and spreads 2 agents over 0.1 to 0.5 of the 100 long lane, so
        // at z = 10 and z = 50. The oncoming one, starting at 0.5, is left to StartMain.
        var gen = Make<TrafficGenerator>("gen", g => { g.prototypes.Add(proto); g.count = 2; g.from = 0.1f; g.to = 0.5f; g.main = false; });
        var oncoming = Make<TrafficGenerator>("back", g => { g.prototypes.Add(proto); g.count = 1; g.from = 0.5f; g.oncoming = true; });
        var starter = new GameObject("starter");
        starter.SetActive(false);
        // TrafficStarter is looked up by name in TrafficAgent's assembly, and its toStart list is
        // filled by reflection. Both happen while the object is inactive, so the generator is
        // listed before the object is switched on.
        var start = starter.AddComponent(typeof(TrafficAgent).Assembly.GetType("TrafficStarter"));
        ((List<TrafficGenerator>)start.GetType().GetField("toStart").GetValue(start)).Add(gen);
        starter.SetActive(true);
        EngineLoop.Frame();
        Assert.Equal(2, gen.Agents.Count);
        Assert.Null(oncoming.Agents);
        Near(new Vector3(0, 0, 10), gen.Agents[0].transform.position);
        Near(new Vector3(0, 0, 50), gen.Agents[1].transform.position);

        // Calling StartMain twice still leaves the oncoming generator with one agent.
        TrafficGenerator.StartMain();
        TrafficGenerator.StartMain();
        Assert.Single(oncoming.Agents);
        // In 50 frames the speed-10 agent goes from z = 10 to 20, so 50 frames make one second,
        // 0.02 s a frame. The oncoming agent goes back from 50 to 40, with velocity -10/100 = -0.1
        // of the lane per second. It is 60 from the lane end at 100.
        EngineLoop.Frames(50);
        Near(new Vector3(0, 0, 20), gen.Agents[0].transform.position);
        Near(new Vector3(0, 0, 40), oncoming.Agents[0].transform.position);
        Assert.Equal(-0.1f, oncoming.Agents[0].Velocity(), 3);
        Assert.Equal(60f, track.DistanceToFinish(oncoming.Agents[0]), 1);

        // Six more seconds take the agent at 60 well past 100. It ends inactive, with its position
        // held at 1.
        EngineLoop.Frames(300);
        Assert.False(gen.Agents[1].gameObject.activeSelf);
        Assert.Equal(1f, gen.Agents[1].Position());
    }

    /// <summary>
    /// Each agent gets its own SpeedControl and a dependency name equal to its object name. The
    /// info records of the speed controls find agents by that name.
    /// </summary>
    static TrafficAgent Agent(string name, float speed, int trackId)
    {
        return Make<TrafficAgent>(name, a => { a.dependencyName = name; a.speed = speed; a.trackId = trackId; a.control = a.gameObject.AddComponent<SpeedControl>(); });
    }

    static Transform Point(float x, float z)
    {
        var t = new GameObject("point").transform;
        t.position = new Vector3(x, 0, z);
        return t;
    }

    [Fact]
    public void J37_SpeedControlByTimeBringsTheAgentOnTime()
    {
        Track(0, Lane("lane", Vector3.zero, new Vector3(0, 0, 400)));
        var agent = Agent("truck", 10, 0);
        // The truck is 100 from its target and has 2 s to get there. So the first frame sets
        // velocity to 100/2 = 50.
        var byTime = Make<SpeedControlByTime>("byTime", c => { c.control = agent.control; c.agentInfo.name = "truck"; c.agentInfo.progressTo = Point(0, 100); c.time = 2; });
        EngineLoop.Frame();
        Assert.Equal(50f, agent.control.Velocity, 1);
        // 100 frames in all are 2 s at 0.02 s a frame, which puts the truck near z = 100. After
        // that the control disables itself, and the agent is later back at its own speed of 10.
        EngineLoop.Frames(99);
        Assert.InRange(agent.transform.position.z, 98f, 102f);
        EngineLoop.Frames(2);
        Assert.False(byTime.enabled);
        EngineLoop.Frames(300);
        Assert.Equal(10f, agent.control.Velocity, 3);
    }

    [Fact]
    public void J37_SpeedControlByProgressMatchesTheCarsArrival()
    {
        var track = Track(0, Lane("lane", Vector3.zero, new Vector3(0, 0, 200)), Lane("fast", new Vector3(5, 0, 0), new Vector3(5, 0, 200)));
        var truck = Agent("truck", 10, 0);
        truck.transform.position = new Vector3(0, 0, 50);
        var runner = Agent("runner", 20, 1);
        var car = Make<CarDragRace>("player", c => c.driverName = "player");
        // The car's progress is read from its obstacle, the runner on the fast lane.
        car.obstacle = runner;
        var volume = Make<BoxCollider>("volume");
        var volumeOff = Make<BoxCollider>("volumeOff");
        var byProgress = Make<SpeedControlByProgress>("byProgress", c =>
        {
            c.control = truck.control;
            c.volume = volume;
            c.volumeOff = volumeOff;
            c.carInfo = new SpeedControlByProgress.ProgressInfo { name = "player", progressTo = Point(5, 150) };
            c.agentInfo = new SpeedControlByProgress.ProgressInfo { name = "truck", progressTo = Point(0, 150) };
        });
        EngineLoop.Frames(2);
        // Entering the volume puts the truck under control. The runner needs 150/20 = 7.5 s to
        // reach z = 150, so the truck, 100 short from z = 50, must average about 13.3 to arrive
        // with it.
        car.SendMessage("OnTriggerEnter", volume);
        Assert.True(truck.control.Controlled);
        EngineLoop.RunUntil(() => runner.transform.position.z >= 150f);
        Assert.InRange(truck.transform.position.z, 147f, 153f);
        // Two frames after the arrival the control is released.
        EngineLoop.Frames(2);
        Assert.False(truck.control.Controlled);

        // Leaving through volumeOff after entering the volume keeps the truck uncontrolled. So
        // does a crash on the next frame.
        car.SendMessage("OnTriggerEnter", volume);
        car.SendMessage("OnTriggerEnter", volumeOff);
        Assert.False(truck.control.Controlled);
        car.SendMessage("OnTriggerEnter", volume);
        car.crashed = true;
        EngineLoop.Frame();
        Assert.False(truck.control.Controlled);
    }

    [Fact]
    public void J41_StuffingManagerMovesPropsAheadOfTheCar()
    {
        Track(0, Lane("lane", Vector3.zero, new Vector3(0, 0, 1000)));
        var runner = Agent("runner", 0, 0);
        Make<CarDragRace>("player", c => c.driverName = "player").obstacle = runner;
        var tree = new GameObject("tree");
        var spots = new List<StuffingInstance>();
        // Tree spots are listed out of order, at z 300, 100, 400 and 200. The cones sit 0.3 apart
        // near z = 600, also in reverse.
        foreach (var z in new[] { 300, 100, 400, 200 })
            spots.Add(Make<StuffingInstance>("spot" + z, s => { s.prefab = tree; s.transform.position = new Vector3(3, 0, z); }));
        var cone = new GameObject("cone");
        var row = new List<StuffingInstance>();
        foreach (var z in new[] { 600.9f, 600.6f, 600.3f, 600f })
            row.Add(Make<StuffingInstance>("cone" + z, s => { s.prefab = cone; s.transform.position = new Vector3(3, 0, z); }));
        var manager = Make<StuffingManager>("stuffing", m =>
        {
            m.staffing.Add(new StuffingManager.StaffingInfo { prefab = tree, instanciesNum = 2, instancies = new List<StuffingInstance>(spots) });
            m.staffing.Add(new StuffingManager.StaffingInfo { prefab = cone, instanciesNum = 2, instancies = new List<StuffingInstance>(row) });
        });
        // With two instances per prefab and the runner at 0, the set spots are the nearest ahead
        // in lane order, not list order. That means trees at 100 and 200, cones at 600 and 600.3,
        // and the spot at 100 reads progress 100/1000 = 0.1.
        EngineLoop.Frames(2);
        Assert.Equal(new[] { false, true, false, true }, spots.ConvertAll(s => s.InstanceSet));
        Assert.Equal(new[] { false, false, true, true }, row.ConvertAll(s => s.InstanceSet));
        Assert.Equal(0.1f, spots[1].AtProgress, 3);

        // At 0.26 of the lane, z = 260, the runner has passed 100 and 200. So the two trees move
        // to 300 and 400, and the child objects move with them.
        runner.Place(0, 0.26f, false);
        EngineLoop.Frame();
        Assert.Equal(new[] { true, false, true, false }, spots.ConvertAll(s => s.InstanceSet));
        Assert.Equal(0, spots[1].transform.childCount);
        Assert.Equal(1, spots[0].transform.childCount);

        // A forced spot takes an instance at once. The expected flags show it taken from the spot
        // at 300, leaving 400.
        var forced = Make<StuffingInstance>("forced", s => { s.prefab = tree; s.forced = true; });
        Assert.True(forced.InstanceSet);
        Assert.Equal(new[] { false, false, true, false }, spots.ConvertAll(s => s.InstanceSet));
        // Disabling the spot at 400 frees its instance too, and on the next frame a freed tree
        // returns to the spot at 300.
        spots[2].gameObject.SetActive(false);
        Assert.False(spots[2].InstanceSet);
        EngineLoop.Frame();
        Assert.True(spots[0].InstanceSet);
    }

    [Fact]
    public void J37_TrafficPoolLoadsOnePerFrameAndReuses()
    {
        var proto = Make<TrafficAgentSubPart>("look");
        var pool = TrafficPool.Instance;
        // Handles come back at once, but loading goes one per frame. After a frame a is loaded
        // under the parent it was attached to, and b is not. b loads the frame after that, with no
        // parent, at y = -1000 and inactive.
        var a = pool.GetInstance(proto);
        var b = pool.GetInstance(proto);
        Assert.False(a.Loaded);
        var parent = new GameObject("agent").transform;
        a.AttachTo(parent);
        EngineLoop.Frame();
        Assert.True(a.Loaded);
        Assert.False(b.Loaded);
        Assert.Same(parent, a.Data.transform.parent);
        EngineLoop.Frame();
        Assert.Equal(-1000f, b.Data.transform.position.y);
        Assert.False(b.Data.gameObject.activeSelf);

        var look = a.Data;
        // Releasing parents the object back to the pool, inactive, and the next request for that
        // prototype gets the same object. A repeated release of c still leaves that object as the
        // one handed out next.
        pool.ReleaseInstance(a);
        Assert.Same(pool.transform, look.transform.parent);
        Assert.False(look.gameObject.activeSelf);
        var c = pool.GetInstance(proto);
        Assert.Same(look, c.Data);
        pool.ReleaseInstance(c);
        pool.ReleaseInstance(c);
        Assert.Same(look, pool.GetInstance(proto).Data);

        // When the agent is destroyed, its look goes back to the pool. On the next frame it is
        // handed to the waiting agent for the same prototype, active and under that agent.
        Track(0, Lane("lane", Vector3.zero, new Vector3(0, 0, 100)));
        var gone = Make<TrafficAgent>("traffic1", t => t.visual = proto);
        EngineLoop.Frame();
        var freed = gone.GetComponentInChildren<TrafficAgentSubPart>();
        var next = Make<TrafficAgent>("traffic2", t => t.visual = proto);
        UnityEngine.Object.Destroy(gone.gameObject);
        EngineLoop.Frame();
        Assert.Same(next.transform, freed.transform.parent);
        Assert.True(freed.gameObject.activeSelf);

        var other = Make<TrafficAgentSubPart>("other");
        // Here d is loaded and e is still waiting when d is released. On the next frame e gets d's
        // object, active, without a new load. After e is released, a new request is loaded at
        // once.
        var d = pool.GetInstance(other);
        EngineLoop.Frame();
        var e = pool.GetInstance(other);
        e.AttachTo(parent);
        var otherLook = d.Data;
        pool.ReleaseInstance(d);
        EngineLoop.Frame();
        Assert.Same(otherLook, e.Data);
        Assert.True(otherLook.gameObject.activeSelf);
        pool.ReleaseInstance(e);
        Assert.True(pool.GetInstance(other).Loaded);
    }

    [Fact]
    public void J40_PseudoScalarTestShowsTheTurnSide()
    {
        var test = Make<PseudoScalarTest>("test", t =>
        {
            t.root = Point(0, 0);
            t.p1 = Point(0, 10);
            t.p2 = Point(10, 0);
            t.text = t.gameObject.AddComponent<GUIText>();
            t.scalar = t.gameObject.AddComponent<GUIText>();
        });
        // With p1 along z and p2 along x, text reads 1 and scalar 0. Moving p2 to (-10,0,10) makes
        // text about -0.707. These values fit text being the y part of the cross product of the
        // normalized directions, and scalar their dot product.
        test.SendMessage("OnDrawGizmos");
        Assert.Equal("1", test.text.text);
        Assert.Equal("0", test.scalar.text);
        test.p2.position = new Vector3(-10, 0, 10);
        test.SendMessage("OnDrawGizmos");
        Assert.StartsWith("-0.707", test.text.text);
    }

    [Fact]
    public void J38_TriggerAndCollisionReactionsRun()
    {
        var car = Make<BoxCollider>("car");
        var other = Make<BoxCollider>("other");
        var log = new List<string>();
        Action<Collider> enter = c => log.Add("in " + c.name), exit = c => log.Add("out " + c.name);
        Action<Collision> hit = c => log.Add("hit " + c.relativeVelocity.magnitude);
        // Setting the same enter handler twice calls it twice, so each setup counts on its own.
        car.SetupTriggerReaction(enter, exit);
        car.SetupTriggerReaction(enter);
        car.SetupCollisionReaction(hit);
        car.SendMessage("OnTriggerEnter", other);
        car.SendMessage("OnTriggerExit", other);
        car.SendMessage("OnCollisionEnter", new Collision { collider = other, relativeVelocity = new Vector3(0, 0, 3) });
        Assert.Equal(new[] { "in other", "in other", "out other", "hit 3" }, log);

        log.Clear();
        // Removing the pair takes away one enter and the exit, leaving one enter.
        // ClearTriggerReaction removes that one, and after UnsetupCollisionReaction hits are no
        // longer logged.
        car.UnsetupTriggerReaction(enter, exit);
        car.SendMessage("OnTriggerEnter", other);
        car.SendMessage("OnTriggerExit", other);
        car.ClearTriggerReaction();
        car.SendMessage("OnTriggerEnter", other);
        car.UnsetupCollisionReaction(hit);
        car.SendMessage("OnCollisionEnter", new Collision());
        Assert.Equal(new[] { "in other" }, log);

        Action<Collider> once = null;
        // A handler that removes itself while it runs fires once, and the second enter logs
        // nothing.
        once = c => { log.Add("once"); car.UnsetupTriggerReaction(once); };
        car.SetupTriggerReaction(once);
        car.SendMessage("OnTriggerEnter", other);
        car.SendMessage("OnTriggerEnter", other);
        Assert.Equal(new[] { "in other", "once" }, log);

        // A CollisionOnOff with state true makes the entering collider solid. One left at its
        // default state makes it a trigger again.
        var solid = Make<CollisionOnOff>("solid", c => c.state = true);
        other.isTrigger = true;
        solid.SendMessage("OnTriggerEnter", other);
        Assert.False(other.isTrigger);
        Make<CollisionOnOff>("ghost").SendMessage("OnTriggerEnter", other);
        Assert.True(other.isTrigger);
    }

    [Fact]
    public void J39_SplinesCollisionRegistersRoadHeight()
    {
        // The road box is 1 high around y = 0, so its top is at 0.5. It alone is given layer 9.
        var road = Make<BoxCollider>("road", b => b.size = new Vector3(20, 1, 20));
        road.gameObject.layer = 9;
        var wall = Make<BoxCollider>("wall", b => b.center = new Vector3(0, 3, 30));
        Make<SplinesCollision>("collision", s => { s.possibleWheelDeformationRear = 0.5f; s.fixedLevel = true; s.zeroLevel = -2; });
        var roads = road.ResolveType<IRoadCollision>();
        Vector3 normal;
        // Over the road the height is the top face, 0.5, with an up normal. Over the wall, left on
        // the default layer, it reads 0.
        Assert.Equal(0.5f, roads.GetHeight(new Vector3(1, 2, 1), out normal));
        Near(Vector3.up, normal);
        Assert.Equal(0f, roads.GetHeight(new Vector3(0, 2, 30), out normal));
        // RL reads the 0.5 set for the rear. FR reads 0.9 without anything set for it here.
        Assert.Equal(0.5f, roads.PossibleWheelDeformation(WheelIndex.RL));
        Assert.Equal(0.9f, roads.PossibleWheelDeformation(WheelIndex.FR));
        float zero;
        Assert.True(roads.FixedHeight(out zero));
        Assert.Equal(-2f, zero);

        // The object from Instance keeps the road it found while the road was on layer 9. After
        // the layer change it still hits the road, while a fresh Instance reads 0. Turning its
        // cache off and on again loses the road for good.
        var own = roads.Instance();
        Assert.Equal(0.5f, own.GetHeight(new Vector3(1, 2, 1), out normal));
        road.gameObject.layer = 0;
        RaycastHit hit;
        var down = new Ray(new Vector3(0, 5, 0), Vector3.down);
        Assert.True(own.Raycast(down, out hit, 10));
        Assert.Same(road, hit.collider);
        Assert.Equal(0f, roads.Instance().GetHeight(new Vector3(1, 2, 1), out normal));
        own.SetCollisionCacheState(false);
        Assert.False(own.Raycast(down, out hit, 10));
        own.SetCollisionCacheState(true);
        Assert.False(own.Raycast(down, out hit, 10));
    }

    [Fact]
    public void J39_DisabledOrLayerlessCollisionRegistersNothing()
    {
        // A disabled component and one with no real collision layers are both expected to register
        // nothing, so the resolve returns null.
        var disabled = Make<SplinesCollision>("off", s => s.enabled = false);
        Make<SplinesCollision>("none", s => s.realCollisionLayers.Clear());
        Assert.Null(disabled.ResolveType<IRoadCollision>(string.Empty, true));
    }

    [Fact]
    public void J41_VisibilityManagerFollowsImpostorZones()
    {
        var a = Lane("a", Vector3.zero, new Vector3(0, 0, 100));
        var b = Lane("b", new Vector3(5, 0, 0), new Vector3(5, 0, 100));
        var zoneA = new GameObject("zoneA");
        var zoneB = new GameObject("zoneB");
        var impostors = Make<ImpostorManager>("impostors");
        var vis = Make<VisibilityManager>("vis", v =>
        {
            v.activateByImpostor = impostors;
            // zoneA shows lane a from 0.2 to 0.4, and zoneB shows it from 0.6 to 0.7. Lane b is in
            // neither zone.
            v.zones.Add(new VisibilityManager.VizibilityZone { zone = zoneA, parts = { new VisibilityManager.VisibilityPart { spline = a, visibilityRanges = { VisibilityManager.FromTo.Create(0.2f, 0.4f) } } } });
            v.zones.Add(new VisibilityManager.VizibilityZone { zone = zoneB, parts = { new VisibilityManager.VisibilityPart { spline = a, visibilityRanges = { VisibilityManager.FromTo.Create(0.6f, 0.7f) } } } });
        });
        int changes = 0;
        vis.AddChangeListener(() => changes++);
        Assert.Same(vis, VisibilityManager.Instance);
        // With no impostor group set, everything is visible, for example b at 0.9.
        Assert.True(vis.IsVisibleInCurrentZone(b, 0.9f));

        // Setting group 0 to zoneA is taken up within two frames as one change. After that a is
        // visible only inside 0.2 to 0.4, and b is not visible at all and has no visibility entry.
        impostors.CurrentImpostorGroups[0] = zoneA;
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Equal(1, changes);
        Assert.True(vis.IsVisibleInCurrentZone(a, 0.3f));
        Assert.False(vis.IsVisibleInCurrentZone(a, 0.65f));
        Assert.False(vis.IsVisibleInCurrentZone(b, 0.3f));
        Assert.Null(vis.GetVisibility(b));

        // With both groups set, the ranges of both zones apply together, giving two entries for a.
        impostors.CurrentImpostorGroups[1] = zoneB;
        EngineLoop.Frame();
        Assert.True(vis.IsVisibleInCurrentZone(a, 0.65f));
        Assert.True(vis.IsVisibleInCurrentZone(a, 0.3f));
        Assert.Equal(2, vis.GetVisibility(a).Count);

        // Between adding zoneB and clearing both groups, the count rises by one only. With no
        // group, a is hidden at 0.1. An object that is not a known zone makes everything visible
        // again and counts as a change.
        impostors.CurrentImpostorGroups[0] = null;
        impostors.CurrentImpostorGroups[1] = null;
        EngineLoop.Frame();
        Assert.Equal(2, changes);
        Assert.False(vis.IsVisibleInCurrentZone(a, 0.1f));
        impostors.CurrentImpostorGroups[0] = new GameObject("unknown");
        EngineLoop.Frame();
        Assert.True(vis.IsVisibleInCurrentZone(a, 0.1f));
        Assert.Equal(3, changes);
    }
}
