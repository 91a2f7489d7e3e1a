using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.scene;
using LitJson;
public class ProductList : MonoBehaviour {

	public Text titleText;
	public Text contentText;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void hide(){
		Transform[] items = this.GetComponentsInChildren<Transform>();
		for(int i =1;i<items.Length;i++){
			items[i].gameObject.SetActive(false);
		}		 	
	}
	
}
