/*
 * Runs a countdown game clock and the ratio a progress bar shows. Set MainTime and DefaultAddTime
 * before calling Init, because Init stores their sum as DefaultTotalTime. While TimeState is PLAY,
 * Update adds to PlayTime. GetTotalTime works out the time left from the current bonus and penalty
 * values. GetTimeFill divides that by the stored total. EndGame sets STOP, so PlayTime stops
 * growing. Nothing in this class sets PLAY, so another script must set it through TimeState.
 */
using UnityEngine;

public class TimeManager : SingletonMonoBehaviour<TimeManager> {
    float m_TotalTime = 0.0f;
    float m_MainTime = 0.0f;
    float m_DefaultAddTime = 0.0f;
    float m_FieldAddTime = 0.0f;
    float m_MinusTime = 0.0f;
    bool m_TimeZero = false;
    bool m_FinishTime = false;
    /// <summary>
    /// Play seconds so far, scaled by m_TimeTemp. Init resets it to 0, and it grows only in the
    /// PLAY state.
    /// </summary>
    float m_PlayTime = 0.0f;
    float m_DefaultTotalTime = 0.0f;

    public enum TimeStateEnum {
        NONE,
        READY,
        PLAY,
        PAUSE,
        STOP,
    }
    TimeStateEnum m_TimeState = TimeStateEnum.NONE;

    /// <summary>
    /// Speed multiplier for PlayTime: 1 counts at Unity's frame time, 0.5 at half that rate, and 0
    /// freezes the clock.
    /// </summary>
    public float m_TimeTemp = 1f;
    float m_DrumSubtractTime = 0.0f;

    public float TotalTime {
        set {
            m_TotalTime = value;
        }
        get {
            return m_TotalTime;
        }
    }

    public float MainTime {
        set {
            m_MainTime = value;
        }
        get {
            return m_MainTime;
        }
    }

    public float DefaultAddTime {
        set {
            m_DefaultAddTime = value;
        }
        get {
            return m_DefaultAddTime;
        }
    }
    public float FieldAddTime {
        set {
            m_FieldAddTime = value;
        }
        get {
            return m_FieldAddTime;
        }
    }
    public float MinusTime {
        set {
            m_MinusTime = value;
        }
        get {
            return m_MinusTime;
        }
    }
    
    /// <summary>
    /// Write-only switch: assigning true sets TotalTime to 0. The next GetTotalTime call recomputes
    /// TotalTime, so the zero only lasts until then.
    /// </summary>
    public bool TimeZero {
        set {
            m_TimeZero = value;

            TimeGoToZero(m_TimeZero);
        }
    }
    public bool FinishTime {
        set {
            m_FinishTime = value;
        }
        get {
            return m_FinishTime;
        }
    }

    public float PlayTime {
        set {
            m_PlayTime = value;
        }
        get {
            return m_PlayTime;
        }
    }

    public float DefaultTotalTime {
        set {
            m_DefaultTotalTime = value;
        }
        get {
            return m_DefaultTotalTime;
        }
    }

    public TimeStateEnum TimeState {
        set {
            m_TimeState = value;
        }
        get {
            return m_TimeState;
        }
    }
    public float DrumSubtractTime {
        set {
            m_DrumSubtractTime = value;
        }
        get {
            return m_DrumSubtractTime;
        }
    }

    //게임 시작을 준비할 때 해주는것을 정의합니다.
    public void Init() {
        TimeState = TimeStateEnum.NONE;//타임상태를 NONE으로 초기화합니다.
        
        //디폴트로 설정된 게임시간과 추가시간을 조합하여 토탈 시간을 정해줍니다.
        m_DefaultTotalTime = m_MainTime + m_DefaultAddTime;
        //플레이 시간을 0으로 맞춰 줍니다.
        m_PlayTime = 0f;
    }

    //게임이 끝날때 해줄것을 정의합니다.
    public void EndGame() {
        TimeState = TimeStateEnum.STOP;//타임 상태를 STOP으로 변경합니다.
    }

    void Update() {
        //play 상태일 때만 플레이 시간을 누적합니다.
        switch (TimeState) {
            case TimeStateEnum.PLAY:
                // Time.deltaTime already follows Time.timeScale, so the two scales multiply.
                m_PlayTime += (m_TimeTemp) * Time.deltaTime;//game time + time * 유니티운행 타임 입니다. 즉 실제 운행시간을 말하는 겁니다.
                break;
        }
    }

    //zero 상태 머신입니다.
    void TimeGoToZero(bool value) {
        if (value) {
            m_TotalTime = 0f;
        }
    }
    //메인 ui에서 프로그레서 바의 표시를 위해 필요한 계산하는 함수입니다.
    public float GetTimeFill() {
        // If Init ran while MainTime and DefaultAddTime summed to 0, this float division gives
        // Infinity or NaN rather than an exception. A positive FieldAddTime can push the result
        // above 1.
        return GetTotalTime()/m_DefaultTotalTime;
    }
    //토탈타임을 연산해줍니다.
    public float GetTotalTime() {
        // Example: main 60, default add 10, field add 5, minus 3 gives 72. After 20 play seconds,
        // 52 remain, and the fill is 52/70, about 0.74.
        float TTime = (m_MainTime + DefaultAddTime + m_FieldAddTime - m_MinusTime);
        TotalTime = (TTime - m_PlayTime);
        // Clamps so the time shown never goes below zero after penalties or overtime.
        if (TotalTime < 0) {
            TotalTime = 0f;
        }
        return TotalTime;
    }
}
