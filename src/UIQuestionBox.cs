/*
 * Holds the data for one question box and whether it is selected.
 */
using UnityEngine;

public class UIQuestionBox : MonoBehaviour {

    public Transform m_QuestionBox = null;

    public Vector3 m_OriginScale;

    public bool m_Selected = false;
    public RewardItemBox m_ItemBox;
}
