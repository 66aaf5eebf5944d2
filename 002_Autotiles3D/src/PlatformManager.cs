/*
 * Defines the per-platform layer that saving, achievements, sign-in and file paths go through,
 * with one live manager kept in a static field. Subclasses provide storage through Save, Load and
 * Delete, which report back by callback. The virtual defaults log warnings for achievements,
 * accept any user, return an empty username and use Unity's persistent data path. The smaller
 * classes declare minimal types, and PlayStationPlatformManager reports itself inactive and leaves
 * storage calls without effect.
 */
using System;
using System.Globalization;
using UnityEngine;

public abstract class PlatformManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Initialise call. SaveService uses it without a null check, so a manager
	/// must be initialised before SaveService.Setup runs.
	/// </summary>
	public static PlatformManager instance;

	// Determines if the platform manager will create gameobjects and start operation
	public abstract bool ShouldBeActive();

	// Returns true if some data exists for the specified data key
	public abstract bool HasData(string filename);

	public abstract void Save(byte[] saveData, string filename, Action<bool> callback);

	public abstract void Load(string filename, Action<bool, byte[]> callback);

	public abstract bool DirectoryExists(string path);

	public abstract bool CreateDirectory(string dirname);

	public abstract void Delete(string filename, Action<bool> callback);

	public abstract bool OpenURL(string url);

	/// <summary>
	/// The first manager to call this becomes the instance. It is moved to the scene root, because
	/// DontDestroyOnLoad applies only to root objects, and it survives scene loads. Any later
	/// manager destroys its own GameObject, so a duplicate created when a scene reloads disappears.
	/// </summary>
	public virtual void Initialise()
	{
		if (instance == null)
		{
			instance = this;
			transform.SetParent(null);
			DontDestroyOnLoad(gameObject);
			return;
		}
		Destroy(gameObject);
	}

	public virtual float progress { get; protected set; }

	public virtual void UnlockAchievement(string achievementId)
	{
		Debug.LogWarning("Attempted to gain achievement " + achievementId + ", but achievements aren't supported on the selected platform");
	}

	public virtual void ResetAchievement(string achievementId)
	{
		Debug.LogWarning("Attempted to reset achievement " + achievementId + ", but achievements aren't supported on the selected platform");
	}

	public virtual void ShowAchievementUI()
	{
		Debug.LogWarning("Attempted to show the achievement UI, but achievements aren't supported on the selected platform");
	}

	public virtual void SetAchievementProgress(string achievementId, float progress)
	{
		Debug.LogWarning("Attempted to set achievement progress for achievemnet " + achievementId + ", but achievements aren't supported on the selected platform");
	}

	public virtual bool ShowGameExitOption()
	{
		return true;
	}

	/// <summary>
	/// CultureInfo.ToString returns the culture name, such as "en-US", not a display name.
	/// </summary>
	public virtual string GetSystemLanguage()
	{
		return CultureInfo.InstalledUICulture.ToString();
	}

	/// <summary>
	/// Maps Unity's SystemLanguage to two-letter codes; for example, SystemLanguage.German gives
	/// "de". Languages not listed, including Unknown, give null, so a caller must handle null.
	/// </summary>
	private string GetLanguageString(SystemLanguage systemLanguage)
	{
		switch (systemLanguage)
		{
			case SystemLanguage.Afrikaans: return "af";
			case SystemLanguage.Arabic: return "ar";
			case SystemLanguage.Basque: return "eu";
			case SystemLanguage.Belarusian: return "be";
			case SystemLanguage.Bulgarian: return "bg";
			case SystemLanguage.Catalan: return "ca";
			case SystemLanguage.Chinese: return "zh";
			case SystemLanguage.Czech: return "cs";
			case SystemLanguage.Danish: return "da";
			case SystemLanguage.Dutch: return "nl";
			case SystemLanguage.English: return "en";
			case SystemLanguage.Estonian: return "et";
			case SystemLanguage.Faroese: return "fo";
			case SystemLanguage.Finnish: return "fi";
			case SystemLanguage.French: return "fr";
			case SystemLanguage.German: return "de";
			case SystemLanguage.Greek: return "el";
			case SystemLanguage.Hebrew: return "he";
			case SystemLanguage.Hungarian: return "hu";
			case SystemLanguage.Icelandic: return "is";
			case SystemLanguage.Indonesian: return "id";
			case SystemLanguage.Italian: return "it";
			case SystemLanguage.Japanese: return "ja";
			case SystemLanguage.Korean: return "ko";
			case SystemLanguage.Latvian: return "lv";
			case SystemLanguage.Lithuanian: return "lt";
			case SystemLanguage.Norwegian: return "no";
			case SystemLanguage.Polish: return "pl";
			case SystemLanguage.Portuguese: return "pt";
			case SystemLanguage.Romanian: return "ro";
			case SystemLanguage.Russian: return "ru";
			case SystemLanguage.SerboCroatian: return "sr";
			case SystemLanguage.Slovak: return "sk";
			case SystemLanguage.Slovenian: return "sl";
			case SystemLanguage.Spanish: return "es";
			case SystemLanguage.Swedish: return "sv";
			case SystemLanguage.Thai: return "th";
			case SystemLanguage.Turkish: return "tr";
			case SystemLanguage.Ukrainian: return "uk";
			case SystemLanguage.Vietnamese: return "vi";
			default: return null;
		}
	}

	/// <summary>
	/// The default accepts the user at once. It calls both callbacks with true before returning,
	/// and skips any callback that is null.
	/// </summary>
	public virtual bool EngageUser(Action<bool> callbackOnEngaged, Action<bool> callbackOnValidated)
	{
		if (callbackOnEngaged != null)
			callbackOnEngaged(true);
		if (callbackOnValidated != null)
			callbackOnValidated(true);
		return true;
	}

	/// <summary>
	/// GamertagText shows this value, so on platforms that keep this default the text stays empty.
	/// </summary>
	public virtual string GetUsername()
	{
		return "";
	}

	public virtual string GetSaveContainerName()
	{
		return "saves";
	}

	public virtual string GetPersistentDataPath()
	{
		return Application.persistentDataPath;
	}
}

