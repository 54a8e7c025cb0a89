/*
 * Runs the intro screen. Awake starts the platform services and begins loading the save through
 * DataManager. After a delay, a coroutine polls DataManager until the save is loaded or is known
 * not to exist, then shows the touch prompt. LoadLobbyScene updates the daily and total login
 * counters, sends analytics events, saves, and loads the Lobby scene asynchronously. m_CanTouch
 * controls whether Update shows the prompt, and m_SceneLoad makes sure the lobby load starts only
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using Facebook.Unity;
using Prime31;
using System;

public class IntroController : MonoBehaviour
{

    private const string  m_twitterConsumerKey    = "YOUR_TWITTER_CONSUMER_KEY";
    private const string  m_twitterConsumerScret  = "YOUR_TWITTER_CONSUMER_SECRET";
	/// <summary>
	/// Set true by CheckDataLoad once data is ready and cleared by LoadLobbyScene. Update only ever
	/// turns the label on, so hiding it depends on LoadLobbyScene.
	/// </summary>
	public bool m_CanTouch;
    /// <summary>
    /// Guards LoadLobbyScene so repeated calls start the Lobby load only once. Only Start resets
    /// it.
    /// </summary>
    private bool m_SceneLoad;
    public UILabel m_TouchLabel;
    public GameObject m_TouchObject;
    /// <summary>
    /// Seconds Start waits before the first CheckDataLoad pass.
    /// </summary>
    public float m_WaitTouchDealy = 3;
    private string m_UnityAdsAppID = "YOUR_UNITY_ADS_APP_ID";
    private string m_VungleAppID = "YOUR_VUNGLE_APP_ID";
    /// <summary>
    /// DataManager.Load is started here, before Start schedules the delayed check, so the flags
    /// CheckDataLoad reads are already being filled. GooglePlayManager.Init runs only on Android,
    /// but Start and Update call Login on every platform.
    /// </summary>
    private void Awake()
    {
        // Keeps the device screen from dimming while the intro waits for data.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        if (Application.platform == RuntimePlatform.Android)
        {
            Singleton<GooglePlayManager>.Instance.Init();
        }
     
        Vungle.init(m_VungleAppID, string.Empty, string.Empty);

        SingletonMonoBehaviour<ADMobManager>.Instance.Init();
        SingletonMonoBehaviour<DataManager>.Instance.Load("SaveData", "data");
   
        // OnHideUnity is passed as the visibility callback. The init-complete callback is left
        // null.
        FB.Init(null, OnHideUnity);


        TwitterAndroid.init(m_twitterConsumerKey, m_twitterConsumerScret, "twitterplugin");
    }

    /// <summary>
    /// Called with false when the game is hidden and true when it is shown. Hidden sets timeScale
    /// to 0.001, which nearly freezes game time, and shown restores 1.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
            Time.timeScale = 0.001f;
        else
            Time.timeScale = 1f;
    }

    /// <summary>
    /// The coroutine is hosted on DataManager, so its lifetime follows that object rather than this
    /// intro object.
    /// </summary>
    void CloudSave()
    {
        SingletonMonoBehaviour<DataManager>.Instance.StartCoroutine(SingletonMonoBehaviour<DataManager>.Instance.CloudSave());
    }

    private void Start()
    {
        m_SceneLoad = false;
        m_CanTouch = false;
        m_TouchLabel.gameObject.SetActive(false);
        m_TouchObject.SetActive(false);
        // Started by name, so the single float argument goes to Delay as its wait time.
        StartCoroutine("Delay", m_WaitTouchDealy);

        Singleton<GooglePlayManager>.Instance.Login();
    }

    private void Update()
    {
        if (m_CanTouch)
        {
            m_TouchLabel.gameObject.SetActive(true);
        }

        // Retries Login every frame for as long as bLogin stays false.
        if (Singleton<GooglePlayManager>.Instance.bLogin == false)
        {
            Singleton<GooglePlayManager>.Instance.Login();
        }
    }

    public void LoadLobbyScene()
    {
        if (!m_SceneLoad)
        {
            if (UnityEngine.Application.platform == RuntimePlatform.Android)
            {
                // On Android nothing happens while DataManager reports system time. m_SceneLoad
                // stays false, so a later call can try again.
                if (!SingletonMonoBehaviour<DataManager>.Instance.IsUsingSystemTime())
                {
                    // The total counter grows on every lobby entry, whatever the day.
                    SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount++;
                    if (SingletonMonoBehaviour<DataManager>.Instance.m_HaveData)
                    {
                        DateTime now = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                        DateTime lastLoginTime = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime;
                        // Only calendar dates are compared. Last login on the 10th at 23:00 and
                        // now on the 11th at 08:00 gives different dates, so LoginCount resets to
                        // 1. A second entry on the 11th then makes it 2.
                        if (now.Date != lastLoginTime.Date)
                        {
                            SingletonMonoBehaviour<GameManager>.Instance.LoginCount = 1;
                        }
                        else
                        {
                            SingletonMonoBehaviour<GameManager>.Instance.LoginCount += 1;
                        }
                        SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                        // The event name uses the day of the month and the daily count. For
                        // example, day 11 with count 2 gives "LoginCount_11_2".
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime.Day + "_" + SingletonMonoBehaviour<GameManager>.Instance.LoginCount.ToString());
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TotalLoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount);
                        SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                    }
                    else
                    {
                        // With no stored data this counts as the first login of the day, so the
                        // count starts at 1 and the time is stamped.
                        SingletonMonoBehaviour<GameManager>.Instance.LoginCount = 1;
                        SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime.Day + "_" + SingletonMonoBehaviour<GameManager>.Instance.LoginCount.ToString());
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TotalLoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount);
                        SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                    }

                    // Leaderboard scores are requested only when the login has already succeeded.
                    if (Singleton<GooglePlayManager>.Instance.bLogin)
                    {
                        Singleton<GooglePlayManager>.Instance.GetLeaderBoardScore();
                    }

                    // The prompt is hidden and m_SceneLoad is set before the load coroutine
                    // starts, so a further call during loading does nothing.
                    m_CanTouch = false;
                    m_TouchLabel.gameObject.SetActive(false);
                    m_SceneLoad = true;
                    StartCoroutine("LoadScene", "Lobby");
                }
            }
            else
            {
                // Off Android this is the same counting, saving and loading sequence, but without
                // the system-time guard and without the leaderboard request.
                SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount++;
                if (SingletonMonoBehaviour<DataManager>.Instance.m_HaveData)
                {
                    DateTime now = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                    DateTime lastLoginTime = SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime;
                    if (now.Date != lastLoginTime.Date)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.LoginCount = 1;
                    }
                    else
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.LoginCount += 1;                        
                    }
                    SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime.Day + "_" + SingletonMonoBehaviour<GameManager>.Instance.LoginCount.ToString());
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TotalLoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount);
                    SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                }
                else
                {
                    SingletonMonoBehaviour<GameManager>.Instance.LoginCount = 1;
                    SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_LastLoginTime.Day + "_" + SingletonMonoBehaviour<GameManager>.Instance.LoginCount.ToString());
                    GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TotalLoginCount_" + SingletonMonoBehaviour<GameManager>.Instance.UserInfo.m_TotalLoginCount);
                    SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                }

                m_CanTouch = false;
                m_TouchLabel.gameObject.SetActive(false);
                m_SceneLoad = true;
                StartCoroutine("LoadScene", "Lobby");
            }            
        }
    }

    /// <summary>
    /// Waits one fixed update, then loads the scene asynchronously and yields once per frame until
    /// isDone.
    /// </summary>
    IEnumerator LoadScene(string scene)
    {

        yield return new WaitForFixedUpdate();

        AsyncOperation load = Application.LoadLevelAsync(scene);
        while (!load.isDone)
        {
            yield return true;
        }
    }


    /// <summary>
    /// Waits the given seconds, then starts the first data check.
    /// </summary>
    IEnumerator Delay(float time)
    {
        yield return new WaitForSeconds(time);
        StartCoroutine(CheckDataLoad());
    }

    /// <summary>
    /// Polls by starting a fresh copy of itself after the end of the frame instead of looping. On
    /// Android, all three gates must pass: no system time, internet reachable, and either data
    /// loaded or both the local and cloud saves reported missing.
    /// </summary>
    IEnumerator CheckDataLoad()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            if (!SingletonMonoBehaviour<DataManager>.Instance.IsUsingSystemTime())
            {
             
                if (UnityEngine.Application.internetReachability != NetworkReachability.NotReachable)
                {
                    if (SingletonMonoBehaviour<DataManager>.Instance.m_HaveData || (SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundSaveData && SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundCloudData))
                    {
                        // When both saves are missing the player is new, so a default language is
                        // chosen and an initial save is written before the prompt appears.
                        if (SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundSaveData && SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundCloudData)
                        {
                            SetDefaultLanguage();
                            SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
                        }

                        m_TouchObject.SetActive(true);
                        m_CanTouch = true;

                        // Starts the cloud save only after the prompt is shown, and only on this
                        // Android path.
                        CloudSave();

                    }
                    else
                    {
                        yield return new WaitForEndOfFrame();
                        StartCoroutine(CheckDataLoad());
                    }
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                    StartCoroutine(CheckDataLoad());
                }
            }
            else
            {
                yield return new WaitForEndOfFrame();
                StartCoroutine(CheckDataLoad());
            }
        }
        else
        {
            // Off Android only the local flags are read. The cloud flag, the reachability check
            // and the system-time check are not used here.
            if (SingletonMonoBehaviour<DataManager>.Instance.m_HaveData || SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundSaveData)
            {
                if (SingletonMonoBehaviour<DataManager>.Instance.m_NotFoundSaveData)
                {
                    SetDefaultLanguage();
                }


                m_TouchObject.SetActive(true);
                m_CanTouch = true;


            }
        }
    }

    /// <summary>
    /// Maps the device's system language to a Language value stored in the static
    /// DefaultInfo.m_Language. Chinese and ChineseSimplified both map to cn, and ChineseTraditional
    /// maps to tw. Any language not listed, including an unknown one, falls back to us.
    /// </summary>
    void SetDefaultLanguage()
    {
        SystemLanguage systemLanguage = UnityEngine.Application.systemLanguage;
        if (systemLanguage == SystemLanguage.Korean)
        {
            DefaultInfo.m_Language = Language.kr;
        }
        else if (systemLanguage == SystemLanguage.English)
        {
            DefaultInfo.m_Language = Language.us;
        }
        else if (systemLanguage == SystemLanguage.Japanese)
        {
            DefaultInfo.m_Language = Language.jp;
        }
        else if (systemLanguage == SystemLanguage.Chinese  || systemLanguage == SystemLanguage.ChineseSimplified)
        {
            DefaultInfo.m_Language = Language.cn;
        }
        else if (systemLanguage == SystemLanguage.ChineseTraditional)
        {
            DefaultInfo.m_Language = Language.tw;
        }
        else if (systemLanguage == SystemLanguage.Russian)
        {
            DefaultInfo.m_Language = Language.ru;
        }
        else if (systemLanguage == SystemLanguage.Portuguese)
        {
            DefaultInfo.m_Language = Language.pt;
        }
        else if (systemLanguage == SystemLanguage.Spanish)
        {
            DefaultInfo.m_Language = Language.es;
        }
        else if (systemLanguage == SystemLanguage.Vietnamese)
        {
            DefaultInfo.m_Language = Language.vn;
        }
        else if (systemLanguage == SystemLanguage.Thai)
        {
            DefaultInfo.m_Language = Language.th;
        }
        else
        {
            DefaultInfo.m_Language = Language.us;
        }
    }
}
