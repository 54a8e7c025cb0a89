/*
 * Holds the player's state and the current race's settings in one instance, reached through
 * SingletonMonoBehaviour<GameManager>.Instance. Most members are plain property pairs over private
 * fields. The user values forward into the m_UserInfo object, so replacing UserInfo (as
 * DataManager.Load does) switches every one of them at once. SetItem, GetItemValue and AddItem map
 * a table item's Type string to one of four UserInfo fields, and AddItem hands car items to the
 * lobby instead. Init clears the per-race fields before a race, and the LINK fields hold scene
 * objects that other code assigns.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The user's state (UserInfo, cars, time missions, items) and the race settings, kept across scenes.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
	// NOMAL_01 and NormalRace are the one track race mode under two names
	public enum GameModeSelector
	{
		NOMAL_01,
		NormalRace = NOMAL_01,
		InfinityRace,
		InfinityVersus,
		TEST,
	}

	#region USER
	/// <summary>
	/// Starts as an empty UserInfo; the UserInfo setter swaps the whole object, and the properties
	/// below read and write whichever object is current.
	/// </summary>
	UserInfo m_UserInfo = new UserInfo();
	/// <summary>
	/// The car in use, kept apart from m_UserCarList; it may be null until set, which AddItem
	/// checks before despawning it.
	/// </summary>
	CarInfo m_UserCar;
	List<CarInfo> m_UserCarList = new List<CarInfo>();
	List<TimeMission> m_UserTimeMissionList = new List<TimeMission>();
	Texture2D m_UserImage;
	string m_UserCarName;

	public UserInfo UserInfo {
		set { m_UserInfo = value; }
		get { return m_UserInfo; }
	}
	/// <summary>
	/// Gold, ruby, exp and play points have getters only; changes to them go through SetItem or
	/// AddItem.
	/// </summary>
	public int UserGold {
		get { return m_UserInfo.m_Gold; }
	}
	public int UserRuby {
		get { return m_UserInfo.m_Ruby; }
	}
	public int UserLevel {
		set { m_UserInfo.m_UserLevel = value; }
		get { return m_UserInfo.m_UserLevel; }
	}
	public int UserLevelExp {
		get { return m_UserInfo.m_UserLevelExp; }
	}
	public int UserPlayPoint {
		get { return m_UserInfo.m_UserPlayPoint; }
	}
	public DateTime UserPlayPointLastGenTime {
		set { m_UserInfo.m_UserPlayPointLastGenTime = value; }
		get { return m_UserInfo.m_UserPlayPointLastGenTime; }
	}
	public int UserCarportLevel {
		set { m_UserInfo.m_UserCarportLevel = value; }
		get { return m_UserInfo.m_UserCarportLevel; }
	}
	public int UserCarCount {
		set { m_UserInfo.m_CarCount = value; }
		get { return m_UserInfo.m_CarCount; }
	}
	public int LoginCount {
		set { m_UserInfo.m_LoginCount = value; }
		get { return m_UserInfo.m_LoginCount; }
	}
	public int BestSocre {
		set { m_UserInfo.m_BestScore = value; }
		get { return m_UserInfo.m_BestScore; }
	}
	public CarInfo UserCar {
		set { m_UserCar = value; }
		get { return m_UserCar; }
	}
	public List<CarInfo> UserCarList {
		set { m_UserCarList = value; }
		get { return m_UserCarList; }
	}
	public List<TimeMission> UserTimeMissionList {
		set { m_UserTimeMissionList = value; }
		get { return m_UserTimeMissionList; }
	}
	public Texture2D UserImage {
		set { m_UserImage = value; }
		get { return m_UserImage; }
	}
	public string UserCarName {
		set { m_UserCarName = value; }
		get { return m_UserCarName; }
	}
	#endregion

	#region ITEM
	// Sets the user's gold, ruby, exp or play points
	public void SetItem(TBItem item, int value)
	{
		// Matched in lower case, so "Gold" and "gold" name the same item; any other type leaves
		// the user unchanged.
		switch(item.Type.ToLower())
		{
		case "gold":		m_UserInfo.m_Gold = value;				break;
		case "ruby":		m_UserInfo.m_Ruby = value;				break;
		case "exp":			m_UserInfo.m_UserLevelExp = value;		break;
		case "playpoint":	m_UserInfo.m_UserPlayPoint = value;		break;
		}
	}

	// Adds to the user's gold, ruby, exp or play points (false, and nothing changes, when it would go below zero);
	// a car item gives the car of that index through the lobby
	public bool AddItem(TBItem item, int value, LobbyController lobby = null)
	{
		string type = item.Type.ToLower();
		// A car item's value is the car index passed to SpawnNewCar, not an amount; without a
		// lobby nothing is spawned and false is returned.
		if(type == "car")
		{
			if(lobby == null)
				return false;
			// Clears m_SelectCar on every owned car and removes the current car's object before
			// the new car is spawned.
			for(int i = 0; i < m_UserCarList.Count; i++)
			{
				m_UserCarList[i].m_SelectCar = false;
			}
			if(m_UserCar != null)
				lobby.m_CarSpawner.DespawnCar(m_UserCar);
			lobby.SpawnNewCar(value, false);
			return true;
		}
		// For example, gold 50 with value -80 gives -30, so the result is false and nothing
		// changes; with -30, gold becomes 20. A type that GetItemValue doesn't know reads as 0, so
		// a non-negative value returns true while SetItem changes nothing.
		if(GetItemValue(item) + value < 0)
			return false;
		SetItem(item, GetItemValue(item) + value);
		return true;
	}

	public int GetItemValue(TBItem item)
	{
		switch(item.Type.ToLower())
		{
		case "gold":		return m_UserInfo.m_Gold;
		case "ruby":		return m_UserInfo.m_Ruby;
		case "exp":			return m_UserInfo.m_UserLevelExp;
		case "playpoint":	return m_UserInfo.m_UserPlayPoint;
		}
		// Unknown types count as 0, which AddItem relies on for its below-zero check.
		return 0;
	}
	#endregion

	#region RACE
	float m_ActionPointPerSecond;
	float m_ComboTime;
	float m_ComboScore;
	float m_EmblemScore = 100f;
	Vector3 m_StuntRotationCorrection;
	List<ActionPoint> m_FlipPointRatioX = new List<ActionPoint>();
	List<ActionPoint> m_FlipPointRatioY = new List<ActionPoint>();
	List<ActionPoint> m_FlipPointRatioZ = new List<ActionPoint>();
	float m_AddStuntScoreRatioInLevel = 1f;
	float m_AddEmblemScoreRatioInLevel = 1f;
	float m_MultipleRatio;
	int m_CurrLap = 1;
	int m_TargetLap = 3;
	int m_GoalTargetScore;
	float m_TotalScore;
	bool m_SocialEvent;
	bool m_NewRecordBestScore;
	GAMESTATE m_GameState = GAMESTATE.IDLE;
	GameModeSelector m_GameMode = GameModeSelector.NOMAL_01;

	public float ActionPointPerSecond {
		set { m_ActionPointPerSecond = value; }
		get { return m_ActionPointPerSecond; }
	}
	public float ComboTime {
		set { m_ComboTime = value; }
		get { return m_ComboTime; }
	}
	public float ComboScore {
		set { m_ComboScore = value; }
		get { return m_ComboScore; }
	}
	public float EmblemScore {
		set { m_EmblemScore = value; }
		get { return m_EmblemScore; }
	}
	public Vector3 StuntRotationCorrection {
		set { m_StuntRotationCorrection = value; }
		get { return m_StuntRotationCorrection; }
	}
	public List<ActionPoint> FlipPointRatioX {
		set { m_FlipPointRatioX = value; }
		get { return m_FlipPointRatioX; }
	}
	public List<ActionPoint> FlipPointRatioY {
		set { m_FlipPointRatioY = value; }
		get { return m_FlipPointRatioY; }
	}
	public List<ActionPoint> FlipPointRatioZ {
		set { m_FlipPointRatioZ = value; }
		get { return m_FlipPointRatioZ; }
	}
	public float AddStuntScoreRatioInLevel {
		set { m_AddStuntScoreRatioInLevel = value; }
		get { return m_AddStuntScoreRatioInLevel; }
	}
	public float AddEmblemScoreRatioInLevel {
		set { m_AddEmblemScoreRatioInLevel = value; }
		get { return m_AddEmblemScoreRatioInLevel; }
	}
	public float MultipleRatio {
		set { m_MultipleRatio = value; }
		get { return m_MultipleRatio; }
	}
	public int CurrLap {
		set { m_CurrLap = value; }
		get { return m_CurrLap; }
	}
	public int TargetLap {
		set { m_TargetLap = value; }
		get { return m_TargetLap; }
	}
	public int GoalTargetScore {
		set { m_GoalTargetScore = value; }
		get { return m_GoalTargetScore; }
	}
	public float TotalScore {
		set { m_TotalScore = value; }
		get { return m_TotalScore; }
	}
	public bool SocialEvent {
		set { m_SocialEvent = value; }
		get { return m_SocialEvent; }
	}
	public bool NewRecordBestScore {
		set { m_NewRecordBestScore = value; }
		get { return m_NewRecordBestScore; }
	}
	public GAMESTATE GameState {
		set { m_GameState = value; }
		get { return m_GameState; }
	}
	public GameModeSelector GameMode {
		set { m_GameMode = value; }
		get { return m_GameMode; }
	}

	// Before a race: resets what each race changes (InfinityRace sets its own mode in Awake)
	public void Init()
	{
		// Leaves m_TargetLap, the combo, flip and ratio settings and m_NewRecordBestScore as they
		// were, so those carry over to the next race unless something sets them again.
		m_GameMode = GameModeSelector.NOMAL_01;
		m_GameState = GAMESTATE.IDLE;
		m_CurrLap = 1;
		m_MultipleRatio = 0f;
		m_TotalScore = 0f;
		m_SocialEvent = false;
	}

	// Best score to the leaderboard; the lobby shows the leaderboard once it is written
	public IEnumerator SetLeaderBoard(int score)
	{
		// As an iterator, none of this runs until the coroutine is started or stepped; the score
		// is reported and the flag set on its first step, before the one-frame yield.
		Singleton<GooglePlayManager>.Instance.ReportScore(score);
		m_NewRecordBestScore = true;
		yield return null;
	}
	#endregion

	#region LINK
	/// <summary>
	/// References to scene objects; this class never assigns them itself, so each stays null until
	/// the code owning the object sets it.
	/// </summary>
	GameController m_GameController;
	LobbyController m_LobbyController;
	Camera m_MainCamera;
	WayPointCreater m_WayCreater;

	public GameController GameController {
		set { m_GameController = value; }
		get { return m_GameController; }
	}
	public LobbyController LobbyController {
		set { m_LobbyController = value; }
		get { return m_LobbyController; }
	}
	public Camera MainCamera {
		set { m_MainCamera = value; }
		get { return m_MainCamera; }
	}
	public WayPointCreater WayCreater {
		set { m_WayCreater = value; }
		get { return m_WayCreater; }
	}
	#endregion
}
