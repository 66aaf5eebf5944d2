/*
 * Windows Store version of PlatformManager that is never active and reports no stored data. Save,
 * Load, Delete and UnlockAchievement have empty bodies, so their callbacks are never called. The
 * directory checks and OpenURL return true without acting. The two operation flags start false and
 * nothing here changes them.
 */
using System;

using UnityEngine;

public class WindowsStorePlatformManager : PlatformManager
{
	private bool m_aGameSaveOperationIsActive=false;
	private bool m_aGameInitOperationIsActive=false;
	
	public bool GameSaveOperationIsActive { get { return this.m_aGameSaveOperationIsActive; } }
	public bool GameInitOperationIsActive { get { return this.m_aGameInitOperationIsActive; } }
	
	public override bool ShouldBeActive()
	{
		return false;
	}

	public override string GetUsername()
	{
		return "";
	}

	/// <summary>
	/// Always false, so code that checks HasData first treats every save as absent.
	/// </summary>
	public override bool HasData(string blobname)
	{
		return false;
	}

	public override void Save(byte[] saveData, string blobname, Action<bool> callback)
	{
	}

	public override void Load(string blobname, Action<bool, byte[]> callback)
	{
	}

	public override void Delete(string blobname, Action<bool> callback)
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

	public override void UnlockAchievement(string sAchievementID)
	{
	}

}
