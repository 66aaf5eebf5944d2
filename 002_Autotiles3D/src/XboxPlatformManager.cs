/*
 * Xbox version of PlatformManager that reports itself inactive. Its Initialise is empty, so unlike
 * the base it never sets PlatformManager.instance or survives scene loads. Storage calls have
 * empty bodies and never reply. HasData and the directory checks return true, the persistent path
 * is empty, and the game's exit option is hidden.
 */
using System;

using UnityEngine;
using Febucci;

public class XboxPlatformManager : PlatformManager
{
	/// <summary>
	/// Unity calls this before the splash screen because of the attribute, but its body is empty.
	/// </summary>
	[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSplashScreen)]
	private static void DisableCursor() {
    }
	
	// Determines if the platform manager will create gameobjects and start operation
	public override bool ShouldBeActive()
	{
		return false;
	}

	public override void Initialise()
	{

    }
	
	void Start()
	{
	}

	public void OnDestroy()
	{
	}

	public override void Delete(string blobname, Action<bool> callback)
	{
	}

	// Returns true if some data exists for the specified data key
	public override bool HasData(string blobname)
	{
		return true;
	}

	public override void Save(byte[] saveData, string blobname, Action<bool> callback)
	{
	}
	
	public override void Load(string blobname, Action<bool, byte[]> callback)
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

    public override bool ShowGameExitOption()
    {
        return false;
    }

    /// <summary>
    /// Unlike the base, neither callback is called; only true is returned.
    /// </summary>
    public override bool EngageUser(Action<bool> callbackOnEngaged, Action<bool> callbackOnValidated)
    {
        return true;
    }

    /// <summary>
    /// Calls back with true synchronously. A null callback throws, because it is called without a
    /// check.
    /// </summary>
    public void ValidateUser(Action<bool> callback)
    {
        callback(true);
    }

	/// <summary>
	/// An empty path makes SaveService build paths such as "/SavegameData_0.hbf".
	/// </summary>
	public override string GetPersistentDataPath()
	{
		return "";
	}
	public void UpdateGamerTag()
	{
	}

	public override string GetUsername()
	{
		return "";
	}

	public override void UnlockAchievement(string sAchievementID)
	{
	}

	public void RichPresence_PlayingGame()
	{
	}
}
