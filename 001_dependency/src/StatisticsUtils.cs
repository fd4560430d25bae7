using UnityEngine;

public static class StatisticsUtils {
	public const float PERFECT_START_COEF = 1.22f;
	public const float GOOD_START_COEF = 1.41f;

	public const float PERFECT_SHIFT_COEF = 1.05f;
	public const float GOOD_SHIFT_COEF = 1.11f;

	/// <summary>
	/// coef = limit / rpm. Below 1 means rpm is over the limit, which gives WARN. Limit 6000 and
	/// rpm 5000 give 1.2, which is PERFECT for a launch. Rpm 0 gives infinity, which is BAD.
	/// </summary>
	private static Grade CalcGrade(float rpm, float limit, float good, float perfect){
		var coef = limit / rpm;
		return coef >= 1 
			? (coef < perfect
				? Grade.PERFECT
				: (coef < good
					? Grade.GOOD
					: Grade.BAD
				)
			) 
			: Grade.WARN;
	}

	/// <summary>
	/// Calculate the grade for current launch.
	/// </summary>
	/// <returns>The launch grade.</returns>
	/// <param name="rpm">Current RPM.</param>
	/// <param name="optimalLaunchRpm">Optimal launch RPM.</param>
	public static Grade LaunchGrade(float rpm, float optimalLaunchRpm){
		return CalcGrade (rpm, optimalLaunchRpm, GOOD_START_COEF, PERFECT_START_COEF);
	}

	/// <summary>
	/// Calculate the grade for current shift from curernt gear depending on RPM.
	/// </summary>
	/// <returns>The shift grade.</returns>
	/// <param name="rpm">Rpm.</param>
	/// <param name="gear">Gear.</param>
	/// <param name="optimalShiftPoints">Optimal shift points.</param>
	public static Grade ShiftGrade(float rpm, int gear, float []optimalShiftPoints){
		// Index 0 is never used; gear must be from 1 to Length - 1, otherwise the result is NA.
		if (gear < 1 || gear >= optimalShiftPoints.Length) {
			return Grade.NA;
		}
		var optimalRPM = optimalShiftPoints[gear];

		return CalcGrade (rpm, optimalRPM, GOOD_SHIFT_COEF, PERFECT_SHIFT_COEF);
	}
}
