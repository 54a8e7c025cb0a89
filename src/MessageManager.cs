/*
 * Tracks the open message boxes. PopOn instantiates the box prefab under m_MessageParentTr, gives
 * it a depth one above the deepest listed box and lists it. ClosePop and OnClosePopMaxDepth unlist
 * a box and destroy it, while Init destroys every listed box. IsOnMessagePop reports whether any
 * box is still listed.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Message boxes (UI_Message) under m_MessageParentTr, stacked by depth.
/// </summary>
public class MessageManager : SingletonMonoBehaviour<MessageManager>
{
	public Transform m_MessageParentTr;
	string m_MessagePrefab = "UI/UI_Message";		// the message box prefab

	List<UI_Message> m_MessageList = new List<UI_Message>();

	// A new scene: no box open
	public void Init()
	{
		for(int i = 0; i < m_MessageList.Count; i++)
		{
			// A listed box that compares null, because it is already destroyed, is skipped.
			if(m_MessageList[i] != null)
				Destroy(m_MessageList[i].gameObject);
		}
		m_MessageList.Clear();
	}

	public UI_Message PopOn(string title, string text, List<EventDelegate> okDelegates = null, bool withCancel = false, List<EventDelegate> cancelDelegates = null)
	{
		GameObject box = Instantiate(Resources.Load(m_MessagePrefab)) as GameObject;
		box.transform.parent = m_MessageParentTr;
		box.transform.localPosition = Vector3.zero;
		box.transform.localScale = Vector3.one;
		box.SetActive(true);

		// With boxes at depths 1 and 3 the new one gets 4; with none open it gets 1.
		int depth = 1;
		for(int i = 0; i < m_MessageList.Count; i++)
		{
			if(m_MessageList[i].m_Depth >= depth)
				depth = m_MessageList[i].m_Depth + 1;
		}

		UI_Message message = box.GetComponent<UI_Message>();
		message.Set(title, text, okDelegates, withCancel, cancelDelegates, depth);
		m_MessageList.Add(message);
		return message;
	}

	public void ClosePop(UI_Message message)
	{
		m_MessageList.Remove(message);
		if(message != null)
			Destroy(message.gameObject);
	}

	public bool IsOnMessagePop()
	{
		return m_MessageList.Count > 0;
	}

	// Closes the top box
	public void OnClosePopMaxDepth()
	{
		UI_Message top = null;
		for(int i = 0; i < m_MessageList.Count; i++)
		{
			// On equal depths the earlier-listed box is closed, since only a strictly greater
			// depth replaces it.
			if(top == null || m_MessageList[i].m_Depth > top.m_Depth)
				top = m_MessageList[i];
		}
		if(top != null)
			ClosePop(top);
	}
}
