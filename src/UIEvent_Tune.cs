/*
 * Runs the lobby screen where the player restyles the selected car before paying for the tune.
 * OnEvent resets the session and spawns m_TunningCar. Update then aims the camera once the car
 * selection has stopped moving. OnSelect shows one category's item list. SelectItem and
 * CancelSelectItem change m_TunningCar, keep one cost/time/exp entry per changed category,
 * recompute the totals and rebuild the lobby's cancel buttons by comparing against
 * GameManager.UserCar. TuningCar and TryTune write the result into the user's car list, take the
 * gold and save; Cancel respawns the unchanged UserCar. Both end through OffEvent, and m_Close
 * keeps either from running twice in one session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIEvent_Tune : UIEvent
{
    /// <summary>
    /// Holds the pending cost of one changed category: the gold, the tune experience and the tuning
    /// duration of the item chosen for it. m_Parts is the category key ("body_color", "front",
    /// "side", "back", "top", "nameboard", "namecolor", "wheel", "pattern"), and GetPartsTimeSpan
    /// looks entries up by that key.
    /// </summary>
    public class partsTimeSpan
    {
        /// <summary>
        /// Gold already scaled by the level's gold ratio and floored in SelectItem, so it is an
        /// integer the totals loop can add up directly.
        /// </summary>
        public int m_PayGold;
        public int m_TuneExp;
        public string m_Parts = string.Empty;
        /// <summary>
        /// A duration, not a point in time: SelectItem sets it from the table's tune time times the
        /// level's time ratio, and the totals loop adds the durations of all entries into
        /// m_RemainingTime.
        /// </summary>
        public TimeSpan m_SpawnTime = TimeSpan.Zero;
    }

    public Transform m_TunningScroll;
    private Vector3 m_TunningScroll_TargetPosition;
    private float m_TunningScroll_MoveSpeed;
    private bool m_TunningScroll_Move;
    public UIScrollView m_TuneScroll;
    public UIGrid m_PartsGrid;
    public UIScrollView m_PartsScroll;
    public UIGrid m_UIPartsButtonGrid;
    public UIButton m_UIPartsButtonFront;
    public UIButton m_UIPartsButtonSide;
    public UIButton m_UIPartsButtonRear;
    public UIButton m_UIPartsButtonTop;
    public UIButton m_UIPartsButtonWheel;
    public UIButton m_UIPartsButtonNameBoard;
    public UIButton m_UIPartsButtonNameBoardColor;
    public UIButton m_UIPartsButtonPattern;
    /// <summary>
    /// One list per category of item transforms shown in the parts grid. ListOff lines up, wires
    /// and hides every entry in all of them, and OnSelect activates one list. A category whose list
    /// is empty gets no root button in UIPartsRootButtonEnableSet.
    /// </summary>
    public List<Transform> m_BodyColorPrefabList = new List<Transform>();
    public List<Transform> m_FrontPrefabList = new List<Transform>();
    public List<Transform> m_SidePrefabList = new List<Transform>();
    public List<Transform> m_RearPrefabList = new List<Transform>();
    public List<Transform> m_TopPrefabList = new List<Transform>();
    public List<Transform> m_WheelPrefabList = new List<Transform>();
    public List<Transform> m_NameBoardPrefabList = new List<Transform>();
    public List<Transform> m_NameBoardColorPrefabList = new List<Transform>();
    public List<Transform> m_PatternPrefabList = new List<Transform>();

    public float m_CameraMoveSpeed = 3f;
    public float m_CameraRotationSpeed = 3f;
    public float m_CarRotationSpeed = 5f;

    /// <summary>
    /// Sum of every entry's m_SpawnTime. TryTune adds it to the current time to get the stored tune
    /// end time.
    /// </summary>
    private TimeSpan m_RemainingTime = TimeSpan.Zero;
    /// <summary>
    /// Keyed by partsTimeSpan.m_Parts, with at most one entry per key, because SelectItem adds an
    /// entry only when GetPartsTimeSpan finds none. An entry is removed when its category is set
    /// back to UserCar's value.
    /// </summary>
    private List<partsTimeSpan> m_PartsTimeSpawnList = new List<partsTimeSpan>();

    /// <summary>
    /// Fixed-step time gathered by the RepositionTimer chain. OnSelect sets it back to zero before
    /// each new chain starts.
    /// </summary>
    private float m_RepositionTime;

    /// <summary>
    /// Cached from m_TunningCar in Update. It gives the camera targets that OnSelect passes to the
    /// lobby's CameraLook coroutine.
    /// </summary>
    private CarPartsConnection m_PartsConnection;
    public LobbyCarSelection m_CarSelection;
    /// <summary>
    /// Latch set by TuningCar (when the gold is enough) or by Cancel, so that neither can run again
    /// until OnEvent clears it for the next session.
    /// </summary>
    private bool m_Close;
    /// <summary>
    /// The car being edited in this session. Its colour and part names are compared field by field
    /// against GameManager.UserCar to find what changed, and SelectItem replaces it with the
    /// CarTune result.
    /// </summary>
    public CarInfo m_TunningCar;

    public UILabel m_UILabelRemainingTime;
    public UILabel m_PayGoldLabel;
    /// <summary>
    /// Total gold of all pending entries, as shown in m_PayGoldLabel. TuningCar checks the user's
    /// gold against it, and TryTune charges it.
    /// </summary>
    private int m_PayGold;
    /// <summary>
    /// Total tune experience of all pending entries. It is written into
    /// m_TunningCar.m_CarTune.m_TunePredictionExp after each change.
    /// </summary>
    private int m_PridictExp;
    public UIButton m_BuyButton;
    public UILabel m_TuneCancelMessage;

    /// <summary>
    /// One-shot flag for Update. OnEvent clears it, so the default camera view is set once per
    /// session, on the first frame the car selection is no longer moving.
    /// </summary>
    private bool cameraSet;

    public override void Start()
    {
    }

    /// <summary>
    /// Takes the lobby's car selection, which the input guards poll through GetMoving. It also
    /// loads the localized "Tune_Cancel" text into the cancel-hint label.
    /// </summary>
    public override void Init()
    {
        m_CarSelection = m_LobbyControll.m_LobbyCarSelection;
        // The label is switched on only while its text is assigned and is hidden again right
        // after. SelectItem shows it later, when a change is pending.
        m_TuneCancelMessage.gameObject.SetActive(true);
        m_TuneCancelMessage.text = SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Tune_Cancel", Language.none);
        m_TuneCancelMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the screen. The reset block runs only when the event was off, so calling OnEvent again
    /// while it is open keeps the current selections and totals.
    /// </summary>
    public override void OnEvent()
    {
        base.OnEvent();
        gameObject.SetActive(true);
        if (m_isOn == false)
        {
            m_isOn = true;
            cameraSet = false;

            // Stops any camera move still running before the tuning car is spawned. Update starts
            // a new one toward the default view once the car selection has settled.
            m_LobbyControll.StopCoroutine("CameraLook");

            // Spawns m_TunningCar as it currently stands, so the preview starts from whatever that
            // object holds when the screen opens.
            m_LobbyControll.SpawnCar(m_TunningCar, false, false);
            // Purchase stays disabled until SelectItem finds at least one field that differs from
            // UserCar.
            m_BuyButton.isEnabled = false;
            UIPartsRootButtonEnableSet();
            m_TuneScroll.ResetPosition();
            m_TuneCancelMessage.gameObject.SetActive(false);
            // Hides every item list and sets this screen as their eventer before the user opens a
            // category.
            ListOff();
            // Clearing the entries and zeroing the time, gold and exp totals means that nothing
            // chosen in an earlier session is charged again.
            m_PartsTimeSpawnList.Clear();
            m_RemainingTime = TimeSpan.Zero;
            m_LobbyControll.m_UISpritePredictionTuneExp.gameObject.SetActive(true);
            m_LobbyControll.m_UISpritePredictionTuneExp.fillAmount = 0f;
            // Formatted as Hours:Minutes:Seconds:Milliseconds, each padded to two digits. For
            // example 1 h 5 min 3 s shows as "01:05:03:00", and the zero duration here shows as
            // "00:00:00:00".
            m_UILabelRemainingTime.text = m_RemainingTime.Hours.ToString("00") + ":" + m_RemainingTime.Minutes.ToString("00") + ":" + m_RemainingTime.Seconds.ToString("00") + ":" + m_RemainingTime.Milliseconds.ToString("00");
            m_PayGold = 0;
            m_PridictExp = 0;
            m_PayGoldLabel.text = m_PayGold.ToString("0");
            m_Close = false;
        }
    }

    /// <summary>
    /// Commits the session. The guards drop the call while the screen is closed, already closing,
    /// or while the car selection is still moving. If the user's gold covers m_PayGold it records
    /// the old values, replaces UserCar and starts TryTune; otherwise it shows a shortage message
    /// and leaves the session open.
    /// </summary>
    public void TuningCar()
    {
        if (m_Close == false && m_isOn == true && m_CarSelection.GetMoving() == false)
        {
            // The check is inclusive: a user with exactly m_PayGold gold can tune, and a zero
            // total always passes.
            if (SingletonMonoBehaviour<GameManager>.Instance.UserGold >= m_PayGold)
            {
                // Set before any state changes, so a second call in the same frame or during
                // TryTune returns at the guard.
                m_Close = true;

                if (SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count > 0)
                {
                    for (int count = 0; count < SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count; count++)
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[count].m_SelectCar = false;
                    }
                }

                int partsChanged = 0;
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor != m_TunningCar.m_CarColor)
                {
                    m_TunningCar.m_CarTune.m_OldColor = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front != m_TunningCar.m_CarPartsName.m_Front)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Front = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side != m_TunningCar.m_CarPartsName.m_Side)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Side = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear != m_TunningCar.m_CarPartsName.m_Rear)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Rear = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top != m_TunningCar.m_CarPartsName.m_Top)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Top = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel != m_TunningCar.m_CarPartsName.m_Wheel)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Wheel = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard != m_TunningCar.m_CarPartsName.m_NameBoard)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_NameBoard = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor != m_TunningCar.m_CarPartsName.m_NameBoardColor)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_NameBoardColor = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor;
                    partsChanged++;
                }
                if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern != m_TunningCar.m_CarPartsName.m_Pattern)
                {
                    m_TunningCar.m_CarTune.m_CarOldParts.m_Pattern = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern;
                    partsChanged++;
                }
                // UserCar becomes the CopyCarInfo result built from the tuned car, and the same
                // reference is stored in the user's list at the lobby's selected index. TryTune
                // then reads and writes the car through that list slot.
                SingletonMonoBehaviour<GameManager>.Instance.UserCar = m_LobbyControll.m_CarSpawner.CopyCarInfo(m_TunningCar);
                SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_SelectCar = true;
                SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum] = SingletonMonoBehaviour<GameManager>.Instance.UserCar;
                SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_Tune = true;
                // The design event name carries the number of changed categories, so three
                // differences send "TunePartsCount_3".
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TunePartsCount_" + partsChanged);
                GameAnalyticsSDK.GameAnalytics.NewDesignEvent("TuneStart");
                // Started by name. Unity runs the coroutine body up to its first yield inside this
                // call, so the list update, the gold change and the save all happen before
                // TuningCar returns.
                StartCoroutine("TryTune");
            }
            else
            {
                // The message shows the shortfall: with m_PayGold 1500 and UserGold 1200 it
                // formats "300" into the "Message_Gold_Shortage" text.
                string messageText = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Gold_Shortage", Language.none), (m_PayGold - SingletonMonoBehaviour<GameManager>.Instance.UserGold).ToString());
                SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, messageText, null, false, null);
            }
        }
    }

    /// <summary>
    /// Writes the tune state into the user's list entry for the selected car, takes the gold,
    /// saves, refreshes the lobby's gold label, respawns the committed car and closes the screen.
    /// All the work comes before the single yield.
    /// </summary>
    IEnumerator TryTune()
    {
        // The start time and end time each read the current time from DataManager. The end time is
        // that time plus m_RemainingTime, so a 900 s total gives an end 15 minutes after the
        // start.
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_TuneStartTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime();
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_TuneEndTime = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().Add(m_RemainingTime);
        // Tune level, level exp, predicted exp, event reservation and every old colour and old
        // part value are copied from m_TunningCar onto the list entry field by field.
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_TuneLevel = m_TunningCar.m_TuneLevel;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_TuneLevelExp = m_TunningCar.m_TuneLevelExp;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_TunePredictionExp = m_TunningCar.m_CarTune.m_TunePredictionExp;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_TuneEventReservation = m_TunningCar.m_CarTune.m_TuneEventReservation;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_OldColor = m_TunningCar.m_CarTune.m_OldColor;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Front = m_TunningCar.m_CarTune.m_CarOldParts.m_Front;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Side = m_TunningCar.m_CarTune.m_CarOldParts.m_Side;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Rear = m_TunningCar.m_CarTune.m_CarOldParts.m_Rear;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Top = m_TunningCar.m_CarTune.m_CarOldParts.m_Top;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Wheel = m_TunningCar.m_CarTune.m_CarOldParts.m_Wheel;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_NameBoard = m_TunningCar.m_CarTune.m_CarOldParts.m_NameBoard;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_NameBoardColor = m_TunningCar.m_CarTune.m_CarOldParts.m_NameBoardColor;
        SingletonMonoBehaviour<GameManager>.Instance.UserCarList[m_LobbyControll.m_SelectCarNum].m_CarTune.m_CarOldParts.m_Pattern = m_TunningCar.m_CarTune.m_CarOldParts.m_Pattern;
        // Passes -m_PayGold for the "gold" item, after the tune data has been written.
        SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType("gold"), -m_PayGold, null);
        // Saved after the gold change, so the stored data holds both the tune and the charge.
        SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data");
        // Runs after AddItem, so the label shows the balance with the price already taken off.
        m_LobbyControll.SetGoldLabel();
        // Spawns the car that was just committed, replacing the preview.
        m_LobbyControll.SpawnCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar, false, true);
        OffEvent();

        yield return null;
    }

    /// <summary>
    /// Discards the session. No tune data, gold or list entries change; the saved UserCar is
    /// respawned over the preview, and the same guards and m_Close latch as TuningCar apply.
    /// </summary>
    public void Cancel()
    {
        if (m_Close == false && m_isOn == true && m_CarSelection.GetMoving() == false)
        {
            m_Close = true;
            m_LobbyControll.SpawnCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar, false, true);
            OffEvent();
        }
    }

    /// <summary>
    /// Closes the screen. The lobby is told through EventOff only on the transition from on to off,
    /// so repeated calls notify it once, but the GameObject is deactivated on every call.
    /// </summary>
    public override void OffEvent()
    {
        base.OffEvent();
        if (m_isOn == true)
        {
            m_isOn = false;
            m_LobbyControll.EventOff();
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets all nine item lists. Each item gets a localPosition whose x is its index, is given
    /// this screen as its UI_PartsItem eventer (when it has that component), and is deactivated.
    /// OnSelect then switches one list back on.
    /// </summary>
    private void ListOff()
    {
        for (int count = 0; count < m_BodyColorPrefabList.Count; count++)
        {
            // Index-based x, so item 0 sits at x 0, item 1 at x 1, and so on, before the parts
            // grid repositions them.
            m_BodyColorPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_BodyColorPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_BodyColorPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_BodyColorPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_FrontPrefabList.Count; count++)
        {
            m_FrontPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_FrontPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_FrontPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_FrontPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_SidePrefabList.Count; count++)
        {
            m_SidePrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_SidePrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_SidePrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_SidePrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_RearPrefabList.Count; count++)
        {
            m_RearPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_RearPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_RearPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_RearPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_TopPrefabList.Count; count++)
        {
            m_TopPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_TopPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_TopPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_TopPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_WheelPrefabList.Count; count++)
        {
            m_WheelPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_WheelPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_WheelPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_WheelPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_NameBoardPrefabList.Count; count++)
        {
            m_NameBoardPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_NameBoardPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_NameBoardPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_NameBoardPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_NameBoardColorPrefabList.Count; count++)
        {
            m_NameBoardColorPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_NameBoardColorPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_NameBoardColorPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_NameBoardColorPrefabList[count].gameObject.SetActive(false);
        }
        for (int count = 0; count < m_PatternPrefabList.Count; count++)
        {
            m_PatternPrefabList[count].localPosition = new Vector3(count, 0, 0);
            if (m_PatternPrefabList[count].GetComponent<UI_PartsItem>() != null)
            {
                m_PatternPrefabList[count].GetComponent<UI_PartsItem>().m_Eventer = this;
            }
            m_PatternPrefabList[count].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows only the category buttons whose item list is non-empty. The body colour list has no
    /// root button here, and body colour is never shown or hidden by this method.
    /// </summary>
    private void UIPartsRootButtonEnableSet()
    {
        m_UIPartsButtonFront.gameObject.SetActive(false);
        m_UIPartsButtonSide.gameObject.SetActive(false);
        m_UIPartsButtonRear.gameObject.SetActive(false);
        m_UIPartsButtonTop.gameObject.SetActive(false);
        m_UIPartsButtonWheel.gameObject.SetActive(false);
        m_UIPartsButtonNameBoard.gameObject.SetActive(false);
        m_UIPartsButtonNameBoardColor.gameObject.SetActive(false);
        m_UIPartsButtonPattern.gameObject.SetActive(false);

        // Each category has a fixed x slot: front 0, side 1, rear 2, top 3, wheel 4, name board 5,
        // name board colour 6, pattern 7. The x value advances even when a button stays hidden, so
        // a category keeps its slot whether or not earlier ones are shown.
        Vector3 setPosition = Vector3.zero;
        if (m_FrontPrefabList.Count > 0)
        {
            m_UIPartsButtonFront.gameObject.SetActive(true);
            m_UIPartsButtonFront.transform.localPosition = setPosition; 
        }
        ++setPosition.x;
        if (m_SidePrefabList.Count > 0)
        {
            m_UIPartsButtonSide.gameObject.SetActive(true);
            m_UIPartsButtonSide.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_RearPrefabList.Count > 0)
        {
            m_UIPartsButtonRear.gameObject.SetActive(true);
            m_UIPartsButtonRear.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_TopPrefabList.Count > 0)
        {
            m_UIPartsButtonTop.gameObject.SetActive(true);
            m_UIPartsButtonTop.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_WheelPrefabList.Count > 0)
        {
            m_UIPartsButtonWheel.gameObject.SetActive(true);
            m_UIPartsButtonWheel.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_NameBoardPrefabList.Count > 0)
        {
            m_UIPartsButtonNameBoard.gameObject.SetActive(true);
            m_UIPartsButtonNameBoard.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_NameBoardColorPrefabList.Count > 0)
        {
            m_UIPartsButtonNameBoardColor.gameObject.SetActive(true);
            m_UIPartsButtonNameBoardColor.transform.localPosition = setPosition;
        }
        ++setPosition.x;
        if (m_PatternPrefabList.Count > 0)
        {
            m_UIPartsButtonPattern.gameObject.SetActive(true);
            m_UIPartsButtonPattern.transform.localPosition = setPosition;
        }
        // Called after all visibility changes, so the button grid lays out the final set of active
        // buttons.
        m_UIPartsButtonGrid.Reposition();
    }

    /// <summary>
    /// Opens one category's item list from a root button key such as "TuneCar_Front". It is ignored
    /// while the screen is off or the car selection is moving. An unknown key leaves all lists
    /// hidden, but the grid and scroll are still reset.
    /// </summary>
    public void OnSelect(string select)
    {
        if (m_isOn && !m_CarSelection.GetMoving())
        {
            // Hides every list first, so only the chosen category's items stay active.
            ListOff();

            if (select.Equals("TuneCar_Front"))
            {
                for (int count = 0; count < m_FrontPrefabList.Count; count++)
                {
                    m_FrontPrefabList[count].gameObject.SetActive(true);
                }

                // Only the front branch checks m_PartsConnection for null before moving the
                // camera.
                if (m_PartsConnection != null)
                {
                    m_LobbyControll.StopCoroutine("CameraLook");
                    // Each branch stops the running CameraLook before starting a new one, so
                    // repeated taps don't leave two camera moves running. Body colour and pattern
                    // aim at the default view, and name board colour aims at the name board point.
                    m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Front);
                }
            }
            else if (select.Equals("TuneCar_BodyColor"))
            {
                for (int count = 0; count < m_BodyColorPrefabList.Count; count++)
                {
                    m_BodyColorPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Default);
            }
            else if (select.Equals("TuneCar_Side"))
            {
                for (int count = 0; count < m_SidePrefabList.Count; count++)
                {
                    m_SidePrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Side);
            }
            else if (select.Equals("TuneCar_Rear"))
            {
                for (int count = 0; count < m_RearPrefabList.Count; count++)
                {
                    m_RearPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Rear);
            }
            else if (select.Equals("TuneCar_Top"))
            {
                for (int count = 0; count < m_TopPrefabList.Count; count++)
                {
                    m_TopPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Top);
            }
            else if (select.Equals("TuneCar_Wheel"))
            {
                for (int count = 0; count < m_WheelPrefabList.Count; count++)
                {
                    m_WheelPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Wheel);
            }
            else if (select.Equals("TuneCar_NameBoard"))
            {
                for (int count = 0; count < m_NameBoardPrefabList.Count; count++)
                {
                    m_NameBoardPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_NameBoard);
            }
            else if (select.Equals("TuneCar_NameBoardColor"))
            {
                for (int count = 0; count < m_NameBoardColorPrefabList.Count; count++)
                {
                    m_NameBoardColorPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_NameBoard);
            }
            else if (select.Equals("TuneCar_Pattern"))
            {
                for (int count = 0; count < m_PatternPrefabList.Count; count++)
                {
                    m_PatternPrefabList[count].gameObject.SetActive(true);
                }

                m_LobbyControll.StopCoroutine("CameraLook");
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Default);
            }

            // Repositions the parts grid for the newly active items and resets the scroll view.
            m_PartsGrid.Reposition();
            m_PartsScroll.ResetPosition();
            m_RepositionTime = 0f;
            // Starts a chain that resets the scroll again on each fixed step for about 0.1 s of
            // fixed time.
            StartCoroutine("RepositionTimer", 0.1f);
        }
    }

    /// <summary>
    /// Waits one fixed step, resets the scroll, adds Time.fixedDeltaTime to m_RepositionTime and
    /// starts a new copy of itself while the total is still below time. With a 0.02 s fixed step
    /// and time 0.1 that is about five resets; the float sum decides whether the last step is
    /// included.
    /// </summary>
    private IEnumerator RepositionTimer(float time)
    {
        yield return new WaitForFixedUpdate();
        m_PartsScroll.ResetPosition();
        m_RepositionTime += Time.fixedDeltaTime;
        if (time > m_RepositionTime)
        {
            StartCoroutine("RepositionTimer", time);
        }
    }

    /// <summary>
    /// Applies one catalog item, found by the selected transform's name, to m_TunningCar. It then
    /// updates that category's entry in m_PartsTimeSpawnList, recomputes the three totals, re-runs
    /// CarTune on the preview and rebuilds the lobby's cancel-button grids. The tune level of
    /// m_TunningCar picks the gold and time ratios.
    /// </summary>
    public override void SelectItem(Transform selection)
    {
        TBCarTunning CarTunning = SingletonMonoBehaviour<TableManager>.Instance.GetCarTunning(selection.name);
        TBLevel Level = SingletonMonoBehaviour<TableManager>.Instance.GetCarTuneLevel(m_TunningCar.m_TuneLevel);
        // The nine blocks are separate ifs keyed on the table row's Type. A Type matching none of
        // them changes no part, but the totals and cancel buttons are still rebuilt below.
        if (CarTunning.Type.Equals("body_color"))
        {
            m_TunningCar.m_CarColor = CarTunning.List;

            // Reuses the category's entry if one exists, so choosing a second front part replaces
            // the first one's cost instead of adding to it.
            var pt = GetPartsTimeSpan("body_color");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "body_color";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            // The price is scaled by the level's ratio and floored. For example, a price of 999 at
            // ratio 1.15 gives 1148.85, which becomes 1148 gold.
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            // The duration is in seconds after scaling: a tune time of 600 at ratio 1.5 gives 900
            // s, which is 15 minutes.
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            // If the chosen value is the one UserCar already has, the entry just filled in is
            // removed, so choosing the current part again costs no gold, time or exp.
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor == CarTunning.List)
                GetPartsTimeSpan("body_color", true);
        }
        if (CarTunning.Type.Equals("front"))
        {
            m_TunningCar.m_CarPartsName.m_Front = CarTunning.List;

            var pt = GetPartsTimeSpan("front");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "front";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front == CarTunning.List)
                GetPartsTimeSpan("front", true);
        }
        if (CarTunning.Type.Equals("side"))
        {
            m_TunningCar.m_CarPartsName.m_Side = CarTunning.List;

            var pt = GetPartsTimeSpan("side");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "side";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side == CarTunning.List)
                GetPartsTimeSpan("side", true);
        }
        // The table type "back" sets m_Rear, and its entry key is also "back". CancelSelectItem
        // uses that same key for its "Rear" button.
        if (CarTunning.Type.Equals("back"))
        {
            m_TunningCar.m_CarPartsName.m_Rear = CarTunning.List;

            var pt = GetPartsTimeSpan("back");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "back";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear == CarTunning.List)
                GetPartsTimeSpan("back", true);
        }
        if (CarTunning.Type.Equals("top"))
        {
            m_TunningCar.m_CarPartsName.m_Top = CarTunning.List;

            var pt = GetPartsTimeSpan("top");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "top";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top == CarTunning.List)
                GetPartsTimeSpan("top", true);
        }
        if (CarTunning.Type.Equals("nameboard"))
        {
            m_TunningCar.m_CarPartsName.m_NameBoard = CarTunning.List;

            var pt = GetPartsTimeSpan("nameboard");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "nameboard";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard == CarTunning.List)
                GetPartsTimeSpan("nameboard", true);
        }
        if (CarTunning.Type.Equals("namecolor"))
        {
            m_TunningCar.m_CarPartsName.m_NameBoardColor = CarTunning.List;

            var pt = GetPartsTimeSpan("namecolor");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "namecolor";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor == CarTunning.List)
                GetPartsTimeSpan("namecolor", true);
        }
        if (CarTunning.Type.Equals("wheel"))
        {
            m_TunningCar.m_CarPartsName.m_Wheel = CarTunning.List;

            var pt = GetPartsTimeSpan("wheel");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "wheel";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel == CarTunning.List)
                GetPartsTimeSpan("wheel", true);
        }
        if (CarTunning.Type.Equals("pattern"))
        {
            m_TunningCar.m_CarPartsName.m_Pattern = CarTunning.List;

            var pt = GetPartsTimeSpan("pattern");
            if (pt == null)
            {
                pt = new partsTimeSpan();
                pt.m_Parts = "pattern";
                m_PartsTimeSpawnList.Add(pt);
            }
            pt.m_TuneExp = CarTunning.TuneLvEXP;
            pt.m_PayGold = Mathf.FloorToInt(CarTunning.Price * Level.CarTuneGoldRatio);
            pt.m_SpawnTime = TimeSpan.FromSeconds(CarTunning.TuneTime * Level.CarTuneTimeRatio);
            if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern == CarTunning.List)
                GetPartsTimeSpan("pattern", true);
        }
        // Totals are rebuilt from scratch over every remaining entry rather than changed by the
        // difference. With entries of 900 s and 300 s the label reads "00:20:00:00", and an empty
        // list leaves all three at zero.
        m_RemainingTime = TimeSpan.Zero;
        m_PayGold = 0;
        m_PridictExp = 0;
        if (m_PartsTimeSpawnList.Count > 0)
        {
            for (int count = 0; count < m_PartsTimeSpawnList.Count; count++)
            {
                m_RemainingTime = m_RemainingTime.Add(m_PartsTimeSpawnList[count].m_SpawnTime);
                m_PayGold += m_PartsTimeSpawnList[count].m_PayGold;
                m_PridictExp += m_PartsTimeSpawnList[count].m_TuneExp;
            }
        }
        m_UILabelRemainingTime.text = m_RemainingTime.Hours.ToString("00") + ":" + m_RemainingTime.Minutes.ToString("00") + ":" + m_RemainingTime.Seconds.ToString("00") + ":" + m_RemainingTime.Milliseconds.ToString("00");
        m_PayGoldLabel.text = m_PayGold.ToString("0");

        // The preview is replaced by the CarTune result before the predicted exp is written, so
        // the exp lands on the object that this screen keeps using.
        m_TunningCar = m_LobbyControll.m_CarSpawner.CarTune(m_TunningCar, true);
        m_TunningCar.m_CarTune.m_TunePredictionExp = m_PridictExp;
        m_LobbyControll.SetUITuneLevelInfo(m_TunningCar, true);
        // Each old cancel button is detached from its parent before being despawned into the
        // "UIButton" pool. The list is then emptied so the rebuild below starts with no buttons.
        if (m_LobbyControll.m_TuneBoxList.Count > 0)
        {
            for (int count = 0; count < m_LobbyControll.m_TuneBoxList.Count; count++)
            {
                m_LobbyControll.m_TuneBoxList[count].transform.parent = null;
                SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("UIButton", m_LobbyControll.m_TuneBoxList[count].transform, false);
            }
            m_LobbyControll.m_TuneBoxList.Clear();
        }
        // tuneCount is 1-based when passed to AddTuneCancelButton. Each call returns the parent
        // transform for the next button, starting from m_TuneGrid1. The last string matches a name
        // that CancelSelectItem tests, for example "BodyColor" or "NameColor".
        int tuneCount = 0;
        Transform parentGrid = m_LobbyControll.m_TuneGrid1.transform;
        m_LobbyControll.m_TuneGrid1.gameObject.SetActive(true);
        m_LobbyControll.m_TuneGrid2.gameObject.SetActive(true);
        // Buttons come from comparing every field against UserCar, not from the entry list.
        // Categories never opened this session still get a button if m_TunningCar already differs
        // from UserCar in them.
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor != m_TunningCar.m_CarColor)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_collar", "Color", "BodyColor", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front != m_TunningCar.m_CarPartsName.m_Front)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol", "Front", "Front", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side != m_TunningCar.m_CarPartsName.m_Side)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_S", "Side", "Side", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear != m_TunningCar.m_CarPartsName.m_Rear)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_B", "Rear", "Rear", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top != m_TunningCar.m_CarPartsName.m_Top)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_T", "Top", "Top", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel != m_TunningCar.m_CarPartsName.m_Wheel)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_W", "Wheel", "Wheel", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard != m_TunningCar.m_CarPartsName.m_NameBoard)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Board", "Board", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor != m_TunningCar.m_CarPartsName.m_NameBoardColor)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Color", "NameColor", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern != m_TunningCar.m_CarPartsName.m_Pattern)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Pattern", "Pattern", false);
        }
        // The cancel hint and the purchase button depend on at least one field differing from
        // UserCar. Here the hint is only ever shown; CancelSelectItem hides it when nothing
        // differs.
        if (tuneCount > 0)
        {
            m_TuneCancelMessage.gameObject.SetActive(true);
            m_BuyButton.isEnabled = true;
        }
        else
        {
            m_BuyButton.isEnabled = false;
        }
        // Both grids are flagged and repositioned right away, so the rebuilt buttons are laid out
        // in this call.
        m_LobbyControll.m_TuneGrid1.repositionNow = true;
        m_LobbyControll.m_TuneGrid1.Reposition();
        m_LobbyControll.m_TuneGrid2.repositionNow = true;
        m_LobbyControll.m_TuneGrid2.Reposition();
    }

    /// <summary>
    /// Reverts one category, named by the cancel button's transform, back to UserCar's value and
    /// drops its entry. It then runs the same totals recomputation, CarTune refresh and
    /// cancel-button rebuild as SelectItem, so whatever is still pending stays priced correctly.
    /// </summary>
    public void CancelSelectItem(Transform selection)
    {
        if (selection.name.Equals("BodyColor"))
        {
            m_TunningCar.m_CarColor = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor;
            GetPartsTimeSpan("body_color", true);
        }
        if (selection.name.Equals("Front"))
        {
            m_TunningCar.m_CarPartsName.m_Front = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front;
            GetPartsTimeSpan("front", true);
        }
        if (selection.name.Equals("Side"))
        {
            m_TunningCar.m_CarPartsName.m_Side = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side;
            GetPartsTimeSpan("side", true);
        }
        // The "Rear" button maps to the "back" entry key used by SelectItem. "Board" and
        // "NameColor" map to "nameboard" and "namecolor".
        if (selection.name.Equals("Rear"))
        {
            m_TunningCar.m_CarPartsName.m_Rear = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear;
            GetPartsTimeSpan("back", true);
        }
        if (selection.name.Equals("Top"))
        {
            m_TunningCar.m_CarPartsName.m_Top = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top;
            GetPartsTimeSpan("top", true);
        }
        if (selection.name.Equals("Board"))
        {
            m_TunningCar.m_CarPartsName.m_NameBoard = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard;
            GetPartsTimeSpan("nameboard", true);
        }
        if (selection.name.Equals("NameColor"))
        {
            m_TunningCar.m_CarPartsName.m_NameBoardColor = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor;
            GetPartsTimeSpan("namecolor", true);
        }
        if (selection.name.Equals("Wheel"))
        {
            m_TunningCar.m_CarPartsName.m_Wheel = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel;
            GetPartsTimeSpan("wheel", true);
        }
        if (selection.name.Equals("Pattern"))
        {
            m_TunningCar.m_CarPartsName.m_Pattern = SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern;
            GetPartsTimeSpan("pattern", true);
        }
        // After a revert the totals drop by exactly the removed entry. For example, removing a 300
        // s / 200 gold entry from totals of 1200 s / 700 gold leaves 900 s / 500 gold.
        m_RemainingTime = TimeSpan.Zero;
        m_PayGold = 0;
        m_PridictExp = 0;
        if (m_PartsTimeSpawnList.Count > 0)
        {
            for (int count = 0; count < m_PartsTimeSpawnList.Count; count++)
            {
                m_RemainingTime = m_RemainingTime.Add(m_PartsTimeSpawnList[count].m_SpawnTime);
                m_PayGold += m_PartsTimeSpawnList[count].m_PayGold;
                m_PridictExp += m_PartsTimeSpawnList[count].m_TuneExp;
            }
        }
        else
        {
            // When no entries remain, this branch sets all three totals to zero.
            m_RemainingTime = TimeSpan.Zero;
            m_PayGold = 0;
            m_PridictExp = 0;
        }
        m_UILabelRemainingTime.text = m_RemainingTime.Hours.ToString("00") + ":" + m_RemainingTime.Minutes.ToString("00") + ":" + m_RemainingTime.Seconds.ToString("00") + ":" + m_RemainingTime.Milliseconds.ToString("00");
        m_PayGoldLabel.text = m_PayGold.ToString("0");

        // The reverted value reaches the preview through CarTune, so the displayed car drops the
        // cancelled part.
        m_TunningCar = m_LobbyControll.m_CarSpawner.CarTune(m_TunningCar, true);
        m_TunningCar.m_CarTune.m_TunePredictionExp = m_PridictExp;
        m_LobbyControll.SetUITuneLevelInfo(m_TunningCar, true);
        // Same teardown as in SelectItem: pooled buttons are detached, despawned and the list
        // cleared before the rebuild.
        if (m_LobbyControll.m_TuneBoxList.Count > 0)
        {
            for (int count = 0; count < m_LobbyControll.m_TuneBoxList.Count; count++)
            {
                m_LobbyControll.m_TuneBoxList[count].transform.parent = null;
                SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("UIButton", m_LobbyControll.m_TuneBoxList[count].transform, false);
            }
            m_LobbyControll.m_TuneBoxList.Clear();
        }
        int tuneCount = 0;
        Transform parentGrid = m_LobbyControll.m_TuneGrid1.transform;
        m_LobbyControll.m_TuneGrid1.gameObject.SetActive(true);
        m_LobbyControll.m_TuneGrid2.gameObject.SetActive(true);
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarColor != m_TunningCar.m_CarColor)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_collar", "Color", "BodyColor", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Front != m_TunningCar.m_CarPartsName.m_Front)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol", "Front", "Front", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Side != m_TunningCar.m_CarPartsName.m_Side)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_S", "Side", "Side", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Rear != m_TunningCar.m_CarPartsName.m_Rear)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_B", "Rear", "Rear", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Top != m_TunningCar.m_CarPartsName.m_Top)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_T", "Top", "Top", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Wheel != m_TunningCar.m_CarPartsName.m_Wheel)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_W", "Wheel", "Wheel", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoard != m_TunningCar.m_CarPartsName.m_NameBoard)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Board", "Board", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_NameBoardColor != m_TunningCar.m_CarPartsName.m_NameBoardColor)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Color", "NameColor", false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_CarPartsName.m_Pattern != m_TunningCar.m_CarPartsName.m_Pattern)
        {
            tuneCount++;
            parentGrid = m_LobbyControll.AddTuneCancelButton(parentGrid, tuneCount, "icon_car_symbol_n", "Pattern", "Pattern", false);
        }
        // With at least one category still differing, purchase stays enabled and the hint keeps
        // its state. When the last difference is reverted, both the hint and the purchase button
        // are switched off.
        if (tuneCount > 0)
        {
            m_BuyButton.isEnabled = true;
        }
        else
        {
            m_TuneCancelMessage.gameObject.SetActive(false);
            m_BuyButton.isEnabled = false;
        }
        m_LobbyControll.m_TuneGrid1.repositionNow = true;
        m_LobbyControll.m_TuneGrid1.Reposition();
        m_LobbyControll.m_TuneGrid2.repositionNow = true;
        m_LobbyControll.m_TuneGrid2.Reposition();
    }

    /// <summary>
    /// Linear search by category key. It returns the first entry whose m_Parts equals sort, or null
    /// when none does. With remove set, that entry is removed and null is returned, so callers
    /// can't tell a removal from a miss by the result.
    /// </summary>
    private partsTimeSpan GetPartsTimeSpan(string sort, bool remove = false)
    {
        if (m_PartsTimeSpawnList.Count > 0)
        {
            for (int count = 0; count < m_PartsTimeSpawnList.Count; count++)
            {
                // Uses string equality. Because SelectItem adds at most one entry per key,
                // removing the first match clears the whole category.
                if (m_PartsTimeSpawnList[count].m_Parts == sort)
                {
                    if (remove)
                    {
                        m_PartsTimeSpawnList.Remove(m_PartsTimeSpawnList[count]);
                        return null;
                    }
                    return m_PartsTimeSpawnList[count];
                }
            }
        }
        // Returned for an empty list or a key that is not present, and for a removal that finds
        // nothing.
        return null;
    }

    /// <summary>
    /// Sets the camera once per session, on the first frame where the screen is on and the car
    /// selection has stopped moving, so the view is not aimed while the spawned car is still being
    /// moved into place.
    /// </summary>
    public override void Update()
    {
        if (m_isOn == true && m_CarSelection.GetMoving() == false && cameraSet == false)
        {
            cameraSet = true;
            // Cached here instead of in OnEvent, so the parts connection is read from the car
            // spawned by OnEvent. OnSelect relies on this cached value for its camera targets.
            m_PartsConnection = m_TunningCar.m_CarParPartsConnection;
            if (m_PartsConnection != null)
            {
                m_LobbyControll.StartCoroutine("CameraLook", m_PartsConnection.m_Default);
            }
        }
    }
}
