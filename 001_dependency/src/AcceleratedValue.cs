/*
 * Moves a single float toward a requested value with limited acceleration. It keeps its own value
 * and speed between calls and advances by Time.deltaTime on each Update, so it is meant to be
 * called once per frame.
 */
using UnityEngine;

public class AcceleratedValue {
    private float acceleration;
    private float currentSpeed;
    float thresholdSpeedComptensationTime;
    float threshold;
    float value;

    public AcceleratedValue(float acc, float thresholdSpeedComptensationTime, float threshold, float value) {
        acceleration = acc;
        currentSpeed = 0f;
        this.thresholdSpeedComptensationTime = thresholdSpeedComptensationTime;
        this.threshold = threshold;
        this.value = value;
    }

    public float Update(float desired) {
        float d = desired - value;
        float newAccel = d < 0 ? -acceleration : acceleration;

        // Inside the threshold, a speed below acceleration*thresholdSpeedComptensationTime holds
        // the value where it is without zeroing the speed. A faster speed brakes against its own
        // direction.
        if (Mathf.Abs(d) < threshold) {
            if (Mathf.Abs(currentSpeed) < acceleration * thresholdSpeedComptensationTime)
                return value;
            else {
                newAccel = currentSpeed < 0 ? acceleration : -acceleration;
            }
        } else {
            var v = currentSpeed;
            var der = Mathf.Sqrt((v * v) / 2 + d * newAccel);
            var dt = (-v + der) / newAccel;
            var dt2 = (-v - der) / newAccel;

            if (dt2 >= 0 && dt >= 0) {
                dt = Mathf.Min(dt2, dt);
            } else {
                dt = Mathf.Max(dt2, dt);
            }

            // A negative time gives the deceleration v²/(2d) that stops exactly over the remaining
            // gap, and a time near zero reverses the acceleration to brake. Unlike the rotation
            // class, there is no scaling for a time shorter than the frame.
            if (dt < -Mathf.Epsilon) {
                newAccel = -v * v / (2 * d);
            } else if (dt < Mathf.Epsilon) {
                newAccel = -newAccel;
            }
        }

        // The value advances using the speed from the start of the frame, before the new
        // acceleration is applied.
        value += currentSpeed * Time.deltaTime;
        var speedEnd = currentSpeed + newAccel * Time.deltaTime;
        currentSpeed = speedEnd;
        return value;
    }
}
