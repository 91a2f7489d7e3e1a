/*
 * A Unity screen that shows three rooms (main navigator slots 0-2), up to four buyable items
 * (slots 3-6) and a history panel (slot 7). The history panel opens when slot 7 is hovered or on
 * an upward swipe. Keys from handleKey, taps on touch buttons and swipes all end in onKeyDown.
 * onKeyDown gives each key to the topmost visible overlay, or else to the sub navigator and then
 * the main navigator. Start renders the cached lists from the HappySelectManager singleton,
 * registers its callbacks and starts polling with InvokeRepeating; OnDestroy clears the callbacks.
 * Shared state: isKeyMapBan marks empty item slots, onAnimAction blocks input while the panel
 * tweens, and cur_page/total_page page the history four entries at a time.
 */
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/**
 * 快速购买页面，新版。
 * 
 * */
namespace com.garvenix.texas.ui.entity
{
	/**
	 * 创建该，编辑器辅助捆绑相应控件
	 */

	public class Happy2View : MonoBehaviour
	{
		/// <summary>
		/// Polling periods in seconds for InvokeRepeating: room info every 15, the item list every
		/// 5 and history every 60; the history poll is restarted with other first delays when the
		/// panel opens or closes or the item set changes.
		/// </summary>
		private const float CONFIG_HAPPYROOM_LIST_UPDATE_TIME = 15f;// second
		private const float CONFIG_HAPPYBUY_LIST_UPDATE_TIME = 5f;// second
        private const float CONFIG_HISTORY_UPDATE_TIME = 60f;// second

        /* 主导航器。
		 * */
        public Navigator main_Navigator;
		/* 辅导航器。
		 * */
		public Navigator sub_Navigator;
		/// <summary>
		/// Tweened between m_subView_fixedPos and 75 units above it; being exactly at fixedPos's
		/// localPosition counts as closed in the main hover delegate.
		/// </summary>
		public Transform m_subView;// 物品选择记录列表位置.
		public Transform m_subView_fixedPos;

		public Transform m_subView_bg;
		public Transform m_subView_content;
		public Transform m_subUpDir;
		public Transform m_subInfoView;

		public Text m_coins;
		public Text m_bean;

		/// <summary>
		/// Indexed directly by main navigator slots 0-2 in onClickRoom.
		/// </summary>
		public HappyRoomInfo[] m_HappyRoomInfo;// 三个条线房.
		public GameObject m_rule_view;// 规则.
		public GameObject m_touch_menu;// 触屏：菜单.
		public GameObject[] m_touch_cancels;// 触屏：关闭.

		public Happy2CheckBuyView m_Happy2CheckBuyView;
		/// <summary>
		/// Indexed by slot minus 3 in onClickItem and searched by ItemId in onBuyHappyItemOk.
		/// </summary>
		public Happy2Item[] m_Happy2Items;// 拍品item.

		public Transform ui_touch_left;
		public Transform ui_touch_right;
		public GameObject ui_win_icon;// 中奖图标.
		public Text ui_pages;
        /// <summary>
        /// One per sub navigator slot; initHistoryItems indexes these 0..PAGESIZE-1, so there must
        /// be at least PAGESIZE of them.
        /// </summary>
        public Happy2HistoryItem[] m_Happy2HistoryItems;// 记录item.
        public Happy2HistoryInfo m_Happy2HistoryInfo;
        public Happy2PhoneEditView m_Happy2PhoneEditView;// 填写手机页面.
        public Happy2TipsView m_Happy2TipsView;// 提示.
        public Happy2SSCView m_Happy2SSCView;// 等待开售.
		public Happy2RuleView m_Happy2RuleView;// 规则.

		/// <summary>
		/// One flag per item slot 3-6 (flag index = slot - 3); true when that slot has no item, so
		/// hovering it is redirected and activating it does nothing.
		/// </summary>
		private bool[] isKeyMapBan = new bool[4];// filter.

		/// <summary>
		/// Start point of the current touch, used by the swipe threshold in Update; reset to zero
		/// when the touch ends or is cancelled.
		/// </summary>
		private Vector2 m_began_touch = Vector2.zero;// begin touch position.

        /// <summary>
        /// Handle returned by addOnUserInfoListener and handed back to removeOnUserInfoListener in
        /// OnDestroy.
        /// </summary>
        private ulong uHandler;

        public Action onDestroyListener;
        
		/********* 键位 *********/
		private KeyCode m_last_KeyCode = KeyCode.None;  // 上一个键位.

