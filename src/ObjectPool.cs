using System;
using System.Collections.Generic;

public class ObjectPool<T>
{
	private Func<T> _factory;
	private List<T> _free = new List<T>();
	private List<T> _objects = new List<T>();

	public ObjectPool(Func<T> factory) : this(factory, 0)
	{
	}

	public ObjectPool(Func<T> factory, int initialCount)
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
		_objects.Add(item);
		return item;
	}

	public void PutObject(T item)
	{
		_objects.Remove(item);
		if (!_free.Contains(item))
		{
			_free.Add(item);
		}
	}

	// The items handed out and not yet put back, in the order they were handed out.
	public List<T> objects
	{
		get
		{
			return _objects;
		}
	}
}
