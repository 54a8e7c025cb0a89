/*
 * Hides emblem groups when the scene starts and, on request, shows a set of them. Both paths call
 * each group's InActiveEmblems or ActiveEmblems by name through that group's StartCoroutine with
 * false, the argument that picks the same-frame branch of those methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmblemToggler : MonoBehaviour 
{
	public bool m_ConnectMultipleScore;
	public bool m_TurnOffMultipleValue = false;
	public bool m_TurnOnMultipleValue = true;

	
	public MultipleScore m_ConnectMultipleTarget;
	public List<EmblemGroup> m_EmblemGroups = new List<EmblemGroup>();
	
	public float m_TurnOnPercent = 1.0f;
	
	public int m_TurnOnMaximumCount = 1;
	
	public float m_TurnOnMaximumPercent = 5.0f;
	
	public int m_TurnOnMinimumCount = 1;
	
	public float m_TurnOnMinimumPercent = 40.0f;
	
	[HideInInspector]
	public int m_SapwnLap = -1;

	// Use this for initialization
	void Start () 
	{
		TurnOffEmblem();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void TurnOffEmblem()
	{
		if(m_EmblemGroups != null)
		{
			if(m_EmblemGroups.Count > 0)
			{
				for(int i = 0; i < m_EmblemGroups.Count; i++)
				{
					m_EmblemGroups[i].StartCoroutine("InActiveEmblems", false);
				}
			}
		}
	}

	public void TurnOnEmblem(int count)
	{
		if(count > 0)
		{
			List<int> shuffle = new List<int>();
			for(int i = 0; i < count; i++)
			{
				shuffle.Add(i);
			}
			
			int remainingCount = shuffle.Count;
			List<int> randomList = new List<int>();
			
			// Each pass takes a random slot among the remaining ones, records its value, and moves
			// the last remaining value into that slot. The test always holds, so randomList ends
			// with every index from 0 to count-1 once. For count 3, draws 1, 0, 0 give [1, 0, 2].
			for (int i = shuffle.Count - 1; i > -1; i--)
			{
				if (remainingCount - 1 >= i)
				{
					int randomValue = Random.Range(0, remainingCount);
					randomList.Add(shuffle[randomValue]);
					
					if (randomValue != remainingCount)
					{
						shuffle[randomValue] = shuffle[remainingCount - 1];
					}
					remainingCount--;
				}
			}
			
			if(m_EmblemGroups != null)
			{
				if(m_EmblemGroups.Count > 0)
				{
					for(int i = 0; i < m_EmblemGroups.Count; i++)
					{
						m_EmblemGroups[i].StartCoroutine("InActiveEmblems", false);
					}
					// Every group is hidden first, so only the first count groups end up shown,
					// switched on in the drawn order.
					for(int i = 0; i < randomList.Count; i++)
					{
						m_EmblemGroups[randomList[i]].StartCoroutine("ActiveEmblems", false);
					}
				}
			}
		}
	}
}
