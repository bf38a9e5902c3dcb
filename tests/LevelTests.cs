/*
 * Drives the level scenes through the Game base's scripted steps and checks the outcome through
 * the time scale, drawn items, recorded events and saved PlayerPrefs. Each test calls Boot first,
 * then reaches a level either by opening the list and tapping it, or through Play. Between steps,
 * tests set static fields such as LevelSelection.isLite, WorldUpdater.num_clicks and
 * MainMenu.currentLevel to choose a build or a starting state. The Level, Train and Won helpers
 * are shared by several tests.
 */
using UnityEngine;
using Xunit;

public class LevelTests : Game
{
	/// <summary>
	/// Finds the WorldUpdater on the "Main Camera" object again on every read, so it follows
	/// whichever scene is loaded at the time. The as cast gives null, not an exception, when the
	/// component is not a WorldUpdater.
	/// </summary>
	WorldUpdater Level
	{
		get { return GameObject.Find("Main Camera").GetComponent("WorldUpdater") as WorldUpdater; }
	}

	/// <summary>
	/// Creates a fresh object tagged "Player" with a TrainMovement on it, so a test can add extra
	/// trains to a scene. The caller then sets the colour or wagon flag on the returned component.
	/// </summary>
	static TrainMovement Train(string name)
	{
		GameObject train = new GameObject(name);
		train.tag = "Player";
		return train.AddComponent<TrainMovement>();
	}

	/// <summary>
	/// Plays the level and wins it with full gold and an arriving train, then taps at 560 328.
	/// Callers read Last afterwards to see which scene was loaded next.
	/// </summary>
	void Won(int level)
	{
		Play(level);
		Do("gold 100", "train arrive", "tap 560 328", "wait 0.1");
	}

	[Fact]
	public void LevelStartsFrozenOnItsTutorialThenReadyAndShowsTheHud()
	{
		Boot();
		OpenLevels();
		TapLevel(1);
		Do("wait 1.2");
		// The third argument compares the field of view to two decimal places.
		Assert.Equal(15, Level.camera.fieldOfView, 2);
		// A time scale of 0 keeps the level frozen while the tutorial hint is drawn, and it stays
		// frozen on the Ready screen that follows.
		Assert.Equal(0, Time.timeScale);
		Assert.Contains(PlayerLoop.Drawn, d => d.name.StartsWith("Tap a train"));
		Do("wait 2", "tap 400 376");
		Assert.True(Shows(" Ready?") && Shows("0/100") && Shows("2"));
		Assert.Equal(0, Time.timeScale);
		Do("tap 240 48", "wait 0.5", "gold 40", "tap 400 300");
		Assert.Equal(1, Time.timeScale);
		Assert.True(Shows("40/100") && Shows("pause"));
		// No event starting with WorldUpdater may be recorded during this whole start-up sequence.
		Assert.DoesNotContain(PlayerLoop.Events, e => e.StartsWith("WorldUpdater"));
	}

	[Fact]
	public void PauseResumeRestartAndLeaveByButtonAndBackKey()
	{
		Boot();
		Completed(1, 4);
		OpenLevels();
		Play(2);
		Do("tap 64 64");
		Assert.True(Shows("Paused"));
		Assert.Equal(0, Time.timeScale);
		Do("tap 560 328");
		Assert.False(Shows("Paused"));
		Assert.Equal(1, Time.timeScale);
		// Holding Escape opens the same pause overlay as the button at 64 64.
		Hold(KeyCode.Escape);
		Assert.True(Shows("Paused"));
		Do("tap 400 328", "wait 0.1");
		// Restart reloads era1_02, the scene for level 2.
		Assert.Equal("LoadLevel era1_02", Last);
		Do("tap 240 48", "wait 0.6", "key Escape", "key Escape");
		Assert.Equal("LoadLevel menu", Last);
		TapLevel(2);
		Do("wait 1.2", "tap 240 48", "wait 0.6", "tap 64 64", "tap 240 328");
		Assert.Equal("LoadLevel menu", Last);
	}

