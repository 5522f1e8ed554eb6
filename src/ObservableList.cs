using System;
using System.Collections.Generic;

/// <summary>A list whose owner calls Changed() after changing it, so its tables reload.</summary>
public class ObservableList<T> : List<T>
{
	public event Action<List<T>> onListChanged;

	public void Changed()
	{
		if (onListChanged != null)
			onListChanged(this);
	}
}
