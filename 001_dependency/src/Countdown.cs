/*
 * Counts a start timer down each frame and then lets the stage sequence move on. In a non-test
 * race with a launch-type start, it also holds the stage at zero while the launch controller
 * reports a bad start.
 */
using UnityEngine;

public class Countdown : StageBase
{
    public float counterOffset = 0.2f;
    public int counerInitialValue;
    public bool trafficOnStartCountdown;
    public bool showNumbers = true;

    private float counter;
    private LaunchController launchCtrl;

    public float Counter
    {
        get { return counter; }
    }

    protected override void InitStage()
    {
        if (!Race.IsTestRace() && Settings.Instance.levelData != null && Settings.Instance.levelData.startType == LevelData.StartType.Launch)
        {
            launchCtrl = LaunchController.SetupLaunchController(this);
        }
        base.InitStage();

        // With counerInitialValue 3 and the default offset of 0.2, the timer starts at 2.8, so it
        // reaches zero 0.2 seconds before the full initial value has passed.
        counter = counerInitialValue - counterOffset;
        foreach (CarController ctrl in controllers)
            ctrl.OnWarmUp();
        if (trafficOnStartCountdown)
        {
            TrafficGenerator.StartMain();
        }
    }

    protected override UpdateStageState UpdateStage()
    {
        counter -= Time.deltaTime;
        if (counter <= 0f)
        {
            if (launchCtrl == null || !launchCtrl.badStart)
            {
                // Traffic starts here only if InitStage has not already started it.
                if (!trafficOnStartCountdown)
                    TrafficGenerator.StartMain();
                return UpdateStageState.NextStage;
            }
        }
        return UpdateStageState.Wait;
    }
}
