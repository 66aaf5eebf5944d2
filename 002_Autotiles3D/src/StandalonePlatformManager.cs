/*
 * Implements PlatformManager on the local file system, treating every name as a full path. Each
 * operation runs synchronously and calls its callback before returning, so SaveService code that
 * reads a result right after the call sees it. Save keeps the previous file as a .backup copy
 * before overwriting it. A missing file counts as a successful load of null bytes and as a
 * successful delete.
 */
using System;
using System.IO;

using UnityEngine;

public class StandalonePlatformManager : PlatformManager
{
	public override bool ShouldBeActive()
	{
		return true;
	}

	public override void Initialise()
	{
		base.Initialise();
	}

	// Returns true if some data exists for the specified data key
	public override bool HasData(string fullpath)
	{
		return System.IO.File.Exists(fullpath);
	}

	/// <summary>
	/// A null callback is allowed everywhere in this class and just skips the reply.
	/// </summary>
	public override void Load(string fullpath, Action<bool, byte[]> callback)
	{
		if (HasData(fullpath) == false)
		{
			if (callback!=null)
				callback(true, null); // considered success loading non-existent files
			return;
		}

		byte[] data;
		FileStream fs = new FileStream(fullpath, FileMode.Open);

		// The buffer is sized to the whole file, so the bytes are read in one call.
		data = new byte[fs.Length];
		fs.Read(data, 0, (int)fs.Length);

		fs.Close();

		if (callback != null)
		{
			callback(true, data);
		}
	}

	public override void Save(byte[] saveData, string fullpath, Action<bool> callback)
	{
        try
        {
            // For example, "settings.st" is copied to "settings.st.backup", replacing any older
            // backup. If the copy fails the error is only logged and the save still goes ahead.
            if ( File.Exists ( fullpath ) )
            {
                File.Copy ( fullpath, fullpath + ".backup", true) ;
            }
        }
        catch
        {
            Debug.LogError ("Failed to make backup!");
        }

		// FileMode.Create truncates or creates the file. Exceptions from opening or writing reach
		// the caller, where SaveService's try reports false.
		FileStream fs = new FileStream(fullpath, FileMode.Create);

		try
		{
			fs.Write(saveData, 0, saveData.Length);
		}
		finally
		{
			fs.Close();
		}

		// Reached only when the write did not throw, so the callback is never given false.
		if (callback != null)
		{
			callback(true);
		}
	}

	public override bool DirectoryExists(string path)
	{
		return Directory.Exists(path);
	}

	public override bool CreateDirectory(string dirname)
	{
		// Directory.CreateDirectory also creates any missing parent folders. The method returns
		// true either way.
		if (Directory.Exists(dirname) == false)
		{
			Debug.LogWarning("Saving file: path <" + dirname + "> does not exist yet");
			Directory.CreateDirectory(dirname);
		}
		return true;
	}

	public override void Delete(string fullpath, Action<bool> callback)
	{
		if (HasData(fullpath) == false)
		{
			if (callback != null)
				callback(true); // considered success deleting non-existent files
			return;
		}
		File.Delete(fullpath);
		if (callback != null)
		{
			callback(true);
		}
	}

    public override bool OpenURL(string url)
    {
        Application.OpenURL(url);
        return true;
    }

}
