/*
 * Drives the menu scene from boot onwards: the intro, the sound toggle, the follow links, the
 * store button, the world strip, the level list and the back key. It does this by tapping screen
 * coordinates, dragging and waiting, then checks what is shown, the drawn items, recorded events,
 * PlayerPrefs and the Last event. Some tests call Boot a second time to check what survives a
 * restart, such as the mute setting.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Game
{
	[Fact]
	public void IntroZoomsThenFadesIntoTheMenuOrATapSkipsIt()
	{
		Boot();
		Assert.True(Shows("renmetra"));
		Do("wait 2.5");
		Assert.True(Shows("renmetra") && Shows("welcome"));
		Do("wait 1");
		Assert.True(Shows("welcome") && Shows("playbg"));
		Do("wait 3");
		Assert.False(Shows("welcome"));
		Assert.True(Shows("playbg"));
		// A second Boot restarts the intro, so two quick taps can skip it straight to the menu.
		Boot();
		Do("tap 10 10", "tap 10 10");
		Assert.False(Shows("welcome"));
		Assert.True(Shows("playbg"));
	}

	[Fact]
	public void MuteIsSavedAndAppliedAtTheNextStart()
	{
		Boot();
		// The 7 s wait lets the intro finish before the mute button at 43 437 is tapped. The
		// setting is saved as GameAudio 0, where the default read is 1.
		Do("wait 7", "tap 43 437");
		Assert.Equal(0, PlayerPrefs.GetInt("GameAudio", 1));
		Assert.True(Shows("mute"));
		// At the next start, the saved mute is applied by pausing the listener and setting its
		// volume to 0.
		Boot();
		Assert.True(AudioListener.pause);
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void FollowLinksOpenTheirPagesOnceTheMenuIsUp()
	{
		Boot();
		// This first tap comes before the menu takes input, so no OpenURL is recorded.
		Do("wait 3.5", "tap 757 437");
		Assert.DoesNotContain(PlayerLoop.Events, e => e.StartsWith("OpenURL"));
		Do("tap 757 437", "tap 678 437", "tap 598 437");
		// GetRange(1, 3) skips the event at index 0, so the three link opens must be events 1 to
		// 3, in this order.
		Assert.Equal(new[] { "OpenURL http://www.facebook.com/examplegamestudio", "OpenURL http://www.twitter.com/examplegamestudio", "OpenURL https://plus.google.com/000000000000000000000/posts" }, PlayerLoop.Events.GetRange(1, 3));
	}

	[Fact]
	public void PlayOrTheLogoOpensTheWorlds()
	{
		Boot();
		Do("wait 7", "tap 400 260", "wait 1");
		Assert.True(Shows("era1"));
		Boot();
		Do("wait 7", "tap 400 100", "wait 1");
		Assert.True(Shows("era1"));
	}

	[Fact]
	public void LiteBadgeAndBuyFullOpenTheStoreOfThePlatform()
	{
		Boot();
		Do("wait 7");
		Assert.True(Shows("lite"));
		Do("tap 672 265");
		Assert.Equal("OpenURL " + LevelSelection.market_url_full, Last);
		// Assigning the platform chooses the store, giving the App Store URL here and the web
		// store URL on Linux.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Do("tap 672 265");
		Assert.Equal("OpenURL " + LevelSelection.appstore_url_full, Last);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Do("tap 672 265");
		Assert.Equal("OpenURL " + LevelSelection.chrome_web_store_url_full, Last);
	}

	[Fact]
	public void WorldStripSnapsOneWorldAtATimeAndAnswersLockedWorlds()
	{
		Boot();
		Do("wait 7", "tap 400 260", "wait 1", "tap 700 240");
		Assert.True(Shows("You must complete the previous world to access this one."));
		Do("tap 400 328", "drag 400 370 240", "wait 2");
		Assert.InRange(X("era1"), 209, 213);
		Do("drag 400 300 240", "wait 2");
		Assert.InRange(X("era2"), 209, 213);
		Do("drag 400 300 240", "wait 2", "drag 400 100 240", "wait 2");
		Assert.InRange(X("era3"), 209, 213);
		Do("tap 400 240");
		Assert.True(Shows("This new world will be available very soon with new levels and new challeges."));
		// Three drags back from era3 leave era1 centred again.
		Do("tap 400 328", "drag 100 700 240", "wait 2", "drag 100 700 240", "wait 2", "drag 100 700 240", "wait 2");
		Assert.InRange(X("era1"), 209, 213);
		Do("tap 400 240", "wait 1");
		Assert.True(Shows("levelbg"));
		Do("tap 64 416", "wait 1", "tap 64 416", "wait 1");
		Assert.True(Shows("playbg"));
		Assert.False(Shows("era1"));
	}

	[Fact]
	public void LevelListShowsStarsBlocksAndLoadsTheLevelScene()
	{
		Boot();
		Completed(1, 4);
		OpenLevels();
		// The small-width and x < 150 filters count only the stars inside the level list.
		Assert.Equal(3, PlayerLoop.Drawn.FindAll(d => d.name == "star" && d.rect.width < 20 && d.rect.x < 150).Count);
		Assert.True(Shows("You have 3"));
		Assert.Equal(2, PlayerLoop.Drawn.FindAll(d => d.name == "levelbg").Count);
		TapLevel(3);
		Do("wait 1.2");
		// After tapping level 3, Last still reads LoadLevel menu, while levels 2 and 1 load their
		// own scenes.
		Assert.Equal("LoadLevel menu", Last);
		TapLevel(2);
		Do("wait 1.2");
		Assert.Equal("LoadLevel era1_02", Last);
		Do("key Escape", "wait 1");
		TapLevel(1);
		Do("wait 1.2");
		Assert.Equal("LoadLevel era1_intro", Last);
		Do("key Escape", "wait 1", "tap 64 416", "wait 1");
		Assert.True(Shows("era1"));
	}

	[Fact]
	public void StarTotalOfALiteWorldCountsEachLevelOnce()
	{
		Boot();
		Completed(3, 4);
		OpenLevels();
		// With Completed(3, 4), the world total reads 9.
		Assert.True(Shows("You have 9"));
	}

	[Fact]
	public void FullEditionLevelNeedsItsStars()
	{
		Boot();
		LevelSelection.isLite = false;
		Completed(4, 2);
		OpenLevels();
		// In the full edition, 4 stars are shown against 9 needed, and level 5 asks for 6 more
		// stars.
		Assert.True(Shows("You have 4") && Shows("9 needed"));
		TapLevel(5);
		Assert.True(Shows("You need to earn 6 stars to access this level."));
		Do("tap 400 328");
		TapLevel(6);
		Do("wait 1.2");
		Assert.Equal("LoadLevel menu", Last);
	}

	[Fact]
	public void BackKeyAsksToLeaveAndStepsBackWithAGuard()
	{
		Boot();
		Do("wait 8");
		Hold(KeyCode.Escape);
		Assert.True(Shows("Leave the tracks?"));
		// Holding Escape only asks whether to leave and does not quit yet.
		Assert.False(PlayerLoop.Quit);
		Do("tap 320 328", "tap 400 260", "key Escape");
		Assert.True(Shows("era1"));
		Do("wait 1", "key Escape", "wait 1");
		Assert.False(Shows("era1"));
		Do("tap 400 260", "wait 1", "tap 400 240", "wait 1", "tap 500 435", "wait 1");
		Assert.True(Shows("You have 0"));
		Do("key Escape", "wait 1");
		Assert.True(Shows("unlock_era"));
		Do("key Escape", "wait 1");
		Assert.True(Shows("era1") && !Shows("unlock_era"));
		// The last Escape asks again, and the confirm tap at 480 328 records Quit and sets
		// PlayerLoop.Quit.
		Do("key Escape", "wait 1", "key Escape", "tap 480 328");
		Assert.Equal("Quit", Last);
		Assert.True(PlayerLoop.Quit);
	}
}
