/*
 * Runs a match-selection screen with four timed rooms and two advert tiles, and maps keyboard,
 * remote, mouse and touch input onto a six-slot navigator. Awake builds the key map and the
 * confirm handlers. Start hooks the manager's timer and socket listeners, requests room data and
 * subscribes to player balance changes. onSocketEvent stores each room's server time, cost, prize
 * and next start. onTimer turns these into the time remaining in a two-hour window, which sets the
 * icons and labels and triggers a list refresh every eight seconds. Confirming a room checks the
 * same remaining time and either opens the entry dialog or shows a toast; an accepted dialog sends
 * the entry request through doEnter.
 */
using System;
using System.Collections;
using com.garvenix.texas.ui.scene;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.net;
using UnityEngine.UI;
using UnityEngine;

namespace com.garvenix.texas.ui.entity{

	public class HappySelectScene : MonoBehaviour {

		//类型
		public enum RoomState{
				OPEN = 0,
				CLOSE = 1,
				DOUBLE = 2,
				WAIT = 3

		}

		//界面
		public Navigator navigator;
		/// <summary>
		/// Entry i shows room i: it matches navigator slot i and item i of the server list.
		/// </summary>
		public HappyRoomList[] roomLists;//第一个选项的列表
		public Text dialogText; //对话
		public Transform roomList;//房间列表
		public Transform loading ; //加载
		public Transform x1,x2,x3; //倍数
		public Transform textX1 ; // x1的介绍
		public Transform textEnterOK; //报名成功
		/// <summary>
		/// Starts true and is cleared only by onSocketEvent; while it is true, room confirms are
		/// ignored and onTimer skips the countdown pass.
		/// </summary>
		private bool isLoading = true;
		/// <summary>
		/// When true, onTimer returns at once and skips both the countdowns and the list refresh.
		/// </summary>
		private bool isEntering = false;

		public GameObject ui_rule_view;

		public Text ui_coins;
		public Text ui_bean;

		//变量
		private float lastTime = 0;
		/// <summary>
		/// Time of the last getList call; onTimer asks again once roomListUpdateInterval seconds
		/// have passed since it, and only while it is above zero.
		/// </summary>
		private float lastRoomListTime = 0;
		/// <summary>
		/// Whole-second Time.fixedTime stamp of the last server update; countdowns add the seconds
		/// elapsed since it, in milliseconds, to each room's server time.
		/// </summary>
		private int updateTime = 0;
		/// <summary>
		/// Set after the first onSocketEvent, so later updates refresh only the times and next
		/// start, not the static labels.
		/// </summary>
		private bool init = false;
		private const float updateInterval = 1.0f; //定时刷新时间
		private const float roomListUpdateInterval = 8.0f; //房间信息刷新时间
		/// <summary>
		/// Per-room server "time" value in milliseconds; it is -1 until data arrives, and any value
		/// of 0 or less is treated as not started.
		/// </summary>
		private long[] counts ={ -1,-1,-1,-1 };
		/// <summary>
		/// Next-start text per room, shown while a room is outside its window; it is replaced from
		/// the server's "next" field.
		/// </summary>
		private string[] nextTime = {
			"00-00 00:00","00-00 00:00","00-00 00:00","00-00 00:00"
		};
		private bool isShowDialog = false;
		private int selectType ;
		private int selectIndex ;
		private int selectMulti = 1;
		private string[] costStrings = {
			"","","","",
		};
		private string[] gotStrings = {
			"","","","",
		};
		/// <summary>
		/// Entry cost and prize chips per room, filled by onSocketEvent and passed to
		/// EnterRoomDialog.
		/// </summary>
		private long[] costs = new long[4];
		private long[] gots = new long[4];
		private bool isInit = false;

		//触屏按钮
		public GameObject ui_touch_menu;
		public GameObject ui_touch_cancel;
		public GameObject ui_touch_sub_cancel;
		public GameObject ui_touch_sub_outside;
		public Action  onDestroyListener;
		/// <summary>
		/// Handle returned by addOnUserInfoListener in Start; OnDestroy needs it to unsubscribe.
		/// </summary>
		private ulong uHandler;

