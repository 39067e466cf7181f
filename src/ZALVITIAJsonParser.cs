/*
 * Loads a list of T from JSON files. ParseJsonData first reads .json files from a folder under the
 * persistent data path, newest first, decrypting them if asked. When that folder is missing or
 * empty, it takes the TextAssets from a Resources folder and writes each one through
 * ORJsonSerializer, choosing the file names from the ReserializeSettings. It then calls itself to
 * read the files back. ParseJsonDataWithoutReserialize reads the Resources assets directly and
 * writes nothing.
 */
using System;
using Newtonsoft.Json;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class ZALVITIAJsonParser<T>
{
	/// <summary>
	/// Key passed to OREncryption.DecryptText when encrypted files are read.
	/// </summary>
	const string aesKey = "<AES_KEY_PLACEHOLDER>";

	/// <summary>
	/// Options for the Resources fallback; this is null when built through the shorter
	/// constructors, which pass null.
	/// </summary>
	public ReserializeSettings[] Settings;

	/// <summary>
	/// Uses folderName both as the persistent folder and as the Resources folder.
	/// </summary>
	public ZALVITIAJsonParser(string folderName, string fileName) : this(folderName, folderName, fileName)
	{
	}

	public ZALVITIAJsonParser(string folderName, string resourcesFolderName, string fileName) : this(folderName, resourcesFolderName, fileName, null, null)
	{
	}

	public ZALVITIAJsonParser(string folderName, string resourcesFolderName, string fileName, string serverDataURL, params ReserializeSettings[] settings)
	{
		this.FolderName = folderName;
		this.ResourcesFolderName = resourcesFolderName;
		this.FileName = fileName;
		this.ServerDataURL = serverDataURL;
		this.Settings = settings;
		Debug.Log(string.Format("@ZALVITIAJsonParser ctor:\nFolderName: {0}\nResourcesFolderName: {1}\nFileName: {2}\nServerDataUrl: {3}\nAddDigitsToFileName: {4}",
			this.FolderName,
			this.ResourcesFolderName,
			this.FileName,
			this.ServerDataURL,
			this.Settings));
	}

	string FolderName { get; set; }
	string ResourcesFolderName { get; set; }
	string FileName { get; set; }
	string ServerDataURL { get; set; }

	/// <summary>
	/// Returns null rather than an empty list when no asset is found. Unlike ParseJsonData, null
	/// deserialization results are added to the list.
	/// </summary>
	public virtual List<T> ParseJsonDataWithoutReserialize()
	{
		TextAsset[] jsonList = Resources.LoadAll<TextAsset>(ResourcesFolderName);

		List<T> finalJsons = new List<T>();
		if (jsonList == null || jsonList.Length == 0)
		{
			Debug.LogWarning("ZALVITIADataParser: No json found @ folder : " + FolderName);
			return null;
		}

		for (int i = 0; i < jsonList.Length; i++)
		{
			T newJson = JsonConvert.DeserializeObject<T>(jsonList[i].text);
			finalJsons.Add(newJson);
		}
		return finalJsons;
	}
	public virtual List<T> ParseJsonData(bool encrypted)
	{
		List<T> finalJsons = new List<T>();

		if (string.IsNullOrEmpty(FolderName))
		{
			Debug.LogWarning("ZALVITIADataParser: FolderName can't be null or empty!");
			return null;
		}

		// The persistent folder takes precedence; the Resources assets are used only when it does
		// not exist or holds no files.
		string fixedFolderName = AndroidDataPathHelper.persistentDataPathInternal + "/" + FolderName;
		if (Directory.Exists(fixedFolderName) && Directory.GetFiles(fixedFolderName).Length > 0)
		{
			DirectoryInfo dir = new DirectoryInfo(fixedFolderName);
			FileInfo[] files = dir.GetFiles();
			// Sorts by creation time, newest first, which sets the order of the returned list.
			Array.Sort(files, delegate (FileInfo f1, FileInfo f2) { return f2.CreationTime.CompareTo(f1.CreationTime); });

			if (files.Length <= 0)
			{
				Debug.LogError("Filepaths length: 0");
				return null;
			}

			for (int i = 0; i < files.Length; i++)
			{
				string ext = files[i].Extension;
				// An exact, case-sensitive comparison, so a file such as data.JSON is skipped.
				if (!string.Equals(ext, ".json"))
				{
					Debug.Log("Extension : " + ext);
					continue;
				}

				string json = File.ReadAllText(files[i].FullName);
				JsonSerializerSettings jss = new JsonSerializerSettings();

				if (encrypted)
				{
					json = OREncryption.DecryptText(json, aesKey);
				}

				var finaljson = JsonConvert.DeserializeObject<T>(json, jss);

				// Null deserialization results are skipped rather than added to the list.
				if (finaljson == null)
				{
					Debug.Log("Not valid json");
					continue;
				}

				finalJsons.Add(finaljson);
			}

			return finalJsons;
		}

		TextAsset[] jsonList = Resources.LoadAll<TextAsset>(ResourcesFolderName);
		if (jsonList == null || jsonList.Length == 0)
		{
			Debug.LogWarning("ZALVITIADataParser: No json found @ folder : " + FolderName);
			return null;
		}

		for (int i = 0; i < jsonList.Length; i++)
		{
			JsonSerializerSettings jss = new JsonSerializerSettings();

			// Rebuilt from Settings for each asset, so the AddDigitsToFileName added below never
			// changes Settings itself.
			List<ReserializeSettings> reserializesettings = new List<ReserializeSettings>();
			if (this.Settings != null)
			{
				reserializesettings.AddRange(this.Settings);
			}
			var newjson = JsonConvert.DeserializeObject<T>(jsonList[i].text, jss);
			string reserializewithFilename;

			// Check for specific reserialize parameters.
			if (reserializesettings.Contains(ReserializeSettings.ReserializeWithProvidedFilename))
			{
				reserializewithFilename = FileName;
				// Several assets sharing one provided file name would collide, so digits are
				// forced; a single asset keeps the plain name.
				if (jsonList.Length > 1)
				{
					if (reserializesettings == null || !reserializesettings.Contains(ReserializeSettings.AddDigitsToFileName))
					{
						reserializesettings.Add(ReserializeSettings.AddDigitsToFileName);
					}                    
				}
			}
			else
			{
				reserializewithFilename = jsonList[i].name;
			}

			if (reserializesettings.Contains(ReserializeSettings.EncryptWhenReserializing))
			{
				// This also changes the flag for later writes and for the final re-read, so the
				// files written encrypted are decrypted when read back.
				encrypted = true;
			}

			if (reserializesettings.Contains(ReserializeSettings.AddDigitsToFileName))
			{
				// Pads below ten: i = 3 gives "03" and i = 12 gives "12". With FileName "levels"
				// and three assets, the names are levels_00, levels_01 and levels_02.
				string digits = (i >= 10) ? i.ToString() : String.Format("{0}" + i.ToString(), 0);
				ORJsonSerializer<T> jsonSerializer = new ORJsonSerializer<T>();
				jsonSerializer.SerializeData(reserializewithFilename + "_" + digits, this.FolderName, newjson, false, true, encrypted);
			}
			else
			{
				ORJsonSerializer<T> jsonSerializer = new ORJsonSerializer<T>();
				jsonSerializer.SerializeData(reserializewithFilename, this.FolderName, newjson, false, true, encrypted);
			}
		}

		// Parses again with the same flag, expecting the persistent folder to now hold the files
		// just written.
		return ParseJsonData(encrypted);
	}

	/// <summary>
	/// Reads the persistent files as plain text with no decryption.
	/// </summary>
	public virtual List<T> ParseJsonData()
	{
		return ParseJsonData(false);
	}
}
