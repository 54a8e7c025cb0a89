// Stand-in for the game's Google Play games manager (not the plug-in's code): a plain sign-in service that signs in the machine's local user
// and records achievements and the leaderboard score; nothing goes to the internet.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePlayManager
{
	public bool bLogin;
	public bool m_LeaderBoardWriteComplete;

	/// <summary>
	/// The achievements unlocked so far, each once, in order.
	/// </summary>
	public List<AchievementsId> m_UnlockedAchievements = new List<AchievementsId>();

	/// <summary>
	/// The last score reported to the leaderboard.
	/// </summary>
	public long m_LeaderBoardScore;

	string m_UserName;
	Texture2D m_UserImage;

	public void Init()
	{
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
	/// Calls back with true when signed in, as a save to the cloud would; the data is not kept.
	/// </summary>
	public void SaveToCloud(byte[] data, Action<bool> callback)
	{
		if (callback != null)
			callback(bLogin);
	}
}
