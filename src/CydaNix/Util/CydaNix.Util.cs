/*
 * Reads single-value settings from text resources loaded with Resources.Load, and writes them to a
 * .txt file of the same name under Application.dataPath/Resources. The language and app-type flags
 * are stored as one digit. The version is stored as three comma-separated fields. The file also
 * stores serializable objects in PlayerPrefs as Base64 text and lazily shares one System.Random.
 */
namespace CydaNix.Util
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Runtime.Serialization.Formatters.Binary;
	using UnityEngine;
	public static class AppLanguage
	{
		public static UnityEngine.Object TextFile
		{
			get
			{
				return Resources.Load("chineseonly") as TextAsset;
			}
		}

		public static LanguageObject ReadLangFile()
		{
			string line1;
			TextAsset asset = Resources.Load("chineseonly") as TextAsset;
			string text = asset.text;

			// Only the first character counts: any digit 1 to 9 gives true, while "0" or a
			// non-digit gives false. Empty text makes Substring throw.
			line1 = text.Substring(0, 1);

			LanguageObject langObject;
			langObject = new LanguageObject();

			int intResult = 0;
			int.TryParse(line1, out intResult);
			langObject.ChineseOnly = intResult > 0 ? true : false;

			return langObject;
		}
		public static void WriteLangFile(LanguageObject vo)
		{
			string saveFilePath = Path.Combine(Application.dataPath, "Resources/chineseonly.txt");
			// Writes 1 or 0 followed by a newline, so the first character is the digit that
			// ReadLangFile checks.
			int intResult = vo.ChineseOnly ? 1 : 0;
			StreamWriter outStream = new System.IO.StreamWriter(saveFilePath);

			outStream.WriteLine(intResult.ToString());
			Debug.Log("Wrote: " + intResult.ToString());

			outStream.Close();
		}

	}
	public static class AppType
	{
		public static UnityEngine.Object TextFile
		{
			get
			{
				return Resources.Load("apptype") as TextAsset;
			}
		}

		public static AppTypeObject ReadTypeFile()
		{
			string line1;
			TextAsset asset = Resources.Load("apptype") as TextAsset;
			string text = asset.text;

			// Same one-character rule as ReadLangFile: "1" marks premium, while "0" or "x" does
			// not.
			line1 = text.Substring(0, 1);

			AppTypeObject appTypeObject;
			appTypeObject = new AppTypeObject();

			int intResult = 0;
			int.TryParse(line1, out intResult);
			appTypeObject.IsPremium = intResult > 0 ? true : false;

			return appTypeObject;
		}
		public static void WriteTypeFile(AppTypeObject vo)
		{
			string saveFilePath = Path.Combine(Application.dataPath, "Resources/apptype.txt");
			int intResult = vo.IsPremium ? 1: 0 ;
			StreamWriter outStream = new System.IO.StreamWriter(saveFilePath);

			outStream.WriteLine(intResult.ToString());
			Debug.Log("Wrote: " + intResult.ToString());

			outStream.Close();
		}

	}

	public static class AppVersion
	{
		public static VersionObject ReadVersionFile()
		{
			TextAsset asset = Resources.Load("version") as TextAsset;
			string vs = asset.text;
			// Expects "version,build,patch". For example, "1.4,27,3" gives Version "1.4",
			// BuildNumber 27 and PatchNumber 3. Fewer than three parts or a non-number throws.
			string[] verSplit = vs.Split(',');
			return new VersionObject()
			{
				Version = verSplit[0],
				BuildNumber = int.Parse(verSplit[1]),
				PatchNumber = int.Parse(verSplit[2])
			};
		}
		public static void WriteVersionFile(VersionObject vo)
		{
			string saveFilePath = Path.Combine(Application.dataPath, "Resources/version.txt");
			StreamWriter outStream = new System.IO.StreamWriter(saveFilePath);

			// Writes the comma layout that ReadVersionFile splits. The newline from WriteLine
			// trails the patch number, and int.Parse accepts it as trailing white space.
			outStream.WriteLine(string.Format("{0},{1},{2}", vo.Version, vo.BuildNumber, vo.PatchNumber));

			outStream.Close();
		}

	}

	public class PlayerPrefsSerializer
	{
		public static BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
		public static void Save(string prefKey, object serializableObject)
		{
			MemoryStream memStream = new MemoryStream();
			PlayerPrefsSerializer.bf.Serialize(memStream, serializableObject);
			// The bytes are Base64-encoded because PlayerPrefs stores them as a string. The object
			// must be serializable by BinaryFormatter.
			string data = System.Convert.ToBase64String(memStream.ToArray());

			PlayerPrefs.SetString(prefKey, data);
		}
		public static object Load(string prefKey)
		{
			string data = PlayerPrefs.GetString(prefKey, string.Empty);

			// A missing key and a key holding an empty string both return null.
			if (data == string.Empty) return null;

			MemoryStream memStream = new MemoryStream(System.Convert.FromBase64String(data));

			return bf.Deserialize(memStream);
		}
	}

	public static class RealRandom
	{
		/// <summary>
		/// Shared by every method below; it is created on first use or replaced by Initalize.
		/// </summary>
		public static System.Random rnd;
		public static void Initalize()
		{
			rnd = GetNewRandomGen();
		}
		public static int Next()
		{
			if (rnd == null)
			{
				Initalize();
			}
			return rnd.Next();
		}
		public static double NextDouble()
		{
			if (rnd == null)
			{
				Initalize();
			}
			return rnd.NextDouble();
		}

		public static int Next(int max)
		{
			if (rnd == null)
			{
				Initalize();
			}
			return rnd.Next(max);
		}

		public static float Next(float max)
		{
			if (rnd == null)
			{
				Initalize();
			}
			// Returns from 0 up to, but not including, max. For example, max 10 and NextDouble
			// 0.25 give 2.5.
			return (float)(rnd.NextDouble() * max);
		}

		public static int Next(int min, int max)
		{
			if (rnd == null)
			{
				Initalize();
			}
			return rnd.Next(min, max);
		}

		public static float Next(float min, float max)
		{
			if (rnd == null)
			{
				Initalize();
			}

			// Scales NextDouble into [min, max): min 2, max 6 and 0.5 give 4.
			return min + (float)rnd.NextDouble() * (max - min);
		}


		public static System.Random GetNewRandomGen()
		{
			return new System.Random();
		}
		/// <summary>
		/// A fixed seed repeats its sequence. Initalize only uses the unseeded overload.
		/// </summary>
		public static System.Random GetNewRandomGen(int seed)
		{
			return new System.Random(seed);
		}
	}
}
