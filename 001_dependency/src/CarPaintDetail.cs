/// <summary>
/// Paintable car parts; Count equals the number of entries before it.
/// </summary>
public enum CarPaintDetail
{
	Body,
	Stripes,
	Details,
	Count
}
