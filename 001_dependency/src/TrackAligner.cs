/*
 * Steers a car to follow its desired track and, with asCarObstacle, registers it as that car's
 * IObstacle. Each frame, Update locates the car on the track and blends a heading term with a
 * lateral-offset term into the steer value. The manoeuvre angle scales with speed and with a short
 * amplification after a track change. The IObstacle members divide speeds and acceleration by the
 * track length and sign them with the forward direction multiplier.
 */
using UnityEngine;
using dependency;

public class TrackAligner : CarController, IObstacle
{
    public SteeringWheel swheel;
    public bool asCarObstacle = false;
    public float maneuverAngleMaxSpeed = 7;
    public float maneuverAngleMaxSpeedAmplificated = 7;
    public float maneuverSpeedMax = 120f;
    public float maneuverAngleMinSpeed = 25;
    public float maneuverAngleMinSpeedAmplificated = 25;
    public float maneuverSpeedMin = 50f;
    public float rearrangeDist = 5;  // meters
    public float rearrangeVelocityFator = 10;
    public float amplificationDuration = 1;  // seconds

    private int prevTrackId;
    private float maneuverAngle = 15f;
    private float amplification = 0f;
    private float amplificationTime = 0f;


    CachedSpline.SplinePosition positionOnTrack;
    float asObstacleDirection = 1f;


    /// <summary>
    /// As an obstacle, the car is placed on the track nearest its start; otherwise the track id is
    /// -1 and Update takes it from the car's existing obstacle on the first frame.
    /// </summary>
    public override void OnRaceStart()
    {
        positionOnTrack = null;
        if (asCarObstacle)
        {
            var trackResult = track.GetTrack(car.transform.position, car.startedAt.track);
            positionOnTrack = trackResult._2;
            prevTrackId = trackResult._1;
            car.SetTrackId(trackResult._1, trackResult._2, trackResult._3);
            asObstacleDirection = track.DirectionMultiplyer(TrackDirection.FORWARD);
            car.obstacle = this;
        }
        else
        {
            prevTrackId = -1;
            car.SetTrackId(-1, null, 0f);
        }
    }

    void Update()
    {
        if (prevTrackId == -1)
        {
            prevTrackId = car.obstacle.TrackId();
            car.SetTrackId(prevTrackId, null, 0f);
        }
        // A change of desired track opens an amplification window of amplificationDuration seconds
        // with that track's amplificaion value, which falls to 0 when the window ends.
        if (prevTrackId != car.desiredTrack.trackId)
        {
            prevTrackId = car.desiredTrack.trackId;
            this.amplificationTime = this.amplificationDuration;
            this.amplification = car.desiredTrack.amplificaion;
        }
        this.amplificationTime -= Time.deltaTime;
        if (this.amplificationTime < 0)
        {
            this.amplificationTime = 0f;
            this.amplification = 0f;
        }

        var carDir = car.transform.forward;
        Vector3 splineDir, fwdOnTrack;
        float realOffset;

        positionOnTrack = track.GetTrackInfo(car.transform.position, car.desiredTrack.trackId, out realOffset, out fwdOnTrack, out splineDir, positionOnTrack);

        car.desiredTrack.OnUpdate(track, positionOnTrack, car.transform.position, realOffset);

        // This is the y component of cross(carDir, splineDir), the sine of the horizontal angle
        // between the two directions.
        float angle = splineDir.x * carDir.z - splineDir.z * carDir.x;

        // off is the signed side distance to the track point along Cross(splineDir, up).
        float off = Vector3.Dot(fwdOnTrack - car.transform.position, Vector3.Cross(splineDir, Vector3.up));
        // velocity is positive when the car moves toward the track point.
        float velocity = Vector3.Dot(car.pelvaLix.velocity, fwdOnTrack - car.transform.position) / rearrangeVelocityFator;

        // off is divided by rearrangeDist raised to (1 + velocity) and clamped to ±1, so moving
        // toward the track softens the correction; with rearrangeDist 5, velocity 0 and off 2.5,
        // the result is 0.5.
        off = Mathf.Clamp(off / Mathf.Exp((1 + velocity) * Mathf.Log(rearrangeDist)), -1, 1);

        // k maps speedKMH from the maneuverSpeedMin..Max range to 0..1; 85 with 50..120 gives 0.5.
        float k = (Mathf.Clamp(car.pelvaLix.speedKMH, maneuverSpeedMin, maneuverSpeedMax) - maneuverSpeedMin) / (maneuverSpeedMax - maneuverSpeedMin);

        maneuverAngle = Mathf.Lerp(
            Mathf.Lerp(this.maneuverAngleMinSpeed, this.maneuverAngleMinSpeedAmplificated, this.amplification),
            Mathf.Lerp(this.maneuverAngleMaxSpeed, this.maneuverAngleMaxSpeedAmplificated, this.amplification), k);

        // The offset term takes over as off² grows, then the result is halved. With off 0.5,
        // maneuverAngle 15 and angle 0.1, lerp(-0.1, 0.083, 0.25) is -0.054, so steer is -0.027.
        car.pelvaLix.SetSteer(Mathf.Lerp(-angle, off * maneuverAngle / 90, Mathf.Abs(off * off)) * 0.5f);
    }

    // == IObstacle stuff

    public void ResetTrackPosition()
    {
        positionOnTrack = null;
    }

    public float Position()
    {
        return positionOnTrack == null ? 0f : positionOnTrack.globalPosition;
    }

    public float Velocity()
    {
        return (car.rigidbody.velocity).magnitude / track.Track(car.desiredTrack.trackId).Length * asObstacleDirection;
    }

    public float VelocityAt(CachedSpline spline)
    {
        return (car.pelvaLix.velocity.magnitude) / spline.Length * asObstacleDirection;
    }

    public int TrackId()
    {
        return car.desiredTrack.trackId;
    }

    public void SignalOncoming()
    {
    }

    public float Acceleration()
    {
        return car.pelvaLix.longAccel / track.Track(car.desiredTrack.trackId).Length * asObstacleDirection;
    }

    public float Size()
    {
        return 5 / track.Track(car.desiredTrack.trackId).Length;
    }

    public float Severity()
    {
        return 1f;
    }

    public Vector3 Position3D()
    {
        return car.transform.position;
    }

    public bool IsConcurrent(IObstacle obstacle)
    {
        return this != obstacle;
    }

    public GameObject Owner()
    {
        return car.gameObject;
    }
}
