/*
 * Plain data for a timed mission: what it is (index, sort, type, value) and its runtime state.
 */
using System;
using UnityEngine;

/// <summary>
/// Time mission.
/// </summary>
public class TimeMission
{
	//time mission interface
	public int m_MissionIdx;
	public string m_MssionSort;
	public string m_MissionType;
	public int m_MissionValue;

	//inner value 
	public bool m_MissionComplete = false;
	/// <summary>
	/// new DateTime() is DateTime.MinValue, so an unset start or end time reads as that minimum.
	/// </summary>
	public DateTime m_MissionStartTime = new DateTime();
	public DateTime m_MissionEndTime = new DateTime();
	public TimeSpan m_MissionRemainingTime = TimeSpan.Zero;
	public long m_MissionCarID = 0;
}
