/*
 * Shows a sliced sprite as a child, 250 by 340 around its anchor, and fades it up and back down.
 * Once the timer passes duration times times seconds, it detaches and destroys the child.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Effect : MonoBehaviour {

	private GameObject cover;
	private float timer;
	private int times = 1;
	private float duration = 2f;
	private bool isRunningEffect;

	void Start () {
	
	}

	public void runEffect(string file)
	{
		cover = new GameObject();
		cover.AddComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(file);
		cover.GetComponent<UnityEngine.UI.Image>().type = UnityEngine.UI.Image.Type.Sliced;
		cover.GetComponent<RectTransform>().offsetMax = new Vector2(125f,170f);
		cover.GetComponent<RectTransform>().offsetMin = new Vector2(-125f,-170f);
		cover.transform.SetParent(transform,false);
		timer = 0;
		isRunningEffect = true;
	}
	
	public void stopEffect()
	{
		// The null check lets stopEffect run even when no cover was created.
		transform.DetachChildren();
		if (cover)
			DestroyImmediate(cover);
		
		timer = 0;
		isRunningEffect = false;
	}
	
	void Update()
	{
		if (! isRunningEffect)
			return;

		if (timer > duration * times)
		{
			stopEffect();
			return;
		}

		timer += Time.deltaTime;
		// Alpha is a triangle peaking at duration/2 and floored at 0.1: with duration 2, timer 0.5
		// gives 0.5, timer 1 gives 1, and timer 1.9 gives 0.1.
		float alpha = Mathf.Max(0.1f, Mathf.Min(1,duration/2 - Mathf.Abs(timer - duration/2)));
		cover.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, alpha);
	}
}