		static int CMD = 4;
		void Awake(){
			// The room list stays hidden and the loading indicator stays shown until onTimer sees
			// isInit, which the first server data sets.
			roomList.gameObject.SetActive(false);
			init = false;



			navigator.exitAction = delegate {
				HappySelectManager.getInstance().hide();
			};

			// Slots 0–3 are rooms in a left/right ring, with 3 wrapping to 0. Up or down goes from
			// rooms 0–1 to advert 4 and from rooms 2–3 to advert 5. The two adverts swap sideways
			// and go back to room 0 or 2 vertically.
			Hashtable targetMap = new Hashtable();
			Hashtable map0 = new Hashtable();
			map0.Add("left", "3");
			map0.Add("right","1");
			map0.Add("up","4");
			map0.Add("down","4");
			targetMap.Add("0",map0);

			Hashtable map1 = new Hashtable();
			map1.Add("left","0");
			map1.Add("right","2");
			map1.Add("up","4");
			map1.Add("down","4");
			targetMap.Add("1",map1);
		
			Hashtable map2 = new Hashtable();
			map2.Add("left","1");
			map2.Add("right","3");
			map2.Add("up","5");
			map2.Add("down","5");
			targetMap.Add("2",map2);

			Hashtable map3 = new Hashtable();
			map3.Add("left","2");
			map3.Add("right","0");
			map3.Add("up","5");
			map3.Add("down","5");
			targetMap.Add("3",map3);

			Hashtable map4 = new Hashtable();
			map4.Add("left","5");
			map4.Add("right","5");
			map4.Add("up","0");
			map4.Add("down","0");
			targetMap.Add("4",map4);

			Hashtable map5 = new Hashtable();
			map5.Add("left","4");
			map5.Add("right","4");
			map5.Add("up","2");
			map5.Add("down","2");
			targetMap.Add("5",map5);


			KeyMap keyMap = new KeyMap(targetMap);
			navigator.setKeyMap(keyMap);

			isLoading = true;
			loading.gameObject.SetActive(true);

			// Copying i into z gives each closure its own slot index.
			navigator.initDelegates(6);
			for(int i=0;i<6;i++){
				int z = i;
				navigator.setNavigatorHover(z, delegate{
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});		
			}

			//现场赛窗口选择
			int[] types ={ 301 ,302,303,304 };
			int[] indexs = { 0, 1, 2, 3 };
			int[] chs = { 1, 2, 3 };
			// Rooms 0–3 map to match types 301–304, which doEnter sends as the request's x value.
			for(int i=0;i< 4; i++){
				int z = i; //索引
				int type =types[z]; //类型
				navigator.setNavigatorActive(z, delegate{
					if(!isLoading){
						AudioManager.getInstance().playSound("sound/确认1");

						long time = counts[z];
						// Example: counts 3,000,000 ms plus 600 s since updateTime gives 3,600,000
						// ms elapsed, leaving 3,600,000 of the 7,200,000 ms window, which is
						// exactly 60 minutes.
						time = time + Convert.ToInt64(Time.fixedTime - updateTime)*1000;
						// This test uses the raw server value, so a room with no data or a zero
						// value shows the not-started toast whatever the local time.
						if(counts[z] <= 0 ){
							DialogGlobal.toast("暂未开赛",false,3);
							return;
						}

						time = (long)7200 *1000 - time; //剩余时间

						UnityEngine.Debug.Log(time);
						selectType = type;
						selectIndex = z;
						// Entry is allowed only while at least 10 minutes remain.
						if(time >= 10*60*1000 ){
						//大于10分钟
						//小于1小时 双倍积分赛
						EnterRoomDialog.GameType gameType = EnterRoomDialog.GameType.Happy01;
						if(z == 1){
							gameType = EnterRoomDialog.GameType.Happy02;
						}else if(z == 2){
							gameType = EnterRoomDialog.GameType.Happy03;
						}else if(z == 3){
							gameType = EnterRoomDialog.GameType.Happy04;
						}

						// Up to 60 minutes left passes true to the dialog, the double-score case;
						// more time passes false. In both cases any result not named "cancel"
						// enters with the chosen ratio as the bet.
						if(time <= 60*60*1000){
							EnterRoomDialog.show(gameType,costs[z],gots[z],true,delegate(Hashtable hs) {

								string name = hs["name"].ToString();
								if(name.CompareTo("cancel") !=0){
									string _type =hs["type"].ToString();
									int ratio = Convert.ToInt16(hs["ratio"]);
									// selectType was set just before the dialog opened, so it
									// holds this room's type.
									doEnter(selectType, ratio );
								}else{
									//nothing to do
								}

							});
						}else{
							//否则 提示类型
							EnterRoomDialog.show(gameType,costs[z],gots[z],false,delegate(Hashtable hs) {
								
								string name = hs["name"].ToString();
								if(name.CompareTo("cancel") !=0){
									string _type =hs["type"].ToString();
									int ratio = Convert.ToInt16(hs["ratio"]);
									doEnter(selectType, ratio );
								}else{
									//nothing to do
								}
							});
						}
			

						}else{
							//小于10分钟
							if(time <= 0  ){
								// Remaining time of zero or less shows the not-started toast;
								// between 0 and 10 minutes it shows that registration has stopped.
								DialogGlobal.toast("暂未开赛", false,3); //未开启
							}else{
								DialogGlobal.toast("停止报名", false,3); //停止报名
							}
							
						}

					}

				});

				ButtonSwap btn = navigator.singleSelect.list[z];
				// A mouse click selects this room if needed, then reuses the Return key path, so
				// clicks and keys behave the same.
				EventTriggerListener.Get(btn.gameObject).onClick = delegate(GameObject o) {
					if(z != navigator.getSelectIndex()){
					
						navigator.switchSub(z);

					}
					onKeyDown(KeyCode.Return);
				};
				

			}//endfor



			//2个广告选项
			navigator.setNavigatorActive(4,delegate {
				// Slots 4 and 5 hold advert tiles; confirming one calls the tile's AdvertItem
				// click.
				ButtonSwap btn = navigator.singleSelect.list[4];
				btn.gameObject.GetComponent<AdvertItem>().OnClick();
			});
			navigator.setNavigatorActive(5,delegate {
				ButtonSwap btn = navigator.singleSelect.list[5];
				btn.gameObject.GetComponent<AdvertItem>().OnClick();
			});

			//鼠标点击事件
			ButtonSwap btn4 = navigator.singleSelect.list[4];
			// Advert clicks also select the slot first and then go through Return, like the room
			// tiles.
			EventTriggerListener.Get(btn4.gameObject).onClick = delegate(GameObject o) {
				if(4 != navigator.getSelectIndex()){
					navigator.switchSub(4);
				}
				onKeyDown(KeyCode.Return);

			};
			ButtonSwap btn5 = navigator.singleSelect.list[5];
			EventTriggerListener.Get(btn5.gameObject).onClick = delegate(GameObject o) {
				if(5 != navigator.getSelectIndex()){
					navigator.switchSub(5);
				}
				onKeyDown(KeyCode.Return);
			};

		}

