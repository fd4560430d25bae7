/// <summary>
/// Holds a single static flag, unlockAll, that any code can read or set.
/// </summary>
public static class CheatMenu
{
	public static bool unlockAll;
}
