using UnityEngine;
using UnityEngine.UI;

// Shows a number on its Text, and counts it up or down to a new value.
public class Number : MonoBehaviour {

	private const float DURATION = 1f;

	private AudioSource audioSource;
	private AudioClip clip;
	private int number, from;
	private float timer;
	private bool isAnimating;

	void Update()
	{
		if (!isAnimating)
			return;

		timer += Time.deltaTime;
		if (timer < DURATION)
		{
			showNumber(from + (int)((number - from) * timer / DURATION));
			return;
		}

		isAnimating = false;
		showNumber(number);
		SendMessageUpwards("onNumberAnimationEnded");
	}

	// Shows the number at once; a counting under way still ends, and still says so.
	public void SetNumber(int number)
	{
		this.number = number;
		from = number;
		showNumber(number);
	}

	public void SetAudio(AudioSource audioSource, AudioClip clip)
	{
		this.audioSource = audioSource;
		this.clip = clip;
	}

	public void SetNumberWithAnimation(int number)
	{
		from = this.number;
		this.number = number;
		if (from == number)
		{
			SendMessageUpwards("onNumberAnimationEnded");
			return;
		}

		if (audioSource != null && bool.Parse(SecurityPlayerPrefs.GetString("isSound", true.ToString())))
			audioSource.PlayOneShot(clip);
		timer = 0;
		isAnimating = true;
	}

	private void showNumber(int value)
	{
		GetComponent<Text>().text = string.Format("{0:#,###0}", value);
	}
}
