namespace CydaNix.Util
{
	/// <summary>
	/// Contents of Resources/chineseonly.txt.
	/// </summary>
	public class LanguageObject
	{
		public bool ChineseOnly { get; set; }
	}

	/// <summary>
	/// Contents of Resources/apptype.txt.
	/// </summary>
	public class AppTypeObject
	{
		public bool IsPremium { get; set; }
	}

	/// <summary>
	/// Contents of Resources/version.txt: "version,build,patch".
	/// </summary>
	public class VersionObject
	{
		public string Version { get; set; }
		public int BuildNumber { get; set; }
		public int PatchNumber { get; set; }
	}
}
