/*
 * MonoBehaviour holding only a one-value settings enum, with no behavior of its own.
 */
using UnityEngine;

public class SettingState : MonoBehaviour{

	public enum State{
		TAB
	};
}
