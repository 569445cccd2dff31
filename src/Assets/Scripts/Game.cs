/*
 * Runs a three-reel slot machine with credits and bets, timed free-credit rewards, a rewarded
 * video ad, leaderboard and achievement reporting, a downloaded promo banner and scheduled local
 * notifications. Awake sizes the world, creates the audio sources and connects the services; Start
 * restores saved state through SecurityPlayerPrefs and builds the free-credits, settings and game
 * views in code. A spin runs from startSpin to getWin to spinReels. The reel callbacks onReelBroke
 * and onReelStopped then stop the columns one by one until stopSpin and updateResult pay out and
 * save. Hidden views are moved off-screen sideways rather than disabled, and Update refreshes the
 * reward countdowns about once per second and animates the win caption.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using TapjoyUnity;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Random = UnityEngine.Random;

/// <summary>
/// All game state lives in instance fields shared by the button handlers, the coroutines and
/// Update. Most methods read or write credit, bet, win and the per-machine arrays directly. The
/// Text and GameObject fields are only assigned while Start builds the views, so nothing that
/// touches them may run before Start.
/// </summary>
public class Game : MonoBehaviour
{
	/// <summary>
	/// The "__Internal" library name binds these declarations to native code linked statically into
	/// the player binary, which is how Unity reaches iOS plugin functions.
	/// </summary>
	[DllImport("__Internal")]
	public static extern void _ShowAlertView(string title, string message, string buttonOKText);

	[DllImport("__Internal")]
	public static extern void _ShowConfirmView(string title, string message, string buttonNoText, string buttonYesText);

	[DllImport("__Internal")]
	private static extern void _InAppInit();

	[DllImport("__Internal")]
	private static extern void _BuyItem(string strProductId);

	[DllImport("__Internal")]
	private static extern void _RestoreCompletedTransactions();

	// Project Setting
	private const string PROJECT_NAME = "Wild Fruits";
	private const string PROJECT_ID = "wildfruits";
	private const string PROJECT_VERSION = "1.0";
	private const string COMMON_FONT = "Fonts/Rambla-Bold";
	private const string NUMBER_FONT = "Fonts/Digital-7MonoA";
	private const string APPLE_ID = "APPLE_APP_ID";
	private const string APP_ID = "com.examplegames.wildfruits";
	private const string CROSS_URL = "http://cross.zensavik.com/cross/?title=wildfruits";
	private const string REVIEW_URL_IOS = "http://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=APPLE_APP_ID&pageNumber=0&sortOrdering=2&type=Purple+Software&mt=8";
	private const string REVIEW_URL_ANDROID = "market://details?id=com.examplegames.wildfruits";
	private const string FACEBOOK_URL = "http://www.facebook.com/midalio";
	private const string DEVELOPER_URL_IOS = "itms-apps://itunes.com/apps/examplegames";
	private const string DEVELOPER_URL_ANDROID = "market://search?q=pub:Example Games";

	/// <summary>
	/// Screen size in pixels (S_) and the world size that the UI is laid out in (W_). W_HEIGHT is
	/// fixed at 1136 units and W_WIDTH follows the screen aspect; both are set in Awake.
	/// </summary>
	private float S_WIDTH;
	private float S_HEIGHT;
	private float W_WIDTH;
	private float W_HEIGHT;

	/// <summary>
	/// Economy constants: the starting credit for a fresh install and the three free-credit
	/// rewards. Their values are also built into the popup texts, so the texts follow any change
	/// made here.
	/// </summary>
	private const int CREDITS = 300;
	private const int HOURLY_REWARD = 50;
	private const int DAILY_REWARD = 250;
	private const int AD_REWARD = 30;
	/// <summary>
	/// MACHINE and PAYLINES size the per-machine and per-payline arrays. Start, startSpin and
	/// getWin index columns 0, 1 and 2 directly, so REEL_COUNT has to stay 3. MAXBET caps the bet
	/// cycle in onBetOne and earns the top jackpot; MULTIPLE is the bet level that earns the middle
	/// jackpot in getWin.
	/// </summary>
	private const int MACHINE = 1;
	private const int REEL_COUNT = 3;
	private const int PAYLINES = 1;
	private const int MAXBET = 3;
	private const int MULTIPLE = 2;

	// TouchVariables
	private bool isTouch;
	private float touchPosX, touchPosY;
	private float touchPosX0, touchPosY0;
	private float touchWorldX0, touchWorldX;
	private bool isMovingX;

	// GAME SOUNDS
	public AudioClip buttonSound;
	public AudioClip stopSound;
	public AudioClip winSound;
	public AudioClip loseSound;
	public AudioClip adjustSound;
	public AudioClip creditSound;
	public AudioClip[] reelSound;
	private AudioSource audioSource;
	private AudioSource reelSource;

	private GameObject gameView;
	private GameObject freeView;
	private GameObject infoView;
	private GameObject bannerView;
	private GameObject show;
	/// <summary>
	/// isSound gates every sound call. isNoAD suppresses interstitials. isReview stops review
	/// prompts once the player has agreed to review.
	/// </summary>
	private bool isSound, isNoAD, isReview;
	/// <summary>
	/// isSpinning blocks the spin and bet buttons from the start of a spin until the result
	/// settles. isRunLineEffect keeps the winning-symbol coroutine looping. isRunEffect and
	/// timerEffect drive the caption scaling in Update.
	/// </summary>
	private bool isSpinning, isFreeView, isRunLineEffect, isRunEffect;
	private float timerEffect;
	/// <summary>
	/// lucky_timer counts down the spins that get the raised stop chance in startSpin. spin_count
	/// mirrors the saved SpinCount, which startSpin reads back at each spin.
	/// </summary>
	private int spin_count, lucky_timer;

	private GameObject creditNumber, creditNumber_free, winNumber, betNumber, freeCredit, payTable;
	private ArrayList[] paylineImages;

	/// <summary>
	/// Next unlock times, in UTC, for the hourly, daily and ad rewards. ticks is the moment
	/// updateTimer last ran; Update compares it with the current time so the texts refresh at most
	/// once per whole second.
	/// </summary>
	private DateTime hourly, daily, ad;
	private long ticks;
	private UnityEngine.UI.Text hourlyText, dailyText, adText, hourlyGetText, dailyGetText, adWatchText;
	/// <summary>
	/// Each flag is true while its reward can be collected. While it is false, the countdown text
	/// shows and the matching button is disabled.
	/// </summary>
	private bool isHourly = false, isDaily = false, isAdAvailable = false, isAdTimed = false;

	private int credit, bet, win;
	/// <summary>
	/// reel holds one symbol strip per column. reel_index[machine][column] is the strip position
	/// that lands on the payline. paylines gives, for each payline, a row per column, where 1 means
	/// the middle row.
	/// </summary>
	private int[][] reel, paylines, reel_index;
	/// <summary>
	/// reel_item[machine][column][row] holds the three visible symbols of a column: row 0 above the
	/// payline, row 1 on it, row 2 below it. startSpin rebuilds it each spin for getWin.
	/// </summary>
	private int[][][] reel_item;
	/// <summary>
	/// Per-column offset read by adjustReel and subtracted from reel_index before positions are
	/// saved. Start creates it filled with zeros.
	/// </summary>
	private int[][] reel_adjust;
	/// <summary>
	/// win_type[machine][payline] is the prize category that getWin picks: 1 to 9 for wins (lower
	/// is better) and 100 for no win.
	/// </summary>
	private int[][] win_type;
	/// <summary>
	/// payline_win[machine][payline][column] is the row (0, 1 or 2) of the symbol that counts for
	/// the win, or -1 when that column has none. runLineEffect flashes these rows.
	/// </summary>
	private int[][][] payline_win;
	/// <summary>
	/// reel_status is 1 for each spinning column and 0 once it stops; machine_status does the same
	/// per machine. onReelStopped finishes the spin when every entry reads 0.
	/// </summary>
	private int[][] reel_status;
	private int[] machine_status;
	private List<int[]> identicals;
	/// <summary>
	/// Prize of each machine from the latest getWin call; startSpin adds these up into win.
	/// </summary>
	private int[] machine_win;
	 

	// Banner related variables
	private string bannerLink;
	private bool isBanner;

	/// <summary>
	/// Unity Ads game IDs and test flag, set in the Inspector. Start reads only the Android ID.
	/// </summary>
	[SerializeField] private string iosGameId;
	[SerializeField] private string androidGameId;
	[SerializeField] private bool enableTestMode;

	/// <summary>
	/// Achievement IDs indexed by win_type minus one, so prize categories 1 to 6 each map to one
	/// achievement in updateResult.
	/// </summary>
	private string[] achievementID = new string[] { "ACHIEVEMENT_ID_1", "ACHIEVEMENT_ID_2", "ACHIEVEMENT_ID_3", "ACHIEVEMENT_ID_4", "ACHIEVEMENT_ID_5", "ACHIEVEMENT_ID_6" };

	/// <summary>
	/// Runs before Start. It sets up the world size, the audio sources and the service connections
	/// that Start and the view builders depend on.
	/// </summary>
	private void Awake()
	{
		//Set Gravity to (0, 0, 0)
		Physics.gravity = new Vector3(0f, 0f, 0f);

		S_WIDTH = Screen.width;
		S_HEIGHT = Screen.height;
		// An orthographic size of 568 makes the visible world exactly 1136 units tall on any
		// screen, and the width follows the aspect ratio. For example, a 1080×1920 screen gives
		// 1136 × 0.5625 ≈ 639 units.
		Camera.main.orthographicSize = 1136f / 2;
		W_WIDTH = 1136f * (S_WIDTH / S_HEIGHT);
		W_HEIGHT = 1136f;

		//Set Frame-rates to 60
		Application.targetFrameRate = 60;
		if (S_HEIGHT > 1000f)
		{
			Time.fixedDeltaTime = 0.005f;
		}
		else
		{
			Time.fixedDeltaTime = 0.005f;
		}

		// Two sources let the looping reel sound on reelSource keep playing while playSound fires
		// short effects on audioSource.
		audioSource = gameObject.AddComponent<AudioSource>();
		audioSource.playOnAwake = false;
		reelSource = gameObject.AddComponent<AudioSource>();
		reelSource.playOnAwake = false;
		reelSource.volume = 1f;
		reelSource.loop = true;
		// This is only the first clip: spinReels picks a random one from reelSound for each spin,
		// so reelSound needs at least one entry.
		reelSource.clip = reelSound[0];

		// The handlers are subscribed before Connect, so even a connection result that arrives at
		// once gets logged.
		Tapjoy.OnConnectSuccess += HandleConnectSuccess;
		Tapjoy.OnConnectFailure += HandleConnectFail;
		if (!Tapjoy.IsConnected) Tapjoy.Connect();

		// Activating Play Games makes it the Social backend before sign-in, so the later Social
		// leaderboard and achievement calls go through it.
		PlayGamesPlatform.Activate();
		Social.localUser.Authenticate(HandleAuthenticated);

	}

	public  void HandleConnectSuccess()
	{
		Debug.Log("Tapjoy connect successful.");
	}

	public  void HandleConnectFail()
	{
		Debug.Log("Tapjoy connect fail.");
	}

	/// <summary>
	/// Restores saved state, creates the reel data and per-machine arrays, builds the views, then
	/// starts the banner fetch and Unity Ads. The fields are filled before the view builders run
	/// because those builders read credit, bet and the reward times.
	/// </summary>
	private void Start()
	{
		// Booleans are stored as the strings that bool.ToString produces and read back with
		// bool.Parse; a stored string that is not a boolean would throw here.
		isSound = bool.Parse(SecurityPlayerPrefs.GetString("isSound", true.ToString()));
		isReview = bool.Parse(SecurityPlayerPrefs.GetString("isReview", false.ToString()));
		isNoAD =  false;

		// On first launch the hourly reward unlocks 10 minutes after install, the daily one after
		// an hour, and the ad at once. Writing the values straight back fixes these defaults, so a
		// relaunch does not push them forward again. The times go through DateTime.ToString and
		// DateTime.Parse, which both use the current culture.
		hourly = DateTime.Parse(SecurityPlayerPrefs.GetString("hourly", DateTime.UtcNow.AddMinutes(10).ToString()));
		daily = DateTime.Parse(SecurityPlayerPrefs.GetString("daily", DateTime.UtcNow.AddHours(1).ToString()));
		ad = DateTime.Parse(SecurityPlayerPrefs.GetString("ad", DateTime.UtcNow.ToString()));

		SecurityPlayerPrefs.SetString("hourly", hourly.ToString());
		SecurityPlayerPrefs.SetString("daily", daily.ToString());
		SecurityPlayerPrefs.SetString("ad", ad.ToString());

		// A SpinCount of 0 marks a player who has never spun; startSpin uses it to start a lucky
		// streak on the very first spin.
		spin_count = SecurityPlayerPrefs.GetInt("SpinCount", 0);
		credit = SecurityPlayerPrefs.GetInt("Credit", CREDITS);
		bet = SecurityPlayerPrefs.GetInt("Bet", MAXBET);
		win = 0;
		lucky_timer = 0;
		isSpinning = false;
		isRunEffect = false;
		timerEffect = 0;

		// Each strip has 26 positions that alternate a symbol (even index) with a 0 blank (odd
		// index). Symbol 1 appears only at index 0 of each strip, and startSpin relies on this
		// when it steers stops away from that symbol.
		reel = new int[REEL_COUNT][];
		reel[0] = new int[] { 1, 0, 4, 0, 5, 0, 3, 0, 2, 0, 5, 0, 2, 0, 3, 0, 4, 0, 5, 0, 3, 0, 2, 0, 4, 0 };
		reel[1] = new int[] { 1, 0, 5, 0, 3, 0, 4, 0, 2, 0, 4, 0, 5, 0, 3, 0, 2, 0, 4, 0, 2, 0, 3, 0, 5, 0 };
		reel[2] = new int[] { 1, 0, 4, 0, 2, 0, 3, 0, 5, 0, 3, 0, 4, 0, 2, 0, 5, 0, 3, 0, 5, 0, 4, 0, 2, 0 };

		// One payline; the value 1 in each column selects the middle of the three visible rows.
		paylines = new int[][] { new int[] { 1, 1, 1 } };

		reel_item = new int[MACHINE][][];
		reel_index = new int[MACHINE][];
		reel_status = new int[MACHINE][];
		reel_adjust = new int[MACHINE][];
		win_type = new int[MACHINE][];
		payline_win = new int[MACHINE][][];
		machine_status = new int[MACHINE];
		machine_win = new int[MACHINE];

		for (int machine = 0; machine < MACHINE; machine++)
		{
			reel_item[machine] = new int[REEL_COUNT][];

			// Saved stop positions are stored per machine as "a|b|c"; the default puts every reel
			// at index 0.
			string[] nums = SecurityPlayerPrefs.GetString("Reel" + (machine + 1), "0|0|0").Split('|');
			reel_index[machine] = new int[REEL_COUNT];
			reel_index[machine][0] = int.Parse(nums[0]);
			reel_index[machine][1] = int.Parse(nums[1]);
			reel_index[machine][2] = int.Parse(nums[2]);

			reel_status[machine] = new int[REEL_COUNT];
			reel_adjust[machine] = new int[REEL_COUNT];

			win_type[machine] = new int[PAYLINES];
			payline_win[machine] = new int[PAYLINES][];
		}

		identicals = new List<int[]>();

		gameView = GameObject.Find("GameView");
		freeView = GameObject.Find("FreeView");
		infoView = GameObject.Find("InfoView");
		bannerView = GameObject.Find("BannerView");

		paylineImages = new ArrayList[MACHINE];
		for (int machine = 0; machine < MACHINE; machine++)
		{
			paylineImages[machine] = new ArrayList();
		}

		// Each builder needs its view root found just above and the W_ sizes from Awake.
		// initGameView also creates creditNumber, which the reward and spin handlers use later.
		initFreeView();
		initInfoView();
		initGameView();

		// The banner fetch starts only from the second launch onward: the counter is increased
		// after the check, so the first launch sees 0.
		int open_count = SecurityPlayerPrefs.GetInt("OpenCount", 0);
		if (open_count > 0) StartCoroutine(wwwBannerInfo());
		SecurityPlayerPrefs.SetInt("OpenCount", open_count + 1);
		// Only the Android game ID is used, on every platform.
		string gameId = androidGameId;

		// Unity Ads is started at most once. An empty ID, an unsupported platform or an SDK that
		// is already started each only writes a log line.
		if (string.IsNullOrEmpty(gameId))
		{
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
		}
		else if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
		}
		else if (Advertisement.isInitialized)
		{
			Debug.Log("Unity Ads is already initialized.");
		}
		else
		{
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.",
									gameId,
									enableTestMode ? "enabled" : "disabled"));
			Advertisement.Initialize(gameId, enableTestMode);
		}
	}

	void HandleAuthenticated(bool success)
	{
		Debug.Log("HandleAuthenticated: " + success);
	}

	void HandleAchievement(bool success)
	{
		Debug.Log("AchievementReport: " + (success ? "Success" : "Fail"));
	}
	
	/// <summary>
	/// Builds the free-credits popup: a dimming backdrop, the current credit readout, and three
	/// reward buttons (hourly, daily, rewarded video). Each button has a countdown text and a "get"
	/// text, and only one of the two is enabled at a time. The view is then moved off-screen to the
	/// left; onFreeCredits brings it back to the origin.
	/// </summary>
	private void initFreeView()
	{
		GameObject free = new GameObject();
		// A half-transparent black rectangle as large as the world; it dims the game and sits
		// behind the popup.
		free.AddComponent<Image>().canvasRenderer.SetColor(new Color(0f, 0f, 0f, 0.5f));
		RectTransform freeRT = free.GetComponent<RectTransform>();
		freeRT.offsetMin = new Vector2(-W_WIDTH / 2, -W_HEIGHT / 2);
		freeRT.offsetMax = new Vector2(+W_WIDTH / 2, +W_HEIGHT / 2);
		free.transform.SetParent(freeView.transform, false);
		free.transform.localPosition = new Vector3(0, 0, 0);

		GameObject popup = new GameObject();

		popup.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/popup_freecredits");
		popup.GetComponent<Image>().type = Image.Type.Sliced;
		popup.GetComponent<RectTransform>().offsetMax = new Vector2(270, 425);
		popup.GetComponent<RectTransform>().offsetMin = new Vector2(-270, -425);
		popup.transform.SetParent(free.transform, false);
		popup.transform.localPosition = Vector3.zero;

		GameObject close = new GameObject();
		close.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_close");
		close.GetComponent<Image>().SetNativeSize();
		close.AddComponent<Button>().image = close.GetComponent<Image>();
		close.GetComponent<Button>().onClick.AddListener(closeFreeCredits);
		close.transform.SetParent(free.transform, false);
		// The close button sits on the popup's right edge, 60 units below its top. The position is
		// read from the popup's rect after its offsets have been set above.
		close.transform.localPosition = new Vector3(popup.GetComponent<RectTransform>().rect.size.x / 2, popup.GetComponent<RectTransform>().rect.size.y / 2 - 60);

		GameObject numberBG = new GameObject();

		numberBG.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/number_bg");
		numberBG.GetComponent<Image>().type = Image.Type.Sliced;
		numberBG.GetComponent<RectTransform>().offsetMax = new Vector2(126, 28);
		numberBG.GetComponent<RectTransform>().offsetMin = new Vector2(-126, -28);
		numberBG.transform.SetParent(popup.transform, false);
		numberBG.transform.localPosition = new Vector3(0, 250, 0);

		creditNumber_free = new GameObject();
		creditNumber_free.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		creditNumber_free.GetComponent<Text>().text = string.Empty ;
		creditNumber_free.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
		creditNumber_free.GetComponent<Text>().color = Color.red;
		creditNumber_free.GetComponent<Text>().fontSize = 45;
		// Number renders the credit value and receives the shared audio source and credit clip
		// through SetAudio.
		creditNumber_free.AddComponent<Number>().SetNumber(credit);
		creditNumber_free.GetComponent<Number>().SetAudio(audioSource, creditSound);
		creditNumber_free.AddComponent<Outline>().effectColor = new Color(150 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
		creditNumber_free.GetComponent<RectTransform>().offsetMax = new Vector2(105, 50);
		creditNumber_free.GetComponent<RectTransform>().offsetMin = new Vector2(-105, -50);
		creditNumber_free.transform.SetParent(numberBG.transform, false);
		creditNumber_free.transform.localPosition = new Vector3(0, 5, 0);

		GameObject guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "CURRENT CREDITS"; 
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 25;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(100, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-100, -50);
		guide.transform.SetParent(numberBG.transform, false);
		guide.transform.localPosition = new Vector3(0, 42, 0);

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		// The text promises a 4-hour interval, which matches the reset in getHourly; only the
		// first unlock uses the 10-minute default from Start.
		guide.GetComponent<Text>().text = "Collect free " + HOURLY_REWARD + " CREDITS every 4 hours!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(250, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -50);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, 140, 0);

		GameObject hourlyObject = new GameObject("HourlyObject");
		hourlyObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_blue");
		hourlyObject.GetComponent<Image>().SetNativeSize();
		hourlyObject.AddComponent<Button>().image = hourlyObject.GetComponent<Image>();
		hourlyObject.GetComponent<Button>().onClick.AddListener(getHourly);
		// localPosition is set before SetParent. Because SetParent is called with
		// worldPositionStays false, the value is kept as the local offset inside the popup.
		hourlyObject.transform.localPosition = new Vector3(0, 60, 0);
		hourlyObject.transform.SetParent(popup.transform, false);

		// ticks records the current time once, so all three countdowns start from the same moment;
		// Update later compares the clock against it to decide when to refresh.
		ticks = DateTime.UtcNow.Ticks;
		GameObject hourlyTimer = new GameObject();
		hourlyText = hourlyTimer.AddComponent<Text>();
		hourlyText.font = Resources.Load<Font>(NUMBER_FONT);
		// TimeSpan.ToString gives hh:mm:ss followed by a fraction of a second, and Substring(0, 8)
		// keeps hh:mm:ss. For example, 3:05:09.25 left shows as 03:05:09. When the time has
		// already passed, the branch below hides this text.
		hourlyText.text = new TimeSpan(hourly.Ticks - ticks).ToString().Substring(0, 8);
		hourlyText.alignment = TextAnchor.MiddleCenter;
		hourlyText.color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		hourlyText.fontSize = 40;
		hourlyTimer.AddComponent<Outline>().effectColor = new Color(100 / 255f, 90 / 255f, 90 / 255f, 0.3f);
		hourlyTimer.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		hourlyTimer.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		hourlyTimer.transform.SetParent(hourlyObject.transform, false);
		hourlyTimer.transform.localPosition = new Vector3(0, 5, 0);

		GameObject hourlyGet = new GameObject();
		hourlyGetText = hourlyGet.AddComponent<Text>();
		hourlyGetText.font = Resources.Load<Font>(COMMON_FONT);
		hourlyGetText.text = "Get " + HOURLY_REWARD + " Credits";
		hourlyGetText.alignment = TextAnchor.MiddleCenter;
		hourlyGetText.color = Color.white;
		hourlyGetText.fontSize = 35;
		hourlyGet.AddComponent<Outline>().effectColor = Color.black;
		hourlyGet.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		hourlyGet.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		hourlyGet.transform.SetParent(hourlyObject.transform, false);
		hourlyGet.transform.localPosition = new Vector3(0, 0, 0);

		// A time in the past means the reward can be collected, so the "get" text shows. Otherwise
		// the countdown shows and the button stays disabled until updateTimer turns it back on.
		if (hourly.Ticks < ticks)
		{
			isHourly = true;
			hourlyText.enabled = false;
			hourlyGetText.enabled = true;
		}
		else
		{
			isHourly = false;
			hourlyText.enabled = true;
			hourlyGetText.enabled = false;
			hourlyObject.GetComponent<Button>().interactable = false;
		}

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Collect free " + DAILY_REWARD + " CREDITS every day!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(250, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -50);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, -40, 0);

		GameObject dailyObject = new GameObject("DailyObject");
		dailyObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_blue");
		dailyObject.GetComponent<Image>().SetNativeSize();
		dailyObject.AddComponent<Button>().image = dailyObject.GetComponent<Image>();
		dailyObject.GetComponent<Button>().onClick.AddListener(getDaily);
		dailyObject.transform.localPosition = new Vector3(0, -120, 0);
		dailyObject.transform.SetParent(popup.transform, false);

		GameObject dailyTimer = new GameObject();
		dailyText = dailyTimer.AddComponent<Text>();
		dailyText.font = Resources.Load<Font>(NUMBER_FONT);
		dailyText.text = new TimeSpan(daily.Ticks - ticks).ToString().Substring(0, 8);
		dailyText.alignment = TextAnchor.MiddleCenter;
		dailyText.color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		dailyText.fontSize = 40;
		dailyTimer.AddComponent<Outline>().effectColor = new Color(100 / 255f, 90 / 255f, 90 / 255f, 0.3f);
		dailyTimer.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		dailyTimer.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		dailyTimer.transform.SetParent(dailyObject.transform, false);
		dailyTimer.transform.localPosition = new Vector3(0, 5, 0);

		GameObject dailyGet = new GameObject();
		dailyGetText = dailyGet.AddComponent<Text>();
		dailyGetText.font = Resources.Load<Font>(COMMON_FONT);
		dailyGetText.text = "Get " + DAILY_REWARD + " Credits";
		dailyGetText.alignment = TextAnchor.MiddleCenter;
		dailyGetText.color = Color.white;
		dailyGetText.fontSize = 35;
		dailyGet.AddComponent<Outline>().effectColor = Color.black;
		dailyGet.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		dailyGet.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		dailyGet.transform.SetParent(dailyObject.transform, false);
		dailyGet.transform.localPosition = new Vector3(0, 0, 0);

		if (daily.Ticks < ticks)
		{
			isDaily = true;
			dailyText.enabled = false;
			dailyGetText.enabled = true;
		}
		else
		{
			isDaily = false;
			dailyText.enabled = true;
			dailyGetText.enabled = false;
			dailyObject.GetComponent<Button>().interactable = false;
		}

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Watch a Video ad\nand get free " + AD_REWARD + " CREDITS!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, -230, 0);

		GameObject adObject = new GameObject("RewardAds");
		adObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_green");
		adObject.GetComponent<Image>().type = Image.Type.Sliced;
		adObject.GetComponent<RectTransform>().offsetMax = new Vector2(158, 30);
		adObject.GetComponent<RectTransform>().offsetMin = new Vector2(-158, -30);
		adObject.AddComponent<Button>().image = adObject.GetComponent<Image>();
		adObject.GetComponent<Button>().onClick.AddListener(onRewardAds);
		adObject.transform.localPosition = new Vector3(0, -320, 0);
		adObject.transform.SetParent(popup.transform, false);

		GameObject adTimer = new GameObject();
		adText = adTimer.AddComponent<Text>();
		adText.font = Resources.Load<Font>(COMMON_FONT);
		// The ad cooldown shows only minutes and seconds: Substring(3, 5) of "00:04:59.123" gives
		// "04:59".
		adText.text = "Next Ad in " + new TimeSpan(ad.Ticks - ticks).ToString().Substring(3, 5);
		adText.alignment = TextAnchor.MiddleLeft;
		adText.color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		adText.fontSize = 35;
		adTimer.GetComponent<RectTransform>().offsetMax = new Vector2(130, 50);
		adTimer.GetComponent<RectTransform>().offsetMin = new Vector2(-130, -50);
		adTimer.transform.SetParent(adObject.transform, false);
		adTimer.transform.localPosition = new Vector3(0, 5, 0);

		GameObject adGet = new GameObject();
		adWatchText = adGet.AddComponent<Text>();
		adWatchText.font = Resources.Load<Font>(COMMON_FONT);
		adWatchText.text = "WATCH AD & GET " + AD_REWARD;
		adWatchText.alignment = TextAnchor.MiddleCenter;
		adWatchText.color = Color.white;
		adWatchText.fontSize = 33;
		adGet.AddComponent<Outline>().effectColor = Color.black;
		adGet.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		adGet.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		adGet.transform.SetParent(adObject.transform, false);
		adGet.transform.localPosition = new Vector3(0, 0, 0);

		// Unlike the hourly and daily buttons, this one has its interactable state set in both
		// branches.
		if (ad.Ticks < ticks)
		{
			isAdTimed = true;
			adText.enabled = false;
			adWatchText.enabled = true;
			adObject.GetComponent<Button>().interactable = true;
		}
		else
		{
			isAdTimed = false;
			adText.enabled = true;
			adWatchText.enabled = false;
			adObject.GetComponent<Button>().interactable = false;
		}

		// The view is parked one world-width to the left, off-screen. isFreeView records whether
		// it is showing, so startSpin and onMaxBet do not open it twice.
		freeView.transform.localPosition = new Vector3(-W_WIDTH, 0);
		isFreeView = false;
	}

	/// <summary>
	/// Builds the settings popup with achievement, leaderboard and review buttons over a dimming
	/// backdrop, then parks it one world-width to the right. onSetting moves it to the origin and
	/// closeSetting parks it again.
	/// </summary>
	private void initInfoView()
	{
		GameObject info = new GameObject();
		info.AddComponent<Image>().canvasRenderer.SetColor(new Color(0f, 0f, 0f, 0.5f));
		RectTransform infoRT = info.GetComponent<RectTransform>();
		infoRT.offsetMin = new Vector2(-W_WIDTH / 2, -W_HEIGHT / 2);
		infoRT.offsetMax = new Vector2(+W_WIDTH / 2, +W_HEIGHT / 2);
		info.transform.SetParent(infoView.transform, false);
		info.transform.localPosition = new Vector3(0, 0, 0);

		GameObject popup = new GameObject();

		popup.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/popup_empty");
		popup.GetComponent<Image>().type = Image.Type.Sliced;
		popup.GetComponent<RectTransform>().offsetMax = new Vector2(270, 370);
		popup.GetComponent<RectTransform>().offsetMin = new Vector2(-270, -370);
		popup.transform.SetParent(info.transform, false);
		popup.transform.localPosition = Vector3.zero;

		GameObject close = new GameObject();
		close.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_close");
		close.GetComponent<Image>().SetNativeSize();
		close.AddComponent<Button>().image = close.GetComponent<Image>();
		close.GetComponent<Button>().onClick.AddListener(closeSetting);
		close.transform.SetParent(info.transform, false);
		// The close button goes on the popup's top-right corner. It is parented to the backdrop,
		// not to the popup.
		close.transform.localPosition = new Vector3(popup.GetComponent<RectTransform>().rect.size.x / 2, popup.GetComponent<RectTransform>().rect.size.y / 2);

		GameObject guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Check your Achievements!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(250, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -50);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, 275, 0);


		GameObject achievementObject = new GameObject();
		achievementObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_blue");
		achievementObject.GetComponent<Image>().SetNativeSize();
		achievementObject.AddComponent<Button>().image = achievementObject.GetComponent<Image>();
		achievementObject.GetComponent<Button>().onClick.AddListener(onAchievement);
		achievementObject.transform.localPosition = new Vector3(0, 210, 0);
		achievementObject.transform.SetParent(popup.transform, false);

		GameObject achievementGet = new GameObject();
		Text achievementGetText = achievementGet.AddComponent<Text>();
		achievementGetText.font = Resources.Load<Font>(COMMON_FONT);
		achievementGetText.text = "Achievements";
		achievementGetText.alignment = TextAnchor.MiddleCenter;
		achievementGetText.color = Color.white;
		achievementGetText.fontSize = 35;
		achievementGet.AddComponent<Outline>().effectColor = Color.black;
		achievementGet.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		achievementGet.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		achievementGet.transform.SetParent(achievementObject.transform, false);
		achievementGet.transform.localPosition = new Vector3(0, 0, 0);



		GameObject leaderboardObject = new GameObject();
		leaderboardObject.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_blue");
		leaderboardObject.GetComponent<Image>().SetNativeSize();
		leaderboardObject.AddComponent<Button>().image = leaderboardObject.GetComponent<Image>();
		leaderboardObject.GetComponent<Button>().onClick.AddListener(onLeaderBoard);
		leaderboardObject.transform.localPosition = new Vector3(0, 50, 0);
		leaderboardObject.transform.SetParent(popup.transform, false);

		GameObject leaderboardGet = new GameObject();
		Text leaderboardGetText = leaderboardGet.AddComponent<Text>();
		leaderboardGetText.font = Resources.Load<Font>(COMMON_FONT);
		leaderboardGetText.text = "Leaderboard";
		leaderboardGetText.alignment = TextAnchor.MiddleCenter;
		leaderboardGetText.color = Color.white;
		leaderboardGetText.fontSize = 35;
		leaderboardGet.AddComponent<Outline>().effectColor = Color.black;
		leaderboardGet.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		leaderboardGet.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		leaderboardGet.transform.SetParent(leaderboardObject.transform, false);
		leaderboardGet.transform.localPosition = new Vector3(0, 0, 0);

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Check your Total Wins and Rank!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(250, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -50);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, 115, 0);

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Are you enjoying 'Wild Fruits'? Please rate and review 'Wild Fruits'!";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().fontSize = 30;
		guide.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(250, 100);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -100);
		guide.transform.SetParent(popup.transform, false);
		guide.transform.localPosition = new Vector3(0, -80, 0);


		// Five decorative stars at x = 100, 50, 0, -50 and -100 for i = 0 to 4.
		for (int i = 0; i < 5; i++)
		{
			// Star
			GameObject star = new GameObject();
			star.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/star");
			star.GetComponent<Image>().SetNativeSize();
			star.transform.localPosition = new Vector3((2 - i) * 50, -160, 0);
			star.transform.SetParent(popup.transform, false);
		}

		GameObject review = new GameObject();
		review.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_green");
		review.GetComponent<Image>().type = Image.Type.Sliced;
		review.GetComponent<RectTransform>().offsetMax = new Vector2(158, 30);
		review.GetComponent<RectTransform>().offsetMin = new Vector2(-158, -30);
		review.AddComponent<Button>().image = review.GetComponent<Image>();
		review.GetComponent<Button>().onClick.AddListener(onReview);
		review.transform.localPosition = new Vector3(0, -230, 0);
		review.transform.SetParent(popup.transform, false);

		guide = new GameObject();
		guide.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		guide.GetComponent<Text>().text = "Write Review";
		guide.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		guide.GetComponent<Text>().color = Color.white;
		guide.GetComponent<Text>().fontSize = 35;
		guide.AddComponent<Outline>().effectColor = Color.black;
		guide.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		guide.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		guide.transform.SetParent(review.transform, false);
		guide.transform.localPosition = new Vector3(0, 0, 0);

		infoView.transform.localPosition = new Vector3(W_WIDTH, 0);
	}

	/// <summary>
	/// Builds the main screen: the background, a settings button, and for each column a masked
	/// panel holding a Reel plus a cover above it. Then come the payline image, the bet, win and
	/// credit readouts, and the spin, max-bet, bet-one, leaderboard and free-credits buttons. Reels
	/// and covers are named "Reel_m_c" and "ReelCover_m_c" because later methods find them with
	/// GameObject.Find.
	/// </summary>
	private void initGameView()
	{
		GameObject game = new GameObject();
		game.AddComponent<Image>().canvasRenderer.SetColor(new Color(0f, 0f, 0f, 0f));
		RectTransform gameRT = game.GetComponent<RectTransform>();
		gameRT.offsetMin = new Vector2(-W_WIDTH / 2, -W_HEIGHT / 2);
		gameRT.offsetMax = new Vector2(+W_WIDTH / 2, +W_HEIGHT / 2);
		game.transform.SetParent(gameView.transform, false);
		game.transform.localPosition = new Vector3(0, 0, 0);

		GameObject body = new GameObject();
		body.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bg");
		body.GetComponent<Image>().SetNativeSize();
		body.transform.SetParent(game.transform, false);
		body.transform.localPosition = new Vector3(0, 0, 0);

		//Setting
		GameObject setting = new GameObject();
		Button button = setting.AddComponent<Button>();
		Image image = setting.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_setting");
		image.SetNativeSize();
		button.image = image;
		setting.transform.localPosition = new Vector3(W_WIDTH / 2 - 35, W_HEIGHT / 2 - 35, 0);
		setting.transform.SetParent(body.transform, false);
		button.onClick.AddListener(onSetting);

		// =================================== paylines
		for (int machine = 0; machine < MACHINE; machine++)
		{
			for (int col = 0; col < REEL_COUNT; col++)
			{
				// mask for reel
				GameObject panel = new GameObject("Panel");
				// RectMask2D clips the Reel child to the 170×280 panel, so only the window around
				// the payline is visible.
				panel.AddComponent<RectMask2D>();
				panel.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/reel");
				panel.GetComponent<Image>().type = Image.Type.Sliced;
				panel.GetComponent<RectTransform>().offsetMax = new Vector2(85, 140);
				panel.GetComponent<RectTransform>().offsetMin = new Vector2(-85, -140);
				panel.transform.SetParent(body.transform, false);
				// Columns are 190 units apart: columns 0, 1 and 2 sit at x = -190, 0 and 190.
				panel.transform.localPosition = new Vector3((col - 1) * 190, -100, 0);

				// reel
				GameObject obj = new GameObject("Reel_" + machine + "_" + col);
				// The Reel gets its column's strip and its saved index. reel[col] is shared, so
				// every machine uses the same strip for a given column.
				obj.AddComponent<Reel>().initReel(machine, col, reel[col], reel_index[machine][col]);
				obj.AddComponent<RectTransform>().offsetMax = new Vector2(100, 100);
				obj.GetComponent<RectTransform>().offsetMin = new Vector2(-100, -100);
				obj.transform.SetParent(panel.transform, false);
				obj.transform.localPosition = new Vector3(0, 0, 0);
			}

			for (int col = 0; col < REEL_COUNT; col++)
			{
				// Covers are created after all the panels so they draw on top of the reels.
				// stopSpin swaps their image through the Effect component on big wins.
				GameObject cover = new GameObject("ReelCover_" + machine + "_" + col);
				cover.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/reel_cover");
				cover.GetComponent<Image>().type = Image.Type.Sliced;
				cover.GetComponent<RectTransform>().offsetMax = new Vector2(95, 140);
				cover.GetComponent<RectTransform>().offsetMin = new Vector2(-95, -140);
				cover.AddComponent<Effect>();
				cover.transform.SetParent(body.transform, false);
				cover.transform.localPosition = new Vector3((col - 1) * 190, -100, 0);
			}

			// Payline images are kept per machine so highlightLine can brighten or dim them by
			// index.
			paylineImages[machine].Clear();
			for (int pay = 0; pay < PAYLINES; pay++)
			{
				GameObject line = new GameObject();
				line.AddComponent<Image>().sprite =
					Resources.Load<Sprite>("Images/line_0");
				line.GetComponent<Image>().SetNativeSize();
				line.transform.SetParent(body.transform, false);
				line.transform.localPosition = new Vector3(0, -100, 0);
				line.transform.localScale = Vector3.one * 1.2f;

				paylineImages[machine].Add(line);
			}
		}

		GameObject numberLabel = new GameObject();
		numberLabel.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/number_bg");
		numberLabel.GetComponent<Image>().type = Image.Type.Sliced;
		numberLabel.GetComponent<RectTransform>().offsetMax = new Vector2(32, 28);
		numberLabel.GetComponent<RectTransform>().offsetMin = new Vector2(-32, -28);
		numberLabel.transform.SetParent(body.transform, false);
		numberLabel.transform.localPosition = new Vector3(215, -305, 0);

		// A faint "8" under the bet digit looks like an unlit seven-segment display; the win and
		// credit readouts below use the same trick with wider digit masks.
		GameObject bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		bg.GetComponent<Text>().text = "8";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		bg.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 0.5f);
		bg.GetComponent<Text>().fontSize = 45;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(20, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-20, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 5, 0);

		betNumber = new GameObject();
		betNumber.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		betNumber.GetComponent<Text>().text = bet.ToString();
		betNumber.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		betNumber.GetComponent<Text>().color = Color.red;
		betNumber.GetComponent<Text>().fontSize = 45;
		betNumber.AddComponent<Outline>().effectColor = new Color(150 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
		betNumber.GetComponent<RectTransform>().offsetMax = new Vector2(20, 50);
		betNumber.GetComponent<RectTransform>().offsetMin = new Vector2(-20, -50);
		betNumber.transform.SetParent(numberLabel.transform, false);
		betNumber.transform.localPosition = new Vector3(0, 5, 0);

		bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		bg.GetComponent<Text>().text = "BET";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		bg.GetComponent<Text>().fontSize = 25;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(100, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-100, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 40, 0);

		numberLabel = new GameObject();
		numberLabel.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/number_bg");
		numberLabel.GetComponent<Image>().type = Image.Type.Sliced;
		numberLabel.GetComponent<RectTransform>().offsetMax = new Vector2(75, 28);
		numberLabel.GetComponent<RectTransform>().offsetMin = new Vector2(-75, -28);
		numberLabel.transform.SetParent(body.transform, false);
		numberLabel.transform.localPosition = new Vector3(80, -305, 0);

		bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		bg.GetComponent<Text>().text = "88,888";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
		bg.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 0.5f);
		bg.GetComponent<Text>().fontSize = 45;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(60, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-60, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 5, 0);

		winNumber = new GameObject();
		winNumber.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		// The format "#,###0" adds thousands separators and still prints 0 for zero; for example,
		// 12345 shows as 12,345.
		winNumber.GetComponent<Text>().text = string.Format("{0:#,###0}", win);
		winNumber.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
		winNumber.GetComponent<Text>().color = Color.red;
		winNumber.GetComponent<Text>().fontSize = 45;
		winNumber.AddComponent<Outline>().effectColor = new Color(150 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
		winNumber.GetComponent<RectTransform>().offsetMax = new Vector2(60, 50);
		winNumber.GetComponent<RectTransform>().offsetMin = new Vector2(-60, -50);
		winNumber.transform.SetParent(numberLabel.transform, false);
		winNumber.transform.localPosition = new Vector3(0, 5, 0);

		bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		bg.GetComponent<Text>().text = "WINNINGS";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		bg.GetComponent<Text>().fontSize = 25;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(100, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-100, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 40, 0);

		numberLabel = new GameObject();
		numberLabel.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/number_bg");
		numberLabel.GetComponent<Image>().type = Image.Type.Sliced;
		numberLabel.GetComponent<RectTransform>().offsetMax = new Vector2(126, 28);
		numberLabel.GetComponent<RectTransform>().offsetMin = new Vector2(-126, -28);
		numberLabel.transform.SetParent(body.transform, false);
		numberLabel.transform.localPosition = new Vector3(-150, -305, 0);

		bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		bg.GetComponent<Text>().text = "888,888,888";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
		bg.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 0.5f);
		bg.GetComponent<Text>().fontSize = 45;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(105, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-105, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 5, 0);

		creditNumber = new GameObject();
		creditNumber.AddComponent<Text>().font = Resources.Load<Font>(NUMBER_FONT);
		creditNumber.GetComponent<Text>().text = string.Empty;
		creditNumber.GetComponent<Text>().alignment = TextAnchor.MiddleRight;
		creditNumber.GetComponent<Text>().color = Color.red;
		creditNumber.GetComponent<Text>().fontSize = 45;
		creditNumber.AddComponent<Number>().SetNumber(credit);
		creditNumber.GetComponent<Number>().SetAudio(audioSource, creditSound);
		creditNumber.AddComponent<Outline>().effectColor = new Color(150 / 255f, 0 / 255f, 0 / 255f, 255 / 255f);
		creditNumber.GetComponent<RectTransform>().offsetMax = new Vector2(105, 50);
		creditNumber.GetComponent<RectTransform>().offsetMin = new Vector2(-105, -50);
		creditNumber.transform.SetParent(numberLabel.transform, false);
		creditNumber.transform.localPosition = new Vector3(0, 5, 0);

		bg = new GameObject();
		bg.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		bg.GetComponent<Text>().text = "CREDITS";
		bg.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		bg.GetComponent<Text>().fontSize = 25;
		bg.GetComponent<RectTransform>().offsetMax = new Vector2(100, 50);
		bg.GetComponent<RectTransform>().offsetMin = new Vector2(-100, -50);
		bg.transform.SetParent(numberLabel.transform, false);
		bg.transform.localPosition = new Vector3(0, 40, 0);

		GameObject spin = new GameObject();
		button = spin.AddComponent<Button>();
		image = spin.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_spin");
		image.SetNativeSize();
		button.image = image;
		// With SpriteSwap the button shows the *_on sprite while pressed instead of tinting the
		// image.
		button.transition = Selectable.Transition.SpriteSwap;
		SpriteState sprite_spin = new SpriteState();
		sprite_spin.pressedSprite = Resources.Load<Sprite>("Images/bt_spin_on");
		button.spriteState = sprite_spin;
		spin.transform.localPosition = new Vector3(220, -400, 0);
		spin.transform.SetParent(body.transform, false);
		button.onClick.AddListener(startSpin);


		GameObject maxbet = new GameObject();
		button = maxbet.AddComponent<Button>();
		image = maxbet.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_betmax");
		image.SetNativeSize();
		button.image = image;
		button.transition = Selectable.Transition.SpriteSwap;
		SpriteState sprite_betmax = new SpriteState();
		sprite_betmax.pressedSprite = Resources.Load<Sprite>("Images/bt_betmax_on");
		button.spriteState = sprite_betmax;
		maxbet.transform.localPosition = new Vector3(100, -400, 0);
		maxbet.transform.SetParent(body.transform, false);
		button.onClick.AddListener(onMaxBet);

		GameObject betone = new GameObject();
		button = betone.AddComponent<Button>();
		image = betone.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_betone");
		image.SetNativeSize();
		button.image = image;
		button.transition = Selectable.Transition.SpriteSwap;
		SpriteState sprite_betone = new SpriteState();
		sprite_betone.pressedSprite = Resources.Load<Sprite>("Images/bt_betone_on");
		button.spriteState = sprite_betone;
		betone.transform.localPosition = new Vector3(-10, -400, 0);
		betone.transform.SetParent(body.transform, false);
		button.onClick.AddListener(onBetOne);

		GameObject leader = new GameObject();
		button = leader.AddComponent<Button>();
		image = leader.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_leader");
		image.SetNativeSize();
		button.image = image;
		button.transition = Selectable.Transition.SpriteSwap;
		SpriteState sprite_leader = new SpriteState();
		sprite_leader.pressedSprite = Resources.Load<Sprite>("Images/bt_leader_on");
		button.spriteState = sprite_leader;
		leader.transform.localPosition = new Vector3(-120, -400, 0);
		leader.transform.SetParent(body.transform, false);
		button.onClick.AddListener(onLeaderBoard);

		freeCredit = new GameObject();
		button = freeCredit.AddComponent<Button>();
		image = freeCredit.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_free");
		image.SetNativeSize();
		button.image = image;
		button.transition = Selectable.Transition.SpriteSwap;
		SpriteState sprite_free = new SpriteState();
		sprite_free.pressedSprite = Resources.Load<Sprite>("Images/bt_free_on");
		button.spriteState = sprite_free;
		freeCredit.transform.localPosition = new Vector3(-230, -400, 0);
		freeCredit.transform.SetParent(body.transform, false);
		// The free-credits button starts blinking. Update pauses the blink when nothing can be
		// collected, and updateTimer resumes it when a reward unlocks.
		freeCredit.AddComponent<Blink>();
		freeCredit.GetComponent<Blink>().startBlink("Images/bt_free_fire");
		button.onClick.AddListener(onFreeCredits);
	}

	/// <summary>
	/// Takes the bet, picks stop positions with odds that depend on a lucky streak, reads the
	/// visible window, scores it with getWin and hands off to spinReels. The payout itself is
	/// applied later, in updateResult, after the reels have stopped.
	/// </summary>
	private void startSpin()
	{
		// Presses are ignored while a spin or its win animation is still running.
		if (isSpinning) return;

		playSound(buttonSound);

		// If credit is too low for the current bet, the free-credits view opens (unless it is
		// already open) and no spin happens. For example, with credit 2 and bet 3 nothing is
		// deducted.
		if (credit < bet || credit <= 0)
		{
			if (!isFreeView)
			{
				onFreeCredits();
			}
			return;
		}

		isSpinning = true;

		// Credit is reduced and shown at once; the prize is added only in updateResult.
		credit -= bet;
		// Read from storage rather than from the field, because updateResult increments the saved
		// count.
		spin_count = SecurityPlayerPrefs.GetInt("SpinCount", 0);

		win = 0;
		identicals.Clear();
		creditNumber.GetComponent<Number>().SetNumber(credit);
		winNumber.GetComponent<Text>().text = string.Format("{0:#,###0}", win);

		// A streak of 5 to 9 lucky spins starts when none is running and any one of these holds:
		// it is the first spin ever; credit is below ten bets (under 30 at bet 3); a 20% chance
		// for players under 1000 credits in their first 50 spins; or a small per-mille chance that
		// falls from 5 to 4 to 3 as credit passes 1000 and 5000.
		if (lucky_timer <= 0)
		{
			if (spin_count == 0 || credit < bet * 10 || (credit < 1000 && spin_count < 50 && Random.Range(0, 100) < 20)
			    || (credit < 1000 && Random.Range(0, 1000) < 5) || (credit >= 1000 && credit < 5000 && Random.Range(0, 1000) < 4)
			    || (credit >= 5000 && Random.Range(0, 1000) < 3))
			{
				lucky_timer = Random.Range(5, 10);
			}
		}

		// lucky_bonus is the percent chance that a column may stop anywhere on its strip: 30
		// normally and 60 during a streak.
		int lucky_bonus = 30;
		if (lucky_timer > 0)
		{
			lucky_bonus += 30;
			lucky_timer--;
		}

		for (int machine = 0; machine < MACHINE; machine++)
		{
			reel_index[machine][0] = Random.Range(0, reel[0].Length);
			reel_index[machine][1] = Random.Range(0, reel[1].Length);
			reel_index[machine][2] = Random.Range(0, reel[2].Length);

			// Otherwise the stop avoids index 0, where symbol 1 sits. With index_bonus 0 the range
			// is 1 to 25. With index_bonus 1 (40% of the time) it is 2 to 24, which also keeps
			// symbol 1 out of the rows above and below. Random.Range with ints excludes its upper
			// bound.
			if (Random.Range(0, 100) < lucky_bonus)
			{
				reel_index[machine][0] = Random.Range(0, reel[0].Length);
			}
			else
			{
				int index_bonus = Random.Range(0, 100) < 40 ? 1 : 0;
				reel_index[machine][0] = Random.Range(1 + index_bonus, reel[0].Length - index_bonus);
			}
			if (Random.Range(0, 100) < lucky_bonus)
			{
				reel_index[machine][1] = Random.Range(0, reel[1].Length);
			}
			else
			{
				int index_bonus = Random.Range(0, 100) < 40 ? 1 : 0;
				reel_index[machine][1] = Random.Range(1 + index_bonus, reel[1].Length - index_bonus);
			}
			if (Random.Range(0, 100) < lucky_bonus)
			{
				reel_index[machine][2] = Random.Range(0, reel[2].Length);
			}
			else
			{
				int index_bonus = Random.Range(0, 100) < 40 ? 1 : 0;
				reel_index[machine][2] = Random.Range(1 + index_bonus, reel[2].Length - index_bonus);
			}

			// Builds the three visible rows around the stop index and wraps around the strip. For
			// index 0 on a 26-long strip, the row above comes from index 25 and the row below from
			// index 1.
			for (int index = 0; index < REEL_COUNT; index++)
			{
				int i = (reel_index[machine][index] - 1 + reel[index].Length) % reel[index].Length;
				int j = (reel_index[machine][index] + 1) % reel[index].Length;
				int k = reel_index[machine][index];

				reel_item[machine][index] = new int[3];
				reel_item[machine][index][0] = reel[index][i];
				reel_item[machine][index][1] = reel[index][k];
				reel_item[machine][index][2] = reel[index][j];
			}

			// Fresh arrays each spin, so getWin never sees the previous result; getWin also
			// replaces win_type through its ref parameter.
			payline_win[machine] = new int[PAYLINES][];
			win_type[machine] = new int[PAYLINES];
			machine_win[machine] = getWin(reel_item[machine], ref payline_win[machine], ref win_type[machine], PAYLINES, bet);
		}

		// The total win is rebuilt from the per-machine results, so it equals the sum of
		// machine_win.
		win = 0;
		for (int machine = 0; machine < MACHINE; machine++)
		{
			win += machine_win[machine];
		}
		spinReels();
	}

	/// <summary>
	/// Scores the 3×3 window of each payline by testing prize categories from best to worst and
	/// taking the first match. On the middle row, symbol 1 acts as a wild and doubles the prize for
	/// each one it stands in for. It fills win_type and payline_win for the caller and returns the
	/// total prize, already multiplied by the bet.
	/// </summary>
	private int getWin(int[][] reel_item, ref int[][] payline_win, ref int[] win_type, int payline, int bet)
	{
		int win = 0;
		win_type = new int[payline];
		for (int number = 0; number < payline; number++)
		{
			payline_win[number] = new int[REEL_COUNT];

			int winValue = 0;
			// Three 1s on the middle row pay a fixed jackpot by bet level: 5000 at bet 3, 2000 at
			// bet 2 and 1000 at bet 1.
			if (reel_item[0][1] == 1 && reel_item[1][1] == 1 && reel_item[2][1] == 1)
			{
				// Jackpot : 1 1 1
				winValue = bet == MAXBET ? 5000 : bet == MULTIPLE ? 2000 : 1000;
				win_type[number] = 1;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if ((reel_item[0][0] == 1 || reel_item[0][1] == 1 || reel_item[0][2] == 1) &&
				   (reel_item[1][0] == 1 || reel_item[1][1] == 1 || reel_item[1][2] == 1) &&
				   (reel_item[2][0] == 1 || reel_item[2][1] == 1 || reel_item[2][2] == 1))
			{
				// A 1 somewhere in every column, but not all three on the payline, pays 80 per bet
				// unit; each column records the row of its topmost 1.
				winValue = 80 * bet;
				win_type[number] = 2;
				payline_win[number][0] = reel_item[0][0] == 1 ? 0 : reel_item[0][1] == 1 ? 1 : reel_item[0][2] == 1 ? 2 : -1;
				payline_win[number][1] = reel_item[1][0] == 1 ? 0 : reel_item[1][1] == 1 ? 1 : reel_item[1][2] == 1 ? 2 : -1;
				payline_win[number][2] = reel_item[2][0] == 1 ? 0 : reel_item[2][1] == 1 ? 1 : reel_item[2][2] == 1 ? 2 : -1;
			}
			else if ((reel_item[0][1] == 2 || reel_item[0][1] == 1) &&
					  (reel_item[1][1] == 2 || reel_item[1][1] == 1) &&
					  (reel_item[2][1] == 2 || reel_item[2][1] == 1))
			{
				// 60 : 2 2 2
				winValue = 60 * bet *
					(reel_item[0][1] == 1 ? 2 : 1) *
					(reel_item[1][1] == 1 ? 2 : 1) *
					(reel_item[2][1] == 1 ? 2 : 1);
				// A middle row of 2s, with 1s as wilds, pays 60 per bet unit, doubled for each 1.
				// For example, 2, 1, 2 at bet 3 pays 60 × 3 × 2 = 360. Three 1s never reach this
				// branch because the jackpot check comes first.
				win_type[number] = 3;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if ((reel_item[0][1] == 3 || reel_item[0][1] == 1) &&
					  (reel_item[1][1] == 3 || reel_item[1][1] == 1) &&
					  (reel_item[2][1] == 3 || reel_item[2][1] == 1))
			{
				// 40 : 3 3 3
				winValue = 40 * bet *
					(reel_item[0][1] == 1 ? 2 : 1) *
					(reel_item[1][1] == 1 ? 2 : 1) *
					(reel_item[2][1] == 1 ? 2 : 1);
				// Same rule for 3s at 40 per bet unit; the next two branches apply it to 4s at 20
				// and 5s at 10.
				win_type[number] = 4;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if ((reel_item[0][1] == 4 || reel_item[0][1] == 1) &&
					  (reel_item[1][1] == 4 || reel_item[1][1] == 1) &&
					  (reel_item[2][1] == 4 || reel_item[2][1] == 1))
			{
				// 20 : 4 4 4
				winValue = 20 * bet *
					(reel_item[0][1] == 1 ? 2 : 1) *
					(reel_item[1][1] == 1 ? 2 : 1) *
					(reel_item[2][1] == 1 ? 2 : 1);
				win_type[number] = 5;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if ((reel_item[0][1] == 5 || reel_item[0][1] == 1) &&
					  (reel_item[1][1] == 5 || reel_item[1][1] == 1) &&
					  (reel_item[2][1] == 5 || reel_item[2][1] == 1))
			{
				// 10 : 5 5 5
				winValue = 10 * bet *
					(reel_item[0][1] == 1 ? 2 : 1) *
					(reel_item[1][1] == 1 ? 2 : 1) *
					(reel_item[2][1] == 1 ? 2 : 1);
				win_type[number] = 6;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if ((reel_item[0][1] == 3 || reel_item[0][1] == 4 || reel_item[0][1] == 5 || reel_item[0][1] == 1) &&
					  (reel_item[1][1] == 3 || reel_item[1][1] == 4 || reel_item[1][1] == 5 || reel_item[1][1] == 1) &&
					  (reel_item[2][1] == 3 || reel_item[2][1] == 4 || reel_item[2][1] == 5 || reel_item[2][1] == 1))
			{
				// 5 : 3/4/5
				winValue = 5 * bet *
					(reel_item[0][1] == 1 ? 2 : 1) *
					(reel_item[1][1] == 1 ? 2 : 1) *
					(reel_item[2][1] == 1 ? 2 : 1);
				// Any mix of 3, 4, 5 and wild 1 on the middle row pays 5 per bet unit, doubled for
				// each 1. For example, 3, 5, 4 at bet 2 pays 10.
				win_type[number] = 7;
				payline_win[number][0] = 1;
				payline_win[number][1] = 1;
				payline_win[number][2] = 1;
			}
			else if (reel_item[0][0] == 1 || reel_item[0][1] == 1 || reel_item[0][2] == 1 ||
				   reel_item[1][0] == 1 || reel_item[1][1] == 1 || reel_item[1][2] == 1 ||
				   reel_item[2][0] == 1 || reel_item[2][1] == 1 || reel_item[2][2] == 1)
			{
				// 5 / 2 : 1
				int col_0 = (reel_item[0][0] == 1 || reel_item[0][1] == 1 || reel_item[0][2] == 1) ? 1 : 0;
				int col_1 = (reel_item[1][0] == 1 || reel_item[1][1] == 1 || reel_item[1][2] == 1) ? 1 : 0;
				// This branch is reached only when some column has no 1, so win_count is 1 or 2.
				// Two columns with a 1 pay 5 per bet unit (type 8); one column pays 2 (type 9).
				int win_count = col_0 + col_1 + ((reel_item[2][0] == 1 || reel_item[2][1] == 1 || reel_item[2][2] == 1) ? 1 : 0);
				winValue = (win_count == 2 ? 5 : 2) * bet;
				win_type[number] = win_count == 2 ? 8 : 9;
				payline_win[number][0] = reel_item[0][0] == 1 ? 0 : reel_item[0][1] == 1 ? 1 : reel_item[0][2] == 1 ? 2 : -1;
				payline_win[number][1] = reel_item[1][0] == 1 ? 0 : reel_item[1][1] == 1 ? 1 : reel_item[1][2] == 1 ? 2 : -1;
				payline_win[number][2] = reel_item[2][0] == 1 ? 0 : reel_item[2][1] == 1 ? 1 : reel_item[2][2] == 1 ? 2 : -1;

			}
			else
			{
				// No prize. Type 100 is the no-win marker that stopSpin tests for and that
				// updateResult's achievement check skips.
				win_type[number] = 100;
				payline_win[number][0] = -1;
				payline_win[number][1] = -1;
				payline_win[number][2] = -1;
			}

			win += winValue;
		}

		this.win += win;

		return win;
	}

	/// <summary>
	/// Starts every column with a 0.2 s stagger per column and marks them all as spinning, then
	/// schedules only column 0 to stop. Each later column is stopped from onReelBroke.
	/// </summary>
	private void spinReels()
	{
		if (isSound)
		{
			// A random reel loop is chosen for each spin, and it only plays when sound is on.
			reelSource.clip = reelSound[Random.Range(0, reelSound.Length)];
			reelSource.Play();
		}
		for (int machine = 0; machine < MACHINE; machine++)
		{
			for (int i = 0; i < REEL_COUNT; i++)
			{
				// Reels are found by the names that initGameView gave them.
				GameObject reelObj = GameObject.Find("Reel_" + machine + "_" + i);
				reelObj.GetComponent<Reel>().spinReel(0.2f * i);
				reel_status[machine][i] = 1;
			}
			machine_status[machine] = 1;

			// Column 0 is stopped with a first argument of 20 to 29 times 0.03 (0.6 to 0.87), at
			// the index chosen in startSpin.
			GameObject.Find("Reel_" + machine + "_" + 0).GetComponent<Reel>().stopReel(Random.Range(20, 30) * 0.03f, reel_index[machine][0]);
		}
	}
	/// <summary>
	/// Receives a packed value, steps × 100 + machine × 10 + column, and schedules the next column
	/// to stop, so the stops run left to right. For 1201 that is steps 12, machine 0, column 1, and
	/// column 2 is stopped with (i + 12) × 0.03, where i is 5, 6 or 7. Column 2 has no column after
	/// it, so it triggers nothing.
	/// </summary>
	private void onReelBroke(int value)
	{
		int steps = value / 100;
		int machine = (value - steps * 100) / 10;
		int column = value % 10;

		if (column < 2)
		{
			int i = Random.Range(5, 8);

			if (column == 1 && i == 2 &&
				reel_item[machine][0][paylines[0][0]] == 1 &&
				reel_item[machine][1][paylines[0][1]] == 1)
			{
				// stop one more time
				i += Random.Range(20, 30);
			}

			GameObject reelObj = GameObject.Find("Reel_" + machine + "_" + (column + 1));
			reelObj.GetComponent<Reel>().stopReel((i + steps) * 0.03f, reel_index[machine][column + 1]);
		}
	}

	/// <summary>
	/// Decodes machine × 10 + column (for example, 2 is machine 0, column 2) and plays the stop
	/// click. When the last column of the last machine stops, it stops the reel loop and calls
	/// stopSpin.
	/// </summary>
	private void onReelStopped(int value)
	{
		playSound(stopSound);

		int machine = value / 10;
		int index = value % 10;

		reel_status[machine][index] = 0;

		// Mathf.Max over the status array is 0 only when every entry is 0.
		if (Mathf.Max(reel_status[machine]) == 0)
		{
			if (isSound)
			{
				reelSource.Stop();
			}
			machine_status[machine] = 0;

			if (Mathf.Max(machine_status) == 0)
			{
				stopSpin();
			}
		}
	}

	/// <summary>
	/// Walks the columns from tag onward. A column with a nonzero reel_adjust plays a sound and
	/// starts Reel.startAdjust, and the walk waits there until onReelAdjusted resumes it at the
	/// next column. Columns with zero are skipped 0.1 s apart. Past the last column it calls
	/// stopSpin.
	/// </summary>
	private IEnumerator adjustReel(int machine, int tag)
	{
		if (tag < REEL_COUNT)
		{
			if (reel_adjust[machine][tag] < 0)
			{
				playSound(adjustSound);
				GameObject.Find("Reel_" + machine + "_" + tag).GetComponent<Reel>().startAdjust(reel_adjust[machine][tag]);
			}
			else if (reel_adjust[machine][tag] > 0)
			{
				playSound(adjustSound);
				GameObject.Find("Reel_" + machine + "_" + tag).GetComponent<Reel>().startAdjust(reel_adjust[machine][tag]);
			}
			else
			{
				// A column with no adjustment is skipped after a short wait, so the remaining
				// columns are handled in order.
				yield return new WaitForSeconds(0.1f);
				StartCoroutine(adjustReel(machine, tag + 1));
			}
		}
		else
		{
			stopSpin();
		}
	}
	/// <summary>
	/// Decodes machine × 10 + column and continues adjustReel at the following column.
	/// </summary>
	private void onReelAdjusted(int value)
	{
		int machine = value / 10;
		int index = value % 10;
		StartCoroutine(adjustReel(machine, index + 1));
	}

	/// <summary>
	/// Plays the win or lose sound and applies the result through updateResult. On a win it also
	/// starts the line flash for each winning machine, lights the reel covers for big wins and
	/// shows a caption for the best category.
	/// </summary>
	private void stopSpin()
	{
		if (win > 0)
		{
			playSound(winSound, 0.3f);
		}
		else
		{
			playSound(loseSound);
		}

		updateResult();

		// A losing spin frees the buttons at once. A winning spin keeps isSpinning true until
		// onNumberAnimationEnded clears it.
		if (win == 0)
		{
			isSpinning = false;
		}
		else
		{
			isRunLineEffect = true;
			int maxEffectType = 100;
			for (int machine = 0; machine < MACHINE; machine++)
			{
				if (Mathf.Min(win_type[machine]) < 100)
				{
					StartCoroutine(runLineEffect(machine, 0));

					// The covers light when the win is at least ten times the bet: at bet 3 that
					// needs 30 or more, since integer division gives 29 / 3 = 9.
					if (win / bet >= 10)
					{
						for (int i = 0; i < REEL_COUNT; i++)
						{
							GameObject.Find("ReelCover_" + machine + "_" + i).GetComponent<Effect>().runEffect("Images/reel_cover_on");
						}
					}
				}
				// The lowest win_type across machines picks the caption, because lower numbers are
				// better categories: 1 or 2 shows the cherry caption, 3 the seven caption, 4 to 6
				// the awesome caption, and 7 to 9 none.
				maxEffectType = Mathf.Min(maxEffectType, Mathf.Min(win_type[machine]));
			}

			if (maxEffectType == 1 || maxEffectType == 2)
			{
				// cherry
				show = new GameObject();
				show.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/txt_cherry");
				show.GetComponent<Image>().SetNativeSize();
				show.transform.SetParent(gameView.transform, false);
				// The caption starts at scale zero; Update grows and shrinks it over two seconds
				// and then destroys it.
				show.transform.localScale = Vector3.zero;
				timerEffect = 0;
				isRunEffect = true;
			}
			else if (maxEffectType == 3)
			{
				// seven
				show = new GameObject();
				show.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/txt_seven");
				show.GetComponent<Image>().SetNativeSize();
				show.transform.SetParent(gameView.transform, false);
				show.transform.localScale = Vector3.zero;
				timerEffect = 0;
				isRunEffect = true;
			}
			else if (maxEffectType == 4 || maxEffectType == 5 || maxEffectType == 6)
			{
				// awesome
				show = new GameObject();
				show.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/txt_awesome");
				show.GetComponent<Image>().SetNativeSize();
				show.transform.SetParent(gameView.transform, false);
				show.transform.localScale = Vector3.zero;
				timerEffect = 0;
				isRunEffect = true;
			}
		}
	}

	/// <summary>
	/// While isRunLineEffect holds, flashes each column's winning symbol every 0.5 s and then
	/// schedules itself again. With one payline, (payline + 1) % PAYLINES is always 0, so the same
	/// line repeats until onNumberAnimationEnded clears the flag.
	/// </summary>
	IEnumerator runLineEffect(int machine, int payline)
	{
		if (isRunLineEffect)
		{
			if (payline_win[machine][payline][0] > -1 ||
				payline_win[machine][payline][1] > -1 ||
				payline_win[machine][payline][2] > -1)
			{
				for (int col = 0; col < REEL_COUNT; col++)
				{
					if (payline_win[machine][payline][col] > -1)
					{
						// The row offset passed to the Reel is measured from the payline row: the
						// paylines value 1, minus 1, plus the row minus 1, gives -1, 0 or 1 for
						// the top, middle or bottom row.
						GameObject.Find("Reel_" + machine + "_" + col).GetComponent<Reel>().runEffect(paylines[payline][col] - 1 + (payline_win[machine][payline][col] - 1));
					}
				}

				yield return new WaitForSeconds(0.5f);

				StartCoroutine(runLineEffect(machine, (payline + 1) % PAYLINES));
			}
			else
			{
				StartCoroutine(runLineEffect(machine, (payline + 1) % PAYLINES));
			}
		}
		else
		{
			yield break;
		}
	}

	/// <summary>
	/// Ends the win phase by re-enabling spins and stopping the line flash. After that, a review
	/// prompt may appear: a 5% chance, or 10% when the win is 100 or more. It only shows to players
	/// with more than 50 spins who have not yet agreed to review.
	/// </summary>
	private void onNumberAnimationEnded()
	{
		if (isSpinning)
		{
			isSpinning = false;
			isRunLineEffect = false;
			int idx = Random.Range(0, 100);
			if (idx < 5 || (idx < 10 && win >= 100))
			{
				if(!isReview && spin_count > 50)
				{
					// REVIEW question
					ShowConfirm("Review 'Wild Fruits'", "Are your enjoying 'Wild Fruits'? Please rate and review 'Wild Fruits'!", "REVIEW", "LATER", "Review"); 
				}
			}
		}
	}

	// =================================== Update results
	private void updateResult()
	{
		// Adds the prize to credit with an animated count, then saves credit, bet, lifetime
		// winnings, spin count and reel positions, and finally reports to the leaderboard and
		// achievements.
		credit += win;
		creditNumber.GetComponent<Number>().SetNumberWithAnimation(credit);
		winNumber.GetComponent<Text>().text = string.Format("{0:#,###0}", win);

		// Saving right after the payout means a restart restores credit with this spin's bet and
		// prize both applied.
		SecurityPlayerPrefs.SetInt("Credit", credit);
		SecurityPlayerPrefs.SetInt("Bet", bet);
		SecurityPlayerPrefs.SetInt("WinAll", SecurityPlayerPrefs.GetInt("WinAll", 0) + win);
		SecurityPlayerPrefs.SetInt("SpinCount", SecurityPlayerPrefs.GetInt("SpinCount", 0) + 1);

		for (int machine = 0; machine < MACHINE; machine++)
		{
			// Saved positions subtract reel_adjust and use the "a|b|c" format that Start parses to
			// place the Reels again.
			SecurityPlayerPrefs.SetString("Reel" + (machine + 1),
				(reel_index[machine][0] - reel_adjust[machine][0]) + "|" +
				(reel_index[machine][1] - reel_adjust[machine][1]) + "|" +
				(reel_index[machine][2] - reel_adjust[machine][2]));
		}

		//Leaderboard report
		int winAll = SecurityPlayerPrefs.GetInt("WinAll", win);
		// Lifetime winnings are reported only on a winning spin, and the score sent is the running
		// total just saved.
		if(win > 0)
		{
			Social.ReportScore(winAll, "LEADERBOARD_ID", (bool success) =>
			{
				string message = success ? "ReporotScore: Success" : "ReporotScore: Fail";
				Debug.Log(message);
			});

			for (int machine = 0; machine < MACHINE; machine++)
			{
				for (int index = 0; index < win_type[machine].Length; index++)
				{
					// Only categories 1 to 6 have achievements; 7, 8, 9 and 100 are above the
					// array length and are skipped. Category 1 maps to the first ID and 6 to the
					// last.
					if (win_type[machine][index] <= achievementID.Length)
					{
						Social.ReportProgress(achievementID[win_type[machine][index]-1], 100.0f, (bool success) =>
						{

						});
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the bet to the highest value the credit allows and spins at once; for example, credit 2
	/// gives bet 2. With no credit it opens the free-credits view instead.
	/// </summary>
	private void onMaxBet()
	{
		if (isSpinning) return;

		playSound(buttonSound);

		if (credit <= 0)
		{
			if (!isFreeView)
			{
				onFreeCredits();
			}
			return;
		}

		bet = Mathf.Min(MAXBET, credit);
		betNumber.GetComponent<Text>().text = bet.ToString();

		startSpin();
	}

	private void onBetOne()
	{
		if (isSpinning) return;

		playSound(buttonSound);
		// Cycles the bet 1, 2, 3, then back to 1: with MAXBET 3, bet 3 becomes 3 % 3 + 1 = 1.
		bet = (bet % MAXBET) + 1;
		betNumber.GetComponent<Text>().text = bet.ToString();
	}

	/// <summary>
	/// Brightens the first lines payline images of each machine for 0.3 s and dims the others to
	/// 30% alpha, one machine after another.
	/// </summary>
	private IEnumerator highlightLine(int lines)
	{
		for (int machine = 0; machine < MACHINE; machine++)
		{
			for (int payline = 0; payline < lines; payline++)
			{
				((GameObject)paylineImages[machine][payline]).GetComponent<Image>().color = new Color(1, 1, 1, 1f);
				((GameObject)paylineImages[machine][payline]).transform.SetAsLastSibling();
			}
			for (int payline = lines; payline < paylineImages[machine].Count; payline++)
			{
				((GameObject)paylineImages[machine][payline]).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
			}
			yield return new WaitForSeconds(0.3f);
			for (int payline = 0; payline < lines; payline++)
			{
				((GameObject)paylineImages[machine][payline]).GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
			}
		}
	}

	// Other Functions
	private void onCompany()
	{
		// Opens the developer page in the Android store.
		playSound(buttonSound);
		Application.OpenURL(DEVELOPER_URL_ANDROID);
	}

	private void onNoAd()
	{
		playSound(buttonSound);
		Debug.Log("onNoAD");
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}

	/// <summary>
	/// Handles a purchase result string. The two failure strings only write a log line; any other
	/// value counts as a successful no-ads purchase and is saved.
	/// </summary>
	public void ResultBuyItem(string strResult)
	{
		if (strResult.Equals("faileIAP"))
		{
			//fail
			Debug.Log("IAP failed.");
		}
		else if (strResult.Equals("cancelIAP"))
		{
			//cancel
			Debug.Log("IAP cancled.");
		}
		else
		{
			isNoAD = true;
			SecurityPlayerPrefs.SetString("isNoAD", isNoAD.ToString());
		}
	}

	private void onRestore()
	{
		playSound(buttonSound);
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
		}
	}

	/// <summary>
	/// Only the matching product identifier restores no-ads; any other value logs a failure.
	/// </summary>
	public void ResultRestoreItem(string strRestoreItemId)
	{
		if (strRestoreItemId == "com.midalio.wildfruits.iap.noad")
		{
			Debug.Log("Restore completed.");
			isNoAD = true;
			SecurityPlayerPrefs.SetString("isNoAD", isNoAD.ToString());
		}
		else
		{
			Debug.Log("Restore failed.");
		}
	}

	/// <summary>
	/// Requests the banner descriptor with platform and language parameters; the reply has the form
	/// "imageUrl|link". If a cached copy of the image exists, named by the last URL path segment in
	/// the temporary cache folder, it is used; otherwise wwwBannerImage downloads it.
	/// </summary>
	private IEnumerator wwwBannerInfo()
	{
		string url = CROSS_URL + "&platform=" + (Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android") + "&lang=" + Language();
		WWW www = new WWW(url);
		yield return www;
		string bannerInfo = www.text;
		string[] bannerInfoArray = bannerInfo.Split('|');
		// The reply needs at least two fields and a nonempty image URL; an empty or malformed
		// reply shows no banner.
		if (bannerInfoArray.Length >= 2 && bannerInfoArray[0].Length > 0)
		{
			string bannerUrl = bannerInfoArray[0];
			bannerLink = bannerInfoArray[1];

			string[] bannerSplit = bannerUrl.Split('/');
			string fileName = bannerSplit[bannerSplit.Length - 1];
			string filePath = Application.temporaryCachePath + "/" + fileName;

			if (File.Exists(filePath))
			{
				byte[] bytes = File.ReadAllBytes(filePath);
				// LoadImage resizes the initial 2×2 texture to the decoded image's size.
				Texture2D texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
				texture.LoadImage(bytes);

				if (!isBanner)
				{
					showBanner(texture);
				}
			}
			else
			{
				StartCoroutine(wwwBannerImage(bannerUrl));
			}
		}
	}

	/// <summary>
	/// Downloads the banner and caches it, re-encoded as PNG when the file name ends in "png" (any
	/// case) and as JPG otherwise. Then it shows the banner unless one is already up.
	/// </summary>
	private IEnumerator wwwBannerImage(string imageUrl)
	{
		WWW www = new WWW(imageUrl);
		yield return www;
		Texture2D texture = www.texture;

		string[] urlArray = imageUrl.Split('/');
		string fileName = urlArray[urlArray.Length - 1];
		string suffix = fileName.Substring(fileName.Length - 3).ToLower();
		string filePath = Application.temporaryCachePath + "/" + fileName;

		byte[] bytes = suffix.Equals("png") ? texture.EncodeToPNG() : texture.EncodeToJPG();
		File.WriteAllBytes(filePath, bytes);

		if (!isBanner)
		{
			showBanner(texture);
		}
	}

	/// <summary>
	/// Adds a 30% black backdrop and the banner, as a button, into bannerView, shrinking the banner
	/// so that it plus a 10% margin fits the world. For a 1200×600 image in a 639×1136 world, 1320
	/// / 639 ≈ 2.07 is larger than 660 / 1136 ≈ 0.58, so the scale is about 0.48. It also saves the
	/// time shown, which OnApplicationPause uses to wait four hours before fetching again.
	/// </summary>
	private void showBanner(Texture2D texture)
	{
		isBanner = true;

		GameObject blackscreen = new GameObject("BlackScreen");
		blackscreen.AddComponent<Image>().color = new Color(0, 0, 0, 0.3f);
		blackscreen.GetComponent<RectTransform>().offsetMin = new Vector2(-W_WIDTH / 2, -W_HEIGHT / 2);
		blackscreen.GetComponent<RectTransform>().offsetMax = new Vector2(W_WIDTH / 2, W_HEIGHT / 2);
		blackscreen.transform.localPosition = new Vector3(0, 0, 0);
		blackscreen.transform.SetParent(bannerView.transform, false);

		GameObject bannerObj = new GameObject("Banner");
		Button btn = bannerObj.AddComponent<Button>();
		Image image = bannerObj.AddComponent<Image>();
		image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector3(0.5f, 0.5f));
		image.SetNativeSize();
		btn.image = image;
		bannerObj.transform.localPosition = new Vector3(0, 0, 0);
		bannerObj.transform.SetParent(bannerView.transform, false);
		btn.onClick.AddListener(onBannerClick);

		if (texture.width * 1.1f > W_WIDTH || texture.height * 1.1f > W_HEIGHT)
		{
			float scale = 1 / Mathf.Max(texture.width * 1.1f / W_WIDTH, texture.height * 1.1f / W_HEIGHT);
			bannerObj.transform.localScale = new Vector3(scale, scale, 1);
		}

		GameObject closeObj = new GameObject("BannerClose");
		btn = closeObj.AddComponent<Button>();
		image = closeObj.AddComponent<Image>();
		image.sprite = Resources.Load<Sprite>("Images/bt_close");
		image.SetNativeSize();
		btn.image = image;
		// The close button sits 10 units inside the image's top-right corner; as a child of the
		// banner, it scales with it.
		closeObj.transform.localPosition = new Vector3(texture.width / 2 - 10, texture.height / 2 - 10, 0);
		closeObj.transform.SetParent(bannerObj.transform, false);
		btn.onClick.AddListener(closeBanner);

		SecurityPlayerPrefs.SetString("banner", DateTime.UtcNow.ToString());

	}

	private void closeBanner()
	{
		playSound(buttonSound);
		// Both objects are found by name, so the "BlackScreen" and "Banner" names given in
		// showBanner must stay unique in the scene.
		GameObject blackscreen = GameObject.Find("BlackScreen");
		Destroy(blackscreen);
		GameObject banner = GameObject.Find("Banner");
		Destroy(banner);
		isBanner = false;
	}

	/// <summary>
	/// Opens the banner link, then removes the banner.
	/// </summary>
	private void onBannerClick()
	{
		Application.OpenURL(bannerLink);
		closeBanner();
	}
	//////////////////////////////////////////////////////////////////////////


	private void playSound(AudioClip clip, float volume = 1, float delay = 0)
	{
		// Every sound is suppressed while isSound is off. A delayed sound uses PlayDelayed, which
		// replaces audioSource's clip and ignores the volume argument. An immediate sound uses
		// PlayOneShot, which can overlap other clips.
		if (isSound)
		{
			if (delay > 0)
			{
				audioSource.clip = clip;
				audioSource.PlayDelayed(delay);
			}
			else
			{
				audioSource.PlayOneShot(clip, volume);
			}
		}
	}

	/// <summary>
	/// Only "Review" has an effect: it records that the player agreed, so no more prompts appear,
	/// and opens the store review page.
	/// </summary>
	private void ResultConfirmView(string strResult)
	{
		if (strResult.Equals("Review"))
		{
			isReview = true;
			SecurityPlayerPrefs.SetString("isReview", isReview.ToString());
			onReview();
		}
	}

	// FreeView 
	private void onFreeCredits()
	{
		// Refreshes the popup's credit readout and moves the free view on-screen. Unless ads are
		// removed, it also shows an interstitial through the GoogleMobileAdsScript on this same
		// GameObject.
		Debug.Log("onFreeCredits");
		playSound(buttonSound);
		creditNumber_free.GetComponent<Number>().SetNumber(credit);

		isFreeView = true;
		freeView.transform.localPosition = Vector3.zero;

		if (!isNoAD)
		{
			GoogleMobileAdsScript googleAds = gameObject.GetComponent<GoogleMobileAdsScript>();
			if (googleAds.isActiveAndEnabled)
			{
				googleAds.ShowInterstitial();
			}
		}
	}
	/// <summary>
	/// Moves the view off-screen to the left again, then rolls a 5% chance of the review prompt for
	/// players past 50 spins who have not reviewed.
	/// </summary>
	private void closeFreeCredits()
	{
		playSound(buttonSound);
		isFreeView = false;

		freeView.transform.localPosition = new Vector3(-W_WIDTH, 0);

		int idx = Random.Range(0, 100);
		if (idx < 5 && !isReview && spin_count > 50)
		{
			ShowConfirm("Review 'Wild Fruits'", "Are your enjoying 'Wild Fruits'? Please rate and review 'Wild Fruits'!", "REVIEW", "LATER", "Review");
		}
	}

	//Setting
	private void onSetting()
	{
		// Moves the settings view on-screen and, unless ads are removed, shows an interstitial the
		// same way onFreeCredits does.
		Debug.Log("onSetting");
		playSound(buttonSound);
		infoView.transform.localPosition = Vector3.zero;
		if (!isNoAD)
		{
			GoogleMobileAdsScript googleAds = gameObject.GetComponent<GoogleMobileAdsScript>();
			if (googleAds.isActiveAndEnabled)
			{
				googleAds.ShowInterstitial();
			}
		}
	}
	private void closeSetting()
	{
		playSound(buttonSound);
		infoView.transform.localPosition = new Vector3(W_WIDTH, 0);

		int idx = Random.Range(0, 100);
		if (idx < 5 && !isReview && spin_count > 50)
		{
			ShowConfirm("Review 'Wild Fruits'", "Are your enjoying 'Wild Fruits'? Please rate and review 'Wild Fruits'!", "REVIEW", "LATER", "Review");
		}
	}
	//////////////////////////////////////////////////////////////////////////
	private void ShowConfirm(string title, string body, string ok, string cancel, string arg)
	{
		// Builds a modal overlay on gameView with a title, a body and two buttons. OK calls
		// ResultConfirmView with "Review". Both buttons destroy the captured blackscreen, which
		// removes the whole overlay with its children.
		GameObject blackscreen = new GameObject();
		blackscreen.AddComponent<Image>().canvasRenderer.SetColor(new Color(0f, 0f, 0f, 0.5f));
		RectTransform blackscreenRT = blackscreen.GetComponent<RectTransform>();
		blackscreenRT.offsetMin = new Vector2(-W_WIDTH / 2, -W_HEIGHT / 2);
		blackscreenRT.offsetMax = new Vector2(+W_WIDTH / 2, +W_HEIGHT / 2);
		blackscreen.transform.SetParent(gameView.transform, false);
		blackscreen.transform.localPosition = new Vector3(0, 0, 0);

		GameObject popup = new GameObject();
		popup.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/popup_empty");
		popup.GetComponent<Image>().type = Image.Type.Sliced;
		popup.GetComponent<RectTransform>().offsetMax = new Vector2(270, 160);
		popup.GetComponent<RectTransform>().offsetMin = new Vector2(-270, -160);
		popup.transform.SetParent(blackscreen.transform, false);
		popup.transform.localPosition = Vector3.zero;

		GameObject titleObj = new GameObject();
		titleObj.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		titleObj.GetComponent<Text>().text = title;
		titleObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		titleObj.GetComponent<Text>().fontSize = 40;
		titleObj.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		titleObj.GetComponent<RectTransform>().offsetMax = new Vector2(250, 100);
		titleObj.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -100);
		titleObj.transform.SetParent(popup.transform, false);
		titleObj.transform.localPosition = new Vector3(0, 100, 0);

		titleObj = new GameObject();
		titleObj.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		titleObj.GetComponent<Text>().text = body;
		titleObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		titleObj.GetComponent<Text>().fontSize = 30;
		titleObj.GetComponent<Text>().color = new Color(100 / 255f, 90 / 255f, 90 / 255f, 255 / 255f);
		titleObj.GetComponent<RectTransform>().offsetMax = new Vector2(250, 100);
		titleObj.GetComponent<RectTransform>().offsetMin = new Vector2(-250, -100);
		titleObj.transform.SetParent(popup.transform, false);
		titleObj.transform.localPosition = new Vector3(0, 10, 0);

		//Ok button
		GameObject okObj = new GameObject();
		okObj.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_green");
		okObj.GetComponent<Image>().type = Image.Type.Sliced;
		okObj.GetComponent<RectTransform>().offsetMax = new Vector2(110, 30);
		okObj.GetComponent<RectTransform>().offsetMin = new Vector2(-110, -30);
		okObj.AddComponent<Button>().image = okObj.GetComponent<Image>();
		okObj.GetComponent<Button>().onClick.AddListener(() =>
		{
			ResultConfirmView("Review");
			Destroy(blackscreen);
		});
		okObj.transform.localPosition = new Vector3(120, -100, 0);
		okObj.transform.SetParent(popup.transform, false);

		titleObj = new GameObject();
		titleObj.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		titleObj.GetComponent<Text>().text = ok;
		titleObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		titleObj.GetComponent<Text>().color = Color.white;
		titleObj.GetComponent<Text>().fontSize = 35;
		titleObj.AddComponent<Outline>().effectColor = Color.black;
		titleObj.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		titleObj.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		titleObj.transform.SetParent(okObj.transform, false);
		titleObj.transform.localPosition = new Vector3(0, 0, 0);

		//Cancel button
		GameObject cancelObj = new GameObject();
		cancelObj.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/bt_gray");
		cancelObj.GetComponent<Image>().type = Image.Type.Sliced;
		cancelObj.GetComponent<RectTransform>().offsetMax = new Vector2(110, 30);
		cancelObj.GetComponent<RectTransform>().offsetMin = new Vector2(-110, -30);
		cancelObj.AddComponent<Button>().image = cancelObj.GetComponent<Image>();
		cancelObj.GetComponent<Button>().onClick.AddListener(() =>
		{
			Destroy(blackscreen);
		});
		cancelObj.transform.localPosition = new Vector3(-120, -100, 0);
		cancelObj.transform.SetParent(popup.transform, false);

		titleObj = new GameObject();
		titleObj.AddComponent<Text>().font = Resources.Load<Font>(COMMON_FONT);
		titleObj.GetComponent<Text>().text = cancel;
		titleObj.GetComponent<Text>().alignment = TextAnchor.MiddleCenter;
		titleObj.GetComponent<Text>().color = Color.white;
		titleObj.GetComponent<Text>().fontSize = 35;
		titleObj.AddComponent<Outline>().effectColor = Color.black;
		titleObj.GetComponent<RectTransform>().offsetMax = new Vector2(200, 50);
		titleObj.GetComponent<RectTransform>().offsetMin = new Vector2(-200, -50);
		titleObj.transform.SetParent(cancelObj.transform, false);
		titleObj.transform.localPosition = new Vector3(0, 0, 0);

	}
	/// <summary>
	/// Acts only while isHourly is true. It grants the hourly credits, sets the next unlock 4 hours
	/// from now and saves both, updates both credit readouts, and switches the button back to its
	/// countdown.
	/// </summary>
	private void getHourly()
	{
		if (isHourly)
		{
			playSound(creditSound, 1, 0.1f);
			playSound(buttonSound);
			hourly = DateTime.UtcNow.AddHours(4);
			SecurityPlayerPrefs.SetString("hourly", hourly.ToString());

			// Credit is saved here, not only in updateResult, so a collected reward survives a
			// restart even without a spin.
			credit = credit + HOURLY_REWARD;
			creditNumber.GetComponent<Number>().SetNumber(credit);
			creditNumber_free.GetComponent<Number>().SetNumber(credit);

			SecurityPlayerPrefs.SetInt("Credit", credit);

			isHourly = false;
			hourlyText.enabled = true;
			hourlyGetText.enabled = false;
			// Disabling the button by name depends on initFreeView naming it "HourlyObject".
			GameObject.Find("HourlyObject").GetComponent<Button>().interactable = false;

			//Update Timer
			updateTimer();
		}
	}

	/// <summary>
	/// Same flow as getHourly, with the daily reward and a one-day cooldown.
	/// </summary>
	private void getDaily()
	{
		if (isDaily)
		{
			playSound(creditSound, 1, 0.1f);
			playSound(buttonSound);
			daily = DateTime.UtcNow.AddDays(1);
			SecurityPlayerPrefs.SetString("daily", daily.ToString());

			credit = credit + DAILY_REWARD;
			creditNumber.GetComponent<Number>().SetNumber(credit);
			creditNumber_free.GetComponent<Number>().SetNumber(credit);

			SecurityPlayerPrefs.SetInt("Credit", credit);

			isDaily = false;
			dailyText.enabled = true;
			dailyGetText.enabled = false;
			GameObject.Find("DailyObject").GetComponent<Button>().interactable = false;

			//Update Timer
			updateTimer();
		}
	}

	/// <summary>
	/// Grants the ad reward only while isAdTimed is set and starts a 5-minute cooldown;
	/// HandleShowResult calls it when a rewarded video finishes.
	/// </summary>
	private void getAdReward()
	{
		if (isAdTimed)
		{
			playSound(creditSound, 1, 0.1f);
			ad = DateTime.UtcNow.AddMinutes(5);
			SecurityPlayerPrefs.SetString("ad", ad.ToString());
			credit = credit + AD_REWARD;
			creditNumber.GetComponent<Number>().SetNumber(credit);
			creditNumber_free.GetComponent<Number>().SetNumber(credit);

			SecurityPlayerPrefs.SetInt("Credit", credit);

			isAdTimed = false;
			adText.enabled = true;
			adWatchText.enabled = false;
			GameObject.Find("RewardAds").GetComponent<Button>().interactable = false;

			//Update Timer
			updateTimer();
		}
	}

	/// <summary>
	/// Shows the "rewardedVideo" placement only if Unity Ads reports it ready; otherwise the tap
	/// only plays the button sound.
	/// </summary>
	private void onRewardAds()
	{
		playSound(buttonSound);
		if (Advertisement.IsReady("rewardedVideo"))
		{
			Debug.Log("Advertisement.IsReady");
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show("rewardedVideo",options);
		}
	}

	/// <summary>
	/// Only a fully watched ad pays; a skipped or failed one only writes a log line.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				getAdReward();
				break;
			case ShowResult.Skipped:
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				Debug.LogError("The ad failed to be shown.");
				break;
		}
	}


	/// <summary>
	/// Starts sign-in when needed, then asks Play Games to open the leaderboard UI without waiting
	/// for sign-in to finish.
	/// </summary>
	private void onLeaderBoard()
	{
		Debug.Log("onLeaderBoard");
		playSound(buttonSound);

		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(HandleAuthenticated);
		}

		PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID");
	}

	private void onAchievement()
	{
		Debug.Log("onAchievement");

		playSound(buttonSound);

		if (!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate(HandleAuthenticated);
		}
		Social.ShowAchievementsUI();
	}


	private void onReview()
	{
		playSound(buttonSound);
		Application.OpenURL(REVIEW_URL_ANDROID);
	}

	//Sound
	private void onChangeSoundSetting()
	{
		// Toggles sound and swaps the icon on the two objects named soundButton and
		// soundButton_inner. It then saves the setting and starts or stops the reel loop to match.
		isSound = !isSound;
		GameObject soundObj = GameObject.Find("soundButton");
		soundObj.GetComponent<Image>().sprite =
			Resources.Load<Sprite>("Images/Main/bt_sound_" + (isSound ? "on" : "off"));

		soundObj = GameObject.Find("soundButton_inner");
		soundObj.GetComponent<Image>().sprite =
			Resources.Load<Sprite>("Images/Main/bt_sound_" + (isSound ? "on" : "off"));
		SecurityPlayerPrefs.SetString("isSound", isSound.ToString());
		playSound(buttonSound);

		if (isSound)
		{
			reelSource.Play();
		}
		else
		{
			reelSource.Stop();
		}
	}

	//UpdateTimer
	void updateTimer()
	{
		// Stores the current time in ticks. For each reward still cooling down, it either unlocks
		// the reward once its time has passed (shows the "get" text, enables the button, resumes
		// the free-button blink) or rewrites its countdown text.
		ticks = DateTime.UtcNow.Ticks;

		if (!isHourly)
		{
			if ((hourly.Ticks - ticks) < 0)
			{
				hourlyText.enabled = false;
				hourlyGetText.enabled = true;
				isHourly = true;

				GameObject.Find("HourlyObject").GetComponent<Button>().interactable = true;
				freeCredit.GetComponent<Blink>().resumeBlink();
			}
			else
			{
				TimeSpan ts = new TimeSpan(hourly.Ticks - ticks);
				hourlyText.text = ts.ToString().Substring(0, 8);
			}
		}

		if (!isDaily)
		{
			if ((daily.Ticks - ticks) < 0)
			{
				dailyText.enabled = false;
				dailyGetText.enabled = true;
				isDaily = true;

				GameObject.Find("DailyObject").GetComponent<Button>().interactable = true;
				freeCredit.GetComponent<Blink>().resumeBlink();
			}
			else
			{
				TimeSpan ts = new TimeSpan(daily.Ticks - ticks);
				dailyText.text = ts.ToString().Substring(0, 8);
			}
		}

		if (!isAdTimed)
		{
			if ((ad.Ticks - ticks) < 0)
			{
				adText.enabled = false;
				adWatchText.enabled = true;

				GameObject.Find("RewardAds").GetComponent<Button>().interactable = true;
				freeCredit.GetComponent<Blink>().resumeBlink();
				isAdTimed = true;
			}
			else
			{
				TimeSpan ts = new TimeSpan(ad.Ticks - ticks);
				adText.text = "Next ad in " + ts.ToString().Substring(3, 5);
			}
		}
	}

	void Update()
	{
		// Timers refresh only while some reward is cooling down, and only when the whole-second
		// count of the current time is past that of the last refresh, so about once per second.
		if (!isHourly || !isDaily || !isAdTimed)
		{
			if ((ticks / TimeSpan.TicksPerSecond) < (DateTime.UtcNow.Ticks / TimeSpan.TicksPerSecond))
			{
				updateTimer();
			}
		}

		// With nothing to collect, the free-credits button stops blinking.
		if (!isHourly && !isDaily && !isAdTimed)
		{
			freeCredit.GetComponent<Blink>().pauseBlink();
		}

		// show effect
		if (isRunEffect)
		{
			// After two seconds the caption object is destroyed and the effect ends.
			if (timerEffect > 2f)
			{
				DestroyImmediate(show);
				isRunEffect = false;
			}
			else
			{
				timerEffect += Time.deltaTime;

				// The scale rises from 0 to 1 over the first half-second, holds at 1 until 1.5 s,
				// and falls back to 0 at 2 s. For example, t = 1.75 gives 2 × (1 − 0.75) = 0.5.
				float value = Mathf.Min(1, 2 * (1 - Mathf.Abs(timerEffect - 1)));
				show.transform.localScale = Vector3.one * value;
			}
		}
	}

	/// <summary>
	/// On pause, schedules local notifications: alerts for a pending hourly reward (id 1) and daily
	/// reward (id 2), reminders at fixed delays (ids 3 to 8), and calendar greetings. On resume it
	/// cancels only ids 1 and 2, and fetches the banner again if the last one was shown more than
	/// four hours ago.
	/// </summary>
	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			//Local notification
			if (hourly > DateTime.UtcNow)
			{
				// The delay is the number of seconds until the reward unlocks; the alert is
				// skipped when the reward is already available.
				Utilities.SendNotification(1, (long) (hourly - DateTime.UtcNow).TotalSeconds, PROJECT_NAME,
					"Wow! Free Credits are now available on " + PROJECT_NAME + "!");
			}

			if (daily > DateTime.UtcNow)
			{
				Utilities.SendNotification(2, (long) (daily - DateTime.UtcNow).TotalSeconds, PROJECT_NAME,
					"Execellent! " + DAILY_REWARD + " Free Credits are now available on " + PROJECT_NAME + "!");
			}

			Utilities.SendNotification(3, (long) (3 * 24) * 3600, PROJECT_NAME,
				"Come back to " + PROJECT_NAME + " and Get Fruity Wins! ");

			Utilities.SendNotification(4, (long) (7 * 24) * 3600, PROJECT_NAME,
				"You're missing FREE CREDITS and a chance of BIG WIN!");

			// 15.625 days is 375 hours, which is 1,350,000 seconds.
			Utilities.SendNotification(5, (long) (15.625 * 24) * 3600, PROJECT_NAME,
				"Let's enjoy lucky with " + PROJECT_NAME + "!");

			Utilities.SendNotification(6, (long) (30 * 24) * 3600, PROJECT_NAME,
				"Hey! " + PROJECT_NAME + " is waiting for your BIG WIN!!");

			Utilities.SendNotification(7, (long) (60 * 24) * 3600, PROJECT_NAME,
				"Just SPIN and get REWARDS on " + PROJECT_NAME + "!!");

			Utilities.SendNotification(8, (long) (90 * 24) * 3600, PROJECT_NAME,
				"Come & check your LEADERBOARD RANK now! FREE CREDITS are ready!");

			ArrayList scheduleArray = new ArrayList();
			// Entries have the form "id|date|message". "xxxx" is replaced by the current year so
			// the greeting repeats every year; entries with a fixed year fire only once.
			scheduleArray.Add("101|xxxx-01-01|Lucky New Year with " + PROJECT_NAME + "!!");
			scheduleArray.Add("102|xxxx-02-14|Happy Valentine's Day! Come back & Enjoy " + PROJECT_NAME + "!");
			scheduleArray.Add("103|xxxx-03-17|" + PROJECT_NAME + " is a perfect game to celebrate St. Patrick's Day!");
			scheduleArray.Add("104|xxxx-07-04|Play " + PROJECT_NAME + " and celebrate this Independence Day!");
			scheduleArray.Add("105|xxxx-10-31|" + PROJECT_NAME + " wishes scary BIG win in this Halloween!");
			scheduleArray.Add("106|xxxx-12-24|Merry Christmas!! Let's make a big win with " + PROJECT_NAME + "!");
			scheduleArray.Add("107|xxxx-12-25|We hope your Christmas be lucky with " + PROJECT_NAME + "!!");

			#region 2016 calendar
			scheduleArray.Add("163|2016-05-08|Happy Mother's Day!! Let's make big luck with " + PROJECT_NAME + "!");
			scheduleArray.Add("164|2016-06-19|Happy Father's Day!!Time to make a BIG WIN in " + PROJECT_NAME + "!");
			scheduleArray.Add("165|2016-11-24|Happy Thanksgiving! Come and play " + PROJECT_NAME + "!");
			scheduleArray.Add("166|2016-11-25|Enjoy a successful Black Friday shopping with " + PROJECT_NAME + "!");
			#endregion

			#region 2017 calendar
			scheduleArray.Add("171|2017-01-28|Happy Lunar New Year with " + PROJECT_NAME + "!!");
			scheduleArray.Add("172|2017-04-16|Happy Easter! Now open and play " + PROJECT_NAME + "!!");
			scheduleArray.Add("173|2017-05-14|Happy Mother's Day!! Let's make big luck with " + PROJECT_NAME + "!");
			scheduleArray.Add("174|2017-06-18|Happy Father's Day!! Time to make a BIG WIN in " + PROJECT_NAME + "!");
			scheduleArray.Add("175|2017-11-23|Happy Thanksgiving! Come and play " + PROJECT_NAME + "!");
			scheduleArray.Add("176|2017-11-24|Enjoy a successful Black Friday shopping with " + PROJECT_NAME + "!");
			#endregion

			#region 2018 calendar
			scheduleArray.Add("181|2018-02-16|Happy Lunar New Year with " + PROJECT_NAME + "!!");
			scheduleArray.Add("182|2018-04-01|Happy Easter! Now open and play " + PROJECT_NAME + "!!");
			#endregion

			foreach (object scheduleObj in scheduleArray)
			{
				string scheduleStr = scheduleObj.ToString();
				string[] scheduleStrArray = scheduleStr.Split('|');
				// Entries without exactly three fields are skipped.
				if (scheduleStrArray.Length != 3) continue;

				string message = scheduleStrArray[2];
				int tag = int.Parse(scheduleStrArray[0]);
				DateTime schedule;
				if (scheduleStrArray[1].Contains("xxxx"))
				{
					// Each greeting fires a random 12 to 20 hours after the start of its day;
					// Random.Range(12, 21) includes 20. A day that has already passed this year
					// moves to next year.
					schedule = DateTime.Parse(scheduleStrArray[1].Replace("xxxx", DateTime.Now.Year.ToString()))
						.AddHours(UnityEngine.Random.Range(12, 20 + 1));
					if (schedule.DayOfYear < DateTime.Now.DayOfYear)
					{
						schedule = schedule.AddYears(1);
					}
				}
				else
				{
					schedule = DateTime.Parse(scheduleStrArray[1]).AddHours(UnityEngine.Random.Range(12, 20 + 1));
					// Fixed-year dates that are already past are dropped.
					if (schedule < DateTime.Now) continue;
				}

				Utilities.SendNotification(tag, (long) (schedule - DateTime.UtcNow).TotalSeconds, PROJECT_NAME,
					message);
			}
		}
		else
		{
			// Resuming cancels only the reward alerts; the reminders and greetings stay scheduled.
			Utilities.CancelNotification(1);
			Utilities.CancelNotification(2);
		}

		//Call network api

		if (!paused)
		{
			string showTimeStr = SecurityPlayerPrefs.GetString("banner", string.Empty);
			// An empty stored time is set to now, so the first fetch after resuming waits four
			// hours.
			if (showTimeStr.CompareTo(string.Empty) == 0)
			{
				showTimeStr = DateTime.UtcNow.ToString();
				SecurityPlayerPrefs.SetString("banner", showTimeStr);
			}

			// The banner is fetched again once the last banner time is more than four hours old.
			if (DateTime.Parse(showTimeStr).AddHours(4).CompareTo(DateTime.UtcNow) < 0)
			{
				StartCoroutine(wwwBannerInfo());
			}
		}
	}

	/// <summary>
	/// Maps the device language to the two-letter code sent with the banner request. Chinese and
	/// Simplified Chinese give "zh", Traditional Chinese gives "tw", and any language not listed
	/// gives "en".
	/// </summary>
	private string Language()
	{
		SystemLanguage lang = Application.systemLanguage;
		if (lang == SystemLanguage.Chinese || lang == SystemLanguage.ChineseSimplified)
		{
			//China
			return "zh";
		}
		else
		{
			if (lang == SystemLanguage.Korean)
			{
				//Korea
				return "ko";
			}
			else
			{
				if (lang == SystemLanguage.Japanese)
				{
					//Japan
					return "ja";
				}
				else
				{
					if (lang == SystemLanguage.ChineseTraditional)
					{
						//HongKong
						return "tw";
					}
					else
					{
						if (lang == SystemLanguage.Vietnamese)
						{
							//Vietnam
							return "vi";
						}
						else
						{
							if (lang == SystemLanguage.Thai)
							{
								//Thailand
								return "th";
							}
							else
							{
								if (lang == SystemLanguage.Indonesian)
								{
									//Indonesia
									return "id";
								}
								else
								{
									if (lang == SystemLanguage.Arabic)
									{
										//Arabian
										return "ar";
									}
									else
									{
										if (lang == SystemLanguage.French)
										{
											//France
											return "fr";
										}
										else
										{
											if (lang == SystemLanguage.German)
											{
												//Germany
												return "de";
											}
											else
											{
												if (lang == SystemLanguage.Portuguese)
												{
													//Portugal
													return "pt";
												}
												else
												{
													if (lang == SystemLanguage.Russian)
													{
														//Russia
														return "ru";
													}
													else
													{
														if (lang == SystemLanguage.Spanish)
														{
															//Spain
															return "es";
														}
														else
														{
															if (lang == SystemLanguage.Italian)
															{
																//Italy
																return "it";
															}
															else
															{
																if (lang == SystemLanguage.Turkish)
																{
																	//Turkey
																	return "tr";
																}
																else
																{
																	return "en";
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}

						}
					}
				}
			}
		}
	}

}
