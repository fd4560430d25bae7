/// <summary>
/// Clear-coat finishes; ClearCoatLibrary uses each ordinal as the reflection slot, so member order
/// matters.
/// </summary>
public enum ClearCoatType
{
	Gloss,
	Metallic,
	Matte,
	Pearl,
	Chrome
}
