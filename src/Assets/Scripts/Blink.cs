/*
 * Overlays a sprite as a child UI image and pulses its alpha while blinking. Pressing the pointer
 * on this object hides the pulse and freezes it, and releasing the pointer lets it continue.
 * startBlink must run before Update does anything, and later calls to it are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Blink : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {

	private GameObject cover;
	private bool isBlinking;
	private bool isPaused;

	void Start () {
	
	}

	void Update()
	{
		if (isPaused || !isBlinking)
			return;

		// PingPong on doubled time sweeps alpha from 0 to 1 and back each second; for example, at
		// 0.25 s alpha is 0.5.
		float alpha = Mathf.PingPong(Time.time * 2, 1f);
		cover.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, alpha);
	}

	public void startBlink(string sprite)
	{
		if (isBlinking)
			return;

		cover = new GameObject();
		cover.AddComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(sprite);
		cover.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
		cover.GetComponent<UnityEngine.UI.Image>().color = new Color(1f,1f,1f,0f);
		cover.transform.SetParent(transform,false);

		isBlinking = true;
	}
	
	public void pauseBlink()
	{
		if (! isPaused && isBlinking)
		{
			// Alpha is zeroed here because Update stops writing while paused, so the cover stays
			// invisible until resumed.
			cover.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0f);
			isPaused = true;
		}
	}
	
	public void resumeBlink()
	{
		isPaused = false;
	}

	public void OnPointerDown (PointerEventData data) {
		pauseBlink();
	}

	public void OnPointerUp(PointerEventData data) {
		resumeBlink();
	}
}
