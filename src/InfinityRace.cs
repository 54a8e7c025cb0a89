/*
 * Runs an endless race mode: on Awake it sets the global game mode, then builds the track and
 * initializes the track manager. The user car is placed at a random spawn point and gets a CarWay
 * set up for manual driving, which is handed to the track manager. During play, READY refreshes
 * the track way once and RESET restarts the car's Reset coroutine. After each frame, m_Ocull is
 * moved onto the car.
 */
using UnityEngine;

public class InfinityRace : GameController {

	public int m_FrontSpawnCount = 0;
	public int m_RearSpawnCount = 0;
	public float m_TestInput;
	public GameObject m_Ocull;

	bool m_Refresh = false;

	public void Awake(){
		SingletonMonoBehaviour<GameManager>.Instance.GameMode = GameManager.GameModeSelector.InfinityRace;
	}

	// Use this for initialization
	public override void Start () {
		base.Start ();
	}
		
	public override void SpawnTrack(){
		base.SpawnTrack ();

		m_TrackManager.Init ();
	}

	public override void SpawnUserCar(){

		base.SpawnUserCar ();

		Transform spawnTr = m_TrackManager.transform.FindChild ("SpawnPoint");
		Transform[] spawnPoints = spawnTr.GetComponentsInChildren<Transform> ();
		// Index 0 of GetComponentsInChildren is the SpawnPoint transform itself, so picking starts
		// at 1; the int upper bound is exclusive, so four spawn children give Length 5 and an
		// index from 1 to 4.
		Transform randamTr = spawnPoints [Random.Range (1, spawnPoints.Length)];
		if (randamTr == null) {
			randamTr = spawnPoints [1];
		}
		if (randamTr) {
			m_CarController.transform.position = randamTr.position;
			m_CarController.transform.rotation = randamTr.rotation;

		}

		m_CarWay = m_UserCar.GetComponent< CarWay> ();
		if (!m_CarWay) {
			m_CarWay = m_UserCar.gameObject.AddComponent<CarWay> ();
		}
		// With AI and follow distance off, the CarWay tracks the player's own driving rather than
		// steering the car.
		m_CarWay.m_UseAI = false;
		m_CarWay.followDistance = 0f;
		m_CarWay.m_Use = true;
		// The track manager must hold the user's CarWay before it is initialized with the track
		// list.
		m_TrackManager.m_UserCarWay = m_CarWay;
		m_CarWay.Init(m_TrackManager.m_TrackList);
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update ();
	}
		
	public override void Play(){
		base.Play ();

		if (m_GameState == GAMESTATE.READY) {
			// The flag makes RefreshWay run only on the first Play call seen in READY.
			if (!m_Refresh) {
				m_Refresh = true;
				m_TrackManager.RefreshWay ();
			}
		}
		if (m_GameState == GAMESTATE.PLAY) {
			
		} else if (m_GameState == GAMESTATE.RESET) {
			// The coroutine is started by name on the CarWay, and the state goes straight back to
			// PLAY so it is started once per reset.
			m_CarWay.StartCoroutine ("Reset");
			m_GameState = GAMESTATE.PLAY;
		}
	}

	public override void FixedUpdate () {
		base.FixedUpdate ();
	}

	public override void LateUpdate () {
		base.LateUpdate ();

		if(m_Ocull != null){
			// LateUpdate runs after the frame's Update calls, so m_Ocull lands on the car's
			// position for this frame.
			m_Ocull.transform.position = m_CarController.transform.position;
		}
	}
}
