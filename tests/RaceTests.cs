// The game scenes (track race, track events, infinity race, trajectory jump, test scene) and the race rules they rest on, played through the host.
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	// The block groups in order and their weights (a zero-weight Loop), in place of the host's
	static readonly string[] Infinity =
	{
		"set TrackManager.m_TrackOder [1,9]",
		"set TrackManager.m_TrackSelectList [{\"m_TrackLists\":[{\"m_TrackListName\":\"Start\",\"m_SelectPercent\":1}]},"
			+ "{\"m_TrackLists\":[{\"m_TrackListName\":\"Straight\",\"m_SelectPercent\":1},{\"m_TrackListName\":\"Jump\",\"m_SelectPercent\":2},"
			+ "{\"m_TrackListName\":\"Loop\",\"m_SelectPercent\":0}]}]",
	};

	// Loads the scene, sets its scene values, runs its start animation to the end: the race is on
	static void Race(Game game, string scene, params string[] scenery)
	{
		game.Run("load " + scene);
		// Scene values go in before the start animation ends, so they hold from the race's first
		// frame.
		game.Run(scenery);
		game.Run("frames 2", "anim UI_StartAnim AnimEnd", "frames 2");
	}

	// Airborne, the flip button held for that many frames, landed: the score label once it has counted up
	static string Stunt(Game game, int frames)
	{
		// With no wheel grounded, FlipControl turns the car. One frame first lets the game see it
		// airborne before the press.
		game.Run("set VehicleParent.groundedWheels 0", "frames 1", "call GameController PressFlip", "frames " + frames,
			"call GameController ReleaseFlip", "set VehicleParent.groundedWheels 4", "seconds 2");
		return game.Labels("UI_ScoreLabel_Main")[0];
	}

	static string[] Blocks(Game game)
	{
		// The list prints as "[a, b]", so a block name containing ", " would be split.
		return game.Get("TrackManager.m_TrackList").Trim('[', ']').Split(", ");
	}

	static float Number(Game game, string path)
	{
		// Invariant, so "0.5" reads the same on any machine culture.
		return float.Parse(game.Get(path), CultureInfo.InvariantCulture);
	}

	[Fact]
	public void TrackRaceFromTheLobbyScoresAStuntAndSavesTheBestScoreAtTimeUp()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		try
		{
			// on a machine that writes decimals with a comma the race still reads the tables' dotted ratios
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			using (Game game = new Game())
			{
				game.EnterLobby();
				game.Run("call LobbyController LoadGameStage", "seconds 5", "frames 2", "anim UI_StartAnim Playing", "frames 1");
				// During the start animation the controls are hidden.
				Assert.Equal("False", game.Get("UI_Frame_Game.UI_Controll_LeftButton.activeSelf"));
				game.Run("anim UI_StartAnim AnimEnd", "frames 2", "press UI_Controll_LeftButton true");
				Assert.Equal("-0.25", game.Get("VehicleParent.steerInput"));
				game.Run("press UI_Controll_LeftButton false");

				// 31 frames of a screw (0.2 rad each) land 4.8 degrees off: 62 points x 1.5 x 1.2 (level 1, car stunt 10 x 0.02)
				Assert.Equal("111", Stunt(game, 31));

				game.Run("key Escape");
				Assert.Contains("Paused. Leave the race?", game.Labels("m_MessageLabel"));
				// Pause slows time to 0.001, not 0.
				Assert.Equal("0.001", game.Get("Time.timeScale"));
				game.Run("key Escape");
				Assert.Equal("1", game.Get("Time.timeScale"));

				game.Run("seconds 60");
				// Sixty seconds empty the time bar and start the end animation.
				Assert.Equal("0", game.Get("UI_Frame_Game.UI_TimeBar.fillAmount"));
				Assert.Equal("True", game.Get("UI_Frame_Game.UI_EndAnim.gameObject.activeSelf"));
				game.Run("anim UI_EndAnim AnimEnd", "frames 5");
				Assert.Equal("Result", Engine.SceneName);
				// The race score goes to the leaderboard and, after the restart, is the saved
				// best.
				Assert.Equal(111, Singleton<GooglePlayManager>.Instance.m_LeaderBoardScore);

				game.Start();
				game.EnterLobby();
				Assert.Equal("111", game.Get("GameManager.BestSocre"));
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void TrackEventsChangeTheRaceAndTimedOnesEnd()
	{
		using (Game game = new Game())
		{
			Race(game, "TrackRace");
			// SteerLock with a remove time of 1 hides the right button; 1.1 s later it is back.
			game.Run("trigger CarEventReciever EventEnter SteerLock.m_EventRemoveTime=1", "frames 1");
			Assert.Equal("False", game.Get("UI_Frame_Game.UI_Controll_RightButton.activeSelf"));
			game.Run("seconds 1.1");
			Assert.Equal("True", game.Get("UI_Frame_Game.UI_Controll_RightButton.activeSelf"));

			game.Run("trigger CarEventReciever EventEnter FlipEvent.m_Flip=\"Windmill\"", "trigger CarEventReciever EventEnter MultipleScore.m_Multiple=2",
				"set VehicleParent.groundedWheels 0", "frames 2");
			Assert.Equal("True", game.Get("UI_Frame_Game.UI_Controll_FlipButtonX.activeSelf"));
			Assert.Equal("True", game.Get("UI_Frame_Game.UI_MultipleGroup.activeSelf"));

			// A stunt block takes the flip button away. Leaving with RemoveEvent drops the
			// multiplier.
			game.Run("trigger CarEventReciever EventEnter StuntBlock.m_StuntBlock=true", "trigger CarEventReciever EventExit RemoveEvent.m_RemoveMultipleScore=true", "frames 2");
			Assert.Equal("False", game.Get("UI_Frame_Game.UI_Controll_FlipButtonX.activeSelf"));
			Assert.Equal("False", game.Get("UI_Frame_Game.UI_MultipleGroup.activeSelf"));

			game.Run("trigger CarEventReciever EventEnter BoostEvent.m_BoostOffTime=0.5", "frames 1");
			Assert.Equal("True", game.Get("VehicleParent.boostButton"));
			game.Run("seconds 0.6");
			// Boost turns itself off after its 0.5 s.
			Assert.Equal("False", game.Get("VehicleParent.boostButton"));

			// a follower keeps to the car's x (right) or y (up), frame after frame
			game.Run("trigger CarEventReciever EventEnter FollowTarget.m_FollowRight=true", "set GameController.m_UserCar.position {\"x\":5,\"y\":3,\"z\":0}", "frames 2");
			// Following right copies only x; the follower's y stays 0.
			Assert.Equal("(5.0, 0.0, 0.0)", game.Get("FollowTarget.m_FollowObject.position"));
			game.Run("trigger CarEventReciever EventEnter FollowTarget.m_FollowUp=true", "set GameController.m_UserCar.position {\"x\":0,\"y\":7,\"z\":0}", "frames 2");
			// Following up adds y, keeping the x of 5.
			Assert.Equal("(5.0, 7.0, 0.0)", game.Get("FollowTarget.m_FollowObject.position"));

			// an emblem toggler of up to 3 groups turns on 3 at 5 %, 2 at 22.5 %, else its minimum of 1
			game.Run("add TrackRace/G1 EmblemGroup", "add TrackRace/G2 EmblemGroup", "add TrackRace/G3 EmblemGroup",
				"add TrackRace/Toggle EmblemToggler.m_TurnOnMaximumCount=3 EmblemToggler.m_EmblemGroups=[\"@G1\",\"@G2\",\"@G3\"]");
			// At 22.5 % a call, 100 calls without a 2 happen with a chance of 0.775^100, under
			// 1e-11.
			Assert.Contains("SpawnEmblem = 2", game.Run(Enumerable.Repeat("call GameController SpawnEmblem @Toggle", 100).ToArray()));
		}
	}

	[Fact]
	public void InfinityRaceSpawnsBlocksAsTheCarPassesAndResetPutsTheCarBack()
	{
		using (Game game = new Game())
		{
			Race(game, "InfinityRace", Infinity);
			Assert.Equal(3, Blocks(game).Length);

			game.Run("add @Start(Clone)/Respawn InfinityWayPoint.m_RespawnPoint=true", "set TrackManager.m_TrackList.0.m_WayPointCreater.m_WayPointList [\"@Respawn\"]",
				"trigger CarEventReciever EventEnter TargetSelect.m_Target=\"@Start(Clone)\"", "frames 2");
			// Passing the Start block spawns one more: 3 -> 4.
			Assert.Equal(4, Blocks(game).Length);

			game.Run("set GameController.m_UserCar.position {\"x\":0,\"y\":0,\"z\":500}", "click UI_ResetButton", "frames 2");
			Assert.Equal("(0.0, 2.0, 0.0)", game.Get("GameController.m_UserCar.position"));
		}
	}

	[Fact]
	public void TrajectoryJumpCarriesTheCarAlongTheArcAndFreesIt()
	{
		using (Game game = new Game())
		{
			Race(game, "TrackRace", "add TrackRace/Jump TrajectoryMove", "set TrajectoryMove.m_MoveEndPoint.position {\"x\":0,\"y\":0,\"z\":40}");
			game.Run("call TrajectoryMove TrajectoryStart @Car01(Clone)", "seconds 4");
			// on a 45-degree arc over 40, 14 along it is 14 x (40 - 14) / 40 = 9.1 high
			Assert.Equal("(0.0, 9.1, 14.0)", game.Get("GameController.m_UserCar.position"));
			game.Run("seconds 10");
			// At the end the car is let go: no car is left on the trajectory.
			Assert.Equal("(0.0, 0.2, 39.8)", game.Get("GameController.m_UserCar.position"));
			Assert.Equal("null", game.Get("TrajectoryMove.m_MoveTrajectory.0.m_Car"));

			// a car beside the start point flies the same arc beside it
			game.Run("set GameController.m_UserCar.position {\"x\":3,\"y\":1,\"z\":0}", "call TrajectoryMove TrajectoryStart @Car01(Clone)", "seconds 14");
			// The start offset of x 3 and y 1 is kept along the whole arc (1 + 0.2).
			Assert.Equal("(3.0, 1.2, 39.8)", game.Get("GameController.m_UserCar.position"));
		}
	}

	// The test scene: the volume, the designer's flip ratios, and its race (TEST mode) back to play after a reset
	[Fact]
	public void GameTesterSetsTheVolumeItsFlipRatiosAndResets()
	{
		using (Game game = new Game())
		{
			game.Run("load TrackRace", "frames 1", "add TrackRace/Tester GameTester.m_Volume=0.25 GameTester.m_FlipRatioX=[{\"m_Angle\":20,\"m_Ratio\":2}]");
			Assert.Equal("0.25", game.Get("AudioListener.volume"));
			game.Run("call GameTester addActionPoint");
			// addActionPoint copies the tester's X ratios into GameManager.
			Assert.Equal("[{m_Angle=20, m_Ratio=2}]", game.Get("GameManager.FlipPointRatioX"));

			game.Run("frames 1", "anim UI_StartAnim AnimEnd", "frames 2", "set GameManager.GameMode \"TEST\"", "click UI_ResetButton", "frames 2");
			// In TEST mode, the reset puts the race back to PLAY.
			Assert.Equal("PLAY", game.Get("GameController.m_GameState"));
		}
	}

	// 0.2 rad a frame: 30 frames of a windmill land 16 degrees off (ratio 1), 31 of a tornado face the way (1.5),
	// 16 of a screw or a windmill land upside down: nothing
	[Theory]
	[InlineData("Windmill", 30, "72")]
	[InlineData("Tornado", 31, "111")]
	[InlineData("Screw", 16, "0")]
	[InlineData("Windmill", 16, "0")]
	public void StuntScoresByLandingAnglePerAxis(string flip, int frames, string score)
	{
		using (Game game = new Game())
		{
			Race(game, "TrackRace");
			game.Run("set FollowAI.target \"@Goal\"", "set FollowAI.target.position {\"x\":0,\"y\":0,\"z\":100}",
				"trigger CarEventReciever EventEnter FlipEvent.m_Flip=\"" + flip + "\"");
			Assert.Equal(score, Stunt(game, frames));
		}
	}

	[Fact]
	public void EmblemsScoreWithComboAndInTheMultiplierZone()
	{
		using (Game game = new Game())
		{
			Race(game, "TrackRace");
			game.Run("trigger CarEventReciever Emblem", "frames 1");
			// One emblem is no combo yet; the second starts one.
			Assert.Equal("False", game.Get("UI_Frame_Game.UI_ComboGroup.activeSelf"));
			game.Run("trigger CarEventReciever Emblem", "frames 1");
			Assert.Equal("True", game.Get("UI_Frame_Game.UI_ComboGroup.activeSelf"));
			// outside a zone an emblem scores only its combo: (50 x 1 + 50 x 2) x 1.2 once the combo time is over
			game.Run("seconds 3.5");
			Assert.Equal("False", game.Get("UI_Frame_Game.UI_ComboGroup.activeSelf"));
			Assert.Equal("180", game.Labels("UI_ScoreLabel_Main")[0]);

			// in a x2 zone: 2 x 100 x 1.2, and the new combo's 60
			game.Run("trigger CarEventReciever EventEnter MultipleScore.m_Multiple=2", "frames 1", "trigger CarEventReciever Emblem", "seconds 4");
			Assert.Equal("480", game.Labels("UI_ScoreLabel_Main")[0]);
		}
	}

	[Fact]
	public void ALapCountsOnceEveryCheckPointWasPassed()
	{
		using (Game game = new Game())
		{
			Race(game, "TrackRace", "add TrackRace/m_Track/Waypoints/CP1 VehicleWaypoint", "add TrackRace/m_Track/Waypoints/CP2 VehicleWaypoint",
				"add TrackRace/m_Track/Waypoints WayPointCreater.m_LapCheckPointList=[\"@CP1\",\"@CP2\"]");
			const string LapCheck = "trigger CarEventReciever EventEnter LapCountCheck.m_CheckLap=true";
			// Each trigger enters the checkpoint with a VehicleParent, which is what the waypoint
			// counts.
			game.Run("trigger @CP1 Untagged VehicleParent", LapCheck);
			Assert.Equal("1", game.Get("GameManager.CurrLap"));
			game.Run("trigger @CP2 Untagged VehicleParent", LapCheck);
			Assert.Equal("2", game.Get("GameManager.CurrLap"));
			game.Run(LapCheck);
			// A lap check with no new checkpoint passed leaves the lap as it was.
			Assert.Equal("2", game.Get("GameManager.CurrLap"));
		}
	}

	[Fact]
	public void TimerBarRunsDownAndADrumTakesItsTimeOnce()
	{
		using (Game game = new Game())
		{
			Race(game, "InfinityRace", Infinity.Concat(new[] { "add TrackManager/Barrel BarrelControll.m_DestroyTime=0.5" }).ToArray());
			game.Run("set TimeManager.DrumSubtractTime -3", "seconds 30");
			// 30 of 60 s gone: the bar is at half.
			Assert.Equal(0.5f, Number(game, "UI_Frame_Game.UI_TimeBar.fillAmount"), 2);
			float before = Number(game, "TimeManager.TotalTime");
			// Two collisions take the drum's 3 s only once; the other 0.04 is the two frames run.
			game.Run("collide BarrelControll CarWay", "frames 1", "collide BarrelControll CarWay", "frames 1");
			Assert.Equal(before - 3.04f, Number(game, "TimeManager.TotalTime"), 2);
			Assert.Equal((before - 3.04f) / 60f, Number(game, "UI_Frame_Game.UI_TimeBar.fillAmount"), 3);
			game.Run("seconds 0.6");
			// The drum turns off after its destroy time of 0.5 s.
			Assert.Equal("False", game.Get("BarrelControll.gameObject.activeSelf"));
		}
	}

	[Fact]
	public void BlocksSpawnByWeightInTheirGroupsNeverTwiceInARow()
	{
		using (Game game = new Game())
		{
			Race(game, "InfinityRace", Infinity.Concat(new[] { "set TrackManager.m_FrontSpawnCount 8" }).ToArray());
			string[] blocks = Blocks(game);
			// Start plus the 8 front blocks.
			Assert.Equal(9, blocks.Length);
			Assert.Equal("Start(Clone)", blocks[0]);
			Assert.DoesNotContain("Loop(Clone)", blocks);
			// The check starts after Start, which has a group of its own.
			for (int i = 2; i < blocks.Length; i++)
				Assert.NotEqual(blocks[i - 1], blocks[i]);
			Assert.Equal("[0, 1]", game.Get("TrackManager.m_TrackOder"));
		}
	}

	[Fact]
	public void PassingALinkRefreshesTheCarsWayPointsAndTheCarFollowsThem()
	{
		using (Game game = new Game())
		{
			Race(game, "InfinityRace", Infinity);
			game.Run("add @Start(Clone)/W1 InfinityWayPoint", "add @Start(Clone)/W2 InfinityWayPoint.m_Radius=1", "add @Start(Clone)/W3 InfinityWayPoint",
				"add @Start(Clone)/R InfinityWayPoint.m_UseWayPoint=false InfinityWayPoint.m_RespawnPoint=true",
				"set TrackManager.m_TrackList.0.m_WayPointCreater.m_WayPointList [\"@W1\",\"@W2\",\"@R\",\"@W3\"]",
				"set GameController.m_UserCar.position {\"x\":0,\"y\":0,\"z\":5}",
				"trigger CarEventReciever EventEnter TargetSelect.m_Target=\"@Start(Clone)\"", "frames 3");
			// A point with m_UseWayPoint false goes only to the respawn list; the rest keep their
			// order.
			Assert.Equal("[W1, W2, W3]", game.Get("CarWay.m_WayPointList"));
			Assert.Equal("[R]", game.Get("CarWay.m_ReSpawnPointList"));
			// 5 from the car: within W1's radius of 10, not W2's of 1
			Assert.Equal("W2", game.Get("CarWay.targetWaypoint"));
		}
	}
}
