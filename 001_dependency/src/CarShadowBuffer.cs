/*
 * Each Add or AddRange reallocates the array, so a Data reference taken earlier no longer sees new
 * items. SetAllZero resets the values but keeps the size.
 */
using System.Collections.Generic;

// A buffer whose Data array always holds exactly Size items.
public class CarShadowBuffer<T>
{
	T[] _data = new T[0];

	public CarShadowBuffer(int capacity)
	{
	}

	public int Size
	{
		get { return _data.Length; }
	}

	public T[] Data
	{
		get { return _data; }
	}

	public void Add(T item)
	{
		Add(ref item);
	}

	public void Add(ref T item)
	{
		System.Array.Resize(ref _data, _data.Length + 1);
		_data[_data.Length - 1] = item;
	}

	public void AddRange(IList<T> items)
	{
		int at = _data.Length;
		System.Array.Resize(ref _data, at + items.Count);
		items.CopyTo(_data, at);
	}

	public void SetAllZero()
	{
		System.Array.Clear(_data, 0, _data.Length);
	}
}
