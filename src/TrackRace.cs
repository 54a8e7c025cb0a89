/*
 * Counts laps for a circuit race from the lap checkpoints. A new lap is counted only when every
 * checkpoint's m_Lap is above the current lap. The count is then raised, sent to GameManager and
 * written back to each checkpoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackRace : GameController {

	# region[MonoBihabiour]
	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}

	public override void FixedUpdate () {
		base.FixedUpdate ();
	}

	public override void LateUpdate () {
		base.LateUpdate ();
	}
	# endregion

	public override void CheckLapCount (){
		base.CheckLapCount ();
			
		List<VehicleWaypoint> lapCheckPoints = m_WayPoint.m_LapCheckPointList;
		if (lapCheckPoints!=null && lapCheckPoints.Count > 0) {
			bool isLapChange = true;
			// Current lap 1 with checkpoints at {2, 2, 1}: the third one stops the count; once all
			// read 2, the lap becomes 2.
			for (int i = 0; i < lapCheckPoints.Count; i++) {
				if (lapCheckPoints[i].m_Lap <= m_CurruntLap) {
					isLapChange = false;
					break;
				}
			}
			if (isLapChange) {
				m_CurruntLap += 1;
				SingletonMonoBehaviour<GameManager>.Instance.CurrLap = m_CurruntLap;
				for (int i = 0; i < lapCheckPoints.Count; i++) {
					// Resetting every checkpoint to the new lap means each must be passed again
					// before the next lap counts.
					lapCheckPoints [i].m_Lap = m_CurruntLap;
				}
			}
		}
	}

}