        /// <summary>
        /// Hides the history panels and overlays before the first frame and fills in both balances.
        /// It also makes the touch buttons call onKeyDown, so taps follow the same layered routing
        /// as keys.
        /// </summary>
        private void Awake()
		{
			this.m_subView_bg.gameObject.SetActive (false);
			this.m_subView_content.gameObject.SetActive (false);
			this.m_subInfoView.gameObject.SetActive (false);
			this.m_rule_view.SetActive (false);
			this.m_Happy2CheckBuyView.gameObject.SetActive (false);
			this.m_Happy2PhoneEditView.gameObject.SetActive (false);

			// 货币.
			this.m_coins.text = Util.formatChips(DataGlobal.player.coins); 
			this.m_bean.text = Util.formatChips (DataGlobal.player.bean);

			// 事件，要调用什么方法，本类有 -----------------------------------
			if (this.m_touch_cancels != null) {
				// Each non-null cancel button acts as Escape and closes whichever overlay is on
				// top.
				for (var i = 0; i < this.m_touch_cancels.Length; i++) {
					if (this.m_touch_cancels[i] != null) {
						EventTriggerListener.Get(this.m_touch_cancels[i]).onClick = delegate(GameObject o) {
							this.onKeyDown(KeyCode.Escape);
						};
					}
				}
			}

			if (this.m_touch_menu != null) {
				// Acts as the Menu key, which toggles the rule view in onKeyDown.
				EventTriggerListener.Get (this.m_touch_menu).onClick = delegate(GameObject o) {
					this.onKeyDown(KeyCode.Menu); 
				};
			}

			// 触屏：上下左右。
			if (this.ui_touch_left != null) {
				EventTriggerListener.Get(this.ui_touch_left.gameObject).onClick = delegate(GameObject o) {
					// Touch paging works only while the history list is visible and its detail
					// view is closed.
					if (!this.m_subInfoView.gameObject.activeSelf && this.m_subView_content.gameObject.activeSelf) {
						this.onHistoryItemViewGoPrevPage ();
					}
				};
			}
			if (this.ui_touch_right != null) {
				EventTriggerListener.Get(this.ui_touch_right.gameObject).onClick = delegate(GameObject o) {
					if (!this.m_subInfoView.gameObject.activeSelf && this.m_subView_content.gameObject.activeSelf) {
						this.onHistoryItemViewGoNextPage ();
					}
				};
			}

			// The tips overlay starts visible only when guide2 is 0.
			this.m_Happy2TipsView.gameObject.SetActive (DataGlobal.player.guide2 == 0);
			this.m_Happy2SSCView.gameObject.SetActive (false);
		}

        void Start()
        {
            // Both navigators must be initialised before initHappyBuyList runs, because it uses
            // main_Navigator's list and may call switchSub. Cached lists are rendered first and
            // the callbacks installed afterwards; polling then starts with zero delay so fresh
            // requests go out at once.
            this.initMainNavigator();
			this.initSubNavigator();

            uHandler = DataGlobal.player.addOnUserInfoListener(onUserInfoUpdated);
			initHappyBuyList(HappySelectManager.getInstance ().HappyBuyList);
			this.onHistoryDataUpdated (HappySelectManager.getInstance ().HappyBuyHistoryList);

			// Plain assignment replaces any earlier listener on the singleton; OnDestroy sets
			// these three back to null.
			HappySelectManager.getInstance ().OnGetHappyBuyListListener = this.initHappyBuyList;
			HappySelectManager.getInstance ().OnGetHappyBuyOkListener = this.onBuyHappyItemOk;
			HappySelectManager.getInstance ().onGetHappyBuyHistoryListener = this.onHistoryDataUpdated;

			// InvokeRepeating and CancelInvoke find methods by name, so these strings must match
			// the poll method names exactly.
			this.InvokeRepeating ("roopGetHappyList", 0, CONFIG_HAPPYBUY_LIST_UPDATE_TIME); // get happy buy list.
			this.InvokeRepeating ("roopGetRoomList", 0, CONFIG_HAPPYROOM_LIST_UPDATE_TIME); // get happy room info. 
        }

		/// <summary>
		/// Set true just before every m_subView tween and cleared in its OnComplete callback;
		/// onKeyDown, onKeyUp and onKeyPress return at once while it is true.
		/// </summary>
		private Boolean onAnimAction = false;// 移动时动画播放检查，播放中为true，动完会false.

