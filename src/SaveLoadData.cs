using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;

/// <summary>
/// Keeps the save in one file, written and read through GameSaveData's and LevelData's own
/// ISerializable members.
/// </summary>
public static class SaveLoadData
{
	const string fileName = "SaveData.xml";

	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, fileName); }
	}

	// The enums and the level array travel inside SerializationInfo, so they must be known types.
	static DataContractSerializer Serializer()
	{
		return new DataContractSerializer(typeof(GameSaveData), new Type[] { typeof(GraphicsSettings), typeof(Medal), typeof(LevelData[]) });
	}

	public static void Save(GameSaveData data)
	{
		using (FileStream stream = File.Create(FilePath))
		{
			Serializer().WriteObject(stream, data);
		}
	}

	//A missing or unreadable file gives a fresh save
	public static GameSaveData Load()
	{
		if (!File.Exists(FilePath))
			return new GameSaveData();

		try
		{
			using (FileStream stream = File.OpenRead(FilePath))
			{
				return Serializer().ReadObject(stream) as GameSaveData ?? new GameSaveData();
			}
		}
		catch (Exception)
		{
			return new GameSaveData();
		}
	}
}
