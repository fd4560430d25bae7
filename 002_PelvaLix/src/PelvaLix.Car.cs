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

        public float engineRevLimiter
        {
            get { return carDesc.engine.revLimiter; }
        }

        public void GetCarDesc(out CarDesc desc)
        {
            desc = carDesc;
        }
    }
}
