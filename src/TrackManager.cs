using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds an endless track from pooled TrackBlocks, each new block joined to the previous block's
/// link dummy.
/// </summary>
public class TrackManager : MonoBehaviour {

    public GameObject m_SpawnPoint = null;
    public List<TrackBlock> m_TrackList;
    [HideInInspector]public List<TrackBlock> m_PreLoadTrackList = new List<TrackBlock>();
    /// <summary>
    /// Entry i is how many blocks to spawn from m_TrackSelectList[i]; both lists share the same
    /// index and counts are used up in place.
    /// </summary>
    public List<int> m_TrackOder;
    public List<TrackSelectList> m_TrackSelectList;

    [System.Serializable]
    public class TrackSelect
    {
        public string m_TrackListName;
        public float m_SelectPercent = 0f;
    }

    [System.Serializable]
    public class TrackSelectList
    {
        public List<TrackSelect> m_TrackLists;
    }
    
    public int m_FrontSpawnCount = 0;
    public int m_RearSpawnCount = 0;

    [HideInInspector]public int m_CurrentTrackOderValue = 0;
    [HideInInspector]public int m_CurrentTrackOder = 0;
    string m_CurrentTrackName;
    public CarWay m_UserCarWay;

    //GC를 줄이기 위해 로 이동될 위치 입니다.
    Vector3 m_PreLoadObjectPosition;
    

	public void Awake () {
	
	}

    public void Start()
    {
        // Far above the play area so preloaded blocks stay out of view; Init sets it again in case
        // it runs before Start.
        m_PreLoadObjectPosition = new Vector3(0, 10000, 0);
    }

	public void EndGame () {
	
	}

    //기본적으로 풀 개체 생성을 위해 프리 로드를 진행 합니다.
    void PreCreateTrack()
    {
        // Every name from every list is collected, duplicates included.
        List<string> track = new List<string>();
        if (m_TrackSelectList.Count > 0) {
            for (int i = 0; i < m_TrackSelectList.Count; i++) {
                if (m_TrackSelectList[i].m_TrackLists.Count > 0) {
                    for (int k = 0; k < m_TrackSelectList[i].m_TrackLists.Count; k++) {
                        track.Add(m_TrackSelectList[i].m_TrackLists[k ].m_TrackListName);
                    }
                }
            }
        }

        if (track.Count > 0) {
            Transform trans = null;
            Transform trans2 = null;
            TrackBlock tb = null;
            TrackBlock tb2 = null;
            for (int i = 0; i < track.Count; i++) {
                //(미리 로드 중복 방지) 삭제가 되면서 레퍼런스 모델을 복제 하여 다른 트릭을 생성 했기 때문에 생성되는 개체들의 청크타일을 모두 끈 상태에서 
                //프리로드를 통해 미리 풀 메니저를 생성해 줍니다.
                if (i > 0) {
                    trans = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Track", track[i], "Track", this.transform);
                    trans.position = m_PreLoadObjectPosition;
                    tb = trans.GetComponent<TrackBlock>();
                    if (tb != null) {
                        tb.Init(false);
                        tb.RotateEmblem(false);
                        tb.m_Use = false;
                        tb.m_PreLoad = true;
                    }
                }


                //(미리 로드 중복 방지) 동일한 청크가 있는 상태에서 프리로드를 방지 하기위해 if문으로 이전 인덱스 이후로 프리로드 해줍니다.
                trans2 = SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Track", track[i], "Track", this.transform);
                trans2.position = m_PreLoadObjectPosition;
                tb2 = trans2.GetComponent<TrackBlock>();
                if (tb2 != null) {
                    tb2.Init(false);
                    tb2.RotateEmblem(false);
                    tb2.m_Use = false;
                    tb2.m_PreLoad = true;
                }

                if (tb != null) {
                    m_PreLoadTrackList.Add(tb);
                }
                if (tb2 != null) {
                    m_PreLoadTrackList.Add(tb2);
                }

                if (trans != null) {
                    // Instances go straight back to the pool, yet m_PreLoadTrackList still
                    // references them.
                    SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("Track", trans, true);
                }
                if (trans2 != null) {
                    SingletonMonoBehaviour<SpawnManager>.Instance.DeSpawn("Track", trans2, true);
                }
            }
        }
    }
    
