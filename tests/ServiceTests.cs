// The services and settings: Facebook panel, leaderboard text, sound.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ServiceTests
{
	// What the game logs while running that command
	static string Log(Game game, string line)
	{
		// The writer is swapped only for this one command and put back in finally, so a failing
		// command still leaves later output on the real console.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			game.Run(line);
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void FacebookPanelLogsInSharesInvitesAndLogsOut()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// Login is forced to fail first, so the panel must keep its login button showing.
			game.Run("add LobbyController/Facebook FacebookManager", "set FB.m_LoginFails true");
			Assert.Contains("Facebook login failed", Log(game, "call FacebookManager Login"));
			Assert.Equal("True", game.Get("FacebookManager.m_UIButton_Login.gameObject.activeSelf"));

			game.Run("set FB.m_LoginFails false", "call FacebookManager Login");
			// After a successful login, both the name label and the profile texture are expected
			// to carry the machine's user name.
			Assert.Equal(Environment.UserName, game.Labels("m_UILabel_UserName")[0]);
			Assert.Equal(Environment.UserName, game.Get("FacebookManager.m_UITexture_Profile.mainTexture"));
			Assert.Equal("False", game.Get("FacebookManager.m_UIButton_Login.gameObject.activeSelf"));
			Assert.Equal("True", game.Get("FacebookManager.m_UIButton_Logout.gameObject.activeSelf"));

			// A screenshot file is written into the persistent data folder before Share runs, and
			// the success log is expected with that file present.
			File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "ScreenShot.png"), new byte[] { 137, 80, 78, 71 });
			Assert.Contains("ShareLink success!", Log(game, "call FacebookManager Share"));
			Assert.Contains("FB.AppRequest", Log(game, "call FacebookManager Invite"));

			game.Run("call FacebookManager LogOut");
			Assert.Equal("True", game.Get("FacebookManager.m_UIButton_Login.gameObject.activeSelf"));
		}
	}

	[Fact]
	public void LeaderBoardTextIsReadFromItsSheetCellAndKept()
	{
		using (Game game = new Game())
		{
			string sheet = Path.Combine(Application.persistentDataPath, "board.tsv");
			// Tab-separated with a header row; the expected text is the score cell of the second
			// data row, kept unchanged with its suffix.
			File.WriteAllText(sheet, "rank\tname\tscore\n1\tAnn\t900\n2\tBob\t750 pts\n");
			Environment.SetEnvironmentVariable("GOSHEETS_SOURCE", sheet);
			try
			{
				game.EnterLobby();
			}
			finally
			{
				// Clearing the variable in finally keeps later tests in the same process from
				// reading this sheet.
				Environment.SetEnvironmentVariable("GOSHEETS_SOURCE", null);
			}
			Assert.Equal("750 pts", game.Get("LeaderBoardCheck.m_LeaderBoard"));
			Assert.Equal("750 pts", PlayerPrefs.GetString("LeaderBoard"));
			// The access day is compared in the current culture's short date pattern.
			Assert.Equal(DateTime.Today.ToString("d"), PlayerPrefs.GetString("AccessDay"));
		}
	}

	[Fact]
	public void SoundSettingsStopTheMusicAndAreKept()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			Assert.Equal("Lobby01", game.Get("SoundManager.m_BGM.clip"));
			Assert.Equal("True", game.Get("SoundManager.m_BGM.isPlaying"));
			// Sources are found by their clip's name: another sound takes another source, the same one its own again
			string embelm = game.Run("call SoundManager FindAudioSource Embelm");
			Assert.NotEqual(embelm, game.Run("call SoundManager FindAudioSource effect_ui_button_01"));
			Assert.Equal(embelm, game.Run("call SoundManager FindAudioSource Embelm"));
			game.Run("call SoundManager SetMuteBGM true");
			Assert.Equal("False", game.Get("SoundManager.m_BGM.isPlaying"));
			game.Run("call SoundManager SetMuteBGM false");
			Assert.Equal("True", game.Get("SoundManager.m_BGM.isPlaying"));

			// Turning both switches off stops the music at once; the restart below checks that
			// both settings were kept.
			game.Run("set SoundManager.EnableSoundBGM false", "set SoundManager.EnableSoundEffect false");
			Assert.Equal("False", game.Get("SoundManager.m_BGM.isPlaying"));

			game.Start();
			game.EnterLobby();
			Assert.Equal("False", game.Get("SoundManager.m_BGM.isPlaying"));
			Assert.Equal("False", game.Get("SoundManager.EnableSoundEffect"));

			// A race scene swaps the music clip even while the music is switched off, so the clip
			// is checked apart from isPlaying.
			game.Run("load TrackRace", "frames 2");
			Assert.Equal("Game", game.Get("SoundManager.m_BGM.clip"));
		}
	}
}
