/*
 * Shows a message on this object's Image and child Text by fading both in over 0.4 seconds, and
 * fades both out over 0.3 seconds on hide. Start disables both components, so nothing is visible
 * until setText enables them again.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoText : MonoBehaviour {

	public Text text;

	void Start () {
		transform.GetComponent<Image> ().enabled = false;
		transform.GetComponentInChildren<Text> ().enabled = false;
		hide ();
	}

	public void setText (string textString)
	{
		
		transform.GetComponent<Image>().enabled = true;
		transform.GetComponentInChildren<Text>().enabled = true;
		// DOKill(true) completes any running fade first, so an earlier hide cannot keep fading the
		// new message out; the instant fade to 0 then restarts the fade-in from transparent.
		transform.GetComponent<Image>().DOKill(true);
		transform.GetComponentInChildren<Text>().DOKill(true);
		
		transform.GetComponent<Image>().DOFade(0,0);
		transform.GetComponentInChildren<Text>().DOFade(0,0);
		transform.GetComponent<Image>().DOFade(1,0.4f);
		transform.GetComponentInChildren<Text>().DOFade(1,0.4f);

		text.text = textString;
	}



	public void hide()
	{
		transform.GetComponent<Image>().DOFade(0,0.3f);
		transform.GetComponentInChildren<Text>().DOFade(0,0.3f);
	}

}
