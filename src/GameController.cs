/*
 * Runs one race session for the player's car. In Start it reads tuning strings from TableManager
 * into GameManager, builds the in-game UI from a Resources prefab, wires its buttons to this
 * object's methods by name, spawns and tunes the car, and then moves to READY. Update mirrors the
 * state to GameManager and calls Play every frame, and Play acts as a state machine over READY,
 * PLAY, RESET and END. During PLAY a stunt starts when FlipControl flags one, builds score while
 * the flip button is held in the air, and is scored on landing from the car's angle. LateUpdate
 * drives the countdown bar and switches to END when time runs out. The score label rises smoothly
 * through coroutines that are started and stopped by their string names.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using ICSharpCode.SharpZipLib;
using UnityEngine.Advertisements;
using GameAnalyticsSDK;

/// <summary>
/// Sits on a scene object alongside a CameraControl reference; the car, UI and track references are
/// filled at runtime by the setup methods called from Start.
/// </summary>
public class GameController : MonoBehaviour {
	
	/// <summary>
	/// Component on the instantiated UI prefab; every other UI field below is copied from it in
	/// GameUISetting.
	/// </summary>
	private UI_Frame_Game	m_UI_FrameGame;
	/// <summary>
	/// Prefab name that GameUISetting loads from "UI/" under Resources.
	/// </summary>
	public string m_GameMainUI = "UI_Frame_Game";
	
	public string 		m_UserCarName;
	public Transform 	m_Track;
	public Transform 	m_UserCar;	
	public WayPointCreater m_WayPoint;
	
	public List<VehicleWaypoint> m_ResponPoints;
	
	public List<VehicleWaypoint> m_AIWayPoints;	
	
	public 	CameraControl m_CameraController;
	
	public 	VehicleParent m_CarController;
	
	/// <summary>
	/// Set on any steer or flip press and cleared on release.
	/// </summary>
	private bool 	m_UIInputting;
	
	private GameObject	m_UIMyScoreGroup;
	private GameObject	m_UIActionScoreLabelGroup;
	private GameObject	m_UIActionScoreLabelGroup2;
	
	private GameObject	m_UIMultipleRatioGroup;
	
	private GameObject	m_UIComboGroup;
	
	private UILabel		m_UIMyScoreLabel;
	private UILabel		m_UIGoalScoreLabel;
	private UILabel[]	m_UIActionScoreLabels;
	private UILabel[]	m_UIActionScoreLabels2;
	private UILabel[]	m_UIMultipleRatios;
	
	private UILabel[]	m_UIComboLabels;
	
	/// <summary>
	/// Displayed score. It climbs toward m_MyScoreTarget one ScoreUp tick at a time, so it can
	/// briefly lag the target or hold a fractional part.
	/// </summary>
	private float  		m_MyScore;
	/// <summary>
	/// Last value written to the main score label, so the label text is rebuilt only when m_MyScore
	/// has changed.
	/// </summary>
	private float   	m_CurrLabelScore;
	private int   		m_MyScoreTarget;
	
	private int   		m_GoalScore;
	
	/// <summary>
	/// Score awarded at the last landing, set from m_currScore times a table ratio; it stays 0 when
	/// the landing angle matches no table entry.
	/// </summary>
	private int   		m_ActionScore;
	/// <summary>
	/// Points gathered during the current stunt. They only grow while the flip button is held and
	/// no wheel touches the ground.
	/// </summary>
	private float 		m_currScore;
	
	/// <summary>
	/// True from the frame a stunt is detected until the landing is scored.
	/// </summary>
	private bool  		m_FlipSet;
	/// <summary>
	/// Axis and direction of the stunt in progress. It is null between stunts, and in that case
	/// PressFlip calls SetFlipInfo instead of applying torque.
	/// </summary>
	private FlipSpin 	m_CurrFlipEvent;
	
	public FlipSpin 	m_LockFlip;
	
	private float 	m_PreAngle;
	
	private CarEventReciever m_CarEventReciever;
	
	private FlipControl m_FlipController;
	
	private bool m_BoostOn;
	
	private FollowAI m_FolloAI;
	
	/// <summary>
	/// Angle-to-ratio tables copied from GameManager in Start. The landing code scans each one from
	/// its last entry down to its first.
	/// </summary>
	public List<ActionPoint> m_ActionPointX;
	public List<ActionPoint> m_ActionPointY;
	public List<ActionPoint> m_ActionPointZ;
	
	/// <summary>
	/// True while a flip button is held; ReleaseFlip clears it.
	/// </summary>
	public 	bool m_ActionPress;
	
	/// <summary>
	/// Set when a reset begins, either from the button or from a reset flagged by FollowAI or
	/// CarWay. Stunt handling in Play is skipped while it is true.
	/// </summary>
	public 	bool m_Reset;
	
	/// <summary>
	/// Set once the car has left the ground during a reset; the next grounded frame then ends the
	/// reset.
	/// </summary>
	private	bool m_Reseting;
	
	/// <summary>
	/// Copy of the car receiver's stunt block. It is only switched on while the flip button is not
	/// held, so a press in progress is not cut off.
	/// </summary>
	private bool m_StuntBlock;
	
	private	Animator m_UIStartAnim;
	private	Animator m_UIEndAnim;

	public	GAMESTATE m_GameState;
	
	private GameObject 	m_FlipButton;
	private GameObject 	m_FlipButtonX;
	private GameObject 	m_FlipButtonY;
	private GameObject 	m_FlipButtonZ;
	
	private GameObject 	m_ResetButton;
	
	/// <summary>
	/// Lap number copied from GameManager; SpawnUserCar stamps it onto every lap checkpoint.
	/// </summary>
	public int   	m_CurruntLap;
	public int   	m_TargetLap;
	
	/// <summary>
	/// Base score per emblem before the multiplier and the level ratio are applied in GetEmblem.
	/// </summary>
	public 	float 	m_EmblemSocre;
	
	/// <summary>
	/// Seconds ComboCheck waits after the last emblem before it pays out the combo.
	/// </summary>
	public 	float 	m_ComboTime;
	public 	float   m_ComboScore;
	
	/// <summary>
	/// Emblems picked up in the current chain; ComboCheck resets it to 0.
	/// </summary>
	private int    		m_ComboCount;
	
	public 	bool	m_Combo;
	/// <summary>
	/// Combo bonus accumulated during the chain and added to the score target when the chain ends.
	/// </summary>
	private float   m_CurrComboScore;
	
	public 	CarInfo m_CarInfo;
	
	// Init Values
	private	int 	m_flipX = 1;
	/// <summary>
	/// Each of m_flipX, m_flipY and m_flipZ holds the next direction, 1 or 2, that GetFlipDirection
	/// hands out for its axis, and it toggles after each use.
	/// </summary>
	private	int 	m_flipY = 1;
	private	int 	m_flipZ = 1;
	
	/// <summary>
	/// Multiplied by 0.01 in SetFlipInfo and compared with the z component of the car's rotation
	/// quaternion. The resulting threshold is 0.15, not 15 degrees.
	/// </summary>
	private float m_FlipZFixedAngle = 15;
	
	private float m_GameTime;
	
	/// <summary>
	/// Number shown in the landing popup: the awarded score on success, or the lost in-air score on
	/// failure.
	/// </summary>
	private float m_ScoreUpEventScore;
	
	public Transform 	m_SkyBox;
	
	public float 	m_CarSpeed;
	
	public CarWay 	m_CarWay;
	
	private GameObject m_TimeGroup;
	
	private UISprite	m_TimeBar;
	
	private bool m_TimeColorEventStart;
	private bool m_TimeColorEventing;
	/// <summary>
	/// Direction of the low-time blink: false while the green channel falls, true while it rises.
	/// </summary>
	private bool m_TimeColorUp;
	
	/// <summary>
	/// Base blink speed of the time bar's green channel; LateUpdate adds up to 2 more as time runs
	/// out.
	/// </summary>
	private float m_TimeColorTimeStemp = 0.5f;
	/// <summary>
	/// Makes the time-out sequence in LateUpdate run only once.
	/// </summary>
	private bool m_IsGameEnd;
	public 	TrackManager	m_TrackManager;
	
	/// <summary>
	/// Makes the end-of-race save and scene load run only once, although the END branch of Play
	/// runs every frame.
	/// </summary>
	private bool m_LoadScene;
	
	private bool m_PlayStartAnim;
	
	/// <summary>
	/// When set, Play stops re-showing the steer buttons; SteerLock also hides them at once.
	/// </summary>
	private bool m_SteerLock;
	private bool m_FlipLock;
	
	private UI_Message m_ExitMessage;
	/// <summary>
	/// True while the pause popup is open, so a second Escape closes it instead of opening another.
	/// </summary>
	private bool m_ExitPop;
	
	/// <summary>
	/// Awake runs before Start and puts the session in IDLE, so Update and LateUpdate return early
	/// until Start moves the state to READY.
	/// </summary>
	void Awake()
	{
		m_GameState = GAMESTATE.IDLE;
		SingletonMonoBehaviour<GameManager>.Instance.GameState = GAMESTATE.IDLE;
		SingletonMonoBehaviour<GameManager>.Instance.SocialEvent = false;
		
		SingletonMonoBehaviour<TimeManager>.Instance.Init();
		
		AudioListener.volume = 1.0f;
	}
	
	// Use this for initialization
	public virtual void Start() {
		m_ExitPop = false;
		SingletonMonoBehaviour<SpawnManager>.Instance.Init();
		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("BGM/Game");
		// The SoundManager is parented to the camera so it moves with it. At the end of the race
		// Play moves it back under GameManager's parent before the scene loads.
		SingletonMonoBehaviour<SoundManager>.Instance.transform.parent = m_CameraController.m_CameraTransform;
		SingletonMonoBehaviour<SoundManager>.Instance.transform.localPosition = Vector3.zero;
		
		SingletonMonoBehaviour<GameManager>.Instance.GameController = this;
		
		GetTableData();
		
		GameUISetting();
		GameSetting();
		
		SpawnTrack();
		SpawnUserCar();
		
		m_CameraController.Initialize();
		
		// Read only after GetTableData has refilled GameManager's ratio lists.
		m_ActionPointX = SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioX;
		m_ActionPointY = SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioY;
		m_ActionPointZ = SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioZ;
		
		StartCountAnim();
		
		// Moving to READY lets Update start calling Play, which waits for the countdown animation.
		m_GameState = GAMESTATE.READY;
		
		
		
		GameAnalytics.NewDesignEvent("Race_Start");
	}
	
	/// <summary>
	/// Parses tuning strings with InvariantCulture, so '.' is always the decimal point whatever the
	/// device locale. A value that is missing a part or will not parse throws, and that stops
	/// Start.
	/// </summary>
	private void GetTableData()
	{
		// Time
		SingletonMonoBehaviour<TimeManager>.Instance.MainTime = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Game_Time_Default"), CultureInfo.InvariantCulture);
		
		// Point Per Sec
		SingletonMonoBehaviour<GameManager>.Instance.ActionPointPerSecond = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Stunt_Score_PerSecond"), CultureInfo.InvariantCulture);
		
		// Gold Combo Setting
		SingletonMonoBehaviour<GameManager>.Instance.ComboTime = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Gold_ComboTime"), CultureInfo.InvariantCulture);
		// Both combo values are only stored in GameManager here; GameSetting copies them into this
		// object's fields afterwards.
		SingletonMonoBehaviour<GameManager>.Instance.ComboScore = float.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Gold_ComboScore"), CultureInfo.InvariantCulture);
		
		string[] axisSplit;
		
		// Rotation Correction
		string rotationCorrection = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Car_Safety_Rotate");
		
		axisSplit = null;
		// One delimiter array is reused for every Split, so its character must be reset to '|' or
		// '/' right before each call.
		char[] axisSplitCh = new char[1];
	
		axisSplitCh[0] = '|';
		
		axisSplit = rotationCorrection.Split(axisSplitCh);
		
		SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection = new Vector3(float.Parse(axisSplit[0], CultureInfo.InvariantCulture),
																						   float.Parse(axisSplit[1], CultureInfo.InvariantCulture),
																						   float.Parse(axisSplit[2], CultureInfo.InvariantCulture));
		
		// X Ratio Setting
		string flipRatioXTable = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Stunt_Score_Ratio_PerAngleX");	
		
		string[] flipRatioXAxisSplit = null;
		
		axisSplitCh[0] = '|';
		
		flipRatioXAxisSplit = flipRatioXTable.Split(axisSplitCh);
		
		// The list is cleared first so that a later race does not append a second copy of the
		// points.
		SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioX.Clear();
		
		axisSplitCh[0] = '/';
		
		for(int i = 0; i<flipRatioXAxisSplit.Length;i++)
		{
			string[] splitPoint = flipRatioXAxisSplit[i].Split(axisSplitCh);
			ActionPoint insertPoint = new ActionPoint();
			insertPoint.m_Angle = float.Parse(splitPoint[0], CultureInfo.InvariantCulture);
			insertPoint.m_Ratio = float.Parse(splitPoint[1], CultureInfo.InvariantCulture);
			SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioX.Add(insertPoint);
		}
		
		// Y Ratio Setting		
		string flipRatioYTable = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Stunt_Score_Ratio_PerAngleY");	
		
		string[] flipRatioYAxisSplit = null;
		
		axisSplitCh[0] = '|';
		
		flipRatioYAxisSplit = flipRatioYTable.Split(axisSplitCh);
		
		SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioY.Clear();
		
		axisSplitCh[0] = '/';
		
		for(int i = 0; i<flipRatioYAxisSplit.Length;i++)
		{
			string[] splitPoint = flipRatioYAxisSplit[i].Split(axisSplitCh);
			ActionPoint insertPoint = new ActionPoint();
			insertPoint.m_Angle = float.Parse(splitPoint[0], CultureInfo.InvariantCulture);
			insertPoint.m_Ratio = float.Parse(splitPoint[1], CultureInfo.InvariantCulture);
			SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioY.Add(insertPoint);
		}
		
		// Z Ratio Setting
		string flipRatioZTable = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Stunt_Score_Ratio_PerAngleZ");
		
		string[] flipRatioZAxisSplit = null;
		
		axisSplitCh[0] = '|';
		
		flipRatioZAxisSplit = flipRatioZTable.Split(axisSplitCh);
		
		SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioZ.Clear();
		
		axisSplitCh[0] = '/';
		
		for(int i = 0; i < flipRatioZAxisSplit.Length; i++)
		{
			string[] splitPoint = flipRatioZAxisSplit[i].Split(axisSplitCh);
			ActionPoint insertPoint = new ActionPoint();
			insertPoint.m_Angle = float.Parse(splitPoint[0], CultureInfo.InvariantCulture);
			insertPoint.m_Ratio = float.Parse(splitPoint[1], CultureInfo.InvariantCulture);
			SingletonMonoBehaviour<GameManager>.Instance.FlipPointRatioZ.Add(insertPoint);
		}
	}
	
	/// <summary>
	/// Copies session values from GameManager and looks up the user's level row. A stored level
	/// below 1 is raised to 1 before the lookup.
	/// </summary>
	private void GameSetting()
	{
		m_EmblemSocre 		= SingletonMonoBehaviour<GameManager>.Instance.EmblemScore;
		m_ComboTime 		= SingletonMonoBehaviour<GameManager>.Instance.ComboTime;
		m_ComboScore 		= SingletonMonoBehaviour<GameManager>.Instance.ComboScore;
		m_TargetLap 		= SingletonMonoBehaviour<GameManager>.Instance.TargetLap;
		m_CurruntLap 		= SingletonMonoBehaviour<GameManager>.Instance.CurrLap;
		
		// Level Check
		if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel < 1)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UserLevel = 1;
		}
		TBLevel levelInfo = SingletonMonoBehaviour<TableManager>.Instance.GetUserLevel(SingletonMonoBehaviour<GameManager>.Instance.UserLevel);
		
		// These are assigned rather than added, so each race starts from the level value alone.
		// SpawnUserCar then adds the car's stat bonuses with +=.
		SingletonMonoBehaviour<GameManager>.Instance.AddStuntScoreRatioInLevel = levelInfo.UserLevelStuntScorePlusRatio;
		SingletonMonoBehaviour<GameManager>.Instance.AddEmblemScoreRatioInLevel = levelInfo.UserLevelEmblemScorePlsuRatio;
	}
	
	/// <summary>
	/// Instantiates the game UI under this object, points MessageManager at its popup parent, and
	/// hooks its buttons to this component. Wiring and the UI field copies happen only when both
	/// the left and right steer buttons exist; otherwise those fields stay null.
	/// </summary>
	private void GameUISetting()
	{
		GameObject mainUI = GameObject.Instantiate( Resources.Load("UI/"+m_GameMainUI) as GameObject )as GameObject;
		
		if(mainUI != null)
		{
			m_UI_FrameGame = mainUI.GetComponent<UI_Frame_Game>();
			if(m_UI_FrameGame != null)
			{
				mainUI.transform.parent = transform;
				
				SingletonMonoBehaviour<MessageManager>.Instance.m_MessageParentTr = m_UI_FrameGame.m_MessagePopTr;
				
				// Control Button
				if(m_UI_FrameGame.UI_Controll_LeftButton && m_UI_FrameGame.UI_Controll_RightButton)
				{				
					// Each UIButtonMessage calls the named method on target when its trigger
					// fires, so one button gets two components: one for press and one for release.
					UIButtonMessage buMessage;
					
					if(m_UI_FrameGame.UI_Controll_LeftButton)
					{
						buMessage = m_UI_FrameGame.UI_Controll_LeftButton.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("InputLeft");
						buMessage.trigger = UIButtonMessage.Trigger.OnPress;

						buMessage = m_UI_FrameGame.UI_Controll_LeftButton.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("ReleaseSteer");
						buMessage.trigger = UIButtonMessage.Trigger.OnRelease;
					}
					if(m_UI_FrameGame.UI_Controll_RightButton)
					{
						buMessage = m_UI_FrameGame.UI_Controll_RightButton.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("InputRight");
						buMessage.trigger = UIButtonMessage.Trigger.OnPress;

						buMessage = m_UI_FrameGame.UI_Controll_RightButton.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("ReleaseSteer");
						buMessage.trigger = UIButtonMessage.Trigger.OnRelease;				
					}
					
					// All three flip buttons call the same PressFlip and ReleaseFlip; which axis
					// turns is decided by m_CurrFlipEvent, not by the button.
					if(m_UI_FrameGame.UI_Controll_FlipButtonX)
					{
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonX.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("PressFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnPress;
					
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonX.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("ReleaseFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnRelease;			
					
						m_FlipButtonX = m_UI_FrameGame.UI_Controll_FlipButtonX.gameObject;
					}
					
					if(m_UI_FrameGame.UI_Controll_FlipButtonY)
					{
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonY.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("PressFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnPress;
					
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonY.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("ReleaseFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnRelease;			
					
						m_FlipButtonY = m_UI_FrameGame.UI_Controll_FlipButtonY.gameObject;
					}
					if(m_UI_FrameGame.UI_Controll_FlipButtonZ)
					{
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonZ.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("PressFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnPress;
					
						buMessage = m_UI_FrameGame.UI_Controll_FlipButtonZ.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("ReleaseFlip");
						buMessage.trigger = UIButtonMessage.Trigger.OnRelease;			
					
						m_FlipButtonZ = m_UI_FrameGame.UI_Controll_FlipButtonZ.gameObject;
					}
					
					// The reset button calls Reset on click, which moves the state machine to
					// RESET.
					m_ResetButton = m_UI_FrameGame.UI_ResetButton;
					
					if(m_ResetButton)
					{
						buMessage = m_ResetButton.AddComponent<UIButtonMessage>();
						buMessage.target = this.gameObject;
						buMessage.functionName = ("Reset");
						buMessage.trigger = UIButtonMessage.Trigger.OnClick;
					}
					
					// All flip buttons start hidden. Because of the assignment order, m_FlipButton
					// ends up as X if it exists, otherwise Y, otherwise Z, until a stunt chooses
					// one.
					if(m_FlipButtonZ)
					{
						m_FlipButtonZ.SetActive(false);
						m_FlipButton = m_FlipButtonZ;
					}
					
					if(m_FlipButtonY)
					{
						m_FlipButtonY.SetActive(false);
						m_FlipButton = m_FlipButtonY;
					}
					
					if(m_FlipButtonX)
					{
						m_FlipButtonX.SetActive(false);
						m_FlipButton = m_FlipButtonX;
					}
					
					m_UIMyScoreLabel = m_UI_FrameGame.UI_ScoreLabel_Main;
					
					m_UIMyScoreGroup = m_UI_FrameGame.UI_Score_MainGroup;
					
					m_UIGoalScoreLabel = m_UI_FrameGame.UI_ScoreLabel_Complete;
					
					// GetComponentsInChildren may return several labels; the code always writes
					// the same text to each of them.
					m_UIActionScoreLabels = m_UI_FrameGame.UI_ScoreLabel_Add.GetComponentsInChildren<UILabel>();
					
					m_UIActionScoreLabels2 = m_UI_FrameGame.UI_ScoreLabel_Add2.GetComponentsInChildren<UILabel>();
					
					m_UIActionScoreLabelGroup = m_UI_FrameGame.UI_Score_AddGroup;
					
					m_UIActionScoreLabelGroup2 = m_UI_FrameGame.UI_Score_AddGroup2;
					
					m_UIMultipleRatios = m_UI_FrameGame.UI_MultipleLabel.GetComponentsInChildren<UILabel>();
					
					m_UIMultipleRatioGroup = m_UI_FrameGame.UI_MultipleGroup;
					if(m_UIMultipleRatioGroup != null)
					{
						m_UIMultipleRatioGroup.SetActive(false);
					}
					
					m_UIComboLabels = m_UI_FrameGame.UI_ComboLabel.GetComponentsInChildren<UILabel>();
					
					m_UIComboGroup = m_UI_FrameGame.UI_ComboGroup;
					if(m_UIComboGroup != null)
					{
						m_UIComboGroup.SetActive(false);
					}
					
					
					// The goal score is shown once here and is not updated again in this class.
					m_GoalScore = SingletonMonoBehaviour<GameManager>.Instance.GoalTargetScore;
					
					m_MyScore = 0;
					m_ActionScore = 0;
					
					m_UIMyScoreLabel.text = m_MyScore.ToString();
					m_UIGoalScoreLabel.text = m_GoalScore.ToString();
					
					for(int i = 0; i < m_UIActionScoreLabels.Length; i++)
					{
						m_UIActionScoreLabels[i].text = m_ActionScore.ToString();
					}
					
					for(int i = 0; i < m_UIActionScoreLabels2.Length; i++)
					{
						m_UIActionScoreLabels2[i].text = m_ActionScore.ToString();
					}
					
					m_UIActionScoreLabelGroup.SetActive(false);
					m_UIActionScoreLabelGroup2.SetActive(false);
					
					m_UIStartAnim = m_UI_FrameGame.UI_StartAnim;
					
					m_UIEndAnim = m_UI_FrameGame.UI_EndAnim;
					
					m_TimeGroup = m_UI_FrameGame.UI_TimeGroup;
					
					m_TimeBar = m_UI_FrameGame.UI_TimeBar;
				}
			}
		}
		
		// TimeManager is initialized again after the UI is built; Awake already called Init once.
		SingletonMonoBehaviour<TimeManager>.Instance.Init();
	}
	
	/// <summary>
	/// Shows or hides the countdown animation. Play watches that animation's state to know when to
	/// release the car.
	/// </summary>
	public void StartCountAnim(bool start = true)
	{
		if(m_UIStartAnim != null)
		{
			m_UIStartAnim.gameObject.SetActive(start);	
		}
	}
	
	/// <summary>
	/// Empty here. A subclass that sets m_Track must do it in this override, because SpawnUserCar
	/// reads it right after.
	/// </summary>
	public virtual void SpawnTrack()
	{
	}
	
	/// <summary>
	/// Spawns the player's car and applies the car's stats. When GameManager has no car yet,
	/// default car 1 is spawned and stored back so later scenes see it.
	/// </summary>
	public virtual void SpawnUserCar()
	{
		CarSpawner carSpawner = gameObject.AddComponent<CarSpawner>();
		
		CarInfo carInfo = null;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserCar != null)
		{
			carInfo = SingletonMonoBehaviour<GameManager>.Instance.UserCar;
		}
		else
		{
			carInfo = carSpawner.GetDefaultCar(1);
			
			SingletonMonoBehaviour<GameManager>.Instance.UserCar = carInfo;
		}
		
		m_CarInfo = carSpawner.Spawn(carInfo, false);
		m_UserCar = m_CarInfo.m_Car;
		
		if(m_UserCar)
		{
			m_CameraController.target = m_UserCar;
		
			m_CarController = m_UserCar.GetComponent<VehicleParent>();
			
			// Every stat bonus is the car's stat times a per-car unit from the table. For example,
			// an m_FrontFrictionSpeed of 2 with a SpeedUnit of 0.1 adds 0.2 to each wheel's
			// forward friction.
			TBCar carTable = SingletonMonoBehaviour<TableManager>.Instance.GetCar(m_CarInfo.m_Idx);
			
			SingletonMonoBehaviour<GameManager>.Instance.AddStuntScoreRatioInLevel += SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_StuntScore * carTable.StuntUnit;
			SingletonMonoBehaviour<GameManager>.Instance.AddEmblemScoreRatioInLevel += SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_EmblemScore * carTable.EmblemUnit;
			
			if(m_CarController.wheels.Length > 0)
			{
				for(int i = 0; i < m_CarController.wheels.Length; i++)
				{
					if(m_CarController.wheels[i] != null)
					{
						// These values are the same for every wheel. They are added to the
						// friction already on the prefab rather than replacing it.
						float carSpeed    = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_FrontFrictionSpeed * carTable.SpeedUnit; 
						float carHandling = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_SideFrictionSpeed  * carTable.HandlingUnit;
						
						m_CarController.wheels[i].forwardFriction  += carSpeed;
						m_CarController.wheels[i].sidewaysFriction += carHandling;
					}
				}
			}
			
			
			m_FlipController    = m_UserCar.GetComponent<FlipControl>();
			
			// Starts from the table value that GetTableData wrote this session. Because of that,
			// the car's safety bonus written back below does not pile up from race to race.
			Vector3 rotationCorrection = SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection;
			
			rotationCorrection.z += SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_RestoreHorizontalSpeed * carTable.SafetyUnit ;

			// A car prefab without FlipControl gets one with these defaults; an existing component
			// keeps its own settings except for rotationCorrection.
			if(m_FlipController == null)
			{
				m_FlipController = m_UserCar.gameObject.AddComponent<FlipControl>();
				
				m_FlipController.flipPower =  new Vector3(10,10,10);
				m_FlipController.stopFlip = true;
				m_FlipController.groundSteepnessLimit = 0.5f;
				m_FlipController.diveFactor = 0;
				m_FlipController.m_TerrainCheckDistance = 5.0f;
			}
			
			m_FlipController.rotationCorrection = rotationCorrection;
			SingletonMonoBehaviour<GameManager>.Instance.StuntRotationCorrection = rotationCorrection;
			
			// Both branches configure the receiver the same way; the only difference is whether it
			// had to be added first.
			m_CarEventReciever = m_UserCar.GetComponent<CarEventReciever>();
			
			if(m_CarEventReciever)
			{
				m_CarEventReciever.m_UseAI = false;
				m_CarEventReciever.m_CameraControl = m_CameraController;
				m_CarEventReciever.m_GameControll = this;
				m_CarEventReciever.m_RotationCorrention = rotationCorrection;
			}
			else
			{
				m_CarEventReciever = m_UserCar.gameObject.AddComponent<CarEventReciever>();
				m_CarEventReciever.m_UseAI = false;
				m_CarEventReciever.m_CameraControl = m_CameraController;
				m_CarEventReciever.m_GameControll = this;
				m_CarEventReciever.m_RotationCorrention = rotationCorrection;
			}
			
			// FollowAI is kept on the player's car with AI input off and a follow distance of 0.
			// Play reads its target and reset flag, but only in NOMAL_01 mode.
			m_FolloAI = m_UserCar.GetComponent<FollowAI>();
			
			if(m_FolloAI)
			{
				m_FolloAI.m_UseAI = false;
				m_FolloAI.followDistance = 0.0f;
			}
			else
			{
				m_FolloAI = m_UserCar.gameObject.AddComponent<FollowAI>();
				m_FolloAI.m_UseAI = false;
				m_FolloAI.followDistance = 0.0f;
			}
			// Only NOMAL_01 uses the track's waypoints and spawn points; the other modes keep the
			// position given by the spawner.
			if(SingletonMonoBehaviour<GameManager>.Instance.GameMode != GameManager.GameModeSelector.NOMAL_01)
			{
				m_FolloAI.enabled = false;
			}
			else
			{
				m_FolloAI.enabled = true;
				Transform spawnPointParent = null;
			
				if(m_Track)
				{
					spawnPointParent = m_Track.FindChild("SpawnPoint");
				
					m_WayPoint = m_Track.FindChild("Waypoints").GetComponent<WayPointCreater>();
					
					if(m_WayPoint != null && m_WayPoint.m_LapCheckPointList != null && m_WayPoint.m_LapCheckPointList.Count > 0)
					{
						for(int i = 0; i < m_WayPoint.m_LapCheckPointList.Count; i++)
						{
							m_WayPoint.m_LapCheckPointList[i].m_Lap = m_CurruntLap;
						}
					}
				}
			
				List<Transform> spawnPoints = new List<Transform>();				
			
				if(spawnPointParent != null)
				{
					// GetComponentsInChildren also returns the parent's own transform at index 0,
					// so the loop starts at 1 and only real spawn points are collected.
					Transform[] tempSpawnPoints = spawnPointParent.GetComponentsInChildren<Transform>();
					if(tempSpawnPoints != null)
					{
						for(int i = 1; i < tempSpawnPoints.Length; i++)
						{
							spawnPoints.Add(tempSpawnPoints[i]);
						}
					}
				}
				
				if(spawnPoints != null && spawnPoints.Count > 0)
				{
					// Random.Range with int bounds excludes the upper bound, so every spawn point
					// can be chosen with equal chance.
					Transform spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Count)];
				
					m_UserCar.position = spawnPoint.position;
					m_UserCar.rotation = spawnPoint.rotation;
				}
			}
		}
	}
	
	public virtual void FixedUpdate() {
		
	}
	
	/// <summary>
	/// Called every frame from Update and does the work for the current state. READY releases the
	/// car when the countdown ends; PLAY runs steering, stunts, resets and scoring; RESET hands off
	/// to FollowAI; END brakes the car and loads the result scene.
	/// </summary>
	public virtual void Play()
	{		
		if(m_GameState == GAMESTATE.READY)
		{
			// While the countdown is active, the car is held by the e-brake and the controls stay
			// hidden.
			SingletonMonoBehaviour<TimeManager>.Instance.TimeState = TimeManager.TimeStateEnum.READY;
			
			m_ResetButton.SetActive(false);
			
			m_UIActionScoreLabelGroup.SetActive(false);
			m_UIActionScoreLabelGroup2.SetActive(false);
			
			
			if(m_UIStartAnim.gameObject.activeSelf)
			{
				// While the countdown clip is in its "Playing" state, the controls stay hidden and
				// the e-brake stays full every frame.
				if(m_UIStartAnim.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.Playing"))
				{							
					// flip ui off
					if(m_FlipButton)
					{
						m_FlipButton.SetActive(false);
					}
					
					// left right ui off
					if(m_UI_FrameGame.UI_Controll_LeftButton)
					{
						m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
					}
					
					if(m_UI_FrameGame.UI_Controll_RightButton)
					{
						m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
					}
					
					// 차량 고정상태
					if(m_CarController)
					{						
						m_CarController.ebrakeInput = 1.0f;
						m_CarController.SetEbrake(1);
					}
				}
				else if(m_UIStartAnim.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.AnimEnd"))
				{
					m_UIStartAnim.gameObject.SetActive(false);
					
					// flip ui off
					if(m_FlipButton)
					{
						m_FlipButton.SetActive(false);
					}
					
					// left right ui on
					if(m_UI_FrameGame.UI_Controll_LeftButton)
					{
						m_UI_FrameGame.UI_Controll_LeftButton.SetActive(true);
					}
					
					if(m_UI_FrameGame.UI_Controll_RightButton)
					{
						m_UI_FrameGame.UI_Controll_RightButton.SetActive(true);
					}
					
					m_ResetButton.SetActive(true);
					
					// 차량 고정 해제
					m_CarController.ebrakeInput = 0.0f;
					m_CarController.SetEbrake(0);	
					
					m_GameState = GAMESTATE.PLAY;
				}
			}
			else
			{
				// Without an active countdown, play starts on the first READY frame.
				m_ResetButton.SetActive(true);
				
				// 차량 고정 해제
				m_CarController.ebrakeInput = 0.0f;
				m_CarController.SetEbrake(0);
				
				m_GameState = GAMESTATE.PLAY;
			}
		}
		else if(m_GameState == GAMESTATE.PLAY)
		{
			// TEST mode holds full throttle every frame during play.
			if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.TEST)
			{
				m_CarController.SetAccel(1.0f);
			}
			
			
			SingletonMonoBehaviour<TimeManager>.Instance.TimeState = TimeManager.TimeStateEnum.PLAY;
			
			if(m_CarController)
			{
				// The block is released as soon as the receiver clears it, but it is only switched
				// on when no flip is being held.
				if(m_CarEventReciever)
				{
					if(m_CarEventReciever.m_StuntBlock)
					{
						if(!m_ActionPress)
						{
							m_StuntBlock = true;
						}
					}
					else
					{
						m_StuntBlock = false;
					}
				}
				
				//Reset
				if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.NOMAL_01)
				{
					if(m_FolloAI && m_FolloAI.m_Reset)
					{
						// flip ui off
						if(m_FlipButton)
						{
							m_FlipButton.SetActive(false);
						}
						
						// left right ui off
						if(m_UI_FrameGame.UI_Controll_LeftButton)
						{
							m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
						}
						
						if(m_UI_FrameGame.UI_Controll_RightButton)
						{
							m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
						}
						
						m_Reset = true;
						m_FlipSet = false;
						m_StuntBlock = false;
						
						// Clear Score
						m_currScore = 0;
						m_ActionScore = 0;
						
						ReleaseSteer();
						ReleaseFlip();
						
						m_FolloAI.m_Reset = false;
						
						m_CarController.m_TerrainTag = false;
					}
				}
				else if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.InfinityRace)
				{
					if(m_CarWay && m_CarWay.m_Reset)
					{
						// flip ui off
						if(m_FlipButton)
						{
							m_FlipButton.SetActive(false);
						}
						
						// left right ui off
						if(m_UI_FrameGame.UI_Controll_LeftButton)
						{
							m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
						}
						
						if(m_UI_FrameGame.UI_Controll_RightButton)
						{
							m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
						}
						
						m_Reset = true;
						m_FlipSet = false;
						m_StuntBlock = false;
						
						// Clear Score
						m_currScore = 0;
						m_ActionScore = 0;
						
						ReleaseSteer();
						ReleaseFlip();
						
						m_CarWay.m_Reset = false;
						
						m_CarController.m_TerrainTag = false;
					}
				}
				
				if(!m_Reset)
				{
					// A stunt begins on the first frame FlipControl reports one. SetFlipInfo
					// chooses the axis and direction, and the matching flip button becomes the one
					// that is shown.
					if(!m_FlipSet && m_FlipController.m_Stunt)
					{
						m_FlipSet = true;
						
						m_CarController.m_TerrainTag = false;
					
						SetFlipInfo();
					
						ReleaseSteer();
					
						// Select Flip button
						if(m_CurrFlipEvent != null)
						{
							if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipX)
							{
								m_FlipButton = m_FlipButtonX;
							}
							else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipY)
							{
								m_FlipButton = m_FlipButtonY;
							}
							else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipZ)
							{
								m_FlipButton = m_FlipButtonZ;
							}
						}
					
						StartStuntScoreCal();
					}
				
					if(m_FlipSet) // ACTIONment
					{
						// Landing means any wheel is grounded or the terrain tag is set. The stunt
						// is scored once here, then all stunt state is cleared.
						if(m_CarController.groundedWheels > 0  || m_CarController.m_TerrainTag) // land
						{
							ReleaseFlip();
						
							m_ActionScore = 0;
						
							// eulerAngles.x is folded into the range 0 to 180, and when the car is
							// upside down it is mirrored, so it measures the tilt away from level.
							// For example 350 becomes 10.
							if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipX)
							{
								Vector3 currAngle = m_CarController.transform.eulerAngles;
								float angle = currAngle.x;
	
								if(angle < 0)	{
									angle *= (-1);
								}	else if( angle > 180) {
									angle = 360 - angle; }
								if(m_CarController.transform.up.y < 0)	{
									angle = 180 - angle; }
								
								// The scan runs from the last entry to the first, and every entry
								// whose angle is at least the measured one overwrites the score,
								// so the lowest-index match wins. With the table (10, 2), (30, 1):
								// an angle of 5 uses ratio 2, 20 uses ratio 1, and 40 matches
								// nothing and scores 0.
								for(int i = m_ActionPointX.Count - 1;  i > -1 ; i--)
								{									
									if(m_ActionPointX[i].m_Angle >= angle)
									{
										// Score is the in-air points times the table ratio times
										// the level ratio, truncated. For example 50 × 2 × 1.2
										// gives 120.
										m_ActionScore = (int)((m_currScore * m_ActionPointX[i].m_Ratio) * SingletonMonoBehaviour<GameManager>.Instance.AddStuntScoreRatioInLevel);
									}
								}	
							}
							else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipY)
							{
								// The Y axis checks the heading in the XZ plane against the
								// direction to the next target, taken from FollowAI in NOMAL_01 or
								// from CarWay in InfinityRace.
								Vector2 targetDirPoint  = new Vector2(m_CarController.transform.position.x, m_CarController.transform.position.z);
								
								Vector2 targetLastPos = Vector2.zero;
								
								if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.NOMAL_01)
								{
									targetLastPos = new Vector2(m_FolloAI.target.position.x,                  m_FolloAI.target.position.z);
								}
								else if(SingletonMonoBehaviour<GameManager>.Instance.GameMode == GameManager.GameModeSelector.InfinityRace)
								{
									targetLastPos = new Vector2(m_CarWay.m_NextTarget.position.x, m_CarWay.m_NextTarget.position.z);
								}
								
								Vector2 targetDir = targetLastPos - targetDirPoint;
								
								targetDir = targetDir.normalized;
								
								Vector2 difDir = new Vector2(m_CarController.transform.forward.x, m_CarController.transform.forward.z);
								
								difDir = difDir.normalized;
								
								float dot = Vector2.Dot(difDir, targetDir);
								
								// When the car faces the target, the angle is 1 − dot, so a dot of
								// 0.9 gives 0.1 and perfect alignment gives 0. When it faces away,
								// angle keeps the negative dot, the check below skips the table,
								// and the score stays 0.
								float angle = dot;
								
								if(dot > 0)
								{
									angle = 1 - dot;
								}
								
								if(angle >= 0)
								{
									for(int i = m_ActionPointY.Count - 1; i > - 1; i--)
									{
										if(m_ActionPointY[i].m_Angle >= angle)
										{
											m_ActionScore =  (int)((m_currScore * m_ActionPointY[i].m_Ratio) * SingletonMonoBehaviour<GameManager>.Instance.AddStuntScoreRatioInLevel);
										}
									}
								}
							}
							else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipZ)
							{
								// Roll is folded the same way as pitch but without the upside-down
								// mirror; for example 200 becomes 160.
								Vector3 currAngle = m_CarController.transform.eulerAngles;
								float angle = currAngle.z;
		
								if(angle < 0)	{
									angle *= (-1);
								}	else if( angle > 180) {
									angle = 360 - angle; }
								// score Setting
								for(int i = m_ActionPointZ.Count - 1; i > -1; i--)
								{
									if(m_ActionPointZ[i].m_Angle >= angle)
									{
										m_ActionScore =  (int)((m_currScore * m_ActionPointZ[i].m_Ratio) * SingletonMonoBehaviour<GameManager>.Instance.AddStuntScoreRatioInLevel);
									}
								}
							}
						
							// The landing popup starts where the in-air counter was shown.
							m_UIActionScoreLabelGroup2.transform.position = m_UIActionScoreLabelGroup.transform.position;
						
							// A failed landing shows the in-air points that were lost instead of
							// the award.
							if(m_ActionScore > 0)
							{
								m_ScoreUpEventScore = m_ActionScore;
							}
							else // 실패 할 경우 
							{
								m_ScoreUpEventScore = m_currScore;
							}
						
							for(int i = 0; i < m_UIActionScoreLabels2.Length; i++)
							{
								m_UIActionScoreLabels2[i].alpha = 1;						
								m_UIActionScoreLabels2[i].text = m_ScoreUpEventScore.ToString("0");
							}
						
							m_UIActionScoreLabelGroup.SetActive(false);
						
							// if Success
							if(m_ActionScore > 0)
							{
								// The running climb is stopped before the target is raised, then
								// restarted with the whole remaining gap as its rate. Each ScoreUp
								// tick adds gap × fixedDeltaTime, so the label catches up in about
								// one second whatever the gap.
								StopCoroutine("ScoreUp");
								m_MyScoreTarget = m_MyScoreTarget + m_ActionScore;
								int scoreStep = (int)((m_MyScoreTarget - m_MyScore) * 1.0f);
								StartCoroutine("ScoreUp",scoreStep);
							
								m_UIActionScoreLabelGroup2.SetActive(true);
							
								for(int i = 0; i < m_UIActionScoreLabels2.Length; i++)
								{
									m_UIActionScoreLabels2[i].color = Color.yellow;
								}
							
								// ScoreUpEvent keeps restarting itself, so the previous popup
								// animation must be stopped by name before a new one starts.
								StopCoroutine("ScoreUpEvent");
								StartCoroutine("ScoreUpEvent", true);
							}
							else // if Fail
							{
								if(m_ScoreUpEventScore > 0)
								{
									m_UIActionScoreLabelGroup2.SetActive(true);
								}
								else
								{
									m_UIActionScoreLabelGroup2.SetActive(false);
								}
							
								for(int i = 0; i < m_UIActionScoreLabels2.Length; i++)
								{
									m_UIActionScoreLabels2[i].color = Color.red;
								}
							
								// On failure the popup animation only runs when there were points
								// to show; otherwise the popup stays hidden.
								StopCoroutine("ScoreUpEvent");
								
								if(m_ScoreUpEventScore >0)
									StartCoroutine("ScoreUpEvent", false);							
							}
						
							m_CarController.m_TerrainTag = false;
						
							m_FlipSet = false;
							m_CurrFlipEvent = null;
							// Clearing FlipControl's flag means the next stunt needs FlipControl
							// to report one again.
							m_FlipController.m_Stunt = false;
						
							m_currScore = 0;
						}
					}
				
					// While a stunt is active, the flip button is shown unless it is blocked or
					// locked. The in-air counter is shown once it passes 0, and the steer buttons
					// are hidden.
					if(m_FlipSet)
					{
						if(!m_StuntBlock)
						{
							if(m_FlipButton)
							{						
								if(!m_FlipLock)
									m_FlipButton.SetActive(true);
							
								if(m_currScore > 0)
									m_UIActionScoreLabelGroup.SetActive(true);
							}
						}
						else
						{
							// While blocked, the button and counter are only hidden once the
							// player lets go, so a held press finishes.
							if(!m_ActionPress)
							{
								if(m_FlipButton)
								{
									m_FlipButton.SetActive(false);
									m_UIActionScoreLabelGroup.SetActive(false);
								}
							}
						}
						
						if(m_UI_FrameGame.UI_Controll_LeftButton)
						{
							m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
						}
						if(m_UI_FrameGame.UI_Controll_RightButton)
						{
							m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
						}
					}				
					else
					{
						// On the ground, steering comes back unless SteerLock holds it off.
						m_ActionScore = 0;
					
						if(m_FlipButton)
						{
							m_FlipButton.SetActive(false);
						}
						
						if(!m_SteerLock)
						{
							if(m_UI_FrameGame.UI_Controll_LeftButton)
							{
								m_UI_FrameGame.UI_Controll_LeftButton.SetActive(true);
							}						
							if(m_UI_FrameGame.UI_Controll_RightButton)
							{
								m_UI_FrameGame.UI_Controll_RightButton.SetActive(true);
							}
						}				
					
						m_UIActionScoreLabelGroup.SetActive(false);
					}
				}				

				// A reset is only finished after the car has first left the ground and then
				// touched it again. Until then stunts stay ignored and the reset button stays
				// hidden.
				if(m_Reset)// Reset Event
				{
					if(m_CarController.groundedWheels == 0)
					{
						m_Reseting = true;
					}
				}
				
				if(m_Reseting)
				{
					if(m_CarController.groundedWheels > 0)
					{
						m_Reset = false;
						m_Reseting = false;
						
						m_ResetButton.SetActive(true);
					}
				}
				
				// Points accrue per frame only while the flip is held in the air. For example 100
				// points per second held for 1.5 s gives 150.
				if(m_ActionPress) // Score Cal End
				{
					if(m_CarController.groundedWheels == 0)
					{
						m_currScore += SingletonMonoBehaviour<GameManager>.Instance.ActionPointPerSecond * Time.deltaTime;
						
						for(int i = 0; i < m_UIActionScoreLabels.Length; i++)
						{
							m_UIActionScoreLabels[i].text = m_currScore.ToString("0");
						}
					}
				}
			}
			
			if(m_MyScore != m_CurrLabelScore)
			{
				m_UIMyScoreLabel.text = m_MyScore.ToString("0");
				m_CurrLabelScore = m_MyScore;
			}
		}
		else if(m_GameState == GAMESTATE.RESET)
		{
			// Only outside InfinityRace does this branch act: it runs FollowAI's Reset coroutine
			// on that component and returns to PLAY in the same frame.
			if(SingletonMonoBehaviour<GameManager>.Instance.GameMode != GameManager.GameModeSelector.InfinityRace)
			{
				m_FolloAI.StartCoroutine("Reset");
				m_GameState = GAMESTATE.PLAY;
			}
		}
		else if(m_GameState == GAMESTATE.END)
		{
			// flip ui off
			if(m_FlipButton)
			{
				m_FlipButton.SetActive(false);
			}
						
			// left right ui off
			if(m_UI_FrameGame.UI_Controll_LeftButton)
			{
				m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
			}
						
			if(m_UI_FrameGame.UI_Controll_RightButton)
			{
				m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
			}
			
			// 차량 고정상태
			if(m_CarController)
			{						
				// The e-brake rises by 0.025 per second from its current value, so the car slows
				// gradually rather than stopping at once.
				m_CarController.SetEbrake(m_CarController.ebrakeInput += 0.025f * Time.deltaTime);
			}
			
			if(m_UIEndAnim != null)
			{
				if(m_UIEndAnim.gameObject.activeSelf)
				{
					// Results are recorded only after the end clip reaches "AnimEnd", and
					// m_LoadScene keeps this block to a single run.
					if(m_UIEndAnim.GetCurrentAnimatorStateInfo(0).fullPathHash == Animator.StringToHash("Base Layer.AnimEnd"))
					{
						if(!m_LoadScene)
						{							
							m_LoadScene = true;
							
							SingletonMonoBehaviour<GameManager>.Instance.TotalScore = m_MyScore;
							
							// The comparison uses the truncated score, so a new best must exceed
							// the stored integer by at least one whole point.
							if((int)m_MyScore > SingletonMonoBehaviour<GameManager>.Instance.BestSocre)
							{
								SingletonMonoBehaviour<GameManager>.Instance.SocialEvent = true;
								
								// Insert Best Score
								SingletonMonoBehaviour<GameManager>.Instance.BestSocre = (int)m_MyScore;
								
								// The leaderboard coroutine runs on GameManager rather than on
								// this component.
								SingletonMonoBehaviour<GameManager>.Instance.StartCoroutine(SingletonMonoBehaviour<GameManager>.Instance.SetLeaderBoard(SingletonMonoBehaviour<GameManager>.Instance.BestSocre));
							}
							else
							{
								SingletonMonoBehaviour<GameManager>.Instance.SocialEvent = false;
							}
							
							// The SoundManager is moved off the camera and back under
							// GameManager's parent before the scene changes.
							SingletonMonoBehaviour<SoundManager>.Instance.transform.parent = SingletonMonoBehaviour<GameManager>.Instance.transform.parent;
							SingletonMonoBehaviour<SoundManager>.Instance.transform.localPosition = Vector3.zero;
							
							SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData","data");
							
							GameAnalytics.NewDesignEvent("Race_Complete");
							
							StartCoroutine("LoadScene", "Result");
						}
					}
				}
			}
		}
	}
	
		
	/// <summary>
	/// Waits one physics step, then loads the scene asynchronously and yields every frame until the
	/// load reports done.
	/// </summary>
	private IEnumerator LoadScene(string scene)
	{
		yield return new WaitForFixedUpdate();
		
		AsyncOperation load = Application.LoadLevelAsync(scene);
		while(load.isDone == false) 
		{ 
			yield return true;
		}
	}
	
	/// <summary>
	/// One climb tick: adds scoreStep × fixedDeltaTime, clamps at the target, and restarts itself
	/// by name while the truncated score is still below the target. For example a gap of 120 with a
	/// fixedDeltaTime of 0.02 adds 2.4 per tick over about 50 ticks.
	/// </summary>
	private IEnumerator ScoreUp(int scoreStep)
	{
		float stepScore = scoreStep * Time.fixedDeltaTime;
		
		float score = m_MyScore + stepScore;
		
		if((int)score > m_MyScoreTarget)
		{
			m_MyScore = m_MyScoreTarget;
		}
		else
		{
			m_MyScore = score;
		}
		
		yield return new WaitForFixedUpdate();
		
		
		if((int)m_MyScore < m_MyScoreTarget)
		{
			StartCoroutine("ScoreUp", scoreStep);
		}
	}
	
	/// <summary>
	/// One popup animation tick, repeated by restarting itself until another call stops it by name.
	/// Alpha falls by 0.1 per second of fixed time.
	/// </summary>
	private IEnumerator ScoreUpEvent(bool success)
	{
		bool stop = false;
		
		for(int i = 0; i < m_UIActionScoreLabels2.Length; i++)
		{
			m_UIActionScoreLabels2[i].alpha -= 0.1f * Time.fixedDeltaTime;
		}
		
		float moveSpeed = 1; 
		
		// On success the popup moves 2 × fixedDeltaTime of the remaining distance toward the main
		// score label each tick, so it slows as it nears it. On failure it drifts along its own
		// right axis.
		if(success)
		{
			Vector3 target = m_UIMyScoreLabel.transform.position - m_UIActionScoreLabelGroup2.transform.position;
			
			m_UIActionScoreLabelGroup2.transform.position +=  target * moveSpeed * 2.0f * Time.fixedDeltaTime;// Score move			
		}
		else
		{
			m_UIActionScoreLabelGroup2.transform.position +=  m_UIActionScoreLabelGroup2.transform.right * moveSpeed * 0.5f * Time.fixedDeltaTime; // Score move
		}
		
		yield return new WaitForFixedUpdate();
		
		
		if(!stop)
		{
			StartCoroutine("ScoreUpEvent", success);
		}
	}
	
	/// <summary>
	/// Zeroes the in-air points and the counter labels at the start of a stunt.
	/// </summary>
	private void StartStuntScoreCal()
	{
		m_currScore = 0;
		
		for(int i = 0; i < m_UIActionScoreLabels.Length; i++)
		{
			m_UIActionScoreLabels[i].text = m_currScore.ToString("0");
		}
	}
	
	/// <summary>
	/// Steer input is a fixed quarter of full lock while the button is held; release sends 0.
	/// </summary>
	public virtual void InputLeft()
	{
		m_CarController.SetSteer(-0.25f);
		m_UIInputting = true;
	}
	
	public virtual void InputRight()
	{
		m_CarController.SetSteer(0.25f);
		m_UIInputting = true;
	}
	
	public virtual void ReleaseSteer()
	{
		m_CarController.SetSteer(0.0f);
		m_UIInputting = false;
	}
	
	/// <summary>
	/// Direction 1 applies negative torque and 2 applies positive torque; any other value also
	/// applies negative. With no current event, the press only chooses one through SetFlipInfo and
	/// does not set m_ActionPress, so no torque is applied and no points build until the next
	/// press.
	/// </summary>
	public virtual void PressFlip()
	{
		if(m_CurrFlipEvent != null)
		{
			m_ActionPress = true;
			
			if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipX)
			{
				if(m_CurrFlipEvent.m_DirectionNum == 1)
				{
					m_CarController.SetPitch(-1.0f);
				}
				else if(m_CurrFlipEvent.m_DirectionNum == 2)
				{
					m_CarController.SetPitch(1.0f);
				}
				else
				{
					m_CarController.SetPitch(-1.0f);
				}
			}
			else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipY)
			{
				if(m_CurrFlipEvent.m_DirectionNum == 1)
				{
					m_CarController.SetYaw(-1.0f);
				}
				else if(m_CurrFlipEvent.m_DirectionNum == 2)
				{
					m_CarController.SetYaw(1.0f);
				}
				else
				{
					m_CarController.SetYaw(-1.0f);
				}
			}
			else if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipZ)
			{
				if(m_CurrFlipEvent.m_DirectionNum == 1)
				{
					m_CarController.SetRoll(-1.0f);
				}
				else if(m_CurrFlipEvent.m_DirectionNum == 2)
				{
					m_CarController.SetRoll(1.0f);
				}
				else
				{
					m_CarController.SetRoll(-1.0f);
				}
			}
		}
		else
		{
			SetFlipInfo();
		}
		
		m_UIInputting = true;
	}
	
	/// <summary>
	/// Locking hides both steer buttons and zeroes steering at once. Unlocking only clears the
	/// flag, and Play shows the buttons again on a later grounded frame.
	/// </summary>
	public void SteerLock(bool value)
	{
		m_SteerLock = value;
		
		if(value)
		{
			m_UI_FrameGame.UI_Controll_LeftButton.SetActive(false);
			m_UI_FrameGame.UI_Controll_RightButton.SetActive(false);
			ReleaseSteer();
		}
	}
	
	/// <summary>
	/// Locking hides the current flip button and releases any held flip at once. Unlocking lets
	/// Play show the button again on the next stunt frame.
	/// </summary>
	public void FlipLock(bool value)
	{
		m_FlipLock = value;
		
		if(value)
		{
			m_FlipButton.SetActive(false);
			ReleaseFlip();
		}
	}
	
	/// <summary>
	/// Zeroes only the axes that are currently nonzero, and ends point gathering by clearing
	/// m_ActionPress.
	/// </summary>
	public virtual void ReleaseFlip()
	{
		m_ActionPress = false;
	
		if(m_CarController.rollInput != 0)
		{
			m_CarController.SetRoll(0.0f);
		}
		if(m_CarController.pitchInput != 0)
		{
			m_CarController.SetPitch(0.0f);	
		}
		if(m_CarController.yawInput != 0)
		{
			m_CarController.SetYaw(0.0f);
		}
		
		m_UIInputting = false;
	}
	
	/// <summary>
	/// Builds m_CurrFlipEvent from the flip event the car receiver is holding, or defaults to the Z
	/// axis with an alternating direction. For a Z flip, the car's current roll then overrides the
	/// direction.
	/// </summary>
	private void SetFlipInfo()
	{
		m_CurrFlipEvent = new FlipSpin();
		
		FlipSpin flipEvent = GetFlipEvent();
		
		if(flipEvent == null)
		{
			m_CurrFlipEvent = new FlipSpin();
			m_CurrFlipEvent.m_FlipSelect = FlipSpin.FlipSelect.FlipZ;
			m_CurrFlipEvent.m_DirectionNum = GetFlipDirection(m_CurrFlipEvent);
		}
		else
		{
			m_CurrFlipEvent.m_DirectionNum = flipEvent.m_DirectionNum;
			m_CurrFlipEvent.m_EventRemoveTime = flipEvent.m_EventRemoveTime;
			m_CurrFlipEvent.m_FlipSelect = flipEvent.m_FlipSelect;
		
			// Random picks uniformly among the axes the event enables, and falls back to X when
			// none is enabled.
			if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.Random)
			{			
				if(!flipEvent.m_fliX && !flipEvent.m_fliY && !flipEvent.m_fliZ)
				{
					m_CurrFlipEvent.m_FlipSelect = FlipSpin.FlipSelect.FlipX;
				}
				else
				{
					List<FlipSpin> spinEvents = new List<FlipSpin>();
				
					if(flipEvent.m_fliX)
					{
						FlipSpin spinEvent = new FlipSpin();
						spinEvent.m_FlipSelect = FlipSpin.FlipSelect.FlipX;
						spinEvents.Add(spinEvent);
					}				
					
					if(flipEvent.m_fliY)
					{
						FlipSpin spinEvent = new FlipSpin();
						spinEvent.m_FlipSelect = FlipSpin.FlipSelect.FlipY;
						spinEvents.Add(spinEvent);
					}
					
					if(flipEvent.m_fliZ)
					{
						FlipSpin spinEvent = new FlipSpin();
						spinEvent.m_FlipSelect = FlipSpin.FlipSelect.FlipZ;
						spinEvents.Add(spinEvent);
					}
				
					m_CurrFlipEvent.m_FlipSelect = spinEvents[Random.Range(0, spinEvents.Count)].m_FlipSelect;
				}
			}
		
			// A direction of 0 means "alternate". GetFlipDirection returns 0 only for a selection
			// other than X, Y or Z, and that case becomes 1.
			if(m_CurrFlipEvent.m_DirectionNum == 0)
			{
				m_CurrFlipEvent.m_DirectionNum = GetFlipDirection(m_CurrFlipEvent);
				
				if(m_CurrFlipEvent.m_DirectionNum == 0)
				{
					m_CurrFlipEvent.m_DirectionNum = 1;
				}
			}
		}	

		// Beyond the threshold, a negative quaternion z forces direction 1 and a positive one
		// forces direction 2. For a pure roll, ±0.15 is about 17 degrees; inside that band the
		// chosen direction stays.
		if(m_CurrFlipEvent.m_FlipSelect == FlipSpin.FlipSelect.FlipZ)
		{
			if(m_CarController.transform.rotation.z <= -m_FlipZFixedAngle*0.01f)
			{
				m_CurrFlipEvent.m_DirectionNum = 1;
			}
			else if(m_CarController.transform.rotation.z >= m_FlipZFixedAngle*0.01f)
			{
				m_CurrFlipEvent.m_DirectionNum = 2;
			}
		}
	}
	
	/// <summary>
	/// Returns the axis counter's current direction and flips the counter, so each axis gives 1, 2,
	/// 1, 2 independently. A counter of 0 is treated as 1.
	/// </summary>
	private int GetFlipDirection(FlipSpin flip)
	{
		int dir = 0;
				
		if(flip.m_FlipSelect == FlipSpin.FlipSelect.FlipX)
		{
			if(m_flipX == 0)
			{
				m_flipX = 1;
			}
			
			if(m_flipX == 1)
			{
				dir = 1;
				m_flipX = 2;
			}			
			else if(m_flipX == 2)
			{
				dir = 2;
				m_flipX = 1;
			}
		}
		else if(flip.m_FlipSelect == FlipSpin.FlipSelect.FlipY)
		{
			if(m_flipY == 0)
			{
				m_flipY = 1;
			}
			
			if(m_flipY == 1)
			{
				dir = 1;
				m_flipY = 2;
			}			
			else if(m_flipY == 2)
			{
				dir = 2;
				m_flipY = 1;
			}
		}
		else if(flip.m_FlipSelect == FlipSpin.FlipSelect.FlipZ)
		{
			if(m_flipZ == 0)
			{
				m_flipZ = 1;
			}
			
			if(m_flipZ == 1)
			{
				dir = 1;
				m_flipZ = 2;
			}			
			else if(m_flipZ == 2)
			{
				dir = 2;
				m_flipZ = 1;
			}
		}
		
		return dir;
	}
	
	/// <summary>
	/// Takes the receiver's pending flip event and clears it along with its enter flag, so one
	/// event starts only one stunt.
	/// </summary>
	private FlipSpin GetFlipEvent()
	{
		FlipSpin result  = null;
		
		if( m_CarEventReciever && m_CarEventReciever.m_FlipEvent != null )
        {
			result = m_CarEventReciever.m_FlipEvent;
			m_CarEventReciever.m_FlipEvent = null;
			m_CarEventReciever.m_FlipEventEnter = false;
		}
	
		return result;
	}
	
	/// <summary>
	/// Turns every emblem in the group off, then with probability m_TurnOnPercent (clamped to 0 to
	/// 1) turns some back on. The count defaults to the minimum count; a larger count replaces it
	/// when one of the weighted rolls below succeeds. Returns the count that was turned on.
	/// </summary>
	public virtual int SpawnEmblem(EmblemToggler emblem)
	{		
		emblem.TurnOffEmblem();
	
		int spawnEmblemCount = 0;
		
		float spawnPercent = Mathf.Clamp(emblem.m_TurnOnPercent, 0.0f, 1.0f);		
		float randomValue  = Random.value;
		
		if(spawnPercent >= randomValue)
		{					
			int emblemCount 			= emblem.m_EmblemGroups.Count;
			
			int turnOnMaxCount  		= emblem.m_TurnOnMaximumCount;
			float turnOnMaxPercent      = emblem.m_TurnOnMaximumPercent;
			
			int turnOnMinCount  		= emblem.m_TurnOnMinimumCount;			
			float turnOnMinPercent      = emblem.m_TurnOnMinimumPercent;
			
			spawnEmblemCount = turnOnMinCount;
			
			// The two percents are swapped when given in reverse order, so the gap below is never
			// negative.
			if(turnOnMaxPercent < turnOnMinPercent)
			{
				float tempChange = turnOnMaxPercent;
				
				turnOnMaxPercent = turnOnMinPercent;
				turnOnMinPercent = tempChange;
			}
		
			float percentGap = turnOnMaxPercent - turnOnMinPercent;
				
			if(turnOnMaxCount > emblemCount)
			{
				turnOnMaxCount = emblemCount;
			}
			
			int ratioCount = 0;
			
			// Counts are tried from the largest down, and the first roll that hits sets the count.
			// Chances run from the minimum percent up to the maximum on a 0 to 100 scale. For
			// example, with a maximum count of 3 and percents of 10 and 50, three emblems are
			// tried at 10%, two at 30% and one at 50%.
			for(int i = turnOnMaxCount - 1; i > -1; i--)
			{
				float checkValue = (Random.value * 100);
				
				// With a maximum count of 1 this divides 0 by 0 in float, giving NaN. The
				// comparison below is then false, and the minimum count is used.
				float currPercent = (percentGap * ((float)ratioCount / (turnOnMaxCount - 1))) + turnOnMinPercent;
				
				if(checkValue < currPercent)
				{
					spawnEmblemCount = i + 1;
					break;
				}
			
				ratioCount ++;
			}		
		}

		emblem.TurnOnEmblem(spawnEmblemCount);
		
		return spawnEmblemCount;
	}
	
	/// <summary>
	/// Called for each emblem picked up. It restarts the combo timer, adds the emblem's score to
	/// the target at once, and grows the combo bonus that ComboCheck pays out later. The combo
	/// counter appears from the second pickup in a chain.
	/// </summary>
	public virtual void GetEmblem()
	{
		StopCoroutine("ComboCheck");
		
		m_Combo = true;
		
		if(m_ComboCount > 0)
		{
			m_UIComboGroup.SetActive(true);
		}
		
		m_ComboCount ++;
		
		if(m_UIComboLabels != null && m_UIComboLabels.Length > 0)
		{
			for(int i = 0; i < m_UIComboLabels.Length; i++)
			{
				m_UIComboLabels[i].text = m_ComboCount.ToString("0");
			}
		}
		
		// Emblem score is the current multiplier times the base emblem score times the level
		// emblem ratio, truncated.
		int emblemGetScore = (int)(SingletonMonoBehaviour<GameManager>.Instance.MultipleRatio * (m_EmblemSocre) * SingletonMonoBehaviour<GameManager>.Instance.AddEmblemScoreRatioInLevel);
		
		// The bonus grows with the chain length. For example a ComboScore of 10 with a ratio of 1
		// over three pickups gives 10 + 20 + 30 = 60.
		m_CurrComboScore += m_ComboScore * m_ComboCount * SingletonMonoBehaviour<GameManager>.Instance.AddEmblemScoreRatioInLevel;
		
		StartCoroutine("ComboCheck");
		
		StopCoroutine("ScoreUp");
		
		m_MyScoreTarget = m_MyScoreTarget + emblemGetScore;
		
		int scoreStep = (int)(m_MyScoreTarget - m_MyScore);
		
		StartCoroutine("ScoreUp",scoreStep);
	}
	
	/// <summary>
	/// Runs after m_ComboTime seconds with no new pickup, because GetEmblem stops and restarts it
	/// each time. It then ends the chain and adds the accumulated bonus to the score target.
	/// </summary>
	private IEnumerator ComboCheck()
	{
		yield return new WaitForSeconds(m_ComboTime);
		
		m_ComboCount = 0;
		m_Combo = false;
		
		m_UIComboGroup.SetActive(false);
		
		m_MyScoreTarget = m_MyScoreTarget + (int)m_CurrComboScore;
		
		// Here the climb rate is also multiplied by the emblem ratio. With a ratio of 2, the climb
		// finishes in about half a second instead of one.
		int scoreStep = (int)((m_MyScoreTarget - m_MyScore) * SingletonMonoBehaviour<GameManager>.Instance.AddEmblemScoreRatioInLevel);
		
		StartCoroutine("ScoreUp",scoreStep);
		
		m_CurrComboScore = 0;
	}
	
	public virtual void CheckLapCount()
	{
	}
	
	/// <summary>
	/// Called by the reset button. It hides the button and enters RESET; Play then hands the reset
	/// to FollowAI.
	/// </summary>
	void Reset()
	{
		m_Reset = true;
		
		m_ResetButton.SetActive(false);
		
		m_GameState = GAMESTATE.RESET;
	}
	
	/// <summary>
	/// Publishes the state to GameManager every frame, runs Play, and keeps the multiplier badge in
	/// step. The badge is shown only while the multiplier is above 0.
	/// </summary>
	public virtual void Update()
	{
		SingletonMonoBehaviour<GameManager>.Instance.GameState = m_GameState;		
		
		// Main Play
		if(m_GameState == GAMESTATE.IDLE)
		{
			return;
		}
		
		Play();
		
		if(m_UI_FrameGame)
		{
			if(m_GameState == GAMESTATE.PLAY)
			{
				float multiRatio = SingletonMonoBehaviour<GameManager>.Instance.MultipleRatio;
			
				if(multiRatio > 0)
				{
					if(m_UIMultipleRatios != null && m_UIMultipleRatios.Length > 0)
					{
						for(int i = 0; i < m_UIMultipleRatios.Length; i++)
						{
							m_UIMultipleRatios[i].text = multiRatio.ToString();
						}
					}
				
					m_UIMultipleRatioGroup.SetActive(true);
				}
				else
				{
					m_UIMultipleRatioGroup.SetActive(false);
				}
			}
		}
		
		// Escape works only during play. The first press nearly freezes time at a scale of 0.001
		// and opens a confirm popup whose yes and no call OnExitGame and CancelExitGame. A second
		// press closes the popup and resumes.
		if(m_GameState == GAMESTATE.PLAY
			&& Input.GetKeyDown(KeyCode.Escape))
		{
			if(!m_ExitPop)
			{
				m_ExitPop = true;
				Time.timeScale = 0.001f;
			
				EventDelegate yesEvent = new EventDelegate(this, "OnExitGame");
				List<EventDelegate> yesEventList = new List<EventDelegate>();
				yesEventList.Add(yesEvent);
			
				EventDelegate noEvent = new EventDelegate(this, "CancelExitGame");
				List<EventDelegate> noEventList = new List<EventDelegate>();
				noEventList.Add(noEvent);
			
				m_ExitMessage = 
				SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty,
					                                                  SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Game_Pause", DefaultInfo.m_Language),
					                                                  yesEventList, true, noEventList);
			}
			else
			{
				if(m_ExitMessage != null)
				{
					SingletonMonoBehaviour<MessageManager>.Instance.ClosePop(m_ExitMessage);
					
					CancelExitGame();
				}
			}
		}
	}
	
	/// <summary>
	/// Starts the lobby load and restores normal time scale, so the load's physics-step wait can
	/// pass.
	/// </summary>
	public void OnExitGame()
	{
		GameAnalytics.NewDesignEvent("Race_Exit");
		
		StartCoroutine("LoadScene","Lobby");
		
		Time.timeScale = 1;
		m_ExitPop = false;
	}
	
	public void CancelExitGame()
	{		
		Time.timeScale = 1;
		m_ExitPop = false;
	}
	
	/// <summary>
	/// Keeps the skybox centred on the car and drives the countdown bar. When TimeManager's total
	/// reaches exactly 0, it starts the end sequence once.
	/// </summary>
	public virtual void LateUpdate()
	{
		// Main Play
		if(m_GameState == GAMESTATE.IDLE)
		{
			return;
		}
		
		if(m_CarController != null)
		{
			m_SkyBox.position = new Vector3(
				m_CarController.transform.position.x,
				m_CarController.transform.position.y,
				m_CarController.transform.position.z
			);
		}
		
		if(m_GameState != GAMESTATE.END)
		{
			m_GameTime = SingletonMonoBehaviour<TimeManager>.Instance.GetTotalTime();
			
			if(m_GameTime == 0 && !m_IsGameEnd)
			{
				m_ResetButton.SetActive(false);
				
				m_IsGameEnd = true;
				
				m_TimeBar.fillAmount = 0;
				
				SingletonMonoBehaviour<TimeManager>.Instance.TimeState = TimeManager.TimeStateEnum.STOP;
				
				if(m_UIEndAnim != null)
				{
					m_UIEndAnim.gameObject.SetActive(true);
				}
				
				m_GameState = GAMESTATE.END;
			}
			else
			{
				// Time percent
				float timePercent = SingletonMonoBehaviour<TimeManager>.Instance.GetTimeFill();
				
				m_TimeBar.fillAmount = timePercent;
				
				Color timeColor = m_TimeBar.color;
					
				// Below 30% of the time left, the green channel swings between about 0.1 and 0.9.
				// Its speed is 0.5 plus up to 2 more as time drains; for example 15% left gives
				// 1.5 per second.
				if(timePercent < 0.3f)
				{
					float percent = timePercent / 0.3f;
					
					// red time event
					float blinkSpeed = m_TimeColorTimeStemp + (2 - (percent*2));
					
					if(!m_TimeColorUp)
					{
						timeColor.g -= blinkSpeed * Time.deltaTime;
						
						if(timeColor.g <= 0.1f)
						{
							m_TimeColorUp = true;
						}
					}
					else
					{
						timeColor.g += blinkSpeed * Time.deltaTime;
						
						if(timeColor.g >= 0.9f)
						{
							m_TimeColorUp = false;
						}
					}
				}
				else
				{
					// Above 30% the bar returns to full green, and the next blink starts by fading
					// down.
					timeColor.g = 1;
					
					m_TimeColorUp = false;
				}
										
				m_TimeBar.color = timeColor;
			}
		}
	}
}
