/*
 * Holds up to a fixed number of floats in a ring buffer with a running total; once full, each new
 * value overwrites the oldest, and both averages divide by capacity.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps a fixed number of recent values and gives their average over the full capacity.
/// </summary>
public class AverageQueue
{
	private List<float>                                                     values;
	private float                                                           total;
	private int                                                             replaceIndex;

	public AverageQueue(int capacity)
	{
		values = new List<float>(capacity);
		Clear();
	}

	public void Clear()
	{
		values.Clear();
		replaceIndex = 0;
		total = 0f;
	}

	public void Add(float value)
	{
		if (values.Count < values.Capacity)
		{
			values.Add(value);
		}
		else
		{
			total -= values[replaceIndex];
			values[replaceIndex] = value;
			replaceIndex = (replaceIndex + 1) % values.Capacity;
		}
		total += value;
	}

	public float floatAverage
	{
		get
		{
			// Until the buffer fills this reads low: capacity 10 holding three 5s gives 15 / 10 =
			// 1.5.
			return total / values.Capacity;
		}
	}

	public int intAverage
	{
		get
		{
			return (int)(total / values.Capacity);
		}
	}
}
