/*
 * Loads the English strings once from an embedded JSON resource and serves them by key, formatting
 * them only when arguments are passed; ACELocalizedString forwards to the same lookup, and the
 * language is fixed at "en".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ACELanguage
{
	public ACELanguage(string languageCode) { LanguageCode = languageCode; }
	public string LanguageCode { get; private set; }
}

/// <summary>The English strings (embedded resource "strings.en.json": key -> string.Format text).</summary>
public class ACELocalizationManager : ACEMonoSingleton<ACELocalizationManager>
{
	private static Dictionary<string, string> s_Strings;
	private readonly ACELanguage m_CurrentLanguage = new ACELanguage("en");

	public ACELanguage CurrentLanguage { get { return m_CurrentLanguage; } }

	/// <summary>The text for key, formatted with args; a missing key gives the key itself.</summary>
	public static string GetString(string key, params object[] args)
	{
		// The table is filled on the first lookup and kept in a static field, so every later call
		// reuses it.
		if (s_Strings == null)
		{
			using (Stream stream = typeof(ACELocalizationManager).Assembly.GetManifestResourceStream("strings.en.json"))
			using (StreamReader reader = new StreamReader(stream))
				s_Strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
		}
		string text;
		if (!s_Strings.TryGetValue(key, out text))
		{
			Debug.LogWarning("Missing string: " + key);
			return key;
		}
		// Without args the text comes back as stored, braces included; with args, "{0} left" and 3
		// gives "3 left".
		return args != null && args.Length > 0 ? string.Format(text, args) : text;
	}
}

public static class ACELocalizedString
{
	public static string GetString(string key, params object[] args) { return ACELocalizationManager.GetString(key, args); }
}
