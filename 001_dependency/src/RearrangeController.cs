/*
 * Moves a car along a Bezier path from its current pose to a point on another route, replacing the
 * car's normal controllers until the path ends or a hard collision occurs. The RouteChange
 * overload of Activate resolves the target point and tangent, then calls the full overload. That
 * overload builds the spline, zeroes wheel friction, sets slow motion, starts an optional camera
 * holder and enables the component. Each FixedUpdate then advances along the spline, holds the
 * car's height above the road, and writes position, manual velocity, steer, brakes and a
 * rate-limited rotation. StopController undoes the setup, calls onFinish and stops effects.
 */
using UnityEngine;
using System;
using dependency;
using System.Collections.Generic;


public class RearrangeController : MonoBehaviour
{
    /// <summary>
    /// Takes the speed captured at activation and the spline progress, and returns the speed used
    /// for that physics step.
    /// </summary>
    public delegate float Progress2Speed(float initialSpeed, float progress);
    /// <summary>
    /// Maps spline progress to the brake value written to pelvaLix each step.
    /// </summary>
    public delegate float Progress2Brakes(float progress);
    /// <summary>
    /// Base for camera behaviour during a rearrange; subclasses supply the camera and override Poi.
    /// Start must come before Update, because Update reads camState, which Start sets and Stop
    /// clears.
    /// </summary>
    public class CameraHolder
    {
        protected Camera camera;
        protected CameraVirtualState camState;
        internal float timer;

        public virtual void Start(int playerId)
        {
            this.camState = CamerasStack.Push(this.camera, playerId, null, null, false);
        }

        public virtual void Stop(int playerId)
        {
            CamerasStack.Pop(this.camera, playerId);
            this.camState = null;
        }

        public virtual Vector3 Poi()
        {
            return Vector3.zero;
        }

        public virtual void Update(float dt)
        {
            // The first main race camera is turned toward Poi only while the pushed camera state
            // is virtual.
            if (camState.virtualState)
            {
                Race.Instance.MainCameras[0].transform.LookAt(Poi());
            }
        }

        /// <summary>
        /// timer only grows, by the delta times passed from the controller's UpdateCamera; nothing
        /// here resets it.
        /// </summary>
        public void IncTimer(float time)
        {
            timer += time;
        }
    }

    /// <summary>
    /// Asks FixedUpdate to force the car's roll about its local forward axis to zAngle degrees;
    /// each Activate clears the request.
    /// </summary>
    public void ZRotation(float zAngle)
    {
        setZRotation = true;
        this.zAngle = zAngle;
    }

    bool setZRotation;
    float zAngle;

    CarDragRace controlled;
    BezierRearrange spline;
    IRoadCollision collision;
    AnimationCurve additionalRotation;
    CameraHolder camHolder;
    float speed;
    float distToGround;
    float steerAngle;
    Progress2Speed speedCorrector;
    Progress2Brakes progress2Brakes;
    CameraHolderUpdater camUpdater;
    Action onFinish;
    float angleSpeed;
    Quaternion currentRotation;
    /// <summary>
    /// Wheel friction multipliers saved at activation, one per wheel index 0..3, and restored by
    /// StopController.
    /// </summary>
    float[] frictions = new float[4];
    List<FxContainer> rearrangeFxs;
    AnimationCurve timeScaleCurve;
    float scaleTime;

    /// <summary>
    /// Null until the first Activate builds a spline.
    /// </summary>
    public BezierRearrange Way { get { return spline;} }

    /// <summary>
    /// The target is route2 unless route2 is already the car's desired track, in which case the car
    /// goes to route1 instead.
    /// </summary>
    public void Activate(CarDragRace controlled, RouteChange rearrange
        , float timeScale = 1, CameraHolder camHolder = null, float steerAngle = 45, Action onFinish = null
        , Progress2Speed speedCorrector = null, Progress2Brakes progress2Brakes = null, AnimationCurve timeScaleCurve = null)
    {
        var track = TrackControl.Instance;

        var route = rearrange.route2;
        float posOnRoute = rearrange.posOnRoute2;

        if (track.Track(controlled.desiredTrack.trackId) == route)
        {
            route = rearrange.route1;
            posOnRoute = rearrange.posOnRoute1;
        }


        Vector3 end;
        Vector3 endTan;


        // end and endTan are the position and tangent on the target route at posOnRoute.
        route.GetPositionOnSpline(posOnRoute, out end, out endTan);

        Transform bezierP1 = null;
        Transform bezierP2 = null;

        // Keypoints are passed only when the RouteChange asks for them; otherwise curveParam and
        // curveParam2 shape the spline.
        if (rearrange.useKeypoints)
        {
            bezierP1 = rearrange.p1;
            bezierP2 = rearrange.p2;
        }

        Activate(controlled, end, endTan, rearrange.curveParam, rearrange.curveParam2, timeScale, camHolder
            , rearrange.additionalRotation, speedCorrector, steerAngle, onFinish, progress2Brakes
            , bezierP1, bezierP2, rearrange.angleSpeed,
            rearrange.fxs, timeScaleCurve);
    }

