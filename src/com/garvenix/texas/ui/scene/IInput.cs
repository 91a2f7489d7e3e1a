/*
 * Contract for receiving key down, key up and key press events by KeyCode.
 */
using UnityEngine;

namespace com.garvenix.texas.ui.scene {
	/// <summary>
	/// IInput接口
	/// 一个处理输入事件的接口
	/// </summary>
	public interface IInput {
		void onKeyDown( KeyCode keyCode );
		void onKeyUp( KeyCode keyCode );
		void onKeyPress( KeyCode keyCode );
	}

}
