/*
 * Runs a two-slot carousel for lobby car selection. Two holder transforms take turns. Move parents
 * the new car under the idle holder, puts that holder at the left or right position, and snaps the
 * outgoing holder to the center. FixedUpdate then eases the incoming holder to the center and the
 * outgoing one off to the side. When the incoming holder is close to the center, FixedUpdate
 * despawns the previous car and unlocks Move. m_UseFirstObject records which holder shows the
 * current car.
 */
using UnityEngine;

public class LobbyCarSelection : MonoBehaviour
{
    public Transform m_FirstObject = null;
    public Transform m_SecondObject = null;

    CarInfo m_FirstObjectCar = null;
    CarInfo m_SecondObjectCar = null;

    /// <summary>
    /// The car in the holder that slides out, despawned once the slide finishes.
    /// </summary>
    CarInfo m_OldCarInfo = null;
    CarInfo m_NowCarInfo = null;

    public Transform m_RightPosTr = null;
    public Transform m_LeftPosTr = null;
    public Transform m_CenterPosTr = null;

    float m_MoveSpeed = 3.5f;

    /// <summary>
    /// True while the first holder shows the current car; every accepted Move flips it.
    /// </summary>
    bool m_UseFirstObject = false;
    bool m_DirectionRight = false;
    public bool m_Moving = false;

    Transform m_MoveInObject = null;
    Transform m_MoveOutObejct = null;

    public LobbyController m_LobbyControll = null;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        m_UseFirstObject = false;
        m_Moving = false;
    }

    public bool GetMoving()
    {
        return m_Moving;
    }

    public void Move(bool right, CarInfo childCar = null)
    {
        // childCar.m_Car is used without a check, so callers must pass a car even though the
        // parameter defaults to null.
        if (m_Moving == false)
        {
            //빠르게 마우스 입력하거나 tap을 하여 터치 이벤트가 발생할 시 끊기는 오류를 방지하기 위해 이동 전에는 리턴 해준다.
            m_Moving = true;
            m_DirectionRight = right;
            m_MoveInObject = null;
            m_MoveOutObejct = null;
            if (m_UseFirstObject)
            {
                m_MoveInObject = m_SecondObject;
                m_MoveOutObejct = m_FirstObject;
                m_SecondObjectCar = childCar;
                m_OldCarInfo = m_FirstObjectCar; 
                m_UseFirstObject = false;
            }
            else
            {
                m_MoveInObject = m_FirstObject;
                m_MoveOutObejct = m_SecondObject;
                m_FirstObjectCar = childCar;
                m_OldCarInfo = m_SecondObjectCar;
                m_UseFirstObject = true;
            }
            m_NowCarInfo = childCar;

            childCar.m_Car.parent = m_MoveInObject;
            childCar.m_Car.localPosition = Vector3.zero;
            m_MoveOutObejct.position = m_CenterPosTr.position;
            // With right true, the new car enters from the left position and FixedUpdate sends the
            // old one to the right position, so both move rightward.
            if (right)
            {
                m_MoveInObject.position = m_LeftPosTr.position;
            }
            else
            {
                m_MoveInObject.position = m_RightPosTr.position;
            }
        }
    }


    void FixedUpdate()
    {
        if (m_Moving)
        {
            float distanceIn = Vector3.Distance(m_CenterPosTr.position, m_MoveInObject.position);
            if (distanceIn > 0.15f)
            {
                // The lerp factor is 3.5 × fixedDeltaTime; at a 0.02 step that is 0.07, so each
                // step covers 7% of the remaining gap. The approach never reaches the center
                // exactly, which is why the 0.15 threshold ends the slide.
                m_MoveInObject.position = Vector3.Lerp(m_MoveInObject.position, m_CenterPosTr.position, m_MoveSpeed * Time.fixedDeltaTime);
                Transform moveOutTr = m_LeftPosTr;
                if (m_DirectionRight)
                {
                    moveOutTr = m_RightPosTr;
                }
                m_MoveOutObejct.position = Vector3.Lerp(m_MoveOutObejct.position, moveOutTr.position, m_MoveSpeed * Time.fixedDeltaTime);
            }
            else
            {
                // No despawn on the first Move (no old car) or when the same car is chosen again.
                if (m_OldCarInfo != null && m_OldCarInfo.m_Car && m_NowCarInfo != m_OldCarInfo)
                {
                    //포지션이 멀어서 잠시 사라져도 눈에 천처히 뜨임으로 이동이 끝나는 시점에서 메모리를 비우는 구문을 추가한다.
                    m_LobbyControll.m_CarSpawner.DespawnCar(m_OldCarInfo);
                    SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("Car", m_OldCarInfo.m_Car, false);
                }
                // m_Moving is cleared only here, so Move stays locked until the slide ends.
                m_Moving = false;
            }
        }
    }
}
