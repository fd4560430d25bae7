/// <summary>
/// Five grade values; NA comes first, so it is the default.
/// </summary>
public enum Grade
{
    NA,
    BAD,
    GOOD,
    PERFECT,
    WARN
}
