// The host: plays Unity's part for Wild Fruits. It builds the scene that Unity's editor would hold, runs its
// frames at 60 a second, turns the commands it reads into clicks, and prints what is on the screen.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// Each frame advances the engine by exactly this step, whatever real time has passed, so game
	/// timers see 60 frames per simulated second.
	/// </summary>
	private const float FRAME = 1f / 60;

	// Frames keep pace with the clock, as on a phone; the tests run them at once.
	public static bool realTime;
	private static readonly Stopwatch clock = new Stopwatch();
	/// <summary>
	/// This counts the frames run since Load restarted the clock. In real time, frame n is due at n
	/// × FRAME seconds, so frame 60 is due at 1000 ms.
	/// </summary>
	private static long frames;

	public static void Main()
	{
		realTime = true;
		Load();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Splitting at the first space only keeps labels with spaces, such as "Get 50
			// Credits", whole. A blank line gives an empty command, which the "" case ignores.
			string[] words = line.Trim().Split(' ', 2);
			string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
			switch (words[0])
			{
				case "click":
					if (!Click(argument)) Console.WriteLine("no button " + argument + " on the screen");
					break;
				case "wait":
					float seconds;
					// The invariant culture makes "0.5" parse the same in any locale. A missing or
					// non-numeric argument prints the hint and the loop goes on.
					if (float.TryParse(argument, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out seconds)) Wait(seconds);
					else Console.WriteLine("wait takes a number of seconds");
					break;
				case "pause":
					Engine.ApplicationPause(true);
					break;
				case "resume":
					Engine.ApplicationPause(false);
					break;
				case "show":
					Console.Write(Show());
					break;
				case "":
					break;
				default:
					Console.WriteLine("commands: click NAME, wait SECONDS, pause, resume, show");
					break;
			}
		}
	}

	// The scene: a camera, and a Canvas carrying Game with its serialized fields set before its Awake.
	public static GameObject Load()
	{
		Engine.Clear();
		new GameObject("Main Camera").AddComponent<Camera>();

		GameObject canvas = new GameObject("Canvas");
		// The canvas is kept inactive until every sound and private field below is set. Activating
		// it only at the end lets Game start with its fields already in place.
		canvas.SetActive(false);
		Game game = canvas.AddComponent<Game>();
		canvas.AddComponent<GoogleMobileAdsScript>();
		game.buttonSound = clip("button");
		game.stopSound = clip("stop");
		game.winSound = clip("win");
		game.loseSound = clip("lose");
		game.adjustSound = clip("adjust");
		game.creditSound = clip("credit");
		game.reelSound = new AudioClip[] { clip("reel_1"), clip("reel_2") };
		// These fields are private, so reflection sets them. If either name is missing, GetField
		// returns null and Load throws.
		typeof(Game).GetField("androidGameId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, "1234567");
		typeof(Game).GetField("enableTestMode", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(game, true);

		// soundButton picks views by child index: 0 is GameView and 2 is InfoView. Reordering this
		// list moves the sound buttons.
		foreach (string view in new string[] { "GameView", "FreeView", "InfoView", "BannerView" })
		{
			new GameObject(view).transform.SetParent(canvas.transform, false);
		}
		soundButton(canvas, "soundButton", canvas.transform.GetChild(0), new Vector3(-285, 533, 0));
		soundButton(canvas, "soundButton_inner", canvas.transform.GetChild(2), new Vector3(0, -310, 0));

		canvas.SetActive(true);
		// The clock and frame count are reset so that real-time pacing is measured from this
		// moment. The single frame that follows has run before Load returns.
		clock.Restart();
		frames = 0;
		Wait(FRAME);
		return canvas;
	}

	public static void Wait(float seconds)
	{
		// The frame count is seconds / FRAME rounded: 0.5 s runs 30 frames and 0.3 s runs 18.
		// Anything under half a frame, or negative, runs none.
		for (int i = 0; i < Math.Round(seconds / FRAME); i++)
		{
			frames++;
			if (realTime)
			{
				// due is the time this frame should start minus the elapsed time. At frame 60 with
				// 990 ms elapsed, it sleeps 10 ms. When the loop is running behind, it does not
				// sleep and frames run back to back until they catch up.
				long due = (long)(frames * FRAME * 1000) - clock.ElapsedMilliseconds;
				if (due > 0) Thread.Sleep((int)due);
			}
			Engine.RunFrame(FRAME);
		}
	}

	// The first on-screen, interactable button named NAME, by object, sprite or label: pressed, released and
	// clicked in a frame, as Unity's event system does.
	public static bool Click(string name)
	{
		Button button = Find(name);
		if (button == null) return false;
		// Pointer events reach only components on the button's own object that implement those
		// handlers.
		if (button.GetComponent<IPointerDownHandler>() != null) button.GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
		if (button.GetComponent<IPointerUpHandler>() != null) button.GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
		button.onClick.Invoke();
		// One frame runs after the click, so changes made in Update are visible once Click
		// returns.
		Wait(FRAME);
		return true;
	}

	public static Button Find(string name)
	{
		// The search is depth-first in child order from the object named Canvas, and the first
		// match wins.
		return find(GameObject.Find("Canvas").transform, name);
	}

	// A line for each on-screen Text, Button (with its size) and reel symbol, indented by depth.
	public static string Show()
	{
		StringBuilder screen = new StringBuilder();
		show(GameObject.Find("Canvas").transform, 0, false, screen);
		return screen.ToString();
	}

	private static void show(Transform transform, int depth, bool masked, StringBuilder screen)
	{
		GameObject obj = transform.gameObject;
		// An inactive object hides its whole subtree. An object that is off screen is not printed,
		// but its children are still visited.
		if (!obj.activeInHierarchy) return;
		string indent = new string(' ', 2 * depth);
		if (onScreen(transform))
		{
			Button button = obj.GetComponent<Button>();
			Text text = obj.GetComponent<Text>();
			Image image = obj.GetComponent<Image>();
			Rect rect = obj.GetComponent<RectTransform>().rect;
			if (button != null)
				screen.AppendLine(indent + "[" + buttonName(button) + "] " + rect.width * transform.localScale.x + "x" + rect.height * transform.localScale.y + (button.interactable ? string.Empty : " (off)"));
			else if (text != null && text.enabled)
				screen.AppendLine(indent + text.text.Replace("\n", " "));
			else if (masked && image != null)
				screen.AppendLine(indent + "(" + (image.enabled && image.sprite != null ? image.sprite.name : " ") + ")");
		}
		// masked takes effect only for the children, because this object has already been printed.
		// Images print only under a RectMask2D, which is how reel symbols are picked out: a
		// disabled image or one without a sprite prints "( )".
		masked = masked || obj.GetComponent<RectMask2D>() != null;
		for (int i = 0; i < transform.childCount; i++)
		{
			show(transform.GetChild(i), depth + 1, masked, screen);
		}
	}

	private static Button find(Transform transform, string name)
	{
		if (!transform.gameObject.activeInHierarchy) return null;
		Button button = transform.GetComponent<Button>();
		// A button that is not interactable or is off screen is passed over, but its children are
		// still searched. A match is by object name, by sprite name or by the exact text of any
		// enabled Text below it.
		if (button != null && button.interactable && onScreen(transform) && (name == transform.gameObject.name || name == buttonName(button) || label(transform, name)))
			return button;
		for (int i = 0; i < transform.childCount; i++)
		{
			button = find(transform.GetChild(i), name);
			if (button != null) return button;
		}
		return null;
	}

	private static bool label(Transform transform, string name)
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Text text = transform.GetChild(i).GetComponent<Text>();
			// This recursion checks every descendant, not just direct children, and compares text
			// exactly, case included.
			if ((text != null && text.enabled && text.text == name) || label(transform.GetChild(i), name)) return true;
		}
		return false;
	}

	private static string buttonName(Button button)
	{
		// An object left with Unity's default name, like a reel row, is named by its sprite
		// instead, or by an empty string when it has none.
		if (button.gameObject.name != "New Game Object") return button.gameObject.name;
		return button.image != null && button.image.sprite != null ? button.image.sprite.name : string.Empty;
	}

	private static bool onScreen(Transform transform)
	{
		// This maps the local position up through each ancestor's scale and offset, ignoring
		// rotation. A child at x 10 under a parent at x 100 with scale 2 ends up at 120.
		float x = transform.localPosition.x, y = transform.localPosition.y;
		for (Transform parent = transform.parent; parent != null; parent = parent.parent)
		{
			x = parent.localPosition.x + parent.localScale.x * x;
			y = parent.localPosition.y + parent.localScale.y * y;
		}
		// The visible area is 1136 units high, centred on the root, with its width following the
		// screen's aspect ratio. A 640x1136 screen gives ±320 by ±568.
		return Math.Abs(x) <= 1136f * Screen.width / Screen.height / 2 && Math.Abs(y) <= 1136f / 2;
	}

	private static AudioClip clip(string name)
	{
		return new AudioClip { name = name };
	}

	/// <summary>
	/// The image takes its sprite's native size. A click sends onChangeSoundSetting to the canvas,
	/// so both sound buttons reach the same Game handler.
	/// </summary>
	private static void soundButton(GameObject canvas, string name, Transform view, Vector3 position)
	{
		GameObject sound = new GameObject(name);
		sound.AddComponent<Image>().sprite = Resources.Load<Sprite>("Images/Main/bt_sound_on");
		sound.GetComponent<Image>().SetNativeSize();
		sound.AddComponent<Button>().image = sound.GetComponent<Image>();
		sound.GetComponent<Button>().onClick.AddListener(() => canvas.SendMessage("onChangeSoundSetting"));
		sound.transform.SetParent(view, false);
		sound.transform.localPosition = position;
	}
}
