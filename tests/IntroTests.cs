// The intro scene: start-up and entering the lobby, run from the host.
using System.Globalization;
using System.IO;
using Xunit;

public class IntroTests
{
	// Start-up: no save file yet: the start goes on, the touch prompt shows after
	// m_WaitTouchDealy (3 s) and the language comes from the machine; with a save the saved language stays, with an
	// unreadable one it comes from the machine again.
	[Fact]
	public void StartUpShowsTheTouchPromptAndTakesTheMachineLanguageOnlyWithoutASave()
	{
		// The UI culture is process-wide state for the later tests, so it is restored in the
		// finally.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			// A ja-JP machine gives the language "jp".
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			using (Game game = new Game())
			{
				// 2.9 s and then 0.2 s more bracket the 3 s delay: hidden at 2.9 s, shown at 3.1
				// s.
				game.Run("seconds 2.9");
				Assert.Equal("False", game.Get("IntroController.m_TouchObject.activeSelf"));
				game.Run("seconds 0.2");
				Assert.Equal("True", game.Get("IntroController.m_TouchObject.activeSelf"));
				Assert.Equal("True", game.Get("IntroController.m_TouchLabel.gameObject.activeSelf"));
				Assert.Equal("jp", game.Get("DefaultInfo.m_Language"));

				// Entering the lobby writes the save, so the next start finds one.
				game.Run("call IntroController LoadLobbyScene", "frames 10");
				// The machine now says ko-KR, but the saved "jp" must win.
				CultureInfo.CurrentUICulture = new CultureInfo("ko-KR");
				game.Start();
				game.Run("seconds 3.2");
				Assert.Equal("True", game.Get("IntroController.m_TouchObject.activeSelf"));
				Assert.Equal("jp", game.Get("DefaultInfo.m_Language"));

				// a save that can't be read is no save
				File.WriteAllBytes(Path.Combine(game.Folder, "SaveData", "data"), new byte[] { 1, 2, 3 });
				// The machine is still ko-KR, so "kr" proves the unreadable save was ignored.
				game.Start();
				game.Run("seconds 3.2");
				Assert.Equal("True", game.Get("IntroController.m_TouchObject.activeSelf"));
				Assert.Equal("kr", game.Get("DefaultInfo.m_Language"));
			}
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	// Entering the lobby: LoadLobbyScene counts the logins (same day +1, another day 1, total +1), saves and loads "Lobby".
	[Fact]
	public void EnteringTheLobbyCountsLoginsAndSavesThem()
	{
		using (Game game = new Game())
		{
			// First login on a fresh save.
			Assert.Contains("scene Lobby loaded", game.Run("seconds 4", "call IntroController LoadLobbyScene", "frames 10"));
			game.Start();
			game.Run("seconds 4", "call IntroController LoadLobbyScene", "frames 10");
			// Second login on the same day: the count goes from 1 to 2.
			Assert.Equal("2", game.Get("GameManager.UserInfo.m_LoginCount"));

			game.Start();
			// The last login is moved to a past day before the call, so this login counts as a new
			// day.
			game.Run("seconds 4", "set GameManager.UserInfo.m_LastLoginTime \"2020-01-01T10:00:00\"", "call IntroController LoadLobbyScene", "frames 10");
			game.Start();
			// The restart proves the counts were saved: a new day sets the count back to 1, while
			// the total still grows, to 3.
			Assert.Equal("1", game.Get("GameManager.UserInfo.m_LoginCount"));
			Assert.Equal("3", game.Get("GameManager.UserInfo.m_TotalLoginCount"));
		}
	}
}
