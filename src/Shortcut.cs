/*
 * Drives a three-slot betting shortcut bar through a Navigator. Awake wires hovering a slot to
 * TableScene.setRaiseTo, activating it to doBet, clicks to move-then-enter, and the exit action to
 * hiding the bar. showShort opens the bar for a bet type and an option count, shows only the
 * usable slots, bans the keys of hidden ones and sets the starting cursor. Both hideShort and the
 * exit action restore the raise to lastStep.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Shortcut : MonoBehaviour
{

    public enum Type
    {
        BET,
        RAISE,
        POTS
    }


    public Transform short1, short2, short3;
    public Text text1, text2, text3;
    private Type shortType;
    public int lastStep;

    public Navigator navigator;
    public com.garvenix.texas.ui.scene.TableScene tableScene;

    // Use this for initialization
    void Awake()
    {
        navigator.exitAction = () =>
        {
            gameObject.SetActive(false);
            navigator.isActive = false;
            tableScene.resetRaise(lastStep);
        };
        navigator.initDelegates(3);

        for (int n = 0; n < 3; n++)
        {
            // Copies the loop counter so each closure keeps its own slot index instead of the
            // final value of n.
            int index = n;
            navigator.setNavigatorHover(index, () =>
            {
                Debug.Log("Hover" + index);
                tableScene.setRaiseTo(shortType, index);
            });
            navigator.setNavigatorActive(index, () =>
            {
                Debug.Log("Active" + index);
                tableScene.doBet();
            });
            ButtonSwap button = navigator.singleSelect.list[n];
            
            // A click first moves the navigator to this slot if it is not current, then sends
            // KeypadEnter, so it runs the same active action as the keyboard.
            EventTriggerListener.Get(button.gameObject).onClick = delegate(GameObject o)
            {
                if (index != navigator.getSelectIndex())
                {
                    navigator.switchSub(index);
                }
                navigator.navigate(KeyCode.KeypadEnter);
            };

        }
    }

	void Start ()
	{
	}

	void Update ()
	{
	
	}

    public void hideShort()
    {
        gameObject.SetActive(false);
        navigator.isActive = false;
        tableScene.resetRaise(lastStep);
    }

	public void showShort(Type type,int count){
		gameObject.SetActive (true);
        navigator.isActive = true;
		shortType = type;
		short1.gameObject.SetActive (false);
		short2.gameObject.SetActive (false);
		short3.gameObject.SetActive (false);

		int active = 0;

        // Clears bans left from an earlier call before this count applies its own.
        navigator.keyMap.deBan(0);
        navigator.keyMap.deBan(1);
        navigator.keyMap.deBan(2);
		
		// Count 1 shows only slot three and starts at index 2. Count 2 shows slots one and three,
		// bans key 1 and starts at index 0. Any other count shows all three and starts at index 1.
		switch(count){
			case 1:
				active = 2;
				short3.gameObject.SetActive(true);
                navigator.keyMap.ban(0);
                navigator.keyMap.ban(1);
				break;
			case 2:
				short1.gameObject.SetActive(true);
				short3.gameObject.SetActive(true);
				navigator.keyMap.ban (1);
				break;
			default:
				active = 1;
				short1.gameObject.SetActive(true);
				short2.gameObject.SetActive(true);
				short3.gameObject.SetActive(true);
				break;
		}

		switch(type){
			case Type.BET:
				text1.text="3倍大盲";
				text2.text="5倍大盲";
				text3.text="全  下";
				break;
			case Type.RAISE:
				text1.text="3倍加注";
				text2.text="5倍加注";
				text3.text="全  下";
				break;
			case Type.POTS:
				text1.text="1/2底池";
				text2.text="1倍底池";
				text3.text="全  下";
				break;
		}
        Debug.Log("active " + active);
        navigator.switchSub(active);
        navigator.defaultCursor = active;
	}

}
