/// <summary>
/// Screen type that UpgradeShopShow's button pushes onto the screen stack.
/// </summary>
public class UpgradeScreen : IScreen
{
}
