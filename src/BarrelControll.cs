/*
 * Controls a barrel that hides itself m_DestroyTime seconds after being hit, in the two Infinity
 * game modes, and can be restored with Reset. In InfinityRace, the first contact with any CarWay
 * starts the countdown. The first contact with the player's CarWay (m_UseAI false) adds a time
 * penalty to TimeManager. Both first contacts are tracked by flags that only Reset clears. Start
 * must run before Reset, because Reset does nothing until the transform is cached.
 */
using UnityEngine;
using System.Collections;

public class BarrelControll : MonoBehaviour {
          
	Transform m_transform;
    public float m_DestroyTime;
    Vector3 m_StartPosition;
    /// <summary>
    /// Set on the first CarWay hit in race mode, so later hits do not restart the countdown.
    /// </summary>
    bool m_Tag;
	/// <summary>
	/// Set when the player's car first hits, so the penalty is added once per activation.
	/// </summary>
	bool m_TagUser;

    public float m_AlphaOutSpeed;

	// Use this for initialization
	void Start () {
		m_transform = this.transform;
        m_StartPosition = m_transform.position;
        m_Tag = false;
		m_TagUser = false;
	}

    public void Reset() {
        // A Reset before Start has cached the transform leaves the barrel untouched.
        if (m_transform == null) {
            return;
        }
        // Stops a countdown left from an earlier hit, so the restored barrel is not hidden by it.
        StopCoroutine("DestroyObject");
        m_transform.gameObject.SetActive(true);
        m_Tag = false;
        m_TagUser = false;
        m_transform.position = m_StartPosition;
    }

    void OnCollisionEnter(Collision col){
        if (GameManager.Instance.GameMode == GameManager.GameModeSelector.InfinityVersus) {
            if (col.transform.GetComponent<FollowAI> ()) {
                if (col.transform.GetComponent<FollowAI>().m_UseAI == false) {
                    // In versus mode, every hit by a non-AI FollowAI restarts the countdown, so
                    // the barrel hides m_DestroyTime seconds after the last such hit.
                    StopCoroutine ("DestroyObject");
                    StartCoroutine ("DestroyObject", m_DestroyTime);
                }
            }
        }
        if (GameManager.Instance.GameMode == GameManager.GameModeSelector.InfinityRace) {
            if (col.transform.GetComponent<CarWay>()) {
                if (m_Tag == false) {
                    m_Tag = true;
                    StopCoroutine("DestroyObject");
                    StartCoroutine("DestroyObject", m_DestroyTime);
                }
            }
            if (col.transform.GetComponent<CarWay>()) {
                if (col.transform.GetComponent<CarWay>().m_UseAI == false && m_TagUser == false) {
                    m_TagUser = true;
                    float drum = SingletonMonoBehaviour<TimeManager>.Instance.DrumSubtractTime;
                    // Makes the value positive: -2 becomes 2, so MinusTime only grows.
                    if (drum < 0) {
                        drum *= -1;
                    }
                    SingletonMonoBehaviour<TimeManager>.Instance.MinusTime += drum;
                }
            }
        }
    }

    IEnumerator DestroyObject (float time){
        yield return new WaitForSeconds (time);
        m_transform.gameObject.SetActive(false);
    }


}
