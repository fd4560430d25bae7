/*
 * Turns a car's live state into short vibration pulses for DR4x4 mode.
 * HapticIntegration.FixedUpdate calls vibrateLogic every physics step with the current
 * RacingStage. A countdown in seconds decides when the next pulse is due. Each stage derives the
 * pulse length in milliseconds and the next delay from speed, RPM or fixed values. Pulses reach
 * the worker through HapticIntegration.Vibrate unless vibration is disabled in Settings or the
 * logic is paused.
 */
using UnityEngine;
using PelvaLix;

public partial class HapticIntegration : MonoBehaviour
{
	public class VehicleVibrationApi
	{
		/// <summary>
		/// Reads the car's state for vibrateLogic; the spinning flag is set from outside through
		/// UpdateSpining.
		/// </summary>
		public class Vehicle
		{
			CarDragRace car;

			float maxRpm;
			CarRpmInterpolator rpm;
			bool _spining;

			public Vehicle(CarDragRace car)
			{
				this.car = car;
				this.maxRpm = car.pelvaLix.engineRevLimiter;
				this.rpm = car.rpmInterpolator;
			}

			public bool isSpining()
			{
				return _spining;
			}

			public float getSpeed()
			{
				return car.pelvaLix.speedKMH;
			}

			public float getMaxSpeed()
			{
				return 300.0f;
			}

			public bool isNitroOn()
			{
				return car.IsTurboChargeActive;
			}

			public float getMAX_RPM()
			{
				return maxRpm;
			}

			public float getRPM()
			{
				// Prefers the interpolated RPM and reads the raw value only when there is no
				// interpolator.
				return (rpm ? rpm.rpm : car.pelvaLix.rpm);
			}

			public bool isOverRev()
			{
				return rpm && rpm.rpm > rpm.optimal;
			}

			public void UpdateSpining(bool state)
			{
				_spining = state;
			}
		}

		public static float vPowerMinimum = 3f;
		public static int vPowerNextVibroDelay = 20;
		public static float vPowerMultiplier = 12f;
		public static int vPowerBase = 1500;

		public static int vDefaultNextVibroDelay = 20;
		public static int vDefaultMinimum = 5;
		public static float vDefaultMultiplier = 10f;

		float vibraDelay;
		bool paused = false;

		/// <summary>
		/// When no stage action fires, vibraDelay stays at or below zero and the stage is checked
		/// again on the next step. STAGE_FINISH at 150 km/h gives 3 + 150 * 10 / 300 = 8 ms with a
		/// 50 ms gap.
		/// </summary>
		public void vibrateLogic(HapticIntegration.RacingStage stage, HapticIntegration.VehicleVibrationApi.Vehicle vehicle, float deltaTime)
		{
			vibraDelay -= deltaTime;
			int time = 0;
			if (vibraDelay <= 0) {
				switch (stage) {
				case RacingStage.STAGE_FINISH:
					performVibrate(time, 3f + vehicle.getSpeed() * 10 / vehicle.getMaxSpeed(), 50);
					break;
				case RacingStage.STAGE_STARTING_RACE:
					powerVibrate(time, 15f);
					break;
				case RacingStage.STAGE_RACE:
				{
					if(vehicle.isSpining() || vehicle.isOverRev())
					{
						defaultVibration(vehicle, time);
						return;
					}
					if(vehicle.isNitroOn())
					{
						defaultVibration(vehicle, time);
						return;
					}
				}
				break;
				case RacingStage.STAGE_POWER:
				{
					float max_rpm = (float)vehicle.getMAX_RPM();
					// With a max of 7000, RPM 0 gives 3 + 8500 / 7000 * 12 ≈ 17.6, which is a 17
					// ms pulse followed by a 20 + 43 = 63 ms delay. At full RPM the value is about
					// 5.6, still above the 5 threshold.
					float vPower = vPowerMinimum + (max_rpm - vehicle.getRPM() + vPowerBase) / max_rpm * vPowerMultiplier;
					if (vPower >= 5f) {
						powerVibrate(time, vPower);
					}
					// A spinning pulse also resets the delay to 20 ms, overriding the power delay.
					if (vehicle.isSpining())
						defaultVibration(vehicle, time);
				}
				break;
				case RacingStage.STAGE_BURNOUT:
				{
					if (vehicle.isSpining())
						defaultVibration(vehicle, time);
				}
				break;
				}
			}
		}

		public void vibrate(int milliseconds)
		{
			if (Settings.Instance.vibraEnabled && !paused) {
				HapticIntegration.Vibrate(milliseconds);
			}
		}

		void performVibrate(long time, float vibrateV, int delay)
		{
			vibrate((int)vibrateV);
			vibraDelay = delay / 1000f;
		}

		void powerVibrate(long time, float vPower)
		{
			performVibrate(time, vPower, vPowerNextVibroDelay + (int)(vPower * 2.5f));
		}

		void defaultVibration(Vehicle t, long time)
		{
			// The pulse length grows from 5 ms at zero RPM to 15 ms at max RPM, repeated every 20
			// ms.
			performVibrate(time, vDefaultMinimum + t.getRPM() * vDefaultMultiplier / t.getMAX_RPM(), vDefaultNextVibroDelay);
		}

		public void enable(bool enable)
		{
			paused = !enable;
		}
	}

	public enum RacingStage {
		STAGE_FINISH,
		STAGE_STARTING_RACE,
		STAGE_RACE,
		STAGE_POWER,
		STAGE_BURNOUT
	}
}
