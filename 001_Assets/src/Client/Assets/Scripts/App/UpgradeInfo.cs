/*
 * Serializable data records for a version upgrade. UpgradeInfo holds the current version, an
 * install URL and a list of version steps, each with a detail URL. VersionUpgradeInfo lists the
 * files for one step.
 */
using System.Collections.Generic;

[System.Serializable]
public class UpgradeFileInfo
{
	public string FileName;

	public int FileSize;

	public string URL;

	public string StorePath;

	public UpgradeFileInfo()
	{
	}

	public UpgradeFileInfo(string fileName, int fileSize, string url, string storePath)
	{
		FileName = fileName;
		FileSize = fileSize;
		URL = url;
		StorePath = storePath;
	}
}

[System.Serializable]
public class VersionUpgradeInfo
{
	public string Original_Version;

	public string Upgrade_Version;

	public List<UpgradeFileInfo> FileList;

	/// <summary>
	/// Stored as its own field, so nothing here keeps it equal to the sum of FileList sizes.
	/// </summary>
	public int TotalSize;
}

[System.Serializable]
public class VersionUpgradeMainInfo
{
	public string Original_Version;

	public string Upgrade_Version;

	public string DetailURL;
}

[System.Serializable]
public class UpgradeInfo
{
	public string Current_Version;

	public List<VersionUpgradeMainInfo> VersionList;

	public string InstallURL;
}
