using UnityEngine;

/// <summary>
/// A line of the time mission list (prefab UI/UI_TimeMisson_Line)
/// </summary>
public class UI_TimeMission : MonoBehaviour
{
	public enum MissionState
	{
		READY,
		PROGRESS,
		COMPLETET
	}

	public int m_MissionIdx;
	public MissionState m_MissionState;

	// State
	public GameObject m_ObjectStateStand;
	public GameObject m_ObejctStateProgress;
	public GameObject m_ObjectStateComplete;

	public UILabel m_UILabelMissionText;

	// Play point used
	public GameObject m_UIObjectUseUpPlayPoint;
	public UILabel m_UILabelUseUpPlayPoint;

	// Terms
	public GameObject m_NeedLevelLimitObject;
	public GameObject m_NeedTermsUserLevelObject;
	public GameObject m_NeedTermsCarTUneLevelObject;
	public UILabel m_UILabelNeedLevelLimit;

	// Reward
	public GameObject m_ObjectSpriteGold;
	public GameObject m_ObjectSpriteRuby;
	public GameObject m_ObjectSpriteExp;
	public UILabel m_UILabelRewardPoint;

	// Remaining time
	public UILabel m_UILabelRemainTime;
	public UISlider m_UISliderRemainTime;
}
