using UnityEngine;
//游戏状态信息
//管理游戏过程牌桌上状态预留
public class TableState : MonoBehaviour {
	public enum State{
		WATCH, // 观看（默认）	
		WAIT, // 等待（默认）
		PREPARE, // 准备（默认）
		BET, // 下盲下注（默认）
		FOLD, // 弃牌（默认）
		RAISE, // 加注（默认）
		CALL,// 跟注（默认）
		CHECK, // 过牌（默认）
		ALL_IN, // 一次下完所有底注（默认）
		LEAVING, // 离桌（默认）
		TAKE_BETS, // 收集筹码状态
	};
}
