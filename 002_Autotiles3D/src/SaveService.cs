/*
 * Stores game saves and the settings text through the active PlatformManager, using
 * BinaryFormatter with a Vector3 surrogate. Setup runs once at start: it records the paths,
 * converts an older Base64 text save to binary, loads settings (writing the current ones if none
 * exist), and then loads slot 0 into Saves, setting InitialLoadComplete. Results come back through
 * callbacks. The standalone manager calls them synchronously; other managers may not call them at
 * all. Numbered saves live in the persistent data path, while named saves come from a fixed folder
 * under streaming assets.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public static class SaveService
{
	/// <summary>
	/// Holds one slot, filled by GetSavesFromDisk. CreateSave(int) and LoadSave(int) index into it,
	/// so any index but 0 throws, and it is null until Setup's load chain has run.
	/// </summary>
	public static GameSave[] Saves;
    private static GameSave NewGameSave;

    /// <summary>
    /// Set true inside the slot 0 load callback even when no save existed or the load failed.
    /// </summary>
    public static bool InitialLoadComplete = false;

    /// <summary>
    /// Both paths are empty until Setup runs, so a path built earlier starts with "/".
    /// </summary>
    private static string PersistentDataPath = "";
    private static string StreamingAssetsPath = "";

	public static void Setup()
    {
        // PlatformManager.instance must already exist at this point.
        PersistentDataPath = PlatformManager.instance.GetPersistentDataPath();
        StreamingAssetsPath = Application.streamingAssetsPath;

        // Conversion runs before any load. With a manager whose Save finishes synchronously,
        // GetSavesFromDisk then reads the converted file.
        ConvertSaves();

        LoadSettings((success, settings) =>
        {
            // Settings are handed over even when they are empty or null.
            SettingsService.Instance.LoadSettings(settings);

            // Empty means no settings file existed or it could not be read. The current settings
            // are written back so a file exists on the next start.
            if (settings == "" || settings == null)
            {
                SaveSettings(SettingsService.Instance.SaveSettings(), (saved) =>
                {
                });
            }

            // Saves load only inside the settings callback, so settings are always in place before
            // the save list.
            GetSavesFromDisk();
        });
    }

	public static void GetSavesFromDisk()
	{
		// Replaces any earlier array. When no file exists, TryLoad reports success with a null
		// save, so Saves[0] stays null and CanLoadSave returns false.
		Saves = new GameSave[1];

        TryLoad(0, "", (success, save) =>
		{
			Saves[0] = save;
			InitialLoadComplete = true;
		});
	}

    public static void CreateSave(int index)
    {
        // Once the end-game flag is set, no numbered save is written at all.
        if(BoolService.CheckBool("b_end_game_state"))
        {
            return;
        }

        // Builds from live game state and replaces the slot before writing. For example, index 0
        // writes "<persistent>/SavegameData_0.hbf" because the Id is "0".
        Saves[index] = new GameSave(index.ToString());

        Save(Saves[index], "", (success) =>
        {
        });
    }

    /// <summary>
    /// A named save is written under streaming assets and is not kept in Saves.
    /// </summary>
    public static void CreateSave(string consoleName)
    {
        Save(new GameSave(consoleName), consoleName, (success) =>
        {
        });
    }

    public static void LoadSave(int index)
	{
        // An empty slot does nothing.
        if (Saves[index] != null)
        {
            LoadingUpSaveFile(Saves[index]);
        }
    }

    public static void LoadSave(string consoleName)
    {
        // The id -1 is never used, because a non-empty name takes precedence in TryLoad.
        TryLoad(-1, consoleName, (success, save) =>
        {
            if (save != null)
            {
                LoadingUpSaveFile(save);
            }
        });
    }

    private static void LoadingUpSaveFile(GameSave save)
    {
        save.Load();
    }

    public static void SaveSettings(string text, Action<bool> callback)
    {
        TrySaveSettings(text, callback);
    }

    /// <summary>
    /// Reads the slot 0 file as Base64 text and, if it decodes and deserializes, rewrites it as raw
    /// binary. A file that is already binary fails the decoding, and the exception is swallowed, so
    /// running this on every start leaves binary saves as they are.
    /// </summary>
    private static void ConvertSaves()
    {
        string path = GetSavePath("0");

        if (File.Exists(path))
        {
            var bf = new BinaryFormatter();
            var vectorSurrogate = new Vector3SerializationSurrogate();
            var surrogateSelector = new SurrogateSelector();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vectorSurrogate);

            bf.SurrogateSelector = surrogateSelector;
            bf.Binder = new SaveTypesBinder();
            GameSave save = null;

            try
            {
                using (var memStream = new MemoryStream(Convert.FromBase64String(File.ReadAllText(path))))
                {
                    save = (GameSave)bf.Deserialize(memStream);
                }

                // Writes to the path for the stored save's Id, which is the same file when that Id
                // is "0".
                Save(save, "", (success) =>
                {
                });

                Debug.Log("PC save updated from text to binary format.");
            }
            catch (Exception e)
			{
			}
		}
	}

    /// <summary>
    /// The settings text is serialized as a single string object. The catch covers only exceptions
    /// thrown before PlatformManager.Save returns.
    /// </summary>
    private static void TrySaveSettings(string text, Action<bool> callback)
    {
        string path = GetSavePathSettings();
        DebugService.Log("Saving save settings: " + path);

        try
        {
            var bf = new BinaryFormatter();
            var vectorSurrogate = new Vector3SerializationSurrogate();
            var surrogateSelector = new SurrogateSelector();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vectorSurrogate);

            bf.SurrogateSelector = surrogateSelector;

            using (var memStream = new MemoryStream())
            {
                bf.Serialize(memStream, text);
                PlatformManager.instance.Save(memStream.ToArray(), path, (success) =>
                {
                    Debug.Log("File saving complete. (" + success + ")");
                    callback(success);
                });
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error saving file. (" + e.Message + ")");
            callback(false);
        }

        // Logged whether or not the save succeeded.
        DebugService.Log("Saving settings file.");
    }

    
    /// <summary>
    /// Always returns null; the result comes only through the callback. A missing file gives (true,
    /// ""), data that cannot be read gives (false, ""), and an exception before the platform load
    /// gives (false, null).
    /// </summary>
    public static string LoadSettings(Action<bool, string> callback)
    {
        string path = GetSavePathSettings();

        try
        {
            var bf = new BinaryFormatter();
            var vectorSurrogate = new Vector3SerializationSurrogate();
            var surrogateSelector = new SurrogateSelector();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vectorSurrogate);

            bf.SurrogateSelector = surrogateSelector;
            bf.Binder = new SaveTypesBinder();

            // bf is captured by the callback, so it stays usable if the platform calls back later.
            PlatformManager.instance.Load(path, (success, dataBytes) =>
            {
                string settings = "";
                if (dataBytes == null)
                {
                    success = true; // considered success since no save existed yet
                }
                else if (success)
                {
                    try
                    {
                        Debug.Log("Loading settings file settings.st " + settings);

                        using (var memStream = new MemoryStream(dataBytes))
                        {
                            settings = (string)bf.Deserialize(memStream);
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Error loading file. settings.st " + e.Message);
                        success = false;
                    }
                }
                else
                {
                    Debug.Log("Error loading file. settings.st");
                }
                callback(success, settings);
            });
        }
        catch (Exception e)
        {
            Debug.Log("Error loading file. (" + e.Message + ")");
            callback(false, null);
        }
        return null;
    }

    private static string GetSavePath(string id)
	{
        // For example, id "0" with a persistent path "/data" gives "/data/SavegameData_0.hbf".
        return string.Format("{0}/SavegameData_" + id + ".hbf", PersistentDataPath);
    }

    private static string GetConsoleCommanderSavePath(string name)
    {
        // For example, the name "intro" gives "<streamingAssets>/Saves/DD1/intro.hbf".
        return string.Format("{0}/Saves/DD1/" + name + ".hbf", StreamingAssetsPath);
    }

    private static string GetSavePathSettings()
	{
        return string.Format("{0}/settings.st", PersistentDataPath);
    }

    /// <summary>
    /// A non-empty name picks the streaming-assets path; otherwise the save's own Id picks the
    /// numbered file. Writing needs no Binder, because only reading resolves type names.
    /// </summary>
    private static void Save(GameSave newData, string optionalName, Action<bool> callback)
	{
        string path = "";

        if (optionalName != "")
		{
            path = GetConsoleCommanderSavePath(optionalName);
        }
		else
		{
            path = GetSavePath(newData.Id);
        }

        DebugService.Log("Saving save file: " + path);
        try
        {
            var bf = new BinaryFormatter();
            var vectorSurrogate = new Vector3SerializationSurrogate();
            var surrogateSelector = new SurrogateSelector();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vectorSurrogate);

            bf.SurrogateSelector = surrogateSelector;

            using (var memStream = new MemoryStream())
            {
                bf.Serialize(memStream, newData);
                PlatformManager.instance.Save(memStream.ToArray(), path, (success) =>
                {
                    Debug.Log("File saving complete. (" + success + ")");
                    callback(success);
                });
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error saving file. (" + e.Message + ")");
            callback(false);
        }
    }

    /// <summary>
    /// The path is chosen by precedence: a name first, then overridePath, then the numbered slot.
    /// The callback gets (true, null) for a missing file, (false, null) for unreadable data or an
    /// early exception, and (true, save) on success.
    /// </summary>
    private static void TryLoad(int id, string optionalName, Action<bool, GameSave> callback, string overridePath = "")
	{
        string path = "";
        GameSave save = null;

        bool fromStreamingAssets = false;

        if (optionalName != "")
		{
            path = GetConsoleCommanderSavePath(optionalName);
            fromStreamingAssets = true;
        }
		else
		{
            if(overridePath == "")
			{
                path = GetSavePath(id.ToString());
            }
			else
			{
                path = overridePath;
            }
        }

        try
        {
            var bf = new BinaryFormatter();
            var vectorSurrogate = new Vector3SerializationSurrogate();
            var surrogateSelector = new SurrogateSelector();
            surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vectorSurrogate);

            bf.SurrogateSelector = surrogateSelector;
            bf.Binder = new SaveTypesBinder();

            // Named saves are read straight from disk with File.ReadAllBytes, bypassing
            // PlatformManager, so this branch always answers synchronously.
            if (fromStreamingAssets)
            {
                if (!File.Exists(path))
                {
                    Debug.LogError("Streaming assets save not found");
                    callback(false, null);
                    return;
                }

                using (var memStream = new MemoryStream(File.ReadAllBytes(path)))
                {
                    save = (GameSave)bf.Deserialize(memStream);
                }
                callback(true, save);
            }
            else
            {
                PlatformManager.instance.Load(path, (success, dataBytes) =>
                {
                    if (dataBytes == null)
                    {
                        Debug.Log("dataBytes is null");
                        // Success with a null save lets callers tell "no save yet" apart from a
                        // failed read.
                        success = true; // considered success since no save existed yet
                    }
                    else if (success)
                    {
                        try
                        {
                            using (var memStream = new MemoryStream(dataBytes))
                            {
                                save = (GameSave)bf.Deserialize(memStream);
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.Log("Error loading file. " + path + " " + e.Message);
                            success = false;
                        }
                    }
                    else
                    {
                        Debug.Log("Error loading file. " + path);
                    }
                    callback(success, save);
                });
            }
        }
        catch (Exception e)
        {
            Debug.Log("Error loading file. (" + e.Message + ") " + id);
            callback(false, null);
        }
    }

    /// <summary>
    /// Deletes only the numbered file; Saves[id] keeps whatever it held.
    /// </summary>
    public static void TryDelete(int id, Action<bool> callback)
	{
        string path = GetSavePath(id.ToString());

        PlatformManager.instance.Delete(path, (success) =>
        {
            Debug.Log("File delete complete. (" + success + ")");
            callback(success);
        });
    }

    public static bool CanLoadSave()
	{
        // Saves must already have been assigned by GetSavesFromDisk; otherwise this throws.
        return Saves[0] != null;
    }

	/// <summary>
	/// Restoring broken Glamping saves on Mac and making sure Salami saves aren't overwritten
	/// </summary>
	private static void CheckForOldMacSaves()
	{
        Debug.Log("MAC SAVE FIX: Preparing");
        GameSave glampSave = null;

        // See if the glamping save is working
        TryLoad(0, "", (success, save) =>
		{
			if (success)
			{
				glampSave = save;
			}
		});

		// glampSave is read right after TryLoad returns, so this check depends on the load
		// callback having already run, as it does with StandalonePlatformManager.
		if(glampSave == null)
		{
            Debug.Log("MAC SAVE FIX: No Glamping Save");
            // If its not working, check the salami save
            GameSave salamiSave = null;

			string salamiSavePath = Application.persistentDataPath;
			// If the folder name is not found in the path, Replace returns the path unchanged.
			salamiSavePath = salamiSavePath.Replace("The-Ghost-of-Glamping", "The-Secret-Salami/SavegameData_0.hbf");
            Debug.Log("MAC SAVE FIX: " + salamiSavePath);

            TryLoad(0, "", (success, save) =>
			{
				if (success)
				{
					salamiSave = save;
				}
			}, salamiSavePath);

			// If we found a salami save
			if (salamiSave != null)
			{
                Debug.Log("MAC SAVE FIX: Salami Save Found");
                // There should only be one instance saved in the salami save
                if (salamiSave.InstanceSaves.ContainsKey("DD2_Bedroom"))
				{
                    // Overwrite the glamping save with the salami save
                    Debug.Log("MAC SAVE FIX: Copying Glamp Salami Save");
                    // Copies the file byte for byte over slot 0, replacing it, without going
                    // through PlatformManager.
                    File.Copy(salamiSavePath, GetSavePath("0"), true);
				}
			}
		}
	}

    /// <summary>
    /// Lets a save file name only the types a save is made of: the game's own, Vector3, strings and
    /// primitives, and the lists, sets and dictionaries of them. Any other type stops the load.
    /// </summary>
    private class SaveTypesBinder : SerializationBinder
    {
        /// <summary>
        /// Generic definitions that may appear. GenericEqualityComparer`1 is the default comparer
        /// that Dictionary and HashSet serialize with their entries, so it must resolve as well.
        /// </summary>
        private static readonly Type[] Collections = { typeof(List<>), typeof(HashSet<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), Type.GetType("System.Collections.Generic.GenericEqualityComparer`1") };

        public override Type BindToType(string assemblyName, string typeName)
        {
            // A name that does not resolve gives null and is rejected like a disallowed type.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !Allowed(type))
            {
                throw new SerializationException("A save can't hold the type " + typeName);
            }
            return type;
        }

        private static bool Allowed(Type type)
        {
            if (type.IsArray)
            {
                // Arrays are judged by their element type, so int[] achievementProgress passes
                // because int is primitive.
                return Allowed(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                // Every type argument is checked recursively. For example, Dictionary<string,
                // List<bool>> passes: Dictionary<,> is listed, string is allowed, and List<bool>
                // is listed with a primitive argument.
                return Array.IndexOf(Collections, type.GetGenericTypeDefinition()) >= 0 && Array.TrueForAll(type.GetGenericArguments(), Allowed);
            }
            // Types from the game's own assembly pass unless they derive from UnityEngine.Object,
            // so MonoBehaviours and ScriptableObjects can never be named.
            return type.IsPrimitive || type == typeof(string) || type == typeof(Vector3) || (type.Assembly == typeof(GameSave).Assembly && !typeof(UnityEngine.Object).IsAssignableFrom(type));
        }
    }
}
