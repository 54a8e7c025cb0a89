/*
 * Singleton component that holds the game UI frame, which GameUI reads and replaces without any
 * checks on the value.
 */
using UnityEngine;

/// <summary>
/// UIの見た目のコントロールを行う
/// </summary>
public class UIController : SingletonMonoBehaviour<UIController>
{
    private UI_Frame_Game m_GameUI;

    public UI_Frame_Game GameUI
    {
        get { return m_GameUI; }
        set { m_GameUI = value; }
    }

    private void GameUINull()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
