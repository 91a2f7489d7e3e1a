/*
 * Nests an enum naming the hall screen's states, including room loading and selection.
 */
using UnityEngine;

public class HallState{
	public enum State{
		HALL, //< 大厅
		CHARGE,
		SETTING,
		ENTERING,
		ROOM_LOADING,
		ROOM_SELECT //< 选择房间(1,2,3)
	};
}