public class SonyGameIntentNotifications
{
	/// <summary>
	/// Starts false, and nothing shown here sets it.
	/// </summary>
	public static bool continueStraightIntoGame = false;
}

public class SonyNpActivities
{
}

public class SonyNpTrophies
{
}
	
/// <summary>
/// Never active. Its storage and achievement methods have empty bodies, and its checks return true
/// without looking at anything.
/// </summary>
public class PlayStationPlatformManager : PlatformManager
{
	public override bool ShouldBeActive()
	{
		return false;
	}

	public override void Initialise()
	{
		base.Initialise();
	}

	public void OnDestroy()
	{
	}
	
	/// <summary>
	/// No body, so the callback is never called.
	/// </summary>
	public override void Delete(string filename, Action<bool> callback)
	{
	}
	
	public void DeleteDirectory(string dirName, Action<bool> callback)
	{
	}
	
	// Returns true if some data exists for the specified data key
	public override bool HasData(string filename)
	{
		// Reports data as present for any name without checking.
		return true;
	}
	
	/// <summary>
	/// Neither Save nor Load here touches storage or calls its callback.
	/// </summary>
	public override void Save(byte[] saveData, string filename, Action<bool> callback)
	{
	}
	
	public override void Load(string filename, Action<bool, byte[]> callback)
	{
	}
	
	public override bool DirectoryExists(string path)
	{
		return true;
	}
	
	public override bool CreateDirectory(string dirname)
	{
		return true;
	}

    public override bool OpenURL(string url)
    {
        return true;
    }

	public override string GetPersistentDataPath()
	{
		// An empty path makes SaveService build paths such as "/settings.st", because Format puts
		// "" before the slash.
		return "";
	}

    public override void UnlockAchievement(string achievementID)
    {
    }

}

/// <summary>
/// Always reports disconnected. playerId is -1 until it is assigned.
/// </summary>
public class GamePad : MonoBehaviour
{
	public int playerId = -1;
	public bool IsConnected { get { return false; } }
}

public class GetScreenShot : MonoBehaviour
{
    private bool doScreenshot = false;

    public byte[] screenShotBytes;

    public bool IsWaiting { get { return doScreenshot; } }

    /// <summary>
    /// Clears the previous bytes and raises the flag that IsWaiting reports. Nothing in this class
    /// fills the bytes or lowers the flag again.
    /// </summary>
    public void DoScreenShot()
    {
        screenShotBytes = null;
        doScreenshot = true;
    }
}

class User
{
}
