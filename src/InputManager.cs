/*
 * Wraps Unity's legacy Input polling for a remote control. Each key comes in three forms: Down and
 * Up are true only on the frame the key changes, and Press is true on every frame it is held.
 * Enter accepts three key codes, so a remote's centre button acts like keyboard Enter. Every other
 * key maps to a single code. Because Unity tracks Down and Up per frame, these should be polled
 * from per-frame code such as Update.
 */
using UnityEngine;

/// <summary>
/// 遥控器按键：确定 = Return/KeypadEnter/JoystickButton0（遥控器中键），返回 = Escape，菜单 = Menu，方向键。
/// Down/Up 为按下/抬起的那一帧，Press 为按住
/// </summary>
public static class InputManager
{
	/// <summary>
	/// Returns true if any one of the three codes matches.
	/// </summary>
	public static bool isKeyDownEnter() { return Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.JoystickButton0); }
	public static bool isKeyUpEnter() { return Input.GetKeyUp(KeyCode.Return) || Input.GetKeyUp(KeyCode.KeypadEnter) || Input.GetKeyUp(KeyCode.JoystickButton0); }
	public static bool isKeyPressEnter() { return Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter) || Input.GetKey(KeyCode.JoystickButton0); }

	public static bool isKeyDownLeft() { return Input.GetKeyDown(KeyCode.LeftArrow); }
	public static bool isKeyUpLeft() { return Input.GetKeyUp(KeyCode.LeftArrow); }
	public static bool isKeyPressLeft() { return Input.GetKey(KeyCode.LeftArrow); }

	public static bool isKeyDownRight() { return Input.GetKeyDown(KeyCode.RightArrow); }
	public static bool isKeyUpRight() { return Input.GetKeyUp(KeyCode.RightArrow); }
	public static bool isKeyPressRight() { return Input.GetKey(KeyCode.RightArrow); }

	public static bool isKeyDownUp() { return Input.GetKeyDown(KeyCode.UpArrow); }
	public static bool isKeyUpUp() { return Input.GetKeyUp(KeyCode.UpArrow); }
	public static bool isKeyPressUp() { return Input.GetKey(KeyCode.UpArrow); }

	public static bool isKeyDownDown() { return Input.GetKeyDown(KeyCode.DownArrow); }
	public static bool isKeyUpDown() { return Input.GetKeyUp(KeyCode.DownArrow); }
	public static bool isKeyPressDown() { return Input.GetKey(KeyCode.DownArrow); }

	public static bool isKeyDownMenu() { return Input.GetKeyDown(KeyCode.Menu); }
	public static bool isKeyUpMenu() { return Input.GetKeyUp(KeyCode.Menu); }
	public static bool isKeyPressMenu() { return Input.GetKey(KeyCode.Menu); }

	public static bool isKeyDownBack() { return Input.GetKeyDown(KeyCode.Escape); }
	public static bool isKeyUpBack() { return Input.GetKeyUp(KeyCode.Escape); }
	public static bool isKeyPressBack() { return Input.GetKey(KeyCode.Escape); }
}
