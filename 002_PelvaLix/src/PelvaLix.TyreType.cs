/*
 * Tyre compounds, numbered 0 to 3 from Dry to Sport.
 */
namespace PelvaLix
{
    public enum TyreType
    {
        Dry,
        Semi,
        Wet,
        Sport
    }
}