		/// <summary>
		/// Opens the history panel when the first touch is swiped upward far enough while the panel
		/// is closed.
		/// </summary>
		void Update()
		{
			// touch slider up and down.
			if (Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase == TouchPhase.Began)
				{
					this.m_began_touch = touch.position;
				}
				else if (touch.phase == TouchPhase.Moved)
				{
					if (!m_subView_bg.gameObject.activeSelf)
					{
						// Moves under 5 pixels on both axes in a frame are ignored, so small
						// jitter neither locks clicks nor counts toward a swipe.
						if (touch.deltaPosition.x > -5 && touch.deltaPosition.x < 5
							&& touch.deltaPosition.y > -5 && touch.deltaPosition.y < 5)
						{
							return;
						}
						// Set on the first real drag frame and cleared when the touch ends or is
						// cancelled.
						EventTriggerListener.unactionLock = true;
						// Screen.height / 4 is integer division: on a 1080-pixel-high screen the
						// touch must be more than 270 pixels above its start. The background is
						// set active at once, so the check on m_subView_bg stops later Moved
						// frames from starting a second tween.
						if (touch.position.y - this.m_began_touch.y > Screen.height / 4)
						{
							onAnimAction = true;
							m_subView_bg.gameObject.SetActive(true);
							this.m_subView
								.DOLocalMove(this.m_subView_fixedPos.localPosition + new Vector3(0, 75f, 0), 0.13f)
								.OnComplete(this.onShowHistoryItemView);
						}
					} 
				}
				else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					this.m_began_touch = Vector2.zero;
					EventTriggerListener.unactionLock = false;
				}
			}
		}

        void OnDestroy()
        {
            // The external listener runs before this view unregisters from the player and the
            // manager.
            if (this.onDestroyListener != null)
            {
                this.onDestroyListener();
            }
            DataGlobal.player.removeOnUserInfoListener(uHandler);
            HappySelectManager.getInstance().OnGetHappyBuyListListener = null;
            HappySelectManager.getInstance().OnGetHappyBuyOkListener = null;
            HappySelectManager.getInstance().onGetHappyBuyHistoryListener = null;
        }

        /// <summary>
        /// Refreshes only the balances whose keys appear in the change set, reading the values from
        /// DataGlobal.player rather than from data.
        /// </summary>
        private void onUserInfoUpdated(Hashtable data)
        {
            if (data.ContainsKey("bean"))
            {
                this.m_bean.text = Util.formatChips(DataGlobal.player.bean);
            }
			if (data.ContainsKey("coins"))
            {
                this.m_coins.text = Util.formatChips(DataGlobal.player.coins);
            }

        }

		/// <summary>
		/// Priority order: phone edit, rules, waiting-for-sale view, check-buy view, tips, history
		/// detail, sub navigator, main navigator; the first visible layer takes the key and
		/// returns.
		/// </summary>
		public void onKeyDown(KeyCode keyCode) {

			if (this.onAnimAction) {
				return;
			}

			// Recorded before routing so the main hover delegate, which runs during navigate, can
			// tell whether the move was Down or Up when skipping empty slots.
			this.m_last_KeyCode = keyCode;

            // PhoneEditView.
			if(this.m_Happy2PhoneEditView != null && this.m_Happy2PhoneEditView.gameObject.activeSelf) {

				this.m_Happy2PhoneEditView.onKeyDown (keyCode);
				return;
			}

			// 规则.
			if (keyCode == KeyCode.Menu || (this.m_rule_view.activeSelf && keyCode == KeyCode.Escape)) {
				this.m_rule_view.SetActive (!this.m_rule_view.activeSelf);
				return;
			}
			else if (this.m_rule_view.activeSelf) {
				// While the rules are open, only Up and Down do anything (they scroll); every
				// other key is swallowed.
				if (keyCode == KeyCode.DownArrow) {
					this.m_Happy2RuleView.onKeyDownArrow ();

				} else if (keyCode == KeyCode.UpArrow) {
					this.m_Happy2RuleView.onKeyUpArrow ();
				}
				return;
			}

			// 等待开售.
			if (this.m_Happy2SSCView.gameObject.activeSelf) {

				// Escape or Enter dismisses the waiting view; other keys are swallowed.
				if (keyCode == KeyCode.Escape || keyCode == KeyCode.KeypadEnter) {
					this.m_Happy2SSCView.gameObject.SetActive (false);
				}
				return;
			}

			// check buy view event.
			if (this.m_Happy2CheckBuyView.gameObject.activeSelf) {
				this.m_Happy2CheckBuyView.onKeyDown (keyCode);
				return;
			}

			// Happy2TipsView
			if (this.m_Happy2TipsView != null && this.m_Happy2TipsView.gameObject.activeSelf) {

				this.m_Happy2TipsView.onKeyDown (keyCode);
				return;
			}

			// history info.
			if (this.m_subInfoView != null && this.m_subInfoView.gameObject.activeSelf)
			{
				// Escape or Down closes the detail view, Left and Right page it, and Enter is
				// passed to it.
				if (keyCode == KeyCode.Escape || keyCode == KeyCode.DownArrow) {
					this.m_subInfoView.gameObject.SetActive (false);
				} else if (keyCode == KeyCode.LeftArrow) {

					this.m_Happy2HistoryInfo.showPrevPage ();
				} else if (keyCode == KeyCode.RightArrow) {

					this.m_Happy2HistoryInfo.showNextPage ();
				} else if (keyCode == KeyCode.KeypadEnter) {

					this.m_Happy2HistoryInfo.onKeyEnter ();
				}
				return;
			}

			// sub navigator.
			if (this.sub_Navigator != null && this.sub_Navigator.gameObject.activeSelf)
			{
				// With an empty history the sub navigator is inactive and only Escape or Up do
				// anything; Up leaves even when it is active. Leaving sends Up to the main
				// navigator, and moving it from 7 to 6 makes the hover delegate tween the panel
				// down.
				if (!sub_Navigator.isActive || keyCode == KeyCode.UpArrow)
				{
					if (keyCode == KeyCode.Escape || keyCode == KeyCode.UpArrow)
					{
						this.sub_Navigator.exitAction();
					}
				}
				else if (this.sub_Navigator.getSelectIndex() == 0 && keyCode == KeyCode.LeftArrow) 
				{
					this.onHistoryItemViewGoPrevPage ();
				}
				else if (this.sub_Navigator.getSelectIndex() == 3 && keyCode == KeyCode.RightArrow) 
				{
					this.onHistoryItemViewGoNextPage ();
				}
				else
				{
					this.sub_Navigator.navigate(keyCode); 
				}
                return;
            }

			// main navigator.
			if (this.main_Navigator != null && this.main_Navigator.gameObject.activeSelf) {
				// Last fallback: no overlay or history layer is showing.
				this.main_Navigator.navigate (keyCode); 
				return;
			}
		}

		/// <summary>
		/// Key releases reach only the check-buy view; they are dropped while phone edit, the rules
		/// or the waiting view is showing.
		/// </summary>
		public void onKeyUp(KeyCode keyCode) {

			if (this.onAnimAction) {
				return;
			}

			// PhoneEditView.
			if(this.m_Happy2PhoneEditView != null && this.m_Happy2PhoneEditView.gameObject.activeSelf) {


				return;
			}

			// 规则.
			if (keyCode == KeyCode.Menu || (this.m_rule_view.activeSelf && keyCode == KeyCode.Escape)
				|| this.m_rule_view.activeSelf) {
				return;
			}

			// 等待开售.
			if (this.m_Happy2SSCView.gameObject.activeSelf) {

				return;
			}

			// check buy view event.
			if (this.m_Happy2CheckBuyView.gameObject.activeSelf) {

				this.m_Happy2CheckBuyView.onKeyUp (keyCode);
				return;
			}

		}

		/// <summary>
		/// Held-key events likewise go only to the check-buy view, after the phone-edit and rule
		/// guards.
		/// </summary>
		public void onKeyPress(KeyCode keyCode) {

			if (this.onAnimAction) {
				return;
			}

			// PhoneEditView.
			if(this.m_Happy2PhoneEditView != null && this.m_Happy2PhoneEditView.gameObject.activeSelf) {


				return;
			}

			// 规则.
			if (keyCode == KeyCode.Menu || (this.m_rule_view.activeSelf && keyCode == KeyCode.Escape)
				|| this.m_rule_view.activeSelf) {
				return;
			}

			// check buy view event.
			if (this.m_Happy2CheckBuyView.gameObject.activeSelf) {

				this.m_Happy2CheckBuyView.onKeyPress (keyCode);
				return;
			}

		}

		public void handleKey() {
			// In each of the three groups (down, up, press), the first matching flag wins, so one
			// call sends at most one key per group. The right mouse button counts as Back unless
			// two or more touches are active.
			if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount<2)) {
				this.onKeyDown (KeyCode.Escape);
			} else if (Keyboard.isKeyDownMenu) {
				this.onKeyDown (KeyCode.Menu);
			} else if (Keyboard.isKeyDownLeft) {
				this.onKeyDown (KeyCode.LeftArrow);
			} else if (Keyboard.isKeyDownRight) {
				this.onKeyDown (KeyCode.RightArrow);
			} else if (Keyboard.isKeyDownUp) {
				this.onKeyDown (KeyCode.UpArrow);
			}else if (Keyboard.isKeyDownDown) {
				this.onKeyDown (KeyCode.DownArrow);
			} else if (Keyboard.isKeyDownEnter) {
				this.onKeyDown (KeyCode.KeypadEnter);
			}

			if (Keyboard.isKeyUpBack || (Input.GetMouseButtonUp(1) && Input.touchCount<2)) {
				this.onKeyUp (KeyCode.Escape);
			} else if (Keyboard.isKeyUpMenu) {
				this.onKeyUp (KeyCode.Menu);
			} else if (Keyboard.isKeyUpLeft) {
				this.onKeyUp (KeyCode.LeftArrow);
			} else if (Keyboard.isKeyUpRight) {
				this.onKeyUp (KeyCode.RightArrow);
			} else if (Keyboard.isKeyUpUp) {
				this.onKeyUp (KeyCode.UpArrow);
			}else if (Keyboard.isKeyUpDown) {
				this.onKeyUp (KeyCode.DownArrow);
			} else if (Keyboard.isKeyUpEnter) {
				this.onKeyUp (KeyCode.KeypadEnter);
			}

			if (Keyboard.isKeyPressBack) {
				this.onKeyPress (KeyCode.Escape);
			} else if (Keyboard.isKeyPressMenu) {
				this.onKeyPress (KeyCode.Menu);
			} else if (Keyboard.isKeyPressLeft) {
				this.onKeyPress (KeyCode.LeftArrow);
			} else if (Keyboard.isKeyPressRight) {
				this.onKeyPress (KeyCode.RightArrow);
			} else if (Keyboard.isKeyPressUp) {
				this.onKeyPress (KeyCode.UpArrow);
			}else if (Keyboard.isKeyPressDown) {
				this.onKeyPress (KeyCode.DownArrow);
			} else if (Keyboard.isKeyPressEnter) {
				this.onKeyPress (KeyCode.KeypadEnter);
			}

		}

		///////////////////////////////////////////////////////////////////////////////////////////////////////
		/// 主导航器。
		/// 
		private void initMainNavigator ()
		{
			// creat map.
			var jsonMap = new Hashtable ();

			// Key map of the main navigator, by slot: 0-2 are the rooms, 3-6 the items reached by
			// Left from the rooms (0→3, 1→4, 2→6), and 7 the history below both. For example,
			// Right from 5 goes to 2, Down from 2 or 6 reaches 7, and 7's only exit is Up to 6.
			var tempMap = new Hashtable ();
			tempMap ["down"] = "1";
			tempMap ["left"] = "3";
			jsonMap ["0"] = tempMap;
				
			tempMap = new Hashtable ();
			tempMap ["down"] = "2";
			tempMap ["up"] = "0";
			tempMap ["left"] = "4";
			jsonMap ["1"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["down"] = "7";
			tempMap ["up"] = "1";
			tempMap ["left"] = "6";
			jsonMap ["2"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["down"] = "4";
			tempMap ["right"] = "0";
			jsonMap ["3"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["down"] = "5";
			tempMap ["up"] = "3";
			tempMap ["right"] = "1";
			jsonMap ["4"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["down"] = "6";
			tempMap ["up"] = "4";
			tempMap ["right"] = "2";
			jsonMap ["5"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["down"] = "7";
			tempMap ["up"] = "5";
			tempMap ["right"] = "2";
			jsonMap ["6"] = tempMap;

			tempMap = new Hashtable ();
			tempMap ["up"] = "6";
			jsonMap ["7"] = tempMap;
			main_Navigator.setKeyMap (new KeyMap (jsonMap));





			// map navigator actions.

			main_Navigator.initDelegates (main_Navigator.singleSelect.list.Length);

			// Escape in the main navigator plays the back sound and closes the whole view through
			// the static hide.
			main_Navigator.exitAction = delegate() {

				AudioManager.getInstance().playSound("sound/返回1");
				this.ToExit();
			};

			for (var i = 0; i < main_Navigator.singleSelect.list.Length; i++) {

				// Copies the loop variable so each delegate keeps its own slot number.
				var selectIndex = i;

				main_Navigator.setNavigatorHover (selectIndex, delegate() {
					// A move that lands on an empty item slot is redirected. From 7, it goes to
					// the nearest free item above, else room 2. From a room it goes to 7. From
					// another item it keeps going the way it was pressed, else it falls back to
					// the last index. Example: items 4 and 5 empty, Down from 3 maps to 4
					// (banned); the loop checks flags 1 and 2 (banned), then 3 (free), and
					// switches to 6.
					if (selectIndex >= 3 && selectIndex < 7 && this.isKeyMapBan [selectIndex - 3]) 
					{
						if (main_Navigator.getLastIndex () == 7) 
						{
							for (int j = selectIndex - 3; j >= 0; j--)
							{
								if (!isKeyMapBan [j]) 
								{
									main_Navigator.switchSub (j+3, true);
									return;
								}
							}
							main_Navigator.switchSub (2, true);
						}
						else if (main_Navigator.getLastIndex () <= 2) 
						{
							main_Navigator.switchSub (7, true);
						} 
						else if (main_Navigator.getLastIndex () <= 6) 
						{
							if (this.m_last_KeyCode == KeyCode.DownArrow)
							{
								// down.
								for (int j = selectIndex - 3; j < this.isKeyMapBan.Length; j++)
								{
									if (!isKeyMapBan [j]) 
									{
										main_Navigator.switchSub (j+3, true);
										return;
									}
								}
								main_Navigator.switchSub (7, true);
							}
							else if (this.m_last_KeyCode == KeyCode.UpArrow)
							{
								// up.
								for (int j = selectIndex - 3; j >= 0; j--)
								{
									if (!isKeyMapBan [j]) 
									{
										main_Navigator.switchSub (j+3, true);
										return;
									}
								}
								main_Navigator.switchSub (2, true);
							}
							else 
							{
								main_Navigator.switchTheLastIndex();
							}
						}
						else
						{
							main_Navigator.switchTheLastIndex();
						}
						// Returning skips the cursor sound and the panel tween for the banned
						// slot.
						return;
					}

					AudioManager.getInstance().playSound("sound/光标移动界面");

					// Hovering 7 slides the panel 75 units up and opens the list when the tween
					// finishes; any other slot slides it back.
					if(selectIndex == 7) 
					{
						this.onAnimAction = true;
						this.m_subView_bg.gameObject.SetActive(true);
						this.m_subView
							.DOLocalMove(this.m_subView_fixedPos.localPosition + new Vector3(0, 75f, 0), 0.13f)
							.OnComplete(this.onShowHistoryItemView);
					}
					else
					{
						// Tweens back only if the panel is not already closed, so ordinary moves
						// don't lock input through onAnimAction.
						if (this.m_subView.localPosition != this.m_subView_fixedPos.localPosition) 
						{
							this.onAnimAction = true;
							this.m_subView
								.DOLocalMove(this.m_subView_fixedPos.localPosition, 0.13f)
								.OnComplete(this.onHideHistoryItemView);
						}
					}
						
				});

				main_Navigator.setNavigatorActive (selectIndex, delegate() {

					AudioManager.getInstance().playSound("sound/确认1");

					// Rooms 0-2 try to enter a room and items 3-6 open buying unless empty; slot 7
					// only plays the sound.
					if(selectIndex < 3) 
					{
						this.onClickRoom(selectIndex);
					}
					else if(selectIndex < 7)
					{
						if (this.isKeyMapBan [selectIndex - 3]) {
							return;
						}
						this.onClickItem(selectIndex);
					}
				});

				// Assumes every list entry is a ButtonSwap. A tap first selects the slot if it
				// isn't selected, then runs the same activate delegate as Enter, so one tap both
				// selects and activates.
				var btn = main_Navigator.singleSelect.list [i] as ButtonSwap;
				EventTriggerListener.Get (btn.gameObject).onClick = delegate(GameObject o) {
					if (main_Navigator.getSelectIndex ().Equals (selectIndex)) 
					{
						// touch again.
					} 
					else 
					{
						// switch select.
						main_Navigator.switchSub (selectIndex, true);
					}

					main_Navigator.ActiveDelegates [selectIndex].Invoke ();
					
				};
			}
		}

        /**
         * 副导航器。
         */
        private void initSubNavigator()
        {
            // Hover plays a sound and activation opens the detail view, but only for slots showing
            // an entry; hidden slots on a short last page stay silent.
            sub_Navigator.initDelegates(sub_Navigator.singleSelect.list.Length);

            sub_Navigator.exitAction = delegate ()
            {

                // Escape or Up from the history list is turned into an Up move on the main
                // navigator.
                this.main_Navigator.navigate(KeyCode.UpArrow);
            };

            for (var i = 0; i < this.sub_Navigator.singleSelect.list.Length; i++)
            {
                var selectIndex = i;

                this.sub_Navigator.setNavigatorHover(selectIndex, delegate ()
                {
					if (this.m_Happy2HistoryItems[selectIndex].gameObject.activeSelf)
					{
						AudioManager.getInstance().playSound("sound/光标移动界面");
					}
                });

                sub_Navigator.setNavigatorActive(selectIndex, delegate ()
                {

					AudioManager.getInstance().playSound("sound/确认1");

					if (this.m_Happy2HistoryItems[selectIndex].gameObject.activeSelf)
					{
						this.showHistoryInfo(this.m_Happy2HistoryItems[selectIndex]);
					}
                });

                var btn = this.sub_Navigator.singleSelect.list[i] as ButtonSwap;
                EventTriggerListener.Get(btn.gameObject).onClick = delegate (GameObject o)
                {
                    if (this.sub_Navigator.getSelectIndex().Equals(selectIndex))
                    {
                        // touch again.
                    }
                    else
                    {
                        // swtich selsect.
                        this.sub_Navigator.switchSub(selectIndex, false);
                    }

                    this.sub_Navigator.ActiveDelegates[selectIndex].Invoke();
                };

            }

        }
        ///////////////////////////////////////////////////////////////////////////////////////////////////////

        /**
         * 退出Happy2View，充值入口后按退出进入这。
         * */
        private void ToExit()
        {
			// Goes through the static hide, so DialogGlobal removes the view.
			hide ();
        }

		/// <summary>
		/// Runs when the open tween ends. It unlocks input and shows page 1 of the cached history
		/// with the cursor on slot 0. It then requests fresh history now, so the repeating poll's
		/// first run is put off for 20 seconds, then every 60.
		/// </summary>
		private void onShowHistoryItemView()
		{
			this.onAnimAction = false;

			this.m_subInfoView.gameObject.SetActive (false);
			this.m_subView_content.gameObject.SetActive (true);
			this.m_subUpDir.gameObject.SetActive (false);

			var list = HappySelectManager.getInstance ().HappyBuyHistoryList;
			this.initHistoryItemView (list, 1, 0);

			HappySelectManager.getInstance ().getHappyBuyHistory ();
			this.CancelInvoke ("roopGetHappyHistoryList");
			this.InvokeRepeating ("roopGetHappyHistoryList", 20, CONFIG_HISTORY_UPDATE_TIME); // get happy buy history.
			
		}

		// 初始化中奖页面.
		private void initHistoryItemView(ArrayList list, int page = 1, int defCur = 0)
		{
			// Example: 9 entries give (9-1)/4+1 = 3 pages and 4 entries give 1; the page label
			// appears only with more than one page.
			this.cur_page = page;

			if (list == null || list.Count == 0) 
			{
				this.total_page = 1;
				// An empty history deactivates the sub navigator, so onKeyDown lets only Escape
				// and Up through, and clears the page label.
				this.sub_Navigator.isActive = false;

				for(var i = 0; i < this.m_Happy2HistoryItems.Length; i ++)
				{
					this.m_Happy2HistoryItems[i].gameObject.SetActive(false);
					this.ui_pages.text = string.Empty;
				}
			}
			else 
			{
				this.total_page = (list.Count - 1) / PAGESIZE + 1;
				if (this.total_page > 1) {
					this.ui_pages.text = this.cur_page+"/"+this.total_page;
				} else {
					this.ui_pages.text = string.Empty;
				}

				this.sub_Navigator.isActive = true;
				this.initHistoryItems (this.cur_page-1, list, defCur);
			}
		}

		/// <summary>
		/// Copies one page's slice into a PAGESIZE-slot array. Example: page index 1 of 6 entries
		/// takes i from 4 to min(8,6)=6, filling slots 0-1; slots 2-3 stay null and are hidden and
		/// banned in the sub key map. Entries that are not Hashtables also become null through the
		/// as cast and are hidden.
		/// </summary>
		private void initHistoryItems(int page = 0, ArrayList list = null, int defCur = 0) {

			if (list == null) {
				return;
			}

			var temp = new Hashtable[PAGESIZE];

			for (int i = page * temp.Length; i < Math.Min (page * temp.Length + temp.Length, list.Count); i ++) {
				temp [i - page * temp.Length] = list [i] as Hashtable;
			}

			for (var i = 0; i < temp.Length; i++) {
				var info = temp [i];
				if (info == null) {
					this.m_Happy2HistoryItems [i].gameObject.SetActive (false);

					this.sub_Navigator.keyMap.ban (i);

				} else {
					this.m_Happy2HistoryItems [i].gameObject.SetActive (true);

					this.sub_Navigator.keyMap.deBan (i);

					this.m_Happy2HistoryItems [i].initView (info, DataGlobal.player.coolNum);
				}
			}

			// The cursor moves to defCur only if it is elsewhere. Going back passes 3 (the
			// rightmost slot); only the last page can be partial, so slot 3 exists on every
			// earlier page.
			if (defCur != this.sub_Navigator.getSelectIndex()) {

				this.sub_Navigator.switchSub (defCur, true);
			}
		}

		private void onHistoryItemViewGoNextPage()
		{
			// Paging is kept within 1..total_page; the whole list is read again from the manager's
			// cached data.
			if (this.cur_page < this.total_page) {
				this.cur_page += 1;
				this.ui_pages.text = "" + this.cur_page + "/" + this.total_page;

				var list = HappySelectManager.getInstance ().HappyBuyHistoryList;
				this.initHistoryItems (this.cur_page-1, list);
			}
		}

		private void onHistoryItemViewGoPrevPage()
		{
			if (this.cur_page > 1) {
				this.cur_page -= 1;
				this.ui_pages.text = "" + this.cur_page + "/" + this.total_page;

				var list = HappySelectManager.getInstance ().HappyBuyHistoryList;
				this.initHistoryItems (this.cur_page-1, list, 3);
			}
		}

		/// <summary>
		/// Runs when the close tween ends: it unlocks input, hides the list, shows m_subUpDir and
		/// slows history polling to a first run after 60 seconds.
		/// </summary>
		private void onHideHistoryItemView()
		{
			this.onAnimAction = false;

			this.m_subView_bg.gameObject.SetActive (false);
			this.m_subView_content.gameObject.SetActive (false);
			this.m_subUpDir.gameObject.SetActive (true);

			CancelInvoke ("roopGetHappyHistoryList");
			InvokeRepeating ("roopGetHappyHistoryList", CONFIG_HISTORY_UPDATE_TIME, CONFIG_HISTORY_UPDATE_TIME); // get happy buy history.
		}

		private const int PAGESIZE = 4;
		private int cur_page = 1;// 当前所在页数.
		private int total_page = 1;// 总页数.

		/// <summary>
		/// The win icon follows bHaveNewAward every time, but the list is redrawn only while it is
		/// visible, keeping the current page and cursor. An open detail view is refreshed by its
		/// ItemId and left as it is if that entry no longer exists.
		/// </summary>
		private void onHistoryDataUpdated(ArrayList list)
		{
			this.ui_win_icon.SetActive (HappySelectManager.getInstance ().bHaveNewAward);

			if (this.m_subView_content.gameObject.activeSelf) {

				this.initHistoryItemView (list, this.cur_page, this.sub_Navigator.getSelectIndex ());

				if (this.m_subInfoView.gameObject.activeSelf) {
					var id = this.m_Happy2HistoryInfo.ItemId;
					var info = HappySelectManager.getInstance ().getHistoryById (id);
					if (info != null) {
						this.m_Happy2HistoryInfo.initView (info, DataGlobal.player.coolNum);
					}
				}
			}
		}

		/// <summary>
		/// A started room needs more coins than its Cost; a balance equal to or below it opens
		/// QuickPayView for that room (0→HAPPY0, 1→HAPPY1, 2→HAPPY2). Otherwise it enters with type
		/// 301+index, so room 2 sends 303. A room neither started nor ended gets a toast.
		/// </summary>
		private void onClickRoom(int index) 
		{
			// 点击房间，都不能进入，只能点击物品才跳转到物品玩法界面.
			if (index >= 3) {
				return;
			}

			var curRoom = this.m_HappyRoomInfo [index];

			if (curRoom != null) {

				if (curRoom.isGameStarted ()) {

					if (curRoom.Cost >= DataGlobal.player.coins) {
						QuickPayView.OnWhere where = QuickPayView.OnWhere.HAPPY0;
						if (index==1) {
							where = QuickPayView.OnWhere.HAPPY1;
						} else if (index==2) {
							where = QuickPayView.OnWhere.HAPPY2;
						}
						QuickPayView.show (where, null, true);
					} else {
						this.doEnter(301+index, 1);
					}

				} else if (curRoom.isGameEnded ()) {

					DialogGlobal.toast ("赛事已经结束，请换个赛事吧!", false, 3f);

				} else {

					DialogGlobal.toast ("赛事即将结束，请换个赛事吧!", false, 3f);	// 赛事即将结束，请换个赛事吧!
				}
			}
		}

		/// <summary>
		/// Locks scene key events and clears DataGlobal.queueTable before sending SYSTEM command 6
		/// with c=0, x=type and b=bet.
		/// </summary>
		private void doEnter(int type, int bet = 1)
        {
			BaseScene.CurScene.keyEventLock = true;
            Debug.Log("Do happy2 Enter type:" + type + " bet:" + bet);
            DataGlobal.queueTable.clear();
            var _hash = new Hashtable();
            _hash.Add("c", 0);
            _hash.Add("x", type);
            _hash.Add("b", bet);
            SocketGlobal.sendData(CMDType.SYSTEM, 6, _hash);
        }

		/**
		 * 点击物品.
		 */ 
		private void onClickItem(int index) 
		{
			// Slot 3-6 maps to m_Happy2Items[slot-3]. Buyable items open the check-buy view with
			// the bean balance. For WAITING items the toast shows only when the waiting view's
			// initView returns false; any other status gets the draw toast.
			if (index < 3 || index > 6) {
				return;
			}

			var curItem = this.m_Happy2Items [index-3];

			if (curItem != null && curItem.bCanBuy) {

				// 跳出具体玩法页面.
				this.m_Happy2CheckBuyView.gameObject.SetActive(true);
				this.m_Happy2CheckBuyView.initView(curItem, DataGlobal.player.bean);
				return;
			} else if (curItem != null) {
			
				if (curItem.CurStatus == Happy2Item.ItemStatus.WAITING) {
					// WAITING.
					if (!this.m_Happy2SSCView.initView (curItem)) {
						DialogGlobal.toast ("新物品即将上架,敬请期待!", false, 3f);	// 新物品即将上架,敬请期待!
					}
				} else {
					DialogGlobal.toast ("马上就要开奖啦!", false, 3f);	// 马上就要开奖啦!
				}
			}
		}

		// 提供外界的方法.
		static public void show()
		{
			DialogGlobal.showHappy2View();
		}

		static public void hide()
		{
			DialogGlobal.hideHappy2View();
		}

		/**
		 * 初始化房间跟拍品。
		 * */
		public void initHappyBuyList(ArrayList data) {

			// With no data, all four item slots are hidden and banned and the cursor leaves the
			// item column for room 0. If items were known before, the id signature is cleared and
			// history is fetched again at once.
			var navItems = this.main_Navigator.singleSelect.list;

			if (data == null || data.Count == 0) {
				//没有拍品:
				for(var i=3; i<7; i++){
					navItems [i].gameObject.SetActive (false);

					this.isKeyMapBan [i - 3] = true;
				}

				// switch.
				if (main_Navigator.getSelectIndex () >= 3 && main_Navigator.getSelectIndex () < 7) {
					main_Navigator.switchSub (0, false);
				}

				if (this.oldHappyBuyIdConnected != null && this.oldHappyBuyIdConnected.Length != 0) 
				{
					this.oldHappyBuyIdConnected = null;
					CancelInvoke ("roopGetHappyHistoryList");
					InvokeRepeating ("roopGetHappyHistoryList", 0, CONFIG_HISTORY_UPDATE_TIME); // get happy buy history.
				}

			} else {
				//有拍品:初始化拍品.
				var l_count = Math.Min(4, data.Count);
				// The signature joins the ids with no separator, so ids 11 and 12 give "1112".
				var currentIds = string.Empty;

				for (var i = 0; i < l_count; i++) {

					var _data = data [i] as Hashtable;
					if (_data != null) {

						if (_data.ContainsKey ("id")) {
							currentIds += Convert.ToString (_data ["id"]);
						}

						navItems [i + 3].gameObject.SetActive (true);
						// Each filled slot and its parent are shown, because a null entry earlier
						// may have hidden the parent.
						navItems [i + 3].transform.parent.gameObject.SetActive (true);
						this.isKeyMapBan [i] = false;
						(navItems [i + 3] as ButtonSwap).GetComponent<Happy2Item> ().initView (_data);
					} else {
						navItems [i + 3].gameObject.SetActive (false);
						navItems [i + 3].transform.parent.gameObject.SetActive (false);
						this.isKeyMapBan [i] = true;
					}
				}

				for (var i = l_count; i < 4; i++) {
					navItems [i + 3].gameObject.SetActive (false);
					this.isKeyMapBan [i] = true;
				}
					
				// recreate invoke roop time.
				if (currentIds != this.oldHappyBuyIdConnected) {
					this.oldHappyBuyIdConnected = currentIds;
					CancelInvoke ("roopGetHappyHistoryList");
					InvokeRepeating ("roopGetHappyHistoryList", 0, CONFIG_HISTORY_UPDATE_TIME); // get happy buy history.

					Happy2NotifyView.updateNotifyInfo ();
				} 

			}
		}

		/// <summary>
		/// Id signature of the last item set shown; null when there are no items.
		/// </summary>
		private string oldHappyBuyIdConnected;

		/**
         * 买奖品成功.
         **/
		public void onBuyHappyItemOk(Hashtable info) {

			// The matching item gets the count of ticket numbers bought. Any exception while
			// reading the fields is logged and swallowed. Either way, the item-list poll restarts
			// at once to fetch the new state.
			if (info != null) {

				try{

					var id = Convert.ToString (info ["id"]);
					var ticket_numbers = info ["ticket_number"] as ArrayList;// 购买编码.
					var total_number = Convert.ToInt32(info ["total_number"]);// 购买总数.


					for (var i = 0; i < this.m_Happy2Items.Length; i++) {

						if (this.m_Happy2Items [i].ItemId == id) {
							this.m_Happy2Items [i].resetLeftNums (ticket_numbers.Count);
							break;
						}
					}
				}
				catch (Exception e){
					Debug.Log (e.ToString ());
				}

				CancelInvoke ("roopGetHappyList");
				InvokeRepeating ("roopGetHappyList", 0, CONFIG_HAPPYBUY_LIST_UPDATE_TIME); // get happy buy list.
			} 
		}

		/// <summary>
		/// Poll targets named by string in InvokeRepeating and CancelInvoke; each only asks the
		/// manager, whose results come back through the listeners set in Start.
		/// </summary>
		private void roopGetRoomList()
		{
			HappySelectManager.getInstance ().updateHappyRoomInfo ();
		}

		private void roopGetHappyList()
		{
			HappySelectManager.getInstance ().getHappyBuyList();
		}

		private void roopGetHappyHistoryList()
		{
			HappySelectManager.getInstance ().getHappyBuyHistory ();
		}

		/// <summary>
		/// Shows the detail view for a tapped or activated history entry; while it is open,
		/// onKeyDown sends keys to it before the sub navigator.
		/// </summary>
		public void showHistoryInfo(Happy2HistoryItem inof) {

			this.m_subInfoView.gameObject.SetActive (true);
			this.m_Happy2HistoryInfo.initView (inof);
		}
	}
}
