using System.Collections.Generic;

/// <summary>
/// Draws its items in a random order, each as many times as it was added, before the bag fills
/// again.
/// </summary>
public class ShuffleBag<T>
{
	/// <summary>
	/// Items at 0.._remaining-1 are still in the bag; the ones after them were drawn this round.
	/// </summary>
	private List<T> _items = new List<T>();
	private int _remaining;

	public void Add(T item, int count)
	{
		for (int i = 0; i < count; i++)
		{
			_items.Insert(_remaining++, item);
		}
	}

	public T Next()
	{
		if (_remaining == 0)
		{
			_remaining = _items.Count;
		}
		int idx = NMRandom.Int(_remaining);
		T item = _items[idx];
		_remaining--;
		_items[idx] = _items[_remaining];
		_items[_remaining] = item;
		return item;
	}
}
