/*
 * Nests a two-value enum telling not logged in from logged in.
 */
using UnityEngine;

public class LoginState{
	public enum State{
		NOT_LOGIN, // 未登陆状态
		LOGINED // 已登录状态
	};
}
