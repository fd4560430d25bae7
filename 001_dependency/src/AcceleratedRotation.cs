/*
 * Turns a direction vector toward a target direction around the world up axis with limited angular
 * acceleration. A signed angular speed is kept between calls, so the turn speeds up and then
 * brakes smoothly. RotationSpeed measures the signed yaw gap, picks an acceleration for the step
 * and returns the average speed over that step. Calculate applies that speed to the current
 * vector. It is meant to be called once per step with that step's duration, because currentSpeed
 * carries over from one call to the next.
 */
using UnityEngine;

public class AcceleratedRotation {
    private float _angAcceleration;
    private float currentSpeed;
    private float thresholdSpeedComptensation;
    private float thresholdAng;
    float fromSpeed;
    float toSpeed;

    public AcceleratedRotation(float acc, float thresholdSpeedComptensation, float thresholdAng, float fromSpeed = 0, float toSpeed = 1) {
        _angAcceleration = acc;
        currentSpeed = 0f;
        this.thresholdSpeedComptensation = thresholdSpeedComptensation;
        this.thresholdAng = thresholdAng;
        this.fromSpeed = fromSpeed;
        this.toSpeed = toSpeed;
    }

    public float CurrentSpeed {
        get { return currentSpeed; }
    }

    public bool RotationSpeed(Vector3 current, Vector3 desired, float timeDelta, out float speed, out bool setDesired, bool returnAsAngle = false, float currSpeed = 1) {
        // Scales the maximum acceleration by where currSpeed lies between fromSpeed and toSpeed,
        // capped at toSpeed. With the defaults 0 and 1 and currSpeed 0.5, angAccel is half of
        // _angAcceleration. Mathf.Lerp clamps its factor, so a currSpeed below fromSpeed gives
        // zero acceleration.
        float angAccel = Mathf.Lerp(0, _angAcceleration, (Mathf.Min(toSpeed, currSpeed) - fromSpeed) / (toSpeed - fromSpeed));

        Quaternion rot = Quaternion.FromToRotation(current, desired);
        // Keeps the yaw in (-180, 180] so its sign gives the shorter turn direction; for example,
        // 270 becomes -90.
        float ang = rot.eulerAngles.y;
        if (ang > 180f)
            ang -= 360f;
        else if (ang < -180f)
            ang += 360f;

        float newAccel = ang < 0 ? -angAccel : angAccel;
        // newSpeed is the angle still left after coasting one step at the present speed, and
        // halfSpeed is the angle that one step of acceleration from rest covers.
        float newSpeed = ang - currentSpeed * timeDelta;
        float halfSpeed = timeDelta * timeDelta * angAccel / 2;

        setDesired = false;
        // If that leftover fits within one step of acceleration, the turn snaps to the target. The
        // whole angle is returned (as an angle or as angle per second) and the stored speed
        // resets.
        if (-halfSpeed <= newSpeed && newSpeed <= halfSpeed) {
            setDesired = true;
            speed = returnAsAngle ? ang : ang / timeDelta;
            currentSpeed = 0f;
            return true;
        } else {
            // Close to the target, a slow rotation snaps, while a fast one brakes with
            // acceleration opposite to its current speed.
            if (Mathf.Abs(ang) < thresholdAng) {
                if (Mathf.Abs(currentSpeed) < thresholdSpeedComptensation) {
                    setDesired = true;
                    currentSpeed = 0f;
                    speed = returnAsAngle ? ang : ang / timeDelta;
                    return true;
                } else {
                    newAccel = currentSpeed < 0 ? angAccel : -angAccel;
                }
            } else {
                float v = currentSpeed;
                // Takes the roots in time of a quadratic built from the current speed and the gap.
                // When both roots are non-negative the earlier one is kept; otherwise the larger
                // one is kept.
                float d = Mathf.Sqrt((v * v) / 2 + ang * newAccel);
                float time = (-v + d) / newAccel;
                float time2 = (-v - d) / newAccel;

                if (time2 >= 0 && time >= 0) {
                    time = Mathf.Min(time2, time);
                } else {
                    time = Mathf.Max(time2, time);
                }

                // A negative time sets the deceleration that stops the current speed exactly over
                // the remaining angle. A time near zero reverses the acceleration so it brakes. A
                // time shorter than the step scales the acceleration by the fraction of the step
                // that time covers.
                if (time < 0) {
                    newAccel = -v * v / (2 * ang);
                } else if (time < Mathf.Epsilon) {
                    newAccel = -newAccel;
                } else if (time < timeDelta) {
                    newAccel *= time / timeDelta;
                }
            }
        }

        // Integrates at constant acceleration over the step. The returned speed is the mean of the
        // start and end speeds, so speed times timeDelta equals the angle that motion covers.
        float speedEnd = currentSpeed + newAccel * timeDelta;
        speed = (currentSpeed + speedEnd) / 2;
        currentSpeed = speedEnd;
        return true;
    }

    public Vector3 Calculate(Vector3 current, Vector3 desired, float timeDelta) {
        float ang;
        bool setDesired;
        // The vector is rotated by speed*timeDelta degrees around up only when the step did not
        // snap; a snap returns desired directly.
        if (RotationSpeed(current, desired, timeDelta, out ang, out setDesired) && !setDesired) {
            Quaternion rot = Quaternion.AngleAxis(ang * timeDelta, Vector3.up);
            return rot * current;
        }
        return desired;
    }
}
