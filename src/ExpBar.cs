/*
 * Scales a bar's width by a percentage: Awake records the bar's starting size as full width, and
 * setPercent keeps the height.
 */
using UnityEngine;

public class ExpBar : MonoBehaviour {

	public Transform bar;
	public Transform slot;

	private float maxWidth;
	private float barHeight;
	// Use this for initialization
	void Awake () {
		Vector3 v = bar.GetComponent<RectTransform>().sizeDelta;
		maxWidth = v.x;
		barHeight = v.y;
	}

	public void setPercent(float percent)
	{
		bar.GetComponent<RectTransform>().sizeDelta = new Vector3(percent / 100f * maxWidth, barHeight,0);
	}

}
