/*
 * Runs the mall screen, where the player picks an item from one of three sections and the purchase
 * is passed to PayCenter. Awake reads the mall config into the three sub-navigators' buttons,
 * keeps only the valid ones and marks empty sections in the top navigator. Start then wires hover,
 * activate and click handlers to those filtered lists. Keyboard via handleKey, touch buttons and
 * clicks all become KeyCode values passed to onKeyDown. onKeyDown sends them to the charge-list
 * subview while it is open, or to the top navigator otherwise. The charge list is fetched once,
 * cached in m_chargeList until a purchase clears it, and scrolled by wheel, scrollbar or keys.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using com.garvenix.texas.net;

namespace com.garvenix.texas.ui.entity{
	public class MallScene : MonoBehaviour {
		/// <summary>
		/// Set to 0, 1 or 2 before the scene opens to land straight on that sub-page; Start
		/// consumes it and resets it to -1, so it applies to one opening only.
		/// </summary>
		public static int DefaultChildView = -1;
		public Navigator navigator;
		public Navigator navigator1;
		public Navigator navigator2;
		public Navigator navigator3;

		//各页面的方向指示判断
		public Transform ui_dir_up;
		public Transform ui_dir_down;
		/// <summary>
		/// Static with Vector3.zero as the "not yet measured" mark, so the tool panel's start
		/// position and row height (grid spacing.y + cellSize.y) are measured once and shared by
		/// later instances.
		/// </summary>
		static Vector3 originPos = Vector3.zero;
		static float posDy = -1;
		//相关Transform
		public Transform ui_pannel_tool;
		public Transform ui_pannel_avtivity;
		//取消按钮
		public GameObject ui_touch_cancel = null;
		public GameObject ui_touch_cancel2 = null;
		public GameObject ui_touch_cancel3 = null;
		public GameObject ui_touch_menu = null;
		//充值清单
		public GameObject ui_chargeList_view;
		/// <summary>
		/// Static because the static hide() sets it before the instance is destroyed; OnDestroy
		/// reads and clears it.
		/// </summary>
		static bool bUnloadResOnDestroy = false;
		public System.Action onDestroyListener;
		/// <summary>
		/// Local y of the charge list content when scrolled fully down; 0 when every row fits.
		/// </summary>
		float max_position_y = -1;
		/// <summary>
		/// Row height of the charge list grid, measured on first open and kept across instances; -1
		/// means not measured yet.
		/// </summary>
		static float scrollBarDy = -1;
		public Scrollbar m_Scrollbar;
		public Transform m_chargeList_info;
		Transform m_sub_base_item;


		void Awake(){
			// Both direction arrows start hidden; they are shown only by sub-page row changes or
			// by a long section being entered.
			setDirVisible();
			if(originPos == Vector3.zero){
				originPos = ui_pannel_tool.localPosition;
				var cellv = ui_pannel_tool.gameObject.GetComponent<GridLayoutGroup>();
				posDy = cellv.spacing.y + cellv.cellSize.y;
			}

			// Must run before Start's initNavigator1..3, because it replaces each sub-navigator's
			// singleSelect.list with only the filled buttons, which those methods then wire up.
			initMallInfo();

			navigator1.gameObject.SetActive(false);
			navigator2.gameObject.SetActive(false);
			navigator3.gameObject.SetActive(false);
			if(ui_chargeList_view != null){
				ui_chargeList_view.SetActive(false);
			}
		}

		void Start() {
			initNavigator();
			initNavigator1();
			initNavigator2();
			initNavigator3();
			// An in-range value skips the top-level menu: its cursor is placed on that tab, its
			// display is hidden and the matching sub-navigator is activated directly.
			if(DefaultChildView > -1 && DefaultChildView < navigator.singleSelect.list.Length){
				navigator.defaultCursor = DefaultChildView;
				navigator.isActive = false;
				navigator.displayObject.gameObject.SetActive(false);
				switch(DefaultChildView){
				case 0:
					navigator1.gameObject.SetActive(true);
					navigator1.isActive = true;
					break;
				case 1:
					navigator2.gameObject.SetActive(true);
					navigator2.isActive = true;
					break;
				case 2:
					navigator3.gameObject.SetActive(true);
					navigator3.isActive = true;
					break;
				}
				DefaultChildView = -1;
			}

			// Each tween's completion starts the opposite one, so the arrows bob 5 units up and
			// down in 0.3 s legs with no end; starting them in opposite directions keeps them out
			// of phase.
			_MoveUp(ui_dir_up);
			_MoveDown(ui_dir_down);

			//取消按钮触点
			if(ui_touch_cancel != null){
				EventTriggerListener.Get(ui_touch_cancel).onClick = delegate(GameObject o){
					onKeyDown(KeyCode.Escape);
				};
			}
			if(ui_touch_cancel2 != null){
				EventTriggerListener.Get(ui_touch_cancel2).onClick = delegate(GameObject o){
					onKeyDown(KeyCode.Escape);
				};
			}
			if(ui_touch_cancel3 != null){
				EventTriggerListener.Get(ui_touch_cancel3).onClick = delegate(GameObject o){
					onKeyDown(KeyCode.Escape);
				};
			}
			if(ui_touch_menu != null){
				EventTriggerListener.Get(ui_touch_menu).onClick = delegate(GameObject o){
					onKeyDown(KeyCode.Menu);
				};
			}


			EventTriggerListener.Get(ui_dir_up.gameObject).onClick = delegate(GameObject o){
				onKeyDown(KeyCode.UpArrow);
			};
			EventTriggerListener.Get(ui_dir_down.gameObject).onClick = delegate(GameObject o){
				onKeyDown(KeyCode.DownArrow);
			};
		}

		void OnDestroy(){
			if(onDestroyListener != null){
				onDestroyListener();
			}

			// The flag is cleared so a later close unloads only if asked again; the unload and GC
			// run from a 0.02 s timer rather than inside OnDestroy itself.
			if(bUnloadResOnDestroy){
				bUnloadResOnDestroy = false;
				new Util.Timer().setCallbackFunc (delegate(object o) {
					Resources.UnloadUnusedAssets();
					System.GC.Collect ();
				}).setInterval (0.02f).start ();
			}
		}

		/// <summary>
		/// Menu toggles the charge list whenever that view exists. While it is open, every other
		/// key goes to the subview. Otherwise keys go to the top navigator.
		/// </summary>
		public void onKeyDown(KeyCode keyCode) {
			if(keyCode == KeyCode.Menu && ui_chargeList_view != null){
				autoShowChargeList();
			}else if(ui_chargeList_view != null && ui_chargeList_view.activeSelf){
				onSubViewKeyEvent(keyCode);
			}else{
				if (navigator != null) {
					// The top navigator is inactive while a sub-page is open, so Escape here
					// leaves a sub-page, and its arrows are hidden first.
					if(!navigator.isActive && keyCode == KeyCode.Escape){//只剩导航的时候，取消键可以隐藏箭头
						setDirVisible();
					}
					navigator.navigate(keyCode);
				}
			}
		}

		void Update(){
			// Wheel motion is scaled by the thumb size, so a long list scrolls more rows per
			// notch; e.g. size 0.5 and axis 0.1 lower the value by 0.5.
			if(ui_chargeList_view != null && ui_chargeList_view.activeSelf && Input.GetAxis("Mouse ScrollWheel") != 0){
				m_Scrollbar.value -= Input.GetAxis("Mouse ScrollWheel") * 10 * m_Scrollbar.size;
			}
		}

		void _MoveDown(Transform tr){
			var v = tr.localPosition;
			v.y -= 5;
			tr.DOLocalMove(v, 0.3f).SetEase(Ease.InQuad).OnComplete(delegate{
				_MoveUp(tr);
			});
		}
		void _MoveUp(Transform tr){
			var v = tr.localPosition;
			v.y += 5;
			tr.DOLocalMove(v, 0.3f).SetEase(Ease.InQuad).OnComplete(delegate{
				_MoveDown(tr);
			});
		}


		/// <summary>
		/// Config sections "bar", "tools" and "activity" feed navigator1, 2 and 3. A missing,
		/// non-array or empty section nulls slots 0, 1 or 2 of navigator.navigators, which the
		/// tab's activate handler reports as sold out. No config at all nulls the whole array,
		/// reported as no goods.
		/// </summary>
		void initMallInfo(){
			if(PConfigs.getInstance().getMallConfig() != null){
				var mc = PConfigs.getInstance().getMallConfig();
				ICollection<string> keys = mc.Keys;
				if(keys.Contains("bar")){
					var bc = mc["bar"];
					if(!bc.IsArray || bc.Count == 0){
						navigator.navigators[0] = null;
					}else{
						// Entries past the number of button slots are ignored; e.g. 8 slots and 5
						// entries give max 5.
						int max = System.Math.Min(navigator1.singleSelect.list.Length,bc.Count);
						var arl = new List<ButtonSwap>();
						var saBtns = navigator1.singleSelect.list;
						for(int i=0;i<max;i++){
							var bg = saBtns[i].gameObject;
							var ic = bg.GetComponent<Mall98Items>();
							if(ic == null){
								bg.SetActive(false);
								continue;
							}
							var jd = bc[i];
							ICollection<string> keys_btns = jd.Keys;
							//只有三个字段都正确才进行数据初始化
							if(!keys_btns.Contains("rmb") || !keys_btns.Contains("chargingPoint") || !keys_btns.Contains("ui_params")){
								bg.SetActive(false);
								continue;
							}
							// LitJson's explicit casts throw InvalidCastException when the stored
							// type differs, e.g. rmb given as a string.
							int amount_rmb = (int)jd["rmb"];
							string id = (string)jd["chargingPoint"];
							var uiparmas = jd["ui_params"];
							ICollection<string> keys_ui_params = uiparmas.Keys;
							//是否启用
							if(keys_ui_params.Contains("enable") && (bool)uiparmas["enable"] == false){
								bg.SetActive(false);
								continue;
							}
							string name = string.Empty;
							if(jd.Keys.Contains("name")){
								name = (string)jd["name"];
							}
							string cost = string.Empty;
							string sale = string.Empty;
							if(keys_ui_params.Contains("cost")){
								cost = (string)uiparmas["cost"];
							}
							if(keys_ui_params.Contains("sale")){
								sale = (string)uiparmas["sale"];
							}
							ic.init(amount_rmb, id, cost, sale, name);
							arl.Add(saBtns[i]);
						}
						// Lays the kept buttons out at most four per row: 6 items pass (6, 4, 2),
						// 3 items pass (3, 3, 1), and 0 items pass (0, 0, 1) since -1/4 truncates
						// to 0.
						navigator1.setKeyMap (new KeyMap (arl.Count, arl.Count>4?4:arl.Count, (arl.Count-1)/4+1));
						navigator1.singleSelect.list = arl.ToArray();
						// Slots from max up to index 7 are hidden, so buttons with no config entry
						// never show.
						for(int i=max;i<8;i++){
							var bg = saBtns[i].gameObject;
							bg.SetActive(false);
						}
					}
				}else if(navigator.navigators != null){
					navigator.navigators[0] = null;
				}

				// Same steps as the bar section, but for MallCardItems and with an image field
				// instead of sale.
				if(keys.Contains("tools")){
					var bc = mc["tools"];
					if(!bc.IsArray || bc.Count == 0){
						navigator.navigators[1] = null;
					}else{
						int max = System.Math.Min(navigator2.singleSelect.list.Length,bc.Count);
						var arl = new List<ButtonSwap>();
						var saBtns = navigator2.singleSelect.list;
						for(int i=0;i<max;i++){
							var bg = saBtns[i].gameObject;
							var ic = bg.GetComponent<MallCardItems>();
							if(ic == null){
								bg.SetActive(false);
								continue;
							}
							var jd = bc[i];
							ICollection<string> keys_btns = jd.Keys;
							//只有三个字段都正确才进行数据初始化
							if(!keys_btns.Contains("rmb") || !keys_btns.Contains("chargingPoint") || !keys_btns.Contains("ui_params")){
								bg.SetActive(false);
								continue;
							}
							int amount_rmb = (int)jd["rmb"];
							string id = (string)jd["chargingPoint"];
							var uiparmas = jd["ui_params"];
							ICollection<string> keys_ui_params = uiparmas.Keys;
							//是否启用
							if(keys_ui_params.Contains("enable") && (bool)uiparmas["enable"] == false){
								bg.SetActive(false);
								continue;
							}
							string name = string.Empty;
							if(jd.Keys.Contains("name")){
								name = (string)jd["name"];
							}
							string cost = string.Empty;
							string image = string.Empty;
							if(keys_ui_params.Contains("cost")){
								cost = (string)uiparmas["cost"];
							}
							if(keys_ui_params.Contains("image")){
								image = (string)uiparmas["image"];
							}
							ic.init(amount_rmb, id, cost, image, name);
							arl.Add(saBtns[i]);
						}
						navigator2.setKeyMap (new KeyMap (arl.Count, arl.Count>4?4:arl.Count, (arl.Count-1)/4+1));
						navigator2.singleSelect.list = arl.ToArray();
						for(int i=max;i<8;i++){
							var bg = saBtns[i].gameObject;
							bg.SetActive(false);
						}
					}
				}else if(navigator.navigators != null){
					navigator.navigators[1] = null;
				}

				// Same steps as the tools section, applied to navigator3 and its activity panel.
				if(keys.Contains("activity")){
					var bc = mc["activity"];
					if(!bc.IsArray || bc.Count == 0){
						navigator.navigators[2] = null;
					}else{
						int max = System.Math.Min(navigator3.singleSelect.list.Length,bc.Count);
						var arl = new List<ButtonSwap>();
						var saBtns = navigator3.singleSelect.list;
						for(int i=0;i<max;i++){
							var bg = saBtns[i].gameObject;
							var ic = bg.GetComponent<MallCardItems>();
							if(ic == null){
								bg.SetActive(false);
								continue;
							}
							var jd = bc[i];
							ICollection<string> keys_btns = jd.Keys;
							//只有三个字段都正确才进行数据初始化
							if(!keys_btns.Contains("rmb") || !keys_btns.Contains("chargingPoint") || !keys_btns.Contains("ui_params")){
								bg.SetActive(false);
								continue;
							}
							int amount_rmb = (int)jd["rmb"];
							string id = (string)jd["chargingPoint"];
							var uiparmas = jd["ui_params"];
							ICollection<string> keys_ui_params = uiparmas.Keys;
							//是否启用
							if(keys_ui_params.Contains("enable") && (bool)uiparmas["enable"] == false){
								bg.SetActive(false);
								continue;
							}
							string name = string.Empty;
							if(jd.Keys.Contains("name")){
								name = (string)jd["name"];
							}
							string cost = string.Empty;
							string image = string.Empty;
							if(keys_ui_params.Contains("cost")){
								cost = (string)uiparmas["cost"];
							}
							if(keys_ui_params.Contains("image")){
								image = (string)uiparmas["image"];
							}
							ic.init(amount_rmb, id, cost, image, name);
							arl.Add(saBtns[i]);
						}
						navigator3.setKeyMap (new KeyMap (arl.Count, arl.Count>4?4:arl.Count, (arl.Count-1)/4+1));
						navigator3.singleSelect.list = arl.ToArray();
						for(int i=max;i<8;i++){
							var bg = saBtns[i].gameObject;
							bg.SetActive(false);
						}
					}
				}else if(navigator.navigators != null){
					navigator.navigators[2] = null;
				}
			}else{
				navigator.navigators = null;
			}
		}

		void initNavigator() {
			// Exiting the top-level menu closes the whole mall.
			navigator.exitAction = delegate {
				hide();
			};
			int count = navigator.singleSelect.list.Length;
			navigator.initDelegates(count);
			for (int i=0;i<count;i++)
			{  
				// A fresh copy per pass is needed because the delegates capture it; capturing i
				// itself would give every delegate the final loop value.
				int index = i;
				navigator.setNavigatorHover (index, delegate {
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator.setNavigatorActive (index, delegate {
					if(navigator.navigators == null){
						DialogGlobal.toast("暂无商品，请明天再来吧！");
						return;
					}
					if(navigator.navigators[index] == null){
						DialogGlobal.toast("商品已售罄，明天再来吧！");
						return;
					}

					// Only the tools and activity tabs scroll, and more than four items means a
					// second row, so only the down arrow is shown on entry.
					if(index > 0 && navigator.navigators[index].singleSelect.list.Length > 4){
						setDirVisible(true,false);
					}
				});
				ButtonSwap bs = navigator.singleSelect.list[i];
				// A click first moves the cursor to the clicked button if needed, so the following
				// Return activates that button rather than the previous one.
				EventTriggerListener.Get(bs.gameObject).onClick = delegate(GameObject o){
					if(index != navigator.getSelectIndex()){
						navigator.switchSub(index);
					}
					onKeyDown(KeyCode.Return);

				};
			}
		}

		void initNavigator1() {
			if(navigator1.singleSelect.list == null){
				return;
			}
			int count = navigator1.singleSelect.list.Length;
			// With fewer than four items the cursor starts on the last one; e.g. 3 items start it
			// at index 2.
			if(count < 4){
				navigator1.defaultCursor = count - 1;
			}
			navigator1.initDelegates(count);
			for (int i=0;i<count;i++)
			{  
				int index = i;
				navigator1.setNavigatorHover (index, delegate {
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator1.setNavigatorActive (index, delegate {
					AudioManager.getInstance().playSound("sound/确认1");
					on98ItemClicked(index);
				});
				ButtonSwap bs = navigator1.singleSelect.list[i];
				EventTriggerListener.Get(bs.gameObject).onClick = delegate(GameObject o){
					if(index != navigator1.getSelectIndex()){
						navigator1.switchSub(index);
					}
					onKeyDown(KeyCode.Return);
				};
			}
		}

		void initNavigator2() {
			if(navigator2.singleSelect.list == null){
				return;
			}
			int count = navigator2.singleSelect.list.Length;
			navigator2.initDelegates(count);
			for (int i=0;i<count;i++)
			{  
				int index = i;
				navigator2.setNavigatorHover (index, delegate {
					AudioManager.getInstance().playSound("sound/光标移动界面");
					// Hovering also scrolls the tool panel to the hovered item's row.
					updateNavigator2View(index);
				});
				navigator2.setNavigatorActive (index, delegate {
					AudioManager.getInstance().playSound("sound/确认1");
					onToolTiemClicked(index);
				});
				ButtonSwap bs = navigator2.singleSelect.list[i];
				EventTriggerListener.Get(bs.gameObject).onClick = delegate(GameObject o){
					if(index != navigator2.getSelectIndex()){
						navigator2.switchSub(index);
					}
					onKeyDown(KeyCode.Return);
				};
			}
		}

		void initNavigator3() {
			if(navigator3.singleSelect.list == null){
				return;
			}
			int count = navigator3.singleSelect.list.Length;
			navigator3.initDelegates(count);
			for (int i=0;i<count;i++)
			{  
				int index = i;
				navigator3.setNavigatorHover (index, delegate {
					AudioManager.getInstance().playSound("sound/光标移动界面");
					updateNavigator3View(index);
				});
				navigator3.setNavigatorActive (index, delegate {
					AudioManager.getInstance().playSound("sound/确认1");
					onActivityTiemClicked(index);
				});
				ButtonSwap bs = navigator3.singleSelect.list[i];
				EventTriggerListener.Get(bs.gameObject).onClick = delegate(GameObject o){
					if(index != navigator3.getSelectIndex()){
						navigator3.switchSub(index);
					}
					onKeyDown(KeyCode.Return);
				};
			}
		}

		/// <summary>
		/// Reads the values stored on the button by initMallInfo. Clearing m_chargeList makes the
		/// next opening of the charge list fetch it again instead of using the cache.
		/// </summary>
		void on98ItemClicked(int index){
			var _btns = navigator1.singleSelect.list;
			var btn = _btns[index];
			var ic = btn.gameObject.GetComponent<Mall98Items>();
			if(ic != null){
				int amount = ic.amount;
				string id = ic.itemId;
				string id_name = ic.itemName;
				Debug.Log(string.Format("... 98 {0} {1} {2} ...",amount,id,id_name));
				m_chargeList = null;
				PayCenter.show(id.ToString(), amount.ToString(), DataGlobal.player.coolNum,id_name);
			}
		}

		void onToolTiemClicked(int index){
			var _btns = navigator2.singleSelect.list;
			var btn = _btns[index];
			var ic = btn.gameObject.GetComponent<MallCardItems>();
			if(ic != null){
				int amount = ic.amount;
				string id = ic.itemId;
				string id_name = ic.itemName;
				Debug.Log(string.Format("... tool {0} {1} {2} ...",amount,id,id_name));
				m_chargeList = null;
				PayCenter.show(id.ToString(), amount.ToString(), DataGlobal.player.coolNum,id_name);
			}		
		}

		void onActivityTiemClicked(int index){
			var _btns = navigator3.singleSelect.list;
			var btn = _btns[index];
			var ic = btn.gameObject.GetComponent<MallCardItems>();
			if(ic != null){
				int amount = ic.amount;
				string id = ic.itemId;
				string id_name = ic.itemName;
				Debug.Log(string.Format("... activity {0} {1} {2} ...",amount,id,id_name));
				m_chargeList = null;
				PayCenter.show(id.ToString(), amount.ToString(), DataGlobal.player.coolNum,id_name);
			}		
		}

		/// <summary>
		/// Parameter order is down then up; calling with no arguments hides both arrows.
		/// </summary>
		void setDirVisible(bool bShowD = false, bool bShowU = false){
			ui_dir_up.gameObject.SetActive(bShowU);
			ui_dir_down.gameObject.SetActive(bShowD);
		}

		/// <summary>
		/// Row currently scrolled into view on the tools and activity panels; the panels start on
		/// row 0.
		/// </summary>
		int curN2Row = 0;
		int curN3Row = 0;
		/// <summary>
		/// Row is index / 4, e.g. index 5 gives row 1 and y = originPos.y + posDy. Row 0 shows only
		/// the down arrow, row 1 only the up arrow, and other rows hide both. The activity version
		/// below reuses the tool panel's measured origin and row height.
		/// </summary>
		void updateNavigator2View(int index){
			var nRow = index / 4;
			if(curN2Row != nRow){
				curN2Row = nRow;
				var _y = originPos.y + posDy * nRow;
				ui_pannel_tool.DOLocalMoveY(_y,0.25f);
				setDirVisible(curN2Row == 0, curN2Row == 1);
			}
		}

		void updateNavigator3View(int index){
			var nRow = index / 4;
			if(curN3Row != nRow){
				curN3Row = nRow;
				var _y = originPos.y + posDy * nRow;
				ui_pannel_avtivity.DOLocalMoveY(_y,0.25f);
				setDirVisible(curN3Row == 0, curN3Row == 1);
			}
		}

		//static
		public static void show() {
			DialogGlobal.showMallScene();
		}

		/// <summary>
		/// The flag has to be set before hideMallScene so that OnDestroy sees it.
		/// </summary>
		public static void hide(bool bUnload = false) {
			bUnloadResOnDestroy = bUnload;
			DialogGlobal.hideMallScene ();
			AudioManager.getInstance().playSound("sound/返回1");
		}

		public void handleKey(){		
			// Only the first matching key is handled per call; a right mouse click counts as
			// Escape unless two or more touches are down.
			if (Keyboard.isKeyDownBack || ((Input.GetMouseButtonDown(1) && Input.touchCount < 2))) {
				onKeyDown(KeyCode.Escape);
			} else if (Keyboard.isKeyDownMenu) {
				onKeyDown(KeyCode.Menu);
			} else if (Keyboard.isKeyDownLeft) {
				onKeyDown(KeyCode.LeftArrow);
			} else if (Keyboard.isKeyDownRight) {
				onKeyDown(KeyCode.RightArrow);
			} else if (Keyboard.isKeyDownUp) {
				onKeyDown(KeyCode.UpArrow);
			} else if (Keyboard.isKeyDownDown) {
				onKeyDown(KeyCode.DownArrow);
			} else if (Keyboard.isKeyDownEnter) {
				onKeyDown(KeyCode.Return);
			}

		}

		//临时充值清单
		void autoShowChargeList(){
			if(ui_chargeList_view.activeSelf){
				AudioManager.getInstance ().playSound ("sound/取消1");
				ui_chargeList_view.SetActive(false);
			}else{
				AudioManager.getInstance().playSound("sound/确认1");
				ui_chargeList_view.SetActive(true);
				initChargeListInfo();
			}
		}

		/// <summary>
		/// Only Escape, Up and Down act while the charge list is open; other keys are dropped.
		/// </summary>
		void onSubViewKeyEvent(KeyCode keyCode){
			if(keyCode == KeyCode.Escape){
				autoShowChargeList();
			}else if(keyCode == KeyCode.UpArrow){
				onSubViewKeyUp();
			}else if(keyCode == KeyCode.DownArrow){
				onSubViewKeyDown();
			}
		}

		/// <summary>
		/// Set when keys move the list and change the scrollbar, so the value listener skips
		/// repositioning once and the running tween is not overridden.
		/// </summary>
		bool bOnScrollbarValueChdByKey = false;
		JsonData m_chargeList;
		/// <summary>
		/// Resets the content to the top and keeps the first child as the template for extra rows.
		/// The list is then filled from the cache, or fetched with a loading indicator.
		/// </summary>
		void initChargeListInfo(){
			//初始化列表位置
			m_chargeList_info.localPosition = Vector3.zero;
			//预制选项图标
			if(m_sub_base_item == null){
				m_sub_base_item = m_chargeList_info.GetChild(0);
			}
			//初始化滚动
			if(scrollBarDy == -1){
				var grid = m_chargeList_info.GetComponent<GridLayoutGroup>();
				if(grid != null){
					scrollBarDy = grid.cellSize.y + grid.spacing.y;
					Debug.Log("initChargeListInfo init scrollBarDy:" + scrollBarDy);
				}
			}
			if(m_chargeList == null){
				DialogGlobal.showLoading ();
				NetEvent.getChargeList(delegate(JsonData jdata) {
					DialogGlobal.hideLoading();
					setChargeList(jdata);
				}, 1);
			}else{
				setChargeList(m_chargeList);
			}
		}
		/// <summary>
		/// Caches the list, even null, then reuses existing child rows, hides spare ones and clones
		/// the template for the rest. index counts rows actually filled.
		/// </summary>
		void setChargeList(JsonData list){
			m_chargeList = list;
			if(list == null || list.Count == 0){
				m_chargeList_info.gameObject.SetActive(false);
				m_Scrollbar.size = 1;
			}else{
				m_chargeList_info.gameObject.SetActive(true);
				int index = 0;
				int childs = m_chargeList_info.childCount;
				//设置已有的子对象
				for(int i=0, iL=System.Math.Min(childs, list.Count);i<iL;i++){
					var ci = m_chargeList_info.GetChild(i).GetComponent<ChargeListInfo>();
					if(ci != null){
						m_chargeList_info.GetChild(i).gameObject.SetActive(true);
						var jd = list[index++];
						ci.init(jd);
					}else{
						m_chargeList_info.GetChild(i).gameObject.SetActive(false);
					}
				}
				//尾部多出的对象隐藏
				for(int i=list.Count;i<childs;i++){
					m_chargeList_info.GetChild(i).gameObject.SetActive(false);
				}
				//按需增加对象
				for(int len=list.Count,i=childs;i<len;i++){
					var cinfo = Instantiate(m_sub_base_item);
					cinfo.SetParent(m_sub_base_item.parent);
					cinfo.localScale = m_sub_base_item.localScale;
					cinfo.gameObject.SetActive(true);
					var ci = cinfo.GetComponent<ChargeListInfo>();
					if(ci != null){
						m_chargeList_info.GetChild(i).gameObject.SetActive(true);
						var jd = list[index++];
						ci.init(jd);
					}else{
						m_chargeList_info.GetChild(i).gameObject.SetActive(false);
					}
				}

				//刷新滚动条
				if(index > 9){
					m_Scrollbar.size = 9f / index;
					max_position_y = (index - 9) * scrollBarDy;
					m_Scrollbar.onValueChanged.RemoveAllListeners();
					m_Scrollbar.onValueChanged.AddListener(delegate(float v){
						if(m_Scrollbar.size == 1){
							return;
						}
						if(bOnScrollbarValueChdByKey){
							bOnScrollbarValueChdByKey = false;
						}else{
							var _y = v * max_position_y;
							m_chargeList_info.localPosition = new Vector3(m_chargeList_info.localPosition.x,_y,0);
						}
					});
				}else{
					m_Scrollbar.size = 1;
					max_position_y = 0;
				}
			}
			//滚动条置顶
			m_Scrollbar.value = 0;
		}
		void onSubViewKeyDown(){
			// Scrolling down raises the content's y by one row. A step past max_position_y is
			// refused; e.g. at 120 with row 60 and max 180 the next step reaches 180 and the one
			// after is refused. When all rows fit, max is 0, so every step is refused.
			var movet_to_y = m_chargeList_info.localPosition.y + scrollBarDy;
			if(movet_to_y > max_position_y){
			}else{
				m_chargeList_info.DOLocalMoveY(movet_to_y,0.04f).SetEase(Ease.Linear);
				setScrollbarValue(movet_to_y/max_position_y);
			}
		}
		void onSubViewKeyUp(){
			// Refuses any step that would take the content above its top position of 0.
			var movet_to_y = m_chargeList_info.localPosition.y - scrollBarDy;
			if(movet_to_y < 0){
			}else{
				m_chargeList_info.DOLocalMoveY(movet_to_y,0.04f).SetEase(Ease.Linear);
				setScrollbarValue(movet_to_y/max_position_y);
			}
		}
		void setScrollbarValue(float v){
			// The flag is raised before the value changes so the listener fired by this change
			// skips moving the content.
			bOnScrollbarValueChdByKey = true;
			m_Scrollbar.value = v;
		}
	}
}
