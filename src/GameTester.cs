/*
 * A Unity component holds inspector-set values for a test race and copies them into the
 * GameManager and TimeManager singletons. Awake sets the global audio volume. The private setup
 * methods pass on scoring, lap, mode and timer values, set the game state to READY, and give each
 * empty flip-ratio table a default three-step curve.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameTester : MonoBehaviour {
	public string m_TrackName;

	public string m_UserCarName;

	public WayPointCreater m_WayCreater;

	public int m_GoalTargetScore;

	public float m_EmblemScore = 1f;
	public float m_ComboTime = 1f;
	public float m_ComboScore = 1f;

	/// <summary>
	/// Angle-to-ratio tables, one per flip axis; a null or empty list is replaced with defaults
	/// before it is handed to GameManager.
	/// </summary>
	public List<ActionPoint> m_FlipRatioX;

	public List<ActionPoint> m_FlipRatioY;

	public List<ActionPoint> m_FlipRatioZ;

	public float m_ActionPointPerSecond;

	/// <summary>
	/// Copied into TimeManager only by TimeSetting, unchanged.
	/// </summary>
	public float m_MainTime = 50f;
	public float m_DrumSubtractTime = 3f;

	public int m_TargetLap;

	public GameManager.GameModeSelector m_GameMode;

	public float m_Volume;

	/// <summary>
	/// Each axis gets the same default: entries at angles 15, 30 and 45 with ratios 1.5, 1.0 and
	/// 0.7. A list with at least one entry keeps its own values. The field always receives the list
	/// that GameManager gets, so the two match afterwards.
	/// </summary>
	private void addActionPoint() {
		if( m_FlipRatioX == null || m_FlipRatioX.Count < 1 ) {
			m_FlipRatioX = new List<ActionPoint>();
			ActionPoint ratio = new ActionPoint();
			ratio.m_Angle = 15.0f;
			ratio.m_Ratio = 1.5f;
			m_FlipRatioX.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 30.0f;
			ratio.m_Ratio = 1.0f;
			m_FlipRatioX.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 45.0f;
			ratio.m_Ratio = 0.7f;
			m_FlipRatioX.Add( ratio );
		}
		GameManager.Instance.FlipPointRatioX = m_FlipRatioX;
		if( m_FlipRatioY == null || m_FlipRatioY.Count < 1 ) {
			m_FlipRatioY = new List<ActionPoint>();
			ActionPoint ratio = new ActionPoint();
			ratio.m_Angle = 15.0f;
			ratio.m_Ratio = 1.5f;
			m_FlipRatioY.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 30.0f;
			ratio.m_Ratio = 1.0f;
			m_FlipRatioY.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 45.0f;
			ratio.m_Ratio = 0.7f;
			m_FlipRatioY.Add( ratio );
		}
		GameManager.Instance.FlipPointRatioY = m_FlipRatioY;
		if( m_FlipRatioZ == null || m_FlipRatioZ.Count < 1 ) {
			m_FlipRatioZ = new List<ActionPoint>();
			ActionPoint ratio = new ActionPoint();
			ratio.m_Angle = 15.0f;
			ratio.m_Ratio = 1.5f;
			m_FlipRatioZ.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 30.0f;
			ratio.m_Ratio = 1.0f;
			m_FlipRatioZ.Add( ratio );

			ratio = new ActionPoint();
			ratio.m_Angle = 45.0f;
			ratio.m_Ratio = 0.7f;
			m_FlipRatioZ.Add( ratio );
		}
		GameManager.Instance.FlipPointRatioZ = m_FlipRatioZ;
	}

	void Awake() {
		// AudioListener.volume is global, so this value applies to all audio in the scene.
		AudioListener.volume = m_Volume;
	}

	private void GameManagerSetting() {
		GameManager.Instance.ActionPointPerSecond = m_ActionPointPerSecond;

		GameManager.Instance.UserCarName = m_UserCarName;
		GameManager.Instance.WayCreater = m_WayCreater;
		GameManager.Instance.GoalTargetScore = m_GoalTargetScore;
		GameManager.Instance.EmblemScore = m_EmblemScore;
		GameManager.Instance.ComboTime = m_ComboTime;
		GameManager.Instance.ComboScore = m_ComboScore;
		GameManager.Instance.TargetLap = m_TargetLap;
		GameManager.Instance.GameMode = m_GameMode;
		// The game state is written after every other setting has been copied.
		GameManager.Instance.GameState = GAMESTATE.READY;
	}

	private void TimeSetting() {
		TimeManager.Instance.MainTime = m_MainTime;
		TimeManager.Instance.DrumSubtractTime = m_DrumSubtractTime;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
