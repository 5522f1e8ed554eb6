using System;

/// <summary>
/// Add this property to any property you wish to be exposed in the editor
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public class ACEExposePropertyAttribute : Attribute
{
	public ACEExposePropertyAttribute() { }
}

/// <summary>
/// Add this property to any variable or method you wish to be ignored by the system
/// </summary>
public class ACEIgnoreAttribute : Attribute
{
	public ACEIgnoreAttribute() { }
}

/// <summary>
/// Add this property to any class function you want to be used as "OnValidate" (exposed only in the editor, as it is only used then)
/// </summary>
public class ACEValidateAttribute : Attribute
{
	public ACEValidateAttribute() { }
}

/// <summary>
/// Marks a variable as a settings-variable (will be automatically wired to Save/Load in ACESetting and disable the need for calling SetValue(..) on it's own).
/// </summary>
public class ACESettingAttribute : Attribute
{
	/// <summary>
	/// The default true means a bare [ACESetting] is saved; pass false for a property that is only
	/// observed and not stored.
	/// </summary>
	public ACESettingAttribute(bool persistant = true) { m_Persistant = persistant; }
	
	private bool m_Persistant = true;
	public bool IsPersistant { get { return m_Persistant; } }
}
