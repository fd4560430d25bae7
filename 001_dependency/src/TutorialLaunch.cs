/*
 * Runs three coroutines side by side, each teaching one step of a launch start and each repeating
 * until its tip has been counted twice. Every coroutine waits for the Welcome stage and then for
 * its own stage or event. Races whose start type is not Launch are skipped and the coroutine waits
 * for the next Welcome. When a tip shows, ActivateHUD(false) hides the back and pause controls,
 * and ActivateHUD(true) brings them back once the player has done the step. Tutorial 1 and
 * tutorial 3 also push a black-and-white post-process and pop it afterwards, so every push is
 * matched by a pop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialLaunch : TutorialBase
{
	public PostProcessorParams blackWhitePostProcess;
	public List<Color> launchArrowColors = new List<Color>();

	/// <summary>
	/// True until the LaunchButtonStart tip count reaches 2, and it is the loop condition of the
	/// first tutorial.
	/// </summary>
	public static bool TipNotCompleted() {
		return TutorialBase.TipShowedCount(MenuTips.TipType.LaunchButtonStart) < 2;
	}
	protected override IEnumerator Activate()
	{
		// None of these calls is yielded, so all three coroutines run at once and Activate itself
		// ends straight away.
		StartCoroutine(LaunchButtonTutorial_1());
		StartCoroutine(LaunchButtonTutorial_2());
		StartCoroutine(LaunchButtonTutorial_3());
		yield break;
	}

	IEnumerator LaunchButtonTutorial_1() {
		while (TipNotCompleted()) {
			yield return StartCoroutine(WaitForStage<Welcome>());
			while (LoadingScreen.loadingInProgress) yield return null;

			var isLaunchRace = Settings.Instance.levelData.startType == LevelData.StartType.Launch;
			if (isLaunchRace) {
				var race = Race.Instance;
				race.TutorUndergroundLaunch = true;
				// Clearing the list blocks every control while the flyover plays. Only GAS is
				// added back, at the step after the tip shows.
				race.enabledControls.Clear();

				// WaitForStage<Welcome> has just finished, so the Welcome stage is expected in the
				// current stages. Find would return null if it were not there.
				var welcomeStage = StagesManager.CurrentStages().Find(st => st is Welcome) as Welcome;
				var flyover = welcomeStage.StageFollower(0).GetComponent<CutSceneCameraFlyover>();
				while (!flyover.isFinished()) yield return null;

				var tips = MenuTips.ShowMenuTip(MenuTips.TipType.LaunchButtonStart);
				ActivateHUD(false);
				blackWhitePostProcess.PushParams(PostProcessor.instance);
				race.enabledControls.Add(Race.Controls.GAS);
				// The post-process pushed above stays on and the tip stays visible until the race
				// leaves the Welcome stage. Then both are undone in the order they were applied.
				yield return StartCoroutine(WaitForNotStage<Welcome>());
				blackWhitePostProcess.PopParams(PostProcessor.instance);
				ScreenController.instance.RemoveScreenFromStack(tips.name);
				yield return null;
				ActivateHUD(true);
			}
		}
	}

	IEnumerator LaunchButtonTutorial_2(){
		while (TutorialBase.TipShowedCount(MenuTips.TipType.LaunchButtonCountDown) < 2) {
			yield return StartCoroutine(WaitForStage<Welcome>());
			yield return StartCoroutine(WaitForStage<Countdown>());
			var isLaunchRace = Settings.Instance.levelData.startType == LevelData.StartType.Launch;
			if (isLaunchRace) {
				MenuTips tips = MenuTips.ShowMenuTip(MenuTips.TipType.LaunchButtonCountDown);
				ActivateHUD(false);
				Transform tipArrow = tips.transform.Find("Camera/All/LaunchButtonCountDown/Container/arrow_anim/arrow");
				Race race = Race.Instance;

				var countdown = StagesManager.CurrentStages().Find(st => st is Countdown) as Countdown;
				while (countdown.Counter > 0.0f) {
					// The check goes through UnityEngine.Object's bool conversion, so a null or
					// destroyed arrow skips the coloring and the countdown still runs.
					if ((tipArrow != false) && launchArrowColors.Count > 0) {
						// t runs from 1 at the start of the countdown down to 0. With 4 colors and
						// t = 0.5, Lerp gives 2.5, so index 2 is used. Lerp never goes below 1, so
						// index 0 is picked only as the sole color; at t = 1 the last color is used.
						float t = countdown.Counter / countdown.counerInitialValue;
						int colorIdx = Mathf.Min(Mathf.FloorToInt(Mathf.Lerp(1, launchArrowColors.Count, t)), launchArrowColors.Count - 1);
						Color color = launchArrowColors[colorIdx];
						tipArrow.GetComponent<AnimatedColor>().color = color;
					}
					// The removal repeats every frame, so LAUNCH is never in enabledControls while
					// the countdown is above zero.
					race.enabledControls.Remove(Race.Controls.LAUNCH);
					yield return null;
				}
				ScreenController.instance.RemoveScreenFromStack(tips.name);
				ActivateHUD(true);
			}
		}
	}

	IEnumerator LaunchButtonTutorial_3(){
		while (TutorialBase.TipShowedCount(MenuTips.TipType.LaunchButtonPress) < 2) {
			yield return StartCoroutine(WaitForStage<Welcome>());
			yield return StartCoroutine(WaitForStage<RaceStage>());
			var isLaunchRace = Settings.Instance.levelData.startType == LevelData.StartType.Launch;
			if (isLaunchRace) {
				MenuTips tips = MenuTips.ShowMenuTip(MenuTips.TipType.LaunchButtonPress);
				ActivateHUD(false);
				blackWhitePostProcess.PushParams(PostProcessor.instance);
				// The 0.5 s wait runs before SloMoManager.Set is called. Set and the Reset below
				// use this component as key and bracket the wait for the player car to leave its
				// start state.
				yield return new WaitForSeconds(0.5f);
				SloMoManager.Set(this, 0, false);
				CarDragRace car = CarDragRace.holder.Resolve("player");
				while (car.onStart) yield return null;
				blackWhitePostProcess.PopParams(PostProcessor.instance);
				SloMoManager.Reset(this, false);
				ScreenController.instance.RemoveScreenFromStack(tips.name);
				ActivateHUD(true);
			}
		}
	}

	/// <summary>
	/// The flag only turns the back button and pause on or off. inputAccept is set to true on
	/// either call. The HUD step is skipped when no HudParts screen is found.
	/// </summary>
	void ActivateHUD(bool activate) {
		CarInfoDesk.Instance.backButtonEnable = activate;
		CarInfoDesk.Instance.UpdateBackBtnGroup();
		var hud = ScreenController.instance.GetScreen<HudParts>();
		if (hud) {
			hud.input.inputAccept = true;
			hud.ActivatePause(activate);
		}
	}
}
