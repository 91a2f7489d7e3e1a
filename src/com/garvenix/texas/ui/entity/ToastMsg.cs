/*
 * Shows a short text message with an optional task icon. The three-argument setMessage also
 * activates the toast, moves it to the end of its parent's child list so it draws above its
 * siblings, and hides it after hideTime seconds, cancelling any pending hide so repeated messages
 * restart the timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity {
	public class ToastMsg : MonoBehaviour {
		public Image 				ui_icon													= null;
		public Text 				ui_connect												= null;
		public Sprite				sprite_task												= null;

		public System.Action		onDestroyListener										= null;

		void Start () {
		}
		void Update () {
			
		}

		void OnDestroy(){ onDestroy(); }

		void onDestroy(){
			if(onDestroyListener!=null){
				onDestroyListener.Invoke();
			}
		}

		public void setMessage(string con, bool isTask = false){
			if(isTask){
				ui_icon.overrideSprite = sprite_task;
			}
			ui_connect.text = con;
		}

		public void setMessage(string con, bool isTask = false, float hideTime = 3){
            gameObject.SetActive(true);
            transform.SetSiblingIndex(transform.parent.childCount);
			if(isTask){
				ui_icon.overrideSprite = sprite_task;
			}
			ui_connect.text = con;
			CancelInvoke("setHide");
			Invoke("setHide", hideTime);
		}

		private void setHide(){
			gameObject.SetActive(false);
		}

		public static void show(string msg, bool isTask = false){
		}
	}
}
