/*
 * Each test plays the game through Host the way a player would. The test calls Load, clicks
 * buttons by name or label and runs frames with Host.Wait. It then checks four things: what
 * Host.Show puts on the screen, the values saved with SecurityPlayerPrefs, Game's private fields
 * read by reflection, and the lines the SDK classes log. Saved data written before Load acts as
 * what an earlier session left behind. Frames run at once, not at the clock's pace, so a test
 * covering several game seconds still finishes quickly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using TapjoyUnity;
using Xunit;

// One test a job of the game, played through the host as a player would.
public class JobTests : Play
{
	[Fact]
	public void StartRestoresTheDefaultsBuildsTheScreenAndConnectsTheServices()
	{
		// Play gives each test an empty data folder, so this is a first start.
		Host.Load();

		// 300 credits and a bet of 3 are the starting values the later tests count from.
		Assert.Equal(300, shown("CREDITS"));
		Assert.Equal(3, shown("BET"));
		Assert.Equal(0, shown("WINNINGS"));
		foreach (string button in new string[] { "bt_setting", "bt_spin", "bt_betmax", "bt_betone", "bt_leader", "bt_free" })
			Assert.NotNull(Host.Find(button));
		Assert.DoesNotContain("CURRENT CREDITS", screen);
		Assert.DoesNotContain("Check your Achievements!", screen);
		// Both bounds are taken at the moment of the assertion, so the hourly bonus must fall due
		// between 9 and 10 minutes from now, and the daily one within the coming hour.
		Assert.InRange(DateTime.Parse(SecurityPlayerPrefs.GetString("hourly", "")), DateTime.UtcNow.AddMinutes(9), DateTime.UtcNow.AddMinutes(10));
		Assert.InRange(DateTime.Parse(SecurityPlayerPrefs.GetString("daily", "")), DateTime.UtcNow.AddMinutes(59), DateTime.UtcNow.AddHours(1));
		Assert.Equal(1, SecurityPlayerPrefs.GetInt("OpenCount", 0));
		Assert.True(Tapjoy.IsConnected);
		Assert.True(Social.localUser.authenticated);
		Assert.True(Advertisement.isInitialized);
	}

	[Fact]
	public void TheHostGoesOnAfterAWaitWithoutSeconds()
	{
		// The input ends after three lines, so ReadLine returns null and Main returns. A bare
		// "wait" has an empty argument, which TryParse rejects just as it rejects "abc".
		Console.SetIn(new StringReader("wait\nwait abc\nshow\n"));
		Host.Main();

		Assert.Contains("wait takes a number of seconds", log);
		// show writes the screen to the console, which Play captures in log.
		Assert.Contains("CREDITS", log);
	}

	[Fact]
	public void SpinStopsTheReelsInOrderOnWhatWasScoredAndPays()
	{
		Host.Load();
		Host.Click("bt_spin");
		List<int> stopped = new List<int>();
		// This polls once a frame for up to 600 frames, or 10 game seconds. A column is recorded
		// the first frame its reel_status entry for machine 0 reads 0, so the list holds the order
		// in which the reels stopped.
		for (int frame = 0; frame < 600 && stopped.Count < 3; frame++)
		{
			Host.Wait(1f / 60);
			int[] status = field<int[][]>("reel_status")[0];
			for (int col = 0; col < 3; col++)
				if (status[col] == 0 && !stopped.Contains(col)) stopped.Add(col);
		}
		waitSpin();

		Assert.Equal(new int[] { 0, 1, 2 }, stopped);
		int[][] scored = field<int[][][]>("reel_item")[0];
		// Only reel symbols print in parentheses, column by column and top to bottom. Flattening
		// reel_item for machine 0 the same way must give the same sequence, with item 0 shown as
		// "( )".
		string[] rows = screen.Where(line => line.StartsWith("(")).ToArray();
		Assert.Equal(scored.SelectMany(col => col).Select(item => item == 0 ? "( )" : "(item_" + item + ")"), rows);
		int win = shown("WINNINGS");
		Assert.Equal(field<int>("win"), win);
		// 297 is the starting 300 credits less the default bet of 3.
		Assert.Equal(297 + win, shown("CREDITS"));
		Assert.Equal(297 + win, SecurityPlayerPrefs.GetInt("Credit", 0));
		Assert.Equal(1, SecurityPlayerPrefs.GetInt("SpinCount", 0));
		// Reel1 saves machine 0's reel indexes joined with "|", for example "4|17|9".
		Assert.Equal(string.Join("|", field<int[][]>("reel_index")[0]), SecurityPlayerPrefs.GetString("Reel1", ""));
	}

	[Fact]
	public void AWinningSpinCountsUpRefusesTheNextSpinUntilItEndsAndPays()
	{
		Host.Load();
		int win = 0, credit = 0;
		// This spins up to 50 times until a win appears. The inner loop breaks as soon as WINNINGS
		// turns nonzero, which leaves the count-up running. credit holds the credits after the bet
		// was taken, and a losing spin is run to its end by waitSpin.
		for (int spin = 0; spin < 50 && win == 0; spin++)
		{
			credit = shown("CREDITS") - 3;
			Host.Click("bt_spin");
			for (int frame = 0; frame < 600 && shown("WINNINGS") == 0 && field<bool>("isSpinning"); frame++) Host.Wait(1f / 60);
			win = shown("WINNINGS");
			if (win == 0) waitSpin();
		}
		Assert.True(win > 0);
		Host.Wait(0.2f);
		// Number counts over one second, so after 0.2 s the credits shown lie somewhere between
		// the old value and one below the full amount.
		Assert.InRange(shown("CREDITS"), credit, credit + win - 1);

		// The count-up is still running when this click comes. The credits after a further second
		// equal credit + win, with no bet taken, which shows the click was refused.
		Host.Click("bt_spin");
		Host.Wait(1f);
		Assert.Equal(credit + win, shown("CREDITS"));
		Assert.Equal(credit + win, SecurityPlayerPrefs.GetInt("Credit", 0));

		Host.Click("bt_spin");
		// Once the count-up has ended, a click spins at once and takes the bet of 3.
		Assert.Equal(credit + win - 3, shown("CREDITS"));
	}

	[Theory]
	[InlineData("bt_spin", 2)]
	[InlineData("bt_betmax", 0)]
	public void TooFewCreditsOpenTheFreeCreditsPopup(string button, int credit)
	{
		// With 2 credits the default bet of 3 cannot be placed, and with 0 credits no max bet can
		// be placed either.
		SecurityPlayerPrefs.SetInt("Credit", credit);
		Host.Load();
		Host.Click(button);

		Assert.Equal(credit, shown("CURRENT CREDITS"));
		Assert.Equal(credit, shown("CREDITS"));
		Assert.False(field<bool>("isSpinning"));
	}

	[Fact]
	public void BetOneGoesRoundFromOneToThree()
	{
		Host.Load();
		List<int> bets = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			// The bet starts at the default of 3, so the first click wraps it to 1.
			Host.Click("bt_betone");
			bets.Add(shown("BET"));
		}
		Assert.Equal(new int[] { 1, 2, 3, 1 }, bets);
	}

	[Theory]
	[InlineData(300, 3, 297)]
	[InlineData(2, 2, 0)]
	public void MaxBetBetsWhatTheCreditsAllowAndSpins(int credit, int bet, int left)
	{
		// The max bet is whichever is smaller, 3 or the credits: 300 gives a bet of 3 and leaves
		// 297, and 2 gives a bet of 2 and leaves 0.
		SecurityPlayerPrefs.SetInt("Credit", credit);
		SecurityPlayerPrefs.SetInt("Bet", 1);
		Host.Load();
		Host.Click("bt_betmax");

		Assert.Equal(bet, shown("BET"));
		Assert.Equal(left, shown("CREDITS"));
		Assert.True(field<bool>("isSpinning"));
	}

	[Fact]
	public void FreeCreditsPopupOpensWithAnInterstitialAndCloses()
	{
		Host.Load();
		Host.Click("bt_free");

		Assert.Equal(300, shown("CURRENT CREDITS"));
		Assert.Contains("AdMob: interstitial shown.", log);
		Host.Click("bt_close");
		Assert.DoesNotContain("CURRENT CREDITS", screen);
	}

	[Theory]
	[InlineData("hourly", "Get 50 Credits", 50, 4)]
	[InlineData("daily", "Get 250 Credits", 250, 24)]
	public void ABonusThatIsDuePaysOnceAndComesBackLater(string key, string label, int reward, int hours)
	{
		// A due time one minute in the past makes the bonus claimable at once.
		SecurityPlayerPrefs.SetString(key, DateTime.UtcNow.AddMinutes(-1).ToString());
		Host.Load();
		Host.Click("bt_free");
		Assert.True(Host.Click(label));

		Assert.Equal(300 + reward, shown("CREDITS"));
		Assert.Equal(300 + reward, shown("CURRENT CREDITS"));
		// Once claimed, no on-screen button carries the label any more.
		Assert.False(Host.Click(label));
		Assert.InRange(DateTime.Parse(SecurityPlayerPrefs.GetString(key, "")), DateTime.UtcNow.AddHours(hours).AddMinutes(-1), DateTime.UtcNow.AddHours(hours));
	}

	[Theory]
	[InlineData(ShowResult.Finished, 30)]
	[InlineData(ShowResult.Skipped, 0)]
	[InlineData(ShowResult.Failed, 0)]
	public void OnlyAFinishedRewardedVideoPays(ShowResult result, int reward)
	{
		Host.Load();
		Host.Click("bt_free");
		// The result is set before the click, because Show hands it straight to the callback.
		Advertisement.result = result;
		Host.Click("WATCH AD & GET 30");

		Assert.Equal(300 + reward, shown("CREDITS"));
		if (reward > 0)
		{
			// Only a finished video pays 30 coins. It then starts a five-minute wait, shown as a
			// countdown, and takes RewardAds out of the buttons Find can reach.
			Assert.Contains("Next ad in 04:59", screen);
			Assert.Null(Host.Find("RewardAds"));
		}
		else
		{
			Assert.NotNull(Host.Find("RewardAds"));
		}
	}

	[Fact]
	public void ABonusThatComesDueEnablesItsButtonAndRestartsTheBlink()
	{
		SecurityPlayerPrefs.SetString("hourly", DateTime.UtcNow.AddSeconds(2).ToString());
		// Moving the ad an hour ahead leaves the hourly bonus as the only thing that can come due.
		// Until it does, the blink image on bt_free stays at alpha 0.
		SecurityPlayerPrefs.SetString("ad", DateTime.UtcNow.AddHours(1).ToString());
		Host.Load();
		Image blink = Host.Find("bt_free").transform.GetChild(0).GetComponent<Image>();
		Host.Wait(0.3f);
		Assert.Equal(0f, blink.color.a);
		Host.Click("bt_free");
		Assert.Null(Host.Find("HourlyObject"));

		// The due time is compared against the real clock, so waitFor sleeps 25 ms before each
		// frame.
		waitFor(() => Host.Find("Get 50 Credits") != null);
		Host.Wait(0.3f);
		Assert.NotEqual(0f, blink.color.a);
	}

	[Fact]
	public void SettingsPopupOpensWithAnInterstitialAndCloses()
	{
		Host.Load();
		Host.Click("bt_setting");

		Assert.Contains("Check your Achievements!", screen);
		Assert.Contains("AdMob: interstitial shown.", log);
		Host.Click("bt_close");
		Assert.DoesNotContain("Check your Achievements!", screen);
	}

	[Fact]
	public void LeaderboardShowsTheTotalWinAndAchievementsTheWinsReported()
	{
		Host.Load();
		// This spins up to 300 times until the top-row win type of machine 0 falls in 1 to 6.
		for (int spin = 0; spin < 300 && (field<int[][]>("win_type")[0][0] < 1 || field<int[][]>("win_type")[0][0] > 6); spin++)
		{
			Host.Click("bt_spin");
			waitSpin();
		}
		int type = field<int[][]>("win_type")[0][0];
		Assert.InRange(type, 1, 6);

		Host.Click("bt_leader");
		Assert.Contains("Leaderboard LEADERBOARD_ID: " + SecurityPlayerPrefs.GetInt("WinAll", 0), log);
		Host.Click("bt_setting");
		Host.Click("Achievements");
		// Only the last achievements line is searched, because an earlier one may not yet hold
		// this win.
		Assert.Contains("ACHIEVEMENT_ID_" + type, log.Substring(log.LastIndexOf("Achievements: ")));
	}

	[Theory]
	[InlineData("REVIEW", "True")]
	[InlineData("LATER", "False")]
	public void TheReviewDialogSavesAReviewOrJustCloses(string answer, string isReview)
	{
		// Stored with a SpinCount of 51, the game is expected to raise the review dialog after
		// some number of times the free-credits popup is opened and closed.
		SecurityPlayerPrefs.SetInt("SpinCount", 51);
		Host.Load();
		for (int i = 0; i < 300 && !screen.Contains("REVIEW"); i++)
		{
			Host.Click("bt_free");
			Host.Click("bt_close");
		}
		Host.Click(answer);

		Assert.DoesNotContain("REVIEW", screen);
		Assert.Equal(isReview, SecurityPlayerPrefs.GetString("isReview", "False"));
		// Only REVIEW opens the store page and saves isReview as True. LATER just closes the
		// dialog.
		Assert.Equal(answer == "REVIEW", log.Contains("OpenURL market://details?id=com.examplegames.wildfruits"));
	}

	[Fact]
	public void WriteReviewOpensTheStorePage()
	{
		Host.Load();
		Host.Click("bt_setting");
		Host.Click("Write Review");

		Assert.Contains("OpenURL market://details?id=com.examplegames.wildfruits", log);
	}

	[Fact]
	public void SoundButtonsSwitchTheSoundOffAndOn()
	{
		Host.Load();
		Host.Click("soundButton");

		Assert.Equal("bt_sound_off", GameObject.Find("soundButton").GetComponent<Image>().sprite.name);
		Assert.Equal("bt_sound_off", GameObject.Find("soundButton_inner").GetComponent<Image>().sprite.name);
		Assert.Equal("False", SecurityPlayerPrefs.GetString("isSound", ""));
		Host.Click("soundButton");
		Assert.Equal("bt_sound_on", GameObject.Find("soundButton").GetComponent<Image>().sprite.name);
		Assert.Equal("True", SecurityPlayerPrefs.GetString("isSound", ""));
	}

	[Fact]
	public void PauseSchedulesTheRemindersAndResumeCancelsTheFirstTwo()
	{
		Host.Load();
		Engine.ApplicationPause(true);

		// Pausing schedules reminders 1 to 8 and 107 but not 182. Resuming cancels only 1 and 2.
		for (int id = 1; id <= 8; id++)
			Assert.Contains("Notification " + id + " at", log);
		Assert.Contains("Notification 107 at", log);
		Assert.DoesNotContain("Notification 182 at", log);
		Engine.ApplicationPause(false);
		Assert.Contains("Notification 1 cancelled", log);
		Assert.Contains("Notification 2 cancelled", log);
	}

	[Fact]
	public void FromTheSecondStartTheBannerIsShownOpensItsLinkAndIsCachedForTheNext()
	{
		Host.Load();
		Host.Wait(0.5f);
		// The first start shows no banner within half a second.
		Assert.Null(GameObject.Find("Banner"));

		Host.Load();
		waitFor(() => GameObject.Find("Banner") != null);
		// The banner takes the size of the 300x200 PNG that Play writes and the server hands out
		// through http_proxy.
		Assert.Equal(new Vector2(300, 200), GameObject.Find("Banner").GetComponent<RectTransform>().rect.size);
		Host.Click("Banner");
		Assert.Contains("OpenURL " + BANNER_LINK, log);
		Assert.Null(GameObject.Find("Banner"));
		Assert.Null(GameObject.Find("BlackScreen"));

		// The server logs a GET line for each fetch of promo.png, so splitting the log on that
		// name gives one piece more than the number of fetches. An unchanged count on the third
		// start means the image came from the cache.
		int downloads = log.Split("/promo.png").Length;
		Host.Load();
		waitFor(() => GameObject.Find("Banner") != null);
		Assert.Equal(downloads, log.Split("/promo.png").Length);
		Host.Click("BannerClose");
		Assert.Null(GameObject.Find("Banner"));
	}

	[Fact]
	public void ResumeFourHoursAfterTheLastBannerAsksForANewOne()
	{
		// The last banner is set five hours back, so resuming asks for a new one even though this
		// start showed none.
		SecurityPlayerPrefs.SetString("banner", DateTime.UtcNow.AddHours(-5).ToString());
		Host.Load();
		Host.Wait(0.5f);
		Assert.Null(GameObject.Find("Banner"));

		Engine.ApplicationPause(false);
		waitFor(() => GameObject.Find("Banner") != null);
	}

	[Theory]
	[InlineData("ResultBuyItem", "cancelIAP", "False")]
	[InlineData("ResultBuyItem", "com.midalio.wildfruits.iap.noad", "True")]
	[InlineData("ResultRestoreItem", "com.midalio.wildfruits.iap.noad", "True")]
	public void AStoreSuccessSavesNoAds(string method, string result, string isNoAD)
	{
		GameObject canvas = Host.Load();
		// The result string is sent straight to Game's method of that name. Buying or restoring
		// the no-ads product saves isNoAD as True, while cancelIAP leaves it False.
		canvas.SendMessage(method, result);

		Assert.Equal(isNoAD, SecurityPlayerPrefs.GetString("isNoAD", "False"));
	}
}
