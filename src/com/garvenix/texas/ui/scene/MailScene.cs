/*
 * Scene that passes key-up events to the mail view only while that view's object is active.
 */
using UnityEngine;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.scene{
	public class MailScene : BaseScene {
		public MailView mailView;
		void Start () {
			base.Start();
		}

		void Update () {
			base.Update();
		}

		public override void onKeyUp(KeyCode keyCode) {
			
			if (mailView.gameObject.activeSelf)
				mailView.onKeyDown(keyCode);
		}
	}
}
