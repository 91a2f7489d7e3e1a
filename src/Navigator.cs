/*
 * Moves a highlight cursor over a grid of buttons from keyboard, back-button or right-click input,
 * and passes control down to child navigators and back up to a parent. navigate() turns the
 * current key state into a KeyCode; navigate(KeyCode) either forwards it to child navigators while
 * this one is inactive or, when active, moves selectIndex through KeyMap.getNext. switchSub then
 * highlights the new cell through SingleSelect and runs that cell's hover delegate. Enter confirms
 * the cell through activeSub and may make the child navigator at that index the active one. Escape
 * clears a confirmed cell, returns to the parent through goParent, or calls exitAction at the top
 * level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;


public class Navigator : MonoBehaviour {

	public bool isActiveHide=false;
	public KeyMap keyMap;
	public Navigator[] navigators;
	public System.Action[] hoverDelegates;
	public System.Action[] ActiveDelegates;
	public SingleSelect singleSelect;
	public Transform displayObject;
	public bool isActive = false;
	public Navigator parentNavigator;
	public System.Action exitAction;
	public int col =0;
	public int row =0;
	public int count = 0;
	public int defaultCursor;
	public bool canSelect =false;
	public bool iskeyPress = false;
	public bool isEdge = false;
	public com.garvenix.texas.ui.entity.TouchManager.Priority m_Priority;

	/// <summary>
	/// While isLock is set and isMarkUnlock is not, navigate ignores every key. Once markUnlock has
	/// been called, arrows work again, and the next other key unlocks and deselects instead of
	/// acting.
	/// </summary>
	bool isLock = false;
	bool isMarkUnlock = false;


	/// <summary>
	/// selectIndex is the highlighted cell and activeIndex the cell confirmed with Enter, tracked
	/// only when canSelect is set; -1 means none.
	/// </summary>
	int selectIndex =-1;
	int activeIndex =-1;
	/// <summary>
	/// Holds the selectIndex from before the latest switchSub, for switchTheLastIndex and
	/// getLastIndex.
	/// </summary>
	int lastIndex;

	public Navigator(KeyMap keyMap)
	{
		setKeyMap(keyMap);
	}

	public void setKeyMap(KeyMap keyMap)
	{
		this.keyMap = keyMap;
	}
	public int getSelectIndex()
	{
		return selectIndex;
	}

	public void doLock()
	{
		isLock = true;
		isMarkUnlock = false;
	}
	public void markUnlock()
	{
		isMarkUnlock = true;
	}

	public void doUnlock()
	{
		isMarkUnlock = false;
		isLock = false;
	}

	// Use this for initialization

	void Awake () {
		// A map assigned in the inspector or through setKeyMap before Awake is kept; otherwise one
		// is built from count, col and row.
		if(keyMap == null)
		{
			keyMap = new KeyMap(count,col,row);
			keyMap.edge = isEdge;
		}
		selectIndex=-1;
		activeIndex =-1;

	}
	void Start () {
		if(isActive)
		{
			// A navigator that starts active highlights defaultCursor without running its hover
			// delegate.
			switchSub(defaultCursor,false);
		}
	}
	void init()
	{
		if(singleSelect!=null)
		{
			hoverDelegates = new System.Action[singleSelect.list.Length];
			ActiveDelegates = new System.Action[singleSelect.list.Length];
		}

	}
	/// <summary>
	/// setNavigatorHover and setNavigatorActive do nothing until these arrays exist, so this or
	/// init must run first.
	/// </summary>
	public void initDelegates(int count)
	{
		hoverDelegates = new System.Action[count];
		ActiveDelegates = new System.Action[count];
	}
	public void setNavigator(int index,Navigator navigator)
	{
		if(navigators!=null)
		{
			navigators[index] = navigator;
		}

	}
	public void setNavigatorHover(int index, System.Action action)
	{
		if(hoverDelegates!=null)
		{
			hoverDelegates[index] = action;
		}
	}
	public void setNavigatorActive(int index, System.Action action)
	{
		if(ActiveDelegates!=null)
		{
			ActiveDelegates[index] = action;
		}

	}

	public int navigate()
	{
		// The first pressed key in this order wins; a right click counts as back only with fewer
		// than two touches; -1 means no key.
		if(Keyboard.isKeyDownBack||(Input.GetMouseButtonDown(1 ) && Input.touchCount <2 ))
		{
			
			return navigate(KeyCode.Escape);
		}
		if(Keyboard.isKeyDownMenu)
		{
			return navigate(KeyCode.Menu);
		}
		if(Keyboard.isKeyDownLeft)
		{
			return navigate(KeyCode.LeftArrow);
		}
		if(Keyboard.isKeyDownRight)
		{
			return navigate(KeyCode.RightArrow);
		}
		if(Keyboard.isKeyDownUp)
		{
			return navigate(KeyCode.UpArrow);
		}
		if(Keyboard.isKeyDownDown)
		{
			return navigate(KeyCode.DownArrow);
		}
		if(Keyboard.isKeyDownEnter)
		{
			return navigate(KeyCode.KeypadEnter);
		}
		return -1;
	}

	public int navigate(KeyCode keyCode)
	{
		if(!isActive)
		{
			// hs makes sure a child listed at several indexes gets the key only once; the first
			// child that returns something other than -1 consumes the key.
			Hashtable hs= new Hashtable();
			foreach(Navigator navigator in navigators)
			{
				if(navigator!=null)
				{


					if(navigators.Length>1)
					{
					if(hs.ContainsKey(navigator))
					{
						continue;
					}
					hs.Add(navigator,1);
					}

					int c =navigator.navigate(keyCode);
					if(c!=-1)
					{
						return c;
					}
				}
			}
		
			return -1;
		}

		if(isLock&&!isMarkUnlock)
		{
			return -1;
		}

		// Each arrow returns the new index from the KeyMap and highlights it with its hover
		// callback.
		if(keyCode == KeyCode.UpArrow)
		{
			int index = selectIndex;
			index = keyMap.getNext(KeyMap.Direct.UP,selectIndex);
			switchSub(index,true);
			return index;

		}

		if(keyCode == KeyCode.DownArrow)
		{
			int index = selectIndex;

			index = keyMap.getNext(KeyMap.Direct.DOWN,selectIndex);

			switchSub(index,true);

			return index;
		}

		if(keyCode == KeyCode.LeftArrow)
		{
			int index = selectIndex;
			index = keyMap.getNext(KeyMap.Direct.LEFT,selectIndex);

			switchSub(index,true);
			return index;



		}

		if(keyCode == KeyCode.RightArrow)
		{
			int index = selectIndex;
			index = keyMap.getNext(KeyMap.Direct.RIGHT,selectIndex);

			switchSub(index,true);

			return index;




		}

		if(isMarkUnlock==false)
		{
			if((keyCode == KeyCode.KeypadEnter || keyCode == KeyCode.Return) && selectIndex !=-1)
			{

				Debug.Log("Enter active!");
				activeSub(selectIndex);


				// The child at the confirmed index becomes active and this navigator inactive, so
				// later keys reach the child through the forwarding branch above; the child is
				// shown with its cursor at 0.
				if(navigators!=null && navigators.Length>=selectIndex+1&&navigators[selectIndex]!=null)
				{


					isActive = false;
					navigators[selectIndex].isActive = true;

					navigators[selectIndex].displayObject.gameObject.SetActive(true);

					navigators[selectIndex].switchSub(0,true);

					if(isActiveHide)
					{
						displayObject.gameObject.SetActive(false);
					}


				}

			}
			//Cancel select last index first
			if(keyCode == KeyCode.Escape)
			{
				if(activeIndex != -1)
				{
					deselect();
				}
				else if(parentNavigator!=null)
				{
					goParent();
				}
				else
				{
					exitAction();
				}

			}
		}else
		{
			doUnlock();
			deselect();
		}
		return -1;
	}
	/// <summary>
	/// Makes the parent the active navigator again after its child at the Enter index had taken
	/// over. This navigator's display is hidden when isActiveHide is set, and the parent's display
	/// is shown when the parent is set to hide. Its own selection is cleared without callbacks, and
	/// the parent's deselect re-highlights the parent's activeIndex, or its selectIndex when
	/// canSelect is false.
	/// </summary>
	public void goParent()
	{
		isActive = false;
		if(isActiveHide)
		{
			displayObject.gameObject.SetActive(false);
		}
		if(parentNavigator.isActiveHide)
		{
			parentNavigator.displayObject.gameObject.SetActive(true);
		}
		deselect(false);


		parentNavigator.isActive = true;
		parentNavigator.deselect();
	}
	/// <summary>
	/// With canSelect, clears both indexes and the SingleSelect choice, then re-highlights the
	/// former activeIndex: activeIndex 2 gives -1, -1, then switchSub(2). Without it, only
	/// re-highlights selectIndex; nothing happens for -1.
	/// </summary>
	public void deselect(bool bCallback = true)
	{
		if(singleSelect!=null)
		{
			int back = selectIndex;
			if(canSelect)
			{
				back = activeIndex;
				singleSelect.deselect(true);
				selectIndex = -1;
				activeIndex = -1;


			}


			if(back>=0)
			{
				switchSub(back,bCallback);
			}

		}
	}
	public void switchSub(int index ,bool bCallback = true)
	{
		if(singleSelect!=null)
		{
			Debug.Log("switch "+index);
			singleSelect.active(index,false);
		

			lastIndex =selectIndex;
			selectIndex = index;

			// The hover delegate runs only when the index is inside the array and an action is set
			// there.
			if(bCallback && hoverDelegates !=null && hoverDelegates.Length-1 >= index && hoverDelegates [index]!=null)
			{
				hoverDelegates [index]();
			}

		}
	}
	public void switchTheLastIndex(bool bCallback = false)
	{
		switchSub(lastIndex,bCallback);
	}
	/// <summary>
	/// Only with canSelect does the button get marked as selected and activeIndex recorded; the
	/// active delegate runs either way.
	/// </summary>
	public void activeSub(int index)
	{
		if(singleSelect!=null)
		{
			if(canSelect)
			{
				singleSelect.select(index);
				activeIndex = index;
			}

			Debug.Log("active"+index);




			if(ActiveDelegates!=null && ActiveDelegates.Length-1 >= index && ActiveDelegates [index]!=null)
			{
				ActiveDelegates [index]();
			}
		}

	}
	public int getLastIndex()
	{
		return lastIndex;
	}
}
