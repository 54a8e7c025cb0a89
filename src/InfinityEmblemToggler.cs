/*
 * Collects the EmblemGroup components under this object and has each one rebuild its emblem and
 * barrel lists and snap them to the ground. At Init it shows at most one randomly chosen group.
 * GetEmlemGroup fills the list that Init chooses from.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfinityEmblemToggler : MonoBehaviour 
{
	public List<EmblemGroup> m_EmblemGroupList = new List<EmblemGroup>();

	public float m_TurnOnPercent = 1.0f;

	public void GetEmlemGroup()
	{
		EmblemGroup[] childEmblemGroup = GetComponentsInChildren<EmblemGroup>();
		m_EmblemGroupList.Clear();

		if(childEmblemGroup != null)
		{
			if(childEmblemGroup.Length > 0)
			{
				for(int i = 0; i < childEmblemGroup.Length; i++)
				{
					if(childEmblemGroup[i] != null)
					{
						m_EmblemGroupList.Add(childEmblemGroup[i]);
					}
				}
			}
		}

		if(m_EmblemGroupList != null)
		{
			if(m_EmblemGroupList.Count > 0)
			{
				GetEmblemsAndBarrels();
			}
		}
	}

	public void GetEmblemsAndBarrels()
	{
		if(m_EmblemGroupList != null)
		{
			if(m_EmblemGroupList.Count > 0)
			{
				for(int i = 0; i < m_EmblemGroupList.Count; i++)
				{
					if(m_EmblemGroupList[i] != null)
					{
						m_EmblemGroupList[i].GetEmblemsAndBarrels();
						m_EmblemGroupList[i].SetEmblemPosition();
						m_EmblemGroupList[i].SetBarrelPosition();
					 }
				}
			}
		}
	}

	public void Init(bool playing)
	{
		// Random.value lies in 0 to 1 inclusive, so an m_TurnOnPercent of 1 always shows a group
		// and 0.3 does so on about 30% of calls.
		bool turn = Random.value <= m_TurnOnPercent ? true : false;
		int activeIndex = Random.Range(0, m_EmblemGroupList.Count);
		
		if(turn)
		{
			if(m_EmblemGroupList.Count > 0)
			{
				for(int i = 0; i < m_EmblemGroupList.Count; i++)
				{
					if(i == activeIndex)
					{
						// The group is activated before ActiveEmblems because Unity cannot start a
						// coroutine on an inactive GameObject, and the playing path starts one.
						m_EmblemGroupList[i].gameObject.SetActive(true);

						m_EmblemGroupList[i].ActiveEmblems(playing);
					}
					else
					{
						m_EmblemGroupList[i].InActiveEmblems(playing);
						m_EmblemGroupList[i].gameObject.SetActive(false);
					}
				}
			}
		}
		else
		{
			if(m_EmblemGroupList.Count > 0)
			{
				for(int i = 0; i < m_EmblemGroupList.Count; i++)
				{
					m_EmblemGroupList[i].InActiveEmblems(playing);
					m_EmblemGroupList[i].gameObject.SetActive(false);
				}
			}
		}
	}
}
