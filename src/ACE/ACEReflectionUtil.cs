/*
 * Collects the public instance properties of an object's runtime type that carry a given
 * attribute, optionally filtered by a predicate on that attribute.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

public static class ACEReflectionUtil
{
	/// <summary>The public instance properties of obj carrying TAttribute (and passing predicate, if given).</summary>
	public static List<PropertyInfo> GetProperties<TAttribute>(object obj, Func<Attribute, bool> predicate = null) where TAttribute : Attribute
	{
		List<PropertyInfo> result = new List<PropertyInfo>();
		foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
		{
			// If one property carries several matching attributes, GetCustomAttribute throws
			// AmbiguousMatchException instead of picking one.
			Attribute attribute = property.GetCustomAttribute<TAttribute>(true);
			if (attribute != null && (predicate == null || predicate(attribute)))
				result.Add(property);
		}
		return result;
	}
}
