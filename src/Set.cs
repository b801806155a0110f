/*
 * A serializable List whose AddIfNew skips values already present.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Set<T> : List<T>
{
	public Set(int capacity) : base(capacity)
	{
	}

	public void AddIfNew(T value)
	{
		// Contains scans linearly, so AddIfNew is O(n), and plain Add still permits duplicates.
		if (!this.Contains(value))
		{
			this.Add(value);
		}
	}
}