    /// <summary>
    /// steerAngle arrives in degrees and is stored in radians (45 becomes about 0.785), while
    /// angleSpeed stays in degrees per second to match Quaternion.Angle in FixedUpdate.
    /// </summary>
    public void Activate(CarDragRace controlled, Vector3 end, Vector3 endTan, float curveParam, float curveParam2
        , float timeScale = 1, CameraHolder camHolder = null
        , AnimationCurve additionalRotation = null, Progress2Speed speedCorrector = null, float steerAngle = 45, Action onFinish = null
        , Progress2Brakes progress2Brakes = null, Transform bezierP1 = null, Transform bezierP2 = null, float angleSpeed = 180
        ,WheelsFx effects = null, AnimationCurve timeScaleCurve = null)
    {
        if (effects) rearrangeFxs = effects.Activate(controlled);

        enabled = true;
        this.controlled = controlled;
        this.additionalRotation = additionalRotation;
        this.speedCorrector = speedCorrector;
        this.progress2Brakes = progress2Brakes;
        this.steerAngle = (float)Math.PI * steerAngle / 180f;
        this.onFinish = onFinish;
        this.angleSpeed = angleSpeed;
        this.currentRotation = controlled.rigidbody.rotation;
        // A time-scale curve with zero duration is dropped, so the fixed timeScale is used
        // instead.
        this.timeScaleCurve = timeScaleCurve != null && timeScaleCurve.Duration() > 0 ? timeScaleCurve : null;
        this.scaleTime = 0;

        setZRotation = false;

        // controlled.rearrange points back to this controller until StopController clears it.
        controlled.rearrange = this;

        // With both keypoints, their positions serve as the control points; otherwise the spline
        // leaves along the car's forward direction and arrives along endTan.
        if (bezierP1 != null && bezierP2 != null)
        {
            spline = new BezierRearrange(controlled.transform.position, end, bezierP1.position, bezierP2.position);
        }
        else
        {
            spline = new BezierRearrange(controlled.transform.position, controlled.transform.forward, end, endTan, curveParam, curveParam2);
        }


        controlled.ActivateControllers(false);
        // This speed at activation is the base speed for the whole path; speedCorrector can only
        // reshape it per step.
        speed = controlled.rigidbody.velocity.magnitude;
        collision = this.ResolveType<IRoadCollision>(string.Empty, true).Instance();
        Vector3 normal;
        // distToGround keeps the car's starting clearance above the road so FixedUpdate can hold
        // it on slopes; a car at y 1.2 over road height 0.7 keeps 0.5.
        distToGround = controlled.transform.position.y - collision.GetHeight(controlled.transform.position, out normal);
        controlled.ActivateControllers(false);

        // Without a curve the time scale is set once here; with one, FixedUpdate sets it every
        // step.
        if (this.timeScaleCurve == null) SloMoManager.Set(this, timeScale);

        // Each wheel's friction is saved and zeroed while the car is positioned directly through
        // the rigidbody.
        for (int i = 0; i <= 3; ++i)
        {
            var wheel = controlled.pelvaLix.GetWheel((PelvaLix.WheelIndex)i);
            frictions[i] = wheel.frictionMultiplier;
            wheel.frictionMultiplier = 0;
        }

        this.camHolder = camHolder;
        if (camHolder != null)
        {
            camHolder.Start(controlled.playerCarId);
            // A separate GameObject hosts the updater for the holder; StopController deactivates
            // and destroys it.
            camUpdater = new GameObject("_CamUpdater").AddComponent<CameraHolderUpdater>();
            camUpdater.holder = camHolder;
            UpdateCamera(0f);
        }

        controlled.SetupCollisionReaction(OnControlledCollision);
    }

    void UpdateCamera(float dt)
    {
        if (camHolder == null) return;
        camHolder.IncTimer(dt);
    }

    /// <summary>
    /// Ends the path on a hard hit, when the closing speed along the first contact normal (manual
    /// velocity included) exceeds 5 or the relative speed alone exceeds 10. It does nothing while
    /// the component is disabled.
    /// </summary>
    void OnControlledCollision(Collision c)
    {
        if (!this.enabled) return;

        Vector3 dv = c.relativeVelocity + controlled.manualVelocity;

        if (Vector3.Dot(c.contacts[0].normal, dv) > 5f || c.relativeVelocity.magnitude > 10f)
        {
            this.StopController();
        }
    }

    public void StopController()
    {
        // Hands back control at the speed of the last manual velocity.
        this.StopController(controlled.manualVelocity.magnitude);
    }

