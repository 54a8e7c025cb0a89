// The lobby and its screens, run from the host as a person would use them.
using System;
using System.Linq;
using Xunit;

public class LobbyTests
{
	/// <summary>The text of the newest open message box.</summary>
	public static string Message(Game game)
	{
		// The newest box is the last label; null when no message box is open, as the Escape test
		// relies on.
		return game.Labels("m_MessageLabel").LastOrDefault();
	}

	/// <summary>The game clock (DataManager.GetNowTime) that many seconds ago, as a JSON value for `set`.</summary>
	public static string Ago(Game game, int seconds)
	{
		// The game's own clock is used rather than the machine's, so the offset matches what the
		// game compares against.
		string now = game.Run("call DataManager GetNowTime");
		// "s" gives a sortable date-time without offset; the quotes make it a JSON string for
		// `set`.
		return "\"" + DateTime.Parse(now.Substring(now.IndexOf(" = ") + 3)).AddSeconds(-seconds).ToString("s") + "\"";
	}

	static void BuyCar2(Game game)
	{
		// One step right selects the second car, 1000 gold in the shop test. The frames let each
		// screen settle before the next call.
		game.Run("call LobbyController OpenCarShop", "frames 2", "call UIEvent_CarShop SelectItem @UI_SelectButton_Right", "frames 2", "call UIEvent_CarShop BuyCar", "frames 5");
	}

	// First and returning start: a new player gets the settings table's start values; a returning one gets the saved cars, gold and car back.
	[Fact]
	public void NewPlayerGetsTheStartValuesAndAReturningOneTheSavedOnes()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			Assert.Equal("1500", game.Get("LobbyController.m_GoldLabel.text"));
			Assert.Equal("10", game.Get("LobbyController.m_RubyLabel.text"));
			Assert.Equal("1", game.Get("LobbyController.m_UserLevelLabel.text"));
			Assert.Equal("1", game.Get("LobbyController.m_UserExpSlider.value"));
			Assert.Equal("5", game.Get("LobbyController.m_UserPlayPoint.text"));
			Assert.Equal("3", game.Get("LobbyController.m_CarPlayPoint.text"));
			Assert.Equal("0.5", game.Get("LobbyController.m_UISpriteStatSpeedMax.fillAmount"));
			// Compared as a number to 4 places, since the printed text of a third depends on float
			// formatting.
			Assert.Equal(10f / 30f, float.Parse(game.Get("LobbyController.m_UISpriteStatEmblemCurr.fillAmount")), 4);
			// A level-1 carport holds 2 cars, per the carport pop-up.
			Assert.Equal("2", game.Get("LobbyController.m_UserCarTotalNum.text"));

