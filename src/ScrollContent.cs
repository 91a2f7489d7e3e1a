using UnityEngine;
using DG.Tweening;

public class ScrollContent : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		RectTransform rt = transform.GetComponent<RectTransform> ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