	[Fact]
	public void ResultFollowsTheTrainsAndTheGold()
	{
		Boot();
		System.Action<string> build = PlayerLoop.BuildScene;
		// Keeps the original builder in build and runs it first, so every scene built afterwards
		// still gets its normal content plus a violet train and a wagon.
		PlayerLoop.BuildScene = scene =>
		{
			build(scene);
			Train("Violet").color = TRAIN_COLOR.violet;
			Train("Wagon").is_wagon = true;
		};
		OpenLevels();
		Play(1);
		Do("gold 100", "train arrive");
		Assert.True(Shows("Level complete!"));
		// A win with 100 gold saves 4 under the level 1 key.
		Assert.Equal(4, PlayerPrefs.GetInt("LevelComplete_0_1", 0));
		Do("tap 400 328", "wait 0.1", "tap 240 48", "wait 0.6", "gold 100", "train wrong");
		Assert.True(Shows("Try again!"));
		// The derail is followed by a pause and a resume. The result is still hidden 0.2 s after
		// resuming and appears only after another 0.3 s.
		Do("tap 400 328", "wait 0.1", "tap 240 48", "wait 0.6", "gold 100", "train derail", "wait 2.5", "tap 64 64", "wait 2", "tap 560 328", "wait 0.2");
		Assert.False(Shows("Try again!"));
		Do("wait 0.3");
		Assert.True(Shows("Try again!"));
		// 99 gold is one short of the 100 shown on the HUD, so even an arriving train gives Try
		// again.
		Do("tap 400 328", "wait 0.1", "tap 240 48", "wait 0.6", "gold 99", "train arrive");
		Assert.True(Shows("Try again!"));
	}

	[Fact]
	public void StarsLoseOnePerExtraClickAndGainOnePerHundredGold()
	{
		Boot();
		OpenLevels();
		Play(1);
		// With two clicks over minClicks and 100 gold, the saved value is 3, against 4 for the
		// same win in ResultFollowsTheTrainsAndTheGold. Only 2 star items are drawn.
		WorldUpdater.num_clicks = Level.minClicks + 2;
		Do("gold 100", "train arrive", "wait 2");
		Assert.Equal(3, PlayerPrefs.GetInt("LevelComplete_0_1", 0));
		Assert.Equal(2, PlayerLoop.Drawn.FindAll(d => d.name == "star").Count);
	}

	[Fact]
	public void NextLevelLoadsTheNextSceneAndTheWorldsLastTheFinalScene()
	{
		Boot();
		LevelSelection.isLite = false;
		Completed(5, 4);
		OpenLevels();
		Won(2);
		Assert.Equal("LoadLevel era1_03", Last);
		// Returns to the first scene before the next level is won.
		Application.LoadLevel(0);
		Do("wait 0.1");
		// Level 6 is the world's last, so the next level leads to era1_final and not to an era1_07
		// scene.
		Won(6);
		Assert.Equal("LoadLevel era1_final", Last);
	}

	[Fact]
	public void AfterAWorldsLastLevelTheStripMovesOnOrTheDemoEnds()
	{
		Boot();
		LevelSelection.isLite = false;
		MainMenu.currentLevel = 6;
		MainMenu.loadNextLevel();
		Do("wait 2");
		// An X between 209 and 213 is the position every test uses for a world that sits centred
		// on the strip.
		Assert.InRange(X("era2"), 209, 213);
		MainMenu.currentLevel = 6;
		MainMenu.loadNextLevel();
		Do("wait 0.1");
		Assert.Contains(PlayerLoop.Drawn, d => d.name.StartsWith("Contratulations!"));
		// Switching to lite while the end panel is up swaps its text for the demo-end message.
		LevelSelection.isLite = true;
		Do("wait 0.1");
		Assert.Contains(PlayerLoop.Drawn, d => d.name.StartsWith("New worlds, more levels"));
		Do("tap 400 240");
		Assert.Equal("OpenURL " + LevelSelection.market_url_full, Last);
		Do("tap 64 416");
		Assert.True(Shows("playbg"));
		MainMenu.currentWorld = 1;
		MainMenu.currentLevel = 3;
		MainMenu.loadNextLevel();
		Do("wait 0.1", "tap 736 416", "wait 2");
		Assert.InRange(X("era3"), 209, 213);
	}

