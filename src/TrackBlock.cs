using UnityEngine;
using System.Collections.Generic;

public class TrackBlock : MonoBehaviour {
    //인피니티 라인의 순번으로 분류된 엠블럼의 목록입니다.
    public List<Transform> m_Emblems;

    public Transform m_LinkDummy = null;

    //block이 준비가 되었으니 공통으로 실행시킬 것이라는 의미의 체크 입니다.
    public bool m_Ready = false;

    //생성된 개체를 위한 블록 중복 체킹 상태 체크 입니다.
    public bool m_SpawnCheck = false;

    public Transform m_RotationZeroObject = null;

    public InfinityWayCreater m_WayPointCreater = null;

    public List<InfinityEmblemToggler> m_EmblemToggler = new List<InfinityEmblemToggler>();
    public List<MC_AutoRotate> m_EmblemRotationList = new List<MC_AutoRotate>();
    public List<UVScroll> m_UvScrollList = new List<UVScroll>();

    //현재 사용 여부입니다.
    public bool m_Use = false;

    public bool m_PreLoad = false;


    void Awake() {
        if (m_WayPointCreater == null) {
            m_WayPointCreater = GetComponent<InfinityWayCreater>();
        }
    }

    //초기화 로직입니다.
    public void Init(bool playing) {
        //회전 해주는 엠블렘은 이너 트랙의 순위에 따라 회전 시켜주므로 ListCount가 0 이상이 되어야만 순위에 따른 체크가 가능하게 됩니다.
        //이너 트랙의 순위에 따른 회전 여부가 있기 때문에 초기에 작업을 통해 회젼 시키지 않습니다.
        RotateEmblem(false);
        //엠블렘의 회전 0번 위치를 0,0,0이 아닌 프리팹의 TrackLine_Dummy의 Transform.Rotation으로 맞춰 줍니다.
        if (m_LinkDummy.GetComponentInChildren<TargetSelect>() != null) {
            m_LinkDummy.GetComponentInChildren<TargetSelect>().m_Target = this.gameObject;
        }

        if (m_RotationZeroObject != null) {
            m_RotationZeroObject.rotation = Quaternion.identity;
        }

        //(로드 초기에 로드된 엠블렘 오류) 엠블렘을 토글합니다.
        if (m_EmblemToggler.Count > 0) {
            for (int i = 0; i < m_EmblemToggler.Count; i++) {
                m_EmblemToggler[i].Init(playing);
            }
        }

        m_SpawnCheck = false;
    }

    //엠블렘을 회전 시킵니다.
    public void RotateEmblem (bool rotate) {
        if (m_EmblemRotationList.Count > 0) {
            if (rotate) {
                for (int i = 0; i < m_EmblemRotationList.Count; i++) {
                    if (m_EmblemRotationList[i].gameObject.activeSelf) {
                        m_EmblemRotationList[i].rotate = rotate;
                    }
                }
            } else {
                for (int i = 0; i < m_EmblemRotationList.Count; i++) {
                    m_EmblemRotationList[i].rotate = rotate;
                }
            }
        }
    }

    public void UVAnimationOn (bool uv) {
        if (m_UvScrollList.Count > 0) {
            for (int i =0; i < m_UvScrollList.Count; i++) {
                m_UvScrollList[i].gameObject.SetActive(uv);
            }
        }
    }
}
