/*
 * Each time the result screen opens with raceResult false after a launch race in the current
 * tournament, compares reaction times. If the player was slower than "opponent1", it shows the
 * tip. If the tournament allows zero free restarts, it marks the tip shown and stops.
 */
using UnityEngine;
using System.Collections;

public class TutorialReactionTime : TutorialBase
{
	protected override IEnumerator Activate ()
	{
		while (! TutorialBase.TipWasShowed(MenuTips.TipType.ReactionTime)) {
			yield return StartCoroutine(TutorialBase.WaitForScreen<ResultScreen>());
			var screen = ScreenController.instance.GetScreen<ResultScreen>();
			if (! screen.raceResult && screen.activated && screen.isLaunch && Tournament.current) {
				if (Tournament.current && Tournament.current.tournamentData.freeRestart == 0) {
					MenuTips.MarkAsShown(MenuTips.TipType.ReactionTime);
					yield break;
				}
				var stats = RaceStats.Instance;
				var playerStats = stats.GetCarStats("player");
				var oppponentStats = stats.GetCarStats("opponent1");
				if (playerStats.reactionTime > oppponentStats.reactionTime) {
					MenuTips.ShowMenuTip(MenuTips.TipType.ReactionTime);
					ScreenInputSupport.SetInput(screen, true);
				}
			}
			yield return null;
		}
	}
}
