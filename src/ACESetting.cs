using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A monobehaviour-singleton that will manage a settings class, and also manage saving/loading 
/// properties that are marked with @ACESettingAttribute.
/// This holds references to all listeners (callback functions) who want notifications when a property is changed.
/// NOTES:
///		Has dependencies: Newtonsoft.Json
/// </summary>
[ExecuteInEditMode]
public abstract class ACESetting<T> : ACEMonoSingleton<T>, IStorable where T : ACESetting<T>
{
	// A generic delegate type to be used as callback functions
	public delegate void OnPropertyChanged(string property, object newValue);

	// Variable listeners, the ID is the name of the variable
	private Dictionary<string, OnPropertyChanged> m_ListenersTable = new Dictionary<string, OnPropertyChanged>();

	// A list containing properties that are meant to be saved
	private List<PropertyInfo> m_PropertiesSaved;

	// Keep track of wether or not we've aleady initiated our properties
	private bool m_IsSetup;

	// Instance
	public static T Instance { get { return ACEMonoSingleton<T>.Instance; } }

	/// <summary>
	/// Wrapper method to check if we contain a property with name @propertyName 
	/// </summary>
	/// <param name="propertyName">The name of the property to check for</param>
	public bool HasProperty(string propertyName)
	{
		// Make sure we've configured our properties
		if (!m_IsSetup) SetupProperties();

		// Return status
		return m_ListenersTable.ContainsKey(propertyName);
	}

	/// <summary>
	/// Registers a listener to the event system.
	/// </summary>
	/// <param name="propertyName">The property to listen for.</param>
	/// <param name="callback">The callback to callback.</param>
	/// <param name="callOnce">Wether or not to invoke the callback on registration.</param>
	public void RegisterListener(string propertyName, OnPropertyChanged callback, bool callOnce = false)
	{
		// Make sure the property exists
		if (!HasProperty(propertyName))
		{
			// Registering for a property that isn't tracked is refused, so callers must use the
			// exact property name; it is also the key in the listeners table.
			Debug.LogError(string.Format("Can't register listener, class '{0}' has no property named '{1}'", ClassName, propertyName));
			return;
		}

		// Add
		m_ListenersTable[propertyName] += callback;

		// Invoke?
		if (callOnce && callback != null)
		{
			// With callOnce the new callback receives the current value right away, so it can sync
			// its state without waiting for a change.
			callback.Invoke(propertyName, GetValue(propertyName));
		}
	}

	/// <summary>
	/// Eventset Destructor
	/// </summary>
	public void UnregisterListener(string propertyName, OnPropertyChanged callback)
	{
		// Make sure the property exists
		if (!HasProperty(propertyName))
		{
			// Removing a callback that was never added leaves the delegate unchanged, so an extra
			// unregister does nothing.
			Debug.LogError(string.Format("Can't unregister listener, class '{0}' has no property named '{1}'", ClassName, propertyName));
			return;
		}

		// Remove
		m_ListenersTable[propertyName] -= callback;
	}

	// Awke
	protected override void OnAwake()
	{
		// Properties are set up before the storage listeners are added, because OnSave and OnLoad
		// walk m_PropertiesSaved.
		base.OnAwake();

		// Setup properties
		SetupProperties();

		// Early out, we don't need to do much when we're not playing!
		if (!Application.isPlaying) return;

		// Listen for saving/loading
		ACEStorage.RegisterSavingListener(OnSave);
		// Saving and loading are only wired up in play mode; in edit mode m_PropertiesSaved is
		// filled but never used.
		ACEStorage.RegisterLoadedListener(OnLoad);
	}

	// Set up our properties dictionary
	private void SetupProperties()
	{
		// Exit if we've previously done this
		if (m_IsSetup) return;

		// Get all saveable properties
		m_PropertiesSaved = ACEReflectionUtil.GetProperties<ACESettingAttribute>(this, (attribute) =>
		{
			// Only properties whose attribute sets IsPersistant are saved, but every attributed
			// property still gets a listener slot.
			ACESettingAttribute settingAttribute = (ACESettingAttribute)attribute; // Cast
			return settingAttribute.IsPersistant;
		});

		// Get all non-ignored properties..
		List<PropertyInfo> validProperties = ACEReflectionUtil.GetProperties<ACESettingAttribute>(this);
		
		// Initiate our listeners dictionary
		m_ListenersTable.Clear();
		foreach (PropertyInfo property in validProperties)
		{
			// Each slot starts as null; += on a null delegate gives the single callback, so no
			// extra setup is needed.
			m_ListenersTable.Add(property.Name, null);
		}

		// We've now setup our data, save it
		m_IsSetup = true;
	}

