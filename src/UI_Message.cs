/*
 * Fills a message box and routes its two buttons: Set stores the texts, delegates and depth, and
 * each button asks MessageManager to close the box, then runs its own delegate list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A message box: title, text, OK and (optional) cancel; each button runs its delegates and closes the box.
/// </summary>
public class UI_Message : MonoBehaviour
{
	public UILabel m_TitleLabel;
	public UILabel m_MessageLabel;
	public UIButton m_OKButton;
	public UIButton m_CancelButton;
	public int m_Depth;

	List<EventDelegate> m_OKDelegates;
	List<EventDelegate> m_CancelDelegates;

	public void Set(string title, string text, List<EventDelegate> okDelegates, bool withCancel, List<EventDelegate> cancelDelegates, int depth)
	{
		m_TitleLabel.text = title;
		m_MessageLabel.text = text;
		m_OKDelegates = okDelegates;
		m_CancelDelegates = cancelDelegates;
		m_Depth = depth;

		// onClick is replaced, not appended to, so calling Set again on a reused box leaves one
		// handler per button.
		m_OKButton.onClick = new List<EventDelegate>();
		m_OKButton.onClick.Add(new EventDelegate(this, "OnOK"));
		m_CancelButton.onClick = new List<EventDelegate>();
		m_CancelButton.onClick.Add(new EventDelegate(this, "OnCancel"));
		m_CancelButton.gameObject.SetActive(withCancel);
	}

	public void OnOK()
	{
		// Closing comes first, so the delegates run after MessageManager has taken this box back.
		SingletonMonoBehaviour<MessageManager>.Instance.ClosePop(this);
		EventDelegate.Execute(m_OKDelegates);
	}

	public void OnCancel()
	{
		SingletonMonoBehaviour<MessageManager>.Instance.ClosePop(this);
		EventDelegate.Execute(m_CancelDelegates);
	}
}
