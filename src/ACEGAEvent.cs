using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// Example implementation:
/// http://answers.unity3d.com/questions/303232/how-to-pass-string-parameter-linking-content-in-a.html
/// </summary>
public abstract class ACEGAEvent
{
	// Separator string for deviding the different keywords (not the body)
	public static string Separator = ":";

	// This cuts of everything until the first ':' from the namespace+eventname 
	public bool RemoveFirstNamespace = true;

	// Event hierarchy keeper
	private string m_Hierarchy = string.Empty;

	// A value keeper
	private float? m_Value;

	/// <summary>
	/// Sets the hierarchy
	/// </summary>
	protected void SetHierarchy(float? value, params object[] eventHierarchy)
	{
		// Set separator
		Separator = Separator ?? ":";

		// The start of the string
		string result = GetType().FullName + ((eventHierarchy.Length > 0) ? Separator : string.Empty);
		// GetType().FullName is never null here, so this branch never runs in practice.
		if (result == null)
		{
			Debug.LogError("Hierarchy is null, invalid event! EventType: " + GetType().Name);
			result = "Hierarchy null!";
			return;
		}

		// Replace all '.' '+' and '-' with the default separator string
		result = Regex.Replace(result, @"[.+:-]", Separator);

		// Store
		int i = 0;
		// Null parts are skipped, and only the set parts count, so no separator trails the last one.
		int count = System.Array.FindAll(eventHierarchy, (obj) => obj != null).Length;
		foreach (object obj in eventHierarchy)
		{
			if (obj != null)
				result += obj.ToString() + ((++i < count) ? Separator : string.Empty);
		}

		// Cut off the first namespace?
		if (RemoveFirstNamespace)
			result = result.Remove(0, result.IndexOf(Separator) + Separator.Length);

		// Voila
		m_Hierarchy = result;
		m_Value = value;
	}

	/// <summary>
	/// Does nothing; events are posted through ACEGAWrapper.PostEvent
	/// </summary>
	public void Post()
	{
	}

	/// <summary>
	/// Determines if this instance is valid, if the the event_id has been set
	/// </summary>
	/// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
	public bool IsValid { get { return !string.IsNullOrEmpty(m_Hierarchy); } }

	/// <summary>
	/// Returns the event_hierarchy
	/// </summary>
	/// <value>The event_hierarchy</value>
	public string Hierarchy { get { return m_Hierarchy; } }

	/// <summary>
	/// The Value to send with the event (if any)
	/// </summary>
	/// <value>The value.</value>
	public float? Value { get { return m_Value; } }
}
