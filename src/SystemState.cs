using UnityEngine;
//系统状态信息
// 管理游戏切换过程状态信息
public class SystemState : MonoBehaviour{
	public enum STATE{
		PRELOAD, //< 第一帧加载完成的时间
		PRELOAD2,//< 资源检测的时间最低0.5-1秒 >< 加载完游戏版本控制需要的核心资源
		LOGO, //< 开场logo的时间 最低2秒
		LOGO2, //< logo 加载完成
		LOADING, //< 加载大厅资源和桌面资源的时间
		NOT_LOGIN, //< 显示登陆界面，点击登陆按钮切换到大厅的时间
		HALL, //< 进入大厅界面的时间
		TABLE, //< 是否进入牌桌另外一个游戏场景中

	};

	private STATE _state;
	public STATE state{
		get{ return _state; }
	}

	public bool changeState(STATE toState){
		_state = toState ;

		return false;
	}
}
