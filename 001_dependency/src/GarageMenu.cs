/// <summary>
/// A screen with no members beyond those it inherits from IScreen.
/// </summary>
public class GarageMenu : IScreen
{
}
