/*
 * Scene that forwards every key-up to its leisure selection view's onKeyDown and leaves per-frame
 * work to BaseScene.
 */
using UnityEngine;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.net;


namespace com.garvenix.texas.ui.scene{
	public class LeisureScene : BaseScene {


		public LeisureSelectView mView;
		void Start () {
		}

		void Update () {
			base.Update();
		}

		public override void onKeyUp (KeyCode keyCode)
		{
			mView.onKeyDown(keyCode);
		}
	}
	}