		protected void OnDestroy(){

			//释放各个事件的指针
			HappySelectManager.getInstance().onTimerListener = null;
			// Detaching the manager callbacks stops timer ticks and socket data from reaching this
			// object once it is destroyed.
			HappySelectManager.getInstance().onSocketListener = null;
			DataGlobal.player.removeOnUserInfoListener(uHandler);
			if(onDestroyListener != null)
					onDestroyListener();
		}

		void Start () {
			// onTimer and onSocketEvent are fed by the manager; cached data in
			// DataGlobal.happyDataList is replayed at once so the screen fills before the new list
			// reply arrives.
			HappySelectManager.getInstance().onTimerListener = onTimer;
			HappySelectManager.getInstance().onSocketListener = onSocketEvent;
			//更新数据1
			getList();
			if(DataGlobal.happyDataList != null){
				//数据2
				onSocketEvent(DataGlobal.happyDataList);
			}
			//设置规则
			if(ui_rule_view  != null){
				ui_rule_view.SetActive(false);
			}

			if(ui_bean != null){
				ui_bean.text = Util.formatChips(DataGlobal.player.bean);
			}

			if(ui_coins != null){
				ui_coins.text = Util.formatChips(DataGlobal.player.coins);
			}

			//设置当前个人数据监听
			uHandler = DataGlobal.player.addOnUserInfoListener(onUserInfoUpdated);

			// Optional touch buttons map to F1 and Escape, so touch input goes through the same
			// onKeyDown logic.
			if(ui_touch_menu != null){
				EventTriggerListener.Get(ui_touch_menu).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.F1);
				};
			}

