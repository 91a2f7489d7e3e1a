/*
 * Activity scene that advances its navigator each frame and loads the hall scene asynchronously on
 * exit.
 */
using UnityEngine;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.scene{
	public class ActivityScene : BaseScene {
		public Navigator navigator;

		void Start(){
			navigator.exitAction = (()=>{
				changeSceneAsync("hall");
			});
		}

		void Update(){
			if (navigator != null){
				navigator.navigate();
			}
		}
	}
}
