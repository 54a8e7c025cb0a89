using UnityEngine;

/// <summary>
/// The game screen's UI (prefab UI/UI_Frame_Game): the references GameController reads
/// </summary>
public class UI_Frame_Game : MonoBehaviour
{
	// Control buttons
	public GameObject UI_Controll_LeftButton;
	public GameObject UI_Controll_RightButton;
	public GameObject UI_Controll_FlipButtonX;
	public GameObject UI_Controll_FlipButtonY;
	public GameObject UI_Controll_FlipButtonZ;
	public GameObject UI_ResetButton;

	// Score
	public UILabel UI_ScoreLabel_Main;
	public UILabel UI_ScoreLabel_Complete;
	public GameObject UI_ScoreLabel_Add;
	public GameObject UI_ScoreLabel_Add2;
	public GameObject UI_Score_MainGroup;
	public GameObject UI_Score_AddGroup;
	public GameObject UI_Score_AddGroup2;

	// Multiple, combo
	public GameObject UI_MultipleLabel;
	public GameObject UI_MultipleGroup;
	public GameObject UI_ComboLabel;
	public GameObject UI_ComboGroup;

	// Start, end animation
	public Animator UI_StartAnim;
	public Animator UI_EndAnim;

	// Time
	public GameObject UI_TimeGroup;
	public UISprite UI_TimeBar;

	// Message box parent
	public Transform m_MessagePopTr;
}