			if(ui_touch_cancel != null){
				EventTriggerListener.Get(ui_touch_cancel).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.Escape);
				};
			}

			if(ui_touch_sub_cancel != null){
				EventTriggerListener.Get(ui_touch_sub_cancel).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.Escape);
				};
			}

			if(ui_touch_sub_outside != null){
				EventTriggerListener.Get(ui_touch_sub_outside).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.Escape);
				};
			}

		}


		/// <summary>
		/// Only the labels whose keys appear in the update table are refreshed, and both read the
		/// current player values.
		/// </summary>
		void onUserInfoUpdated(Hashtable data){
			if(data.ContainsKey("bean")){
				if(ui_bean != null){
					ui_bean.text = Util.formatChips(DataGlobal.player.bean);
				}
			}

			
			if(data.ContainsKey("coins")){
				if(ui_coins != null){
					ui_coins.text = Util.formatChips(DataGlobal.player.coins);
				}
			}
		}

		void Update () {
		}

		//每秒钟
		public void onTimer(){
			if(isEntering){
				return;
			}

			//倒计时
			if(!isLoading){
				// Each room's remaining time is recomputed from counts the same way as on confirm.
				for(int i = 0; i< 4; i++){
					
					long time = counts[i];
					time = time + Convert.ToInt64(Time.fixedTime - updateTime)*1000;
					HappyRoomList data = roomLists[i];
					HappyRoomList item = roomLists[i];
					time = (long)7200 *1000 - time; //剩余时间
					// Inside the window, under 10 minutes shows CLOSE, up to 60 minutes shows
					// DOUBLE, and more shows OPEN. Example: 30 minutes left gives DOUBLE with the
					// in-progress text and the open state visible.
					if(counts[i] > 0 && time >= 0 && time < 7200 * 1000){
						//2小时时间

						if(time< 10*60 *1000){
							//开赛前的10分钟
							setRoomIcon(i,RoomState.CLOSE);
						}else if(time <= 60*60* 1000){
							setRoomIcon(i,RoomState.DOUBLE);
						}else{
							setRoomIcon(i,RoomState.OPEN);
						}

						if(time < 10*60 *1000){
							//报名即将结束
							item.time.text = "即将结束：" + Util.formatTime(time);
							item.stateOpen.gameObject.SetActive(false);
						}else{
							item.time.text = "进行中：" + Util.formatTime(time);
							item.stateOpen.gameObject.SetActive(true);
						}

					}else{

						// No data, or a remaining time outside the 0–2 hour window, shows the next
						// start time with CLOSE.
						item.time.text = "开启时间：" + nextTime[i];
						setRoomIcon(i,RoomState.CLOSE);
						item.stateOpen.gameObject.SetActive(false);
					}

				}//for

				// The list is revealed only after data has arrived; until then the loading
				// indicator stays.
				if(isInit){
					roomList.gameObject.SetActive(true);
					loading.gameObject.SetActive(false);
				}

			}// if loading


			lastTime = Time.fixedTime;

			//更新房间列表
			if(lastRoomListTime >0  && Time.fixedTime >= lastRoomListTime + roomListUpdateInterval){
				getList();
			}
		}

		//接受服务器发来的数据时调用
		public void onSocketEvent(ArrayList lists){
			//此时计时器从0开始计算时间
			updateTime = Convert.ToInt32(Time.fixedTime);

			// Item i of the list fills room i, so the list must be no longer than roomLists; each
			// room's label uses a letter A–D.
			string[] ks = { "A", "B", "C", "D" };
			for(int i=0;i< lists.Count; i++){
				Hashtable map = lists[i] as Hashtable;

				// The blind label halves the server bet for the small blind, so bet 200 shows
				// 100/200 after formatting.
				HappyRoomList item = roomLists[i];
				//服务器重置数据时不需要更新item
				if(!init){
					//盲注数据更新
					item.bet.text = "盲注" + Util.formatChips(Convert.ToInt64(map["bet"])/2) + "/" + Util.formatChips(Convert.ToInt64(map["bet"])); 
					//更新在线人数
					item.count.text = "在线人数：" + map["nums"].ToString();
					//更新编号                            
					item.number.text = "第J" + ks[i]+ map["month"].ToString() + map["day"].ToString() + map["hours"].ToString() + "场";

					long chips = Convert.ToInt64(map["chips"]);
					string chipStr = Util.formatChips(chips);
					//金币和报名按钮
					long cost =Convert.ToInt64(map["cost"]);
					string costStr = Util.formatChips(cost);

					costs[i] = cost;
					gots[i] = chips;
					costStrings[i] = Util.formatChips(cost);
					gotStrings[i] = chipStr;
					//对话框
					item.time.text = "-";
					item.cost.text = costStr;
					setRoomIcon(i,RoomState.CLOSE);

				}

				// The time and next start are updated on every call, even after init.
				long time = Convert.ToInt64(map["time"]);
				counts[i] = time;
				//下期比赛时间
				nextTime[i] = map["next"].ToString(); 

			}//for
			// init stops label rewrites, isLoading enables confirms and countdowns, and isInit
			// lets onTimer reveal the list.
			init = true;
			isLoading = false; //数据更新完毕

			isInit = true;
		}

		//进行按键操作
		public void onKeyDown(KeyCode keyCode){
		

			// F1 only opens the rule view; it does nothing if the view is already open.
			if(keyCode == KeyCode.F1){
				//显示规则
				if(ui_rule_view != null && !ui_rule_view.activeSelf){
					ui_rule_view.SetActive(true);
				}
			}else{
				// While the rule view is open it absorbs every key, and only Return or Escape
				// closes it.
				if(ui_rule_view != null && ui_rule_view.activeSelf){
					if(keyCode == KeyCode.Return || keyCode == KeyCode.Escape){
						ui_rule_view.SetActive(false);
					}
				
				}else{
				
					// Otherwise keys go to the navigator, or, when the navigator is hidden, Escape
					// exits through exitAction.
					if(navigator != null && navigator.gameObject.activeSelf){
						navigator.navigate(keyCode);
					}else{
						if(keyCode == KeyCode.Escape){
							//退出界面
							navigator.exitAction();
						}
					}
				}
			}
		}

		//控制
		public void handleKey(){
			// && binds tighter than ||, so Escape fires on the back key, or on a right mouse press
			// with fewer than two touches. The checks are exclusive, so only one key is sent per
			// call, in this priority.
			if(Keyboard.isKeyDownBack || Input.GetMouseButtonDown(1) && Input.touchCount < 2){
				onKeyDown(KeyCode.Escape);
			}else if(Keyboard.isKeyDownMenu){
				onKeyDown(KeyCode.F1);
			}else if(Keyboard.isKeyDownLeft){
				onKeyDown(KeyCode.LeftArrow);
			}else if(Keyboard.isKeyDownRight){
				onKeyDown(KeyCode.RightArrow);
			}else if(Keyboard.isKeyDownUp){
				onKeyDown(KeyCode.UpArrow);
			}else if(Keyboard.isKeyDownDown){
				onKeyDown(KeyCode.DownArrow);
			}else if(Keyboard.isKeyDownEnter){
				onKeyDown(KeyCode.Return);
			}

		}

	


		//发送点击赛事的请求
		private void doEnter(int type,int bet = 1){
		


			// Key events on the current scene are locked before sending. The request carries c 0,
			// the match type x (301–304) and the bet b, which is the dialog's ratio, as SYSTEM
			// command 6.
			BaseScene.CurScene.keyEventLock = true;

			Debug.Log("Do Enter");
			//更新数据
			DataGlobal.queueTable.clear();
			Hashtable request = new Hashtable();
			request.Add("c",0);
			request.Add("x",type);
			//注意双倍赛类型
			request.Add("b", bet);
			SocketGlobal.sendData(CMDType.SYSTEM, 6, request);
		
		}

		//获取所有数量的接口
		public static void getListAll(){
			
			// Sends the same SYSTEM command 8 as getList but does not stamp lastRoomListTime, so
			// it does not move the eight-second refresh.
			SocketGlobal.sendData(CMDType.SYSTEM,8,null);
		}
		//获取所有数量的接口
		private void getList(){
			// Stamping the time first starts the interval that onTimer waits out before the next
			// request.
			lastRoomListTime = Time.fixedTime;
			SocketGlobal.sendData(CMDType.SYSTEM,8,null);
		}

		/// <summary>
		/// DOUBLE shows both the open and double icons; WAIT matches no branch, so it leaves the
		/// icons unchanged.
		/// </summary>
		private void setRoomIcon(int index,RoomState state){
			HappyRoomList list = roomLists[index];
			if(state == RoomState.OPEN){
				list.iconOpen.gameObject.SetActive(true);
				list.iconClose.gameObject.SetActive(false);
				list.iconDouble.gameObject.SetActive(false);
			}else if(state == RoomState.CLOSE){
				list.iconOpen.gameObject.SetActive(false);
				list.iconClose.gameObject.SetActive(true);
				list.iconDouble.gameObject.SetActive(false);
			}else if(state == RoomState.DOUBLE){
				list.iconOpen.gameObject.SetActive(true);
				list.iconClose.gameObject.SetActive(false);
				list.iconDouble.gameObject.SetActive(true);
			}

		}

	}


}
