// Plain stand-in for the PelvaLix physics car: it simulates nothing and holds the description and
// the readings the callers use.
using UnityEngine;

namespace PelvaLix
{
    public class Car : MonoBehaviour
    {
        public CarDesc carDesc = new CarDesc();
        public float speedKMH;
        public float rpm;
        public float accelerate;
        public float brake;
        public float handbrake;
        public float starter;
        public float steer;
        public int gear;
        public float longAccel;
        public bool engineRunning = true;
        public Vector3 velocity;
        /// <summary>
        /// One entry per WheelIndex in FL, FR, RL, RR order, each starting with friction multiplier
        /// 1; GetWheel indexes this array by the enum's int value, 0 to 3.
        /// </summary>
        readonly CarDesc.Tyre[] wheels = { new CarDesc.Tyre { frictionMultiplier = 1f }, new CarDesc.Tyre { frictionMultiplier = 1f },
            new CarDesc.Tyre { frictionMultiplier = 1f }, new CarDesc.Tyre { frictionMultiplier = 1f } };

        public float speedMPH
        {
            // Divides by 1.609344 km per mile: 100 km/h reads as about 62.14 mph.
            get { return speedKMH / 1.609344f; }
        }

        public void SetSteer(float value)
        {
            steer = value;
        }

        public CarDesc.Tyre GetWheel(WheelIndex index)
        {
            return wheels[(int)index];
        }

        public void ShutdownEngine()
        {
            // Zeroes throttle and rpm only; speed, velocity and gear keep their last values.
            engineRunning = false;
            accelerate = 0f;
            rpm = 0f;
        }

        public float engineRevLimiter
        {
            // Read from the current carDesc, so it follows any description set through SetCarDesc.
            get { return carDesc.engine.revLimiter; }
        }

        public void GetCarDesc(out CarDesc desc)
        {
            desc = carDesc;
        }

        public void SetCarDesc(CarDesc desc)
        {
            carDesc = desc;
        }
    }
}
