using System.Collections.Generic;
using UnityEngine;
using System.Collections;

/// <summary>
/// A class that contain key-value pairs that can be passed around (C# does not have tuples yet)
/// </summary>
public class ACEBundle : IEnumerable
{
	// Values are stored in a dictionary..
	private Dictionary<string, object> m_Bundle = new Dictionary<string, object>();
	
	/// <summary>
	/// Add a value to the bundle with a key
	/// </summary>
	/// <param name="key">The key</param>
	/// <param name="value">Value object</param>
	public void Add(string key, object value)
	{
		// Make sure the value is valid...
		if (value == null)
		{
			Debug.LogError(typeof(ACEBundle).Name + ": Value is null!");
			return;
		}
		
		// Add to dictionary
		if (!m_Bundle.ContainsKey(key))
		{
			m_Bundle.Add(key, value);
		}
		else
		{
			// Duplicate keys are not overwritten; the first value stays and the new one is dropped
			// with an error.
			Debug.LogError(typeof(ACEBundle).Name + ": Already contains key '" + key + "' (with value: " + value + ")");
		}
	}

	/// <summary>
	/// Checks if a key exists
	/// </summary>
	/// <param name="key">The key</param>
	public bool ContainsKey(string key)
	{
		return m_Bundle.ContainsKey(key);
	}

	/// <summary>
	/// Checks if a value with a key exists and if the value is of expected type
	/// </summary>
	/// <typeparam name="T">The type to be checked</typeparam>
	/// <returns><c>true</c>, if key was containsed, <c>false</c> otherwise.</returns>
	public bool ContainsKey<T>(string key)
	{
		// Try to get the value
		if (m_Bundle.ContainsKey(key))
		{
			// Check type
			if (m_Bundle[key].GetType() == typeof(T))
			{
				return true;
			}
			else
			{
				Debug.LogWarning("Tried to check for value with key '" + key + "', but expected type '" + typeof(T).Name + "' when it was '" + m_Bundle[key].GetType().Name + "'!");
			}
		}
		return false;
	}
	
	/// <summary>
	/// Enumerates the stored key-value pairs
	/// </summary>
	public IEnumerator GetEnumerator()
	{
		// The items are KeyValuePair<string, object> in dictionary order.
		return m_Bundle.GetEnumerator();
	}
	
	/// <summary>
	/// Gets the value at key.
	/// </summary>
	/// <returns>The value object</returns>
	/// <param name="key">Key</param>
	public T get<T>(string key) 
	{
		object val = null;
		if (m_Bundle.TryGetValue(key, out val))
		{
			// Any type that the value is, a base class or an interface too, passes.
			if (val is T)
			{
				return (T)val;
			}
			else
			{
				Debug.LogError(typeof(ACEBundle).Name + ": The value for key '" + key + "' is not of type '" + typeof(T).Name + "'!");
				return default(T);
			}
		}
		else
		{
			Debug.LogWarning(typeof(ACEBundle).Name + ": No value found for key '" + key + "'!");
			// A missing key gives default(T), e.g. 0 for int, which can't be told apart from a
			// stored 0.
			return default(T);
		}
	}
}