    /// <summary>
    /// The car resumes at currSpeed along its current forward with steer at zero. onFinish runs
    /// after the camera is released and before the effects stop.
    /// </summary>
    public void StopController(float currSpeed)
    {
        enabled = false;
        controlled.rearrange = null;
        controlled.ActivateControllers(true);
        controlled.rigidbody.velocity = controlled.transform.forward * currSpeed;
        controlled.pelvaLix.SetSteer(0f);
        controlled.isManualVelocity = false;
        SloMoManager.Reset(this);

        for (int i = 0; i <= 3; ++i)
            controlled.pelvaLix.GetWheel((PelvaLix.WheelIndex)i).frictionMultiplier = frictions[i];

        if (camHolder != null)
        {
            camHolder.Stop(controlled.playerCarId);
            camUpdater.gameObject.SetActive(false);
            Destroy(camUpdater.gameObject);
        }

        if (onFinish != null) onFinish();

        if (rearrangeFxs != null) foreach (var fx in rearrangeFxs) fx.Stop();
    }


    void FixedUpdate()
    {

        // Nothing runs before the first Activate creates a spline.
        if (spline == null) return;
        float dt = Time.fixedDeltaTime;

        if (this.timeScaleCurve != null)
        {
            scaleTime += dt;
            SloMoManager.Set(this, timeScaleCurve.Evaluate(scaleTime));
        }

        Vector3 newPos = Vector3.zero;
        Vector3 direction = Vector3.zero;

        float inSpeed = speedCorrector == null ? speed : speedCorrector(speed, spline.Progress);

        // Move advances by the distance speed times dt and returns false at the end of the spline,
        // where control passes back at this step's speed.
        if (!spline.Move(inSpeed * dt, ref newPos, ref direction))
        {
            StopController(inSpeed);
            return;
        }

        Vector3 normal;

        newPos.y = collision.GetHeight(newPos, out normal) + distToGround;
        // d makes normal·x + d = 0 the road plane through newPos; the look-ahead point is
        // projected onto it, so the direction lies along the road surface. On flat ground, a
        // direction of (0, 0.2, 1) becomes (0, 0, 1).
        float d = -Vector3.Dot(normal, newPos);

        Vector3 pProj = newPos + direction;
        float vProj = Vector3.Dot(normal, pProj) + d;

        pProj = pProj - normal * vProj;

        Vector3 pdir = pProj - newPos;
        direction = pdir.normalized;

        // additionalRotation gives an extra yaw in radians by progress. It is turned into degrees
        // for AngleAxis and also drives steer, -clamp(2 * rot / steerAngle). With rot 0.2 and
        // steerAngle 45°, steer is about -0.51.
        float rotSpeed = additionalRotation == null ? 0f : additionalRotation.Evaluate(spline.Progress);

        controlled.pelvaLix.SetSteer(-Mathf.Clamp(2 * rotSpeed / steerAngle, -1, 1));

        if (progress2Brakes != null)
        {
            controlled.pelvaLix.brake = progress2Brakes(spline.Progress);
        }

        direction = Quaternion.AngleAxis(rotSpeed / (float)Math.PI * 180, Vector3.up) * direction;

        var q = Quaternion.FromToRotation(controlled.transform.forward, direction);

        // The step's displacement becomes manualVelocity, so the collision check and
        // StopController see the path speed even though rigidbody velocity is zeroed.
        Vector3 dif = newPos - controlled.rigidbody.position;

        controlled.rigidbody.position = newPos;
        controlled.rigidbody.velocity = Vector3.zero;

        controlled.manualVelocity = dif / dt;
        controlled.isManualVelocity = true;

        var vel = controlled.rigidbody.angularVelocity;
        vel.y = 0f;
        // Angular velocity is cleared so physics adds no spin on top of the rotation set below.
        controlled.rigidbody.angularVelocity = Vector3.zero;

        // q turns the car's forward onto the road-aligned direction and is applied on top of the
        // current rotation.
        Quaternion quat = q * controlled.rigidbody.rotation;

        if (this.setZRotation)
        {
            // eulerAngles.z lies in 0..360; wrapping it gives a signed roll, so 350 becomes -10,
            // and with zAngle 0 the car is rolled by +10 degrees.
            float z = quat.eulerAngles.z;
            if (z > 180f)
            {
                z -= 360f;
            }
            else
            {
                if (z < -180f)
                {
                    z += 360f;
                }
            }

            quat *= Quaternion.AngleAxis(this.zAngle - z, Vector3.forward);
        }

        // Rotation is rate-limited against last step's rotation. With angleSpeed 180 and dt 0.02,
        // 3.6 degrees are allowed, so a 7.2-degree target is slerped halfway.
        float angle = Quaternion.Angle(quat, this.currentRotation);

        float maxAngle = this.angleSpeed * dt;

        if (angle > maxAngle)
            quat = Quaternion.Slerp(this.currentRotation, quat, maxAngle / angle);

        controlled.rigidbody.rotation = quat;
        this.currentRotation = quat;

        UpdateCamera(dt);
    }

    void OnDrawGizmos()
    {
        if(spline != null) spline.DrawSplineGizmos(10);
    }
}
