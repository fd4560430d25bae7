/*
 * Gear shift modes; Auto is the only one defined.
 */
namespace PelvaLix
{
    public enum GearShiftType
    {
        Auto
    }
}
