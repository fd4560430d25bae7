/*
 * Wheel positions 0 to 3, used by Car.GetWheel as array indices.
 */
namespace PelvaLix
{
    public enum WheelIndex
    {
        FL,
        FR,
        RL,
        RR
    }
}
