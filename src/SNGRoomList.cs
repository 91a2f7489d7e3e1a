using UnityEngine;
using UnityEngine.UI;

public class SNGRoomList : MonoBehaviour
{

	public Text time; 
	public Text cost;
	public Text count;
	public Transform stateOpen;
	public Text bonusCoins1;
	public string bonusCoins2;
	public Text bonusBattle1;
	public string bonusBattle2;
	// Use this for initialization
	void Start ()
	{

    }


	// Update is called once per frame
	void Update ()
	{
	

	}

}
