using UnityEngine;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.layout;
using com.garvenix.texas.ui.popup;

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