			BuyCar2(game);
			game.Start();
			game.EnterLobby();
			// 1500 - 1000 = 500 gold, still there after the restart.
			Assert.Equal("500", game.Get("LobbyController.m_GoldLabel.text"));
			// The bought car became the current one, and that was saved.
			Assert.Equal("2", game.Get("LobbyController.m_CurrCarNum.text"));
			Assert.Equal("4", game.Get("LobbyController.m_CarPlayPoint.text"));
			// The left button shows because car 2 is not the first.
			Assert.Equal("True", game.Get("LobbyController.m_SelectCarLeftButton.gameObject.activeSelf"));
		}
	}

	// Switching owned cars: left/right switch the selected car, the buttons hide at the ends, the choice is kept.
	[Fact]
	public void SwitchingCarsMovesTheSelectionAndKeepsIt()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			BuyCar2(game);
			// Right is hidden at the last owned car.
			Assert.Equal("False", game.Get("LobbyController.m_SelectCarRightButton.gameObject.activeSelf"));
			// the car comes in to the center, wherever that stands
			game.Run("set LobbyCarSelection.m_CenterPosTr.position {\"x\":4,\"y\":0,\"z\":0}", "call LobbyController OnSelectCar @UI_SelectButton_Left", "seconds 2");
			Assert.Equal("False", game.Get("LobbyCarSelection.m_Moving"));
			// Checked as printed text, to one decimal.
			Assert.Equal("(3.9, 0.0, 0.0)", game.Get("LobbyCarSelection.m_FirstObject.position"));
			Assert.Equal("1", game.Get("LobbyController.m_CurrCarNum.text"));
			Assert.Equal("False", game.Get("LobbyController.m_SelectCarLeftButton.gameObject.activeSelf"));
			Assert.Equal("True", game.Get("LobbyController.m_SelectCarRightButton.gameObject.activeSelf"));
			// Car 1 has 3 play points, car 2 has 4: the label follows the selection.
			Assert.Equal("3", game.Get("LobbyController.m_CarPlayPoint.text"));

			game.Start();
			game.EnterLobby();
			Assert.Equal("1", game.Get("LobbyController.m_CurrCarNum.text"));
		}
	}

	// Car shop: browse the car shop (price and mark follow the car), a ruby shortage, cancel, buy, then a full carport.
	[Fact]
	public void CarShopShowsPricesRefusesShortagesSellsAndStopsAtAFullCarport()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("call LobbyController OpenCarShop", "frames 2", "call UIEvent_CarShop SelectItem @UI_SelectButton_Right", "frames 2");
			// The second shop car is paid in gold and the third in ruby; the mark follows the pay
			// item.
			Assert.Equal("1000", game.Get("UIEvent_CarShop.m_UIPayLabel.text"));
			Assert.Equal("True", game.Get("UIEvent_CarShop.m_UISpriteGold.activeSelf"));
			game.Run("call UIEvent_CarShop SelectItem @UI_SelectButton_Right", "frames 2");
			Assert.Equal("50", game.Get("UIEvent_CarShop.m_UIPayLabel.text"));
			Assert.Equal("True", game.Get("UIEvent_CarShop.m_UISpriteRuby.activeSelf"));
			// The right button hides at the last shop item.
			Assert.Equal("False", game.Get("UIEvent_CarShop.m_RightButton.gameObject.activeSelf"));
			game.Run("call UIEvent_CarShop BuyCar");
			// 50 ruby asked, 10 owned: 40 short.
			Assert.Equal("Not enough ruby. 40", Message(game));
			game.Run("call UI_Message OnOK", "frames 1", "call UIEvent_CarShop BuyCancel", "frames 5");
			Assert.Equal("False", game.Get("UIEvent_CarShop.m_isOn"));
			// Cancel closes the shop without buying; the lobby still shows car 1.
			Assert.Equal("1", game.Get("LobbyController.m_CurrCarNum.text"));

			BuyCar2(game);
			Assert.Equal("500", game.Get("LobbyController.m_GoldLabel.text"));
			Assert.Equal("2", game.Get("LobbyController.m_CurrCarNum.text"));
			game.Run("call LobbyController OpenCarShop");
			// Two cars fill the level-1 carport, so the shop refuses to open.
			Assert.Equal("Your carport is full. Upgrade the carport to keep more cars.", Message(game));
			Assert.Equal("False", game.Get("UIEvent_CarShop.m_isOn"));
		}
	}

	// Tuning: parts add up price and time, a gold shortage, undo one part, tune, finish it for ruby,
	// the tune level up opens the ability pop-up and the chosen stat goes up.
	[Fact]
	public void TuningAddsUpPartsPaysAndLevelsTheCarUp()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("call LobbyController OpenCarTune", "frames 2",
				"call UIEvent_Tune OnSelect TuneCar_Front", "call UIEvent_Tune SelectItem @Car01_Front_03",
				"call UIEvent_Tune OnSelect TuneCar_Side", "call UIEvent_Tune SelectItem @Car01_Side_03",
				"call UIEvent_Tune OnSelect TuneCar_Wheel", "call UIEvent_Tune SelectItem @Car01_Wheel_02");
			// Front_03, Side_03 and Wheel_02 together cost 1600 gold and 00:05:30:00.
			Assert.Equal("1600", game.Get("UIEvent_Tune.m_PayGoldLabel.text"));
			Assert.Equal("00:05:30:00", game.Get("UIEvent_Tune.m_UILabelRemainingTime.text"));
			game.Run("call UIEvent_Tune TuningCar");
			// 1600 - 1500 = 100 gold short.
			Assert.Equal("Not enough gold. You need 100 more gold.", Message(game));
			game.Run("call UI_Message OnOK", "frames 1", "call UIEvent_Tune CancelSelectItem @Side");
			// Undoing the side part takes off 600 gold and 00:02:00:00.
			Assert.Equal("1000", game.Get("UIEvent_Tune.m_PayGoldLabel.text"));
			Assert.Equal("00:03:30:00", game.Get("UIEvent_Tune.m_UILabelRemainingTime.text"));

			game.Run("call UIEvent_Tune TuningCar", "frames 3");
			// 1500 - 1000 = 500 gold.
			Assert.Equal("500", game.Get("LobbyController.m_GoldLabel.text"));
			// Only the prefix is checked, because the countdown has already started.
			Assert.StartsWith("00:03:29", game.Get("LobbyController.m_TuneTimeLabel.text"));
			// No race while the car is being tuned.
			Assert.Equal("False", game.Get("LobbyController.m_RaceStartButton.isEnabled"));
			game.Run("call LobbyController OnTuneCompleteByforce");
			Assert.Equal("Finish the tuning now for 1 Ruby?", Message(game));
			game.Run("call UI_Message OnOK", "frames 100");
			// 10 - 1 = 9 ruby for finishing early.
			Assert.Equal("9", game.Get("LobbyController.m_RubyLabel.text"));
			Assert.Equal("True", game.Get("LobbyController.m_UILvUpEventCarTuneObejct.activeSelf"));
			// Picking speed raises that stat and closes the pop-up.
			game.Run("call LobbyController AbillityStatUp @UIButton_SpeedUp", "frames 100");
			Assert.Equal("False", game.Get("LobbyController.m_UILvUpEventCarTuneObejct.activeSelf"));
			Assert.Equal("1", game.Get("LobbyController.m_UILabelStatSpeedCurr.text"));
			Assert.Equal("2", game.Get("LobbyController.m_UILabelTuneLevel.text"));
			Assert.Equal("True", game.Get("LobbyController.m_RaceStartButton.isEnabled"));

			game.Start();
			Assert.Equal("03", game.Get("GameManager.UserCarList.0.m_CarPartsName.m_Front"));
			// The tune result is in the save after a restart.
			Assert.Equal("11", game.Get("GameManager.UserCarList.0.m_CarStat.m_FrontFrictionSpeed"));

			// after a race took the car's play points, a tune keeps them; with every stat at its maximum its level up
			// opens no pop-up and frees the lobby
			game.EnterLobby();
			// All five stats at 15 leaves no stat to raise. A tune exp of 95 makes this single
			// tune reach level 3.
			game.Run("call LobbyController LoadGameStage", "seconds 5", "load Lobby", "frames 5", "set GameManager.UserCar.m_TuneLevelExp 95",
				"set GameManager.UserCar.m_CarStat {\"m_FrontFrictionSpeed\":15,\"m_SideFrictionSpeed\":15,\"m_RestoreHorizontalSpeed\":15,\"m_StuntScore\":15,\"m_EmblemScore\":15}",
				"call LobbyController OpenCarTune", "frames 2", "call UIEvent_Tune OnSelect TuneCar_Side", "call UIEvent_Tune SelectItem @Car01_Side_02",
				"call UIEvent_Tune TuningCar", "frames 3", "call LobbyController OnTuneCompleteByforce", "call UI_Message OnOK", "frames 100");
			Assert.Equal("3", game.Get("LobbyController.m_UILabelTuneLevel.text"));
			Assert.Equal("False", game.Get("LobbyController.m_UILvUpEventCarTuneObejct.activeSelf"));
			Assert.Equal("True", game.Get("LobbyController.m_RaceStartButton.isEnabled"));
			// The tune leaves the car's play points as the race left them.
			Assert.Equal("1", game.Get("LobbyController.m_CarPlayPoint.text"));
		}
	}

	// Time missions: the mission list, terms refused (user level, tune level), a mission on the car counts down
	// in the lobby, completes after its 60 s and pays its exp reward.
	[Fact]
	public void TimeMissionChecksTermsRunsOnACarAndPaysItsReward()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("call LobbyController OpenMission");
			Assert.Equal("A short test drive (1 minute)", game.Get("UIEvent_Mission.m_TimeMissionList.0.m_UILabelMissionText.text"));
			Assert.Equal("01m", game.Get("UIEvent_Mission.m_TimeMissionList.0.m_UILabelRemainTime.text"));
			// The user level is checked as soon as a mission is selected.
			game.Run("call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.2");
			Assert.Equal("Your level is too low. You need 1 more level(s).", Message(game));
			// The tune level is checked only once a car is picked.
			game.Run("call UI_Message OnOK", "frames 1", "call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.1", "call UIEvent_Mission OnSelectCar");
			Assert.Equal("Your tune level is too low. You need 1 more level(s).", Message(game));

			game.Run("call UI_Message OnOK", "frames 1", "call UIEvent_Mission OnCancelSelectCar",
				"call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.0");
			Assert.Equal("True", game.Get("UIEvent_Mission.m_CarSelectObejct.activeSelf"));
			// While a car is being chosen, the mission list is hidden.
			Assert.Equal("False", game.Get("UIEvent_Mission.m_TimeMissionList.0.gameObject.activeInHierarchy"));
			// 31 of the 60 s gone leaves 00:00:29. A car on a mission cannot race.
			game.Run("call UIEvent_Mission OnSelectCar", "seconds 31");
			Assert.Equal("False", game.Get("UIEvent_Mission.m_isOn"));
			Assert.StartsWith("00:00:2", game.Get("LobbyController.m_TimeMissionLabel.text"));
			Assert.Equal("False", game.Get("LobbyController.m_RaceStartButton.isEnabled"));
			// 31 + 30 = 61 s passes the 60 s mission.
			game.Run("seconds 30");
			Assert.Equal("True", game.Get("LobbyController.m_TimeMissionCompleteObject.activeSelf"));

			game.Run("call LobbyController OpenMission");
			Assert.Equal("Complete", game.Get("UIEvent_Mission.m_TimeMissionList.0.m_UILabelRemainTime.text"));
			game.Run("call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.0");
			Assert.Equal("Mission complete! Reward: EXP 100", Message(game));
			game.Run("call UI_Message OnOK", "frames 1");
			Assert.Equal("True", game.Get("UIEvent_Mission.m_TimeMissionList.0.m_ObjectStateStand.activeSelf"));
			Assert.Equal("True", game.Get("LobbyController.m_RaceStartButton.isEnabled"));
			// The 100 exp reward takes a level-1 player to level 2.
			Assert.Equal("2", game.Get("LobbyController.m_UserLevelLabel.text"));
		}
	}

	// Other shop: the other shop lists the shop table; a tap pays and adds the goods, or shows the shortage.
	[Fact]
	public void OtherShopSellsItsGoodsForTheirPayItem()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("call LobbyController OpenETCShop");
			// Labels are read under UIEvent_ETCShop only, in list order; click numbers count from
			// 1.
			Assert.Equal(new[] { "1000 Gold / 10 Ruby", "5 Play points / 5 Ruby", "10 Ruby / 5000 Gold" }, game.Labels("m_TextLabel", "UIEvent_ETCShop"));
			game.Run("click 2", "frames 1");
			// The second item costs 5 of the 10 ruby and adds 5 to the 5 play points.
			Assert.Equal("5", game.Get("LobbyController.m_RubyLabel.text"));
			Assert.Equal("10", game.Get("LobbyController.m_UserPlayPoint.text"));
			game.Run("click 3");
			// 5000 gold asked, 1500 owned: 3500 short, and nothing is taken.
			Assert.Equal("Not enough gold. You need 3500 more gold.", Message(game));
			Assert.Equal("1500", game.Get("LobbyController.m_GoldLabel.text"));

			game.Start();
			// The purchase was saved at once.
			Assert.Equal("5", game.Get("GameManager.UserRuby"));
		}
	}

	// Carport upgrade: the carport pop-up shows this and the next level; the upgrade needs the level, then the gold.
	[Fact]
	public void CarportUpgradeNeedsLevelAndGoldThenRaisesTheCapacity()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("call LobbyController OnCarport");
			// At user level 1 the carport is level 1 with 2 cars; level 2 holds 3 and needs user
			// level 2 and 2000 gold.
			Assert.Equal(new[] { "2", "1", "2", "2", "3", "2000" }, new[] { "NeedUserLevel", "NowCarportLevel", "NextCarpotLevel", "NowCanHaveCarCount", "NextCanHaveCarCount", "TermsGold" }
				.Select(n => game.Get("LobbyController.m_UILabelCarPort" + n + ".text")));
			game.Run("call LobbyController TryCarpotLevelUp");
			Assert.Equal("Your level is too low. You need 1 more level(s).", Message(game));
			// Once the level is met, the gold is checked: 2000 - 1500 = 500 short.
			game.Run("call UI_Message OnOK", "frames 1", "set GameManager.UserLevel 2", "call LobbyController TryCarpotLevelUp");
			Assert.Equal("Not enough gold. You need 500 more gold.", Message(game));
			game.Run("call UI_Message OnOK", "frames 1", "set GameManager.UserInfo.m_Gold 2500", "call LobbyController TryCarpotLevelUp");
			Assert.Equal("Carport upgraded!", Message(game));
			game.Run("call UI_Message OnOK", "frames 1");
			// 2500 - 2000 = 500 gold.
			Assert.Equal("500", game.Get("LobbyController.m_GoldLabel.text"));
			Assert.Equal("3", game.Get("LobbyController.m_UILabelCarPortNowCanHaveCarCount.text"));
			Assert.Equal("3", game.Get("LobbyController.m_UserCarTotalNum.text"));

			game.Start();
			game.EnterLobby();
			Assert.Equal("3", game.Get("LobbyController.m_UserCarTotalNum.text"));
		}
	}

	// Play points and user level: play points refill by one each 300 s, the seconds left over counting toward the next; enough exp (a mission finished early for ruby) raises
	// the user level, refills the play points, pays the level's reward through a message and unlocks the achievement.
	[Fact]
	public void PlayPointsRefillAndExpRaisesTheUserLevel()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// 890 s at 300 s a point gives 2 points (1 -> 3), with 290 s left.
			game.Run("set GameManager.UserInfo.m_UserPlayPoint 1", "set GameManager.UserInfo.m_UserPlayPointLastGenTime " + Ago(game, 890), "seconds 2");
			Assert.Equal("3", game.Get("LobbyController.m_UserPlayPoint.text"));
			// the 290 s left over count toward the next point
			game.Run("seconds 12");
			// 290 + 2 + 12 = 304 s passes 300: the fourth point.
			Assert.Equal("4", game.Get("LobbyController.m_UserPlayPoint.text"));

			game.Run("call LobbyController OpenMission", "call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.0", "call UIEvent_Mission OnSelectCar",
				"call UIEvent_Mission OnMissionCompleteByforce");
			Assert.Equal("Complete the mission now for 1 Ruby?", Message(game));
			// The finished mission is collected; the OK on its reward applies the exp.
			game.Run("call UI_Message OnOK", "frames 2", "call LobbyController OpenMission", "call UIEvent_Mission SelectItem @UIEvent_Mission.m_TimeMissionList.0",
				"call UI_Message OnOK", "seconds 2");
			Assert.Equal("Level up! Lv 1 -> Lv 2. Reward: Gold 500", Message(game));
			Assert.Equal("2", game.Get("LobbyController.m_UserLevelLabel.text"));
			// The level-up refills the play points from 4 to 5.
			Assert.Equal("5", game.Get("LobbyController.m_UserPlayPoint.text"));
			Assert.Contains(AchievementsId.Start, Singleton<GooglePlayManager>.Instance.m_UnlockedAchievements);
			game.Run("call UI_Message OnOK", "frames 1");
			// 1500 + 500 reward = 2000 gold after the level message is closed.
			Assert.Equal("2000", game.Get("LobbyController.m_GoldLabel.text"));
			// 10 - 1 = 9 ruby for finishing early.
			Assert.Equal("9", game.Get("LobbyController.m_RubyLabel.text"));

			// From level 9 with 900 exp, the next level-up unlocks Tunnder.
			game.Run("set GameManager.UserLevel 9", "set GameManager.UserInfo.m_UserLevelExp 900", "call LobbyController SetUserLevelLabel", "call UI_Message OnOK", "seconds 4");
			Assert.Contains(AchievementsId.Tunnder, Singleton<GooglePlayManager>.Instance.m_UnlockedAchievements);
		}
	}

	// Language: the language pop-up switches the language, the texts follow, and it is saved.
	[Fact]
	public void LanguageSelectionChangesTheTextsAndIsSaved()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// The popup value is set directly, then SelectLanguage is called as its change would
			// call it.
			game.Run("set LobbyController.m_UIPopupList_LanguageSelect.value \"한국어\"", "call LobbyController SelectLanguage", "frames 2");
			Assert.Equal("한국어", game.Get("LobbyController.m_UILabel_Language.text"));
			Assert.Equal("짧은 시운전 (1분)", game.Get("UIEvent_Mission.m_TimeMissionList.0.m_UILabelMissionText.text"));
			game.Run("call LobbyController OpenETCShop");
			Assert.Equal(new[] { "골드 1000 / 10 루비", "플레이 포인트 5 / 5 루비", "루비 10 / 5000 골드" }, game.Labels("m_TextLabel", "UIEvent_ETCShop"));

			game.Start();
			game.EnterLobby();
			Assert.Equal("한국어", game.Get("LobbyController.m_UILabel_Language.text"));
			// The saved language code is "kr".
			Assert.Equal("kr", game.Get("DefaultInfo.m_Language"));
		}
	}

	// Starting a race: too few play points show the shortage; enough are taken (the car's first), saved, and the race loads.
	[Fact]
	public void StartingARaceTakesPlayPointsOrShowsTheShortage()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// With the car at 1 and the user at 0, one is missing: a race takes 2.
			game.Run("set GameManager.UserInfo.m_UserPlayPoint 0", "set GameManager.UserCar.m_CarPlayPoint 1", "call LobbyController LoadGameStage");
			Assert.Equal("Not enough play points. You need 1 more.", Message(game));
			game.Run("call UI_Message OnOK", "frames 1", "set GameManager.UserInfo.m_UserPlayPoint 4", "call LobbyController LoadGameStage");
			Assert.Equal("True", game.Get("LobbyController.m_LoadingImage.activeSelf"));
			Assert.Contains("scene TrackRace loaded", game.Run("seconds 10"));

			game.Start();
			// The car's 1 went first, then 1 of the user's 4; both were saved when the race
			// started.
			Assert.Equal("3", game.Get("GameManager.UserPlayPoint"));
			Assert.Equal("0", game.Get("GameManager.UserCarList.0.m_CarPlayPoint"));
		}
	}

	// Messages and exit: Escape asks to quit, closes the top message box, closes an open screen; stat explanations; OK quits.
	[Fact]
	public void EscapeAsksToQuitAndClosesWhatIsOpen()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("key Escape");
			Assert.Equal("Quit the game?", Message(game));
			// The quit question can be declined.
			Assert.Equal("True", game.Get("UI_Message.m_CancelButton.gameObject.activeSelf"));
			game.Run("call UI_Message OnCancel", "frames 1", "call LobbyController EexplanationAbillity Stunt");
			Assert.Equal("Stunt: raises the stunt score.", Message(game));
			game.Run("key Escape", "frames 1");
			// Escape closes the top message box and asks nothing.
			Assert.Null(Message(game));
			game.Run("call LobbyController OpenETCShop", "key Escape");
			// With a screen open, Escape closes it and asks nothing.
			Assert.Equal("False", game.Get("UIEvent_ETCShop.m_isOn"));
			Assert.Null(Message(game));

			game.Run("key Escape", "call UI_Message OnOK");
			// OK on the quit question stops the game: no more frames run.
			Assert.Contains("ran 0 frames", game.Run("frames 1"));
		}
	}

	// Hidden developer menu: the hidden menu opens only with its pattern; "2" adds 1000 gold, "3" 30 ruby, "1" resets progress.
	[Fact]
	public void HiddenMenuOpensOnlyWithItsPattern()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			game.Run("add LobbyController/HiddenPattern HiddenPattern", "call HiddenPattern PatternEvent", "call HiddenPattern Input 9",
				"call HiddenPattern PatternEvent", "call HiddenPattern Input 2");
			Assert.Equal("1500", game.Get("LobbyController.m_GoldLabel.text"));

			game.Run("call HiddenPattern PatternEvent");
			// The pattern is entered one digit per Input call.
			game.Run("1443245153".Select(d => "call HiddenPattern Input " + d).ToArray());
			game.Run("call HiddenPattern PatternEvent", "call HiddenPattern Input 2", "call HiddenPattern Input 3");
			// 1500 + 1000 gold and 10 + 30 ruby.
			Assert.Equal("2500", game.Get("LobbyController.m_GoldLabel.text"));
			Assert.Equal("40", game.Get("LobbyController.m_RubyLabel.text"));
			game.Run("call HiddenPattern Input 1", "frames 1");
			Assert.Equal("0", game.Get("LobbyController.m_GoldLabel.text"));
			Assert.Equal("1", game.Get("LobbyController.m_UserLevelLabel.text"));

			game.Start();
			// The reset is saved.
			Assert.Equal("0", game.Get("GameManager.UserGold"));
		}
	}
}
