/*
 * Shows or hides this room entry's selection sprite through Select and Deselect, and its click
 * handler selects the entry; the Text fields hold the row's displayed values.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class RoomList : MonoBehaviour
{
	public Text roomText; 
	public Text typeText; 
	public Text betText; 
	public Text rangeText; 
	public Text countText;
    public Transform selectSprite;

	// Use this for initialization
	void Start ()
	{
	}

    public void Select() {
        selectSprite.gameObject.SetActive(true);
    }
    public void Deselect() {
        selectSprite.gameObject.SetActive(false);
    }
	// Update is called once per frame
	void Update ()
	{
	}

	void onClick (GameObject go)
	{
        Select();
	}

}
