/*
 * Runs a lobby car shop: it builds the list of buyable cars from the table data, lets the player
 * step through them with left and right buttons, shows each price in gold or ruby, and either buys
 * the shown car or restores the owned one. Init must run before OnEvent, since it fills
 * m_CarInfoList and takes the carousel from the lobby controller. SetCar is the shared step for
 * opening and for browsing, and it keeps the selected index, price and button visibility in step.
 * Purchase and cancel both hand the final car to the carousel and then close through OffEvent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class UIEvent_CarShop : UIEvent
{
    public UIButton m_LeftButton;
    public UIButton m_RightButton;
    public Transform m_LobbyCarPoint;
    public List<TBCar> m_CarList = new List<TBCar>();
    public List<CarInfo> m_CarInfoList = new List<CarInfo>();
    public CarInfo m_SelectCarInfo;
    public int m_SelectNum;
    /// <summary>
    /// Guards SelectItem so one press is handled at a time.
    /// </summary>
    bool m_Selection = false;
    LobbyCarSelection m_CarSelection;
    /// <summary>
    /// Passed to the lobby's SpawnCar as the browsing direction: false for left, true for right.
    /// </summary>
    bool m_DirectionRight = false;

    /// <summary>
    /// Set by a purchase or cancel so neither can run twice before the shop is opened again;
    /// OnEvent clears it.
    /// </summary>
    bool m_Close = false;
    public GameObject m_UISpriteGold;
    public GameObject m_UISpriteRuby;
    public UILabel m_UIPayLabel;
    /// <summary>
    /// Key into the item table for the selected car's currency, reused by BuyCar.
    /// </summary>
    int m_PriceType;
    int m_Price;

	public override void Start () 
    {
	}

    public override void Init()
    {
        CarListSet();
        m_CarSelection = m_LobbyControll.m_LobbyCarSelection;
    }

    void CarListSet()
    {
        // Each table car is spawned once and placed at the lobby car point, then despawned, while
        // its CarInfo stays in m_CarInfoList for SetCar to search by m_Idx.
        m_CarList = SingletonMonoBehaviour<TableManager>.Instance.GetCarList();
        if(m_CarList.Count > 0 )
        {
            for (int i = 0; i < m_CarList.Count; i++)
            {
             CarInfo ins =    m_LobbyControll.SpawnNewCar(m_CarList[i].Idx, true);
             if(ins != null)
             {
                 ins =  m_LobbyControll.m_CarSpawner.Spawn(ins, true);
                 m_CarInfoList.Add(ins);
                 ins.m_Car.parent = m_LobbyCarPoint;
                 ins.m_Car.localPosition = Vector3.zero;
                 ins.m_Car.localRotation = Quaternion.identity;
                 m_LobbyControll.m_CarSpawner.DespawnCar(ins);
                 SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("Car", ins.m_Car);
             }
            }
        }
    }

	public override void OnEvent () 
	{
        gameObject.SetActive(true);
        if (!m_isOn)
        {
            m_isOn = true;
            // Resetting to -1 makes the next SetCar pass its idx != m_SelectNum check. Index 0 is
            // read here, so CarListSet must have added at least one car.
            m_SelectNum = -1;
            m_UIPayLabel.text = 0.ToString();
            SetCar(m_CarInfoList[0].m_Idx);
            m_Selection = false;
            m_Close = false;
        }
	}

    public override void OffEvent()
    {
        if (m_isOn)
        {
            m_isOn = false;
            StopCoroutine("RotationCar");
        }
        gameObject.SetActive(false);
        m_LobbyControll.EventOff();
    }

    public override void SelectItem(Transform select)
    {
        if (!m_Selection)
        {
            m_Selection = true;
            // Left and right request the neighbouring index, e.g. from car 3 to 2 or 4.
            if (select.name == "UI_SelectButton_Left" )
            {
                m_DirectionRight = false;
                SetCar(m_SelectNum - 1);
            }
            if (select.name == "UI_SelectButton_Right" )
            {
                m_DirectionRight = true;
                SetCar(m_SelectNum + 1);
            }
            m_Selection = false;
        }
    }

    public void SetCar(int idx)
    {
        // Nothing happens if the index is already shown or the carousel is still moving.
        if (idx != m_SelectNum)
        {
            if (!m_CarSelection.GetMoving())
            {
                // One pass finds the smallest and largest m_Idx and the matching car. If no car
                // has idx, m_SelectCarInfo keeps its previous value.
                int modelMin = int.MaxValue;
                int modelMax = int.MinValue;
                if (m_CarInfoList.Count > 0)
                {
                    for (int i = 0; i < m_CarInfoList.Count; i++)
                    {
                        if (m_CarInfoList[i].m_Idx < modelMin)
                        {
                            modelMin = m_CarInfoList[i].m_Idx;
                        }
                        if (m_CarInfoList[i].m_Idx > modelMax)
                        {
                            modelMax = m_CarInfoList[i].m_Idx;
                        }
                        if (m_CarInfoList[i].m_Idx == idx)
                        {
                            m_SelectCarInfo = m_CarInfoList[i];
                        }
                    }
                }
                TBCar tc = SingletonMonoBehaviour<TableManager>.Instance.GetCar(m_SelectCarInfo.m_Idx);
                m_PriceType = tc.PriceType;
                TBItem tb = SingletonMonoBehaviour<TableManager>.Instance.GetItem(m_PriceType);
                // Only "gold" and "ruby" switch the currency sprites; other types leave them as
                // they were.
                if (tb.Type == "gold")
                {
                    m_UISpriteGold.SetActive(true);
                    m_UISpriteRuby.SetActive(false);
                }
                else if (tb.Type == "ruby")
                {
                    m_UISpriteGold.SetActive(false);
                    m_UISpriteRuby.SetActive(true);
                }
                m_Price = tc.Price;
                m_UIPayLabel.text = m_Price.ToString();
                m_LobbyControll.SpawnCar(m_SelectCarInfo, m_DirectionRight);

                // Taken from the matched car, not from idx, so a missing index leaves the previous
                // selection in place.
                m_SelectNum = m_SelectCarInfo.m_Idx;
                // Buttons compare the requested idx with the ends. With indices 1 to 5, showing 1
                // hides Left and showing 5 hides Right.
                if (modelMin >= idx)
                {
                    m_LeftButton.gameObject.SetActive(false);
                }
                else
                {
                    m_LeftButton.gameObject.SetActive(true);
                }

                if (modelMax <= idx)
                {
                    m_RightButton.gameObject.SetActive(false);
                }
                else
                {
                    m_RightButton.gameObject.SetActive(true);
                }
                // The spin restarts from a zero body rotation for each newly shown car.
                StopCoroutine("RotationCar");
                Transform carBody = m_SelectCarInfo.m_Car.FindChild("CarBody");
                carBody.localRotation = Quaternion.identity;
                StartCoroutine("RotationCar", m_SelectCarInfo);
            }
        }
    }

    public void BuyCar()
    {
        if (m_isOn)
        {
            if (!m_CarSelection.GetMoving())
            {
                TBItem tb = SingletonMonoBehaviour<TableManager>.Instance.GetItem(m_PriceType);
                int itemValue = SingletonMonoBehaviour<GameManager>.Instance.GetItemValue(tb);
                // Example: price 500 with a balance of 320 fails and reports a shortage of 180.
                if (m_Price <= itemValue)
                {
                    if (!m_Close)
                    {
                        m_Close = true;

                        // Only the bought car remains flagged as selected.
                        if (SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count > 0)
                        {
                            for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.UserCarList.Count; i++)
                            {
                                SingletonMonoBehaviour<GameManager>.Instance.UserCarList[i].m_SelectCar = false;
                            }
                        }

                        // The old user car is despawned before UserCar is replaced by the default
                        // car for the shown index.
                        m_LobbyControll.m_CarSpawner.DespawnCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar);
                        SingletonMonoBehaviour<GameManager>.Instance.UserCar = m_LobbyControll.m_CarSpawner.GetDefaultCar(m_SelectNum);
                        SingletonMonoBehaviour<GameManager>.Instance.UserCar.m_SelectCar = true;
                        TBCar tc = SingletonMonoBehaviour<TableManager>.Instance.GetCar(m_SelectCarInfo.m_Idx);
                        // The price is deducted as a negative amount of the item that matches the
                        // currency type.
                        SingletonMonoBehaviour<GameManager>.Instance.AddItem(SingletonMonoBehaviour<TableManager>.Instance.GetItemForType(tb.Type), -m_Price);
                        m_LobbyControll.SpawnNewCar(m_SelectNum, false);
                        m_CarSelection.Move(true, SingletonMonoBehaviour<GameManager>.Instance.UserCar);

                        // Saving, logging the resource sink and refreshing the gold label all
                        // follow the deduction, so they reflect the new balance.
                        SingletonMonoBehaviour<DataManager>.Instance.Save(new string[] { "SaveData", "data" });
                        GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, tb.Type, m_Price, "car", "car" + tc.Idx);
                        m_LobbyControll.SetGoldLabel();

                        OffEvent();
                    }
                }
                else
                {
                    string message = string.Empty;
                    // For a currency other than gold or ruby, the message stays empty.
                    if (tb.Type == "gold")
                    {
                        message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Gold_Shortage"), (m_Price - itemValue).ToString());
                    }
                    else if (tb.Type == "ruby")
                    {
                        message = string.Format(SingletonMonoBehaviour<TableManager>.Instance.GetStringTBValue("Message_Ruby_Shortage"), (m_Price - itemValue).ToString());
                    }
                    SingletonMonoBehaviour<MessageManager>.Instance.PopOn(string.Empty, message);
                }
            }
        }
    }

    public void BuyCancel()
    {
        if (!m_Close)
        {
            if (m_isOn)
            {
                if (!m_CarSelection.GetMoving())
                {
                    m_Close = true;
                    // The owned car is respawned and the carousel moves back to it, leaving the
                    // purchase state unchanged.
                    CarInfo car = m_LobbyControll.SpawnCar(SingletonMonoBehaviour<GameManager>.Instance.UserCar, false, true);
                    m_CarSelection.Move(true, car);
                    OffEvent();
                }
            }
        }
    }

    /// <summary>
    /// Each pass waits one fixed step and then turns CarBody toward its current yaw plus
    /// m_CameraRotationSpeed. It then starts a fresh copy of itself, so the spin continues until
    /// StopCoroutine("RotationCar") runs in SetCar or OffEvent.
    /// </summary>
    public IEnumerator RotationCar(CarInfo car)
    {
        yield return new WaitForFixedUpdate();

        if(car != null && car.m_Car != null)
        {
            Transform carBody = car.m_Car.FindChild("CarBody");
            if (carBody != null)
            {
                Vector3 curr = carBody.eulerAngles;
                Quaternion target = Quaternion.Euler(curr.x, curr.y + m_LobbyControll.m_CameraRotationSpeed, curr.z);

                // Example: with fixedDeltaTime 0.02 and m_CarRotationSpeed 5, t is 0.1, so each
                // step covers a tenth of the way to the target.
                carBody.rotation = Quaternion.Slerp(carBody.rotation, target, Time.fixedDeltaTime * m_LobbyControll.m_CarRotationSpeed);
            }
        }
        StartCoroutine("RotationCar", car);
    }

    public override void Update()
    {
  
    }
}
