/*
 * Holds one store entry's amount, id and name for later use. init stores these values and writes
 * the cost and sale strings into two Text labels.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity {
	public class Mall98Items : MonoBehaviour {

	public Text ui_cost;
	public Text ui_sale;

	public int amount = 0;
	public string itemId = null;
	public string itemName = null;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void init(int amount, string itemId, string cost, string sale, string itemName)
	{
		this.amount = amount;
		this.itemId = itemId;
		this.itemName = itemName;
		ui_cost.text = cost;
		ui_sale.text = sale;
	}
}
}
