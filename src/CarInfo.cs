/*
 * Holds one car's data in plain public fields: its IDs, scene transforms, part names, wheels,
 * stats, tuning state, mission progress and play points.
 */
using System;
using UnityEngine;

public class CarInfo
{
	public long m_UID = 0;
	public int m_Idx = 0;
	public bool m_SelectCar;
	public Transform m_Car;
	public string m_CarType;
	public string m_PrefabName;
	public string m_CarColor;
	public CarParts m_CarParts = new CarParts();
	public CarPartsName m_CarPartsName = new CarPartsName();
	public CarWheels m_CarWheels = new CarWheels();
	public CarStat m_CarStat = new CarStat();
	public CarPartsConnection m_CarParPartsConnection;
	public CarTune m_CarTune = new CarTune();
	public int m_TuneLevel = 1;
	public int m_TuneLevelExp = 0;							//개조 경험치
	public bool m_MissionProgress = false;
	public bool m_MissionComplete = false;					//complete or not
	public int m_MissionNumber = 0;							//mission count
	public int m_CarPlayPoint = 0;
	/// <summary>
	/// new DateTime() equals DateTime.MinValue.
	/// </summary>
	public DateTime m_CarPlayPointLastGenTime = new DateTime();
}