	[Fact]
	public void CoinsPolledFromTapjoyAfterTheLastFreeLevelUnlockTheWorld()
	{
		Boot();
		Completed(2, 4);
		OpenLevels();
		TapLevel(4);
		Assert.True(Shows("You have 0") && Shows("You need 100 coins to fully unlock all levels in this era and disable ads. Tap this button to get free coins:"));
		Do("tap 64 416", "wait 1");
		Assert.True(Shows("unlock_era"));
		// Credits exactly the unlock price, and "You have 100" appears only once the next level
		// has been won.
		TapjoyService.CreditForTest(LevelSelection.era_unlock_price);
		Won(3);
		Assert.True(Shows("You have 100"));
		Do("tap 400 344");
		Assert.True(Shows("You have 100 coins. Unlocking this era will cost you 100 coins. Are you sure?"));
		Do("tap 480 328", "wait 0.1");
		// World0 must now hold a chain valid for this device, and World1 stays empty until that
		// era is unlocked as well.
		Assert.True(EncDec.isWorldChainCorrect(PlayerPrefs.GetString("World0", ""), 0, "WORLD_CHAIN_SECRET", SystemInfo.deviceUniqueIdentifier));
		Assert.Equal("", PlayerPrefs.GetString("World1", ""));
		Do("tap 64 416", "wait 2");
		Assert.InRange(X("era2"), 209, 213);
		Assert.Single(PlayerLoop.Drawn, d => d.name == "candau");
		Do("drag 200 700 240", "wait 2", "tap 400 240", "wait 1");
		Assert.True(Shows("4") && !Shows("unlock_era"));
		Do("tap 64 416", "wait 1", "drag 500 100 240", "wait 2", "tap 400 240", "wait 1");
		TapLevel(4);
		Do("tap 480 328", "wait 0.1");
		Assert.NotEqual("", PlayerPrefs.GetString("World1", ""));
		Assert.False(Shows("unlock_era"));
	}

	[Fact]
	public void AChainMadeForAnotherDeviceOpensNoLevel()
	{
		Boot();
		// The chain is built for another device ID, so the era stays locked and 5 blocked level
		// backgrounds are drawn.
		PlayerPrefs.SetString("World0", EncDec.getWorldChain(0, "WORLD_CHAIN_SECRET", "another-device"));
		OpenLevels();
		Assert.True(Shows("unlock_era"));
		Assert.Equal(5, PlayerLoop.Drawn.FindAll(d => d.name.StartsWith("levelblockbg")).Count);
	}

	[Fact]
	public void MarketUrlFollowsTheBuild()
	{
		Boot();
		// Right after Boot, the lite market URL is in use, and it changes to the Amazon or full
		// URL after a scene reload.
		Assert.Equal(LevelSelection.market_url_lite, mobileIntegration.MARKET_URL);
		Assert.True(mobileIntegration.initialized);
		LevelSelection.isLite = false;
		LevelSelection.isAmazon = true;
		Application.LoadLevel(0);
		Do("wait 0.1");
		Assert.Equal(LevelSelection.amazon_url, mobileIntegration.MARKET_URL);
		LevelSelection.isAmazon = false;
		Application.LoadLevel(0);
		Do("wait 0.1");
		Assert.Equal(LevelSelection.market_url_full, mobileIntegration.MARKET_URL);
	}
}
