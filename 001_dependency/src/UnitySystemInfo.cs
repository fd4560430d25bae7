/// <summary>
/// Static, writable flag telling callers whether the heap counts as large; starts true.
/// </summary>
public static class UnitySystemInfo
{
	public static bool IsLargeHeap = true;
}
