using UnityEngine;
using UnityEngine.UI;

// One reel of a machine: shows three rows of its strip, spins, brakes onto an index and flashes a row.
// The middle row shows items[index], the top items[index - 1] and the bottom items[index + 1].
public class Reel : MonoBehaviour {

	private const float STEP_TIME = 0.03f;
	private const float ROW_HEIGHT = 90f;

	private int machine, col, index;
	private int[] items;
	private Sprite[] sprites;
	private Image[] rows;

	private bool isRunning, isStopping;
	private float delay, stopDelay, timer;
	private int target, steps, direction;
	private string message;

	private int effectRow;
	private float effectTimer;

	public void initReel(int machine, int col, int[] items, int index)
	{
		this.machine = machine;
		this.col = col;
		this.items = items;
		this.index = index;

		// item 0 is a blank space
		sprites = new Sprite[6];
		for (int item = 1; item < sprites.Length; item++)
		{
			sprites[item] = Resources.Load<Sprite>("Images/item_" + item);
		}

		rows = new Image[3];
		for (int row = -1; row <= 1; row++)
		{
			GameObject obj = new GameObject();
			rows[row + 1] = obj.AddComponent<Image>();
			obj.transform.SetParent(transform, false);
			obj.transform.localPosition = new Vector3(0, -row * ROW_HEIGHT, 0);
		}
		showItems();
	}

	// After delay seconds the strip runs, one symbol step every STEP_TIME, until the reel is stopped.
	public void spinReel(float delay)
	{
		this.delay = delay;
		timer = 0;
		steps = -1;
		direction = -1;
		message = "onReelStopped";
		isRunning = true;
	}

	// After delay seconds the reel brakes and runs on until items[index] is in the middle row.
	public void stopReel(float delay, int index)
	{
		stopDelay = delay;
		target = index;
		isStopping = true;
	}

	// Moves the strip n steps, the sign giving the direction.
	public void startAdjust(int n)
	{
		delay = 0;
		timer = 0;
		steps = Mathf.Abs(n);
		direction = n > 0 ? -1 : 1;
		message = "onReelAdjusted";
		isRunning = true;
	}

	// Flashes the row -1, 0 or 1 (top, middle, bottom).
	public void runEffect(int row)
	{
		showEffect(1f);
		effectRow = row + 1;
		effectTimer = 0.4f;
	}

	void Update()
	{
		if (effectTimer > 0)
		{
			effectTimer -= Time.deltaTime;
			showEffect(effectTimer > 0 ? Mathf.PingPong(Time.time * 10f, 1f) : 1f);
		}

		if (isStopping)
		{
			stopDelay -= Time.deltaTime;
			if (stopDelay <= 0)
			{
				isStopping = false;
				steps = (index - target + items.Length) % items.Length;
				SendMessageUpwards("onReelBroke", steps * 100 + machine * 10 + col);
			}
		}

		if (!isRunning)
			return;

		if (delay > 0)
		{
			delay -= Time.deltaTime;
			return;
		}

		timer += Time.deltaTime;
		while (steps != 0 && timer >= STEP_TIME)
		{
			timer -= STEP_TIME;
			index = (index + direction + items.Length) % items.Length;
			if (steps > 0)
				steps--;
		}
		showItems();

		if (steps == 0)
		{
			isRunning = false;
			SendMessageUpwards(message, machine * 10 + col);
		}
	}

	private void showItems()
	{
		for (int row = -1; row <= 1; row++)
		{
			int item = items[(index + row + items.Length) % items.Length];
			rows[row + 1].sprite = sprites[item];
			rows[row + 1].enabled = item > 0;
		}
	}

	private void showEffect(float alpha)
	{
		rows[effectRow].color = new Color(1f, 1f, 1f, alpha);
	}
}
