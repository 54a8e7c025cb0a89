/*
 * Runs the lobby's timed-mission panel. It builds one list line per time mission from the table,
 * lets the player pick a mission and then a car, and starts, speeds up or collects those missions.
 * OnEvent rebuilds the list and starts a CheckMissionComplete loop that runs once a second and
 * updates remaining time, bars and completion. OffEvent stops that loop and hides both panels.
 * Line clicks go to SelectItem, which either opens car selection (then OnSelectCar and
 * StartMission) or, for a held mission, offers a ruby payment or the reward popup.
 * GameManager.Instance.UserTimeMissionList is the shared record of running missions, and the
 * methods that add, remove or shorten its entries save afterward.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;
public class UIEvent_Mission : UIEvent
{
    Transform m_Camera;
    public LobbyCarSelection m_CarSelection;
    public float m_CameraMoveSpeed = 3.0f;
    public float m_CameraRotationSpeed = 3.0f;
    public float m_CarRotationSpeed = 5.0f;
    bool m_Close = false;
    public UIGrid m_UIGridMission;
    public UIScrollView m_UIScrollViewMission;
    //선택한 아이템 예외 처리 - 첫 1회는 예외 처리 처리 없이 가능
    bool m_Event = false;
    public GameObject m_MissionListObject;
    public GameObject m_CarSelectObejct;
    public UILabel m_UILabelDesc;
    public UILabel m_UILabelProgressTime;

    /// <summary>
    /// Stops OnSelectCar from running again while one selection is being handled. It is cleared at
    /// the end of that call, by StartMission, and by OnCancelSelectCar.
    /// </summary>
    private bool m_CarSelecting = false;

    /// <summary>
    /// Index of the mission the player last clicked. SelectItem writes it, and StartMission copies
    /// it into the new TimeMission and onto the car.
    /// </summary>
    private int m_SelectMissionIdx;
    /// <summary>
    /// The table row for a newly chosen mission. It is set only on SelectItem's not-yet-started
    /// path, and OnSelectCar and StartMission read it without a null check, so they depend on that
    /// path having run first.
    /// </summary>
    private TBMission m_CurrTbMission;

    public UILabel m_UILabelMissionCarSelectTxt;
    public UILabel m_UILabelMissionProgressTimeTxt;

    /// <summary>
    /// The list lines currently spawned, in table order. GetMissionList rebuilds the list each
    /// time, and every lookup by mission index in this class scans it.
    /// </summary>
    public List<UI_TimeMission> m_TimeMissionList = new List<UI_TimeMission>();
    /// <summary>
    /// This override has an empty body and does not call base.Start, so nothing runs here. Setup
    /// happens in Init instead.
    /// </summary>
    public override void Start()
    {
    }
    //리스트 가져오기
    void GetMissionList()
    {
        // Returns every line from the last build to the "UI" spawn group before new ones are made,
        // so repeated calls from OnEvent do not pile up lines under the grid.
        if(m_TimeMissionList.Count > 0)
        {
            for(int i = 0; i< m_TimeMissionList.Count; i++)
            {
                Transform missionLine = m_TimeMissionList[i].transform;
                missionLine.parent = null;
                SpawnManager.Instance.DeSpawn("UI", missionLine);
            }
        }
        m_TimeMissionList.Clear();
        // Only missions of the "Time" kind are listed. A null or empty result leaves the list
        // empty and skips the grid reposition.
        List<TBMission> missionList = TableManager.Instance.GetMissionList("Time");
        if (missionList != null && missionList.Count > 0)
        {
            for (int i = 0; i < missionList.Count; i++)
            {
                // Each line starts in the not-started state with its start cost and level
                // requirement visible. The loop below over the user's running missions may then
                // switch it to progress or complete.
                UI_TimeMission uiMission = SpawnManager.Instance.Spawn("UI", "UI_TimeMisson_Line", "UI", m_UIGridMission.transform).GetComponent<UI_TimeMission>();
                if (uiMission != null)
                {
                    uiMission.m_ObjectStateStand.SetActive(true);
                    uiMission.m_ObejctStateProgress.SetActive(false);
                    uiMission.m_ObjectStateComplete.SetActive(false);
                    uiMission.m_MissionIdx = missionList[i].Idx;
                    uiMission.m_UILabelMissionText.text = TableManager.Instance.GetStringTBValue(missionList[i].EDescIdx, DefaultInfo.m_Language);
                    uiMission.m_UIObjectUseUpPlayPoint.SetActive(true);
                    uiMission.m_UILabelUseUpPlayPoint.text = missionList[i].StartPlayPoint.ToString();

                    uiMission.m_NeedLevelLimitObject.SetActive(true);
                    // Both sides are lowered before comparing, so table values such as "user_lv"
                    // or "USER_LV" all match. At most one of the two requirement icons is shown.
                    if (missionList[i].TermsType.ToLower() == "User_Lv".ToLower())
                    {
                        uiMission.m_NeedTermsUserLevelObject.SetActive(true);
                    }else
                        uiMission.m_NeedTermsUserLevelObject.SetActive(false);
                    if (missionList[i].TermsType.ToLower() == "Tune_Lv".ToLower())
                    {
                        uiMission.m_NeedTermsCarTUneLevelObject.SetActive(true);
                    }
                    else
                        uiMission.m_NeedTermsCarTUneLevelObject.SetActive(false);

                    uiMission.m_UILabelNeedLevelLimit.text = missionList[i].TermsValue.ToString();

                    // Reward icons follow the same case-insensitive test. A reward type other than
                    // gold, ruby or EXP leaves all three icons hidden.
                    if (missionList[i].RewardType.ToLower() == "Gold".ToLower())
                    {
                        uiMission.m_ObjectSpriteGold.SetActive(true);
                    }else
                        uiMission.m_ObjectSpriteGold.SetActive(false);

                    if (missionList[i].RewardType.ToLower() == "Ruby".ToLower())
                    {
                        uiMission.m_ObjectSpriteRuby.SetActive(true);
                    }else
                        uiMission.m_ObjectSpriteRuby.SetActive(false);

                    if (missionList[i].RewardType.ToLower() == "EXP".ToLower())
                    {
                        uiMission.m_ObjectSpriteExp.SetActive(true);
                    }else
                        uiMission.m_ObjectSpriteExp.SetActive(false);

                    uiMission.m_MissionState = UI_TimeMission.MissionState.READY;
                    uiMission.m_UILabelRewardPoint.text = missionList[i].RewardValue.ToString();

                    // ProgressValue is a length in seconds. For example, 5400 gives 1 h 30 min,
                    // and since TotalMinutes 90 is not under 60, the hour-minute string is used
                    // with "01" and "30". A value of 1800 gives 30 minutes, so the minute-only
                    // string with "30" replaces it. A value of 0 falls under one second, so the
                    // completed text replaces both. Hours is the hour component of TimeSpan, so a
                    // span of a day or more shows only the hours past whole days.
                    System.TimeSpan remailTime = System.TimeSpan.FromSeconds(missionList[i].ProgressValue);
                    string time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Hour_Minute", DefaultInfo.m_Language), remailTime.Hours.ToString("00"),remailTime.Minutes.ToString("00"));
                    if (remailTime.TotalMinutes < 60)
                        time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Minute", DefaultInfo.m_Language), remailTime.Minutes.ToString("00"));
                    if (remailTime.TotalSeconds < 1)
                        time = TableManager.Instance.GetStringTBValue("Time_Mission_Complete", DefaultInfo.m_Language);
                    uiMission.m_UILabelRemainTime.text = time;
                    uiMission.m_UISliderRemainTime.value = 0;
                    // Sets the click target so that a press calls SelectItem with this line's
                    // Transform.
                    AddButtonEvent(uiMission, "SelectItem");

                    if (GameManager.Instance.UserTimeMissionList.Count > 0)
                    {
                        for (int j = 0; j < GameManager.Instance.UserTimeMissionList.Count; j++)
                        {
                            TimeMission timeMission = GameManager.Instance.UserTimeMissionList[j];
                            // When the user already holds this mission, the start cost and
                            // requirement are hidden, and the saved m_MissionComplete flag picks
                            // the complete or progress look.
                            if(missionList[i].Idx == timeMission.m_MissionIdx)
                            {
                                uiMission.m_ObjectStateStand.SetActive(false);
                                uiMission.m_NeedLevelLimitObject.SetActive(false);
                                uiMission.m_UIObjectUseUpPlayPoint.SetActive(false);
                                if (timeMission.m_MissionComplete)
                                {
                                    uiMission.m_MissionState = UI_TimeMission.MissionState.COMPLETET;
                                    uiMission.m_ObjectStateComplete.SetActive(true);
                                }
                                else
                                {
                                    uiMission.m_MissionState = UI_TimeMission.MissionState.PROGRESS;
                                    uiMission.m_ObejctStateProgress.SetActive(true);
                                }
                                // Only real-time missions replace the full-length label with time
                                // left until m_MissionEndTime. If that end time is now or past,
                                // TotalMinutes is not positive and the label is set to an empty
                                // string. The next CheckMissionComplete tick refills it.
                                if (missionList[i].ProgressType.ToLower() == "RealTime".ToLower())
                                {
                                    System.TimeSpan currTime = timeMission.m_MissionEndTime - DataManager.Instance.GetNowTime();
                                    string currTimeStr = string.Empty;
                                    if(currTime.TotalMinutes > 0)
                                    {
                                         currTimeStr = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Hour_Minute", DefaultInfo.m_Language), currTime.Hours.ToString("00"), currTime.Minutes.ToString("00"));
                                        if (currTime.TotalMinutes < 60)
                                            currTimeStr = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Minute", DefaultInfo.m_Language), currTime.Minutes.ToString("00"));
                                        if (currTime.TotalSeconds < 1)
                                            currTimeStr = TableManager.Instance.GetStringTBValue("Time_Mission_Complete", DefaultInfo.m_Language);
                                    }
                                    uiMission.m_UILabelRemainTime.text = currTimeStr;
                                }

                            }
                        }
                    }

                    // The table's OrderNumber is written into the local y position before
                    // Reposition runs over the grid.
                    uiMission.transform.localPosition = new Vector3(0,missionList[i].OrderNumber,0);
                    uiMission.transform.localScale = Vector3.one;

                    m_TimeMissionList.Add(uiMission);
                }
            }
            m_UIGridMission.Reposition();
        }
    }

    /// <summary>
    /// Waits 0.01 seconds before repositioning the grid, so the layout is applied after that short
    /// delay rather than at once.
    /// </summary>
    IEnumerator GridReposition()
    {
        yield return new WaitForSeconds(0.01f);
        m_UIGridMission.Reposition();
    }

    /// <summary>
    /// Adds a UIButton to the line if it has none. It then points the button at the method named by
    /// EventName on this component, with the line's own Transform as the single argument.
    /// </summary>
    void AddButtonEvent(UI_TimeMission timeMission,string EventName)
    {
        UIButton uiButton = timeMission.GetComponent<UIButton>();
        if (uiButton == null)
        {
            uiButton = timeMission.gameObject.AddComponent<UIButton>();
        }
         EventDelegate.Parameter value = new EventDelegate.Parameter();
        value.obj = timeMission.transform;
        // The expected type must match the Transform parameter of the target method (SelectItem)
        // so the delegate can pass the value through.
        value.expectedType = typeof(Transform);

        EventDelegate eventDelegate = new EventDelegate(this, EventName);
        eventDelegate.parameters[0] = value;

        List<EventDelegate> eventDelegateList = new List<EventDelegate>();

        eventDelegateList.Add(eventDelegate);

        // The onClick list is replaced rather than appended to, so calling this again on the same
        // object never stacks up handlers.
        uiButton.onClick = eventDelegateList;
    }


    /// <summary>
    /// Fills the mission list and sets the car-selection captions once. Each panel is switched on
    /// only for its own setup and switched off again, so both start hidden until OnEvent.
    /// </summary>
    public override void Init()
    {
        m_CarSelection = m_LobbyControll.m_LobbyCarSelection;
        m_MissionListObject.SetActive(true);
        GetMissionList();
        m_MissionListObject.SetActive(false);

        m_CarSelectObejct.SetActive(true);
        // These captions are looked up with Language.none, while the list lines use
        // DefaultInfo.m_Language.
        m_UILabelMissionCarSelectTxt.text = TableManager.Instance.GetStringTBValue("Time_Mission_SelectCar", Language.none);
        m_UILabelMissionProgressTimeTxt.text = TableManager.Instance.GetStringTBValue("Time_Mission_ProgreesTime", Language.none);
        m_CarSelectObejct.SetActive(false);
    }
    /// <summary>
    /// Opens the panel in list mode. It clears any half-finished selection (latch, current row,
    /// index) and rebuilds the lines from the current saved missions.
    /// </summary>
    public override void OnEvent()
    {
        base.OnEvent();
        m_isOn = true;
        m_Event = false;
        m_CurrTbMission = null;
        m_MissionListObject.SetActive(true);
        m_CarSelectObejct.SetActive(false);
        m_SelectMissionIdx = 0;
        GetMissionList();
        // The loop is stopped by name before it is started, so reopening the panel never leaves
        // two once-a-second loops running.
        StopCoroutine("CheckMissionComplete");
        StartCoroutine("CheckMissionComplete");
        m_LobbyControll.m_UIEvent = false;
    }

    /// <summary>
    /// Makes one pass over all lines, then waits a second and starts a new copy of itself by name.
    /// The chain runs until OffEvent or OnEvent stops it with
    /// StopCoroutine("CheckMissionComplete").
    /// </summary>
    IEnumerator CheckMissionComplete()
    {
        if(m_TimeMissionList.Count >0)
        {
            for(int i = 0; i < m_TimeMissionList.Count; i++)
            {
                UI_TimeMission uiMission = m_TimeMissionList[i];
                if (GameManager.Instance.UserTimeMissionList.Count > 0)
                {
                    for (int j = 0; j < GameManager.Instance.UserTimeMissionList.Count; j++)
                    {
                        TimeMission timeMission = GameManager.Instance.UserTimeMissionList[j];
                        // The type test is an exact, case-sensitive match with "realtime", unlike
                        // the lowered comparison in GetMissionList. Missions of other types are
                        // never updated here.
                        if(uiMission.m_MissionIdx == timeMission.m_MissionIdx&&timeMission.m_MissionType=="realtime")
                        {
                            System.TimeSpan remainTime = timeMission.m_MissionEndTime - DataManager.Instance.GetNowTime();
                            if(remainTime.TotalSeconds <= 0)
                            {
                                // Completion is written into the shared TimeMission object itself,
                                // so the next GetMissionList and SelectItem see it. This loop does
                                // not save it.
                                timeMission.m_MissionComplete = true;
                                uiMission.m_MissionState = UI_TimeMission.MissionState.COMPLETET;
                                uiMission.m_ObejctStateProgress.SetActive(false);
                                uiMission.m_ObjectStateComplete.SetActive(true);
                            }
                            // Uses the same label rules as GetMissionList. A negative remaining
                            // span is also under one second, so overdue missions show the
                            // completed text.
                            string time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Hour_Minute", DefaultInfo.m_Language), remainTime.Hours.ToString("00"), remainTime.Minutes.ToString("00"));
                            if (remainTime.TotalMinutes < 60)
                                time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Minute", DefaultInfo.m_Language), remainTime.Minutes.ToString("00"));
                            if (remainTime.TotalSeconds < 1)
                                time =TableManager.Instance.GetStringTBValue("Time_Mission_Complete", DefaultInfo.m_Language);
                            uiMission.m_UILabelRemainTime.text =time;

                            int currRemainTime = (int)remainTime.TotalSeconds;
                            TBMission tbMission = TableManager.Instance.GetMission(timeMission.m_MissionIdx);
                            int totalRemainTime = tbMission.ProgressValue;
                            // The bar fills as time runs out. For example, a total of 3600 s with
                            // 900 s left gives 1 - 0.25 = 0.75. The cast to int drops fractions of
                            // a second before the division.
                            uiMission.m_UISliderRemainTime.value = 1-((float)currRemainTime / (float)totalRemainTime);
                        }
                    }
                }
            }
        }


        yield return new WaitForSeconds(1.0f);
        StartCoroutine("CheckMissionComplete");
    }
    /// <summary>
    /// Closes the panel only when it is open and the car-selection view is not moving. Calls made
    /// during movement are ignored.
    /// </summary>
    public void Cancel()
    {
        if (m_isOn && !m_CarSelection.GetMoving())
        {
            OffEvent();
        }
    }
    //OffEvent를 호출했을 때 ui를 꺼주며 각 내부 변수들을 초기화 했다.
    public override void OffEvent()
    {
        base.OffEvent();
        // The m_isOn guard makes repeated calls harmless, so m_LobbyControll.EventOff runs once
        // per opening.
        if (m_isOn)
        {
            StopCoroutine("CheckMissionComplete");
            m_MissionListObject.SetActive(false);
            m_CarSelectObejct.SetActive(false);
            m_isOn = false;
            m_LobbyControll.EventOff();
        }
    }
    //리스트 아이템 선택 했을 경우
    public override void SelectItem(Transform selection)
    {
        // Decides by whether the user already holds this mission. A new mission leads to car
        // selection. A held one leads to a ruby payment offer if it is running, or to the reward
        // popup if it is complete.
        if (!m_Event)
        {
            m_Event = true;
            m_CurrTbMission = null;
            // The clicked Transform must carry a UI_TimeMission. Its mission index drives the rest
            // of the method.
            m_SelectMissionIdx = selection.GetComponent<UI_TimeMission>().m_MissionIdx;
            bool isAddList = true;
            List<TimeMission> userProgressMission = GameManager.Instance.UserTimeMissionList;
            if (userProgressMission.Count > 0)
            {
                for (int i = 0; i < userProgressMission.Count; i++)
                {
                    if(userProgressMission[i].m_MissionIdx == m_SelectMissionIdx)
                    {
                        isAddList = false;
                        break;
                    }
                }
            }

            if (isAddList)
            {
                m_CurrTbMission = TableManager.Instance.GetMission(m_SelectMissionIdx);
                m_UILabelDesc.text = TableManager.Instance.GetStringTBValue(m_CurrTbMission.EDescIdx, DefaultInfo.m_Language);
                System.TimeSpan remailTime = System.TimeSpan.FromSeconds(m_CurrTbMission.ProgressValue);
                // This label shows the full length as hours, minutes and seconds. For example,
                // 5400 s gives "01:30:00".
                m_UILabelProgressTime.text = remailTime.Hours.ToString("00")+":"+remailTime.Minutes.ToString("00")+":"+remailTime.Seconds.ToString("00");

                // This is an exact match with "user_lv". Any other requirement type, including the
                // tune level, goes straight to car selection, and OnSelectCar checks the tune
                // level there.
                if (m_CurrTbMission.TermsType == "user_lv")
                {
                    if (m_CurrTbMission.TermsValue <= GameManager.Instance.UserLevel)
                    {
                        m_CarSelecting = false;
                        m_MissionListObject.SetActive(false);
                        m_CarSelectObejct.SetActive(true);
                    }
                    else
                    {
                        // The difference is negative here and is flipped for display. For example,
                        // requiring 10 at level 7 gives 7 - 10 = -3, shown as "3".
                        int shortageLevel = GameManager.Instance.UserLevel - m_CurrTbMission.TermsValue;
                        MessageManager.Instance.PopOn(string.Empty, string.Format(TableManager.Instance.GetStringTBValue("Message_Lv_Shortage", Language.none), (shortageLevel * -1).ToString()));
                        // Releases the latch so the player can pick again after the level message.
                        m_Event = false;
                    }
                }
                else
                {
                    m_CarSelecting = false;
                    m_MissionListObject.SetActive(false);
                    m_CarSelectObejct.SetActive(true);
                }
            }
            else
            {
                TBMission tbMission = TableManager.Instance.GetMission(m_SelectMissionIdx);
                
                if (m_TimeMissionList.Count > 0)
                {
                    for (int i = 0; i < m_TimeMissionList.Count; i++)
                    {
                        UI_TimeMission uiMission = m_TimeMissionList[i];
                        if(uiMission.m_MissionIdx == m_SelectMissionIdx)
                        {
                            // OnMissionCompleteByforce only opens a popup and does not change
                            // m_MissionState, so at most one of these two branches acts on a given
                            // click.
                            if (uiMission.m_MissionState == UI_TimeMission.MissionState.PROGRESS)
                            {
                                OnMissionCompleteByforce(true, uiMission.m_MissionIdx);
                            }
                            if(uiMission.m_MissionState == UI_TimeMission.MissionState.COMPLETET)
                            {
                                EventDelegate.Parameter value = new EventDelegate.Parameter();
                                value.value = uiMission.m_MissionIdx;
                                value.expectedType = typeof(int);

                                EventDelegate eventDelegate = new EventDelegate(this, "GetMissionReward");
                                eventDelegate.parameters[0] = value;

                                List<EventDelegate> eventDelegateList = new List<EventDelegate>();

                                eventDelegateList.Add(eventDelegate);

                                // Builds the reward text from the reward item's localized name and
                                // the reward amount. Confirming the popup calls GetMissionReward
                                // with this mission's index.
                                string missionRewardStr = string.Format(TableManager.Instance.GetStringTBValue("Message_Get_Item_Mission", Language.none), TableManager.Instance.GetStringTBValue(TableManager.Instance.GetItemForType(tbMission.RewardType).NameDescIdx,Language.none), tbMission.RewardValue);

                                MessageManager.Instance.PopOn(string.Empty, missionRewardStr, eventDelegateList);
                            }
                        }
                    }
                }
                // Held missions never open car selection, so the latch is released right away on
                // this path.
                m_Event = false;
            }
        }
    }
    /// <summary>
    /// Runs as the reward popup's confirm callback. It grants the reward and, only if
    /// GameManager.Instance.AddItem reports success, clears the mission from the user's list and
    /// from its car. It then returns the line to the not-started state.
    /// </summary>
    public void GetMissionReward(int idx)
    {
        if (m_TimeMissionList.Count > 0)
        {
            for (int i = 0; i < m_TimeMissionList.Count; i++)
            {
                UI_TimeMission uiMission = m_TimeMissionList[i];
                if (uiMission.m_MissionIdx == idx)
                {
                    TBMission tbMission = TableManager.Instance.GetMission(idx);
                    //Gamemanager : 아이템 추가 코드
                    if (GameManager.Instance.AddItem(TableManager.Instance.GetItemForType(tbMission.RewardType), tbMission.RewardValue))
                    {
                        // Keeps -1 if no running entry matches the index. In that case the car
                        // loop below matches only a car whose m_UID is -1.
                        long carID = -1;
                        for (int j = 0; j < GameManager.Instance.UserTimeMissionList.Count; j++)
                        {
                            TimeMission userTimeMission = GameManager.Instance.UserTimeMissionList[j];
                            if(uiMission.m_MissionIdx == userTimeMission.m_MissionIdx)
                            {
                                carID = userTimeMission.m_MissionCarID;
                                GameManager.Instance.UserTimeMissionList.Remove(GameManager.Instance.UserTimeMissionList[j]);
                            }
                        }

                        bool isMyNowCar = false;

                        for(int j = 0; j < GameManager.Instance.UserCarList.Count; j++)
                        {
                            CarInfo carInfo = GameManager.Instance.UserCarList[j];
                            // Frees the car that ran the mission so it can take another one. It
                            // also notes whether that car is the lobby's currently selected car.
                            if(carInfo.m_UID == carID)
                            {
                                carInfo.m_MissionProgress = false;
                                carInfo.m_MissionComplete = false;
                                carInfo.m_MissionNumber = 0;
                                if (carInfo == GameManager.Instance.UserCarList[m_LobbyControll.m_SelectCarNum])
                                {
                                    isMyNowCar = true;
                                }
                            }
                        }
                        // Saves right after the user mission is removed and the car is freed,
                        // before any UI updates.
                        DataManager.Instance.Save("SaveData", "data");

                        GameAnalytics.NewDesignEvent("MissionComplete_" + tbMission.Idx.ToString());

                        uiMission.m_ObejctStateProgress.SetActive(false);
                        uiMission.m_ObjectStateComplete.SetActive(false);
                        uiMission.m_MissionState = UI_TimeMission.MissionState.READY;
                        uiMission.m_ObjectStateStand.SetActive(true);
                        uiMission.m_NeedLevelLimitObject.SetActive(true);
                        uiMission.m_UIObjectUseUpPlayPoint.SetActive(true);
                        // Rebuilds the not-started label from the table length by the same rules
                        // as GetMissionList, and empties the bar.
                        System.TimeSpan remailTime = System.TimeSpan.FromSeconds(tbMission.ProgressValue);
                        string time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Hour_Minute", DefaultInfo.m_Language), remailTime.Hours.ToString("00"), remailTime.Minutes.ToString("00"));
                        if (remailTime.TotalMinutes < 60)
                            time = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Mark_Minute", DefaultInfo.m_Language), remailTime.Minutes.ToString("00"));
                        if (remailTime.TotalSeconds < 1)
                            time = TableManager.Instance.GetStringTBValue("Time_Mission_Complete", DefaultInfo.m_Language);
                        uiMission.m_UILabelRemainTime.text = time;
                        uiMission.m_UISliderRemainTime.value = 0;

                        if (isMyNowCar)
                        {
                            // The lobby's mission marker is turned off only when the freed car is
                            // the one on show.
                            m_LobbyControll.MissionObjectInActive();
                        }
                      

                        m_LobbyControll.SetGoldLabel();
                        m_LobbyControll.SetPlayPointLabel();
                        m_LobbyControll.SetUserLevelLabel();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Confirm handler of the car-selection panel. The lobby's selected car must meet the
    /// tune-level rule (for "tune_lv" missions only), be free of any mission and of tuning, and the
    /// car's points plus the user's points must cover the start cost.
    /// </summary>
    public void OnSelectCar()
    {
        if (m_isOn && !m_CarSelection.GetMoving() && !m_CarSelecting)
        {
            m_CarSelecting = true;
            CarInfo currSelectCar = GameManager.Instance.UserCarList[m_LobbyControll.m_SelectCarNum];
            // This is an exact match with "tune_lv". All other types skip the tune check, since
            // SelectItem already checked the user level.
            if (m_CurrTbMission.TermsType == "tune_lv")
            {
                if (currSelectCar.m_TuneLevel >= m_CurrTbMission.TermsValue)
                {
                    // A car that is already on a mission, holding an uncollected one, or being
                    // tuned is refused with no message.
                    if (!currSelectCar.m_MissionProgress && !currSelectCar.m_MissionComplete && !currSelectCar.m_CarTune.m_Tune)
                    {
                        // The car's and the user's play points are pooled. For example, a cost of
                        // 10 with 4 on the car and 5 on the user totals 9, so the shortage shown
                        // is 1.
                        if(currSelectCar.m_CarPlayPoint + GameManager.Instance.UserPlayPoint >= m_CurrTbMission.StartPlayPoint)
                        {
                            StartMission(currSelectCar);
                        }
                        else
                        {
                            int shortage = m_CurrTbMission.StartPlayPoint - (currSelectCar.m_CarPlayPoint + GameManager.Instance.UserPlayPoint);
                            MessageManager.Instance.PopOn(string.Empty, string.Format(TableManager.Instance.GetStringTBValue("Message_PlayPoint_Shortage", Language.none), shortage.ToString()));
                        }
                    }
                }
                else
                {
                    int shortageTuneLevel = m_CurrTbMission.TermsValue - currSelectCar.m_TuneLevel;
                    MessageManager.Instance.PopOn(string.Empty, string.Format(TableManager.Instance.GetStringTBValue("Message_Tune_Lv_Shortage", Language.none), shortageTuneLevel.ToString()));
                }
            }
            else
            {
                if (!currSelectCar.m_MissionProgress && !currSelectCar.m_MissionComplete && !currSelectCar.m_CarTune.m_Tune)
                {
                    if(currSelectCar.m_CarPlayPoint + GameManager.Instance.UserPlayPoint >= m_CurrTbMission.StartPlayPoint)
                    {
                        StartMission(currSelectCar);
                    }
                    else
                    {
                        int shortage = m_CurrTbMission.StartPlayPoint - (currSelectCar.m_CarPlayPoint + GameManager.Instance.UserPlayPoint);
                        MessageManager.Instance.PopOn(string.Empty, string.Format(TableManager.Instance.GetStringTBValue("Message_PlayPoint_Shortage", Language.none), shortage.ToString()));
                    }
                }
            }
            // Clears the re-entry guard whatever the outcome, including after a refusal.
            m_CarSelecting = false;
        }
    }

    /// <summary>
    /// Records a new running mission for the car, pays its start cost, saves, marks the list line
    /// as in progress and closes the panel.
    /// </summary>
    void StartMission(CarInfo car)
    {
        // The lobby's play-point generation loop is paused while points and their generation times
        // are changed, and restarted near the end of this method.
        m_LobbyControll.StopCoroutine("PalyPointGenTimeCheck");
        car.m_MissionProgress = true;
        car.m_MissionNumber = m_SelectMissionIdx;
        TimeMission timeMission = new TimeMission();
        timeMission.m_MissionIdx = m_SelectMissionIdx;
        timeMission.m_MssionSort = m_CurrTbMission.Sort;
        timeMission.m_MissionType = m_CurrTbMission.ProgressType;
        timeMission.m_MissionValue = m_CurrTbMission.ProgressValue;
        timeMission.m_MissionStartTime = DataManager.Instance.GetNowTime();
        // The end time is the start time plus the table length in seconds. CheckMissionComplete
        // and the ruby payment both measure from this value.
        timeMission.m_MissionEndTime = DataManager.Instance.GetNowTime().Add(System.TimeSpan.FromSeconds(m_CurrTbMission.ProgressValue));
        timeMission.m_MissionRemainingTime = System.TimeSpan.FromSeconds(m_CurrTbMission.ProgressValue);
        timeMission.m_MissionComplete = false;
        timeMission.m_MissionCarID = car.m_UID;

        // The car's points pay first. Only a strictly larger balance is taken from the car alone.
        // For example, a cost of 10 against a car holding 10 goes to the else branch: the car
        // drops to 0, the user pays 0, and both generation clocks restart.
        if (car.m_CarPlayPoint - m_CurrTbMission.StartPlayPoint > 0)
        {
            car.m_CarPlayPoint -= m_CurrTbMission.StartPlayPoint;
            car.m_CarPlayPointLastGenTime = DataManager.Instance.GetNowTime();
        }
        else
        {
            //남은 플포 확인
            int shortage = m_CurrTbMission.StartPlayPoint - car.m_CarPlayPoint;
            //나머지 보유플포 소진
            car.m_CarPlayPoint = 0;
            car.m_CarPlayPointLastGenTime = DataManager.Instance.GetNowTime();


            //마이페이지 플포에서 확인 한거 소진
            GameManager.Instance.UserInfo.m_UserPlayPoint -= shortage;
            GameManager.Instance.UserInfo.m_UserPlayPointLastGenTime = DataManager.Instance.GetNowTime();
        }
        GameManager.Instance.UserTimeMissionList.Add(timeMission);
        // Saves after both the point payment and the new entry in the user mission list.
        DataManager.Instance.Save("SaveData", "data");

        GameAnalytics.NewDesignEvent("MissionStart_" + m_CurrTbMission.Idx.ToString());

        m_CarSelecting = false;  
        m_CarSelectObejct.SetActive(false);

        UI_TimeMission currSelectUiMission=null;
        if(m_TimeMissionList.Count > 0)
        {
            for(int i = 0; i < m_TimeMissionList.Count; i++)
            {
                if (m_TimeMissionList[i].m_MissionIdx == m_SelectMissionIdx)
                {
                    currSelectUiMission = m_TimeMissionList[i];
                }
            }
        }
        if(currSelectUiMission!=null)
        {
            currSelectUiMission.m_ObjectStateStand.SetActive(false);
            currSelectUiMission.m_NeedLevelLimitObject.SetActive(false);
            currSelectUiMission.m_UIObjectUseUpPlayPoint.SetActive(false);
            currSelectUiMission.m_MissionState = UI_TimeMission.MissionState.PROGRESS;
            currSelectUiMission.m_ObejctStateProgress.SetActive(true);
        }
        m_Event = false;
        // Restarts the generation loop that was paused at the top, then refreshes the points label
        // and shows the lobby's mission marker.
        m_LobbyControll.StartCoroutine("PalyPointGenTimeCheck");
        m_LobbyControll.SetPlayPointLabel();
        m_LobbyControll.MissionObjectActive();
        // Closing through OffEvent also stops the CheckMissionComplete loop.
        OffEvent();
    }

    /// <summary>
    /// Goes back from car selection to the list and clears both guards, so a new mission can be
    /// picked.
    /// </summary>
    public void OnCancelSelectCar()
    {
        m_CarSelecting = false;
        m_CarSelectObejct.SetActive(false);
        m_MissionListObject.SetActive(true);
        m_Event = false;
    }

    //플래티넘으로 임무 완료 버튼
    public void OnMissionCompleteByforce(bool CallOnList = false,int idx = 0)
    {
        // Having no rubies at all shows the shortage message without searching for a mission.
        if (GameManager.Instance.UserRuby > 0)
        {
            List<TimeMission> userProgressMission = GameManager.Instance.UserTimeMissionList;
            for(int i= 0; i < userProgressMission.Count; i++)
            {
                bool isMatchMission = false;
                if (!CallOnList)
                {
                    if (userProgressMission[i].m_MissionIdx == GameManager.Instance.UserCar.m_MissionNumber &&
                        userProgressMission[i].m_MissionCarID == GameManager.Instance.UserCar.m_UID)
                    {
                        isMatchMission = true;
                    }
                }
                else
                {
                    if(userProgressMission[i].m_MissionIdx == idx)
                    {
                        isMatchMission = true;
                    }
                }
                if (isMatchMission)
                {
                    System.TimeSpan missionRemainingTime = userProgressMission[i].m_MissionEndTime - DataManager.Instance.GetNowTime();
                    // The cast applies to the seconds before the integer division, and one ruby is
                    // always added. For example, 1000 s left with a Ruby_Pay_Time of 300 gives
                    // 1000 / 300 + 1 = 4.
                    int missionRubyPay = (int)missionRemainingTime.TotalSeconds / int.Parse(TableManager.Instance.GetGameDefaultSet("Ruby_Pay_Time")) + 1;

                    EventDelegate.Parameter value = new EventDelegate.Parameter();
                    value.value = userProgressMission[i].m_MissionIdx;
                    value.expectedType = typeof(int);

                    EventDelegate eventDelegate = new EventDelegate(this, "MissionByforce");
                    eventDelegate.parameters[0] = value;

                    List<EventDelegate> eventDelegateList = new List<EventDelegate>();

                    eventDelegateList.Add(eventDelegate);


                    // If the full price is affordable, the popup states the cost. Otherwise it
                    // states the whole ruby balance and the time that balance buys.
                    if (missionRubyPay <= GameManager.Instance.UserRuby)
                    {
                        string missionByforceStr = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Byforce_Complete", DefaultInfo.m_Language), TableManager.Instance.GetStringTBValue("item_name_ruby", DefaultInfo.m_Language), missionRubyPay.ToString());

                        MessageManager.Instance.PopOn(string.Empty, missionByforceStr, eventDelegateList,true);
                    }
                    else
                    {
                        // Converts the whole balance into seconds. For example, 2 rubies at 300
                        // gives 600 s, shown as "00:10:00".
                        int userRubyToPlayPoint = GameManager.Instance.UserRuby * int.Parse(TableManager.Instance.GetGameDefaultSet("Ruby_Pay_Time"));
                        System.TimeSpan remailTime = System.TimeSpan.FromSeconds(userRubyToPlayPoint);
                        string remailTimeStr = remailTime.Hours.ToString("00") + ":" + remailTime.Minutes.ToString("00") + ":" + remailTime.Seconds.ToString("00");
                        string missionByforceStr = string.Format(TableManager.Instance.GetStringTBValue("Time_Mission_Byforce_Complete", DefaultInfo.m_Language), TableManager.Instance.GetStringTBValue("item_name_ruby", DefaultInfo.m_Language), GameManager.Instance.UserRuby.ToString(),remailTimeStr);

                        MessageManager.Instance.PopOn(string.Empty, missionByforceStr, eventDelegateList,true);
                    }
                    // Stops at the first matching mission, so one popup is opened per call.
                    break;
                }
            }
        }
        else
        {
            MessageManager.Instance.PopOn(string.Empty, string.Format(TableManager.Instance.GetStringTBValue("Message_Ruby_Shortage", Language.none), string.Empty));
        }
    }
    /// <summary>
    /// Confirm callback of the ruby popup. The price is worked out again from the current time,
    /// since time has passed since the popup showed it. It then either ends the mission now or
    /// moves its end time earlier by what the whole balance buys.
    /// </summary>
    public void MissionByforce(int idx)
    {
        List<TimeMission> userProgressMission = GameManager.Instance.UserTimeMissionList;
        for (int i = 0; i < userProgressMission.Count; i++)
        {
            if (userProgressMission[i].m_MissionIdx == idx)
            {
                System.TimeSpan missionRemainingTime = userProgressMission[i].m_MissionEndTime - DataManager.Instance.GetNowTime();
                int missionRubyPay = (int)missionRemainingTime.TotalSeconds / int.Parse(TableManager.Instance.GetGameDefaultSet("Ruby_Pay_Time")) + 1;

                if (missionRubyPay <= GameManager.Instance.UserRuby)
                {
                    // Setting the end time to now makes the next CheckMissionComplete pass mark a
                    // "realtime" mission complete. The rubies are taken by adding a negative
                    // amount.
                    userProgressMission[i].m_MissionEndTime = DataManager.Instance.GetNowTime();
                    GameManager.Instance.AddItem(TableManager.Instance.GetItemForType("ruby"), -missionRubyPay);

                    GameAnalytics.NewDesignEvent("MissionByforce_Complete");

                    GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "ruby", missionRubyPay, "MissionByforce", "MissionByforce");
                }
                else
                {
                    // Seconds bought by the full balance. For example, 2 rubies at a Ruby_Pay_Time
                    // of 300 move the end time 600 s earlier.
                    int currRemainigTimeToRubyTime = GameManager.Instance.UserRuby * int.Parse(TableManager.Instance.GetGameDefaultSet("Ruby_Pay_Time"));
                    //목표시분
                    System.TimeSpan endTimeSpan = new System.TimeSpan(userProgressMission[i].m_MissionEndTime.Ticks);
                    //현재 남은 플포를 가지고 확인한 시간을 뺀다.
                    System.TimeSpan subEndTimeSpan = endTimeSpan - System.TimeSpan.FromSeconds(currRemainigTimeToRubyTime);
                    //목표 시분을 뺀 시간을 체크한다.
                    userProgressMission[i].m_MissionEndTime = new System.DateTime(subEndTimeSpan.Ticks);
                    //보유한 플레티넘으로 초를 계산하여 뺀다.
                    GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, "ruby", GameManager.Instance.UserRuby, "MissionByforce", "MissionByforce");
                    // The resource event above is sent before the balance is spent, so it carries
                    // the full amount about to be removed.
                    GameAnalytics.NewDesignEvent("MissionByforce_Subtract");
                    GameManager.Instance.AddItem(TableManager.Instance.GetItemForType("ruby"), -GameManager.Instance.UserRuby);
                }
                // The loop has no break, so every entry with this index is changed, and each one
                // saves and refreshes the labels.
                DataManager.Instance.Save("SaveData", "data");
                m_LobbyControll.SetGoldLabel();
                m_LobbyControll.SetPlayPointLabel();
                m_LobbyControll.SetUserLevelLabel();
            }
        }
        
    }

    /// <summary>
    /// This override has an empty body and does not call base.Update, so nothing runs per frame.
    /// Timed updates come from the CheckMissionComplete loop.
    /// </summary>
    public override void Update()
    {

    }
}
