// Stand-in for the game's Google Play games manager (not the plug-in's code): a plain sign-in service that signs in the machine's local user
// and records achievements, the leaderboard score and the cloud save; nothing goes to the internet.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager
{
	public bool bLogin;
	public bool m_Initialized;
	public bool m_LeaderBoardWriteComplete;

	/// <summary>
	/// The achievements unlocked so far, each once, in order.
	/// </summary>
	public List<AchievementsId> m_UnlockedAchievements = new List<AchievementsId>();

	/// <summary>
	/// The last score reported to the leaderboard.
	/// </summary>
	public long m_LeaderBoardScore;

	/// <summary>
	/// The last data saved to the cloud (null when none).
	/// </summary>
	public byte[] m_CloudData;

	string m_UserName;
	Texture2D m_UserImage;

	public void Init()
	{
		m_Initialized = true;
	}

	/// <summary>
	/// Signs in the machine's local user; fails (bLogin stays false) when it has no user name.
	/// </summary>
	public void Login()
	{
		string user = Environment.UserName;
		if (string.IsNullOrEmpty(user))
		{
			Debug.Log("GooglePlay login failed: no local user");
			return;
		}
		m_UserName = user;
		m_UserImage = new Texture2D(100, 100);
		m_UserImage.name = user;
		bLogin = true;
	}

	public string GetUserName()
	{
		return m_UserName;
	}

	public Texture2D GetUserImage()
	{
		return m_UserImage;
	}

	public void ActiveAchievements(AchievementsId id)
	{
		if (!m_UnlockedAchievements.Contains(id))
		{
			m_UnlockedAchievements.Add(id);
			Debug.Log("GooglePlay achievement unlocked: " + id);
		}
	}

	/// <summary>
	/// Posts a score to the leaderboard (what GameManager.SetLeaderBoard calls).
	/// </summary>
	public void ReportScore(long score)
	{
		m_LeaderBoardScore = score;
		m_LeaderBoardWriteComplete = true;
		Debug.Log("GooglePlay leaderboard score: " + score);
	}

	/// <summary>
	/// Shows the leaderboard; true when signed in.
	/// </summary>
	public bool ActiveLeaderBoard()
	{
		if (!bLogin)
			return false;
		Debug.Log("GooglePlay leaderboard: " + m_UserName + " " + m_LeaderBoardScore);
		return true;
	}

	public long GetLeaderBoardScore()
	{
		return m_LeaderBoardScore;
	}

	/// <summary>
	/// Saves the data to the cloud and calls back with true when signed in.
	/// </summary>
	public void SaveToCloud(byte[] data, Action<bool> callback)
	{
		if (bLogin)
			m_CloudData = data;
		if (callback != null)
			callback(bLogin);
	}
}
