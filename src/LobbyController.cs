/*
 * Runs the lobby scene. At startup it either restores the saved cars or seeds a new profile with a
 * starter car and starting currencies, spawns the selected car on a mount point and keeps the top
 * bar, stat bars, tune-level bar and play-point labels in step with the GameManager singleton.
 * Self-restarting coroutines poll time: RemainTimeCheck handles tuning and time-mission
 * countdowns, PalyPointGenTimeCheck refills play points, and CameraLook eases the camera and car
 * body each fixed step. The flags m_UIEvent, m_SpecialEvent and m_AbillityUp decide whether
 * panels, car switching, level-up handling and race start may proceed. Start depends on Awake
 * having loaded the save first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System;
using GameAnalyticsSDK;

public class LobbyController : MonoBehaviour {
	/// <summary>
	/// Scene name that LoadGameStage passes to LoadScene once the play-point cost has been paid.
	/// </summary>
	public string m_GameScene = string.Empty;
	public Camera m_MainCamera;
	/// <summary>
	/// Car instance returned by CarSpawner.Spawn for the car now on the mount. CameraLook rotates
	/// its CarBody child, OpenCarTune copies it for the tune panel, and TryTune runs the
	/// tune-completion animation on it.
	/// </summary>
	public CarInfo m_CarInfo;
	public CarSpawner m_CarSpawner;
	public Transform m_UIBasic;
	public Transform m_UICommon;	// 커먼UI 들
	public UIEvent_Tune m_UICarTune;
	public UIEvent_CarShop m_UICarShop;
	public UIEvent_ETCShop m_UIETCShop;
	public UIEvent_Mission m_UIMission;
	public Transform m_UICarPort;
	/// <summary>
	/// Set while the car shop or tune panel has taken over the lobby, and cleared by EventOff or
	/// UIInit. While it is set, OpenCarShop, OpenCarTune, OpenETCShop, OpenMission and
	/// LoadGameStage do nothing, and RemainTimeCheck hides the mission countdown.
	/// </summary>
	public bool m_UIEvent;
	/// <summary>
	/// Created in Start. SetUIICons parents every pre-created 3D part object under it, so it must
	/// exist before the first SpawnCar or SpawnNewCar.
	/// </summary>
	GameObject m_PartsParent;

	/// <summary>
	/// SpawnNewCar, SpawnCar and ActiveCar reparent the car model here with zero local position and
	/// identity rotation.
	/// </summary>
	public GameObject m_CarPosition;				// 자동차가 따라가는 목표지점
	public CameraLookTarget m_DefaultLookTarget;
	public float m_CameraMoveSpeed;
	public float m_CameraRotationSpeed;
	public float m_CarRotationSpeed;
	/// <summary>
	/// Latched true once a scene load has started, so a second successful LoadGameStage cannot
	/// start another LoadScene.
	/// </summary>
	bool m_LoadScene;
	public GameObject m_LoadingImage;
	public UILabel m_LoadingLabel;
	string m_Loading = "Loading";
	/// <summary>
	/// Dot counter for the loading label. LoadGameStage sets it to 1 and LoadScene advances it once
	/// per second, wrapping after m_CommaLimit.
	/// </summary>
	int m_CommaCount;
	int m_CommaLimit = 4;

	public LobbyCarSelection m_LobbyCarSelection;
	[Header("CarSelect")]
	bool m_CarChange;
	/// <summary>
	/// Index into GameManager.UserCarList of the car on the mount. SetCarSelectButton compares it
	/// with the list bounds to show the arrows, and RemainTimeCheck compares each car's index with
	/// it to choose between updating the centre labels and lighting a side notice mark.
	/// </summary>
	public int m_SelectCarNum;
	public UIButton m_SelectCarLeftButton;
	public UIButton m_SelectCarRightButton;
	/// <summary>
	/// Lit by RemainTimeCheck when some car to the left (or, for the right mark, to the right) of
	/// the selected one has a finished tune or a completed time mission. A mark is switched off
	/// only on a pass where no car on that side qualifies.
	/// </summary>
	public GameObject m_SelectLeftNoticeMark;
	public GameObject m_SelectRightNoticeMark;

	
	[Header("TopUserinfo")]
	public UILabel m_UserLevelLabel;
	public UISlider m_UserExpSlider;
	public UILabel m_UserNameLabel;
	public UILabel m_GoldLabel;
	public UILabel m_RubyLabel;
	public GameObject m_UserEmptyImage;
	public UITexture m_UserImage;


	public bool m_CurrCarTunning;			// 현재 선택된 차량의 튜닝 여부
	public bool m_CurrCarTimeEvent;		// 현재 선택된 차량의 시간미션수행중인가
	public UIGrid m_TuneGrid1;
	public UIGrid m_TuneGrid2;

	[Header("Carport")]
	public GameObject m_CarCountObject;
	public UILabel m_CurrCarNum;
	public UILabel m_UserCarTotalNum;
	public UIButton m_RaceStartButton;
	/// <summary>
	/// True while the carport upgrade popup is open. OnCarport sets it and CancelCarportLevelUp
	/// clears it, and Update's Escape handling treats it like an open panel.
	/// </summary>
	bool m_CarPortOn;

	public GameObject m_UICarTuneLevelObject;
	public UILabel m_UILabelTuneLevel;
	public UILabel m_UILabelTuneLevelExpPercent;
	public UISprite m_UISpriteCurrTuneExp;
	public UISprite m_UISpritePredictionTuneExp;

	/// <summary>
	/// True for the whole tune-completion sequence. TryTune sets it and the end of CarTuneUpEvent
	/// clears it. While it is set, car switching, shops, tuning, missions, race start, level-up
	/// handling and achievement checks are held back.
	/// </summary>
	public bool m_SpecialEvent;


	[Header("TuneLabel")]
	public Transform m_TuneLabelObject;
	public UILabel m_TuneTimeLabel;

	[Header("TimeMissionLabel")]
	public GameObject m_TimeMissionCompleteObject;
	public Transform m_TimeMissionLabelObject;
	public UILabel m_TimeMissionLabel;
	
	/// CarTuneUpEvent
	[Header("TuneUpEvent - Ability Popup")]
	public GameObject m_UILvUpEventCarTuneObejct;
	public UILabel m_UILvUpEventLabelTuneLevel;
	
	public UIButton m_UILvUpEventButtonSpeedUp;
	public UILabel m_UILvUpEventMaxLevelSpeed;
	public UILabel m_UILvUpEventCurrLevelSpeed;

	public UIButton m_UILvUpEventButtonHandleUp;
	public UILabel m_UILvUpEventMaxLevelHandle;
	public UILabel m_UILvUpEventCurrLevelHandle;
	public UIButton m_UILvUpEventButtonSafetyUp;
	public UILabel m_UILvUpEventMaxLevelSafety;
	public UILabel m_UILvUpEventCurrLevelSafety;
	public UIButton m_UILvUpEventButtonStuntUp;
	public UILabel m_UILvUpEventMaxLevelStunt;
	public UILabel m_UILvUpEventCurrLevelStunt;
	public UIButton m_UILvUpEventButtonEmblemUp;
	public UILabel m_UILvUpEventMaxLevelEmblem;
	public UILabel m_UILvUpEventCurrLevelEmblem;
	public UILabel m_UILabelAbillityExplotion;
	// Tune Message Box
	[Header("Messabe Popup")]	//CarTune OKButton Message
	bool m_IsPopOn;
	public GameObject m_UIMessageBox;
	public GameObject m_UIButtonMessageOK;
	public GameObject m_UIButtonMessageCancel;
	public UILabel m_UILabelMessageTitle;
	public UILabel m_UILabelMessage;

	/// CarMessageStat
	[Header("Common Ability Object")]
	public UISprite m_UISpriteStatSpeedCurr;
	public UISprite m_UISpriteStatSpeedMax;
	public UILabel m_UILabelStatSpeedCurr;
	/// <summary>
	/// Scale for the speed bars, read from the defaults table in UIInit. SetStatUI divides both the
	/// car's value and the table maximum by it, so UIInit must run before the first SetStatUI. The
	/// other four interface maxima work the same way.
	/// </summary>
	int m_UIStatSpeedMax;
	public UISprite m_UISpriteStatHandlingCurr;
	public UISprite m_UISpriteStatHandlingMax;
	public UILabel m_UILabelStatHandlingCurr;
	int m_UIStatHandlingMax;
	public UISprite m_UISpriteStatSafetyCurr;
	public UISprite m_UISpriteStatSafetyMax;
	public UILabel m_UILabelStatSafetyCurr;
	int m_UIStatSafetyMax;
	public UISprite m_UISpriteStatStuntCurr;
	public UISprite m_UISpriteStatStuntMax;
	public UILabel m_UILabelStatStuntCurr;
	int m_UIStatStuntMax;
	public UISprite m_UISpriteStatEmblemCurr;
	public UISprite m_UISpriteStatEmblemMax;
	public UILabel m_UILabelStatEmblemCurr;
	int m_UIStatEmblemMax;

	/// PlayPoint
	[Header("PlayPoint")]
	public GameObject m_PlayPointObject;
	public UILabel m_CarPlayPoint;
	public UILabel m_UserPlayPoint;
	/// <summary>
	/// True while the ability-raise popup waits for a choice. AbilityUpEvent polls it every frame
	/// and AbillityStatUp clears it. While it is set, UserLevelUpEvent and CheckLevelAchievement
	/// wait.
	/// </summary>
	bool m_AbillityUp;
	/// <summary>
	/// Stays -1 until Start reads "Play_Point_Gen_Time". PalyPointGenTimeCheck treats any
	/// non-positive value as not loaded yet and re-reads the table instead of refilling.
	/// </summary>
	public int m_PlayPointGenTime = -1;			// Seconds
	/// <summary>
	/// Cap for the shared play-point pool, read from "Play_Point", the same key that seeds the
	/// starting amount. PalyPointGenTimeCheck re-reads it when it is below 1.
	/// </summary>
	public int m_UserPlayPointLimit;


	/// Carport
	[Header("CarportPopup")]
	public GameObject m_CarportLevelupObeject;
	public UILabel m_UILabelCarPortNeedUserLevel;
	public UILabel m_UILabelCarPortNowCarportLevel;
	public UILabel m_UILabelCarPortNextCarpotLevel;
	public UILabel m_UILabelCarPortNowCanHaveCarCount;
	public UILabel m_UILabelCarPortNextCanHaveCarCount;
	public UILabel m_UILabelCarPortTermsGold;
	
	/// <summary>
	/// Cached table row for the current carport level, refreshed by SetCarportInfo. Update reads
	/// its CarPortCarHaveMax every frame, so Start must fill it before the first Update.
	/// </summary>
	private TBLevel m_CurrCarportLevel;

	public Transform m_MessageParentObject;

    /// <summary>
    /// While true, pressing Escape with no popup and no panel open does not raise the quit
    /// confirmation. LoadGameStage sets it when loading begins. Closing any popup with Escape, or
    /// CancelExitGame, clears it.
    /// </summary>
    public bool m_ExitPop;

	public LeaderBoardCheck m_LdeaderBoardCheck;

	public UIPopupList m_UIPopupList_LanguageSelect;  
	public UILabel m_UILabel_Language;  

	#region UNITY
	#region FUNCTION
	/// <summary>
	/// Runs before Start, so Start can rely on DataManager.m_HaveData. The save is loaded only when
	/// DataManager does not already hold data. The MessageManager parent is set here so that popups
	/// raised during Start are placed under this scene's object.
	/// </summary>
	void Awake()
	{
		if (!SingletonMonoBehaviour<DataManager>.Instance.m_HaveData)
            SingletonMonoBehaviour<DataManager>.Instance.Load("SaveData", "data");

		SingletonMonoBehaviour<MessageManager>.Instance.Init();
		SingletonMonoBehaviour<MessageManager>.Instance.m_MessageParentTr = m_MessageParentObject;
	}
	
	
	void Start () {
		m_SpecialEvent = false;
        m_ExitPop = false;
		// The spawner is added at runtime, so this object gets a new CarSpawner component in each
		// lobby session. Both branches below and the spawn calls at the end of Start depend on it
		// already existing.
		m_CarSpawner = gameObject.AddComponent<CarSpawner>();
		m_CarCountObject.gameObject.SetActive(true);
		m_TuneLabelObject.gameObject.SetActive(false);

		string username = Singleton<GooglePlayManager>.Instance.GetUserName();
		if(!string.IsNullOrEmpty(username))
		{
			// Names longer than 14 characters are cut to their first 14. For example, a
			// 20-character name keeps characters 0 to 13. When the service returns no name, the
			// stored username is kept and no profile image is requested.
			if(username.Length > 14)
				username = username.Substring(0, 14);
			SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_Username = username;
			StartCoroutine("SetUserImage");
		}

		m_UserNameLabel.text = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_Username;
		CarInfo carInfo = null;
		// With saved data present, the car is chosen by its m_SelectCar flag. The loop does not
		// break, so if several cars are flagged the last one wins and m_SelectCarNum takes that
		// index. If none is flagged, the first car is used and m_SelectCarNum keeps its existing
		// value.
		if(SingletonMonoBehaviour<DataManager>.Instance.m_HaveData)
		{
			if(SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count > 0)
			{
				for(int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count; i++)
				{
					if(SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i].m_SelectCar)
					{
						carInfo = SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i];
						m_SelectCarNum = i;
					}
				}

				if(carInfo == null)
				{
					carInfo = SingletonMonoBehaviour<GameManager>.Instance.UserCarList[0];
				}
			}
			else
			{
				// Save data exists but the car list is empty. A starter car of the "start_car"
				// type is built at tune level 1 with no experience and added to the list, then
				// currencies, play points, user level, carport level and experience are seeded
				// from the defaults table. carInfo is set only when the key returns a value.
				string carType = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_car");

                if (carType != null)
                {
                    TBCar car = SingletonMonoBehaviour<TableManager>.Instance.GetCarByType(carType);
                    carInfo = m_CarSpawner.GetDefaultCar(car.Idx);
                    carInfo.m_TuneLevel = 1;
                    carInfo.m_TuneLevelExp = 0;
                    SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Add(carInfo);
                }
						
				SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_gold")));
				SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_ruby")));
				SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point")));
				SingletonMonoBehaviour<GameManager>.Instance.UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
				SingletonMonoBehaviour<GameManager>.Instance.UserLevel = 1;
				SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel = 1;
				SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("exp"), 0);
			}
		}
		else
		{
			// With no save, the same profile seeding happens, but the starter CarInfo is not added
			// to the list. Only its m_Idx is used later, when SpawnNewCar builds, spawns and adds
			// a fresh car for that index.
			string carType = SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_car");

            if (carType != null)
            {
                TBCar car = SingletonMonoBehaviour<TableManager>.Instance.GetCarByType(carType);
                carInfo = m_CarSpawner.GetDefaultCar(car.Idx);
                carInfo.m_TuneLevel = 1;
                carInfo.m_TuneLevelExp = 0;
            }
			SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_gold")));
			SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("start_ruby")));
			SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point")));
			SingletonMonoBehaviour<GameManager>.Instance.UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
			SingletonMonoBehaviour<GameManager>.Instance.UserLevel = 1;
			SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel = 1;
			SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("exp"), 0);
		}
		SetGoldLabel();
		// Fills m_CurrCarportLevel, which Update reads every frame for the car-count label.
		SetCarportInfo();

		SetCarSelectButton();

		SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM("BGM/Lobby01");
		// Other objects reach this controller and the main camera through GameManager.
		// SpawnManager is initialized before UIInit and the spawn calls because SetUIICons and the
		// tune boxes take objects from its pools.
		SingletonMonoBehaviour<GameManager>.Instance.LobbyController = this;
		m_LobbyCarSelection.m_LobbyControll = this;
		SingletonMonoBehaviour<GameManager>.Instance.MainCamera = m_MainCamera;
		SingletonMonoBehaviour<SpawnManager>.Instance.Init();

		m_PartsParent = new GameObject("CarParts");
		m_CarChange = false;
		// UIInit must come before spawning: it loads the interface maxima that SetStatUI divides
		// by, and it resets panel state that SpawnCar then overwrites.
		UIInit();
		if(SingletonMonoBehaviour<DataManager>.Instance.m_HaveData)
		{
			// The saved path respawns the existing CarInfo, keeping its parts, stats and timers.
			// The new path needs only the table index.
			SpawnCar(carInfo);
		}
		else
		{
			SpawnNewCar(carInfo.m_Idx);
		}

		m_PlayPointGenTime = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point_Gen_Time"));
		m_UserPlayPointLimit = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point"));
		// These coroutines are started by name so that StopCoroutine with the same name elsewhere
		// can cancel and restart them. Both restart themselves indefinitely.
		StartCoroutine("RemainTimeCheck");
		StartCoroutine("PalyPointGenTimeCheck");
		SetUserLevelLabel();

        if (SingletonMonoBehaviour<GameManager>.Instance.NewRecordBestScore)
        {
            m_BestScoreCheck = true;
        }

		StartCoroutine("CheckLevelAchievement");

		SetLanGuagePopupList();
		// The popup selection and the label both show the display name of the current
		// DefaultInfo.m_Language.
		m_UIPopupList_LanguageSelect.value = GetUserLanguage();
		m_UILabel_Language.text = GetUserLanguage();
		m_ShowLeaderBoard = false;
		m_BestScoreCheck = false;
	}

	/// <summary>
	/// Fills the language popup with ten display names. GetUserLanguage and ChooseLanguage compare
	/// against exactly these literals, so changing an entry here means changing it in both of them
	/// as well.
	/// </summary>
	void SetLanGuagePopupList()
	{
		m_UIPopupList_LanguageSelect.Clear();
		m_UIPopupList_LanguageSelect.AddItem("한국어");
		m_UIPopupList_LanguageSelect.AddItem("English");
		m_UIPopupList_LanguageSelect.AddItem("日本語");
		m_UIPopupList_LanguageSelect.AddItem("中文（简体 )");
		m_UIPopupList_LanguageSelect.AddItem("中文（繁体 )");
		m_UIPopupList_LanguageSelect.AddItem("русский");
		m_UIPopupList_LanguageSelect.AddItem("português");
		m_UIPopupList_LanguageSelect.AddItem("Española");
		m_UIPopupList_LanguageSelect.AddItem("Tiếng Việt");
		m_UIPopupList_LanguageSelect.AddItem("ภาษาไทย");
	}
	
	/// <summary>
	/// Maps the current language to its popup display name. Any value outside the ten handled cases
	/// falls back to the English entry.
	/// </summary>
	string GetUserLanguage()
	{
		if(DefaultInfo.m_Language == Language.kr)					return "한국어";
		else if(DefaultInfo.m_Language == Language.us)				return "English";
		else if(DefaultInfo.m_Language == Language.jp)				return "日本語";
		else if(DefaultInfo.m_Language == Language.cn)				return "中文（简体 )";
		else if(DefaultInfo.m_Language == Language.tw)				return "中文（繁体 )";
		else if(DefaultInfo.m_Language == Language.ru)				return "русский";
		else if(DefaultInfo.m_Language == Language.pt)				return "português";
		else if(DefaultInfo.m_Language == Language.es)				return "Española";
		else if(DefaultInfo.m_Language == Language.vn)				return "Tiếng Việt";
		else if(DefaultInfo.m_Language == Language.th)				return "ภาษาไทย";
		return "English";
	}

	/// <summary>
	/// Maps the popup value back to a Language value. A value that matches no entry leaves the
	/// language unchanged, but the save and UIInit still run. UIInit re-initializes the four
	/// panels, switches them off and clears m_UIEvent.
	/// </summary>
	void ChooseLanguage()
	{
		if(m_UIPopupList_LanguageSelect.value == "한국어")
		{
			DefaultInfo.m_Language = Language.kr;
		}
		else if(m_UIPopupList_LanguageSelect.value == "English")
		{
			DefaultInfo.m_Language = Language.us;
		}
		else if(m_UIPopupList_LanguageSelect.value == "日本語")
		{
			DefaultInfo.m_Language = Language.jp;
		}
		else if(m_UIPopupList_LanguageSelect.value == "中文（简体 )")
		{
			DefaultInfo.m_Language = Language.cn;
		}
		else if(m_UIPopupList_LanguageSelect.value == "中文（繁体 )")
		{
			DefaultInfo.m_Language = Language.tw;
		}
		else if(m_UIPopupList_LanguageSelect.value == "русский")
		{
			DefaultInfo.m_Language = Language.ru;
		}
		else if(m_UIPopupList_LanguageSelect.value == "português")
		{
			DefaultInfo.m_Language = Language.pt;
		}
		else if(m_UIPopupList_LanguageSelect.value == "Española")
		{
			DefaultInfo.m_Language = Language.es;
		}
		else if(m_UIPopupList_LanguageSelect.value == "Tiếng Việt")
		{
			DefaultInfo.m_Language = Language.vn;
		}
		else if(m_UIPopupList_LanguageSelect.value == "ภาษาไทย")
		{
			DefaultInfo.m_Language = Language.th;
		}
		SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
		UIInit();
	}

	/// <summary>
	/// An open car-shop purchase or tune session is cancelled first, so the re-initialization in
	/// ChooseLanguage does not happen while those panels are still mid-operation.
	/// </summary>
	public void SelectLanguage()
	{
		if(m_UICarShop.m_isOn)
		{
			m_UICarShop.BuyCancel();
		}
		if(m_UICarTune.m_isOn)
		{
			m_UICarTune.Cancel();
		}
		ChooseLanguage();
		m_UILabel_Language.text = GetUserLanguage();
	}

	
	/// <summary>
	/// Shows the player's profile picture, or the empty placeholder when no texture is returned or
	/// the texture is named "UnityBlack". After a one-second wait it restarts only when the texture
	/// was null, so a placeholder texture ends the retries while a missing one is retried every
	/// second.
	/// </summary>
	IEnumerator SetUserImage()
	{
		Texture2D img = Singleton<GooglePlayManager>.Instance.GetUserImage();
		if((img != null) && (img.name != "UnityBlack"))
		{
			SingletonMonoBehaviour<GameManager>.Instance.UserImage = img;
			m_UserEmptyImage.SetActive(false);
			m_UserImage.gameObject.SetActive(true);
			m_UserImage.mainTexture = img;
		}
		else
		{
			m_UserImage.gameObject.SetActive(false);
			m_UserEmptyImage.SetActive(true);
		}
		yield return new WaitForSeconds(1f);
		if(img == null)
		{
			StartCoroutine("SetUserImage");
		}
	}

	// Get Play Point Gen Time Check
	IEnumerator PalyPointGenTimeCheck()
	{
		// One pass per roughly two seconds: wait, process, wait, restart by name. SpawnCar,
		// SpawnNewCar and LoadGameStage stop it by name and start it again, which restarts the
		// cycle.
		yield return new WaitForSeconds(1f);
		if(m_PlayPointGenTime > 0)
		{
			// 유저 공유 플레이 포인트
			TimeSpan userSpanTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime() - SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_UserPlayPointLastGenTime;
			// Whole seconds since the pool last gained a point. A point is granted per full
			// generation period, using a strict greater-than, so at exactly one period elapsed
			// nothing happens until a later pass.
			int userGenTime = (int)userSpanTime.TotalSeconds;
			if(userGenTime > m_PlayPointGenTime)
			{
				// With a period of 300 s and 1000 s elapsed, fillCount is 3 and rest is 100.
				// Setting the last-gen time to now minus 100 s carries those leftover seconds into
				// the next period instead of losing them.
				int fillCount = userGenTime / m_PlayPointGenTime;
				int rest = userGenTime % m_PlayPointGenTime;
				if(m_UserPlayPointLimit < 1)
				{
					m_UserPlayPointLimit = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point"));
				}
				// The pool is capped at m_UserPlayPointLimit. With a limit of 5, a current value
				// of 3 and a fill of 3, the sum 6 is not below 5, so only 2 are added. At or above
				// the limit nothing is added, but the timer still advances, so time spent full
				// does not bank points.
				if(m_UserPlayPointLimit > SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint)
				{
					if(SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint+fillCount < m_UserPlayPointLimit)
					{
						SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), fillCount);
					}
					else
					{
						SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), (m_UserPlayPointLimit-SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint));
					}
				}
				SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().AddSeconds(-rest);
				SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
				SetPlayPointLabel();
			}

			// 유저의 차 플레이 포인트
			if(SingletonMonoBehaviour<GameManager>.Instance.UserCar != null)
			{
				TimeSpan carspanTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime() - SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPointLastGenTime;
				int carGenTime = (int)carspanTime.TotalSeconds;
				if(carGenTime > m_PlayPointGenTime)
				{
					TBCar tbCar = SingletonMonoBehaviour<TableManager>.Instance.GetCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_Idx);
					int fillCount = carGenTime / m_PlayPointGenTime;
					int rest = carGenTime % m_PlayPointGenTime;
					if(tbCar.PlayPoint > SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint)
					{
						if(SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint+fillCount < tbCar.PlayPoint)
						{
							SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint += fillCount;
						}
						else
						{
							SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint = tbCar.PlayPoint;
						}
					}
					SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().AddSeconds(-rest);
					SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
					SetPlayPointLabel();
				}
			}
		}
		else
		{
			// The period was not loaded yet, so it is re-read and refilling starts on a later
			// pass.
			m_PlayPointGenTime = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point_Gen_Time"));
		}
		yield return new WaitForSeconds(1f);
		StartCoroutine("PalyPointGenTimeCheck");
	}

	/// <summary>
	/// Fills the tune-level bar for a car. The experience ratio is clamped to 1 for the label and
	/// the fill. For example, 45 of 120 gives 0.375, shown as "37". With isTune, a second bar
	/// previews (experience + predicted tune experience) / level maximum. For example, (45 + 30) /
	/// 120 gives 0.625. Without it, the preview is zeroed and hidden.
	/// </summary>
	public void SetUITuneLevelInfo(CarInfo car, bool isTune = false)
	{
		m_UICarTuneLevelObject.SetActive(true);
		int currExp = car.m_TuneLevelExp;
		int currLevel = car.m_TuneLevel;
		m_UILabelTuneLevel.text = currLevel.ToString();
		int currMaxExp = SingletonMonoBehaviour<TableManager>.Instance.GetCarTuneLevel(currLevel).CarTuneLevelExp;
		float currExpPer = (float)currExp / (float)currMaxExp;
		if(currExpPer > 1f)		currExpPer = 1f;
		m_UILabelTuneLevelExpPercent.text = ((int)(currExpPer * 100)).ToString("0");
		m_UISpriteCurrTuneExp.fillAmount = currExpPer;
		if(isTune)
		{
			m_UISpritePredictionTuneExp.gameObject.SetActive(true);
			float nextExpPer = ((float)(currExp+car.m_CarTune.m_TunePredictionExp) / (float)currMaxExp);
			m_UISpritePredictionTuneExp.fillAmount = nextExpPer;
		}
		else
		{
			m_UISpritePredictionTuneExp.fillAmount = 0f;
			m_UISpritePredictionTuneExp.gameObject.SetActive(false);
		}
	}
	

	public void SetGoldLabel()
	{
		m_GoldLabel.text = SingletonMonoBehaviour<GameManager>.Instance.UserGold.ToString();
		m_RubyLabel.text = SingletonMonoBehaviour<GameManager>.Instance.UserRuby.ToString();
	}

	public void SetUserLevelLabel()
	{
		m_UserLevelLabel.text = SingletonMonoBehaviour<GameManager>.Instance.UserLevel.ToString();
		// Row for the current user level. Its UserLevelExp is the experience needed to level up
		// from here.
		TBLevel userLevel = SingletonMonoBehaviour<TableManager>.Instance.GetUserLevel(SingletonMonoBehaviour<GameManager>.Instance.UserLevel);
		// 현재 차량의 경험치가 최대경험치(만랩) 보다 많을 때
		if(SingletonMonoBehaviour<GameManager>.Instance.UserLevelExp > SingletonMonoBehaviour<TableManager>.Instance.GetUserLevel(SingletonMonoBehaviour<TableManager>.Instance.GetUserMaxLevel()).UserLevelExp)
		{
			// Experience beyond the top level's threshold is clamped to that threshold and the bar
			// is shown full. No level-up is started on this path.
			SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("exp"), SingletonMonoBehaviour<TableManager>.Instance.GetUserLevel(SingletonMonoBehaviour<TableManager>.Instance.GetUserMaxLevel()).UserLevelExp);
			m_UserExpSlider.value = 1f;
		}
		else
		{
			// The slider is set to 1 minus the ratio. For example, 30 of 120 experience gives a
			// slider value of 0.75.
			float expPec = (float)SingletonMonoBehaviour<GameManager>.Instance.UserLevelExp / (float)userLevel.UserLevelExp;
			m_UserExpSlider.value = 1f-expPec;
			if(SingletonMonoBehaviour<GameManager>.Instance.UserLevelExp >= userLevel.UserLevelExp)
			{
				// When experience reaches the threshold, UserLevelUpEvent handles one level and
				// calls back into this method, so surplus experience that covers several levels is
				// processed one level per round.
				StartCoroutine("UserLevelUpEvent");
			}
		}
		m_UserLevelLabel.text = SingletonMonoBehaviour<GameManager>.Instance.UserLevel.ToString();
	}

	/// <summary>
	/// Handles one level-up once the lobby is idle: no car moving, no ability popup, no popup flag
	/// and no special event. Otherwise it retries at the end of every frame until those clear.
	/// </summary>
	IEnumerator UserLevelUpEvent()
	{
		if(!m_LobbyCarSelection.GetMoving() && !m_AbillityUp && !m_IsPopOn && !m_SpecialEvent)
		{
            TBLevel currUserLevel = SingletonMonoBehaviour<TableManager>.Instance.GetUserLevel(SingletonMonoBehaviour<GameManager>.Instance.UserLevel);

			// The threshold is subtracted rather than experience being reset, so surplus carries
			// over. For example, a threshold of 100 with 130 experience leaves 30 at the next
			// level.
			if (SingletonMonoBehaviour<GameManager>.Instance.UserLevelExp >= currUserLevel.UserLevelExp)
			{
                // 이벤트
				SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("exp"), -currUserLevel.UserLevelExp);
                SingletonMonoBehaviour<GameManager>.Instance.UserLevel++;

                // A level-up refills the shared pool to the "Play_Point" amount when it is below
                // it, and restarts the pool's generation timer in both cases.
                if (SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint < int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point")))
                {
                    SingletonMonoBehaviour<GameManager>.Instance.SetItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("PlayPoint"), int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Play_Point")));
                    SingletonMonoBehaviour<GameManager>.Instance.UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                }
                else
                {
                    SingletonMonoBehaviour<GameManager>.Instance.UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                }

                // Every owned car is refilled to its table maximum of play points and its
                // generation timer restarts.
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count > 0)
                {
                    for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count; i++)
                    {
                        CarInfo car = SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i];
                        TBCar tbCar = SingletonMonoBehaviour<TableManager>.Instance.GetCar(car.m_Idx);
                        car.m_CarPlayPoint = tbCar.PlayPoint;
                        car.m_CarPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                    }
                }
                SetPlayPointLabel();

                // A level row with a reward type shows a popup whose button calls
                // UserLevelUpResponse with this row as the parameter, and saving happens there.
                // Rows without a reward save immediately.
                if (currUserLevel.UserLevelEventType != string.Empty)
                {
                    EventDelegate.Parameter param = new EventDelegate.Parameter();
                    param.value = currUserLevel;
                    param.expectedType = typeof(TBLevel);
                    EventDelegate eventDel = new EventDelegate(this, "UserLevelUpResponse");
                    eventDel.parameters[0] = param;
                    var del = new List<EventDelegate>();
                    del.Add(eventDel);

                    string message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Get_Item_LvUp", DefaultInfo.m_Language), (SingletonMonoBehaviour<GameManager>.Instance.UserLevel - 1).ToString(), SingletonMonoBehaviour<GameManager>.Instance.UserLevel.ToString(), SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(currUserLevel.UserLevelEventType).NameDescIdx, DefaultInfo.m_Language), currUserLevel.UserLevelEventValue);
                    // For a car reward the value argument is passed as null, so the message does
                    // not print the reward amount.
                    if (currUserLevel.UserLevelEventType == "car")
                    {
                        message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Get_Item_LvUp", DefaultInfo.m_Language), (SingletonMonoBehaviour<GameManager>.Instance.UserLevel - 1).ToString(), SingletonMonoBehaviour<GameManager>.Instance.UserLevel.ToString(), SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(currUserLevel.UserLevelEventType).NameDescIdx, DefaultInfo.m_Language), null);
                    }
                    SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, message, del);
                }
                else
                {
                    SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                }
				StartCoroutine("CheckLevelAchievement");
			}
			SetUserLevelLabel();
		}
		else
		{
			yield return new WaitForEndOfFrame();
			StartCoroutine("UserLevelUpEvent");
		}
	}


	/// <summary>
	/// Reports the highest achievement tier reached at the current level: 30, 15, 10, 5 or 2 and
	/// above, one tier per pass after a one-second wait. When a tier was reported it restarts, so
	/// it keeps polling about once a second. Below level 2 it ends until UserLevelUpEvent starts it
	/// again. While a popup or event is busy it retries every three seconds.
	/// </summary>
	IEnumerator CheckLevelAchievement()
	{
		if(!m_AbillityUp && !m_IsPopOn && !m_SpecialEvent)
		{
			yield return new WaitForSeconds(1f);
            bool recheck = false;
			if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel >= 30)
			{
				Singleton<GooglePlayManager>.Instance.ActiveAchievements(AchievementsId.BestTecnician);
                recheck = true;
			}
			else if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel >= 15)
			{				
				Singleton<GooglePlayManager>.Instance.ActiveAchievements(AchievementsId.HighLevelTuner);
                recheck = true;
			}
			else if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel >= 10)
			{
				Singleton<GooglePlayManager>.Instance.ActiveAchievements(AchievementsId.Tunnder);
                recheck = true;
			}
			else if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel >= 5)
			{
				Singleton<GooglePlayManager>.Instance.ActiveAchievements(AchievementsId.NoviceTuner);
                recheck = true;
			}
			else if(SingletonMonoBehaviour<GameManager>.Instance.UserLevel >= 2)
			{
				Singleton<GooglePlayManager>.Instance.ActiveAchievements(AchievementsId.Start);
                recheck = true;
			}

            if (recheck)
            {
                StartCoroutine("CheckLevelAchievement");
            }
		}
		else
		{
			yield return new WaitForSeconds(3f);
			StartCoroutine("CheckLevelAchievement");
		}
	}




	/// <summary>
	/// Button callback for the level-up reward popup. It grants the row's reward item with its
	/// amount through GameManager.AddItem, passing this controller along, then refreshes the
	/// currency, level and play-point labels and saves.
	/// </summary>
	void UserLevelUpResponse(TBLevel tbLevel)
	{
		SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(tbLevel.UserLevelEventType), tbLevel.UserLevelEventValue, this);
		SetGoldLabel();
		SetUserLevelLabel();
		SetPlayPointLabel();
		SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
	}

	/// <summary>
	/// Must be called again after the carport level changes. TryCarpotLevelUp does this after a
	/// successful upgrade.
	/// </summary>
	public void SetCarportInfo()
	{
		m_CurrCarportLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCarPortLevel(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel);
	}

	/// <summary>
	/// The loop leaves minNum at 0 and maxNum at Count - 1. An empty list leaves them at
	/// int.MaxValue and int.MinValue, which hides both arrows. With 3 cars and index 0, left is
	/// hidden and right is shown. At index 2, right is hidden.
	/// </summary>
	public void SetCarSelectButton()
	{
		List<CarInfo> userCarList = SingletonMonoBehaviour<GameManager>.Instance.UserCarList;
		int minNum = int.MaxValue;
		int maxNum = int.MinValue;
		if(userCarList.Count > 0)
		{
			for(int i = 0; i < userCarList.Count; i++)
			{
				if(i < minNum)	minNum = i;
				if(i > maxNum)	maxNum = i;
			}
		}
		if(minNum >= m_SelectCarNum)
		{
			m_SelectCarLeftButton.gameObject.SetActive(false);
		}
		else
		{
			m_SelectCarLeftButton.gameObject.SetActive(true);
		}
		if(maxNum <= m_SelectCarNum)
		{
			m_SelectCarRightButton.gameObject.SetActive(false);
		}
		else
		{
			m_SelectCarRightButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Per-category tuning rows for the car most recently passed to SetUIICons. Each call refills
	/// them from TableManager.
	/// </summary>
	public List<TBCar> m_TBCarList = new List<TBCar>();

	public List<TBCarTunning> m_CarTune_Front = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_Side = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_Rear = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_Top = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_Wheel = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_BodyColor = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_Pattern = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_NameBoard = new List<TBCarTunning>();
	public List<TBCarTunning> m_CarTune_NameColor = new List<TBCarTunning>();

	/// <summary>
	/// Resource path prefix for body parts. Front, side, rear and top meshes are loaded from
	/// m_DirCarBody + "/" + carType.
	/// </summary>
	string m_DirCarBody = "Car/CarBody";

	/// <summary>
	/// Rebuilds m_TBCarList from the table's car list, skipping null entries. A null or empty table
	/// list leaves it empty.
	/// </summary>
	void CarDicSet()
	{
		m_TBCarList.Clear();
		List<TBCar> tbCarList = SingletonMonoBehaviour<TableManager>.Instance.GetCarList();
		if(tbCarList != null && tbCarList.Count > 0)
		{
			for(int i = 0; i < tbCarList.Count; i++)
			{
                if (tbCarList[i] != null)
                {
                    m_TBCarList.Add(tbCarList[i]);
                }
			}
		}
	}
	/// <summary>
	/// Tune summary boxes created by AddTuneCancelButton. Every path that rebuilds or hides the
	/// tune grids detaches each box, returns it to the "UIButton" pool and then clears this list.
	/// </summary>
	public List<UITuneBox> m_TuneBoxList = new List<UITuneBox>();

	/// <summary>
	/// Each panel is activated before its Init and then switched off with OffEvent, and each gets a
	/// back-reference to this controller. The five interface maxima are parsed here with int.Parse,
	/// which throws if a key is missing or not numeric. All lobby popups are hidden and m_UIEvent
	/// is cleared.
	/// </summary>
	void UIInit()
	{
		m_UICarPort.gameObject.SetActive(true);
		m_UICarTune.m_LobbyControll = this;
		m_UICarShop.m_LobbyControll = this;
		m_UIETCShop.m_LobbyControll = this;
		m_UIMission.m_LobbyControll = this;
		m_UICarTune.gameObject.SetActive(true);
		m_UICarShop.gameObject.SetActive(true);
		m_UIETCShop.gameObject.SetActive(true);
		m_UIMission.gameObject.SetActive(true);
		m_UICarTune.Init();
		m_UICarShop.Init();
		m_UIETCShop.Init();
		m_UIMission.Init();
		m_UICarTune.OffEvent();
		m_UICarShop.OffEvent();
		m_UIETCShop.OffEvent();
		m_UIMission.OffEvent();

		m_UIStatSpeedMax = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("interface_speed_max"));
		m_UIStatHandlingMax = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("interface_handling_max"));
		m_UIStatSafetyMax = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("interface_safety_max"));
		m_UIStatStuntMax = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("interface_stunt_max"));
		m_UIStatEmblemMax = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("interface_emblem_max"));

		m_UIEvent = false;
		if(m_LoadingImage)
			m_LoadingImage.SetActive(false);
		m_UIMessageBox.SetActive(false);
		m_UILvUpEventCarTuneObejct.SetActive(false);
		m_CarportLevelupObeject.SetActive(false);
	}

	/// <summary>
	/// Closes the mission panel, the extra shop and the carport popup before a full-screen panel
	/// takes over.
	/// </summary>
	void UIPopObejctOff()
	{
		if(m_UIMission.m_isOn)	m_UIMission.OffEvent();
		if(m_UIETCShop.m_isOn)	m_UIETCShop.OffEvent();
		m_CarportLevelupObeject.SetActive(false);
	}

	/// <summary>
	/// Opens only when the garage has room. For example, with a carport cap of 3 and 3 owned cars,
	/// a shortage message is shown instead. On opening, the carport view, tune-level bar, play
	/// points and tune grids are hidden and the tune boxes are returned to the pool.
	/// </summary>
	public void OpenCarShop()
	{
		if(!m_UIEvent && !m_LobbyCarSelection.GetMoving() && !m_SpecialEvent)
		{
			TBLevel currCarportLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCarPortLevel(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel);
			if(SingletonMonoBehaviour<GameManager>.Instance.UserCarCount < currCarportLevel.CarPortCarHaveMax)
			{
				m_UIEvent = true;
				UIPopObejctOff();
				m_UICarTuneLevelObject.SetActive(false);
				m_UICarPort.gameObject.SetActive(false);
				m_PlayPointObject.SetActive(false);
				if(m_TuneBoxList.Count > 0)
				{
					for(int i = 0; i < m_TuneBoxList.Count; i++)
					{
						m_TuneBoxList[i].transform.parent = null;
						SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("UIButton", m_TuneBoxList[i].transform);
					}
					m_TuneBoxList.Clear();
				}
				m_TuneLabelObject.gameObject.SetActive(false);
				m_TuneGrid1.gameObject.SetActive(false);
				m_TuneGrid2.gameObject.SetActive(false);
				
				
				m_UICarShop.OnEvent();
			}
			else
			{
				SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Carport_car_shortage", DefaultInfo.m_Language));
			}
		}
	}

	public void OpenCarTune()
	{
		// The copy is made before the checks, so it is refreshed on every call, including calls
		// where the panel then stays closed.
		m_UICarTune.m_TunningCar = m_CarSpawner.CopyCarInfo(m_CarInfo);
		// Tuning opens only when the selected car is not already tuning, is not running or holding
		// a completed time mission, no special event or panel is active, and no car is moving.
		if(!m_CurrCarTunning && !m_SpecialEvent &&
		   !SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_MissionComplete &&
		   !SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_MissionProgress && !m_UIEvent && !m_LobbyCarSelection.GetMoving())
		{
			m_UIEvent = true;
			UIPopObejctOff();
			m_CarCountObject.gameObject.SetActive(false);
			m_UICarPort.gameObject.SetActive(false);
			m_UICarTune.OnEvent();
		}
	}

	public void OpenETCShop()
	{
		// 이벤트 팝업이 열려 있는 상태가 아니고, 오른쪽 차량 이동중이 아닐 때
		if(!m_UIETCShop.m_isOn && !m_UICarShop.m_isOn && !m_UICarTune.m_isOn && !m_UIEvent && !m_LobbyCarSelection.GetMoving() && !m_SpecialEvent)
		{
			if(m_UIMission.m_isOn)	m_UIMission.OffEvent();
			m_CarportLevelupObeject.SetActive(false);
			m_UIETCShop.OnEvent();
		}
	}
	public void OpenMission()
	{
		// 이벤트 팝업이 열려 있는 상태가 아니고, 오른쪽 차량 이동중이 아닐 때
		if(!m_UIMission.m_isOn && !m_UICarShop.m_isOn && !m_UICarTune.m_isOn && !m_UIEvent && !m_LobbyCarSelection.GetMoving() && !m_SpecialEvent)
		{
			if(m_UIETCShop.m_isOn)	m_UIETCShop.OffEvent();
			m_CarportLevelupObeject.SetActive(false);
			m_UIMission.OnEvent();
		}
	}


	/// <summary>
	/// Returns the lobby to its idle layout after a full-screen panel closes. CameraLook is stopped
	/// by name before it is started again, so only one camera chain runs and it targets the default
	/// view.
	/// </summary>
	public void EventOff()
	{
		m_UIEvent = false;
		m_UICarPort.gameObject.SetActive(true);
		m_UICarTuneLevelObject.SetActive(true);
		m_CarCountObject.gameObject.SetActive(true);
		SetGoldLabel();
		StopCoroutine("CameraLook");
		StartCoroutine("CameraLook", m_DefaultLookTarget);
	}

	/// <summary>
	/// Returns every parts icon in the nine per-category lists owned by the tune panel to the
	/// "PartsList_Icon" pool and clears the lists, so SetUIICons starts from empty.
	/// </summary>
	void InitTunePrefabList()
	{
		if(m_UICarTune.m_FrontPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_FrontPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_FrontPrefabList[i]);
			}
			m_UICarTune.m_FrontPrefabList.Clear();
		}
		if(m_UICarTune.m_SidePrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_SidePrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_SidePrefabList[i]);
			}
			m_UICarTune.m_SidePrefabList.Clear();
		}
		if(m_UICarTune.m_RearPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_RearPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_RearPrefabList[i]);
			}
			m_UICarTune.m_RearPrefabList.Clear();
		}
		if(m_UICarTune.m_TopPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_TopPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_TopPrefabList[i]);
			}
			m_UICarTune.m_TopPrefabList.Clear();
		}
		if(m_UICarTune.m_WheelPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_WheelPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_WheelPrefabList[i]);
			}
			m_UICarTune.m_WheelPrefabList.Clear();
		}
		if(m_UICarTune.m_BodyColorPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_BodyColorPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_BodyColorPrefabList[i]);
			}
			m_UICarTune.m_BodyColorPrefabList.Clear();
		}
		if(m_UICarTune.m_NameBoardPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_NameBoardPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_NameBoardPrefabList[i]);
			}
			m_UICarTune.m_NameBoardPrefabList.Clear();
		}
		if(m_UICarTune.m_NameBoardColorPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_NameBoardColorPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_NameBoardColorPrefabList[i]);
			}
			m_UICarTune.m_NameBoardColorPrefabList.Clear();
		}
		if(m_UICarTune.m_PatternPrefabList.Count > 0)
		{
			for(int i = 0; i < m_UICarTune.m_PatternPrefabList.Count; i++)
			{
				SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("PartsList_Icon", m_UICarTune.m_PatternPrefabList[i]);
			}
			m_UICarTune.m_PatternPrefabList.Clear();
		}
	}

	/// <summary>
	/// For each tuning category, every row whose part differs from what the car currently uses gets
	/// a hidden icon in the tune panel's parts grid, named by the row's Idx and placed at x = i.
	/// Mesh categories also pre-create one 3D copy of the part under m_PartsParent. The car's
	/// current choice is skipped, so it is never listed as an option.
	/// </summary>
	void SetUIICons(CarInfo car)
	{
		string itemFileName = "UI_CarPartsItem";
		InitTunePrefabList();


		// FRONT
		m_CarTune_Front = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Front");
		if(m_CarTune_Front.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Front.Count; i++)
			{
				if(m_CarTune_Front[i].List != car.m_CarPartsName.m_Front)
				{
					// Body part object names follow carType + "_F_" + row List. The icon path is
					// Car/Icon/<type>/Icon_<type>_F_<List>. Side, rear and top use "_S_", "_B_"
					// and "_T_".
					string objName = car.m_CarType + "_F_" + m_CarTune_Front[i].List;
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, m_DirCarBody+"/"+car.m_CarType, m_PartsParent.transform);
					Transform prefabItem = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefabItem.name = m_CarTune_Front[i].Idx;
					prefabItem.parent = m_UICarTune.m_PartsGrid.transform;
					prefabItem.localPosition = new Vector3(i, 0, 0);
					prefabItem.localScale = Vector3.one;
					prefabItem.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/"+car.m_CarType+"/Icon_"+car.m_CarType+"_F_"+m_CarTune_Front[i].List) as Texture;
					prefabItem.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefabItem.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_FrontPrefabList.Add(prefabItem);
					m_UICarTune.m_PartsGrid.AddChild(prefabItem);
					prefabItem.gameObject.SetActive(false);
				}
			}
			
		}
		// SIDE
		m_CarTune_Side = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Side");
		if(m_CarTune_Side.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Side.Count; i++)
			{
				if(m_CarTune_Side[i].List != car.m_CarPartsName.m_Side)
				{
					string objName = car.m_CarType + "_S_" + m_CarTune_Side[i].List;
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, m_DirCarBody+"/"+car.m_CarType, m_PartsParent.transform);
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefab.name = m_CarTune_Side[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/"+car.m_CarType+"/Icon_"+car.m_CarType+"_S_"+m_CarTune_Side[i].List) as Texture;
					prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_SidePrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}		
		// REAR
		m_CarTune_Rear = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Back");
		if(m_CarTune_Rear.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Rear.Count; i++)
			{
				if(m_CarTune_Rear[i].List != car.m_CarPartsName.m_Rear)
				{
					string objName = car.m_CarType + "_B_" + m_CarTune_Rear[i].List;
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, m_DirCarBody+"/"+car.m_CarType, m_PartsParent.transform);
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefab.name = m_CarTune_Rear[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/"+car.m_CarType+"/Icon_"+car.m_CarType+"_B_"+m_CarTune_Rear[i].List) as Texture;
					prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_RearPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}
		// TOP
		m_CarTune_Top = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Top");
		if(m_CarTune_Top.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Top.Count; i++)
			{
				if(m_CarTune_Top[i].List != car.m_CarPartsName.m_Top)
				{
					string objName = car.m_CarType + "_T_" + m_CarTune_Top[i].List;
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, m_DirCarBody+"/"+car.m_CarType, m_PartsParent.transform);
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefab.name = m_CarTune_Top[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/"+car.m_CarType+"/Icon_"+car.m_CarType+"_T_"+m_CarTune_Top[i].List) as Texture;
					prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_TopPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}
		// WHEEL
		m_CarTune_Wheel= SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Wheel");
		if(m_CarTune_Wheel.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Wheel.Count; i++)
			{
				if(m_CarTune_Wheel[i].List != car.m_CarPartsName.m_Wheel)
				{
					// Wheels are shared across car types. The object name comes from the
					// common-parts table and the mesh from "Car/Wheel", and the icon is looked up
					// by the row's List alone.
					string objName = SingletonMonoBehaviour<TableManager>.Instance.GetCarCommonParts(m_CarTune_Wheel[i].List).Object;
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, "Car/Wheel", m_PartsParent.transform);
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefab.name = m_CarTune_Wheel[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/Wheel/Icon_"+m_CarTune_Wheel[i].List) as Texture;
					prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_WheelPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}
		// BodyColor
		m_CarTune_BodyColor= SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Body_Color");
		// Body colours use a four-swatch icon and have no mesh. The colour row names four colour
		// keys, and each key's Type is an "r|g|b|a" string. Swatch slots are filled as index 1
		// front, 2 side, 3 back and 0 top.
		if(m_CarTune_BodyColor != null && m_CarTune_BodyColor.Count > 0)
		{
			for(int i = 0; i < m_CarTune_BodyColor.Count; i++)
			{
				if(m_CarTune_BodyColor[i].List != car.m_CarColor)
				{
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", "UI_FourColorItem", "UI");
					prefab.name = m_CarTune_BodyColor[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;

					TBCarBodyColor tbCarBodyColor = SingletonMonoBehaviour<TableManager>.Instance.GetCarBodyColor(m_CarTune_BodyColor[i].List);
					// FRONT
					string currColorDic = SingletonMonoBehaviour<TableManager>.Instance.GetColor(tbCarBodyColor.Front).Type;
					char split = '|';
					string[] tempArray = currColorDic.Split(split);
					// Parsing with the invariant culture reads "." as the decimal point on every
					// device locale. For example, "1|0.5|0|1" becomes Color(1, 0.5, 0, 1). A
					// string with fewer than four fields throws when indexed.
					float r = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
					float g = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					float b = float.Parse(tempArray[2], CultureInfo.InvariantCulture);
					float a = float.Parse(tempArray[3], CultureInfo.InvariantCulture);
					
					Color frontColor = new Color(r, g, b, a);
					prefab.GetComponent<UI_PartsItem>().m_FourColor[1].color = frontColor;
					// SIDE
					currColorDic = SingletonMonoBehaviour<TableManager>.Instance.GetColor(tbCarBodyColor.Side).Type;
					tempArray = currColorDic.Split(split);
					r = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
					g = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					b = float.Parse(tempArray[2], CultureInfo.InvariantCulture);
					a = float.Parse(tempArray[3], CultureInfo.InvariantCulture);
					
					Color sideColor = new Color(r, g, b, a);
					prefab.GetComponent<UI_PartsItem>().m_FourColor[2].color = sideColor;
					// BACK
					currColorDic = SingletonMonoBehaviour<TableManager>.Instance.GetColor(tbCarBodyColor.Back).Type;
					tempArray = currColorDic.Split(split);
					r = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
					g = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					b = float.Parse(tempArray[2], CultureInfo.InvariantCulture);
					a = float.Parse(tempArray[3], CultureInfo.InvariantCulture);
					
					Color backColor = new Color(r, g, b, a);
					prefab.GetComponent<UI_PartsItem>().m_FourColor[3].color = backColor;
					// TOP
					currColorDic = SingletonMonoBehaviour<TableManager>.Instance.GetColor(tbCarBodyColor.Top).Type;
					tempArray = currColorDic.Split(split);
					r = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
					g = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					b = float.Parse(tempArray[2], CultureInfo.InvariantCulture);
					a = float.Parse(tempArray[3], CultureInfo.InvariantCulture);
					
					Color topColor = new Color(r, g, b, a);
					prefab.GetComponent<UI_PartsItem>().m_FourColor[0].color = topColor;
					
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_BodyColorPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}
		// Pattern
		m_CarTune_Pattern= SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "Pattern");
		if(m_CarTune_Pattern != null && m_CarTune_Pattern.Count > 0)
		{
			for(int i = 0; i < m_CarTune_Pattern.Count; i++)
			{
				if(m_CarTune_Pattern[i].List != car.m_CarPartsName.m_Pattern)
				{
						Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
						prefab.name = m_CarTune_Pattern[i].Idx;
						prefab.parent = m_UICarTune.m_PartsGrid.transform;
						prefab.localPosition = new Vector3(i, 0, 0);
						prefab.localScale = Vector3.one;
						// Pattern icons and their upper-cased captions both come from the pattern
						// table entry named by the row's List. Patterns have no 3D object.
						prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/Pattern/"+SingletonMonoBehaviour<TableManager>.Instance.GetCarPattern(m_CarTune_Pattern[i].List).Icon) as Texture;
						prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = SingletonMonoBehaviour<TableManager>.Instance.GetCarPattern(m_CarTune_Pattern[i].List).Text.ToUpper();
						prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
						m_UICarTune.m_PatternPrefabList.Add(prefab);
						m_UICarTune.m_PartsGrid.AddChild(prefab);
						prefab.gameObject.SetActive(false);
				}
			}
		}
		
		// NameBoard
		m_CarTune_NameBoard= SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "NameBoard");
		if(m_CarTune_NameBoard != null && m_CarTune_NameBoard.Count > 0)
		{
			for(int i = 0; i < m_CarTune_NameBoard.Count; i++)
			{
				if(m_CarTune_NameBoard[i].List != car.m_CarPartsName.m_NameBoard)
				{
					string objName = SingletonMonoBehaviour<TableManager>.Instance.GetCarCommonParts(m_CarTune_NameBoard[i].List).Object;
					// Name boards, like wheels, take their object name from the common-parts table
					// and load from the shared "Car/NameBoard" folder.
					SingletonMonoBehaviour<SpawnManager>.Instance.Create(1, "CarParts", objName, "Car/NameBoard", m_PartsParent.transform);
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", itemFileName, "UI");
					prefab.name = m_CarTune_NameBoard[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					prefab.GetComponent<UI_PartsItem>().m_Texture.mainTexture = Resources.Load("Car/Icon/NameBoard/Icon_"+m_CarTune_NameBoard[i].List) as Texture;
					prefab.GetComponent<UI_PartsItem>().m_TextLabel.text = string.Empty;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_NameBoardPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}
		}

		// NameBoard Color
		m_CarTune_NameColor= SingletonMonoBehaviour<TableManager>.Instance.GetCarTunningList(car.m_CarType, "NameColor");
		if(m_CarTune_NameColor != null && m_CarTune_NameColor.Count > 0)
		{
			for(int i = 0; i < m_CarTune_NameColor.Count; i++)
			{
				if(m_CarTune_NameColor[i].List != car.m_CarPartsName.m_NameBoardColor)
				{
					Transform prefab = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("PartsList_Icon", "UI_OneColorItem", "UI");
					prefab.name = m_CarTune_NameColor[i].Idx;
					prefab.parent = m_UICarTune.m_PartsGrid.transform;
					prefab.localPosition = new Vector3(i, 0, 0);
					prefab.localScale = Vector3.one;
					// For name colours the row's List is itself the "r|g|b|a" string, with no
					// colour-table lookup, parsed the same way as body colours.
					string val = m_CarTune_NameColor[i].List;
					char split = '|';
					string[] tempArray = val.Split(split);
					float r = float.Parse(tempArray[0], CultureInfo.InvariantCulture);
					float g = float.Parse(tempArray[1], CultureInfo.InvariantCulture);
					float b = float.Parse(tempArray[2], CultureInfo.InvariantCulture);
					float a = float.Parse(tempArray[3], CultureInfo.InvariantCulture);
					
					Color oneColor = new Color(r, g, b, a);
					prefab.GetComponent<UI_PartsItem>().m_OneColor.color = oneColor;
					prefab.GetComponent<UI_PartsItem>().m_UsePrefab = true;
					m_UICarTune.m_NameBoardColorPrefabList.Add(prefab);
					m_UICarTune.m_PartsGrid.AddChild(prefab);
					prefab.gameObject.SetActive(false);
				}
			}		
		}
	}
	#endregion
	#region TIMEREMIAN
	/// <summary>
	/// Runs about once per frame. It scans every owned car for finished or running tune timers and
	/// time missions, updates the countdown labels for the selected car, and lights side notice
	/// marks for the other cars.
	/// </summary>
	IEnumerator RemainTimeCheck()
	{
		yield return new WaitForEndOfFrame();
		List<CarInfo> userCars = SingletonMonoBehaviour<GameManager>.Instance.UserCarList;
		bool leftcarEventNotice = false;
		bool rightcarEventNotice = false;
		if(userCars.Count > 0)
		{
			for(int i = 0; i < userCars.Count; i++)
			{
				// Cars whose completion is already under way (m_TuneUpEvent set by TryTune) are
				// skipped, so each finished tune is handed to TryTune once.
				if((userCars[i].m_CarTune.m_Tune) && !userCars[i].m_CarTune.m_TuneUpEvent) 
				{
					// TimeCheck
					DateTime endTime = userCars[i].m_CarTune.m_TuneEndTime;
					DateTime nowTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
					
					TimeSpan span = endTime - nowTime;
					if(span.TotalSeconds < 0)
					{
						// A finished tune on the selected car starts its completion at once. On
						// other cars it only lights the side mark, and completion waits until that
						// car is selected.
						if(i == m_SelectCarNum)
							StartCoroutine(TryTune(i, true));
						else if(i < m_SelectCarNum)
						{
							m_SelectLeftNoticeMark.SetActive(true);
							leftcarEventNotice = true;
						}
						else if(i > m_SelectCarNum)
						{
							m_SelectRightNoticeMark.SetActive(true);
							rightcarEventNotice = true;
						}
					}
					else
					{
						if(i == m_SelectCarNum)
						{
							// The countdown is shown as hours, minutes, seconds and hundredths.
							// For example, 1 h 2 min 3.456 s shows as "01:02:03:45".
							m_TuneTimeLabel.text = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00") + ":" + (span.Milliseconds/10).ToString("00");
						}
					}
				}
				if(userCars[i].m_MissionProgress)
				{
					if(m_UIEvent)
					{
						m_TimeMissionLabelObject.gameObject.SetActive(false);
						m_TimeMissionCompleteObject.SetActive(false);
					}
					else
					{
						List<TimeMission> timeMissionList = SingletonMonoBehaviour<GameManager>.Instance.UserTimeMissionList;
						TimeMission currMission = null;
						// Get
						if(timeMissionList.Count > 0)
						{
							for(int j = 0; j < timeMissionList.Count; j++)
							{
								// The loop does not break, so if several missions share the
								// number, the last match in the list is used.
								if(timeMissionList[j].m_MissionIdx == userCars[i].m_MissionNumber)
								{
									currMission = timeMissionList[j];
								}
							}
						}
						if(userCars[i].m_MissionComplete)
						{
							if(i == m_SelectCarNum)
							{
								m_TimeMissionLabelObject.gameObject.SetActive(false);
								m_TimeMissionCompleteObject.SetActive(true);
							}
						}
						else
						{
							if(currMission != null)
							{
								TimeSpan span = currMission.m_MissionEndTime - SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
								// Under one second remaining counts as done: the mission is
								// flagged complete, and later passes show the completion marker
								// instead of the countdown.
								if(span.TotalSeconds < 1)
								{
									userCars[i].m_MissionComplete = true;
								}
								else
								{
									if(i == m_SelectCarNum)
									{
										if(!m_TimeMissionLabelObject.gameObject.activeSelf)
											m_TimeMissionLabelObject.gameObject.SetActive(true);
										m_TimeMissionLabel.text = span.Hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00") + ":" + (span.Milliseconds/10).ToString("00");
									}
								}
							}
						}
					}
				}
				if(userCars[i].m_MissionComplete)
				{
					if(i < m_SelectCarNum)
					{
						m_SelectLeftNoticeMark.SetActive(true);
						leftcarEventNotice = true;
					}
					else if(i > m_SelectCarNum)
					{
						m_SelectRightNoticeMark.SetActive(true);
						rightcarEventNotice = true;
					}
				}
			}
		}
		if(!leftcarEventNotice)
			m_SelectLeftNoticeMark.SetActive(false);
		if(!rightcarEventNotice)
			m_SelectRightNoticeMark.SetActive(false);

		yield return new WaitForEndOfFrame();
		StartCoroutine("RemainTimeCheck");
	}
	#endregion
	#region AddCar
	/// <summary>
	/// Marks the car's tune completion as started before anything else, so RemainTimeCheck stops
	/// handing it over. For the selected car it clears the tune boxes and starts CarTuneUpEvent on
	/// m_CarInfo, unless a special event is already running. For any other car it sets
	/// m_TuneEventReservation instead.
	/// </summary>
	IEnumerator TryTune(int currCarNum, bool currCar)
	{
		if(SingletonMonoBehaviour<GameManager>.Instance.UserCarList[currCarNum] != null)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UserCarList[currCarNum].m_CarTune.m_TuneUpEvent = true;
			
			DateTime endTime = SingletonMonoBehaviour<GameManager>.Instance.UserCarList[currCarNum].m_CarTune.m_TuneEndTime;
			DateTime nowTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
			TimeSpan span = endTime - nowTime;
			if(span.TotalSeconds < 0)
			{
				if(currCar)
				{
					if(m_TuneBoxList.Count > 0)
					{
						for(int i = 0; i < m_TuneBoxList.Count; i++)
						{
							m_TuneBoxList[i].transform.parent = null;
							SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("UIButton", m_TuneBoxList[i].transform);
						}
						m_TuneBoxList.Clear();
					}
					m_TuneLabelObject.gameObject.SetActive(false);
					if(!m_SpecialEvent)
					{
						m_SpecialEvent = true;
						StartCoroutine(CarTuneUpEvent(m_CarInfo));
						m_CurrCarTunning = false;
					}
				}
				else
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserCarList[currCarNum].m_CarTune.m_TuneEventReservation = true;
				}
			}
		}
		yield return null;
	}
	#endregion
	#region CAR SPAWN
	/// <summary>
	/// Builds a car from the basic-set table (default parts and colour) and the car table (base
	/// stats). With preLoad, the unspawned CarInfo is returned and nothing else changes. Without
	/// it, the car is added to the owned list, selected, spawned and mounted, the lobby UI is
	/// refreshed, and the method returns null.
	/// </summary>
	public CarInfo SpawnNewCar(int idx, bool preLoad = false)
	{
		CarInfo tempCarInfo = m_CarSpawner.GetDefaultCar(idx);
		TBCarBasicSet tbCarBasic = SingletonMonoBehaviour<TableManager>.Instance.GetCarBasic(tempCarInfo.m_CarType);
		TBCar tbCarStat = SingletonMonoBehaviour<TableManager>.Instance.GetCar(idx);
		tempCarInfo.m_Idx = tbCarStat.Idx;
		tempCarInfo.m_CarType = tbCarStat.Type;
		// Car Status
		CarInfo loadedCarInfo = new CarInfo();
		loadedCarInfo.m_Idx = tempCarInfo.m_Idx;
		loadedCarInfo.m_CarType = tempCarInfo.m_CarType;
		loadedCarInfo.m_PrefabName = tempCarInfo.m_PrefabName;
		// 임시 색상 맞추기
		loadedCarInfo.m_CarColor = tbCarBasic.Color;
		
		loadedCarInfo.m_CarPartsName.m_Wheel = tbCarBasic.Wheel;
		loadedCarInfo.m_CarPartsName.m_Front = tbCarBasic.Front;
		loadedCarInfo.m_CarPartsName.m_Side = tbCarBasic.Side;
		loadedCarInfo.m_CarPartsName.m_Rear = tbCarBasic.Back;
		loadedCarInfo.m_CarPartsName.m_Top = tbCarBasic.Top;
		loadedCarInfo.m_CarPartsName.m_Window = tbCarBasic.Window;
		loadedCarInfo.m_CarPartsName.m_NameBoard = tbCarBasic.NameBoard;
		loadedCarInfo.m_CarPartsName.m_NameBoardColor = tbCarBasic.NameColor;
		loadedCarInfo.m_CarPartsName.m_Pattern = tbCarBasic.Pattern;

		// Table stats map onto car fields as Speed to m_FrontFrictionSpeed, Handling to
		// m_SideFrictionSpeed, Safety to m_RestoreHorizontalSpeed, Stunt to m_StuntScore and
		// Emblem to m_EmblemScore. SetStatUI and AbillityStatupUISet rely on the same mapping.
		loadedCarInfo.m_CarStat.m_FrontFrictionSpeed = tbCarStat.Speed;
		loadedCarInfo.m_CarStat.m_SideFrictionSpeed = tbCarStat.Handling;
		loadedCarInfo.m_CarStat.m_RestoreHorizontalSpeed = tbCarStat.Safety;
		loadedCarInfo.m_CarStat.m_StuntScore = tbCarStat.Stunt;
		loadedCarInfo.m_CarStat.m_EmblemScore = tbCarStat.Emblem;
		if(!preLoad)
		{
			m_CurrCarTimeEvent = false;
			loadedCarInfo.m_SelectCar = true;
			loadedCarInfo.m_TuneLevel = 1;
			// The car's UID is taken from the current time's ticks.
			loadedCarInfo.m_UID = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().Ticks;
			if(loadedCarInfo.m_UID == 0)
			{
				loadedCarInfo.m_UID = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().Ticks;
			}
			// A new car starts with its table maximum of play points and a generation timer
			// starting now.
			loadedCarInfo.m_CarPlayPoint = tbCarStat.PlayPoint;
			loadedCarInfo.m_CarPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
			
			// The parts icons must be built before Spawn so the tune panel lists options for this
			// car's type.
			SetUIICons(loadedCarInfo);
			m_CurrCarTunning = loadedCarInfo.m_CarTune.m_Tune;
			m_CarInfo = m_CarSpawner.Spawn(loadedCarInfo, true);
			m_CarInfo.m_CarParPartsConnection = m_CarInfo.m_Car.GetComponent<CarPartsConnection>();
			
			SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Add(loadedCarInfo);
			SingletonMonoBehaviour<GameManager>.Instance.UserCar = loadedCarInfo;
			// IndexOf runs right after Add, so the new car becomes the last index and the right
			// arrow is hidden.
			m_SelectCarNum = SingletonMonoBehaviour<GameManager>.Instance.UserCarList.IndexOf(SingletonMonoBehaviour<GameManager>.Instance.UserCar);
			SetCarSelectButton();

			loadedCarInfo.m_Car.parent = m_CarPosition.transform;
			loadedCarInfo.m_Car.localPosition = Vector3.zero;
			loadedCarInfo.m_Car.localRotation = Quaternion.identity;
			StopCoroutine("CameraLook");
			StartCoroutine("CameraLook", m_DefaultLookTarget);
			m_LobbyCarSelection.Move(false, loadedCarInfo);
			
			StopCoroutine("PalyPointGenTimeCheck");
			StartCoroutine("PalyPointGenTimeCheck");

			SetPlayPointLabel();
			SetStatUI(loadedCarInfo);
			m_PlayPointObject.SetActive(true);
			m_RaceStartButton.isEnabled = true;
			
			SetUITuneLevelInfo(loadedCarInfo);
			m_TuneGrid1.gameObject.SetActive(false);
			m_TuneGrid2.gameObject.SetActive(false);
			m_TuneLabelObject.gameObject.SetActive(false);
			
			m_TimeMissionLabelObject.gameObject.SetActive(false);
			m_TimeMissionCompleteObject.SetActive(false);

			m_RaceStartButton.isEnabled = true;
			SingletonMonoBehaviour<GameManager>.Instance.UserCarCount = SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count;
		}
		else
		{
			return loadedCarInfo;
		}

		return null;
	}
	/// <summary>
	/// Spawns, mounts and displays the given car and returns a field-by-field copy of it. The scene
	/// model, icons and stats come from car itself, not from the copy. With CahngeUserCar, it also
	/// becomes the selected user car and the tune, mission and play-point UI are rebuilt. The right
	/// argument is passed to the selection slide.
	/// </summary>
	public CarInfo SpawnCar(CarInfo car, bool right = false, bool CahngeUserCar = true)
	{
		// Car Status
		CarInfo loadedCarInfo = new CarInfo();
		loadedCarInfo.m_Idx = car.m_Idx;
		loadedCarInfo.m_CarType = car.m_CarType;
		loadedCarInfo.m_PrefabName = car.m_PrefabName;
		// 임시 색상 맞추기
		loadedCarInfo.m_CarColor = car.m_CarColor;
		loadedCarInfo.m_CarPlayPoint = car.m_CarPlayPoint;
		loadedCarInfo.m_CarPlayPointLastGenTime = car.m_CarPlayPointLastGenTime;
		
		loadedCarInfo.m_CarPartsName.m_Wheel = car.m_CarPartsName.m_Wheel;
		loadedCarInfo.m_CarPartsName.m_Front = car.m_CarPartsName.m_Front;
		loadedCarInfo.m_CarPartsName.m_Side = car.m_CarPartsName.m_Side;
		loadedCarInfo.m_CarPartsName.m_Rear = car.m_CarPartsName.m_Rear;
		loadedCarInfo.m_CarPartsName.m_Top = car.m_CarPartsName.m_Top;
		loadedCarInfo.m_CarPartsName.m_Window = car.m_CarPartsName.m_Window;
		loadedCarInfo.m_CarPartsName.m_NameBoard = car.m_CarPartsName.m_NameBoard;
		loadedCarInfo.m_CarPartsName.m_NameBoardColor = car.m_CarPartsName.m_NameBoardColor;
		loadedCarInfo.m_CarPartsName.m_Pattern = car.m_CarPartsName.m_Pattern;

		loadedCarInfo.m_CarStat.m_FrontFrictionSpeed = car.m_CarStat.m_FrontFrictionSpeed;
		loadedCarInfo.m_CarStat.m_SideFrictionSpeed = car.m_CarStat.m_SideFrictionSpeed;
		loadedCarInfo.m_CarStat.m_RestoreHorizontalSpeed = car.m_CarStat.m_RestoreHorizontalSpeed;
		loadedCarInfo.m_CarStat.m_StuntScore = car.m_CarStat.m_StuntScore;
		loadedCarInfo.m_CarStat.m_EmblemScore = car.m_CarStat.m_EmblemScore;

		loadedCarInfo.m_MissionProgress = car.m_MissionProgress;
		loadedCarInfo.m_MissionComplete = car.m_MissionComplete;
		loadedCarInfo.m_MissionNumber = car.m_MissionNumber;
        if (loadedCarInfo.m_UID == 0)
        {
            loadedCarInfo.m_UID = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().Ticks;
        }
		loadedCarInfo.m_UID = car.m_UID;
		
		SetUIICons(car);
		SetCarSelectButton();
		// The spawned instance returned here is what m_CarInfo and, with CahngeUserCar,
		// GameManager.UserCar refer to afterwards.
		m_CarInfo = m_CarSpawner.Spawn(car, true);
		if(CahngeUserCar)
		{
			SingletonMonoBehaviour<GameManager>.Instance.UserCar = m_CarInfo;
		}
		m_CurrCarTunning = m_CarInfo.m_CarTune.m_Tune;
		m_CurrCarTimeEvent = false;
		// A running or completed time mission blocks racing and tuning for this car, so it is
		// tracked separately from tuning.
		if(m_CarInfo.m_MissionComplete || m_CarInfo.m_MissionProgress)
		{
			m_CurrCarTimeEvent = true;
		}
		
		if(CahngeUserCar)
		{
			for(int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count; i++)
			{
				// Matching is by reference, so only the exact instance passed in is flagged as
				// selected.
				if(SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i] == car)
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i].m_SelectCar = true;
				}
				else
				{
					SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i].m_SelectCar = false;
				}
			}

			m_PlayPointObject.SetActive(true);
			if(m_TuneBoxList.Count > 0)
			{
				for(int i = 0; i < m_TuneBoxList.Count; i++)
				{
					m_TuneBoxList[i].transform.parent = null;
					SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("UIButton", m_TuneBoxList[i].transform);
				}
				m_TuneBoxList.Clear();
			}
			// While tuning, each part with a saved previous value gets a non-clickable summary
			// box. Boxes 1 to 5 go into the first grid and boxes 6 and up into the second, because
			// AddTuneCancelButton switches grids once its incremented count passes 5. Racing is
			// disabled until the tune completes.
			if(m_CurrCarTunning)
			{
				m_PlayPointObject.SetActive(false);
				m_TuneLabelObject.gameObject.SetActive(true);
				m_TuneGrid1.gameObject.SetActive(true);
				m_TuneGrid2.gameObject.SetActive(true);
				int tuneCount = 0;
				Transform parentGrid = m_TuneGrid1.transform;
				
				if(!string.IsNullOrEmpty(car.m_CarTune.m_OldColor))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_collar", "Color", "BodyColor");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Front))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol", "Front", "Front");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Side))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_S", "Side", "Side");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Rear))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_B", "Rear", "Rear");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Top))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_T", "Top", "Top");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Wheel))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_W", "Wheel", "Wheel");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_NameBoard))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Board", "Board");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_NameBoardColor))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Color", "NameColor");
				}
				if(!string.IsNullOrEmpty(car.m_CarTune.m_CarOldParts.m_Pattern))
				{
					tuneCount++;
					parentGrid = AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Pattern", "Pattern");
				}

				m_TuneGrid1.Reposition();
				m_TuneGrid1.repositionNow = true;
				m_TuneGrid2.Reposition();
				m_TuneGrid2.repositionNow = true;
				m_RaceStartButton.isEnabled = false;
			}
			else
			{
				m_TuneGrid1.gameObject.SetActive(false);
				m_TuneGrid2.gameObject.SetActive(false);
				m_TuneLabelObject.gameObject.SetActive(false);
				m_RaceStartButton.isEnabled = true;
			}
			// A mission car hides the play-point area and disables racing. It shows the completion
			// marker when done, or the countdown label that RemainTimeCheck fills.
			if(m_CurrCarTimeEvent)
			{
				m_PlayPointObject.SetActive(false);
				if(m_CarInfo.m_MissionComplete)
				{
					m_TimeMissionLabelObject.gameObject.SetActive(false);
					m_TimeMissionCompleteObject.SetActive(true);
				}
				else
				{
					m_TimeMissionCompleteObject.SetActive(false);
					m_TimeMissionLabelObject.gameObject.SetActive(true);
				}
				m_RaceStartButton.isEnabled = false;
			}
			else
			{
				m_TimeMissionLabelObject.gameObject.SetActive(false);
				m_TimeMissionCompleteObject.SetActive(false);
			}
			
			StopCoroutine("PalyPointGenTimeCheck");
			StartCoroutine("PalyPointGenTimeCheck");
			
			SetPlayPointLabel();
			// The prediction bar is shown only while the car is tuning.
			SetUITuneLevelInfo(car, car.m_CarTune.m_Tune);
		}
		// Mounting and the camera restart run whether or not the user car changed, so previews
		// also sit on the mount and get the default camera.
		m_CarInfo.m_CarParPartsConnection = m_CarInfo.m_Car.GetComponent<CarPartsConnection>();
		car.m_Car.parent = m_CarPosition.transform;
		car.m_Car.localPosition = Vector3.zero;
		car.m_Car.localRotation = Quaternion.identity;
		StopCoroutine("CameraLook");
		StartCoroutine("CameraLook", m_DefaultLookTarget);
		m_LobbyCarSelection.Move(right, car);
		
		SetStatUI(car);

		return loadedCarInfo;
	}
	#endregion
	/// <summary>
	/// Reads GameManager.UserCar, so a user car must be set. When the play-point object is hidden
	/// the labels are left untouched and stay stale until the next call while it is visible.
	/// </summary>
	public void SetPlayPointLabel()
	{
		// 튜닝, 시간 미션들이 자동차를 선택해서 돌릴 때 이 오브젝트 자체가 활성화가 되지 않은 관계로 여기에 setlabel 처리가 들어왔다 차량 재료 쪽으로 추후에 이동
		if(m_PlayPointObject.activeSelf)
		{
			m_UserPlayPoint.text = SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint.ToString();
			m_CarPlayPoint.text = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint.ToString();
		}
	}

	/// <summary>
	/// Swaps the play-point area for the mission countdown and disables racing.
	/// MissionObjectInActive reverses this and also hides the completion marker.
	/// </summary>
	public void MissionObjectActive()
	{
		m_PlayPointObject.SetActive(false);
		m_TimeMissionLabelObject.gameObject.SetActive(true);
		m_RaceStartButton.isEnabled = false;
	}
	public void MissionObjectInActive()
	{
		m_PlayPointObject.SetActive(true);
		m_TimeMissionLabelObject.gameObject.SetActive(false);
		m_TimeMissionCompleteObject.SetActive(false);
		m_RaceStartButton.isEnabled = true;
	}

	/// <summary>
	/// Each stat gets two bars against the interface maximum: the car type's cap and the car's
	/// current value. The label shows only the points gained over the base. For example, with
	/// interface max 200, cap 150, current 120 and base 100, the bars fill 0.75 and 0.6 and the
	/// label reads "20".
	/// </summary>
	public void SetStatUI(CarInfo car)
	{
		TBCar tbCar = SingletonMonoBehaviour<TableManager>.Instance.GetCar(car.m_Idx);

		m_UISpriteStatSpeedMax.fillAmount = (float)tbCar.SpeedMax / (float)m_UIStatSpeedMax;
		m_UISpriteStatSpeedCurr.fillAmount = (float)car.m_CarStat.m_FrontFrictionSpeed / (float)m_UIStatSpeedMax;
		int currSpeed = car.m_CarStat.m_FrontFrictionSpeed - tbCar.Speed;
		m_UILabelStatSpeedCurr.text = currSpeed.ToString();

		m_UISpriteStatHandlingMax.fillAmount = (float)tbCar.HandlingMax / (float)m_UIStatHandlingMax;
		m_UISpriteStatHandlingCurr.fillAmount = (float)car.m_CarStat.m_SideFrictionSpeed / (float)m_UIStatHandlingMax;
		int currHandling = car.m_CarStat.m_SideFrictionSpeed - tbCar.Handling;
		m_UILabelStatHandlingCurr.text = currHandling.ToString();

		m_UISpriteStatSafetyMax.fillAmount = (float)tbCar.SafetyMax / (float)m_UIStatSafetyMax;
		m_UISpriteStatSafetyCurr.fillAmount = (float)car.m_CarStat.m_RestoreHorizontalSpeed / (float)m_UIStatSafetyMax;
		int currSafety = car.m_CarStat.m_RestoreHorizontalSpeed - tbCar.Safety;
		m_UILabelStatSafetyCurr.text = currSafety.ToString();

		m_UISpriteStatStuntMax.fillAmount = (float)tbCar.StuntMax / (float)m_UIStatStuntMax;
		m_UISpriteStatStuntCurr.fillAmount = (float)car.m_CarStat.m_StuntScore / (float)m_UIStatStuntMax;
		int currStunt = car.m_CarStat.m_StuntScore - tbCar.Stunt;
		m_UILabelStatStuntCurr.text = currStunt.ToString();

		m_UISpriteStatEmblemMax.fillAmount = (float)tbCar.EmblemMax / (float)m_UIStatEmblemMax;
		m_UISpriteStatEmblemCurr.fillAmount = (float)car.m_CarStat.m_EmblemScore / (float)m_UIStatEmblemMax;
		int currEmblem = car.m_CarStat.m_EmblemScore - tbCar.Emblem;
		m_UILabelStatEmblemCurr.text = currEmblem.ToString();
	}

	/// <summary>
	/// Animation state shared between the chained CarTuneUpEvent calls: points gained per second,
	/// the current float experience, and the integer target experience.
	/// </summary>
	float m_TuneUpEventUnit;
	float m_TuneUpCurrExpPoint;
	int m_TuneUpTargetExpPoint;

	/// <summary>
	/// Animates the tune-level bar toward experience plus predicted tune experience, capped at the
	/// level maximum, then commits the result. It runs one step per frame by starting a fresh copy
	/// of itself with isFirst false until it stops. Reaching the maximum triggers the ability popup
	/// and a level-up with experience reset to 0. Any prediction beyond the cap is dropped.
	/// </summary>
	IEnumerator CarTuneUpEvent(CarInfo car, bool isFirst = true)
	{
		if(isFirst)
		{
			m_UICarTuneLevelObject.SetActive(true);
			m_UISpritePredictionTuneExp.gameObject.SetActive(true);
			int lv = car.m_TuneLevel;
			int next = car.m_TuneLevelExp + car.m_CarTune.m_TunePredictionExp;
			int max = SingletonMonoBehaviour<TableManager>.Instance.GetCarTuneLevel(lv).CarTuneLevelExp;
			if(next > max)				next = max;
			m_TuneUpTargetExpPoint = next;
			// The rate equals the target, so the bar moves the target's worth of points per
			// second. For example, from 20 toward 60 at 60 fps it gains 1 point per frame and
			// arrives in about two-thirds of a second.
			m_TuneUpEventUnit = next / 1f ;
			m_TuneUpCurrExpPoint = car.m_TuneLevelExp;
		}
		bool isStop = false;
		int tuneLevel = car.m_TuneLevel;
		m_UILabelTuneLevel.text = tuneLevel.ToString();
		// It advances while the next step stays below the target, then snaps exactly onto it. The
		// exact float comparison further down depends on this snap.
		if((int)(m_TuneUpCurrExpPoint + (m_TuneUpEventUnit * Time.deltaTime)) < m_TuneUpTargetExpPoint)
			m_TuneUpCurrExpPoint += m_TuneUpEventUnit * Time.deltaTime;
		else
			m_TuneUpCurrExpPoint = m_TuneUpTargetExpPoint;
		int currExp = (int)m_TuneUpCurrExpPoint;
		int LvupExp = SingletonMonoBehaviour<TableManager>.Instance.GetCarTuneLevel(tuneLevel).CarTuneLevelExp;
		float currExpPer = (float)currExp / (float)LvupExp;
		float nextExpPer = (float)m_TuneUpTargetExpPoint / (float)LvupExp;
		m_UISpritePredictionTuneExp.fillAmount = nextExpPer;

		if(currExpPer >= 1)
		{
			currExpPer = 1;
			if(currExp >= LvupExp)
			{
				m_UILabelTuneLevel.text = (tuneLevel+1).ToString();
				// The next level number is shown at once, but the level and experience change only
				// after the ability choice has finished.
				yield return StartCoroutine(AbilityUpEvent(car));
				car.m_TuneLevel++;
				car.m_TuneLevelExp = 0;
				currExpPer = 0;
				GameAnalytics.NewDesignEvent("TuneComplete_TuneLevelUp");
				isStop = true;
				m_UISpritePredictionTuneExp.gameObject.SetActive(false);
			}
		}
		else if(m_TuneUpCurrExpPoint == m_TuneUpTargetExpPoint)
		{
			car.m_TuneLevel = tuneLevel;
			car.m_TuneLevelExp = m_TuneUpTargetExpPoint;
			isStop = true;
			m_UISpritePredictionTuneExp.gameObject.SetActive(false);
		}

		m_UILabelTuneLevelExpPercent.text = ((int)(currExpPer * 100)).ToString("0");
		m_UISpriteCurrTuneExp.fillAmount = currExpPer;

		if(!isStop)
		{
			yield return new WaitForEndOfFrame();
			StartCoroutine(CarTuneUpEvent(car, false));
		}
		else
		{
			// Clears the tune state, including every saved previous part name that SpawnCar turns
			// into summary boxes, saves, and reports completion to analytics. After a frame it
			// restores the play-point area, re-enables racing and clears m_SpecialEvent.
			car.m_CarTune.m_TunePredictionExp = 0;
			car.m_CarTune.m_Tune = false;
			car.m_CarTune.m_TuneEventReservation = false;
			car.m_CarTune.m_OldColor						= null;
			car.m_CarTune.m_CarOldParts.m_Front				= null;
			car.m_CarTune.m_CarOldParts.m_Side				= null;
			car.m_CarTune.m_CarOldParts.m_Rear				= null;
			car.m_CarTune.m_CarOldParts.m_Top				= null;
			car.m_CarTune.m_CarOldParts.m_Window			= null;
			car.m_CarTune.m_CarOldParts.m_Wheel				= null;
			car.m_CarTune.m_CarOldParts.m_NameBoard			= null;
			car.m_CarTune.m_CarOldParts.m_NameBoardColor	= null;
			car.m_CarTune.m_CarOldParts.m_Pattern			= null;
			SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
			GameAnalytics.NewDesignEvent("TuneComplete");
			GameAnalytics.NewDesignEvent("TuneComplete_TuneLevel"+car.m_TuneLevel);
			GameAnalytics.NewDesignEvent("TuneComplete_CarIndex"+car.m_Idx);
			yield return new WaitForEndOfFrame();
			m_PlayPointObject.SetActive(true);
			SetPlayPointLabel();
			SetGoldLabel();
			m_RaceStartButton.isEnabled = true;
			m_SpecialEvent = false;
		}
	}

	/// <summary>
	/// Shows the ability popup and waits each frame until AbillityStatUp clears m_AbillityUp. When
	/// no stat can rise, the setup returns false, so the loop exits immediately. The stat bars are
	/// redrawn afterwards with the raised value.
	/// </summary>
	IEnumerator AbilityUpEvent(CarInfo car)
	{
		m_AbillityUp = AbillityStatupUISet(car);
		while(true)
		{
			if(!m_AbillityUp)		break;
			yield return new WaitForEndOfFrame();
		}
		m_UILvUpEventCarTuneObejct.SetActive(false);
		SetStatUI(car);
		
		yield return null;
	}

	/// <summary>
	/// Takes a tune summary box from the "UIButton" pool and registers it in m_TuneBoxList for
	/// later despawn. Lobby boxes keep their collider off. Otherwise the box's button calls the
	/// tune panel's CancelSelectItem with the box transform. The position is count + 1, and the
	/// returned grid switches to the second grid once that value exceeds 5.
	/// </summary>
	public Transform AddTuneCancelButton(Transform partsParentGrid, int tunePartsCount, string spriteName, string labelText, string objectName, bool isLoby = true)
	{
		UITuneBox uiTuneButton = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("UIButton", "UI_TuneButton", "UI").GetComponent<UITuneBox>();
		uiTuneButton.m_Collider.enabled = !isLoby;
		uiTuneButton.m_TuneSprite.spriteName = spriteName;
		uiTuneButton.m_TuneLabel.text = labelText;
		tunePartsCount++;
		uiTuneButton.transform.parent = partsParentGrid;
		uiTuneButton.transform.localPosition = Vector3.zero;
		uiTuneButton.transform.localPosition = new Vector3(tunePartsCount, 0, 0);
		uiTuneButton.transform.localScale = Vector3.one;
		uiTuneButton.transform.name = objectName;
		if(!isLoby)
		{
			UIButton button = uiTuneButton.GetComponent<UIButton>();
			if(button == null)		button = uiTuneButton.gameObject.AddComponent<UIButton>();
			EventDelegate.Parameter param = new EventDelegate.Parameter();
			param.obj = uiTuneButton.transform;
			param.expectedType = typeof(Transform);
			EventDelegate eventDel = new EventDelegate(m_UICarTune, "CancelSelectItem");
			eventDel.parameters[0] = param;
			List<EventDelegate> del = new List<EventDelegate>();
			del.Add(eventDel);
			button.onClick = del;
		}
		m_TuneBoxList.Add(uiTuneButton);
		if(tunePartsCount > 5)	partsParentGrid = m_TuneGrid2.transform;
		return partsParentGrid;
	}

	/// <summary>
	/// Shows the car and puts it back on the mount at the origin, or hides it. Cars without a scene
	/// object are ignored.
	/// </summary>
	public void ActiveCar(CarInfo car, bool active)
	{
		if(car.m_Car != null)
		{
			if(active)
			{
				car.m_Car.gameObject.SetActive(true);
				car.m_Car.parent = m_CarPosition.transform;
				car.m_Car.localPosition = Vector3.zero;
				car.m_Car.localRotation = Quaternion.identity;
			}
			else
			{
				car.m_Car.gameObject.SetActive(false);
			}
		}
	}
	bool m_LoadSceneCall;
	/// <summary>
	/// Starts a race when the lobby is idle and the selected car is neither tuning nor in a special
	/// event. The entry cost is paid from the car's points first and the shared pool covers the
	/// rest. Refilling is paused during the deduction and restarted afterwards.
	/// </summary>
	public void LoadGameStage()
	{
		if(!m_UIEvent && !m_LobbyCarSelection.GetMoving() && !m_LoadSceneCall)
		{
			m_LoadSceneCall = true;
			if(!m_CurrCarTunning && !m_SpecialEvent)
			{
				int needPlayPoint = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Game_StartPlayPoint_Default"));
				bool playOn = false;
				int scarcity = 0;
				StopCoroutine("PalyPointGenTimeCheck");
				// Example with a cost of 3, car 1 and pool 5: the total 3 is enough, the car drops
				// to 0 and the pool pays 2. With car 4, calNeedPlayPoint is -1, so the car keeps 1
				// and the pool is untouched. The car's generation timer restarts in both cases.
				if((SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint + SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint - needPlayPoint) >= 0)
				{
					int calNeedPlayPoint = needPlayPoint - SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint;
					SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint - needPlayPoint;
					if(SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint < 0)
						SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint = 0;
					SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
					if(calNeedPlayPoint > 0)
					{
						SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("playpoint"), -calNeedPlayPoint);
						SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_UserPlayPointLastGenTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
					}
					playOn = true;
				}
				else
				{
					// A negative shortfall. For example, car 0 and pool 1 with cost 3 gives -2,
					// and the message shows 2.
					scarcity = (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPlayPoint + SingletonMonoBehaviour<GameManager>.Instance.UserPlayPoint - needPlayPoint);
				}
				if(playOn && !m_LoadScene)
				{
					// Is LoadStart
					m_LoadScene = true;
                    m_ExitPop = true;
					SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
					m_UICarTune.gameObject.SetActive(false);
					if(m_LoadingImage)
						m_LoadingImage.SetActive(true);
					m_CommaCount = 1;
					
					SingletonMonoBehaviour<GameManager>.Instance.Init();
					SingletonMonoBehaviour<TimeManager>.Instance.Init();
					if(m_UIMission.m_isOn)		m_UIMission.OffEvent();
					if(m_UIETCShop.m_isOn)		m_UIETCShop.OffEvent();
					StartCoroutine("LoadScene", m_GameScene);
				}
				if(!playOn)
				{
					SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_PlayPoint_Shortage", DefaultInfo.m_Language), (scarcity * -1).ToString()));
				}
				StartCoroutine("PalyPointGenTimeCheck");
			}
		}
		m_LoadSceneCall = false;
	}

	
	/// <summary>
	/// Loads the scene in the background with activation held back, animating the dots once per
	/// second. The dots cycle through 2, 3, 4, 1, 1, 2 and so on as m_CommaCount wraps from
	/// m_CommaLimit back to 0. When progress reports 0.9, the coroutine waits three more seconds
	/// before allowing activation.
	/// </summary>
	public IEnumerator LoadScene(string scene)
	{
		yield return new WaitForEndOfFrame();
		AsyncOperation load = Application.LoadLevelAsync(scene);
		load.allowSceneActivation = false;
		while(!load.isDone)
		{
			if(m_LoadingLabel != null)
			{
				string comma = string.Empty;
				if(m_CommaCount < m_CommaLimit)
				{
					m_CommaCount++;
					for(int i = 0; i < m_CommaCount; i++)
					{
						comma += ".";
					}
				}
				else
				{
					m_CommaCount = 0;
					comma += ".";
				}
				m_LoadingLabel.text = m_Loading+comma;
				if(load.progress == 0.9f)
				{
					yield return new WaitForSeconds(3f);
					load.allowSceneActivation = true;
				}
				yield return new WaitForSeconds(1f);
			}
			yield return 0;
		}
	}
	#region CAMERA
	/// <summary>
	/// Takes one easing step per fixed update and restarts itself with the same target, so it runs
	/// until stopped by name. With move speed 5 and a fixed step of 0.02 s, the camera closes 10%
	/// of the remaining gap per step.
	/// </summary>
	public IEnumerator CameraLook(CameraLookTarget look)
	{
		Transform camera = m_MainCamera.transform;
		yield return new WaitForFixedUpdate();
		if(camera != null)
		{
			if(look.m_CameraPosition != null)
			{
				camera.position += (look.m_CameraPosition.position - camera.position) * Time.fixedDeltaTime * m_CameraMoveSpeed;
				// The blended forward vector is assigned to camera.forward before LookRotation,
				// with the target's up vector keeping the camera level with the target view.
				camera.rotation = Quaternion.LookRotation(camera.forward += (look.m_CameraPosition.forward - camera.forward) * m_CameraRotationSpeed * Time.fixedDeltaTime, look.m_CameraPosition.up);
			}
			Transform carBody = m_CarInfo.m_Car.FindChild("CarBody");
			if(carBody != null)
			{
				// Rotating targets chase a yaw m_CameraRotationSpeed degrees ahead of the current
				// one, which spins the body continuously. Otherwise the body eases toward the
				// fixed yaw m_VehicleAngle.
				if(look.m_Rotate)
				{
					Vector3 curr = carBody.eulerAngles;
					Quaternion target = Quaternion.Euler(curr.x, curr.y + m_CameraRotationSpeed, curr.z);
					carBody.rotation = Quaternion.Slerp(carBody.rotation, target, Time.fixedDeltaTime * m_CarRotationSpeed);
				}
				else
				{
					float angle = look.m_VehicleAngle;
					Quaternion target = Quaternion.Euler(0f, angle, 0f);
					carBody.rotation = Quaternion.Slerp(carBody.rotation, target, Time.fixedDeltaTime * m_CarRotationSpeed);
				}
			}
		}
		
		StartCoroutine("CameraLook", look);
	}
	#endregion
	#region CHOOSE CAR
	/// <summary>
	/// The pressed arrow is identified by its object name. Right moves to the next index and slides
	/// with right set to true; left moves to the previous index.
	/// </summary>
	public void OnSelectCar(Transform tr)
	{
		if(!m_CarChange && !m_LobbyCarSelection.GetMoving() && !m_SpecialEvent)
		{
			m_CarChange = true;
			if(tr.name == "UI_SelectButton_Right")
			{
				SetCar(m_SelectCarNum+1, true);
			}
			if(tr.name == "UI_SelectButton_Left")
			{
				SetCar(m_SelectCarNum-1, false);
			}
		}
	}
	/// <summary>
	/// Flags only the car at idx and makes it the user car. An idx outside the list flags no car
	/// and leaves UserCar unchanged. m_SelectCarNum is updated after SpawnCar, so the arrow refresh
	/// inside SpawnCar sees the old index and the call below corrects it.
	/// </summary>
	public void SetCar(int idx, bool right)
	{
		List<CarInfo> carList = SingletonMonoBehaviour<GameManager>.Instance.UserCarList;
		if(idx != m_SelectCarNum && !m_LobbyCarSelection.GetMoving())
		{
			if(carList.Count > 0)
			{
				for(int i = 0; i < carList.Count; i++)
				{
					if(i == idx)
					{
						carList[i].m_SelectCar = true;
						SingletonMonoBehaviour<GameManager>.Instance.UserCar = carList[i];
					}
					else				carList[i].m_SelectCar = false;
				}
			}
			SpawnCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar, right);
			
			m_SelectCarNum = idx;
			SetCarSelectButton();
		}
		m_CarChange = false;
	}
	#endregion
	#region ABILITY UP
	/// <summary>
	/// Fills the ability popup with each stat's headroom (cap minus base) and its gain so far
	/// (current minus base). For example, cap 150, base 100 and current 120 show "50" and "20". A
	/// stat's button is enabled only while it is below the cap. When every stat is capped, the
	/// popup is hidden and false is returned.
	/// </summary>
	public bool AbillityStatupUISet(CarInfo car)
	{
		m_UILvUpEventCarTuneObejct.SetActive(true);
		m_UILabelAbillityExplotion.text = SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes", Language.none);
		m_UILvUpEventLabelTuneLevel.text = car.m_TuneLevel.ToString();
		TBCar tbCar = SingletonMonoBehaviour<TableManager>.Instance.GetCar(car.m_Idx);
		int availableCount = 0;


		m_UILvUpEventMaxLevelSpeed.text = (tbCar.SpeedMax - tbCar.Speed).ToString();
		m_UILvUpEventMaxLevelHandle.text = (tbCar.HandlingMax - tbCar.Handling).ToString();
		m_UILvUpEventMaxLevelSafety.text = (tbCar.SafetyMax - tbCar.Safety).ToString();
		m_UILvUpEventMaxLevelStunt.text = (tbCar.StuntMax - tbCar.Stunt).ToString();
		m_UILvUpEventMaxLevelEmblem.text = (tbCar.EmblemMax - tbCar.Emblem).ToString();
		
		m_UILvUpEventCurrLevelSpeed.text = (car.m_CarStat.m_FrontFrictionSpeed - tbCar.Speed).ToString();
		m_UILvUpEventCurrLevelHandle.text = (car.m_CarStat.m_SideFrictionSpeed - tbCar.Handling).ToString();
		m_UILvUpEventCurrLevelSafety.text = (car.m_CarStat.m_RestoreHorizontalSpeed - tbCar.Safety).ToString();
		m_UILvUpEventCurrLevelStunt.text = (car.m_CarStat.m_StuntScore - tbCar.Stunt).ToString();
		m_UILvUpEventCurrLevelEmblem.text = (car.m_CarStat.m_EmblemScore - tbCar.Emblem).ToString();

		if(tbCar.SpeedMax > car.m_CarStat.m_FrontFrictionSpeed)
		{
			m_UILvUpEventButtonSpeedUp.isEnabled = true;
			availableCount++;
		}
		else
		{
			m_UILvUpEventButtonSpeedUp.isEnabled = false;
		}

		if(tbCar.HandlingMax > car.m_CarStat.m_SideFrictionSpeed)
		{
			m_UILvUpEventButtonHandleUp.isEnabled = true;
			availableCount++;
		}
		else
		{
			m_UILvUpEventButtonHandleUp.isEnabled = false;
		}


		if(tbCar.SafetyMax > car.m_CarStat.m_RestoreHorizontalSpeed)
		{
			m_UILvUpEventButtonSafetyUp.isEnabled = true;
			availableCount++;
		}
		else
		{
			m_UILvUpEventButtonSafetyUp.isEnabled = false;
		}

		if(tbCar.StuntMax > car.m_CarStat.m_StuntScore)
		{
			m_UILvUpEventButtonStuntUp.isEnabled = true;
			availableCount++;
		}
		else
		{
			m_UILvUpEventButtonStuntUp.isEnabled = false;
		}

		if(tbCar.EmblemMax > car.m_CarStat.m_EmblemScore)
		{
			m_UILvUpEventButtonEmblemUp.isEnabled = true;
			availableCount++;
		}
		else
		{
			m_UILvUpEventButtonEmblemUp.isEnabled = false;
		}
		
		if(availableCount == 0)
		{
			m_UILvUpEventCarTuneObejct.SetActive(false);
			return false;
		}
		return true;
	}
	/// <summary>
	/// Accepts one raise per popup: the flag is cleared before the stat is chosen, so later taps do
	/// nothing. The stat is picked by button name and incremented by 1 on GameManager.UserCar. An
	/// unknown name still closes the popup without raising anything.
	/// </summary>
	public void AbillityStatUp(Transform tr)
	{
		if(m_AbillityUp)
		{
			m_AbillityUp = false;
			if(tr.name == "UIButton_SpeedUp")
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_FrontFrictionSpeed++;
				GameAnalytics.NewDesignEvent("AbillityUp_Speed");
			}
			else if(tr.name == "UIButton_HandlingUp")
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_SideFrictionSpeed++;
				GameAnalytics.NewDesignEvent("AbillityUp_Handling");
			}
			else if(tr.name == "UIButton_SafetyUp")
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_RestoreHorizontalSpeed++;
				GameAnalytics.NewDesignEvent("AbillityUp_Safety");
			}
			else if(tr.name == "UIButton_StuntUp")
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_StuntScore++;
				GameAnalytics.NewDesignEvent("AbillityUp_Stunt");
			}
			else if(tr.name == "UIButton_EmblemUp")
			{
				SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarStat.m_EmblemScore++;
				GameAnalytics.NewDesignEvent("AbillityUp_Emblem");
			}
		}
	}
	#endregion
	bool m_BestScoreCheck;
	bool m_ShowLeaderBoard;
	/// <summary>
	/// Refreshes the car-count label every frame while it is visible, showing the selected position
	/// (index + 1) and the carport cap.
	/// </summary>
	void Update () {
		if(m_CarCountObject.activeSelf)
		{
			m_CurrCarNum.text = (m_SelectCarNum+1).ToString();
			m_UserCarTotalNum.text = m_CurrCarportLevel.CarPortCarHaveMax.ToString();
		}
		// A new best score opens the leaderboard once the score write has finished. Both flags are
		// cleared only when ActiveLeaderBoard returns true, so a failed attempt is repeated on
		// later frames.
		if(SingletonMonoBehaviour<GameManager>.Instance.NewRecordBestScore)
		{
			if(Singleton<GooglePlayManager>.Instance.m_LeaderBoardWriteComplete)
			{
				if(Singleton<GooglePlayManager>.Instance.ActiveLeaderBoard())
				{
					Singleton<GooglePlayManager>.Instance.m_LeaderBoardWriteComplete = false;
					SingletonMonoBehaviour<GameManager>.Instance.NewRecordBestScore = false;
				}
			}
		}
		// Escape closes the topmost popup first, otherwise every panel and the carport popup,
		// otherwise it asks whether to quit. Closing a popup also clears m_ExitPop.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(SingletonMonoBehaviour<MessageManager>.Instance.IsOnMessagePop())
			{
				SingletonMonoBehaviour<MessageManager>.Instance.OnClosePopMaxDepth();
                if (m_ExitPop)
                {
                    m_ExitPop = false;
                }
			}
			else if(m_UICarTune.m_isOn || m_UICarShop.m_isOn || m_UIETCShop.m_isOn || m_UIMission.m_isOn || m_CarPortOn)
			{
				m_UICarShop.OffEvent();
				m_UICarTune.OffEvent();
				m_UIETCShop.OffEvent();
				m_UIMission.OffEvent();
				CancelCarportLevelUp();
			}
			else if(!m_ExitPop)
			{
				EventDelegate eventDel = new EventDelegate(this, "OnExitGame");
				var okbtn = new List<EventDelegate>();
				okbtn.Add(eventDel);
				eventDel = new EventDelegate(this, "CancelExitGame");
				var cancelbtn = new List<EventDelegate>();
				cancelbtn.Add(eventDel);
				SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Application_Close", DefaultInfo.m_Language), okbtn, true, cancelbtn);
			}
		}
	}
	public void OnExitGame()
	{
		Application.Quit();
	}
	public void CancelExitGame()
	{
        m_ExitPop = false;
	}
	/// <summary>
	/// The ruby price is remaining seconds / Ruby_Pay_Time + 1, using integer division. For
	/// example, 1000 s left with 300 s per ruby costs 4. Short of that, the message shows how much
	/// time the current rubies buy: 2 rubies × 300 s shows as "00:10:00". Both messages confirm
	/// into TuneByforce, and nothing happens if the car is not tuning.
	/// </summary>
	public void OnTuneCompleteByforce()
	{
		if(SingletonMonoBehaviour<GameManager>.Instance.UserRuby > 0)
		{
			if(SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_Tune)
			{
				TimeSpan span = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_TuneEndTime - SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
				int rubyPayTime = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Ruby_Pay_Time"));
				int needRuby = (int)span.TotalSeconds/rubyPayTime + 1;
				EventDelegate eventDel = new EventDelegate(this, "TuneByforce");
				var del = new List<EventDelegate>();
				del.Add(eventDel);
				if(needRuby <= SingletonMonoBehaviour<GameManager>.Instance.UserRuby)
				{
					string message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Tune_Byforce_Complete", DefaultInfo.m_Language), SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby").NameDescIdx, DefaultInfo.m_Language), needRuby.ToString());
					SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, message, del, true);
				}
				else
				{
					int ableTime = SingletonMonoBehaviour<GameManager>.Instance.UserRuby * int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Ruby_Pay_Time"));
					TimeSpan timeSpan = TimeSpan.FromSeconds(ableTime);
					string timeString = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
					string message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Tune_Byforce_Subtrackt", Language.none),
					                               SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby").NameDescIdx, Language.none), SingletonMonoBehaviour<GameManager>.Instance.UserRuby.ToString(), timeString);
					SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, message, del, true);
				}
			}
		}
		else
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Ruby_Shortage", Language.none), string.Empty));
		}
	}
	/// <summary>
	/// Recomputes the price at confirmation because time has passed since the prompt. If
	/// affordable, the end time becomes now and RemainTimeCheck completes the tune on its next
	/// pass. Otherwise every ruby is spent and the end time moves earlier by rubies × Ruby_Pay_Time
	/// seconds, for example 600 s for 2 rubies at 300.
	/// </summary>
	public void TuneByforce()
	{
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_Tune)
        {
			TimeSpan span = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_TuneEndTime - SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
			int rubyPayTime = int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Ruby_Pay_Time"));
            int needRuby = (int)span.TotalSeconds/rubyPayTime + 1;
            if (needRuby <= SingletonMonoBehaviour<GameManager>.Instance.UserRuby)
            {
                SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_TuneEndTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), -needRuby);
                GameAnalytics.NewDesignEvent("TuneByforce_Complete");
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "ruby", needRuby, "TuneByforce", "TuneByforce");
            }
            else
            {
                int plusHour = (SingletonMonoBehaviour<GameManager>.Instance.UserRuby * int.Parse(SingletonMonoBehaviour<TableManager>.Instance.GetGameDefaultSet("Ruby_Pay_Time")));
                // The end time is rebuilt from tick counts, subtracting the bought seconds as a
                // TimeSpan.
                TimeSpan calTime = (new TimeSpan(SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_TuneEndTime.Ticks)) - TimeSpan.FromSeconds(plusHour);
                SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarTune.m_TuneEndTime = new DateTime(calTime.Ticks);
                GameAnalytics.NewDesignEvent("TuneByforce_Subtract");
                GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "ruby", SingletonMonoBehaviour<GameManager>.Instance.UserRuby, "TuneByforce", "TuneByforce");
                SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("ruby"), -SingletonMonoBehaviour<GameManager>.Instance.UserRuby);
            }
            SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
			SetGoldLabel();
        }
	}
	/// <summary>
	/// The carport popup does not open while the mission panel or the extra shop is open.
	/// </summary>
	public void OnCarport()
	{
		if(!m_UIMission.m_isOn && !m_UIETCShop.m_isOn)
		{
			m_CarPortOn = true;
			m_CarportLevelupObeject.SetActive(true);
			SetCarportUpgradeUI();
		}
	}
	/// <summary>
	/// The requirements shown (user level and gold) are taken from the current level's row, and the
	/// car caps from the current and next rows. At the top carport level, the next-level and
	/// requirement fields read "MAX" and the gold cost shows 0.
	/// </summary>
	void SetCarportUpgradeUI()
	{
		TBLevel currLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCarPortLevel(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel);
		TBLevel nextLevel = null;
		if(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel < SingletonMonoBehaviour<TableManager>.Instance.GetMaxCarPortLevel())
		{
			nextLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCarPortLevel(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel+1);
		}
		
		if(nextLevel != null)
		{
			m_UILabelCarPortNeedUserLevel.text = currLevel.CarPortTermsUserLevel.ToString();
			m_UILabelCarPortNowCarportLevel.text = currLevel.CarPortLevel.ToString();
			m_UILabelCarPortNextCarpotLevel.text = nextLevel.CarPortLevel.ToString();
			m_UILabelCarPortNowCanHaveCarCount.text = currLevel.CarPortCarHaveMax.ToString();
			m_UILabelCarPortNextCanHaveCarCount.text = nextLevel.CarPortCarHaveMax.ToString();
			m_UILabelCarPortTermsGold.text = currLevel.CarPortTermsGold.ToString();
		}
		else
		{
			m_UILabelCarPortNeedUserLevel.text = "MAX";
			m_UILabelCarPortNowCarportLevel.text = currLevel.CarPortLevel.ToString();
			m_UILabelCarPortNextCarpotLevel.text = "MAX";
			m_UILabelCarPortNowCanHaveCarCount.text = currLevel.CarPortCarHaveMax.ToString();
			m_UILabelCarPortNextCanHaveCarCount.text = "MAX";
			m_UILabelCarPortTermsGold.text = 0.ToString();
		}
	}
	/// <summary>
	/// The user level is checked before gold, and only one shortage message appears. For example,
	/// needing level 10 at level 7 reports 3. The upgrade proceeds only if AddItem accepts the gold
	/// deduction. The success popup and refreshed UI depend on Save returning true, and the
	/// analytics event is sent either way.
	/// </summary>
	public void TryCarpotLevelUp()
	{
		if(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel < SingletonMonoBehaviour<TableManager>.Instance.GetMaxCarPortLevel())
		{
			TBLevel currLevel = SingletonMonoBehaviour<TableManager>.Instance.GetCarPortLevel(SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel);
			bool result01 = false;
			bool result02 = false;
			if(currLevel.CarPortTermsUserLevel <= SingletonMonoBehaviour<GameManager>.Instance.UserLevel)
				result01 = true;
			if(currLevel.CarPortTermsGold <= SingletonMonoBehaviour<GameManager>.Instance.UserGold)
				result02 = true;
			if(!result01)
				SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Lv_Shortage", Language.none), (currLevel.CarPortTermsUserLevel - SingletonMonoBehaviour<GameManager>.Instance.UserLevel).ToString()));
			else if(!result02)
				SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Gold_Shortage", Language.none), (currLevel.CarPortTermsGold - SingletonMonoBehaviour<GameManager>.Instance.UserGold).ToString()));
			if(result01 && result02 && SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"), -m_CurrCarportLevel.CarPortTermsGold))
			{


				SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel++;
				if(SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data"))
				{
					SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Carport_LvUp", Language.none));
					SetGoldLabel();
					SetCarportInfo();
					SetCarportUpgradeUI();
				}
				GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", currLevel.CarPortTermsGold, "carportlevelup", "carportlevelup"+SingletonMonoBehaviour<GameManager>.Instance.UserCarportLevel);
			}
		}
	}

	public void CancelCarportLevelUp()
	{
		m_CarportLevelupObeject.SetActive(false);
		m_CarPortOn = false;
	}

	/// <summary>
	/// Shows the description popup for one of the five stat names. Any other string does nothing.
	/// </summary>
	public void EexplanationAbillity(string abillity)
	{
		if(abillity == "Speed")
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes_Speed", Language.none));
		}
		else if(abillity == "Handling")
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes_Handling", Language.none));
		}
		else if(abillity == "Safety")
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes_Safety", Language.none));
		}
		else if(abillity == "Stunt")
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes_Stunt", Language.none));
		}
		else if(abillity == "Emblem")
		{
			SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("car_AbDes_Emblem", Language.none));
		}
	}
	#endregion
}
