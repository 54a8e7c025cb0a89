// The rules the lobby rests on (and saving and the tables): tables, items, save, play points, levels, message boxes, the object pool.
using System;
using System.Collections.Generic;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Read from the singleton on every call rather than cached, so a test always sees the instance
	/// its current Game has set up.
	/// </summary>
	static TableManager Tables
	{
		get { return SingletonMonoBehaviour<TableManager>.Instance; }
	}

	static GameManager Manager
	{
		get { return SingletonMonoBehaviour<GameManager>.Instance; }
	}

	// Cells become the TB classes' numbers, fractions and texts (an empty text cell is "", an empty number 0);
	// keys and types are found whatever the letter case the callers spell them in.
	[Fact]
	public void TablesParseTheirCellsAndLookUpKeysIgnoringCase()
	{
		using (Game game = new Game())
		{
			// Both spellings must give the same cell; the default of 5 here is also the user's
			// play point limit in PlayPointsRefillUpToTheirLimitsOnly.
			Assert.Equal("5", Tables.GetGameDefaultSet("play_point"));
			Assert.Equal("5", Tables.GetGameDefaultSet("Play_Point"));
			Assert.Equal("playpoint", Tables.GetItemForType("PlayPoint").Type);
			Assert.Equal(0.9f, Tables.GetCarTuneLevel(2).CarTuneTimeRatio);
			Assert.Equal(1.1f, Tables.GetCarTunning("car01_wheel_03").PrefabSize);
			Assert.Equal("1|0.2|0.2|1", Tables.GetCarTunning("Car01_NameColor_02").List);
			// An empty text cell comes back as string.Empty, never null.
			Assert.Equal(string.Empty, Tables.GetUserLevel(5).UserLevelEventType);
			Assert.Equal(3, Tables.GetMaxCarPortLevel());
			Assert.Equal(30, Tables.GetUserMaxLevel());
			// Car type and part type are matched in any case, but Type comes back as the table
			// spells it.
			List<TBCarTunning> bodyColors = Tables.GetCarTunningList("CAR01", "Body_Color");
			Assert.Equal(3, bodyColors.Count);
			Assert.Equal("body_color", bodyColors[0].Type);
			Assert.Equal(50, Tables.GetCarByType("car03").Price);
			Assert.Equal("WH01", Tables.GetCarBasic("car02").Wheel);
		}
	}

	// A string's empty language cell falls back to the US text; Language.none is DefaultInfo.m_Language.
	[Fact]
	public void StringsFallBackToUSAndNoneMeansTheChosenLanguage()
	{
		using (Game game = new Game())
		{
			// The jp cell is empty, so the US text is returned.
			Assert.Equal("Gold", Tables.GetStringTBValue("item_name_gold", Language.jp));
			Assert.Equal("골드", Tables.GetStringTBValue("ITEM_NAME_GOLD", Language.kr));
			// m_Language is static and outlives this call; Language.none and the one-argument
			// overload both read it.
			DefaultInfo.m_Language = Language.kr;
			Assert.Equal("골드", Tables.GetStringTBValue("item_name_gold", Language.none));
			Assert.Equal("골드", Tables.GetStringTBValue("item_name_gold"));
			// th has no text of its own, so this also falls back to US.
			DefaultInfo.m_Language = Language.th;
			Assert.Equal("Gold", Tables.GetStringTBValue("item_name_gold"));
		}
	}

	// SetItem/GetItemValue reach the user's gold, ruby, exp and play points; AddItem refuses a balance below zero.
	[Fact]
	public void ItemsAreSetReadAndNeverGoBelowZero()
	{
		using (Game game = new Game())
		{
			TBItem gold = Tables.GetItemForType("gold");
			Manager.SetItem(gold, 300);
			// 300 - 301 would leave -1, so the add is refused and the balance is left untouched.
			Assert.False(Manager.AddItem(gold, -301));
			Assert.Equal(300, Manager.GetItemValue(gold));
			// Landing exactly on zero is allowed.
			Assert.True(Manager.AddItem(gold, -300));
			Assert.Equal(0, Manager.UserGold);
			Manager.SetItem(Tables.GetItemForType("Ruby"), 7);
			Assert.True(Manager.AddItem(Tables.GetItemForType("EXP"), 40));
			Manager.SetItem(Tables.GetItemForType("PlayPoint"), 2);
			Assert.Equal(new[] { 7, 40, 2 }, new[] { Manager.UserRuby, Manager.UserLevelExp, Manager.UserPlayPoint });
			Assert.Equal(7, Manager.GetItemValue(Tables.GetItemForType("ruby")));
		}
	}

	// What the game changes comes back from the save after a restart, the timers' times to the tick.
	[Fact]
	public void SaveAndLoadKeepWhatTheGameChanges()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// The fraction of a second checks that the save keeps full ticks, not whole seconds.
			DateTime time = SingletonMonoBehaviour<DataManager>.Instance.GetNowTime().AddSeconds(123.4567);
			UserInfo user = Manager.UserInfo;
			user.m_Gold = 1234;
			user.m_UserLevel = 3;
			user.m_UserPlayPointLastGenTime = time;
			user.m_UserCarportLevel = 2;
			user.m_BestScore = 999;
			CarInfo car = Manager.UserCarList[0];
			car.m_CarPartsName.m_Front = "03";
			car.m_CarTune.m_Tune = true;
			car.m_CarTune.m_TuneEndTime = time;
			car.m_CarTune.m_CarOldParts.m_Front = "01";
			car.m_CarStat.m_StuntScore = 14;
			TimeMission mission = new TimeMission();
			mission.m_MissionIdx = 3;
			mission.m_MissionType = "realtime";
			mission.m_MissionEndTime = time;
			mission.m_MissionRemainingTime = TimeSpan.FromSeconds(600);
			Manager.UserTimeMissionList.Add(mission);
			// The chosen language is saved with the user data.
			DefaultInfo.m_Language = Language.ru;
			Assert.True(SingletonMonoBehaviour<DataManager>.Instance.Save("SaveData", "data"));

			// Start reloads from the save, so every value read after this comes from disk.
			game.Start();
			Assert.True(SingletonMonoBehaviour<DataManager>.Instance.m_HaveData);
			user = Manager.UserInfo;
			Assert.Equal(new[] { 1234, 3, 2, 999 }, new[] { user.m_Gold, user.m_UserLevel, user.m_UserCarportLevel, user.m_BestScore });
			Assert.Equal(time, user.m_UserPlayPointLastGenTime);
			car = Manager.UserCarList[0];
			Assert.Equal("03", car.m_CarPartsName.m_Front);
			Assert.True(car.m_CarTune.m_Tune);
			Assert.Equal(time, car.m_CarTune.m_TuneEndTime);
			Assert.Equal("01", car.m_CarTune.m_CarOldParts.m_Front);
			Assert.Equal(14, car.m_CarStat.m_StuntScore);
			mission = Manager.UserTimeMissionList[0];
			Assert.Equal(3, mission.m_MissionIdx);
			Assert.Equal(time, mission.m_MissionEndTime);
			Assert.Equal(TimeSpan.FromSeconds(600), mission.m_MissionRemainingTime);
			Assert.Equal(Language.ru, DefaultInfo.m_Language);
		}
	}

	// Play points refill only up to the user's limit (Play_Point) and the car's (its table PlayPoint);
	// points above the limit (bought in the shop) stay.
	[Fact]
	public void PlayPointsRefillUpToTheirLimitsOnly()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// 3000 seconds is long enough to refill both: the user's 4 stops at 5, the car's 0 at
			// 3.
			game.Run("set GameManager.UserInfo.m_UserPlayPoint 4", "set GameManager.UserInfo.m_UserPlayPointLastGenTime " + LobbyTests.Ago(game, 3000),
				"set GameManager.UserCar.m_CarPlayPoint 0", "set GameManager.UserCar.m_CarPlayPointLastGenTime " + LobbyTests.Ago(game, 3000), "seconds 2");
			Assert.Equal("5", game.Get("LobbyController.m_UserPlayPoint.text"));
			Assert.Equal("3", game.Get("LobbyController.m_CarPlayPoint.text"));

			// 10 is already above the limit of 5, so the refill must leave it alone.
			game.Run("set GameManager.UserInfo.m_UserPlayPoint 10", "set GameManager.UserInfo.m_UserPlayPointLastGenTime " + LobbyTests.Ago(game, 3000), "seconds 2");
			Assert.Equal("10", game.Get("GameManager.UserPlayPoint"));
		}
	}

	// A user level up keeps the exp beyond the level's need and refills every car; the level's car reward adds and
	// selects that car; exp beyond the last level is cut to its need. A tune below the level's need keeps its exp.
	[Fact]
	public void LevelUpsCarryExpPayRewardsAndStopAtTheLimits()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// At level 1, 130 exp gives level 2 with 30 left over, so level 1 needs 100; the car's
			// 0 points refill to 3.
			game.Run("set GameManager.UserInfo.m_UserLevelExp 130", "set GameManager.UserCar.m_CarPlayPoint 0", "call LobbyController SetUserLevelLabel");
			Assert.Equal("2", game.Get("LobbyController.m_UserLevelLabel.text"));
			Assert.Equal("30", game.Get("GameManager.UserLevelExp"));
			Assert.Equal("3", game.Get("LobbyController.m_CarPlayPoint.text"));

			// The earlier level-up box is closed first, so this message is the one read.
			game.Run("call UI_Message OnOK", "frames 1", "set GameManager.UserLevel 3", "set GameManager.UserInfo.m_UserLevelExp 300", "call LobbyController SetUserLevelLabel");
			Assert.Equal("Level up! Lv 3 -> Lv 4. Reward: Car ", LobbyTests.Message(game));
			game.Run("call UI_Message OnOK", "frames 5");
			Assert.Equal("2", game.Get("LobbyController.m_CurrCarNum.text"));
			Assert.Equal("Car02", game.Get("GameManager.UserCar.m_CarType"));

			// Exp is capped at 999999, and the slider shows full.
			game.Run("set GameManager.UserLevel 5", "set GameManager.UserInfo.m_UserLevelExp 2000000", "call LobbyController SetUserLevelLabel");
			Assert.Equal("999999", game.Get("GameManager.UserLevelExp"));
			Assert.Equal("1", game.Get("LobbyController.m_UserExpSlider.value"));

			// After 63 seconds of tuning the exp falls short of the need: level 1 stays at 60
			// percent and no level-up event shows.
			game.Run("call LobbyController OpenCarTune", "frames 2", "call UIEvent_Tune OnSelect TuneCar_Top", "call UIEvent_Tune SelectItem @Car02_Top_02",
				"call UIEvent_Tune TuningCar", "seconds 63");
			Assert.Equal("1", game.Get("LobbyController.m_UILabelTuneLevel.text"));
			Assert.Equal("60", game.Get("LobbyController.m_UILabelTuneLevelExpPercent.text"));
			Assert.Equal("False", game.Get("LobbyController.m_UILvUpEventCarTuneObejct.activeSelf"));
		}
	}

	// Boxes stack by depth above the highest open one; OnClosePopMaxDepth (Escape) closes the top one only;
	// OK and cancel close their box and run their own delegates.
	[Fact]
	public void MessageBoxesStackAndCloseFromTheTop()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			MessageManager messages = SingletonMonoBehaviour<MessageManager>.Instance;
			LobbyController lobby = Manager.LobbyController;
			// Only OK gets a delegate here; the depths count up from 1 as boxes open.
			UI_Message first = messages.PopOn(string.Empty, "first", new List<EventDelegate> { new EventDelegate(lobby, "OnCarport") });
			UI_Message second = messages.PopOn(string.Empty, "second");
			Assert.Equal(new[] { 1, 2 }, new[] { first.m_Depth, second.m_Depth });
			// With no cancel delegates, the cancel button is hidden.
			Assert.Equal("False", game.Get("UI_Message.m_CancelButton.gameObject.activeSelf"));

			first.OnOK();
			game.Run("frames 1");
			Assert.Equal("True", game.Get("LobbyController.m_CarportLevelupObeject.activeSelf"));
			UI_Message third = messages.PopOn(string.Empty, "third", null, true, new List<EventDelegate> { new EventDelegate(lobby, "CancelCarportLevelUp") });
			Assert.Equal(3, third.m_Depth);
			// first was closed by OK, so Escape closes third and leaves only second.
			game.Run("key Escape", "frames 1");
			Assert.Equal(new[] { "second" }, game.Labels("m_MessageLabel"));

			third = messages.PopOn(string.Empty, "third", null, true, new List<EventDelegate> { new EventDelegate(lobby, "CancelCarportLevelUp") });
			// Cancel runs its own delegate, which hides the carport level-up that first's OK
			// opened.
			third.OnCancel();
			game.Run("frames 1");
			Assert.Equal("False", game.Get("LobbyController.m_CarportLevelupObeject.activeSelf"));
			Assert.True(messages.IsOnMessagePop());
			messages.OnClosePopMaxDepth();
			Assert.False(messages.IsOnMessagePop());
		}
	}

	// The object pool: Create makes only the instances a file lacks in its folder (the tune lists made the part at
	// the start); Destroy trims a file down to its limit and the pool keeps what is left
	[Fact]
	public void SpawnPoolsCreateOnlyWhatTheyLackAndKeepWhatATrimLeaves()
	{
		using (Game game = new Game())
		{
			game.EnterLobby();
			// The tune lists already made this part, so nothing new is created.
			Assert.EndsWith("= []", game.Run("call SpawnManager Create 1 CarParts Car01_F_02 Car/CarBody/Car01"));
			// Three are made, then trimmed to a limit of one.
			game.Run("call SpawnManager Create 3 Test Cube Prefab", "call SpawnManager Destroy Test @Cube(Clone) 1");
			// The one left by the trim is kept, so asking for one makes none and asking for two
			// makes one.
			Assert.EndsWith("= []", game.Run("call SpawnManager Create 1 Test Cube Prefab"));
			Assert.EndsWith("= [Cube(Clone)]", game.Run("call SpawnManager Create 2 Test Cube Prefab"));
		}
	}
}
