/*
 * Keeps one leaderboard text alive across scenes and refetches a sheet cell when the saved date is
 * not today or a cached text is empty. Otherwise it reuses the text saved in PlayerPrefs.
 * OnLBCheck asks sheets for the cell, and OnCheck stores the result.
 */
using System;
using UnityEngine;

/// <summary>
/// リーダーボードの最新状況を取ってくる
/// </summary>
public class LeaderBoardCheck : SingletonMonoBehaviour<LeaderBoardCheck>
{
    public string m_LeaderBoard;

    public GoSheets sheets;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);

        // A missing key returns an empty string, so the first launch takes the refresh branch.
        string access = PlayerPrefs.GetString("AccessDay");

        //最後に見たのが今日ではなかった場合、更新する 初めてのアクセスもここに該当する
        if (access != DateTime.Today.ToString("d"))
        {
            //リーダーボードを更新
            OnLBCheck();

            //日付を記憶
            PlayerPrefs.SetString("AccessDay", DateTime.Today.ToString("d"));
        }
        else if (m_LeaderBoard == string.Empty)
        {
            OnLBCheck();
        }
        //最後に見たのが今日だった場合、プレイヤーに表示する用のテキストが空なら、毎回チェック
        else if (PlayerPrefs.GetString("LeaderBoard") == string.Empty)
        {
            OnLBCheck();
        }
        else
        {
            this.m_LeaderBoard = PlayerPrefs.GetString("LeaderBoard");
        }
    }

    public void OnLBCheck()
    {
        // OnCheck receives the cell's value as its last argument.
        sheets.GetCell("https://docs.google.com/spreadsheets/d/SPREADSHEET_ID/export?format=tsv&id=SPREADSHEET_ID&gid=SHEET_GID", 2, 2, new Action<string, int, int, string>(OnCheck));
    }

    //リーダーボードの上から3番目を表示する 更新するのは1日に一回だけ
    private void OnCheck
    (
        string url = "",
        int column = 2,
        int row = 3,
        string value = ""
    )
    {
        // Saving it lets a later same-day Awake load it without refetching.
        this.m_LeaderBoard = value;
        PlayerPrefs.SetString("LeaderBoard", value);
    }
}
