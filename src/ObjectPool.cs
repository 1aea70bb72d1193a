using System;
using System.Collections.Generic;

/// <summary>
/// Hands out objects made by a factory and takes them back, so a put back object is handed out
/// again before a new one is made.
/// </summary>
public class ObjectPool<T>
{
	private Func<T> _factory;
	private List<T> _free = new List<T>();

	/// <summary>
	/// The items handed out and not yet put back, in the order they were handed out.
	/// </summary>
	public readonly List<T> objects = new List<T>();

	public ObjectPool(Func<T> factory, int initialCount = 0)
	{
		_factory = factory;
		for (int i = 0; i < initialCount; i++)
		{
			_free.Add(_factory());
		}
	}

	public T GetObject()
	{
		T item;
		if (_free.Count > 0)
		{
			item = _free[_free.Count - 1];
			_free.RemoveAt(_free.Count - 1);
		}
		else
		{
			item = _factory();
		}
		objects.Add(item);
		return item;
	}

	public void PutObject(T item)
	{
		objects.Remove(item);
		_free.Add(item);
	}
}
