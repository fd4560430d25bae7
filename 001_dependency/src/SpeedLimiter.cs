/*
 * Holds a car near fixedSpeedMPH. Each frame, being more than 5 over it cuts the throttle and
 * applies full brakes; otherwise SpeedAligner adjusts toward the target. With forcedBrake, any
 * excess also adds a backward force from the brakes curve, scaled by mass. Throttle can be limited
 * to reducedAcc for reducedAccDuration seconds after race start.
 */
using UnityEngine;
using System.Collections;

public class SpeedLimiter : CarController
{
    public float fixedSpeedMPH = 0f;
    public float reducedAcc = 1f;
    public float reducedAccDuration = 0f;
    public bool forcedBrake = false;
    public AnimationCurve brakes;

    float overSpeed = -1;

    public override void OnRaceStart()
    {
        base.OnRaceStart();

        if (reducedAccDuration > Mathf.Epsilon)
            StartCoroutine(ReduceAcc());
    }

    IEnumerator ReduceAcc()
    {
        yield return null;
        car.pelvaLix.accelerate = reducedAcc;
        yield return new WaitForSeconds(reducedAccDuration);
        car.pelvaLix.accelerate = 1f;
    }

    void Update()
    {
        // overSpeed stays -1 when no limit is set, so FixedUpdate adds no force.
        overSpeed = -1;

        if (fixedSpeedMPH > 0f)
        {
            // On moving ground, speed is the forward component of velocity relative to that
            // ground, scaled by 2.237.
            float speedMPH = car.movingGround == null 
                ? car.pelvaLix.speedMPH 
                : Vector3.Dot(car.rigidbody.velocity - car.movingGround.velocity, car.transform.forward) * 2.237f;

            overSpeed = speedMPH - fixedSpeedMPH;

            if (overSpeed > 5f)
            {
                car.pelvaLix.accelerate = 0f;
                car.pelvaLix.brake = 1f;
            }
            else
            {
                car.pelvaLix.brake = 0f;
                SpeedAligner.SetSpeed(car, speedMPH, fixedSpeedMPH);
            }
        }
    }

    void FixedUpdate()
    {
        if(forcedBrake && overSpeed > 0f)
        {
            car.rigidbody.AddForce(-car.transform.forward * brakes.Evaluate(overSpeed) * car.rigidbody.mass);
        }
    }
}
