/*
 * Offers static read-only properties that forward to InputManager. There is a press, release and
 * held state for each of Enter, Left, Right, Up, Down, Menu and Back. Each read calls InputManager
 * afresh, so nothing is cached and values follow whatever InputManager reports for the current
 * frame.
 */
using UnityEngine;

/// <summary>
/// Names are "isKey" plus the state plus the key. So isKeyUpUp is the Up key's release,
/// isKeyDownDown the Down key's press, and the Press variants are the held state.
/// </summary>
public class Keyboard
{
	public static bool isKeyDownEnter {
		get {
			return InputManager.isKeyDownEnter ();
		}
	}
	public static bool isKeyUpEnter {
		get {
			return InputManager.isKeyUpEnter ();
		}
	}
	public static bool isKeyPressEnter {
		get {
			return InputManager.isKeyPressEnter ();
		}
	}

	public static bool isKeyDownLeft {
		get {
			return InputManager.isKeyDownLeft ();
		}
	}
	public static bool isKeyUpLeft {
		get {
			return InputManager.isKeyUpLeft ();
		}
	}
	public static bool isKeyPressLeft {
		get {
			return InputManager.isKeyPressLeft ();
		}
	}

	public static bool isKeyDownRight {
		get {
			return InputManager.isKeyDownRight ();
		}
	}
	public static bool isKeyUpRight {
		get {
			return InputManager.isKeyUpRight ();
		}
	}
	public static bool isKeyPressRight {
		get {
			return InputManager.isKeyPressRight ();
		}
	}
	
	public static bool isKeyDownUp {
		get {
			return InputManager.isKeyDownUp ();
		}
	}
	public static bool isKeyUpUp {
		get {
			return InputManager.isKeyUpUp ();
		}
	}
	public static bool isKeyPressUp {
		get {
			return InputManager.isKeyPressUp ();
		}
	}
	
	public static bool isKeyDownDown {
		get {
			return InputManager.isKeyDownDown ();
		}
	}
	public static bool isKeyUpDown {
		get {
			return InputManager.isKeyUpDown ();
		}
	}
	public static bool isKeyPressDown {
		get {
			return InputManager.isKeyPressDown ();
		}
	}

	public static bool isKeyDownMenu {
		get {
			return InputManager.isKeyDownMenu ();
		}
	}
	public static bool isKeyUpMenu {
		get {
			return InputManager.isKeyUpMenu ();
		}
	}
	public static bool isKeyPressMenu {
		get {
			return InputManager.isKeyPressMenu ();
		}
	}

	public static bool isKeyDownBack {
		get {
			return InputManager.isKeyDownBack ();
		}
	}
	public static bool isKeyUpBack {
		get {
			return InputManager.isKeyUpBack ();
		}
	}
	public static bool isKeyPressBack {
		get {
			return InputManager.isKeyPressBack ();
		}
	}
}
