/*
 * Runs the lobby scene: it fills the balance, VIP and avatar widgets from the shared player data,
 * builds keyboard and remote navigation for a 14-button main menu and two modal navigators (exit
 * prompt and relief dialog), and routes server replies through handleData. Start either shows the
 * first-login tutorial prompt or runs the deferred entry routine, which may reopen a sub-screen
 * named by the static onEnterEvent or by DataGlobal.lastHallIndex. onTimer watches
 * DataGlobal.isDisconnected, drives reconnection, and resends LOGIN once the socket is back. Room
 * entry, relief claims and room-list requests are sent as SYSTEM socket commands, and their
 * replies come back through handleData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using com.garvenix.texas.net;
using DG.Tweening;
using com.garvenix.texas.sdk;
using AssetBundles;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.scene
{
	/// <summary>
	/// Instance fields are reset each time the hall loads, but the static flags (onEnterEvent,
	/// bKeyEventEnable, bShowedNewPlayerDialog, bLoadTable, funcOnLoginEvent) keep their values
	/// across scene changes for the life of the process.
	/// </summary>
	public class HallScene : BaseScene
	{
	
		public Text debug;
	
		/*昵称,金币*/
		public Text ui_nick,ui_coins,ui_bean,ui_battleCoins,ui_bonus;
	
		/*头像*/
		public Image ui_avatar;
	
		/*VIP图标*/
		public Image ui_vip_icon;

		/*商城图片*/
		public Transform ui_shop_icon;

		/*快捷条*/
		public Transform ui_quick_bar;

		/*按钮选择器*/
		public Navigator navigator;
	
		/*模态窗口*/
		public Navigator navigator1,navigator2;
	
		/*左上角小红点图片*/
		public GameObject ui_newMailIcon,ui_newTaskIcon;
		
		/*外部传入登陆回调*/
		public static System.Action funcOnLoginEvent;

		/// <summary>
		/// Starts true. onTimer clears it when a disconnect is first seen and sets it again only
		/// after the re-login packet is sent. While it is false, the base timer and the mode
		/// managers' timers are not ticked.
		/// </summary>
		private bool bLogined=true;

		/// <summary>
		/// Handle returned by addOnUserInfoListener. OnDestroy needs it to unregister
		/// updateUserInfoFromPlayer.
		/// </summary>
		private ulong uHandler;

		public UnityEngine.UI.Image ui_avatar_frame;

		public UnityEngine.UI.Text ui_exit_coins_text;


		/*获取救济金相关*/
		public GameObject ui_relief_win1;
		
		/// <summary>
		/// Set by other code before the hall loads to reopen one sub-screen. extAction consumes it
		/// and resets it to null, so it acts only once.
		/// </summary>
		public static string onEnterEvent;

		/// <summary>
		/// Static and false until the first LOGIN OK reply. Until then onKeyDown ignores every key
		/// except those for the tutorial dialog.
		/// </summary>
		public static bool bKeyEventEnable=false;

		/// <summary>
		/// X scale of the topmost ancestor of the quick bar, measured once in Start. It converts
		/// the bar's scroll distance into world units.
		/// </summary>
		private float rootScale;

		private System.Random random=new System.Random();

		/// <summary>
		/// World position the quick bar starts from. Each scroll cycle snaps back to it.
		/// </summary>
		private Vector3 originPosOfBar;

		void Awake ()
		{
			base.Awake ();

			initNavigator ();
			
			initNavigator1 ();
			
			initNavigator2 ();

			// Both the close button and the confirm button of the VIP relief window hide it and
			// send the relief claim. There is no path that closes it without claiming.
			Transform close=ui_relief_win1.transform.FindChild("Title/Back");
			Transform button=ui_relief_win1.transform.FindChild("Button");

			if(close!=null)
			{
				EventTriggerListener.Get(close.gameObject).onClick=delegate(UnityEngine.GameObject o){
					AudioManager.getInstance().playSound("sound/取消1");
					this.ui_relief_win1.SetActive(false);
					this.doRelief();
				};
			}

			if(button!=null)
			{
				EventTriggerListener.Get(button.gameObject).onClick=delegate(UnityEngine.GameObject o){
					AudioManager.getInstance().playSound("sound/确认1");
					this.ui_relief_win1.SetActive(false);
					this.doRelief();
				};
			}

			// Hidden at load. showReliefWindows decides later whether it should appear.
			ui_relief_win1.SetActive (false);

			if (tipsDialogNavigator != null) {
				tipsDialogNavigator.gameObject.SetActive(false);
			}

			// The static flag makes the table asset bundle preload start only once per process,
			// even though Awake runs on every hall load.
			if (!bLoadTable) {
				bLoadTable=true;
				StartCoroutine(LoadTableFirst());
			}

			// In dev builds the main panel is tinted yellow so the build is visibly different.
			if(PublishConfig.IsDevMode)
			{
				Transform t=this.transform.FindChild("Panel/Main");
				if(t!=null)
				{
					Image img=t.GetComponent<Image>();
					if(img!=null)
					{
						img.color=Color.yellow;
					}
				}
			}

		}

		public UnityEngine.GameObject[] ui_star_effect;

		public Navigator tipsDialogNavigator;

		/// <summary>
		/// Static, so the tutorial prompt shows at most once per process even if the PlayerPrefs
		/// and guide conditions still hold.
		/// </summary>
		private static bool bShowedNewPlayerDialog=false;
		private static bool bLoadTable=false;

		/// <summary>
		/// Preloads the "table" asset from "table-bundle" so the later switch to the table scene
		/// does not wait on it. A null request ends the coroutine without error.
		/// </summary>
		protected IEnumerator LoadTableFirst()
		{
			string assetBundleName = "table-bundle";
			
			
			
			AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, "table", typeof(GameObject));
			
			if (request == null)
				yield break;
			
			yield return StartCoroutine(request);

		}

		void Start ()
		{
			Debug.Log ("... hall scene start ... funcOnLoginEvent:"+funcOnLoginEvent);
			base.Start ();

			// With no arguments every flag defaults to true, so all balances, the VIP icon and the
			// avatar are redrawn.
			updateUserInfo ();

			uHandler = DataGlobal.player.addOnUserInfoListener (updateUserInfoFromPlayer);

			// The shop icon tries to bounce 2 seconds after start and every 10 seconds after that;
			// doShopIconAction decides each time whether it actually moves.
			InvokeRepeating ("doShopIconAction", 2f, 10f);

			// The bar's position must be captured before quickBarRun starts, because every cycle
			// resets to this point.
			originPosOfBar = ui_quick_bar.position;
			Transform rootParent = ui_quick_bar;
			while (rootParent.parent != null) {
				rootParent = rootParent.parent;
			}
			rootScale = rootParent.localScale.x; 
			quickBarRun ();

			// The red dots take the managers' current flags first, then follow later changes
			// through callbacks that OnDestroy clears.
			ui_newMailIcon.SetActive(MailManager.getInstance().bHasNewMail);
			MailManager.getInstance().onNewMailListener=delegate(bool b) {
				ui_newMailIcon.SetActive(b);
			};

			ui_newTaskIcon.SetActive(TaskManager.getInstance().bHasCompletedTask);
			TaskManager.getInstance().hasCompletedTaskListener=delegate(bool b) {
				ui_newTaskIcon.SetActive(b);
			};

			// Deferred entry routine. It runs right away for returning players, or after the
			// tutorial prompt is declined. An onEnterEvent it recognises opens that screen and
			// returns early, which skips the login callback and the list queries below.
			System.Action extAction = delegate() {

				Debug.Log ("... hall scene start  extAction ...");

				bool needQueryLeisureDataList=true;
				
				// With no explicit event, a lastHallIndex of 1, 2 or 3 reopens the mode the player
				// was last in. The leisure list is then not re-queried, unlike an explicit
				// "leisure" event, which does query it.
				if(onEnterEvent==null)
				{
					if(DataGlobal.lastHallIndex==1)
					{
						onEnterEvent="happy";
						needQueryLeisureDataList=false;
					}else if(DataGlobal.lastHallIndex==2)
					{
						onEnterEvent="leisure";
						needQueryLeisureDataList=false;
					}else if(DataGlobal.lastHallIndex==3)
					{
						onEnterEvent="sng";
						needQueryLeisureDataList=false;
					}
				}

				Debug.Log ("... hall scene start  onEnterEvent:"+onEnterEvent);

				// The relief check is delayed by one second and runs on every path through this
				// routine, including the early return.
				this.Invoke("showReliefWindows",1);
				
				if(onEnterEvent!=null)
				{
					if(onEnterEvent=="leisure")
					{
						LeisureManager.getInstance().show(needQueryLeisureDataList);
					}else if(onEnterEvent=="bag")
					{
						BagInfo.getInstance().show();
					}else if(onEnterEvent=="mail")
					{
						MailManager.getInstance().show();
					}else if(onEnterEvent=="task")
					{
						TaskManager.getInstance().show();
					}else if(onEnterEvent=="happy")
					{
						HappySelectManager.getInstance().show();
					}else if(onEnterEvent=="sng")
					{
						SNGSelectManager.getInstance().show();
					}else if(onEnterEvent=="persion")
					{
						entity.PersonScene.show();
					}else if(onEnterEvent=="lottery")
					{
						LotteryManager.getInstance().show();
					}else
					{
						onEnterEvent=null;
					}
					
					if(onEnterEvent!=null)
					{
						onEnterEvent=null;
						return;
					}
				}

				//第一次登陆会查询rank与SNG单桌赛
				if(funcOnLoginEvent!=null)
				{
					// Called once and then nulled, so a later return to the hall does not repeat
					// it.
					funcOnLoginEvent();
					funcOnLoginEvent=null;
				}

				// Refreshes the SNG and happy-mode lists and the happy purchase data each time the
				// hall is entered without a recognised target event.
				SNGSelectScene.getListAll();
				HappySelectScene.getListAll();

				HappySelectManager.getInstance().getHappyBuyList();
				HappySelectManager.getInstance().getHappyBuyHistory();
			};

			int isFirstLogin=PlayerPrefs.GetInt("IsFirstLogin",0);

			// The tutorial is offered only when the stored IsFirstLogin value is 0 or 1, the
			// server's guide flag is 0, and the prompt has not shown in this process.
			if(isFirstLogin<=1 && DataGlobal.player.guide==0 && !HallScene.bShowedNewPlayerDialog)
			{
				Debug.Log ("... hall scene start  is firstLogin ...");

				HallScene.bShowedNewPlayerDialog=true;

				// Without the scene's own tutorial dialog, a generic confirm dialog is used:
				// confirm loads the "tips" scene, cancel runs extAction.
				if(tipsDialogNavigator==null)
				{
					DialogGlobal.dialogConfirm("首次登陆，是否进行新手引导？",delegate{
						DialogGlobal.hide();
						this.changeSceneAsync("tips");
					},delegate{
						DialogGlobal.hide();
						extAction();
					});
				}else{
					tipsDialogNavigator.gameObject.SetActive(true);
					// Two slots are allocated here; index 0 is confirm and index 1 routes to
					// exitAction.
					tipsDialogNavigator.initDelegates(2);

					tipsDialogNavigator.hoverDelegates[0]=delegate{
						AudioManager.getInstance().playSound("sound/光标移动界面");
					};
					tipsDialogNavigator.hoverDelegates[1]=delegate{
						AudioManager.getInstance().playSound("sound/光标移动界面");
					};

					tipsDialogNavigator.ActiveDelegates[0]=delegate{
						tipsDialogNavigator.gameObject.SetActive(false);
						this.changeSceneAsync("tips");
						DCEvent.onEvent("新手引导提示","确认");
					};
					
					tipsDialogNavigator.ActiveDelegates[1]=delegate{
						tipsDialogNavigator.exitAction();
					};

					// Declining the tutorial does not go straight to the lobby. A second prompt
					// offers a quick game, and only declining that one runs extAction.
					tipsDialogNavigator.exitAction=delegate{
						tipsDialogNavigator.gameObject.SetActive(false);
						if(Application.platform == RuntimePlatform.Android)
						{
							DCEvent.onEvent("新手引导提示","取消");
						}
						DialogGlobal.dialogConfirm("赶紧让我们来玩局游戏吧！",delegate{
							DialogGlobal.hide();
							enterRoomQuick();
						},delegate{
							DialogGlobal.hide();
							extAction();
						});

					};
					
					Transform t=tipsDialogNavigator.transform;
					Transform bg=tipsDialogNavigator.transform.FindChild("background");
					Transform close=tipsDialogNavigator.transform.FindChild("Title/Back");

					// A click anywhere on the dialog root counts as declining. It is wired only
					// when a "background" child exists.
					if(t!=null && bg!=null)
					{
						EventTriggerListener.Get(t.gameObject).onClick=delegate(GameObject o){
							tipsDialogNavigator.exitAction();
						};

					}

					if(close!=null)
					{
						EventTriggerListener.Get(close.gameObject).onClick=delegate(GameObject o){
							tipsDialogNavigator.exitAction();
						};
					}

					// Mouse or touch clicks on the two buttons reuse the same delegates as remote
					// navigation, so both input paths behave the same.
					ButtonSwap[] array0=tipsDialogNavigator.singleSelect.list;

					EventTriggerListener.Get (array0 [0].gameObject).onClick = delegate(GameObject o) {
						tipsDialogNavigator.ActiveDelegates [0] ();
					};

					EventTriggerListener.Get (array0 [1].gameObject).onClick = delegate(GameObject o) {
						tipsDialogNavigator.exitAction ();
					};

				}


			}else{
				Debug.Log ("... hall scene start  is not firstLogin ...");
				extAction();
			}

			Transform info = transform.FindChild ("TitleBar/Info");
			if (info != null) {
				EventTriggerListener.Get(info.gameObject).onClick=delegate {
					entity.PersonScene.show ();
					AudioManager.getInstance().playSound("sound/确认1");
					DCEvent.onEvent("主界面操作","个人设置");
				};
			}

			// Tapping a balance's parent widget shows a 3-second toast that explains that
			// currency.
			EventTriggerListener.Get (ui_coins.transform.parent.gameObject).onClick = delegate {
				DialogGlobal.toast("进行游戏的基础货币，适用于所有游戏比赛",false,3);
			};
			EventTriggerListener.Get (ui_bean.transform.parent.gameObject).onClick = delegate {
				DialogGlobal.toast("欢乐赛中可获得，用来兑换实物奖励",false,3);
			};
			EventTriggerListener.Get (ui_battleCoins.transform.parent.gameObject).onClick = delegate {
				DialogGlobal.toast("淘汰赛中可获得，用来兑换实物奖励",false,3);
			};
			EventTriggerListener.Get (ui_bonus.transform.parent.gameObject).onClick = delegate {
				DialogGlobal.toast("休闲赛中可获得，用来兑换实物奖励",false,3);
			};
		}

		void OnDestroy()
		{
			// The managers are singletons that outlive this scene, so their callbacks are cleared
			// here to stop them touching the destroyed UI.
			MailManager.getInstance().onNewMailListener=null;
			TaskManager.getInstance().hasCompletedTaskListener=null;
			DataGlobal.player.removeOnUserInfoListener(uHandler);
		}

		private void quickBarRun()
		{
			// Snaps the bar back and slides it left by 961 scaled units over 6 seconds at constant
			// speed, then calls itself again, looping forever. With a root scale of 0.01 each
			// cycle moves 9.61 world units.
			ui_quick_bar.position = originPosOfBar;
			ui_quick_bar.DOMoveX (originPosOfBar.x - 961*rootScale, 6).SetEase (Ease.Linear).OnComplete (quickBarRun);
		}

		/// <summary>
		/// True while a disconnect is being handled. It makes the disconnect branch run only once
		/// per outage and lets the reconnect branch know a re-login is due.
		/// </summary>
		bool _bDisconnectEvent = false;

		public HallState.State state;

		public override void onTimer ()
		{
			// On the first tick of a disconnect, keys are locked and a loading overlay is shown.
			// Only the network-error logout message leads to a reconnect attempt; any other logout
			// message is shown in a dialog whose both buttons exit the game.
			if (DataGlobal.isDisconnected) {
				
				if(!_bDisconnectEvent)
				{
					DialogGlobal.showLoading();

					keyEventLock=true;

					bLogined=false;
					_bDisconnectEvent=true;

					if(DataGlobal.logoutMsg == "网络异常，请重新登录")
					{
						DialogGlobal.toast("网络连接异常，准备重连... ...",false,3);
						// The reconnect attempt waits 5 seconds after the toast.
						Invoke("tryReconnectSocket", 5);
					}else {
						this.keyEventLock=false;
						DialogGlobal.dialogOK(DataGlobal.logoutMsg,delegate{
							Util.ExitGame();
						}, delegate{
							Util.ExitGame();
						});
					}
				}
			} else {
				// Normal ticks while logged in: the base timer plus the happy and SNG manager
				// timers.
				if(bLogined)
				{
					
					base.onTimer();

					HappySelectManager.getInstance().onTimer();

					SNGSelectManager.getInstance().onTimer();

				}
				else
				{
					// The socket is back but the session is not. The first such tick cancels the
					// 30-second timeout and resends LOGIN with the stored account, password,
					// channel and login type.
					if(_bDisconnectEvent)
					{
						_bDisconnectEvent=false;

						CancelInvoke("onReconnectTimeOut");

						Hashtable data = new Hashtable();
						data.Add ("d", DataGlobal.player.account);
						data.Add ("p", DataGlobal.player.accountPass);
						data.Add ("c", PublishConfig.CHANNEL);
						if(com.garvenix.texas.sdk.LoginManager.loginType==LoginProtocols.MOBILE)
						{
							data.Add ("s", "mobile");
						}else{
							data.Add ("s", "device");
						}
						
						// bLogined is set as soon as the packet is sent, without waiting for the
						// reply. If the reply reports failure, handleData marks the connection
						// lost again and this cycle restarts.
						if (SocketGlobal.sendData (CMDType.LOGIN, 0, data)) {
							bLogined=true;
						}
						
					}
				}
				
			}
		}

		private void tryReconnectSocket()
		{
			// Fetches server info before reconnecting. A failure shows the server message with
			// exit-only buttons. On success, onReconnectTimeOut is armed for 30 seconds, and
			// onTimer cancels it once the socket reports connected.
			NetEvent.getServerInfo (delegate(bool ok, string msg) {
				if (ok) {
					SocketGlobal.reconnect();
					Invoke("onReconnectTimeOut", 30);
				} else {
					Debug.Log("===================================================");
					Debug.Log(string.Format("=== server error : {0} ===", msg));
					Debug.Log("===================================================");
					this.keyEventLock = false; 
					DialogGlobal.dialogOK(msg,delegate{
						Util.ExitGame(); 
					}, delegate{ 
						Util.ExitGame();
					});
				}
			});
		}
		
		void onReconnectTimeOut()
		{
			this.keyEventLock = false;
			// Reached only if the reconnect did not finish within 30 seconds. Both buttons exit
			// the game.
			DialogGlobal.dialogOK("无法连接服务器\n请检测网络并退出重试",delegate{
				Util.ExitGame();
			}, delegate{ 
				Util.ExitGame();
			});
		}

		void Update ()
		{
			base.Update ();
		}
		
		/// <summary>
		/// Returns true when this scene consumed the message. It returns false for SYSTEM and GAME
		/// codes not listed here and for any other command type. LOGIN messages always return true,
		/// including codes not matched by the switch.
		/// </summary>
		public override bool handleData (CMDType type, string code, string msg, Hashtable data)
		{

			if (type == CMDType.LOGIN) {
				LoginCodes lKey=Util.convertToLoginCode(code);

				switch (lKey) {
				case LoginCodes.OK:
					keyEventLock=false;
					bKeyEventEnable=true;
					// An OK code whose message contains 失败 is treated as a failed re-login:
					// setting isDisconnected again and clearing _bDisconnectEvent makes the next
					// onTimer tick start the disconnect path over.
					if(!string.IsNullOrEmpty(msg) && msg.IndexOf("失败")>-1)
					{
						DataGlobal.isDisconnected = true;
						this._bDisconnectEvent=false;
					}else{
						this.bLogined=true;
						DialogGlobal.hideLoading();
						DialogGlobal.hide();
					}
				
					break;


				case LoginCodes.NO_DEVICE:
				case LoginCodes.NOT_REG:
				case LoginCodes.LOGIN_FAILED:
					keyEventLock=false;
					DialogGlobal.hideLoading();	

					// The error dialog reads data["msg"], so the top-level message is copied in
					// when the payload lacks one.
					if(!data.ContainsKey("msg"))
					{
						data["msg"]=msg;
					}

					DialogGlobal.dialogOK(data["msg"]+"\n请尝试重启游戏",delegate {
						Util.ExitGame();
						
					}, delegate{
						Util.ExitGame();
					});

					break;


				default:
					break;
				}
			} else if (type == CMDType.SYSTEM) {

				SystemCodes lKey=Util.convertToSystemCode(code);

				string json=LitJson.JsonMapper.ToJson(data);


				if(lKey==SystemCodes.ENTER_OK) 
				{
					DialogGlobal.hideLoading();
					
					
					// ENTER_OK is broadcast for any player who takes a seat. The uid check below
					// tells the player's own entry apart from another player's.
					int sitIndex=System.Convert.ToInt16(data ["sit"]);
					
					int roomIndex=System.Convert.ToInt16(data ["room"]);
					
					long uid=System.Convert.ToInt64(data ["uid"]);
					
					int limit=System.Convert.ToInt32(data ["limit"]);
					
					Debug.Log ("*****************************");
					
					Debug.Log (uid);
					
					// Only the player's own entry stores seat, room and room type and switches to
					// the table scene. Another player's entry just unlocks the keys that doEnter
					// locked.
					if(uid.ToString().CompareTo(DataGlobal.player.uid) == 0)
					{
						DataGlobal.player.sit=sitIndex;
						DataGlobal.player.roomID=roomIndex;
						DataGlobal.player.roomType=limit;
						
						changeSceneAsync("table");
						
						state=HallState.State.ENTERING;
					}else{
						//如果是他人进入，解锁按键
						keyEventLock=false;	
					}
					
				} else if (lKey == SystemCodes.ENTER_ERROR) {
					DialogGlobal.hideLoading();
					keyEventLock=false;

					// An error text containing 金币不足 opens the quick-pay view instead of a plain
					// dialog.
					string emsg=data["msg"].ToString();

					if(emsg.IndexOf("金币不足")>-1)
					{
						QuickPayView.show(QuickPayView.OnWhere.HAPPY0,null,true);
					}else{
						DialogGlobal.dialogOK(emsg);
					}

				} else if (lKey == SystemCodes.LEAVE_OK) {

				//个人信息
				} else if (lKey == SystemCodes.PROFILE_OK) {
					

					
					// PROFILE_OK carries the full profile. Every field is read from the payload
					// before anything is written to DataGlobal.
					long coins=System.Convert.ToInt64(data["coins"]);
					long bean=System.Convert.ToInt64(data["bean"]);
					long battleCoins=System.Convert.ToInt64(data["battleCoins"]);
					long normal = System.Convert.ToInt64(data["normalScore"]);
					long battle = System.Convert.ToInt64(data["battleScore"]);

					long vipPoints=System.Convert.ToInt64(data["vipPoints"]);
					long gold=System.Convert.ToInt64(data["gold"]);
					long score=System.Convert.ToInt64(data["score"]);
					int type2=System.Convert.ToInt16(data["SNGType"]);
					int roomID=System.Convert.ToInt16(data["SNGRoom"]);
					long bonus=System.Convert.ToInt64(data["bonus"]);
					string avatar=System.Convert.ToString(data["avatar"]);
					string cool=System.Convert.ToString(data["coolNum"]);

					Hashtable rank=data["rank"] as Hashtable;

					ArrayList rank_coins=rank["coins"] as ArrayList;
					ArrayList rank_bean=rank["bean"] as ArrayList;
					ArrayList rank_battle=rank["battle"] as ArrayList;
					ArrayList rank_score=rank["score"] as ArrayList;

					Hashtable rank_activity=rank["activity"] as Hashtable;

					long silverCardEnd=System.Convert.ToInt64(data["silverCardEnd"]);
					long goldCardEnd=System.Convert.ToInt64(data["goldCardEnd"]);

					long vipExp = System.Convert.ToInt64 (data ["vipExp"]);
					long vipExpire = System.Convert.ToInt64 (data ["vipExpire"]);

					int lucky = System.Convert.ToInt32 (data ["lucky"]);

					int quickpayRem = System.Convert.ToInt32 (data ["quickpayRem"]);

					int guide = System.Convert.ToInt32 (data ["guide"]);
					int guide2 = System.Convert.ToInt32 (data ["guide2"]);

					// These item values are read with ToInt32 and then widened into long fields.
					long item9001BaseCoins = System.Convert.ToInt32 (data ["item9001BaseCoins"]);
					long item9001UseCoins = System.Convert.ToInt32 (data ["item9001UseCoins"]);
					long item9002BaseCoins = System.Convert.ToInt32 (data ["item9002BaseCoins"]);
					long item9001Count = System.Convert.ToInt32 (data ["item9001Count"]);

					string mobile=System.Convert.ToString(data ["mobile"]);
					// A missing or empty mobile value is stored as "0".
					if(mobile==null || mobile==string.Empty)
					{
						mobile="0";
					}

					
					long curUTCTime = System.Convert.ToInt64 (data ["time"]);

					Debug.Log("login time:"+curUTCTime);
					
					string checkin = System.Convert.ToString (data ["checkin"]);
					int week = System.Convert.ToInt32 (data ["todayWeek"]);
					
					string salvage = System.Convert.ToString (data ["salvage"]);
					
					ArrayList bagArray = data ["bag"] as ArrayList;
					// If the item table is not loaded yet, setItemsInfo returns false and the raw
					// bag list is kept in socketInfoBuff to be applied later.
					if (!BagInfo.getInstance().setItemsInfo(bagArray)) {
						// 找不到物品表，存下来等表加载出来取用
						BagInfo.getInstance().socketInfoBuff = bagArray;
					}

					ArrayList mailArray=data["mail"] as ArrayList;
					MailManager.getInstance().init(mailArray);

					ArrayList taskArray = data ["achv"] as ArrayList;
					TaskManager.getInstance().init (taskArray);
					
					ArrayList bestCard=data["bestCard"] as ArrayList;

					// Each leaderboard is replaced only when its list is present, so a partial
					// payload keeps the lists already held.
					if(rank_coins!=null)
					{
						DataGlobal.coinsRank.data=rank_coins;
					}
					
					if(rank_bean!=null)
					{
						DataGlobal.beanRank.data=rank_bean;
					}
					
					if(rank_battle!=null)
					{
						DataGlobal.battleRank.data=rank_battle;
					}
					
					if(rank_score!=null)
					{
						DataGlobal.scoreRank.data=rank_score;
					}

					DataGlobal.item9001BaseCoins=item9001BaseCoins;
					DataGlobal.item9001UseCoins=item9001UseCoins;
					DataGlobal.item9002BaseCoins=item9002BaseCoins;

					DataGlobal.item9001Count=item9001Count;

					DataGlobal.player.coins=coins;
					DataGlobal.player.bean=bean;
					DataGlobal.player.battleCoins=battleCoins;
					DataGlobal.player.vipPoints=vipPoints;
					DataGlobal.player.score=score;
					DataGlobal.player.gold=gold;
					DataGlobal.player.bonus=bonus;
					
					DataGlobal.player.SNGRoomID=roomID;
					DataGlobal.player.SNGRoomType=type2;
					
					DataGlobal.player.avatar=avatar;
					
					
					DataGlobal.player.silverCardEnd=silverCardEnd;
					DataGlobal.player.goldCardEnd=goldCardEnd;
					
					DataGlobal.player.vipExp=vipExp;
					
					DataGlobal.player.vipExpire=vipExpire;
					
					DataGlobal.player.coolNum=cool;

					DataGlobal.player.lucky=lucky;

					DataGlobal.player.loginTime=curUTCTime;

					DataGlobal.player.salvage=salvage;

					DataGlobal.player.normalScore = normal;
					DataGlobal.player.battleScore = battle;
					DataGlobal.player.bestCard=bestCard;

					DataGlobal.player.quickpayRem=quickpayRem;

					DataGlobal.player.guide=guide;
					DataGlobal.player.guide2=guide2;

					DataGlobal.player.mobile=mobile;

					// The server time is divided by 1000 before it is passed to checkServerTime,
					// and the full value is kept as loginTime.
					Util.checkServerTime((int)(curUTCTime/1000));

					


					Util.checkPlayerVipTime(vipExpire);

					// Redraws every widget, because all flags default to true.
					updateUserInfo();

					LeisureManager.getInstance().refurbishData();

					int lastIndex=System.Convert.ToInt32(data["lastRoom"]);

					// A positive lastRoom means the player is still seated somewhere. The same
					// enter command doEnter uses (SYSTEM 6) is sent with that room, and keys stay
					// locked until ENTER_OK or ENTER_ERROR.
					if(lastIndex>0)
					{
						Debug.Log("Do reEnterGame:"+lastIndex);
						DataGlobal.queueTable.clear();
						
						Hashtable lastRoomData = new Hashtable();
						lastRoomData.Add("r", lastIndex);
						
						SocketGlobal.sendData(CMDType.SYSTEM, 6, lastRoomData);
						keyEventLock=true;
					}


					//房间数据
				} else if (lKey == SystemCodes.ROOM_LIST_OK) {

					// Only the inner "list" table is passed on to the leisure manager.
					Hashtable list=data["list"] as Hashtable;
					
					LeisureManager.getInstance().onRefurbishData(type, lKey, msg, list);
					
				
				} else if (lKey == SystemCodes.SNG_BALANCE) {
				
				} else if(lKey==SystemCodes.ONLINE_INFO)
				{
				}
				else if (lKey == SystemCodes.RANK_OK) {
					

					
					// RANK_OK carries the rank lists at the top level of the payload, not under
					// "rank" as in PROFILE_OK. The same partial-update rule applies before the
					// payload is handed to RankScene.
					Hashtable rank_tmp=data;
					
					ArrayList rank_coins_tmp=rank_tmp["coins"] as ArrayList;
					ArrayList rank_bean_tmp=rank_tmp["bean"] as ArrayList;
					ArrayList rank_battle_tmp=rank_tmp["battle"] as ArrayList;
					ArrayList rank_score_tmp=rank_tmp["score"] as ArrayList;
					
					if(rank_coins_tmp!=null)
					{
						DataGlobal.coinsRank.data=rank_coins_tmp;
					}
					
					if(rank_bean_tmp!=null)
					{
						DataGlobal.beanRank.data=rank_bean_tmp;
					}
					
					if(rank_battle_tmp!=null)
					{
						DataGlobal.battleRank.data=rank_battle_tmp;
					}
					
					if(rank_score_tmp!=null)
					{
						DataGlobal.scoreRank.data=rank_score_tmp;
					}
					
					entity.RankScene.handleData(type, code, msg, data);

				} else if (lKey == SystemCodes.HAPPY_ROOM_LIST_OK){
					// The list is cached globally before the manager is notified, so screens
					// opened later can read it.
					ArrayList cList = data["list"] as ArrayList;
					DataGlobal.happyDataList = cList;

					HappySelectManager.getInstance().onSocketEvent(cList);


				} else if (lKey == SystemCodes.SNG_READY) {
					DialogGlobal.dialogOK("1分钟后比赛开始！");


				} else if (lKey == SystemCodes.SNG_ENROLL_OK) { 

					// Enrolment stores the SNG type and room; cancelling resets both to -1.
					int cType = System.Convert.ToInt16(data ["type"]);
					int cRoom = System.Convert.ToInt16(data ["room"]);
					
					DataGlobal.player.SNGRoomID=cRoom;
					DataGlobal.player.SNGRoomType=cType;
					
					DialogGlobal.dialogOK ("报名成功！");
					
					

				} else if (lKey == SystemCodes.SNG_UNDO_ENROLL_OK) {

					DataGlobal.player.SNGRoomID=-1;
					
					DataGlobal.player.SNGRoomType=-1;
					

					DialogGlobal.dialogOK ("取消报名成功！");
										
					

				} else if (lKey == SystemCodes.SNG_ROOM_LIST_OK) {

					ArrayList cList = data["list"] as ArrayList;
					DataGlobal.sngDataList = cList;

					SNGSelectManager.getInstance().onSocketEvent(cList);


				} else if (lKey == SystemCodes.LOTTERY_INIT ||
				           		lKey == SystemCodes.LOTTERY_NEXT ||
				           		lKey == SystemCodes.LOTTERY_AWARD) {
					LotteryManager.getInstance().onLotterySocketEvent(type, code, msg, data);


				} else if (lKey == SystemCodes.EXCHANGE_OK ||
				           		lKey == SystemCodes.EXCHANGE_ERROR) {

					BonusScene.onSocketEvent(type, code, msg, data);


				} else if (lKey == SystemCodes.GUIDE_FINISH) {

					// Both guide-finish codes turn each award entry into a string and show it in
					// an AwardView. A missing or non-list "award" shows nothing.
					if(data.ContainsKey("award")){
							ArrayList award = data ["award"] as ArrayList;

						if (award != null) {
							string[] arr = new string[award.Count];
							for(int i = 0; i < award.Count; i++) {
								arr[i] = System.Convert.ToString(award[i]);
							}
							AwardView.show("新手引导奖励", "恭喜完成新手引导", arr, "获得奖励:", null, AwardView.AnimationType.FROM_UP);
						}
							
					}
						

				} else if (lKey == SystemCodes.GUIDE_FINISH2) {
					if(data.ContainsKey("award")){
						ArrayList award = data ["award"] as ArrayList;
						
						if (award != null) {
							string[] arr = new string[award.Count];
							for(int i = 0; i < award.Count; i++) {
								arr[i] = System.Convert.ToString(award[i]);
							}
							AwardView.show("你果然是个运气很好的人唉", "快点拿了金币打欢乐赛拿欢乐豆！", arr, "获得奖励:", null, AwardView.AnimationType.FROM_UP);
						}
						
					}
					
					
				} else if(lKey==SystemCodes.BIND_MOBILE_FAILED)
				{
					// A null message is passed when the failure payload has no "msg".
					PersonScene.onBindMobileFailure(data.ContainsKey("msg")?data["msg"].ToString(): null);

				} else if(lKey==SystemCodes.BIND_MOBILE_OK)
				{		
					PersonScene.onBindMobileSuccess();
					
				}else {
					return false;
				}
				
			} else if (type == CMDType.GAME) {
				// Of the GAME codes only SLOT is forwarded. MATCH_RANKS is accepted and ignored,
				// and anything else returns false.
				GameCodes lKey = Util.convertToGameCodes (code);

				if (lKey == GameCodes.MATCH_RANKS) {
					
				} else if(lKey==GameCodes.SLOT)
				{
					SlotManager.getInstance().onSlotSocketEvnet(type, code, msg, data);
				}else {
					return false;
				}
			} else {
				Debug.Log("do break!");
				return false;
			}
			// Reached by every branch that did not return false, so the message is reported as
			// handled.
			return true;
		}
		
		public override void onKeyDown (KeyCode keyCode)
		{
			// The tutorial dialog takes all keys while it is visible, even before bKeyEventEnable
			// is set.
			if(tipsDialogNavigator!=null && tipsDialogNavigator.gameObject.activeSelf)
			{
				tipsDialogNavigator.navigate(keyCode);
				return;
			}

			if(!bKeyEventEnable){
				return;
			}

			// Only one navigator gets each key, in order of priority: the VIP relief window, then
			// the relief dialog (navigator2), then the exit prompt (navigator1), then the main
			// menu.
			if(ui_relief_win1.activeSelf)
			{
				// Escape or key code 271 closes the VIP relief window and claims the relief; the
				// two keys differ only in the sound played.
				if(keyCode == KeyCode.Escape || (int)keyCode == 271)//ESC
				{
					if(keyCode == KeyCode.Escape){
						AudioManager.getInstance().playSound("sound/返回1");
					}else{
						AudioManager.getInstance().playSound("sound/确认1");
					}
					this.ui_relief_win1.SetActive(false);
					doRelief();
				}

			}else if (navigator2 != null && navigator2.gameObject.activeSelf) {
				navigator2.navigate (keyCode);
			} else if (navigator1 != null && navigator1.gameObject.activeSelf) {
				navigator1.navigate (keyCode);
			} else if (navigator != null && navigator.gameObject.activeSelf) {
				navigator.navigate (keyCode);
				
				// Holding a direction key on the main menu starts auto-repeat after 0.4 seconds.
				// Escape and key code 271 are excluded, so they never repeat.
				if ((int)keyCode != 271 && keyCode != KeyCode.Escape) {
					Invoke ("onLongKeyDown", 0.4f);
					longKeyDownCode = keyCode;
				}
			}
			
			// Set for every key that gets past the bKeyEventEnable check, not only main-menu keys.
			// onLongKeyDown checks it again before each repeat.
			bOnKeyDowning = true;
		}
		
		private bool bOnKeyDowning = false;
		
		private KeyCode longKeyDownCode;
		
		/// <summary>
		/// Any key release stops auto-repeat, whichever key was held.
		/// </summary>
		public override void onKeyUp (KeyCode keyCode)
		{
			bOnKeyDowning = false;
			CancelInvoke ("onLongKeyDown");
		}
		
		/// <summary>
		/// Moves the main menu once more in the held direction and schedules itself again every
		/// 0.15 seconds until onKeyUp cancels it or the flag clears.
		/// </summary>
		private void onLongKeyDown ()
		{
			if (bOnKeyDowning) {
				navigator.navigate (longKeyDownCode);
				Invoke ("onLongKeyDown", 0.15f);
			}
		}
		
		public override void onKeyPress (KeyCode keyCode)
		{
		}
		
		private void initNavigator ()
		{
			// Key map for the 14 main-menu buttons, keyed by index strings. Button 0 sits above 1
			// and left of 2; 2 to 4 form a column; 5 to 13 form a bottom row that wraps, since 13
			// "right" goes to 5 and 5 "left" goes to 13.
			Hashtable keymap_left_bottom_pop1 = new Hashtable();
			Hashtable keymap_action_0 = new Hashtable();
			keymap_action_0["down"] = "1";
			keymap_action_0["right"] = "2";
			
			keymap_left_bottom_pop1["0"] = keymap_action_0;
			
			Hashtable keymap_action_1 = new Hashtable();
			keymap_action_1["up"] = "0";
			keymap_action_1["down"] = "5";
			keymap_action_1["right"] = "4";
			
			keymap_left_bottom_pop1["1"] = keymap_action_1;
			
			
			Hashtable keymap_action_2 = new Hashtable();
			keymap_action_2["down"] = "3";
			keymap_action_2["left"] = "0";
			
			keymap_left_bottom_pop1["2"] = keymap_action_2;
			
			
			Hashtable keymap_action_3 = new Hashtable();
			keymap_action_3["up"] = "2";
			keymap_action_3["down"] = "4";
			keymap_action_3["left"] = "0";
			
			keymap_left_bottom_pop1["3"] = keymap_action_3;

			Hashtable keymap_action_4 = new Hashtable();
			keymap_action_4["up"] = "3";
			keymap_action_4["down"] = "13";
			keymap_action_4["left"] = "1";
			
			keymap_left_bottom_pop1["4"] = keymap_action_4;

			Hashtable keymap_action_5 = new Hashtable();
			keymap_action_5["up"] = "1";
			keymap_action_5["left"] = "13";
			keymap_action_5["right"] = "6";
			
			keymap_left_bottom_pop1["5"] = keymap_action_5;

			Hashtable keymap_action_6 = new Hashtable();
			keymap_action_6["up"] = "1";
			keymap_action_6["left"] = "5";
			keymap_action_6["right"] = "7";
			
			keymap_left_bottom_pop1["6"] = keymap_action_6;

			Hashtable keymap_action_7 = new Hashtable();
			keymap_action_7["up"] = "1";
			keymap_action_7["left"] = "6";
			keymap_action_7["right"] = "8";
			
			keymap_left_bottom_pop1["7"] = keymap_action_7;

			Hashtable keymap_action_8 = new Hashtable();
			keymap_action_8["up"] = "1";
			keymap_action_8["left"] = "7";
			keymap_action_8["right"] = "9";
			
			keymap_left_bottom_pop1["8"] = keymap_action_8;

			Hashtable keymap_action_9 = new Hashtable();
			keymap_action_9["up"] = "1";
			keymap_action_9["left"] = "8";
			keymap_action_9["right"] = "10";
			
			keymap_left_bottom_pop1["9"] = keymap_action_9;
			Hashtable keymap_action_10 = new Hashtable();
			keymap_action_10["up"] = "1";
			keymap_action_10["left"] = "9";
			keymap_action_10["right"] = "11";
			
			keymap_left_bottom_pop1["10"] = keymap_action_10;

			Hashtable keymap_action_11 = new Hashtable();
			keymap_action_11["up"] = "1";
			keymap_action_11["left"] = "10";
			keymap_action_11["right"] = "12";
			
			keymap_left_bottom_pop1["11"] = keymap_action_11;


			Hashtable keymap_action_12 = new Hashtable();
			keymap_action_12["up"] = "4";
			keymap_action_12["left"] = "11";
			keymap_action_12["right"] = "13";
			
			keymap_left_bottom_pop1["12"] = keymap_action_12;

			Hashtable keymap_action_13 = new Hashtable();
			keymap_action_13["up"] = "4";
			keymap_action_13["left"] = "12";
			keymap_action_13["right"] = "5";
			
			keymap_left_bottom_pop1["13"] = keymap_action_13;


			navigator.setKeyMap(new KeyMap(keymap_left_bottom_pop1));
			
			// Both delegate arrays are sized from the button list, and indexes 0 to 13 are filled
			// below, so the list needs at least 14 buttons.
			navigator.hoverDelegates=new System.Action[navigator.singleSelect.list.Length];
			
			// The cursor starts on the button for the last mode the player opened. Quick start
			// sets the index to 0.
			navigator.defaultCursor = DataGlobal.lastHallIndex;
			
			for(int ii=0;ii<13;ii++)
			{
				int index=ii;
				navigator.hoverDelegates[ii]=delegate(){

					// Star effect i lights only when button i+5 is hovered, so the stars belong to
					// the bottom row starting at button 5. Hovering buttons 0 to 4 turns them all
					// off.
					for(int i=0;i<ui_star_effect.Length;i++)
					{
						ui_star_effect[i].SetActive(index==i+5);
					}

					AudioManager.getInstance().playSound("sound/光标移动界面");
					
					entity.RootViewTips.updateSelected(index);
				};
			}

			// Hovering the shop button forces a bounce: setting the state to 1 skips the random
			// skip inside doShopIconAction. A state of -1 means a bounce is already running, and
			// it is left alone.
			navigator.hoverDelegates[13]=delegate(){

				if(isShopIconDoing==0)
				{
					isShopIconDoing=1;

					doShopIconAction();
				}

				ui_star_effect[ui_star_effect.Length-1].SetActive(false);
				ui_star_effect[0].SetActive(false);

				AudioManager.getInstance().playSound("sound/光标移动界面");
				
				entity.RootViewTips.updateSelected(13);
			};

			navigator.ActiveDelegates=new System.Action[navigator.singleSelect.list.Length];
			
			//快速入场
			navigator.ActiveDelegates[0]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");

				enterRoomQuick();

				DCEvent.onEvent("主界面操作","快速开始");
			};

			//欢乐赛
			navigator.ActiveDelegates[1]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				HappySelectManager.getInstance().show();
				// Modes that set lastHallIndex become the default cursor on the next hall load.
				// Values 1 to 3 also reopen that mode automatically.
				DataGlobal.lastHallIndex=1;

				DCEvent.onEvent("主界面操作","欢乐赛");
			};
			//经典快速赛
			navigator.ActiveDelegates[2]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				LeisureManager.getInstance().show(true);
				DataGlobal.lastHallIndex=2;

				DCEvent.onEvent("主界面操作","休闲赛");
			};

			//SNG玩法SCENE
			navigator.ActiveDelegates[3]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				SNGSelectManager.getInstance().show();
				DataGlobal.lastHallIndex=3;

				DCEvent.onEvent("主界面操作","单桌赛");
			};

			//竞标赛
			navigator.ActiveDelegates[4]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				// This button only shows a 3-second toast.
				DialogGlobal.toast("暂未开放，敬请期待！",false,3);

				DCEvent.onEvent("主界面操作","竞标赛");
			};

			navigator.ActiveDelegates[5]=delegate(){
				entity.PersonScene.show();
				AudioManager.getInstance().playSound("sound/确认1");

				DataGlobal.lastHallIndex=5;

				DCEvent.onEvent("主界面操作","个人设置");
			};
			//点击邮件
			navigator.ActiveDelegates[6]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				MailManager.getInstance().show();

				DCEvent.onEvent("主界面操作","邮件");
			};

			navigator.ActiveDelegates[7]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				BagInfo.getInstance().show();

				DCEvent.onEvent("主界面操作","背包");
			};

			navigator.ActiveDelegates[8]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				TaskManager.getInstance().show();

				DCEvent.onEvent("主界面操作","任务");
			};



			//排行榜
			navigator.ActiveDelegates[9]=delegate(){
				entity.RankScene.show();
				AudioManager.getInstance().playSound("sound/确认1");

				DataGlobal.lastHallIndex=9;

				DCEvent.onEvent("主界面操作","排行榜");
			};

			//福利中心
			navigator.ActiveDelegates[10]=delegate(){
				AudioManager.getInstance().playSound("sound/确认1");
				BonusScene.show ();
				DataGlobal.lastHallIndex=10;

				DCEvent.onEvent("主界面操作","福利商城");
			};

			//Vip专区
			navigator.ActiveDelegates[11]=delegate(){
				VipScene.show ();
				AudioManager.getInstance().playSound("sound/确认1");
				DataGlobal.lastHallIndex=11;
				
				DCEvent.onEvent("主界面操作","VIP界面");
			};

			//优惠活动
			navigator.ActiveDelegates[12]=delegate(){
				ActivityView.show ();
				AudioManager.getInstance().playSound("sound/确认1");
				DataGlobal.lastHallIndex=12;

				DCEvent.onEvent("主界面操作","活动界面");
			};

			navigator.ActiveDelegates[13]=delegate(){
				MallScene.show ();
				AudioManager.getInstance().playSound("sound/确认1");
				DataGlobal.lastHallIndex=13;

				DCEvent.onEvent("主界面操作","商城界面");
			};

			// Back on the main menu opens the exit prompt with button 2 (quick game) preselected.
			// It shows the task-award coins still unclaimed, as computed by TaskManager.
			navigator.exitAction=delegate(){
				if(this.navigator1!=null && !this.navigator1.gameObject.activeSelf)
				{
					AudioManager.getInstance().playSound("sound/确认1");

					this.navigator1.gameObject.SetActive(true);
					this.navigator1.switchSub(2, false);

					long awardCoins=TaskManager.getInstance().scanTaskAwardCoins();
					string amountText=string.Format("别走嘛！\n您今天至少还有{0}金币未领取！！",Util.formatChips(awardCoins));
					this.ui_exit_coins_text.text=amountText;
				}
			};
			
			ButtonSwap[] array=navigator.singleSelect.list;
			
			for(int i=0;i<array.Length;i++)
			{
				GameObject go=array[i].gameObject;
				
				int index=i;
				
				EventTriggerListener.Get(go).onClick=delegate(UnityEngine.GameObject o){
					
					
					Debug.Log("onTouch:"+go.name+" "+index);
					
					// A click first moves the cursor to the clicked button, if needed, so the
					// highlight and tooltip match, then runs the same delegate as the remote's
					// confirm key.
					if(navigator.getSelectIndex()!=index){
						navigator.switchSub(index, false);
					}else{
						
					}
					
					navigator.ActiveDelegates[index]();
					
				};
				
				
				
			}

			// Shows the tooltip for the default cursor before any hover event fires.
			entity.RootViewTips.updateSelected(navigator.defaultCursor);

		}
		
		/// <summary>
		/// Exit prompt. Every button closes it first: index 0 exits the game, 1 opens the mall on
		/// child view 0, 2 starts a quick game.
		/// </summary>
		private void initNavigator1 ()
		{
			if (navigator1 == null) {
				return;
			}

			navigator1.exitAction=delegate(){
				AudioManager.getInstance().playSound("sound/取消1");
				navigator1.gameObject.SetActive(false);
			};
			
			navigator1.initDelegates(navigator1.singleSelect.list.Length);
			
			for(int i=0;i<navigator1.singleSelect.list.Length;i++)
			{
				int index=i;
				navigator1.setNavigatorHover(index,delegate{

					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				
				
				navigator1.setNavigatorActive(index,delegate{
					navigator1.gameObject.SetActive(false);

					if(index==0)
					{
						AudioManager.getInstance().playSound("sound/确认1");
						Util.ExitGame();
					}else if(index==1){
						AudioManager.getInstance().playSound("sound/确认1");
						MallScene.show();
						MallScene.DefaultChildView=0;
					}else if(index==2){
						AudioManager.getInstance().playSound("sound/确认1");
						enterRoomQuick();
					}
					
				});
			}
			
			ButtonSwap[] array=navigator1.singleSelect.list;
			
			for(int i=0;i<array.Length;i++)
			{
				GameObject go=array[i].gameObject;
				
				int index=i;
				
				EventTriggerListener.Get(go).onClick=delegate(UnityEngine.GameObject o){
					
					
					Debug.Log("onTouch:"+go.name+" "+index);
					
					// Clicking the exit button while it is not selected only moves the cursor to
					// it, so exiting by click takes two clicks. The other buttons act on the first
					// click.
					if(navigator1.getSelectIndex()!=index){
						
						if(index==0)
							navigator1.switchSub(index, false);
						else
							navigator1.ActiveDelegates[index]();
						
					}else{
						navigator1.ActiveDelegates[index]();
					}
					
				};
				
				
				
			}
			

			// A click on the "Black" backdrop closes the prompt. The empty handler on "BG" gives
			// clicks inside the panel a listener that does nothing, so they do not reach the
			// backdrop and close it.
			Transform black=navigator1.transform.FindChild("Black");
			Transform bg=navigator1.transform.FindChild("BG");
			
			if(black!=null && bg!=null)
			{
				EventTriggerListener.Get(black.gameObject).onClick=delegate(GameObject o){
					navigator1.exitAction();
				};
				
				EventTriggerListener.Get(bg.gameObject).onClick=delegate(GameObject o){
					
				};
				
			}

			// Hidden at load; the main menu's exitAction shows it.
			this.navigator1.gameObject.SetActive(false);
		}

		/// <summary>
		/// Relief dialog for players without VIP experience. Closing it also claims the relief, so
		/// every way out sends the claim.
		/// </summary>
		private void initNavigator2 ()
		{
			if (navigator2 == null) {
				return;
			}

			navigator2.exitAction=delegate(){
				AudioManager.getInstance().playSound("sound/取消1");
				navigator2.gameObject.SetActive(false);

				doRelief();
			};
			
			navigator2.initDelegates(navigator2.singleSelect.list.Length);
			
			for(int i=0;i<navigator2.singleSelect.list.Length;i++)
			{
				int index=i;
				navigator2.setNavigatorHover(index,delegate{
					
					AudioManager.getInstance().playSound("sound/光标移动界面");

				});
				
				
				navigator2.setNavigatorActive(index,delegate{

					if(index==0)
					{
						AudioManager.getInstance().playSound("sound/确认1");
						navigator2.gameObject.SetActive(false);
						doRelief();
					}else if(index==1){
						// Index 1 claims the relief and opens the mall, but does not hide this
						// dialog.
						AudioManager.getInstance().playSound("sound/确认1");
						doRelief();

						MallScene.show();
						MallScene.DefaultChildView=0;
					}

					
				});
			}
			
			ButtonSwap[] array=navigator2.singleSelect.list;
			
			for(int i=0;i<array.Length;i++)
			{
				GameObject go=array[i].gameObject;
				
				int index=i;
				
				EventTriggerListener.Get(go).onClick=delegate(UnityEngine.GameObject o){
					
					
					Debug.Log("onTouch:"+go.name+" "+index);
					
					if(navigator2.getSelectIndex()!=index){
						navigator2.switchSub(index, false);
					}

					navigator2.ActiveDelegates[index]();
				
				};
				
				
				
			}
			
			// Here the dialog root itself acts as the backdrop, and "Window3" is the panel whose
			// empty click handler takes clicks inside it without closing.
			Transform black=navigator2.transform;
			Transform bg=navigator2.transform.FindChild("Window3");
			Transform close=navigator2.transform.FindChild("Title/Back");

			if(black!=null && bg!=null)
			{
				EventTriggerListener.Get(black.gameObject).onClick=delegate(GameObject o){
					navigator2.exitAction();
				};
				
				EventTriggerListener.Get(bg.gameObject).onClick=delegate(GameObject o){
					
				};
			}

			if(close!=null)
			{
				EventTriggerListener.Get(close.gameObject).onClick=delegate(GameObject o){
					navigator2.exitAction();
				};
			}

			this.navigator2.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Sends the enter-room command (SYSTEM 6) after clearing the table queue, locking keys and
		/// showing loading. handleData undoes the lock on ENTER_OK or ENTER_ERROR. A room id of -1
		/// adds "q"=1, which is how quick start asks for any table.
		/// </summary>
		void doEnter (int roomID, long coins)
		{

			DialogGlobal.showLoading();

			keyEventLock=true;
			Debug.Log("Do Enter:"+roomID+" "+coins);
			DataGlobal.queueTable.clear();
			
			Hashtable data = new Hashtable();
			data.Add ("r", roomID);
			data.Add ("c", coins);
			if (roomID == -1) {
				data.Add ("q", 1);
			}
			SocketGlobal.sendData (CMDType.SYSTEM, 6, data);
		}

		/// <summary>
		/// Resets lastHallIndex to 0 so the next hall load puts the cursor back on quick start.
		/// </summary>
		private void enterRoomQuick()
		{
			DataGlobal.lastHallIndex = 0;
			doEnter(-1, 0);
		}

		/// <summary>
		/// Sends SYSTEM command 20 with an empty payload. No reply to it is handled in this scene.
		/// </summary>
		private void doRelief()
		{
			Debug.Log ("doRelief:获取救济金");
			Hashtable data = new Hashtable ();
			SocketGlobal.sendData (CMDType.SYSTEM, 20, data);
		}

		/// <summary>
		/// Offers the daily relief only to players with 1000 coins or fewer. A balance of 1000
		/// shows it; 1001 does not.
		/// </summary>
		private void showReliefWindows()
		{
			if (DataGlobal.player.coins > 1000) {
				return;
			}

			//默认返回UTC时间显示
			System.DateTime currentTime = new System.DateTime (1970, 1, 1, 0, 0, 0, 0).ToLocalTime ().AddSeconds (Util.getUtcTime());
			// Today's date comes from Util.getUtcTime seconds converted to local time and
			// formatted as an eight-digit yyyyMMdd string. If it equals player.salvage, today's
			// relief is taken as already claimed and nothing is shown.
			string salvageValue = currentTime.ToString ("yyyyMMdd");

			Debug.Log ("showReliefWindows curTime:" + salvageValue);

			if (salvageValue == DataGlobal.player.salvage) {
				return;
			}

			// Any positive vipExp, even an expired one, gets the simpler VIP window. Everyone else
			// gets the two-button navigator2 dialog.
			if (DataGlobal.player.vipExp > 0) {
				ui_relief_win1.SetActive(true);
			} else {
				navigator2.gameObject.SetActive(true);
			}
		}

		/** 从玩家信息模块取得金币数据变化*/
		void updateUserInfoFromPlayer( Hashtable _data )
		{
			// Only widgets whose keys appear in the change set are redrawn. A change to either VIP
			// key redraws the VIP icon, and the leisure manager is notified after every non-null
			// update.
			if( _data == null ){
				return;
			}
			//这里数据类型写死了，大家知道划算就行。

			updateUserInfo (
				_data.ContainsKey ("coins")
				, _data.ContainsKey ("bonus")
				, _data.ContainsKey ("bean")
				, _data.ContainsKey ("battleCoins")
				, _data.ContainsKey ("avatar")
				, _data.ContainsKey ("vipExp") || _data.ContainsKey ("vipExpire")
			);

			LeisureManager.getInstance().dispatchUser();
		}

		/**
		* 从全局玩家数据上取得用户信息更新显示
		* @param coinChange	表示金币值是否发生变化
		* @param bonusChange	表示奖金值是否发生变化
		* @param beanChange	表示欢乐豆是否发生变化
		* @param bCoinChange	表示淘汰赛筹码是否发生变化
		*/
		void updateUserInfo( bool coinChange = true, bool bonusChange = true, bool beanChange = true
		                    ,bool bCoinChange = true, bool avatarChange = true, bool vipChange = true)
		{
			// The nickname is always rewritten, whatever the flags say.
			ui_nick.text = DataGlobal.player.nick;

			// Each changed balance counts up with a 0.55-second numeric scramble. Coins use the
			// 100w formatter; the other balances use formatChips.
			if( coinChange )
				ui_coins.DOText(Util.formatChips100w(DataGlobal.player.coins),0.55f,false,ScrambleMode.Numerals);
			if( beanChange )
				ui_bean.DOText(Util.formatChips(DataGlobal.player.bean),0.55f,false,ScrambleMode.Numerals);
			if( bCoinChange )
				ui_battleCoins.DOText(Util.formatChips(DataGlobal.player.battleCoins),0.55f,false,ScrambleMode.Numerals);
			if( bonusChange )
				ui_bonus.DOText(Util.formatChips(DataGlobal.player.bonus),0.55f,false,ScrambleMode.Numerals);
			
			
			if (vipChange || avatarChange) {
				long vipExp=DataGlobal.player.vipExp;
				// An expired VIP counts as zero experience, so level 0, with no icon and no VIP
				// avatar or frame.
				if(DataGlobal.player.vipExpire<Util.getUtcTime())
				{
					vipExp=0;
				}
				

				int level = Util.getVipLevelFromExp (vipExp);
				
				if (vipChange) {
					// The icon's parent is hidden at level 0 and also when no sprite exists for
					// the level.
					if (level == 0) {
						ui_vip_icon.transform.parent.gameObject.SetActive (false);
					} else {
						Sprite img = Util.getVipSmallIconSprite (level);
						
						if (img != null) {
							ui_vip_icon.transform.parent.gameObject.SetActive (true);
							ui_vip_icon.overrideSprite = img;
						}else{
							ui_vip_icon.transform.parent.gameObject.SetActive (false);
						}
					}

					// The "active" animation flag is set one timer tick of 0.02 seconds later. It
					// is true only from level 10 upward.
					Animator anim = ui_vip_icon.gameObject.GetComponent<Animator> ();
					
					if (anim != null) {
						
						Util.Timer timer = new Util.Timer ();
						timer.setInterval (0.02f).setCallbackFunc (delegate(System.Object obj){
							anim.SetBool ("active", level >= 10);
						}).start (null);
					}

				}

				

				string avatarName = DataGlobal.player.avatar;
				// Avatars whose names start with "v" need at least level 1; below that the default
				// "a-0" head is shown.
				if (avatarName.StartsWith ("v") && level < 1) {
					avatarName = "a-0";
				}
				
				ui_avatar.overrideSprite = Util.getHeadSprite (avatarName);



				//头像框
				if (!avatarName.StartsWith ("v")) {
					// Non-VIP avatars always get frame0.
					UnityEngine.Sprite temp=Resources.Load<Sprite>("common/heads/frame0");
					ui_avatar_frame.overrideSprite=temp;
				}else{
					// VIP frames step every three levels and stop at 3. Level 1 gives (0)/3+1 = 1,
					// level 4 gives 2, level 7 gives 3, and level 10 gives 4, which is capped to
					// 3.
					int frameIndex=(level-1)/3+1;
					if(frameIndex>3)
					{
						frameIndex=3;
					}
					UnityEngine.Sprite temp=Resources.Load<Sprite>("common/heads/frame"+frameIndex);
					ui_avatar_frame.overrideSprite=temp;
				}
			}
		}

		/// <summary>
		/// Bounce state: 0 is idle, 1 means a bounce was requested by hovering the shop button, and
		/// -1 means a bounce is in progress.
		/// </summary>
		private int isShopIconDoing = 0;

		void doShopIconAction() {
			if (isShopIconDoing == -1) {
				return;
			}

			// Timed calls in the idle state skip one time in five, since Next(0,5) returns 0 with
			// probability 1/5. A hover request (state 1) always bounces.
			if (isShopIconDoing == 0 && random.Next (0, 5) == 0) {
				return;
			}

			isShopIconDoing = -1;

			float y = ui_shop_icon.localPosition.y;

			// Rises 40 units in 0.3 seconds, holds for 0.05 seconds by tweening to the same
			// height, then drops back with a bounce ease in 0.3 seconds. The state returns to 0
			// only after the drop, so timer calls during the animation return at once.
			ui_shop_icon.DOLocalMoveY (y + 40, 0.3f).OnComplete (
				delegate {
					ui_shop_icon.DOLocalMoveY (y + 40, 0.05f).OnComplete (
					delegate {
						ui_shop_icon.DOLocalMoveY (y, 0.3f).SetEase(Ease.OutBounce).OnComplete (
						delegate {
							isShopIconDoing = 0;
						}
						);
					}
					);
				}
				);

		}

		/// <summary>
		/// Sends SYSTEM command 7 with the index as "r". The reply is handled in handleData as
		/// ROOM_LIST_OK.
		/// </summary>
		void doGetRoomList (int index) {
			Debug.Log ("Get room");
			Hashtable data = new Hashtable();
			data.Add ("r", index);
			SocketGlobal.sendData (CMDType.SYSTEM, 7, data);
		}
	}
}
