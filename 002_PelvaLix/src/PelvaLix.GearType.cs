/*
 * Drive layouts, 0 to 3; GEAR_FWD is another name for Front.
 */
namespace PelvaLix
{
    public enum GearType
    {
        Front,
        Rear,
        Wheel4,
        Wheel6,
        GEAR_FWD = Front
    }
}
