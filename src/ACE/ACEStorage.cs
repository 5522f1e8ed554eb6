using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Values kept per file under Application.persistentDataPath as JSON, keyed by owner type and key,
/// with their runtime types. A file is loaded on first use in a session (a loaded-listener is then
/// called at once) and saved, after its saving-listeners ran, when the app pauses or quits.
/// SetValue/GetValue act on the file whose listeners are running, else on the common file.
/// </summary>
public static class ACEStorage
{
	private class StorageFile
	{
		public JObject Values = new JObject();
		public Action<string> Saving;
	}

	private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto };
	private static readonly Dictionary<string, StorageFile> s_Files = new Dictionary<string, StorageFile>();
	private static ACECoreRunner s_Session;
	private static string s_CurrentFile;

	public static string CommonStorageFilename { get { return "common.json"; } }

	public static void RegisterSavingListener(Action<string> onSaving, string filename = null)
	{
		GetFile(ref filename).Saving += onSaving;
	}

	public static void RegisterLoadedListener(Action<string> onLoaded, string filename = null)
	{
		GetFile(ref filename);
		Call(onLoaded, filename);
	}

	public static void SetValue<T>(T value, string key, IStorable owner)
	{
		string filename = s_CurrentFile;
		GetFile(ref filename).Values[KeyOf(key, owner)] = JToken.Parse(JsonConvert.SerializeObject(value, typeof(object), s_Settings));
	}

	/// <summary>False when the key is missing or its stored value does not read as a T (logged).</summary>
	public static bool GetValue<T>(string key, IStorable owner, out T value)
	{
		value = default(T);
		string filename = s_CurrentFile;
		JToken token;
		if (!GetFile(ref filename).Values.TryGetValue(KeyOf(key, owner), out token)) return false;
		try
		{
			value = token.ToObject<T>(JsonSerializer.Create(s_Settings));
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("ACEStorage: can't read '{0}' of {1} from {2}: {3}", key, owner.GetType().Name, filename, e.Message));
			return false;
		}
	}

	/// <summary>Sets value to the stored one if there is one.</summary>
	public static bool GetAndSetValue<T>(string key, IStorable owner, ref T value)
	{
		T stored;
		if (!GetValue(key, owner, out stored)) return false;
		value = stored;
		return true;
	}

	internal static void SaveAll()
	{
		foreach (KeyValuePair<string, StorageFile> file in new List<KeyValuePair<string, StorageFile>>(s_Files))
		{
			Call(file.Value.Saving, file.Key);
			try
			{
				Directory.CreateDirectory(Application.persistentDataPath);
				File.WriteAllText(PathOf(file.Key), file.Value.Values.ToString(Formatting.None));
			}
			catch (Exception e)
			{
				Debug.LogError(string.Format("ACEStorage: can't save {0}: {1}", file.Key, e.Message));
			}
		}
	}

	private static StorageFile GetFile(ref string filename)
	{
		if (filename == null) filename = CommonStorageFilename;
		if (s_Session != ACECoreRunner.Runner)
		{
			// A new session (the runner was destroyed with the old scene objects) loads afresh.
			s_Session = ACECoreRunner.Runner;
			s_Files.Clear();
		}
		StorageFile file;
		if (!s_Files.TryGetValue(filename, out file))
			s_Files[filename] = file = Load(filename);
		return file;
	}

	private static StorageFile Load(string filename)
	{
		StorageFile file = new StorageFile();
		string path = PathOf(filename);
		if (!File.Exists(path))
		{
			// A first start has nothing saved yet: that is no error.
			Debug.LogWarning("ACEStorage: nothing saved yet in " + path);
			return file;
		}
		try
		{
			file.Values = JObject.Parse(File.ReadAllText(path));
		}
		catch (Exception e)
		{
			Debug.LogError(string.Format("ACEStorage: nothing loaded from {0}: {1}", path, e.Message));
		}
		return file;
	}

	private static void Call(Action<string> listeners, string filename)
	{
		if (listeners == null) return;
		string previous = s_CurrentFile;
		s_CurrentFile = filename;
		try { listeners(filename); }
		finally { s_CurrentFile = previous; }
	}

	private static string PathOf(string filename) { return Path.Combine(Application.persistentDataPath, filename); }

	private static string KeyOf(string key, IStorable owner) { return owner.GetType().FullName + "." + key; }
}
