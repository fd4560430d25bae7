/*
 * Charges turbo while the button is held, and on entering a JumpTrigger-layer trigger launches a
 * jump whose force curve the charge selects. FixedUpdate charges at chargeSpeed, drains at
 * dischargeInIdleSpeed, resets the charge on entering and leaving a jump, and notifies listeners
 * when it changes. The Jump coroutine pushes the car up and forward at four points while InJump
 * holds, with any JumpBalancer disabled meanwhile.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TurboJump : CarController
{
    [Serializable]
    public class JumpInfo
    {
        public float accumulatedPower;
        public AnimationCurve force;
    }

    public delegate void OnTurbostateChange(float state);

    float massCoeff = 90000f;
    public float forceCoeff = 1f;
    public List<JumpInfo> jumps = new List<JumpInfo>();
    public AnimationCurve balancer;
    public float dischargeInIdleSpeed;
    public AnimationCurve forwardImpulse;

    float accumulated = 0f;
    bool isTurboPressed = false;
    bool previousInJump = false;

    int triggersCount = 0;
    int jumpLayer;
    /// <summary>
    /// Set to 5 on each trigger entry, so InJump stays true for at least 5 physics steps.
    /// </summary>
    int framesFilter = 0;
    float massPercents;
    List<OnTurbostateChange> listeners = new List<OnTurbostateChange>();

    public float chargeSpeed = 1f;

    public void Add(OnTurbostateChange l) { listeners.Add(l); }
    public void Rem(OnTurbostateChange l) { listeners.Remove(l); }

    public override void SetActive(bool state)
    {
        base.SetActive(state);

        accumulated = 0f;
        isTurboPressed = previousInJump = false;

        PelvaLix.CarDesc cd;
        this.car.pelvaLix.GetCarDesc(out cd);
        // Front weight fraction; a frontPercent of 55 gives 0.55.
        this.massPercents = cd.weight.frontPercent / 100f;

        if (state)
        {
            triggersCount = 0;
            framesFilter = 0;
            this.jumpLayer = LayerMask.NameToLayer("JumpTrigger");

            proxy.Add(EventIds.TURBO, OnTurbo);

            car.SetupTriggerReaction(OnTrigger, OnEndTrigger);
        }
        else
        {
            proxy.Remove(EventIds.TURBO, OnTurbo);

            car.UnsetupTriggerReaction(OnTrigger, OnEndTrigger);
        }
    }

    void OnTrigger(Collider trigger)
    {
        if(trigger.gameObject.layer == jumpLayer)
        {
            framesFilter = 5;
            triggersCount++;
        }
    }

    void OnEndTrigger(Collider trigger)
    {
        if (trigger.gameObject.layer == jumpLayer)
        {
            triggersCount--;
        }
    }

    internal void OnTurbo(EventIds id, bool isPressed, float pressure)
    {
        this.isTurboPressed = isPressed;
        car.ApplyTurbo(isPressed);
    }

    bool InJump()
    {
        return triggersCount > 0 || framesFilter > 0;
    }

    IEnumerator Jump(AnimationCurve force)
    {
        JumpBalancer jbalancer = car.GetController<JumpBalancer>();

        if (jbalancer) jbalancer.enabled = false;

        float timer = 0;
        float massOffset = 0f;

        while (InJump())
        {
            Vector3 forward = car.transform.forward;
            Vector3 right = car.transform.right;

            Vector3 pos = car.transform.position + Vector3.up * 2;

            // The front points get massOffset and the rear points 1 - massOffset; balancer
            // corrects the split from the world x angular velocity.
            massOffset = this.massPercents + balancer.Evaluate(car.rigidbody.angularVelocity.x);

            float fwdForce = forwardImpulse.Evaluate(car.rigidbody.velocity.magnitude);
            Vector3 fwd = car.transform.forward;
            // Each point applies fval * 2 * share, so the four together give four times fval,
            // cancelling the /4. The forward part is 0.1 plus forwardImpulse at current speed.
            Vector3 fval = (Vector3.up + fwd * (0.1f + fwdForce)) * force.Evaluate(timer) * massCoeff * forceCoeff / 4;

            car.rigidbody.AddForceAtPosition(fval * 2 * massOffset, pos + forward * 2 + right);
            car.rigidbody.AddForceAtPosition(fval * 2 * massOffset, pos + forward * 2 - right);

            car.rigidbody.AddForceAtPosition(fval * 2 * (1 - massOffset), pos - forward * 2 + right);
            car.rigidbody.AddForceAtPosition(fval * 2 * (1 - massOffset), pos - forward * 2 - right);

            yield return new WaitForFixedUpdate();

            timer += Time.fixedDeltaTime;
        }

        if (jbalancer) jbalancer.enabled = true;
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;

        float oldVal = accumulated;

        // Counts down once per physics step, possibly below zero; InJump only tests > 0.
        --framesFilter;

        if (!InJump())
        {
            if (previousInJump)
            {
                previousInJump = false;
                accumulated = 0;
            }

            accumulated += this.isTurboPressed ? this.chargeSpeed * dt : -this.dischargeInIdleSpeed * dt;
        }
        else
        {
            if(!previousInJump)
            {
                Debug.Log("Car speed " + this.car.rigidbody.velocity.magnitude);

                // List order decides: the first entry whose accumulatedPower is below the charge
                // is used, and if none qualifies no jump starts. With thresholds [2, 1] and a
                // charge of 1.5, the second entry fires.
                foreach (var info in jumps)
                {
                    if (info.accumulatedPower < accumulated)
                    {
                        StartCoroutine(Jump(info.force));
                        break;
                    }
                }
            }

            previousInJump = true;
            accumulated = 0f;
        }

        if (Mathf.Abs(oldVal - accumulated) > Mathf.Epsilon)
        {
            foreach (var l in listeners) l(accumulated);
        }
    }
}
