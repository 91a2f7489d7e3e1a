/*
 * Holds inspector references to one room row's text fields and icon transforms; Start and Update
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class HappyRoomList : MonoBehaviour
{

	public Text number;
	public Text time;
	public Text bet;
	public Text count;
	public Text cost;

	public Transform iconOpen;
	public Transform iconClose;
	public Transform iconDouble;
	public Transform stateOpen;



	void Start ()
	{

	}

	void Update ()
	{

	}
}
