/*
 * Plain player record; unlisted ints start at zero and both DateTime fields start at
 * DateTime.MinValue.
 */
using UnityEngine;
using System;

public class UserInfo
{
	public string m_Username = "Player";
	public int m_LoginCount = 0;
	public int m_CarCount;
	public int m_Gold;
	public int m_Ruby;
	public int m_BestScore = 0;
	public int m_UserLevel;
	public int m_UserLevelExp = 0;
	public int m_UserPlayPoint;
	public DateTime m_UserPlayPointLastGenTime;
	public int m_UserCarportLevel;
	public DateTime m_LastLoginTime;
	public int m_TotalLoginCount = 0;
}
