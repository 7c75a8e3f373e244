// Stands in for NGUI's BetterList<T>: a growable array with a public size.
using System;

/// <summary>
/// ToArray returns a new copy here, while NGUI's version trims buffer to size and returns that
/// array itself.
/// </summary>
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Add(T item)
	{
		if (buffer == null) buffer = new T[8];
		else if (size == buffer.Length) Array.Resize(ref buffer, size * 2);
		buffer[size++] = item;
	}

	public bool Remove(T item)
	{
		if (buffer == null) return false;
		int i = Array.IndexOf(buffer, item, 0, size);
		if (i < 0) return false;
		--size;
		Array.Copy(buffer, i + 1, buffer, i, size - i);
		buffer[size] = default(T);
		return true;
	}

	public void Clear()
	{
		if (buffer != null) Array.Clear(buffer, 0, size);
		size = 0;
	}

	public T[] ToArray()
	{
		T[] a = new T[size];
		if (size > 0) Array.Copy(buffer, a, size);
		return a;
	}
}
