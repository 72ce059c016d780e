// Stand-in for the Google Play OBB Downloader plugin (GooglePlayDownloader): on the Android stand-in
// (Application.platform == Android) the expansion folder is Android/obb/<identifier> under an
// "external storage" folder in Application.persistentDataPath, and FetchOBB "downloads" the main
// expansion file by writing a small file where GetMainOBBPath looks. Off Android there is no
// expansion storage and nothing is fetched.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	/// <summary>The app's version code, which names the main expansion file.</summary>
	public static int VersionCode = 1;

	public static bool RunningOnAndroid()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	private static string PackageName
	{
		get { return string.IsNullOrEmpty(Application.identifier) ? "app" : Application.identifier; }
	}

	/// <summary>The folder of the expansion files; null off Android (no external storage).</summary>
	public static string GetExpansionFilePath()
	{
		if (!RunningOnAndroid())
			return null;
		return Path.Combine(Application.persistentDataPath, "external", "Android", "obb", PackageName);
	}

	private static string MainOBBFileName
	{
		get { return "main." + VersionCode + "." + PackageName + ".obb"; }
	}

	/// <summary>The main expansion file in the folder, or null while it is not there.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath))
			return null;
		string path = Path.Combine(expansionFilePath, MainOBBFileName);
		return File.Exists(path) ? path : null;
	}

	/// <summary>Fetches the main expansion file: writes a small one into the expansion folder.</summary>
	public static void FetchOBB()
	{
		string folder = GetExpansionFilePath();
		if (folder == null)
			return;
		Directory.CreateDirectory(folder);
		File.WriteAllText(Path.Combine(folder, MainOBBFileName), "main expansion file " + VersionCode + " of " + PackageName + "\n");
	}
}
