/// <summary>
/// The three sides a decal view can be: left, top and right.
/// </summary>
public enum DecalView
{
	LEFT,
	TOP,
	RIGHT
}