    public void Init () {
        m_PreLoadObjectPosition = new Vector3(0, 10000, 0);
        if (m_TrackList != null) {
            m_TrackList.Clear();
        }

        //(프리로드) 현재 선택된 컨테이너의 트랙들을 미리 로드 합니다.
        PreCreateTrack();

        if (m_TrackOder != null && m_TrackOder.Count > 0) {
            //처음 플레이 시 순서를 조정한 후 UI에 보여질 트랙 조각을 만들어줍니다.
            m_CurrentTrackOderValue = m_TrackOder[0];
            m_CurrentTrackOder = 0;
        }

        //처음 소환되는 트랙 갯수를 정합니다.
        if (m_FrontSpawnCount > 0) {
            // One more than m_FrontSpawnCount, e.g. 3 gives 4 starting blocks.
            for (int i = 0; i < (m_FrontSpawnCount+1); i++) {

                //설정된 트랙 차수에 따라 맵을 소환 합니다.
                m_CurrentTrackOderValue = m_TrackOder[m_CurrentTrackOder];
                Transform trans = CreateTrack(m_TrackSelectList[m_CurrentTrackOder].m_TrackLists);
                trans.localPosition = Vector3.zero;

                //지정된 타입만큼 트랙소환이 끝나면 오더를 끝냅니다.
                if (m_CurrentTrackOderValue > 0) {
                    // A stage moves on when its count reaches 0, except the last, which stays
                    // current. E.g. {2,3}: two blocks from list 0, then list 1 from there on.
                    m_TrackOder[m_CurrentTrackOder] -= 1;
                    if (m_CurrentTrackOder < m_TrackOder.Count - 1) {
                        if (m_TrackOder[m_CurrentTrackOder] == 0) {
                            m_CurrentTrackOder += 1;
                        }
                    }
                }

                //(트랙 소환 중지 방지) 트랙을 미리 생성해 주게 되면 더미에 위치 값을 입력해줄 때 위치가 없기 때문에 트랙 매니저의 트랙 리스트가 필요한 상황이 온다.
                if (m_TrackList.Count > 0) {
                    // The very first block keeps its local origin; every later one attaches to the
                    // previous block's link dummy.
                    trans.position = m_TrackList[m_TrackList.Count - 1].m_LinkDummy.position;
                    trans.rotation = m_TrackList[m_TrackList.Count - 1].m_LinkDummy.rotation;
                }

                TrackBlock tBlock = trans.GetComponent<TrackBlock>();
                if (tBlock != null) {
                    m_TrackList.Add(tBlock);
                    //(로드 초기에 로드된 엠블렘 오류) 초기 소환된 uv 와 엠블렘의 비활성화 입니다.
                    tBlock.m_Use = true;
                }

                //순위에 따라 엠블럼을 비활성화/활성화 하는 작업을 거칩니다.
                if (m_UserCarWay != null && m_UserCarWay.targetWaypoint != null) {
                    // The block after the one holding the player's target waypoint shows its
                    // emblem; break only leaves the inner loop.
                    for (int n = 0; n < m_TrackList.Count; n++) {
                        for (int k = 0; k < m_TrackList[n].m_WayPointCreater.m_WayPointList.Count; k++) {
                            if (m_UserCarWay.targetWaypoint == m_TrackList[n].m_WayPointCreater.m_WayPointList[k]) {
                                if (m_TrackList.Count > n + 1) {
                                    m_TrackList[n+1].RotateEmblem(true);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    //트랙을 생성합니다.
    Transform CreateTrack(List<TrackSelect> trackList) {
        string trackName = string.Empty;
        List<TrackSelect> seletecList = new List<TrackSelect>();
        for (int i = 0; i < trackList.Count; i++) {
            // The name used last is excluded so the same block doesn't repeat back to back. If no
            // other name exists, the first entry is used.
            if (trackList[i].m_TrackListName != m_CurrentTrackName) {
                seletecList.Add(trackList[i]);
            }
        }
        
        if (seletecList.Count == 0) {
            seletecList.Add(trackList[0]);
        }
        
        float[] TrackSelectFloat = new float[seletecList.Count];
        for (int i = 0; i < seletecList.Count; i++) {
            TrackSelectFloat[i] = seletecList[i].m_SelectPercent;
        }

        // The returned index is clamped so it never runs past the candidate list.
        int selected = Util.Choosefloat(TrackSelectFloat);
        if (selected >seletecList.Count - 1) {
            selected = seletecList.Count - 1;
        }

        trackName = seletecList[selected].m_TrackListName;

        //(확률 리스트)값이 누락 될 경우를 조정하였습니다.
        if (trackName == string.Empty) {
            float selectPercent = 0f;
            for (int i = 0; i < trackList.Count; i++) {
                if (trackList[i].m_SelectPercent > selectPercent) {
                    selectPercent = trackList[i].m_SelectPercent;
                    trackName = trackList[i].m_TrackListName;
                }
            }
        }

        // Remembered so the next CreateTrack avoids this name.
        m_CurrentTrackName = trackName;

        return SingletonMonoBehaviour<SpawnManager>.Instance.Spawn("Track", trackName, "Track", this.transform);
    }

    //트랙을 생성합니다. 
    public System.Collections.IEnumerator SpawnBlock(TrackBlock block){
        //(트랙 소환 중지) 다수의 플레이어 truigger 진입 시 블록이 limit count 이상 개체 생성을 완료했음으로 체크합니다.
        if (block.m_SpawnCheck == false) {
            block.m_SpawnCheck = true;

            //설정된 트랙 차수에 따라 맵을 소환 합니다.
            m_CurrentTrackOderValue = m_TrackOder[m_CurrentTrackOder];
            Transform trans = CreateTrack(m_TrackSelectList[m_CurrentTrackOder].m_TrackLists);

            //지정된 타입만큼 트랙소환이 끝나면 오더를 끝냅니다.
            if (m_CurrentTrackOderValue > 0) {
                m_TrackOder[m_CurrentTrackOder] -= 1;
                if (m_CurrentTrackOder < m_TrackOder.Count - 1) {
                    if (m_TrackOder[m_CurrentTrackOder] == 0) {
                        m_CurrentTrackOder += 1;
                    }
                }
            }

            //(트랙 소환 중지 방지) 트랙을 미리 생성해 주게 되면 더미에 위치 값을 입력해줄 때 위치가 없기 때문에 트랙 매니저의 트랙 리스트가 필요한 상황이 온다.
            if (m_TrackList.Count > 0) {
                // The position is set before the frame-end wait; the component is read after it.
                trans.position = m_TrackList[m_TrackList.Count - 1].m_LinkDummy.position;
                trans.rotation = m_TrackList[m_TrackList.Count - 1].m_LinkDummy.rotation;
            }

            yield return new WaitForEndOfFrame();
            TrackBlock TBlock = trans.GetComponent<TrackBlock>();

            if (TBlock != null) {
                // 트랙 마다 odr을 타고 다니면서 키입력을 하도록 리스트에 저장한다.
                //-> 아무 이유 없이 트랙을 무작위로 생성할 필요가 없다. 그렇기 때문에 특정 트랙 소환 후 소환된 특정 트랙의 오더리스트(트랙에 박혀 있거나 랜덤하게 들어감)를 저장하여 배열함수에 집어 넣어준다.
                //일단 init을하는 이유는 disable 상태에서 연산하던 타임매니저를 없애기 위해 적용한다. 
                if (!TBlock.m_PreLoad) {
                    TBlock.Init(true);
                    TBlock.m_PreLoad = true;
                }

                //트랙의 길이가 50개 이상 길어지면 프레임이 떨어지는 현상이 일어난다.
                for (int i = 0; i < m_TrackList.Count; i++) {
                    //트랙 소환 중지 버그는 트랙 블록 리스트에 중첩 소환 블록이 있으면 버그가 발생한다.
                    if (m_TrackList[i] == TBlock) {
                        m_TrackList.Remove(TBlock);
                    }
                }

                // A pooled instance reused from the list is moved to the end, keeping the list in
                // spawn order.
                m_TrackList.Add(TBlock);

                //순위에 따라 엠블럼을 비활성화/활성화 하는 작업을 거칩니다.
                if (m_UserCarWay != null && m_UserCarWay.targetWaypoint != null) {
                    for (int n = 0; n < m_TrackList.Count; n++) {
                        for (int k = 0; k < m_TrackList[n].m_WayPointCreater.m_WayPointList.Count; k++) {
                            if (m_UserCarWay.targetWaypoint == m_TrackList[n].m_WayPointCreater.m_WayPointList[k] && m_TrackList.Count > n + 1) {
                                m_TrackList[n+1].RotateEmblem(true);
                                break;
                            }
                        }
                    }
                }
            }
        }
        //소환 및 이너 way에 move up 후에 waypoint를 갱신 합니다.
        RefreshWay();

        yield return null;
    }

    //way를 갱신합니다.
    public void RefreshWay() {
        // Both lists are rebuilt from scratch in track order; one waypoint can appear in both.
        List<InfinityWayPoint> waypointList = new List<InfinityWayPoint>();//일반적인 웨이 포인트 입니다.
        List<InfinityWayPoint> resPawnList = new List<InfinityWayPoint>();//재소환 웨이포인트 입니다.
        if (m_TrackList.Count > 0) {
            for (int i = 0; i < m_TrackList.Count; i++) {
                if (m_TrackList[i].m_WayPointCreater.m_WayPointList != null) {
                    for (int k = 0; k < m_TrackList[i].m_WayPointCreater.m_WayPointList.Count; k++) {
                        if (m_TrackList[i].m_WayPointCreater.m_WayPointList[k].m_UseWayPoint) {
                            waypointList.Add(m_TrackList[i].m_WayPointCreater.m_WayPointList[k]);
                        }
                        if (m_TrackList[i].m_WayPointCreater.m_WayPointList[k].m_RespawnPoint) {
                            resPawnList.Add(m_TrackList[i].m_WayPointCreater.m_WayPointList[k]);
                        }
                    }
                }
            }
        }
        if (m_UserCarWay != null) {
            // New list objects replace the ones the car held before.
            m_UserCarWay.m_WayPointList = waypointList;
            m_UserCarWay.m_ReSpawnPointList = resPawnList;
        }
    }

	void Update () {
	
	}

    public List<TrackBlock> GetTrackList () {
        // The live list is returned, so changes made by callers affect this manager.
        return m_TrackList;
    }

}
