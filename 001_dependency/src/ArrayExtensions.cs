/// <summary>
/// Resizes through System.Array.Resize; callers must use the returned array.
/// </summary>
public static class ArrayExtensions
{
	public static T[] Resize<T>(this T[] array, int newSize)
	{
		System.Array.Resize(ref array, newSize);
		return array;
	}
}
