/*
 * Bag scene that routes key releases to its bag view and logs each incoming data message, leaving
 * timer and frame work to the base scene.
 */
using com.garvenix.texas.ui.entity;
using System.Collections;
using UnityEngine;


namespace com.garvenix.texas.ui.scene
{
	public class BagScene : BaseScene
	{
		public BagView bagView;

		// Use this for initialization
		void Start ()
		{
			base.Start();
		}
		
		// Update is called once per frame
		void Update ()
		{
			base.Update();
		}

		public override void onTimer ()
		{
			base.onTimer ();
		}

		public override void onKeyUp(KeyCode keyCode){
			// Keys are dropped while the bag view is hidden.
			if (bagView.gameObject.activeSelf) {
				bagView.onKeyDown(keyCode);
			}

		}

		public override bool handleData(CMDType type, string code, string msg, Hashtable data){

			Debug.Log(" type:" + type + " code:" + code + " data:" + data.ToString());

			// Every message is reported as handled, whatever its type or code.
			return true;
		}
	
	}
}