	// Return the value for a property
	private object GetValue(string propertyName)
	{
		// Make sure we've got the property
		if (!HasProperty(propertyName))
		{
			// Returning null here means callOnce passes null both for a missing property and for a
			// property whose value is null.
			Debug.LogError(string.Format("Can't get value for property {0}, it doesn't exist in class '{1}'!", propertyName, ClassName));
			return null;
		}
		
		// Get property
		PropertyInfo property = GetType().GetProperty(propertyName);

		// Get and return value
		return property.GetValue(this, null);
	}

	// Notify all listening callback functions that a property has changed
	private void NotifyPropertyChanged(string propertyName, object oldValue, object newValue)
	{
		// Make sure we've got the property..
		if (!HasProperty(propertyName))
		{
			// The oldValue argument is never sent on; listeners only get the name and the new
			// value.
			Debug.LogError(string.Format("Class '{0}' does not contain a property named '{1}'!", ClassName, propertyName));
			return;
		}

		// Call all listeners with same events and variable name...
		OnPropertyChanged propertyChanged = m_ListenersTable[propertyName];
		// A property that nobody listens to holds null, so invoking it without this check would
		// throw.
		if (propertyChanged != null)
			propertyChanged(propertyName, newValue);
	}
	
	/// <summary>
	/// Wrapper method to check if a field has been changed and if so change the field and notify all listeners
	/// </summary>
	/// <typeparam name="T2">The old type of the field</typeparam>
	/// <param name="propertyName">The name of the mathand variable to callback responding events with</param>
	/// <param name="field">Reference to the field</param>
	/// <param name="newValue">The new value of the field</param>
	protected void SetPropertyField<T2>(string propertyName, ref T2 field, T2 newValue)
	{
		// If values are the same, exit gates
		if (EqualityComparer<T2>.Default.Equals(field, newValue))
			return;
		
		// Cache old value
		T2 oldValue = field;
		
		// Set new value in reference
		field = newValue;
		
		// Call callbacks
		NotifyPropertyChanged(propertyName, oldValue, newValue);
	}

	/// <summary>
	/// Save routine, called by ACEStorage
	/// </summary>
	public void OnSave(string filename)
	{
		// Loop through all saveable properties..
		foreach (PropertyInfo property in m_PropertiesSaved)
		{
			// Make sure it's not a null
			object value = property.GetValue(this, null);
			// Null values are skipped rather than stored, so after a reload the property keeps
			// whatever value it had before.
			if (value == null)
				continue;
			
			// Serialize
			string serialized = JsonConvert.SerializeObject(value);
			
			// Save
			ACEStorage.SetValue<string>(serialized, property.Name, this);
		}
	}

	/// <summary>
	/// Load routine, called by ACEStorage
	/// </summary>
	public void OnLoad(string filename)
	{
		// Loop through all saveable properties..
		string serialized = null;
		// A missing key or a null string skips the property and keeps its current value.
		foreach (PropertyInfo property in m_PropertiesSaved)
		{
			// Load data
			if (!ACEStorage.GetValue<string>(property.Name, this, out serialized) || serialized == null)
				continue;
			
			// Try to deserialize
			try
			{
				// Setting through the property runs its setter, so a setter that calls
				// SetPropertyField will notify listeners during a load.
				property.SetValue(this, JsonConvert.DeserializeObject(serialized, property.PropertyType), null);
			}
			catch(Exception e)
			{
				// A bad stored value is logged and skipped, so one corrupt entry does not stop the
				// other properties from loading.
				Debug.LogError(string.Format("Failed to set value {0} for property {1} ({2}). Exception: {3}", serialized, property.Name, property.PropertyType.Name, e.ToString()));
			}
		}
	}
}
