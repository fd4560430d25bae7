/*
 * Each activation cranks the engine for 0.2 seconds, then sets full throttle and releases the
 * brake; with maxRpmOnStart, rpm is set to the rev limiter.
 */
using UnityEngine;
using System.Collections;
using PelvaLix;

public class StarterController : CarController
{
    public bool maxRpmOnStart = true;

    public override void SetActive(bool state)
    {
        base.SetActive(state);
        if (state) StartCoroutine("Starter");
        else StopCoroutine("Starter");
    }

    IEnumerator Starter()
    {
        car.pelvaLix.starter = 1f;
        yield return new WaitForSeconds(0.2f);
        car.pelvaLix.starter = 0f;
        car.pelvaLix.accelerate = 1f;
        car.pelvaLix.brake = 0f;
        if (maxRpmOnStart) car.pelvaLix.rpm = car.pelvaLix.engineRevLimiter;
    }
}
