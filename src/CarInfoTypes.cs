using System;
using UnityEngine;

/// <summary>
/// Car parts.
/// </summary>
public class CarParts
{
	/// <summary>
	/// Every transform here stays null until something assigns it.
	/// </summary>
	public Transform m_Front;
	public Transform m_Side;
	public Transform m_Rear;
	public Transform m_Top;
	public Transform m_Window;
	public Transform m_Wheel;
	public Transform m_NameBoardFront;
	public Transform m_NameBoardRear;
}


/// <summary>
/// Car tune.
/// </summary>
public class CarTune
{
	/// <summary>
	/// Both times start at DateTime.MinValue, so they carry no meaning until a tune sets them.
	/// </summary>
	public DateTime m_TuneStartTime = new DateTime();
	public DateTime m_TuneEndTime = new DateTime();
	public bool m_Tune = false;
	public int m_TunePredictionExp = 0;
	public bool m_TuneEventReservation = false;
	public bool m_TuneUpEvent = false;
	public string m_OldColor;
	/// <summary>
	/// This is a separate instance from CarInfo.m_CarPartsName, so changing the current parts never
	/// alters these names.
	/// </summary>
	public CarPartsName m_CarOldParts = new CarPartsName();
}


/// <summary>
/// Car parts name.
/// </summary>
public class CarPartsName
{
	public string m_Front;
	public string m_Side;
	public string m_Rear;
	public string m_Top;
	public string m_Window;
	public string m_Wheel;
	public string m_NameBoard;
	public string m_NameBoardColor;
	public string m_Pattern;
}


/// <summary>
/// Car wheels.
/// </summary>
public class CarWheels
{
	public Transform m_WheelFL;
	public Transform m_WheelFR;
	public Transform m_WheelRL;
	public Transform m_WheelRR;
}

/// <summary>
/// Car stat.
/// </summary>
public class CarStat
{
	//마찰력
	public int m_FrontFrictionSpeed;
	public int m_SideFrictionSpeed;

	//수평 보정력
	public int m_RestoreHorizontalSpeed;

	//스턴트 보너스
	public int m_StuntScore;

	//엠블렘
	public int m_EmblemScore;
}
