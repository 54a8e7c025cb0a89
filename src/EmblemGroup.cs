/*
 * Keeps two lists of child transforms, emblems and barrels, and switches each set on or off. With
 * playing false the switch happens at once. With playing true a named coroutine does it across
 * frame ends, emblems first and barrels after a second end-of-frame wait. The same lists feed the
 * auto-positioning methods, which drop each item onto Terrain or Barrier geometry below it.
 * GetEmblemsAndBarrels rebuilds both lists, and the other public methods act on whatever the lists
 * currently hold.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EmblemGroup : MonoBehaviour 
{
	public bool m_SetAutoPositionEmblems;
	public float m_EmblemAutoPositionHeight;
	public float m_BarrelAutoPositionHeight;

	public bool m_SetAutoPositionBarrels = true;

	public List<Transform> m_Emblems;
	public List<Transform> m_Barrels;

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void ActiveEmblems(bool playing)
	{
		if (!playing) 
		{
			if(m_Emblems.Count > 0)
			{
				for(int i = 0; i < m_Emblems.Count; i++)
				{
					m_Emblems[i].gameObject.SetActive(true);
				}
			}
			
			if(m_Barrels.Count > 0)
			{
				for(int i = 0; i < m_Barrels.Count; i++)
				{
					m_Barrels[i].gameObject.SetActive(true);
				}
			}
		}
		else 
		{
			// Stopping by the same name first makes repeated calls restart the staggered reveal
			// rather than run several copies. This needs the string overload, since StopCoroutine
			// by name only stops coroutines that were started by name.
			this.StopCoroutine("ActiveObjectPerFrame");
			this.StartCoroutine("ActiveObjectPerFrame");
		}
	}

	/// <summary>
	/// Emblems switch on after the first end-of-frame wait and barrels after a second one. An empty
	/// list skips its wait.
	/// </summary>
	IEnumerator ActiveObjectPerFrame()
	{
		if(m_Emblems.Count > 0)
		{
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < m_Emblems.Count; i++)
			{
				m_Emblems[i].gameObject.SetActive(true);
			}
		}
		
		if(m_Barrels.Count > 0)
		{
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < m_Barrels.Count; i++)
			{
				m_Barrels[i].gameObject.SetActive(true);
			}
		}

		yield return null;
	}
	
	public void InActiveEmblems(bool playing)
	{
		if (!playing) 
		{
			if(m_Emblems.Count > 0)
			{
				for(int i = 0; i < m_Emblems.Count; i++)
				{
					m_Emblems[i].gameObject.SetActive(false);
				}
			}
			
			if(m_Barrels.Count > 0)
			{
				for(int i = 0; i < m_Barrels.Count; i++)
				{
					m_Barrels[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			this.StopCoroutine("InActiveObjectPerFrame");
			this.StartCoroutine("InActiveObjectPerFrame");
		}
	}

	IEnumerator InActiveObjectPerFrame()
	{
		if(m_Emblems.Count > 0)
		{
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < m_Emblems.Count; i++)
			{
				m_Emblems[i].gameObject.SetActive(false);
			}
		}
		
		if(m_Barrels.Count > 0)
		{
			yield return new WaitForEndOfFrame();
			for(int i = 0; i < m_Barrels.Count; i++)
			{
				m_Barrels[i].gameObject.SetActive(false);
			}
		}
		yield return null;
	}

	public void SetEmblemPosition()
	{
		if(m_SetAutoPositionEmblems)
		{
			if(m_Emblems != null)
			{
				if(m_Emblems.Count > 0)
				{
					for(int i = 0; i < m_Emblems.Count; i++)
					{
						// The ray starts 5 units above the item along its own up axis and points
						// back down that axis, so an item sunk up to 5 units still finds the
						// surface.
						Vector3 rayStart = m_Emblems[i].transform.position + m_Emblems[i].transform.up * 5.0f;
						
						Ray ray = new Ray(rayStart, -m_Emblems[i].transform.up);
						RaycastHit hit = new RaycastHit();
						// Only colliders on the Terrain and Barrier layers can stop the ray. The
						// shifts bind tighter than the OR, giving one bit per layer.
						int layermask = 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("Barrier");
						
						if(Physics.Raycast(ray, out hit, Mathf.Infinity, layermask))
						{
							// Both tags get the same placement: the hit point raised by the height
							// in world y, not along the item's up axis. A hit on an object with
							// any other tag leaves the item where it was.
							if(hit.transform.tag == "Barrier")
							{
								Vector3 hitPoint = hit.point;
								hitPoint.y += m_EmblemAutoPositionHeight;
								m_Emblems[i].position = hitPoint;
							}
							else if(hit.transform.tag == "Terrain")
							{
								Vector3 groundPoint = hit.point;
								groundPoint.y += m_EmblemAutoPositionHeight;
								m_Emblems[i].position = groundPoint;
							}
						}
					}
				}
			}
		}
	}

	public void SetBarrelPosition()
	{
		if(m_SetAutoPositionBarrels)
		{
			if(m_Barrels != null)
			{
				if(m_Barrels.Count > 0)
				{
					for(int i = 0; i < m_Barrels.Count; i++)
					{
						Vector3 rayStart = m_Barrels[i].transform.position + m_Barrels[i].transform.up * 5.0f;
						
						Ray ray = new Ray(rayStart, -m_Barrels[i].transform.up);
						RaycastHit hit = new RaycastHit();
						int layermask = 1 << LayerMask.NameToLayer("Terrain") | 1 << LayerMask.NameToLayer("Barrier");
						
						if(Physics.Raycast(ray, out hit, Mathf.Infinity, layermask))
						{
							if(hit.transform.tag == "Barrier")
							{
								Vector3 hitPoint = hit.point;
								hitPoint.y += m_BarrelAutoPositionHeight;
								m_Barrels[i].position = hitPoint;
							}
							else if(hit.transform.tag == "Terrain")
							{
								Vector3 groundPoint = hit.point;
								groundPoint.y += m_BarrelAutoPositionHeight;
								m_Barrels[i].position = groundPoint;
							}
						}
					}
				}
			}
		}
	}

	public void GetEmblemsAndBarrels()
	{
		if(m_Emblems != null)
		{
			// Clear empties the old list objects too, so any other holder of those references sees
			// them empty.
			m_Emblems.Clear();
		}
		if(m_Barrels != null)
		{
			m_Barrels.Clear();
		}
		m_Emblems = new List<Transform> ();
		m_Barrels = new List<Transform> ();
		
		// The result includes this object's own transform and, by default, skips children on
		// inactive GameObjects. A transform that passes both tests lands in both lists.
		Transform[] childs = this.transform.GetComponentsInChildren<Transform> ();
		if (childs.Length > 0) 
		{
			for (int i = 0; i < childs.Length; i++) 
			{
				if(childs[i].tag == "Emblem" && childs[i].GetComponent<Collider>() != null)
				{
					m_Emblems.Add(childs[i]);
				}
				if(childs[i].GetComponent<BarrelControll>() != null)
				{
					m_Barrels.Add(childs[i]);
				}
			}
		}
	}
}
