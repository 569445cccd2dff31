/*
 * Checks payouts, saved state across a reload, and how a stored value reacts to an edit.
 * ThePaytable calls the private getWin by reflection. The other tests reload the scene with
 * Host.Load and read values back from the screen and from PlayerPrefs.json.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RuleTests : Play
{
	// Each reel's top, middle and bottom item; 0 is a blank, 1 the cherry.
	[Theory]
	[InlineData("010 010 010", 3, 5000)]
	[InlineData("010 010 010", 2, 2000)]
	[InlineData("010 010 010", 1, 1000)]
	[InlineData("100 001 010", 1, 80)]
	[InlineData("020 010 020", 1, 120)]
	[InlineData("030 030 030", 2, 80)]
	[InlineData("040 040 010", 1, 40)]
	[InlineData("050 050 050", 1, 10)]
	[InlineData("030 040 050", 1, 5)]
	[InlineData("100 020 001", 1, 5)]
	[InlineData("020 010 030", 3, 6)]
	[InlineData("020 030 040", 3, 0)]
	public void ThePaytable(string reels, int bet, int win)
	{
		GameObject canvas = Host.Load();
		// Each space-separated group becomes one reel's digits, so "100 001 010" gives {1,0,0},
		// {0,0,1}, {0,1,0}.
		int[][] items = reels.Split(' ').Select(reel => reel.Select(item => item - '0').ToArray()).ToArray();
		// The bet from the test data is the last argument, and getWin's result is compared with
		// win.
		object[] args = new object[] { items, new int[1][], new int[1], 1, bet };

		Assert.Equal(win, typeof(Game).GetMethod("getWin", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(canvas.GetComponent<Game>(), args));
	}

	[Fact]
	public void CreditsBetAndReelsSurviveARestartAndAreNotSavedInClear()
	{
		Host.Load();
		Host.Click("bt_betone");
		Host.Click("bt_spin");
		waitSpin();
		int credit = shown("CREDITS");
		// Reel lines on screen begin with "(" and are kept to compare after the reload.
		string[] reels = screen.Where(line => line.StartsWith("(")).ToArray();

		Host.Load();
		Assert.Equal(credit, shown("CREDITS"));
		Assert.Equal(1, shown("BET"));
		Assert.Equal(reels, screen.Where(line => line.StartsWith("(")).ToArray());
		string saved = File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"));
		// Neither the key names nor the decoded Reel1 text may appear as plain text in the file.
		foreach (string clear in new string[] { "Credit", "Bet", "Reel1", "SpinCount", SecurityPlayerPrefs.GetString("Reel1", "") })
			Assert.DoesNotContain(clear, saved);
	}

	[Theory]
	[InlineData(false, 5000)]
	[InlineData(true, 300)]
	public void ATamperedValueReadsAsTheDefault(bool tamper, int credit)
	{
		SecurityPlayerPrefs.SetInt("Credit", 5000);
		string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		string saved = File.ReadAllText(file);
		// The character five past the last colon becomes B if it was A, and A otherwise. The
		// tampered case expects CREDITS to show 300 instead of the stored 5000.
		int at = saved.LastIndexOf(':') + 5;
		if (tamper) File.WriteAllText(file, saved.Substring(0, at) + (saved[at] == 'A' ? 'B' : 'A') + saved.Substring(at + 1));

		Host.Load();
		Assert.Equal(credit, shown("CREDITS"));
	}
}
