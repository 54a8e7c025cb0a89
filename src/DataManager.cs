using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Save and load of the user's data (xml file under Application.persistentDataPath).
/// </summary>
public class DataManager : SingletonMonoBehaviour<DataManager>
{
	public bool m_HaveData = false;				// a save was loaded
	public bool m_NotFoundSaveData = false;		// no save file
	public bool m_NotFoundCloudData = false;	// no cloud save

	/// <summary>
	/// What is saved: the user, the cars (without their scene objects), the time missions and the language.
	/// </summary>
	public class SaveData
	{
		public UserInfo m_UserInfo = new UserInfo();
		public List<CarInfo> m_CarList = new List<CarInfo>();
		public List<TimeMission> m_TimeMissionList = new List<TimeMission>();
		public Language m_Language = Language.us;
	}

	XmlSerializer m_Serializer;
	string m_FilePath;
	DateTime m_StartTime = DateTime.Now;

	XmlSerializer GetSerializer()
	{
		if(m_Serializer == null)
		{
			// the cars' scene objects are not saved
			XmlAttributes ignore = new XmlAttributes();
			ignore.XmlIgnore = true;
			XmlAttributeOverrides overrides = new XmlAttributeOverrides();
			overrides.Add(typeof(CarInfo), "m_Car", ignore);
			overrides.Add(typeof(CarInfo), "m_CarParts", ignore);
			overrides.Add(typeof(CarInfo), "m_CarWheels", ignore);
			overrides.Add(typeof(CarInfo), "m_CarParPartsConnection", ignore);
			m_Serializer = new XmlSerializer(typeof(SaveData), overrides);
		}
		return m_Serializer;
	}

	string GetFilePath(string[] path)
	{
		return Path.Combine(Application.persistentDataPath, Path.Combine(path));
	}

	public bool Load(params string[] path)
	{
		m_FilePath = GetFilePath(path);
		SaveData data = null;
		if(File.Exists(m_FilePath))
		{
			try
			{
				using(StreamReader reader = new StreamReader(m_FilePath))
				{
					data = (SaveData)GetSerializer().Deserialize(reader);
				}
			}
			catch(Exception e)
			{
				Debug.Log("DataManager.Load failed: " + e.Message);
			}
		}
		// a missing or unreadable save: the start goes on as for a new player
		if(data == null)
		{
			m_HaveData = false;
			m_NotFoundSaveData = true;
			m_NotFoundCloudData = true;		// nothing is fetched from a cloud here
			return false;
		}

		SingletonMonoBehaviour<GameManager>.Instance.UserInfo = data.m_UserInfo;
		SingletonMonoBehaviour<GameManager>.Instance.UserCarList = data.m_CarList;
		SingletonMonoBehaviour<GameManager>.Instance.UserTimeMissionList = data.m_TimeMissionList;
		DefaultInfo.m_Language = data.m_Language;
		m_HaveData = true;
		m_NotFoundSaveData = false;
		return true;
	}

	public bool Save(params string[] path)
	{
		SaveData data = new SaveData();
		data.m_UserInfo = SingletonMonoBehaviour<GameManager>.Instance.UserInfo;
		data.m_CarList = SingletonMonoBehaviour<GameManager>.Instance.UserCarList;
		data.m_TimeMissionList = SingletonMonoBehaviour<GameManager>.Instance.UserTimeMissionList;
		data.m_Language = DefaultInfo.m_Language;

		m_FilePath = GetFilePath(path);
		try
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_FilePath));
			using(StreamWriter writer = new StreamWriter(m_FilePath))
			{
				GetSerializer().Serialize(writer, data);
			}
		}
		catch(Exception e)
		{
			Debug.Log("DataManager.Save failed: " + e.Message);
			return false;
		}
		return true;
	}

	// The clock of every timer (play points, tune, time missions): the time at start plus the real time since
	public DateTime GetNowTime()
	{
		return m_StartTime.AddSeconds(Time.realtimeSinceStartup);
	}

	// The clock is the device's own (GetNowTime); nothing here tells a hand-set clock from network time
	public bool IsUsingSystemTime()
	{
		return false;
	}

	// Sends the last saved file to the Google Play cloud save
	public IEnumerator CloudSave()
	{
		if(string.IsNullOrEmpty(m_FilePath) || !File.Exists(m_FilePath))
			yield break;

		bool done = false;
		Singleton<GooglePlayManager>.Instance.SaveToCloud(File.ReadAllBytes(m_FilePath), delegate(bool result)
		{
			Debug.Log("DataManager.CloudSave: " + result);
			done = true;
		});
		while(!done)
		{
			yield return null;
		}
	}
}
