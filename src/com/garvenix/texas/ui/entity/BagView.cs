/*
 * Runs a bag panel. The panel slides in, then reads the item list from BagInfo and splits it into
 * stacks of at most 99. The stacks go into a five-column grid that the player moves through with
 * keys, clicks, the mouse wheel or touch drags, and bag change events keep the slots in step. The
 * main navigator owns the item slots, and three popup navigators handle a use menu, a text
 * broadcast for item 9001 and a transfer for item 9002. While a popup is open it takes the keys
 * and Update stops scrolling. The scrollbar listener and the key-driven row tracking both move the
 * grid relative to the origin captured after the slide-in, and bShowed blocks input before that
 * tween ends and after exit begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace com.garvenix.texas.ui.entity{

	public class BagView : MonoBehaviour {

		/// <summary>
		/// Main grid of item slots; each ButtonSwap carries a BagItem, and initNavigator may
		/// replace the whole array.
		/// </summary>
		public Navigator navigator;
		/// <summary>
		/// Popup for ordinary items; its entry 0 calls useItem and entry 1 calls subItem on the
		/// selected slot.
		/// </summary>
		public Navigator navigator1;
		/// <summary>
		/// Popup for item 9001; entry 0 holds the InputField and any other entry sends its text.
		/// </summary>
		public Navigator navigator2;
		/// <summary>
		/// Popup for item 9002; entries 0 and 1 hold the UID and amount InputFields and any later
		/// entry confirms.
		/// </summary>
		public Navigator navigator3;

		public Scrollbar scrollBar;
		/// <summary>
		/// World-space height of one grid row, set when the slide-in finishes.
		/// </summary>
		float rowDy;
		/// <summary>
		/// World position of the grid after the slide-in; both scroll paths offset the grid from
		/// here.
		/// </summary>
		private Vector3 originListPos;
		public RectTransform r0;
		public RectTransform r6;
		public Text itemName;
		public Text itemDesc;
		public Text subDesc;
		public Text item9001Desc;
		public Text item9001Cost;
		public Text item9002Desc;

		public Image subIcon;

		//非移动端
		public GameObject ui_cancel;

		//移动端
		public GameObject ui_info_cancel;
		public GameObject ui_9001_cancel;
		public GameObject ui_9002_cancel;

		/// <summary>
		/// Called from OnDestroy after the bag listener is removed.
		/// </summary>
		public Action onDestroyListener;

		/// <summary>
		/// Objects turned off in Awake on mobile; null entries are skipped.
		/// </summary>
		public GameObject[] ui_OnMobile_Hides;
		public GameObject ui_OnBomile_Tips;

		/// <summary>
		/// Token from BagInfo.addEventListener, handed back to removeEventListener on destroy.
		/// </summary>
		long evHandler;
		/// <summary>
		/// True only from the end of the slide-in tween until ToExit starts; gates Update,
		/// onKeyDown and ToExit.
		/// </summary>
		bool bShowed = false;
		/// <summary>
		/// Set by the scrollbar's drag hooks; while true, Update leaves scrolling to the scrollbar
		/// itself.
		/// </summary>
		bool bOnScrollbarDrag;
		/// <summary>
		/// Reference touch position; reset after each applied move, so each move scrolls by the
		/// distance since the last one.
		/// </summary>
		Vector2 m_touch_start;
		/// <summary>
		/// Total grid rows; kept at 2 when ten or fewer items fit, since two rows are visible.
		/// </summary>
		int rowsTotal = 2;
		/// <summary>
		/// One-shot flag so a value set by updateScrollBar does not also reposition the grid in the
		/// scrollbar listener, because updateWindos tweens it instead.
		/// </summary>
		bool scrollBarValueChedByKey = false;

		void OnDestroy(){
			BagInfo.getInstance().removeEventListener (evHandler);

			if (onDestroyListener != null) {
				onDestroyListener ();
			}
		}

		/// <summary>
		/// Row offset of the grid; updateWindos keeps the selected 1-based row n within n +
		/// row_index in [1, 2], and the grid sits at originListPos minus row_index rows.
		/// </summary>
		int row_index;

		void Awake(){ 
			// Subscribes first so bag changes reach onBagEventListener for the whole lifetime of
			// the panel.
			evHandler = BagInfo.getInstance().addEventListener(onBagEventListener);
		
			if(PublishConfig.bMobilePlatform){
				if(ui_OnMobile_Hides != null){
					for(int i=0; i<ui_OnMobile_Hides.Length; i++){
						if(ui_OnMobile_Hides[i] != null){
							ui_OnMobile_Hides[i].SetActive(false);
						}
					}
				}

				if(ui_OnBomile_Tips != null){
					ui_OnBomile_Tips.gameObject.SetActive(true);
				}
			}

			EventTriggerListener.Get(scrollBar.gameObject).onBeginDragListener = 
				delegate(PointerEventData d) {
					Debug.Log("scrollBar onBeginDragListener");
					bOnScrollbarDrag = true;
				};

			EventTriggerListener.Get(scrollBar.gameObject).onEndDragListener = 
				delegate(PointerEventData d) {
					Debug.Log("scrollBar onEndDragListener");
					bOnScrollbarDrag = false;
				};

		}

		// Use this for initialization
		void Start () {

			// Starts 730 units above and tweens down to zero over 0.6s; measurements wait for
			// OnComplete so positions are final.
			transform.localPosition += new Vector3(0,730,0);
			transform.DOLocalMove (Vector3.zero,0.6f).SetEase (Ease.OutQuint).OnComplete(delegate{

				Transform root = transform.root;
				GridLayoutGroup glp = navigator.singleSelect.gameObject.GetComponent<GridLayoutGroup>();
			                  
				float cy = glp.cellSize.y;
				float sy = glp.spacing.y;
				// Example: a cell height of 100, spacing of 20 and root scale of 0.5 give rowDy =
				// 60.
				rowDy = (cy+sy)*root.localScale.y;

				Debug.Log ("start  rowDy:"+rowDy);

				// Taken after the tween, because during the slide the grid is still offset.
				originListPos = navigator.singleSelect.gameObject.transform.position;



				bShowed = true;
			});

			navigator.exitAction = delegate{
				ToExit();
			};

			// Fills the main grid before the popups are wired; the popups act on
			// navigator.getSelectIndex().
			initView ();


			navigator1.initDelegates (navigator1.singleSelect.list.Length);
			navigator1.exitAction = delegate {
				AudioManager.getInstance ().playSound ("sound/返回1");
				navigator1.gameObject.SetActive (false);
			};
			for (int j = 0; j < navigator1.singleSelect.list.Length; j++) {
				// Copies the loop variable so each closure keeps its own slot index.
				int index = j;
				navigator1.setNavigatorHover (index, delegate {
					AudioManager.getInstance ().playSound ("sound/光标移动界面");
				});
				navigator1.setNavigatorActive (index, delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");

					// The popup acts on whichever main slot is currently selected.
					int selectIndex = navigator.getSelectIndex ();
					BagItem bagItem = navigator.singleSelect.list [selectIndex].gameObject.GetComponent<BagItem> ();
					if(index == 0){
						bagItem.useItem();
					}else if (index == 1) {
						bagItem.subItem();
					}

					navigator1.gameObject.SetActive (false);
				});

				ButtonSwap bs = navigator1.singleSelect.list [index];
				// A click selects the entry and then runs the same active delegate that the
				// keyboard uses.
				EventTriggerListener.Get (bs.gameObject).onClick = 
					delegate (GameObject o) {
						navigator1.switchSub(index,true);
						navigator1.ActiveDelegates [index] ();
				 	};
			}


			if (ui_cancel != null) {
				EventTriggerListener.Get (ui_cancel).onClick = 
				delegate(GameObject o) {
						ToExit();
					};
			}

			// The mobile cancel buttons only close their popup when it is open, through that
			// popup's exitAction.
			if (ui_info_cancel != null) {
				EventTriggerListener.Get (ui_info_cancel).onClick = 
					delegate(GameObject o) {
						if(navigator1.gameObject.activeSelf){
							navigator1.exitAction();
						}
					};
			}

			if (ui_9001_cancel != null) {
				EventTriggerListener.Get (ui_9001_cancel).onClick = 
					delegate(GameObject o) {

						if(navigator2.gameObject.activeSelf){
							navigator2.exitAction();
						}
					};
			}

			if (ui_9002_cancel != null) {
				EventTriggerListener.Get (ui_9002_cancel).onClick = 
					delegate(GameObject o) {
						
						if(navigator3.gameObject.activeSelf){
							navigator3.exitAction();
						}
					};
			}







			navigator2.initDelegates (navigator2.singleSelect.list.Length);
			navigator2.exitAction = delegate {
				AudioManager.getInstance ().playSound ("sound/返回1");
				navigator2.gameObject.SetActive (false);
			};
			for (int j = 0; j < navigator2.singleSelect.list.Length; j++) {
				int index = j;
				navigator2.setNavigatorHover (index, delegate {
					AudioManager.getInstance ().playSound ("sound/光标移动界面");
				});
				navigator2.setNavigatorActive (index, delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");

					int selectIndex = navigator.getSelectIndex ();
					BagItem bagItem = navigator.singleSelect.list [selectIndex].gameObject.GetComponent<BagItem> ();
					// Entry 0 focuses the text field; any other entry sends the text.
					if(index == 0){
						var inputField = navigator2.singleSelect.list [index].gameObject.GetComponent<InputField>();
						if(inputField != null){
							Debug.LogError (inputField.isFocused);
							inputField.ActivateInputField ();
						}
					}else{
						InputField ifd = navigator2.singleSelect.list [0].gameObject.GetComponent<InputField>();
						// With empty text a toast is shown and the popup stays open.
						if(ifd.text.Length == 0){
							DialogGlobal.toast ("请输入发送内容",false,3f);
						}else{
							Debug.LogError (bagItem);
							bagItem.broadcast (ifd.text);
							navigator2.gameObject.SetActive (false);
						}
					}                    
				});

				ButtonSwap bs = navigator2.singleSelect.list [index];
				EventTriggerListener.Get (bs.gameObject).onClick = 
					delegate (GameObject o) {
						navigator2.switchSub(index,true);
						navigator2.ActiveDelegates [index] ();
					};
			}


			navigator3.initDelegates (navigator3.singleSelect.list.Length);
			navigator3.exitAction = delegate {
				AudioManager.getInstance ().playSound ("sound/返回1");
				navigator3.gameObject.SetActive (false);
			};
			for (int j = 0; j < navigator3.singleSelect.list.Length; j++) {
				int index = j;
				navigator3.setNavigatorHover (index, delegate {
					AudioManager.getInstance ().playSound ("sound/光标移动界面");
				});
				navigator3.setNavigatorActive (index, delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");

					int selectIndex = navigator.getSelectIndex ();
					BagItem bagItem = navigator.singleSelect.list [selectIndex].gameObject.GetComponent<BagItem> ();
					// Entries 0 and 1 focus their fields; later entries validate and confirm.
					if(index < 2){
						var inputField = navigator3.singleSelect.list [index].gameObject.GetComponent<InputField>();
						if(inputField != null){
							Debug.LogError (inputField.isFocused);
							inputField.ActivateInputField ();
						}
					}else{
						InputField ifd1 = navigator3.singleSelect.list [0].gameObject.GetComponent<InputField>();
						InputField ifd2 = navigator3.singleSelect.list [1].gameObject.GetComponent<InputField>();
						if(ifd1.text.Length == 0){
							DialogGlobal.toast ("请输入被赠人的UID",false,3f);
						}else if(ifd2.text.Length == 0){
							DialogGlobal.toast ("请输入筹码份数",false,3f);
						}else{

							//赠送时不计算税
							int amount = Convert.ToInt32 (ifd2.text);

							// Each unit of amount needs 10000 coins on top of item9002BaseCoins.
							// Example: with coins 25000 above the base, an amount of 3 fails, the
							// toast reports 2 and the amount field is cleared.
							if(DataGlobal.player.coins < DataGlobal.item9002BaseCoins+amount*10000){
								DialogGlobal.toast ("超出可赠送份数，最大份数为"+Mathf.Floor((DataGlobal.player.coins-DataGlobal.item9002BaseCoins)/10000),false,3f);
								ifd2.text = string.Empty;
							}else{
								// On confirm, the popup and the dialog close before charge is
								// sent; cancel only closes the dialog.
								DialogGlobal.dialogConfirm ("确认赠送" + ifd2.text + "万筹码给[" + ifd1.text + "]吗", delegate {
									navigator3.gameObject.SetActive (false);
									DialogGlobal.hide ();
									bagItem.charge (ifd1.text, amount);
								}, 
									delegate {
										DialogGlobal.hide ();
									});

							}
						}
					}                    
				});

				ButtonSwap bs = navigator3.singleSelect.list [index];
				EventTriggerListener.Get (bs.gameObject).onClick = 
					delegate (GameObject o) {
						navigator3.switchSub(index,true);
						navigator3.ActiveDelegates [index] ();
					};
			}



		}
			


		// Update is called once per frame
		void Update () {
			// Scrolling input is ignored before the slide-in ends, while any popup or global
			// dialog is open, and during a scrollbar drag.
			if (!bShowed) {
				return;
			}

			if (navigator1 != null && navigator1.gameObject.activeSelf) {
				return;
			}

			if (navigator2 != null && navigator2.gameObject.activeSelf) {
				return;
			}

			if (navigator3 != null && navigator3.gameObject.activeSelf) {
				return;
			}

			if (DialogGlobal.isDialogActive ()) {
				return;
			}

			if (bOnScrollbarDrag) {
				// During a scrollbar drag the lock is cleared so it does not stay set from a touch
				// scroll.
				EventTriggerListener.unactionLock = false;
				return;
			}

			if (Input.GetAxis("Mouse ScrollWheel") != 0) {
				// Each wheel step moves the value by 10 times the visible fraction; a negative
				// axis raises the value.
				scrollBar.value -= Input.GetAxis("Mouse ScrollWheel") * 10 * scrollBar.size;
			}

			if (Input.touchCount > 0) {

				Touch touch = Input.GetTouch (0); 
				if (touch.phase == TouchPhase.Began) { 
					m_touch_start = touch.position; 
				} else if (touch.phase == TouchPhase.Moved) {
					//移动端模拟滚动条滚动
					Vector2 d = touch.position - m_touch_start;
					// Moves within 5 pixels on both axes are ignored, and the start point is kept,
					// so small moves add up until they pass the dead zone.
					if (d.x > -5 && d.x < 5 && d.y > -5 && d.y < 5) {
						return;
					}

					// The lock stays set during a drag scroll and is cleared on end, on cancel, or
					// once no touches remain.
					EventTriggerListener.unactionLock = true;
					m_touch_start = touch.position;

					// The value changes by the fraction of screen height dragged; dragging a full
					// screen height up adds 1.
					scrollBar.value += d.y / Screen.height;

				} else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)) {
					EventTriggerListener.unactionLock = false;
				}
			} else {
				if (EventTriggerListener.unactionLock) {
					EventTriggerListener.unactionLock = false;
				}
			}
		}

		/// <summary>
		/// Rebuilds the grid from BagInfo with slot defaultCur selected; a null or empty list
		/// returns early and leaves the current slots as they are.
		/// </summary>
		void initView(int defaultCur = 0){



			
			ArrayList il = BagInfo.getInstance ().getAllItems ();

			if (il == null || il.Count==0) {
				return;
			}

			ArrayList newAl = new ArrayList ();

			for (int i = 0; i < il.Count; i++) {
				// Clones each table so that splitting stacks does not modify BagInfo's data.
				Hashtable t1 = (Hashtable)((Hashtable)il [i]).Clone ();
				int tnums = Convert.ToInt32 (t1 ["num"]);
				if (tnums == 0) {
					continue;
				}
				// Example: num 250 gives mc = 249/99 = 2 and ys = 52, so the stacks are 52, 99,
				// 99. num 100 gives 1 and 99, and num 99 gives a single 99.
				int mc = (tnums - 1) / 99;
				int ys  = tnums - 99 * mc;

				t1 ["num"] = ys;
				newAl.Add (t1);

				for (int j = 1; j <= mc; j++) {
					t1 = (Hashtable)t1.Clone ();
					t1 ["num"] = 99;
					newAl.Add (t1);
				}
			}
				
			// The slot array is resized before filling, so indexes into newAl match the slots.
			initNavigator (newAl.Count);

			initScrollBar (newAl.Count);

			for (int i = 0; i < navigator.singleSelect.list.Length; i++) {
				BagItem bagItem = navigator.singleSelect.list [i].GetComponent<BagItem> ();
				if(i < newAl.Count){
					bagItem.initInfo ((Hashtable)newAl[i]);
				}else{
					bagItem.resetInfo ();
				}
			}

			// Only a clamped cursor adjusts row_index. Example: with 15 slots and defaultCur 20,
			// the cursor becomes 14, n = 3 and row_index = 0.
			if (defaultCur > navigator.singleSelect.list.Length - 1) {
				defaultCur = navigator.singleSelect.list.Length - 1;

				int n = defaultCur / 5 + 1;

				row_index = 2 - n + 1;

			}



			navigator.defaultCursor = defaultCur;
			navigator.switchSub (defaultCur,true);
		}



	    

		/// <summary>
		/// Routes a key to the top open popup, checked in the order 3, 2, 1, and otherwise to the
		/// main grid.
		/// </summary>
		public void onKeyDown(KeyCode keyCode)
		{ 
			if (!bShowed) {
				return;
			}

			if (navigator3 != null && navigator3.gameObject.activeSelf) {
				navigator3.navigate (keyCode);
				return;
			}

			if (navigator2 != null && navigator2.gameObject.activeSelf) {
				navigator2.navigate (keyCode);
				return;
			}


			if (navigator1 != null && navigator1.gameObject.activeSelf) {
				navigator1.navigate (keyCode);
				return;
			}

			if (navigator != null) {
				navigator.navigate (keyCode);
			}

		}

		/**
		* PC端手持 触屏物理按键处理
		*/
		public void handleKey(){
			// Back, or a right click with fewer than two touches, counts as Escape; only the first
			// matching key is handled per call.
			if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown (1) && Input.touchCount<2)) {
				onKeyDown (KeyCode.Escape);
			} else if (Keyboard.isKeyDownMenu) {
				onKeyDown (KeyCode.Menu);
			} else if (Keyboard.isKeyDownLeft) {
				onKeyDown (KeyCode.LeftArrow);
			} else if (Keyboard.isKeyDownRight) {
				onKeyDown (KeyCode.RightArrow);
			} else if (Keyboard.isKeyDownUp) {
				onKeyDown (KeyCode.UpArrow);
			} else if (Keyboard.isKeyDownDown) {
				onKeyDown (KeyCode.DownArrow);
			} else if (Keyboard.isKeyDownEnter) {
				onKeyDown (KeyCode.KeypadEnter);
			}
		}


		/// <summary>
		/// Resizes the slots when there are more than 10 items or more than 9 slots already exist,
		/// then wires hover, active and click handlers.
		/// </summary>
		void initNavigator(int itemNums=0){


			if (itemNums > 10 || navigator.singleSelect.list.Length > 9) {
				// Rounds up to a multiple of 5, for example 23 to 25, with at least 10 slots.
				itemNums = itemNums % 5 != 0?itemNums - itemNums % 5+5:itemNums;

				ButtonSwap[] lsb = new ButtonSwap[Math.Max(itemNums,10)];

		

				ButtonSwap[] old = navigator.singleSelect.list;
				int min = Math.Min (itemNums,old.Length);
				for (int i = 0; i < min; i++) {
					lsb [i] = old [i];
				}

				// New slots are clones of slot 1, placed under the same parent with the same
				// scale.
				GameObject go1 = old[1].gameObject;

				for (int i = old.Length; i < itemNums; i++) {
					GameObject go = GameObject.Instantiate(go1) as GameObject;

					go.transform.SetParent (go1.transform.parent);
					go.transform.localScale = go1.transform.localScale;
					lsb [i] = go.GetComponent<ButtonSwap>();
				}


				// When fewer than 10 items remain, the first 10 existing slots are kept and
				// emptied.
				for (int i = itemNums;i < 10;i++) {
					lsb [i] = navigator.singleSelect.list [i];
					lsb [i].gameObject.GetComponent<BagItem> ().resetInfo ();
				}



				// Slots beyond the new length are destroyed. Example: going from 25 slots to 10
				// destroys slots 10 to 24.
				for (int i = lsb.Length; i < old.Length; i++) {
					Destroy (old [i].gameObject);
				}





				// Five columns with length/5 + 1 rows; 25 slots give KeyMap(25, 5, 6).
				navigator.setKeyMap (new KeyMap (lsb.Length, 5, lsb.Length/5 + 1));

				navigator.singleSelect.list = lsb;
			}



			// Shared by this call's delegates; a click on an unselected slot sets it, so the next
			// hover skips the scroll updates and clears it.
			bool bOnClicked = false;

			navigator.initDelegates (navigator.singleSelect.list.Length);

			for (int i = 0; i < navigator.singleSelect.list.Length; i++) {
				int index = i;
				navigator.setNavigatorHover (index, delegate {
					AudioManager.getInstance().playSound("sound/光标移动界面");

					ButtonSwap[] lsb = navigator.singleSelect.list;
					if(!bOnClicked){
						
						// Both helpers take a 1-based index.
						updateScrollBar(index+1);
						updateWindos(index+1);
					}else{
						bOnClicked = false;
					}
	
					BagItem bagItem = lsb [index].gameObject.GetComponent<BagItem> ();
					string itemDescStr = bagItem.info_desc;
					if(itemDescStr != null && itemDescStr != string.Empty){
						itemDesc.text = "物品说明：\n" + itemDescStr;
					}else{
						itemDesc.text = string.Empty;					
					}

					itemName.text = bagItem.info_name;


				});
				navigator.setNavigatorActive (index, delegate {
					navigator.switchSub (index,true);
					AudioManager.getInstance().playSound("sound/确认1");

					// Opens the popup that matches the item in the chosen slot.
					showSubWindow (navigator.singleSelect.list [index].gameObject.GetComponent<BagItem> ());
				});

				ButtonSwap bs = navigator.singleSelect.list [index];
				EventTriggerListener.Get (bs.gameObject).onClick = 
					delegate (GameObject o) {
						if(index != navigator.getSelectIndex()){
							bOnClicked = true;
							navigator.switchSub(index,false);
						}
						navigator.ActiveDelegates [index] ();
					};
			}
		}


		/// <summary>
		/// rows = ceil(items / 5), and scrollBar.size = 2 / rows because two rows are visible.
		/// Example: 23 items give 5 rows and a size of 0.4.
		/// </summary>
		void initScrollBar(int itemNums){
			if (itemNums > 10) {
				int rows = (itemNums - 1) / 5 + 1;
				rowsTotal = rows;

				float size = (2f / (float)rows);
				scrollBar.size = size;
				Debug.Log ("size:"+size);

				scrollBar.onValueChanged.AddListener((v)=>{
					if(scrollBarValueChedByKey){ 
						scrollBarValueChedByKey = false;
						return;
					}

					// At value v, the grid moves up by v times the rows beyond the visible two.
					navigator.singleSelect.transform.position = originListPos+ new Vector3(0,(rowsTotal-2)*rowDy*v,0);
				});

			} else {
				rowsTotal = 2;
				scrollBar.size = 1f;
			}

		}

		/// <summary>
		/// The flag is set first; the value is the 0-based row over rowsTotal - 1. Example: index
		/// 18 is row 3, which gives 3/4 = 0.75 with 5 rows.
		/// </summary>
		void updateScrollBar(int index){
			scrollBarValueChedByKey = true;
			int row_num = (index-1)/5;
			scrollBar.value = (Convert.ToSingle (row_num) / (rowsTotal - 1));
		}

		/// <summary>
		/// Scrolls only when the selected row leaves the two visible rows. Example: selecting row 4
		/// from row_index 0 sets row_index = -2 and tweens the grid up two rows.
		/// </summary>
		void updateWindos(int index){

			int n = (index-1) / 5 + 1;

		
			if (n + row_index> 2) {
				row_index = 2 - n;
				navigator.singleSelect.gameObject.transform.DOMove (originListPos - new Vector3 (0, row_index * rowDy, 0), 0.3f);
			} else if (n + row_index < 1) {
				row_index = 1 - n;
				navigator.singleSelect.gameObject.transform.DOMove (originListPos - new Vector3 (0, row_index * rowDy, 0), 0.3f);
			}
		}


		/// <summary>
		/// Sums change by item_id, then walks the slots in order and applies each net change to the
		/// matching stacks. Example: a change of -120 with slots 52 and 99 empties the first slot,
		/// carries -68 forward and leaves the second slot at 31. A slot whose id is not pending
		/// triggers a full initView reload; the walk stops once every change is applied.
		/// </summary>
		public void onBagEventListener(string eventName, ArrayList data)
		{
			Debug.Log ("onBagEventListener eventName:"+eventName);

			Dictionary<int, int> eventDataMaps = new Dictionary<int, int>();

			for (int i = 0; i < data.Count; i++) {
				Hashtable h = (Hashtable)data[i];
				int change = Convert.ToInt32(h["change"]);
				int item_id = Convert.ToInt32(h["item_id"]);

				int num = Convert.ToInt32(h["num"]);

				if (eventDataMaps.ContainsKey (item_id)) {
					eventDataMaps [item_id] += change;
				} else {
					eventDataMaps.Add (item_id, change);
				}

				Debug.Log ("onBagEventListener d:"+i+" id:"+item_id+" num:"+num);
			}

			ButtonSwap[] lsb = navigator.singleSelect.list;
			for (int i = 0; i < lsb.Length; i++) {
				Debug.Log ("onBagEventListener i:"+i);
				BagItem bagItem = lsb [i].gameObject.GetComponent<BagItem> ();
				int my_num = bagItem.info_num;
				int item_id = bagItem.info_item_id;
				if (eventDataMaps.ContainsKey (item_id)) {
					int c = eventDataMaps [item_id];
					if (c + my_num < 0) {
						eventDataMaps [item_id] = c + my_num;
						bagItem.resetNums (0);
						Debug.Log ("onBagEventListener aaa:"+(c + my_num));

					} else {
						bagItem.resetNums (c + my_num);
						eventDataMaps.Remove (item_id);
						Debug.Log ("onBagEventListener bbb:"+(c + my_num));
					}


				} else {
					//异常数据 重新装载数据
					initView (navigator.getSelectIndex());
					return;

				}

				if (eventDataMaps.Count == 0) {
					break;
				}
			}

			updateItemInfoView ();

		}


		/// <summary>
		/// Fills emptied slots by pulling the next non-empty later slot forward (clone, then reset
		/// the source). max_zero_index keeps any source from being read twice. A stack above 99
		/// reloads through initView so it is split again. If the selected slot was emptied, the
		/// name and description are refreshed.
		/// </summary>
		private void updateItemInfoView(){
		
			ButtonSwap[] lsb = navigator.singleSelect.list;

			int selectIndex = navigator.getSelectIndex ();

			int max_zero_index = 0;

			for (int i = 0; i < lsb.Length; i++) {
				BagItem bagItem = lsb [i].gameObject.GetComponent<BagItem> ();
				int my_num = bagItem.info_num;

				if(my_num == 0){

					if (max_zero_index<i+1) {
						max_zero_index = i+1;
					}


					bool bFound = false;

					for (int j = max_zero_index; j < lsb.Length; j++) {
						BagItem newBagItem = lsb [j].gameObject.GetComponent<BagItem> ();
						if (newBagItem.info_num != 0) {
							bagItem.clone (newBagItem);
							newBagItem.resetInfo ();
							max_zero_index = j + 1;
							bFound = true;
							break;
						} else {
							max_zero_index = j + 1;
						}
					}

					if (!bFound) {
						bagItem.resetInfo ();
					}

					if (selectIndex == i) {

						string desc = bagItem.info_desc;
						if(desc != null && desc != string.Empty){
							itemDesc.text = "物品说明：\n" + desc;
						}else{
							itemDesc.text = string.Empty;					
						}

						itemName.text = bagItem.info_name;

					}


				}else if(my_num > 99){
					
					initView (selectIndex);
					break;

				}



			}



		}





		private void showSubWindow(BagItem item){
			
			// Item 9001 needs at least base plus use coins; the field's character limit comes from
			// item9001Count and the text is cleared.
			if (item.info_item_id == 9001) {

				if(DataGlobal.player.coins < DataGlobal.item9001BaseCoins+DataGlobal.item9001UseCoins){
					DialogGlobal.toast ("对不起，您的金币不足"+Util.formatChips(DataGlobal.item9001BaseCoins+DataGlobal.item9001UseCoins),false,3f);
					return;
				}


				navigator2.switchSub (0,false);
				navigator2.gameObject.SetActive (true);

				item9001Cost.text = "单次使用会扣除"+Util.formatChips(DataGlobal.item9001UseCoins)+"金币";
				item9001Desc.text = "请输入您要广播的文字内容(最多" + DataGlobal.item9001Count + "个字符)";
				InputField ifd = navigator2.singleSelect.list [0].gameObject.GetComponent<InputField>();
				ifd.characterLimit = Convert.ToInt16 (DataGlobal.item9001Count);
				ifd.text = string.Empty;

			} else if (item.info_item_id == 9002) {

				// Item 9002 needs the base plus one 10000-coin unit; both fields are cleared and
				// the maximum number of units is shown.
				if(DataGlobal.player.coins < DataGlobal.item9002BaseCoins+10000){
					DialogGlobal.toast ("对不起，您的金币不足"+Util.formatChips(DataGlobal.item9002BaseCoins+10000),false,3f);
					return;
				}


                navigator3.switchSub (0,false);
				navigator3.gameObject.SetActive (true);

				InputField ifd = navigator3.singleSelect.list [0].gameObject.GetComponent<InputField>();
				InputField ifd2 = navigator3.singleSelect.list [1].gameObject.GetComponent<InputField>();
				ifd.text = string.Empty;
				ifd2.text = string.Empty;

				item9002Desc.text = "请输入您要赠送的玩家ID与赠送份数（最大"+Mathf.Floor((DataGlobal.player.coins-DataGlobal.item9002BaseCoins)/10000)+"份）";
			} else if(item.info_num != 0){

				navigator1.switchSub (0,false);
				navigator1.gameObject.SetActive (true);
				subDesc.text = item.info_desc;
				subIcon.overrideSprite = item.itemIcon.overrideSprite==null?item.itemIcon.sprite:item.itemIcon.overrideSprite;
				subIcon.SetNativeSize ();
			}
		}

		/// <summary>
		/// Ignored before the slide-in ends or once exit has started. bShowed is cleared first so
		/// input stops, then the panel slides to y 1080 and BagInfo hides it.
		/// </summary>
		public void ToExit(){
			if (!bShowed) {
				return;
			}
			AudioManager.getInstance ().playSound ("sound/返回1");
			bShowed = false;
			transform.DOLocalMoveY (1080, 0.32f).SetEase (Ease.OutSine).OnComplete (delegate {
				BagInfo.getInstance().hide();
			});
		}
	}
}
