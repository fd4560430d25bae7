/*
 * Suspension kinds; Mcferson is the only value, numbered 0.
 */
namespace PelvaLix
{
    public enum SuspensionType
    {
        Mcferson
    }
}
