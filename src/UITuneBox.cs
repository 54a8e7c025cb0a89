/*
 * Holds one tuning box's sprite, label and collider; Start and Update are empty.
 */
using UnityEngine;

public class UITuneBox : MonoBehaviour {

    //튜닝 박스
    public UISprite m_TuneSprite;
    //튜닝 래벨
    public UILabel m_TuneLabel;

    public Collider m_Collider;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
