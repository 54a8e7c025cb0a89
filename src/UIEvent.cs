using UnityEngine;

public class UIEvent : MonoBehaviour
{

    public bool m_isOn;
    public LobbyController m_LobbyControll;
	// Use this for initialization
	public virtual void Start ()
	{
	    m_isOn = false;

	}

    public virtual void Init()
    {
   
    }

	public virtual void OnEvent ()
	{

	}

    public virtual void OffEvent()
    {
    }

	// Update is called once per frame
	public virtual void Update ()
	{

	}

    public virtual void SelectItem(Transform select)
    {

    }
}
