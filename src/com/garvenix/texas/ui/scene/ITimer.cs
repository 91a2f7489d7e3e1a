/*
 * Contract for objects with an interval that start, stop and tick.
 */
using UnityEngine;

namespace com.garvenix.texas.ui.scene {
	/// <summary>
	///	一个时间处理的接口
	/// </summary>
	public interface ITimer {
		float interval { get; }
		void startTimer();
		void stopTimer();
		void onTimer();
	}
}
