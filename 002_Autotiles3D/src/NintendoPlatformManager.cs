/*
 * Answers the platform hooks with fixed values and no storage: ShouldBeActive returns false, so
 * PlatformLoader never selects it. Save reports success without storing anything, Load and Delete
 * do not call their callbacks, HasData and DirectoryExists return true, and CreateDirectory and
 * OpenURL return false.
 */
using UnityEngine;

public class NintendoPlatformManager : PlatformManager
{
	public override bool ShouldBeActive()
	{
		return false;
	}

	public override void Initialise()
	{
	}

	public void Shutdown()
	{
	}

	public override void Delete(string filename, System.Action<bool> callback)
	{
	}

	public void RenameFile(string oldFilename, string newFilename)
	{
	}

	public override bool HasData(string filename)
	{
		return true;
	}

	public override void Save(byte[] saveData, string filename, System.Action<bool> callback)
    {
        bool success = true;

        callback?.Invoke(success);
    }

	public override void Load(string filename, System.Action<bool, byte[]> callback)
	{
	}

	public override bool DirectoryExists(string path)
	{
		return true;
	}

    public override bool CreateDirectory(string dirname)
	{
		return false;
	}

	public override string GetPersistentDataPath()
	{
		return "";
	}

	public override string GetSystemLanguage()
	{
        return "en";
	}

	public override bool ShowGameExitOption()
	{
		return false;
	}

	public override bool OpenURL(string url)
	{
		return false;
	}
	
	public override string GetSaveContainerName()
	{
		return "dd1_saves";
	}
}
