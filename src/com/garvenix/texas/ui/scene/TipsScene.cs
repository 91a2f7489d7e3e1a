/*
 * Runs a scripted, single-hand Texas hold'em tutorial against two locally built computer
 * opponents, with no real game traffic until the end. Awake prepares the three seats and hides the
 * table, and Start queues the first step and routes every clickable control into onKeyDown. The
 * tipsStatusN methods form one chain: each step either schedules the next with Invoke or
 * Util.Timer, or installs onKeyEnterListener or onKeyEventListener, which onKeyDown calls to
 * advance. Mobile builds answer with touch buttons and a three-button dialog, other builds with
 * the bar labels and arrow/Return keys. At the end a guide award is requested, handleData reacts
 * to the server reply, and the closing dialog sends the player to a room or the hall.
 */
using UnityEngine;
using System.Collections;
using System;

using UnityEngine.UI;
using DG.Tweening;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.scene
{
	public class TipsScene : BaseScene
	{
		/// <summary>
		/// Resting local position of the hand-ranking chart. It is static, so it is captured by the
		/// first Awake and reused by later loads of the scene; setCardTipsVisible slides the chart
		/// 500 units right of this x to hide it and back to this point to show it.
		/// </summary>
		private static Vector3 originCardTipsPos = Vector3.zero;

		public Transform ui_dealer_user_pos;
		public Transform ui_dealer_player_pos;
		public Transform ui_dealer_pos;
		public Transform ui_light;
		public Transform ui_pots0;

		public Role ui_role_user;
		public Role ui_role_player;
		public Role ui_role_player2;

		public Card[] ui_common_cards;
		public Card[] ui_card_user;
		public Card[] ui_card_player;
		public Card[] ui_card_player2;

		public AnimateChip ui_chips_user;
		public AnimateChip ui_chips_player;
		public AnimateChip ui_chips_player2;

		public Text ui_user_coins;
		public Text ui_bar_up;
		public Text ui_bar_down;
		public Text ui_bar_left;
		public Text ui_bar_right;
		public Text ui_bar_ok;

		public Text ui_bet_user;
		public Text ui_bet_player;
		public Text ui_bet_player2;

		public GameObject ui_bar_bg_up;
		public GameObject ui_bar_bg_down;
		public GameObject ui_bar_bg_left;
		public GameObject ui_bar_bg_right;
		public GameObject ui_bar_bg_ok;

		public GameObject ui_dealer_msg_bg;
		public Text ui_dealer_msg_text;

		public Text ui_state_user;
		public Text ui_state_player;
		public Text ui_state_player2;

		public Transform ui_cards_tips;
		public GameObject ui_view_msg;

		public GameObject ui_effect;

		public GameObject[] ui_tips_frame;

		public GameObject ui_cards_frame_root;

		public Transform ui_keypad_tips;

		public GameObject ui_touch_cancel;
		public GameObject ui_touch_enter;

		/// <summary>
		/// Suffix appended to most dealer prompts; Awake replaces it with a tap hint on mobile
		/// builds.
		/// </summary>
		private string ActionTips= "点击确认键继续...";	// 操作确认提醒语句，会根据设备变化
		/// <summary>
		/// Stack figures for the three seats, all starting at 5000. The *DownChips methods show
		/// this value minus the current bet, and only the *SendChips callbacks actually subtract
		/// the bet once chips reach the pot.
		/// </summary>
		private long coins_user = 5000;		// 用户随机筹码数
		private long coins_player = 5000;		// 电脑1随机筹码数
		private long coins_player2 = 5000;		// 电脑2随机筹码数

		/// <summary>
		/// user_info is the shared DataGlobal.player object; the two opponents are built in Awake
		/// and exist only in this scene.
		/// </summary>
		private Player user_info;
		private Player player_info;
		private Player player2_info;

		/// <summary>
		/// Set in tipsStatus46. Until then Escape asks for confirmation, and OnDestroy reports the
		/// tutorial as unfinished.
		/// </summary>
		private bool isOvered = false;

		// 移动设备界面操作
		// 隐藏的对象
		public GameObject[] hideOnMobileGOs;
		// 入门使用的对话框按钮
		public PButton[] dealerMsgButtons;
		// 入门使用的对话框按钮文字
		public Text[] dealerMsgBtTexts;
		// 入门使用的对战框文字
		public Text dealerMsg2Text;
		// 操作状态下的按钮
		public PButton touchBtFold;
		public PButton touchBtCheck;
		public PButton touchBtRaise;
		// 操作状态下的提示
		public GameObject[] touchTips;

		/// <summary>
		/// The two hooks onKeyDown dispatches to. Return goes to onKeyEnterListener when it is set
		/// and otherwise falls through to onKeyEventListener, which is why the choice handlers test
		/// KeyCode.Return themselves. Steps clear and reinstall these to move the chain on.
		/// </summary>
		private System.Action onKeyEnterListener;
		private System.Action<KeyCode> onKeyEventListener;

		//筹码池一共多少
		private long coins_pot = 0;

		/// <summary>
		/// Makes doGetGuideAward send its request at most once, whether tipsStatus47 or OnDestroy
		/// reaches it first.
		/// </summary>
		private bool bGeted = false;
		private int cur_status = 0;

		/// <summary>
		/// Card ids handed to Card.getCard. base_cards and base_cards_user are indexed by position
		/// in ui_common_cards and ui_card_user during the demo, so they must be at least as long as
		/// those arrays; the send_* arrays supply the hand actually played.
		/// </summary>
		private static int[] base_cards = { 44, 57, 75, 38, 22 };	// 底牌
		private static int[] base_cards_user = { 27, 54 };		// 玩家手牌
		private static int[] send_cards_user = { 29, 49 };		// 玩家手牌
		private static int[] send_cards_player = { 72, 76 };	// 电脑玩家牌
		private static int[] send_cards_common = { 66, 70, 65, 77, 33 };	// 公共牌

		// Use this for initialization
		void Awake ()
		{
			// Base setup runs before any field on this scene is touched.
			base.Awake ();

			// 信息初始化
			user_info = DataGlobal.player;

			// Opponents are filled in by hand here rather than from server data; only the user
			// seat comes from DataGlobal.player.
			player_info = new Player ();
			player2_info = new Player ();

			player_info.coins = 20000;
			player_info.avatar = "va-9";
			player_info.nick = "发发";
			player_info.vipExp = 90000;
			// Sets vipExpire 86400 past the value from Util.getUtcTime, so the expiry lies ahead
			// of the current time when the role reads it.
			player_info.vipExpire = Util.getUtcTime () + 86400;

			player2_info.coins = 20000;
			player2_info.avatar = "b-1";
			player2_info.nick = "囡囡";

			// Each init call fixes the seat's displayed stack at 5000, matching the coins_*
			// fields.
			initUserInfo (user_info);
			initPlayerInfo (player_info);
			initPlayerInfo2 (player2_info);

			// 页面初始化
			ui_cards_frame_root.SetActive (false);
			// -1 matches no index, so every tip frame is hidden.
			showTipsFrame (-1);
			ui_keypad_tips.gameObject.SetActive (false);

			// All cards start hidden; tipsStatus3 and later steps switch on only the ones they
			// deal.
			for (int i = 0; i < ui_common_cards.Length; ++i) {
				ui_common_cards [i].gameObject.SetActive (false);
			}

			for (int i = 0; i < ui_card_user.Length; ++i) {
				ui_card_user [i].gameObject.SetActive (false);
			}

			for (int i = 0; i < ui_card_player.Length; ++i) {
				ui_card_player [i].gameObject.SetActive (false);
			}

			for (int i = 0; i < ui_card_player2.Length; ++i) {
				ui_card_player2 [i].gameObject.SetActive (false);
			}

			ui_light.gameObject.SetActive (false);
			ui_pots0.gameObject.SetActive (false);

			hideBar ();


			// Captured only while the static is still zero, so later scene loads keep the first
			// recorded position.
			if (originCardTipsPos == Vector3.zero) {
				originCardTipsPos = ui_cards_tips.localPosition;
			}

			// Starts hidden; setCardTipsVisible(true) activates it and moves it back to the
			// captured position.
			ui_cards_tips.gameObject.SetActive (false);

			ui_view_msg.SetActive (false);

			// 移动平台只能通过点击退出
			if (PublishConfig.bMobilePlatform) {
				ActionTips = "点击任意位置继续";

				// 找到确认按钮隐藏
				Transform vm = transform.FindChild ("viewMsg/keypad");
				if (vm != null) {
					vm.gameObject.SetActive (false);
				}
			}

			// Null slots in hideOnMobileGOs are skipped rather than raising an error.
			if (PublishConfig.bMobilePlatform && hideOnMobileGOs != null) {
				for (int i = 0; i < hideOnMobileGOs.Length; ++i) {
					if (hideOnMobileGOs [i] != null) {
						hideOnMobileGOs [i].SetActive (false);
					}
				}
			}

			// Touch buttons, touch tips and the three-button dialog stay hidden until a decision
			// step turns them on.
			hideTouchButtons ();
			this.setTouchTips (-1);

			if (dealerMsg2Text != null) {
				dealerMsg2Text.transform.parent.gameObject.SetActive (false);
			}
		}

		// Use this for initialization
		void Start ()
		{
			base.Start ();

			// Hides the dealer bubble; the welcome text appears one second later when Invoke fires
			// tipsStatus1. Invoke looks methods up by name string, so renaming any tipsStatus
			// method breaks the chain without a compile error.
			setDealerMsg (null);
			Invoke ("tipsStatus1", 1.0f);

			// Every clickable control is turned into a KeyCode and passed to onKeyDown, so taps,
			// mouse clicks and keyboard input all go through the same listeners.
			if (ui_touch_cancel != null) {
				EventTriggerListener.Get (ui_touch_cancel).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.Escape);
				};
			}

			if (ui_touch_enter != null) {
				EventTriggerListener.Get (ui_touch_enter).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.Return);
				};
			}


			// The keypad panel must have children named up, down, left, right and enter; a missing
			// child would make the .gameObject access below fail.
			if (ui_keypad_tips != null) {
				Transform up = ui_keypad_tips.FindChild ("up");
				Transform down = ui_keypad_tips.FindChild ("down");
				Transform left = ui_keypad_tips.FindChild ("left");
				Transform right = ui_keypad_tips.FindChild ("right");
				Transform enter = ui_keypad_tips.FindChild ("enter");

				EventTriggerListener.Get (up.gameObject).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.UpArrow);
				};

				EventTriggerListener.Get (down.gameObject).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.DownArrow);
				};

				EventTriggerListener.Get (left.gameObject).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.LeftArrow);
				};

				EventTriggerListener.Get (right.gameObject).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.RightArrow);
				};

				EventTriggerListener.Get (enter.gameObject).onClick = (GameObject o) => {
					this.onKeyDown (KeyCode.Return);
				};

			}

			// The five bar labels also act as buttons, giving the same choices as the arrow keys
			// and Return.
			EventTriggerListener.Get (ui_bar_up.gameObject).onClick = (GameObject o) => {
				this.onKeyDown (KeyCode.UpArrow);
			};

			EventTriggerListener.Get (ui_bar_down.gameObject).onClick = (GameObject o) => {
				this.onKeyDown (KeyCode.DownArrow);
			};

			EventTriggerListener.Get (ui_bar_left.gameObject).onClick = (GameObject o) => {
				this.onKeyDown (KeyCode.LeftArrow);
			};

			EventTriggerListener.Get (ui_bar_right.gameObject).onClick = (GameObject o) => {
				this.onKeyDown (KeyCode.RightArrow);
			};

			EventTriggerListener.Get (ui_bar_ok.gameObject).onClick = (GameObject o) => {
				this.onKeyDown (KeyCode.Return);
			};
		}

		void Update ()
		{
			base.Update ();
		}

		void OnDestroy ()
		{
			// Sends an analytics event recording whether the tutorial reached its end.
			DCEvent.onEvent ("新手引导", isOvered ? "完成" : "未完成");

			// A player who leaves while guide is still 0 gets the award request sent here; bGeted
			// stops a second request if tipsStatus47 already sent one.
			if (DataGlobal.player.guide == 0) {
				this.doGetGuideAward ();
			}


		}

		public override void onTimer ()
		{
			base.onTimer ();
		}

		/**
	__/ 服务器返回处理
	 */
		public override bool handleData (CMDType type, string code, string msg, System.Collections.Hashtable data)
		{
			// Only SYSTEM messages are handled; the return value tells the caller whether this
			// scene consumed the message, and everything else returns false.
			if (type == CMDType.SYSTEM) {
				SystemCodes mcode = Util.convertToSystemCode (code);
				string jsonData = LitJson.JsonMapper.ToJson (data);

				if (mcode == SystemCodes.ENTER_OK) {
					// sit and room go through Convert.ToInt16, which throws OverflowException for
					// values outside -32768..32767.
					int sit = Convert.ToInt16 (data ["sit"]);
					int room = Convert.ToInt16 (data ["room"]);
					long uid = Convert.ToInt64 (data ["uid"]);
					int limit = Convert.ToInt32 (data ["limit"]);

					Debug.Log ("*****************************");
					Debug.Log (uid);

					// Seat, room and limit are stored and the table scene loaded only when the uid
					// equals the local player's uid; entries for other users are still reported as
					// handled.
					if (uid.ToString ().CompareTo (DataGlobal.player.uid) == 0) {
						DataGlobal.player.sit = sit;
						DataGlobal.player.roomID = room;
						DataGlobal.player.roomType = limit;
						changeSceneAsync ("table");
					}
					return true;
				} else if (mcode == SystemCodes.ENTER_ERROR) {
					string msg2 = data ["msg"].ToString ();
					DialogGlobal.dialogOK (msg2, null, null);
					changeSceneAsync ("hall");
					return true;
				} else if (mcode == SystemCodes.GUIDE_FINISH) {
					// Award entries are converted to strings for AwardView, and closing the view
					// continues to tipsStatus48. With no award key or a non-ArrayList value
					// nothing is shown, and the final dialog is not reached from here.
					if (data.ContainsKey ("award")) {
						ArrayList awards = data ["award"] as ArrayList;

						if (awards != null) {
							string[] ps = new string[awards.Count];
							for (int i = 0; i < awards.Count; ++i) {
								ps [i] = Convert.ToString (awards [i]);
							}

							AwardView.show ("新手引导奖励", "恭喜完成新手引导", ps, "获得奖励:", delegate() {
								this.tipsStatus48 ();
							}, AwardView.AnimationType.FROM_UP);
						}
					}
					return true;
				}
			}
			return false;
		}

		/**
	__/ 快速进入房间
	 */
		private void doEnter (int roomID, long coins)
		{
			Debug.Log ("Do Enter:" + roomID + " " + coins);

			// Clears DataGlobal.queueTable before asking to enter a room. Parameters are r for the
			// room id and c for coins; q=1 is added only when roomID is -1, the value
			// enterRoomQuick passes.
			DataGlobal.queueTable.clear ();

			Hashtable _params = new Hashtable ();
			_params.Add ("r", roomID);
			_params.Add ("c", coins);

			if (roomID == -1) {
				_params.Add ("q", 1);
			}

			SocketGlobal.sendData(CMDType.SYSTEM, (int)SystemProtocols.ENTER_ROOM, _params);
		}

		private void doGetGuideAward ()
		{
			if (bGeted) {
				return;
			}

			bGeted = true;

			// SET_GUIDE is sent with an empty parameter table; the GUIDE_FINISH reply is handled
			// in handleData.
			Hashtable data = new Hashtable ();
			SocketGlobal.sendData (CMDType.SYSTEM, (int)SystemProtocols.SET_GUIDE, data);
		}

		/**
    __/ 进入新手场
    */
		private void enterRoomQuick ()
		{
			// Resets lastHallIndex to 0, then asks for a quick entry with room -1 and 0 coins.
			DataGlobal.lastHallIndex = 0;
			doEnter (-1, 0);
		}

		/**
    __/ 帮助提示相关
    */
		private void setDealerMsg (string msg = null)
		{
			// Null or empty text hides the bubble. A visible bubble first shrinks to zero over
			// 0.15s and dealerMsgShow regrows it with the new text; a hidden one is activated and
			// shown at once. Exceptions thrown in this block are caught and dropped, so the
			// calling step carries on either way.
			if (msg == null || msg == string.Empty) {
				ui_dealer_msg_text.transform.parent.gameObject.SetActive (false);
			} else {
				try {
					if (ui_dealer_msg_text.transform.parent.gameObject.activeSelf) {
						ui_dealer_msg_text.transform.parent.DOScale (Vector3.zero, 0.15f).OnComplete (() => {
							this.dealerMsgShow (msg);
						});
					} else {
						ui_dealer_msg_text.transform.parent.gameObject.SetActive (true);
						this.dealerMsgShow (msg);
					}
				} catch (System.Exception) {
					
				}
			}
		}

		private void dealerMsgShow (string msg)
		{
			// A plain bubble and the three-button dialog never show together.
			if (dealerMsg2Text != null) {
				dealerMsg2Text.transform.parent.gameObject.SetActive (false);
			}

			ui_dealer_msg_text.text = msg;

			// The background is sized from the text's preferred size plus padding: preferred
			// 200x60 gives a 230x100 background.
			float width = ui_dealer_msg_text.preferredWidth;
			float height = ui_dealer_msg_text.preferredHeight;

			RectTransform tr = ui_dealer_msg_bg.GetComponent<RectTransform> ();

			tr.sizeDelta = new Vector2 (width + 30, height + 40);

			ui_dealer_msg_text.transform.parent.localScale = Vector3.zero;

			// DOKill(false) stops the shrink tween or any other running tween without completing
			// it, so the scale-up from zero to one over 0.35s starts cleanly.
			ui_dealer_msg_text.transform.parent.DOKill (false);

			ui_dealer_msg_text.transform.parent.DOScale (Vector3.one, 0.35f);
		}


		/// <summary>
		/// Mobile quiz dialog: hides the plain bubble and shows dealerMsg2Text with three answer
		/// buttons. Labels are set only when both arrays hold exactly three entries, and a null
		/// label argument keeps the previous text. Callbacks map in order to buttons 0, 1 and 2,
		/// and the steps put the correct answer second.
		/// </summary>
		private void setDealerMsg (string dealerMsg, string bt1Txt, string bt2Txt, string bt3Txt, System.Action touchCb1, System.Action touchCb2, System.Action touchCb3)
		{
			ui_dealer_msg_text.transform.parent.gameObject.SetActive (false);
			dealerMsg2Text.transform.parent.gameObject.SetActive (true);

			dealerMsg2Text.text = dealerMsg;

			if (dealerMsgBtTexts != null && dealerMsgBtTexts.Length == 3) {
				if (dealerMsgBtTexts [0] != null && bt1Txt != null) {
					dealerMsgBtTexts [0].text = bt1Txt;
				}

				if (dealerMsgBtTexts [1] != null && bt2Txt != null) {
					dealerMsgBtTexts [1].text = bt2Txt;
				}

				if (dealerMsgBtTexts [2] != null && bt3Txt != null) {
					dealerMsgBtTexts [2].text = bt3Txt;
				}
			}

			if (dealerMsgButtons != null && dealerMsgButtons.Length == 3) {
				if (dealerMsgButtons [0] != null) {
					dealerMsgButtons [0].AddOnClickedListener (touchCb1);
				}

				if (dealerMsgButtons [1] != null) {
					dealerMsgButtons [1].AddOnClickedListener (touchCb2);
				}

				if (dealerMsgButtons [2] != null) {
					dealerMsgButtons [2].AddOnClickedListener (touchCb3);
				}
			}
		}

		/**
    __/ 返回按钮
    */
		public override void onKeyDown (KeyCode keyCode)
		{
			// Keypad Enter is treated as Return. Escape is always handled here and never reaches
			// the listeners; before tipsStatus46 it asks for confirmation before going to the
			// hall.
			if (keyCode == KeyCode.KeypadEnter) {
				keyCode = KeyCode.Return;
			}
			if (keyCode == KeyCode.Escape) {
				AudioManager.getInstance ().playSound ("sound/返回1");

				if (!isOvered) {
					DialogGlobal.dialogOK ("您还没有完成新手引导\n是否要退出？", delegate() {
						DialogGlobal.hide ();
						changeSceneAsync ("hall");
					}, null);
				} else {
					changeSceneAsync ("hall");
				}
			} else if (keyCode == KeyCode.Return && onKeyEnterListener != null) {
				onKeyEnterListener ();
			} else if (onKeyEventListener != null) {
				onKeyEventListener (keyCode);
			}
		}

		// 初始化用户
		private void initUserInfo (Player player)
		{
			// The seat shows a 5000 stack, and the coin line shows the rest of the account:
			// player.coins of 12000 displays as 7000 after Util.formatChips10w formatting.
			ui_role_user.setPlayer (player);
			ui_role_user.setChips (5000);
			ui_bet_user.transform.parent.gameObject.SetActive (false);
			ui_user_coins.text = "剩余金币：" + Util.formatChips10w (player.coins - 5000);
		}

		//初始化电脑玩家
		private void initPlayerInfo (Player player)
		{
			// Opponent seats stay hidden until tipsStatus8 switches them on.
			ui_role_player.setPlayer (player);
			ui_role_player.setChips (5000);
			ui_bet_player.transform.parent.gameObject.SetActive (false);
			ui_role_player.gameObject.SetActive (false);
		}

		//初始化电脑玩家
		private void initPlayerInfo2 (Player player)
		{
			ui_role_player2.setPlayer (player);
			ui_role_player2.setChips (5000);
			ui_bet_player2.transform.parent.gameObject.SetActive (false);
			ui_role_player2.gameObject.SetActive (false);
		}

		/// <summary>
		/// Each setBar method shows one of the five choice labels with new text; the matching
		/// ui_bar_bg_* highlight is toggled separately by the key handlers.
		/// </summary>
		private void setBarUp (string up)
		{
			ui_bar_up.gameObject.SetActive (true);
			ui_bar_up.text = up;
		}

		private void setBarDown (string down)
		{
			ui_bar_down.gameObject.SetActive (true);
			ui_bar_down.text = down;
		}

		private void setBarLeft (string left)
		{
			ui_bar_left.gameObject.SetActive (true);
			ui_bar_left.text = left;
		}

		private void setBarRight (string right)
		{
			ui_bar_right.gameObject.SetActive (true);
			ui_bar_right.text = right;
		}

		private void setBarOk (string ok)
		{
			ui_bar_ok.gameObject.SetActive (true);
			ui_bar_ok.text = ok;
		}

		private void hideBar ()
		{
			ui_bar_up.gameObject.SetActive (false);
			ui_bar_down.gameObject.SetActive (false);
			ui_bar_left.gameObject.SetActive (false);
			ui_bar_right.gameObject.SetActive (false);
			ui_bar_ok.gameObject.SetActive (false);
		}
			
		// 设置奖池
		private void setPot (long coins)
		{
			// Adds coins to the running total and displays the total, hiding the pot when it is 0
			// or less. Totals over the played hand: 250 after the blinds, 1250 after the flop
			// bets, 3750 after the turn, and 10050 after both all-ins, the amount tipsStatus45
			// pays out.
			coins_pot += (coins);
			coins = coins_pot;
			Transform pot = ui_pots0;

			if (pot != null) {
				if (coins > 0) {
					pot.gameObject.SetActive (true);
					// Finishes any running text tween at once before the new amount is written,
					// then fades the chip pile under the Bets child in from alpha 0 over 0.5s.
					pot.GetComponentInChildren<Text> ().DOKill (true);
					Chips ffframge = pot.FindChild ("Bets").GetComponentInChildren<Chips> ();
					ffframge.GetComponent<CanvasGroup> ().alpha = 0;

					pot.GetComponentInChildren<Text> ().text = Util.formatChips10w (coins);
					// After 0.1s the BG child is widened to the text rect width plus 10; the
					// callback rechecks that pot, its Text and BG still exist before touching
					// them.
					StartCoroutine (Util.DelayToDo (delegate {
						if (pot == null || pot.GetComponentInChildren<Text> () == null) {
							return;
						}
						Vector2 size = pot.GetComponentInChildren<Text> ().rectTransform.sizeDelta;
						size.x += 10;
						if (pot.FindChild ("BG") == null) {
							return;
						}
						pot.FindChild ("BG").GetComponent<RectTransform> ().sizeDelta = size;
					}, 0.1f));

					ffframge.setChips (coins);
					ffframge.GetComponent<CanvasGroup> ().DOFade (1, 0.5f);

				} else {
					pot.gameObject.SetActive (false);
				}
			}
		}

		// 用户下注
		private void userDownChips (long chip)
		{
			// Flies the seat's chip animation to ui_chips_user over 1s. On arrival it restores the
			// animation's position, shows the bet stack and label, and counts the label up over
			// 0.45s. The chip argument is the seat's whole bet for the round: after the first 100
			// is sent to the pot coins_user is 4900, so a 500 bet shows a 4400 stack.
			ui_role_user.chipsAnimate.gameObject.SetActive (true);
			ui_role_user.chipsAnimate.setChips (chip);
			Transform obj2 = ui_role_user.chipsAnimate.transform;
			Vector3 pos = obj2.localPosition;
			Transform fff1 = ui_chips_user.transform;

			ui_role_user.chipsAnimate.giveChips (obj2, fff1, 1.0f, delegate() {
				ui_role_user.chipsAnimate.transform.localPosition = pos;
				ui_role_user.chipsAnimate.gameObject.SetActive (false);
				ui_chips_user.setChips (chip);
				ui_bet_user.transform.parent.gameObject.SetActive (true);
				ui_bet_user.gameObject.SetActive (true);
				ui_bet_user.DOText (chip.ToString (), 0.45f, false, DG.Tweening.ScrambleMode.Numerals, null);
				// coins_user is not reduced here; the river all-in of 3150 takes the displayed
				// stack from 3150 to 0.
				ui_role_user.setChips (coins_user - chip);
			});

			AudioManager.getInstance ().playSound ("sound/game/加注筹码声2");
		}

		// 电脑1玩家下注
		private void playerDownChips (long chip)
		{
			// Same flow as userDownChips for the first opponent. The 250 raise and then 500 call
			// each replace the bet stack, since each value is the round's total.
			ui_role_player.chipsAnimate.gameObject.SetActive (true);
			ui_role_player.chipsAnimate.setChips (chip);
			Transform obj2 = ui_role_player.chipsAnimate.transform;
			Vector3 pos = obj2.localPosition;
			Transform fff1 = ui_chips_player.transform;

			ui_role_player.chipsAnimate.giveChips (obj2, fff1, 1.0f, delegate() {
				ui_role_player.chipsAnimate.transform.localPosition = pos;
				ui_role_player.chipsAnimate.gameObject.SetActive (false);
				ui_chips_player.setChips (chip);
				ui_bet_player.transform.parent.gameObject.SetActive (true);
				ui_bet_player.gameObject.SetActive (true);
				ui_bet_player.DOText (chip.ToString (), 0.45f, false, DG.Tweening.ScrambleMode.Numerals, null);
				ui_role_player.setChips (coins_player - chip);
			});

			AudioManager.getInstance ().playSound ("sound/game/加注筹码声2");
		}

		// 电脑玩家下注
		private void player2DownChips (long chip)
		{
			// Same flow for the second opponent, used here only for the 50 blind.
			ui_role_player2.chipsAnimate.gameObject.SetActive (true);
			ui_role_player2.chipsAnimate.setChips (chip);
			Transform obj2 = ui_role_player2.chipsAnimate.transform;
			Vector3 pos = obj2.localPosition;
			Transform fff1 = ui_chips_player2.transform;

			ui_role_player2.chipsAnimate.giveChips (obj2, fff1, 1.0f, delegate() {
				ui_role_player2.chipsAnimate.transform.localPosition = pos;
				ui_role_player2.chipsAnimate.gameObject.SetActive (false);
				ui_chips_player2.setChips (chip);
				ui_bet_player2.transform.parent.gameObject.SetActive (true);
				ui_bet_player2.gameObject.SetActive (true);
				ui_bet_player2.DOText (chip.ToString (), 0.45f, false, DG.Tweening.ScrambleMode.Numerals, null);
				ui_role_player2.setChips (coins_player2 - chip);
			});

			AudioManager.getInstance ().playSound ("sound/game/加注筹码声2");
		}

		// 用户发筹码
		private void userSendChips (long chip, System.Action callback = null)
		{
			// Flies the bet stack into the pot over 1s, puts the stack back and hides its parent.
			// The callback runs before coins_user is reduced, so code inside the callback still
			// sees the old stack value.
			ui_bet_user.gameObject.SetActive (false);
			Transform obj = ui_chips_user.transform;
			Vector3 pos = obj.localPosition;
			Transform fff1 = ui_pots0;
			ui_chips_user.giveChips (obj, fff1, 1.0f, delegate() {
				ui_chips_user.transform.localPosition = pos;
				(ui_chips_user.transform.parent.gameObject).SetActive (false);
				if (callback != null) {
					callback ();
				}
				coins_user -= chip;
			});
		}

		// 电脑1玩家发筹码
		private void playerSendChips (long chip, System.Action callback = null)
		{ 
			// Same as userSendChips for the first opponent, reducing coins_player after the
			// callback.
			ui_bet_player.gameObject.SetActive (false);
			Transform obj1 = ui_chips_player.transform;
			Vector3 pos = obj1.localPosition;
			Transform fff2 = ui_pots0;
			ui_chips_player.giveChips (obj1, fff2, 1.0f, delegate() {
				ui_chips_player.transform.localPosition = pos;
				(ui_chips_player.transform.parent.gameObject).SetActive (false);
				if (callback != null) {
					callback ();
				}
				coins_player -= chip;
			});
		}

		// 电脑玩家发筹码
		private void player2SendChips (long chip, System.Action callback = null)
		{ 
			// Same as userSendChips for the second opponent; with a chip value of 0 the stack
			// object still animates and is hidden.
			ui_bet_player2.gameObject.SetActive (false);
			Transform obj1 = ui_chips_player2.transform;
			Vector3 pos = obj1.localPosition;
			Transform fff2 = ui_pots0;
			ui_chips_player2.giveChips (obj1, fff2, 1.0f, delegate() {
				ui_chips_player2.transform.localPosition = pos;
				(ui_chips_player2.transform.parent.gameObject).SetActive (false);
				if (callback != null) {
					callback ();
				}
				coins_player2 -= chip;
			});
		}

		/// <summary>
		/// Collects all three bets into the pot. Only the user's animation carries a callback, so
		/// the pot shows the combined sum when the user's chips land, e.g. 100 + 100 + 50 shows
		/// 250.
		/// </summary>
		private void sendAllChips (long user, long player, long player2 = 0)
		{
			AudioManager.getInstance ().playSound ("sound/game/加注筹码声2");

			userSendChips (user, delegate() {
				setPot (user + player + player2);
			});
			playerSendChips (player);
			player2SendChips (player2);

		}

		/**
    __/ 获取筹码池
    */
		private void getAllChips (long chip)
		{
			// Hides the pot and flies chips from it to the user's seat over 1s, then sets the
			// seat's stack to the amount passed.
			AudioManager.getInstance ().playSound ("sound/game/收筹码声");

			ui_pots0.gameObject.SetActive (false);
			ui_role_user.chipsAnimate.gameObject.SetActive (true);
			ui_role_user.chipsAnimate.setChips (chip);
			Transform obj = ui_pots0;
			Transform fff1 = ui_role_user.chipsAnimate.transform;

			ui_role_user.chipsAnimate.giveChips (obj, fff1, 1.0f, delegate() {
				ui_role_user.chipsAnimate.gameObject.SetActive (false);
				ui_role_user.setChips (chip);
			});
		}

		//牌型提示
		private void setCardTipsVisible (bool bShowed = false)
		{
			// Hiding slides the chart 500 right of its stored x over 0.25s and then deactivates
			// it; showing activates it and slides it back. A call matching the current state does
			// nothing.
			if (ui_cards_tips.gameObject.activeSelf && !bShowed) {
				ui_cards_tips.DOLocalMoveX (originCardTipsPos.x + 500, 0.25f).OnComplete (() => {
					ui_cards_tips.gameObject.SetActive (false);
				});
			} else if (!ui_cards_tips.gameObject.activeSelf && bShowed) {
				ui_cards_tips.gameObject.SetActive (true);
				ui_cards_tips.DOLocalMove (originCardTipsPos, 0.25f);
			}
		}	

		/**__/ 操作时候的提示
	 */
		private void setTouchTips (int index = -1)
		{
			// Shows at most one touch tip: the one at index, or none for -1. Null slots are
			// skipped.
			if (touchTips != null) {
				for (int i = 0; i < touchTips.Length; ++i) {
					if (touchTips [i] != null) {
						touchTips [i].SetActive (index == i);
					}
				}
			}
		}

		/**__/ 隐藏操作按钮
	 */
		private void hideTouchButtons ()
		{
			if (touchBtFold != null) {
				touchBtFold.gameObject.SetActive (false);
			}

			if (touchBtCheck != null) {
				touchBtCheck.gameObject.SetActive (false);
			}

			if (touchBtRaise != null) {
				touchBtRaise.gameObject.SetActive (false);
			}
		}

		#region  入门教程
		// 入门教程
		/**
	 * 按键提示
	 */
		private void showKeypadTips (string dir)
		{
			// Shows the keypad panel with only the child named dir visible; "ok" maps to the enter
			// child, and an empty string hides every child while leaving the panel active.
			if (ui_keypad_tips == null) {
				return;
			}

			ui_keypad_tips.gameObject.SetActive (true);

			if (dir == "ok")
				dir = "enter";

			for (int i = 0; i < ui_keypad_tips.childCount; ++i) {
				Transform tf = ui_keypad_tips.GetChild (i);

				tf.gameObject.SetActive (tf.name == dir);
			}
		}

		/**
    __/ 新手教程提示相关
    */
		private void showTipsFrame (int index)
		{
			// Shows only the frame at index, or none for -1. Indices used by the steps follow the
			// ranking order in tipsStatus5 counted from 0, e.g. 3 with full house and 9 with high
			// card.
			if (ui_tips_frame == null) {
				return;
			}

			for (int i = 0; i < ui_tips_frame.Length; ++i) {
				if (ui_tips_frame [i] != null) {
					ui_tips_frame [i].SetActive (i == index);
				}
			}
		}

		/**
    __/ 1
    */
		private void tipsStatus1 ()
		{
			// The chain has no step 2: Return here goes straight to tipsStatus3.
			setDealerMsg ("欢迎：<color='#00ff00'>" + user_info.nick + "</color>\n" +
			"我们看一下" + PublishConfig.GAMENAME + "基本的游戏界面吧！\n" +
			"<i><color='#969696'>(" + ActionTips + ")</color></i>");

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus3();
			};
		}

		/**
    __/ 3
    */
		private void tipsStatus3 ()
		{
			// The listener is cleared on entry so the previous step's handler does not stay
			// attached while this step runs.
			onKeyEnterListener = null;
			for (int i = 0; i < ui_common_cards.Length; ++i) {
				Card card = ui_common_cards [i];
				card.gameObject.SetActive (true);
				int num = base_cards [i];
				card.setCard (Card.getCard (num, false));
				card.show ();
			}

			for (int i = 0; i < ui_card_user.Length; ++i) {
				Card card = ui_card_user [i];
				card.gameObject.SetActive (true);
				int num = base_cards_user [i];
				card.setCard (Card.getCard (num, false));
				card.show ();
			}

			// The demo board shows a 3500 pot; tipsStatus7 clears it before the played hand.
			setPot (3500);

			// Moves the dealer marker onto the user's seat.
			ui_dealer_pos.position = ui_dealer_user_pos.position;

			ui_view_msg.SetActive (true);

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus4();
			};
		}
        
			
		/**
	__/ 4
	 */
		private void tipsStatus4 ()
		{
			onKeyEnterListener = null;

			setDealerMsg ("德州的牌型，由5张公共牌与自己的2张手牌\n" +
			"组成5张最大的牌型\n" +
			"<i><color='#969696'>(" + ActionTips + ")</color></i>");

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus5();
			};
		}

		/**
	__/ 5
	 */
		private void tipsStatus5 ()
		{
			onKeyEnterListener = null;

			setDealerMsg ("如右边的图示：\n" +
			"<color='#fff17d'>皇家同花顺</color> > <color='#feffa7'>同花顺</color> > <color='#fffad8'>四条</color> > <color='#e0e0be'>葫芦</color> > <color='#d2cab9'>同花</color> > \n" +
			"<color='#bcbcbc'>顺子</color> > <color='#9a9a9a'>三条</color> > <color='#7c7c7c'>两对</color> > <color='#6e6e6e'>一对</color> > <color='#6e6e6e'>高牌</color>\n" +
			"<i><color='#969696'>(" + ActionTips + ")</color></i>");

			// The ranking chart slides in beside the ranking text.
			setCardTipsVisible (true);

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus6();
			};
		}

		/**
	__/ 6
	 */
		private void tipsStatus6 ()
		{
			onKeyEnterListener = null;

			setDealerMsg ("您当前的手牌与公共牌\n" +
			"组成的最大牌型是：<color='#e0e0be'>葫芦</color>\n" +
			"接下来亲自体验一把游戏吧！\n" +
			"<i><color='#969696'>(" + ActionTips + ")</color></i>");

			// The first two common cards are dimmed to 0.6 alpha while frame 3 and the frame root
			// are shown next to the full-house explanation.
			ui_common_cards [0].gameObject.GetComponent<CanvasGroup> ().alpha = 0.6f;
			ui_common_cards [1].gameObject.GetComponent<CanvasGroup> ().alpha = 0.6f;

			ui_cards_frame_root.SetActive (true);
			showTipsFrame (3);

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus7();
			};
		}

		/**
	__/ 7
	 */
		private void tipsStatus7 ()
		{
			onKeyEnterListener = null;

			// Undoes the demo: restores alpha, hides every card and the message view, and zeroes
			// the pot. setPot(0) with coins_pot at 0 hides the pot object.
			ui_cards_frame_root.SetActive (false);
			showTipsFrame (-1);
			ui_common_cards [0].gameObject.GetComponent<CanvasGroup> ().alpha = 1.0f;
			ui_common_cards [1].gameObject.GetComponent<CanvasGroup> ().alpha = 1.0f;

			for (int i = 0; i < ui_common_cards.Length; ++i) {
				Card card = ui_common_cards [i];
				int num = base_cards [i];
				card.setCard (Card.getCard (num, false));
				card.hide ();
				card.gameObject.SetActive (false);
			}

			for (int i = 0; i < ui_card_user.Length; ++i) {
				Card card = ui_card_user [i];
				int num = base_cards_user [i];
				card.setCard (Card.getCard (num, false));
				card.hide ();
				card.gameObject.SetActive (false);
			}

			ui_view_msg.SetActive (false);

			coins_pot = 0;
			setPot (0);

			Invoke ("tipsStatus8", 1.0f);
		}

		/**
	__/ 8
	 */
		private void tipsStatus8 ()
		{
			onKeyEnterListener = null;

			// Clears the bubble and chart, then reveals both opponents before dealing.
			setDealerMsg ();
			setCardTipsVisible (false);

			ui_role_player.gameObject.SetActive (true);
			ui_role_player2.gameObject.SetActive (true);
			Invoke ("tipsStatus9", 1.5f);
		}

		/**
	__/ 9
	 */
		private void tipsStatus9 ()
		{
			// Blinds: the second opponent posts 50 and the first 100.
			player2DownChips (50);
			playerDownChips (100);

			// Deals two cards each in seat order. With delay 0.15 + 0.25*i: i=0 at 0.15s second
			// opponent card 0, i=1 at 0.40s user card 0, i=2 at 0.65s first opponent card 0, then
			// i=3..5 give everyone card 1, the last at 1.40s. handIndex is declared inside the
			// loop, so each timer keeps its own value.
			for (int i = 0; i < 2 * 3; ++i) {
				int handIndex = i / 3;

				if (i % 3 == 0) {
					new Util.Timer ().setInterval (0.15f + (i * 0.25f)).setCallbackFunc ((obj) => {
						this.ui_card_player2[handIndex].gameObject.SetActive (true);
						// Opponent cards are sent with null and false; only the user's cards get a
						// face from send_cards_user.
						this.ui_card_player2 [handIndex].sendCard (null, false);
						AudioManager.getInstance().playSound ("sound/game/发牌手牌");
					}).start ();
				} else if (i % 3 == 1) {
					new Util.Timer ().setInterval (0.15f + (i * 0.25f)).setCallbackFunc ((obj) => {
						this.ui_card_user[handIndex].gameObject.SetActive (true);
						this.ui_card_user [handIndex].sendCard (Card.getCard (send_cards_user [handIndex]));
						AudioManager.getInstance().playSound ("sound/game/发牌手牌");
					}).start ();
				} else {
					new Util.Timer ().setInterval (0.15f + (i * 0.25f)).setCallbackFunc ((obj) => {
						this.ui_card_player[handIndex].gameObject.SetActive (true);
						this.ui_card_player [handIndex].sendCard (null, false);
						AudioManager.getInstance().playSound ("sound/game/发牌手牌");
					}).start ();
				}
			}

			// The turn light points at 0 for the user; later steps use -106 for the second
			// opponent and -248 for the first.
			ui_light.gameObject.SetActive (true);
			ui_light.DORotate (new Vector3 (0, 0, 0), 0.5f);
			// Step 10 fires at 2.5s, after the last card is dealt at 1.40s.
			Invoke ("tipsStatus10", 2.5f);
		}

		/**
	__/ 10
	 */
		private void tipsStatus10 ()
		{
			ui_light.gameObject.SetActive (true);

			setDealerMsg ("现在到您操作了\n" +
			"在还没发公共牌之前\n" +
			"<color='#FF4700'>跟注</color>是个比较好的选择哦");

			// Only the call button moves on to tipsStatus11; fold and raise just repeat advice.
			if (PublishConfig.bMobilePlatform) {
				this.setTouchTips (1);

				touchBtFold.gameObject.SetActive (true);
				touchBtCheck.gameObject.SetActive (true);
				touchBtRaise.gameObject.SetActive (true);

				touchBtFold.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("还没有发公共牌呢\n您没有必要现在放弃");
				});

				touchBtCheck.AddOnClickedListener (delegate {
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
					this.tipsStatus11 ();
					this.setTouchTips (-1);
					this.hideTouchButtons ();
				});

				touchBtRaise.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("还没发公共牌之前\n" +
					"<color='#FF4700'>跟注</color>是个比较好的选择哦");
				});

			} else {
				// Return (labelled call 100) and Right both call and advance; Up and Left only
				// flash their highlight and show advice.
				setBarLeft ("弃牌");
				setBarUp ("加注");
				setBarRight ("跟注");
				setBarOk ("跟注\n" +
				"(100)");
				this.showKeypadTips ("enter");

				onKeyEventListener = delegate(KeyCode code) {
					// 操作跟注
					if (code == KeyCode.Return) {
						// An active highlight means the same choice was pressed under 0.2s ago, so
						// repeats are ignored. The advancing branches also null the listener
						// before their timer, so a second press cannot run tipsStatus11 twice.
						if (ui_bar_bg_ok.activeSelf) {
							return;
						}
						this.onKeyEventListener = null;
						AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
						ui_bar_bg_ok.SetActive (true);

						this.showKeypadTips (string.Empty);

						new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
							setDealerMsg ();
							hideBar ();
							ui_bar_bg_ok.SetActive (false);
							this.tipsStatus11 ();
						}).start ();

						// 操作跟注
					} else if (code == KeyCode.RightArrow) {
						if (ui_bar_bg_right.activeSelf) {
							return;
						}
						this.onKeyEventListener = null;
						AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
						ui_bar_bg_right.SetActive (true);

						this.showKeypadTips (string.Empty);

						new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
							setDealerMsg ();
							hideBar ();
							ui_bar_bg_right.SetActive (false);
							this.tipsStatus11 ();
						}).start ();
					} else if (code == KeyCode.UpArrow) {
						if (ui_bar_bg_up.activeSelf) {
							return;
						}
						AudioManager.getInstance ().playSound ("sound/确认1");

						ui_bar_bg_up.SetActive (true);

						new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
							ui_bar_bg_up.SetActive (false);
							setDealerMsg ("还没发公共牌之前\n" +
							"<color='#FF4700'>跟注</color>是个比较好的选择哦");
						}).start ();

					} else if (code == KeyCode.LeftArrow) {
						if (ui_bar_bg_left.activeSelf) {
							return;
						}

						AudioManager.getInstance ().playSound ("sound/确认1");

						ui_bar_bg_left.SetActive (true);

						new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
							ui_bar_bg_left.SetActive (false);
							setDealerMsg ("还没有发公共牌呢\n您没有必要现在放弃");
						}).start ();
					}
				};
			}
		}

		/**
	__/ 11
	 */
		private void tipsStatus11 ()
		{
			// The user matches the 100 blind; after 0.5s the light swings to the second opponent,
			// who shows as thinking.
			this.userDownChips (100);

			new Util.Timer ().setInterval (0.5f).setCallbackFunc ((obj) => {
				ui_light.DORotate (new Vector3 (0, 0, -106), 0.5f);
				ui_state_player2.transform.parent.gameObject.SetActive (true);
				ui_state_player2.text = "思考中";
			}).start ();

			Invoke ("tipsStatus12", 3.5f);
		}

		/**
	__/ 12
	 */
		private void tipsStatus12 ()
		{
			new Util.Timer ().setInterval (0.5f).setCallbackFunc ((obj) => {
				ui_state_player2.transform.parent.gameObject.SetActive (true);
				ui_state_player2.text = "弃牌";
			}).start ();

			// The second opponent folds; the state text changes 0.5s later, and the explanation
			// follows at 2.5s.
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.FOLD, player2_info);

			Invoke ("tipsStatus12_1", 2.5f);
		}

		/**
	__/ 12_1
	 */
		private void tipsStatus12_1 ()
		{
			setDealerMsg ("当您或其它玩家<color='#FF4700'>弃牌</color>时\n" +
			"已加注的筹码是不会退回的\n" +
			"同时也意味着<color='#ef0000'>输掉</color>了本局游戏");

			new Util.Timer ().setInterval (0.5f).setCallbackFunc ((obj) => {
				// The folded seat is greyed out half a second after the fold explanation appears.
				ui_role_player2.setDisable ();

			}).start ();

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.tipsStatus12_2();
			};
		}

		/**
	__/ 12_2
	 */
		private void tipsStatus12_2 ()
		{
			onKeyEnterListener = null;
			// The turn passes to the first opponent, who checks in tipsStatus12_3.
			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "思考中";

			Invoke ("tipsStatus12_3", 1.5f);
		}

		/**
	__/ 12_3
	 */
		private void tipsStatus12_3 ()
		{
			AudioManager.getInstance ().playSound ("sound/game/过牌");
			ui_state_player.text = "过牌";

			Invoke ("tipsStatus13", 1.5f);
		}

		/**
	__/ 13
	 */
		private void tipsStatus13 ()
		{
			onKeyEnterListener = null;
			setDealerMsg ("很好，我这就开始发公共牌咯~");
			// Collects 100 + 100 + 50 into the pot, giving 250, before the flop.
			sendAllChips (100, 100, 50);

			Invoke ("tipsStatus14", 3.0f);
		}

		/**
	__/ 14
	 */
		private void tipsStatus14 ()
		{
			// Flop: three cards at 0, 0.45 and 0.9s. card and num are loop-local, so each timer
			// deals its own card.
			for (int i = 0; i < 3; ++i) {
				// 发公共牌，公共牌是3张
				Card card = ui_common_cards [i];
				int num = send_cards_common [i];

				new Util.Timer ().setInterval (i * 0.45f).setCallbackFunc ((obj) => {
					card.gameObject.SetActive(true);
					card.sendCard (Card.getCard (num));
					AudioManager.getInstance().playSound ("sound/game/发牌TURN和RIVER");
				}).start ();
			}

			Invoke ("tipsStatus15", 3.0f);
		}

		/**
	__/ 15
	 */
		private void tipsStatus15 ()
		{
			// Drops any earlier key handler before the flop quiz is set up.
			onKeyEventListener = null;

			if (PublishConfig.bMobilePlatform) {
				// Mobile quiz: flush, pair and high card. Only the middle answer (pair) continues,
				// to tipsStatus17; wrong answers highlight a chart frame and rewrite the dialog
				// text.
				setDealerMsg ("<color='#FF4700'>翻牌圈</color>的3张公共牌已经发出,您当前的牌型是?", "同花", "对子", "高牌",
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(4);
						dealerMsg2Text.text = "<color='#FF4700'>翻牌圈</color>的3张公共牌已经发出,您当前的牌型是?\n" +
						"<color='#d2cab9'>同花</color>是指凑齐五张牌一个花色,您的牌型不是哦~";
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/game/胜利欢呼");
						setDealerMsg("恭喜您答对了，现在游戏继续");
						this.tipsStatus17();
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(9);
						dealerMsg2Text.text = "<color='#FF4700'>翻牌圈</color>的3张公共牌已经发出,您当前的牌型是?\n" +
						"<color='#6e6e6e'>高牌</color>是指没有组成任何牌型的牌,您的牌不是哦~";
					}
				);
			} else {
				setDealerMsg ("<color='#FF4700'>翻牌圈</color>的3张公共牌已经发出\n" +
				"您当前的牌型是?");

				// Desktop: Left is flush, Right is high card and Return is pair; the answer
				// handler is installed 0.2s later together with the labels.
				new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
					setBarLeft ("同花");
					setBarRight ("高牌");
					setBarOk ("对子");
					this.showKeypadTips ("enter");

					tipsStatus16 ();
				}).start ();
			}
		}

		/**
	__/ 16
	 */
		private void tipsStatus16 ()
		{
			// Only Return, the pair answer, clears the listener and moves on. Wrong answers keep
			// the listener so the user can try again, and also slide in the chart with the
			// matching frame.
			onKeyEventListener = delegate(KeyCode code) {
				// 选择对子
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					this.onKeyEventListener = null;

					AudioManager.getInstance ().playSound ("sound/game/胜利欢呼");
					ui_bar_bg_ok.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						setDealerMsg ("恭喜您答对了，现在游戏继续");
						hideBar ();
						ui_bar_bg_ok.SetActive (false);
						this.tipsStatus17 ();
					}).start ();

					// 选择高牌，错误
				} else if (code == KeyCode.RightArrow) {
					if (ui_bar_bg_right.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_right.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_right.SetActive (false);
						this.setCardTipsVisible (true);
						this.showTipsFrame (9);
						setDealerMsg ("<color='#6e6e6e'>高牌</color>是指没有组成任何牌型的牌\n" +
						"您的牌不是哦~");
					}).start ();

					// 选择同花，错误
				} else if (code == KeyCode.LeftArrow) {
					if (ui_bar_bg_left.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_left.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_left.SetActive (false);
						this.setCardTipsVisible (true);
						this.showTipsFrame (4);
						setDealerMsg ("<color='#d2cab9'>同花</color>是指凑齐五张牌一个花色\n" +
						"您的牌型不是哦~");
					}).start ();
				}
			};
		}

		/**
	__/ 17
	 */
		private void tipsStatus17 ()
		{
			// Labels the user's hand as one pair and removes the quiz aids.
			ui_state_user.transform.parent.gameObject.SetActive (true);
			ui_state_user.text = "一对";

			this.showTipsFrame (-1);
			this.setCardTipsVisible (false);
			Invoke ("tipsStatus18", 1.5f);
		}

		/**
	__/ 18
	 */
		private void tipsStatus18 ()
		{
			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);
			Invoke ("tipsStatus18_1", 0.5f);
		}

		/**
	__/ 18_1
	 */
		private void tipsStatus18_1 ()
		{
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "思考中";
			Invoke ("tipsStatus18_2", 1.5f);
		}

		/**
	__/ 18_2
	 */
		private void tipsStatus18_2 ()
		{
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.RAISE, player_info);

			ui_state_player.text = "加注";
			// The first opponent raises to 250.
			playerDownChips (250);

			Invoke ("tipsStatus19", 1.5f);
		}

		/**
	__/ 19
	 */
		private void tipsStatus19 ()
		{
			setDealerMsg (player_info.nick + "选择了<color='#FF4700'>加注</color>\n" +
			"轮到您进行操作了...");

			ui_light.DORotate (new Vector3 (0, 0, 0), 0.5f);

			ui_state_user.transform.parent.gameObject.SetActive (true);
			ui_state_user.text = "思考中";

			// Mobile: only raise continues, betting 500 and scheduling tipsStatus21; fold and call
			// repeat advice.
			if (PublishConfig.bMobilePlatform) {
				this.setTouchTips (2);

				touchBtFold.gameObject.SetActive (true);
				touchBtCheck.gameObject.SetActive (true);
				touchBtRaise.gameObject.SetActive (true);

				touchBtCheck.transform.GetComponentInChildren<Text> ().text = "跟注(250)";
				touchBtRaise.transform.GetComponentInChildren<Text> ().text = "加注(500)";

				touchBtFold.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("您拿到了场上的<color='#00ff00'>顶对(AA)</color>，没有必要现在就放弃");
				});

				touchBtCheck.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("您拿到了场上的<color='#00ff00'>顶对(AA)</color>，加点注试试看吧");
				});

				touchBtRaise.AddOnClickedListener (delegate {
					this.setTouchTips(-1);
					this.hideTouchButtons();
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.RAISE, user_info);
					ui_state_user.text = "加注";
					userDownChips (500);
					Invoke ("tipsStatus21", 1.5f);
				});
			} else {
				setBarOk ("跟注\n" +
				"(250)");
				setBarRight ("跟注");
				setBarLeft ("弃牌");
				setBarUp ("加注");

				// Desktop hints at the Up key; the key handler is installed 0.5s later by
				// tipsStatus20.
				this.showKeypadTips ("up");

				Invoke ("tipsStatus20", 0.5f);
			}
		}

		/**
	__/ 20
	 */
		private void tipsStatus20 ()
		{
			// Raising takes two presses: Up swaps the bar for a single ok label and installs a
			// nested listener, and only Return in that listener commits the 500 bet and schedules
			// tipsStatus21. Return and Right on the first level are treated as wrong answers here.
			onKeyEventListener = delegate(KeyCode code) {
				// 跟注 错误
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_ok.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_ok.SetActive (false);
						setDealerMsg ("您拿到了场上的<color='#00ff00'>顶对(AA)</color>，加点注试试看吧");
					}).start ();

					// 选择跟注，错误
				} else if (code == KeyCode.RightArrow) {
					if (ui_bar_bg_right.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_right.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_right.SetActive (false);
						setDealerMsg ("您拿到了场上的<color='#00ff00'>顶对(AA)</color>，加点注试试看吧");
					}).start ();

					// 选择加注
				} else if (code == KeyCode.UpArrow) {
					if (ui_bar_bg_up.activeSelf) {
						return;
					}
					this.onKeyEventListener = null;

					ui_bar_bg_up.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_up.SetActive (false);
						hideBar ();
						setBarOk ("加注\n" +
						"(250)");
						this.showKeypadTips ("ok");
						setDealerMsg ("很好\n我们先最小加注尝试一下吧~");

						onKeyEventListener = delegate(KeyCode ncode) {
							if (ncode == KeyCode.Return) {
								if (ui_bar_bg_ok.activeSelf) {
									return;
								}
								this.onKeyEventListener = null;
								AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.RAISE, user_info);
								ui_bar_bg_ok.SetActive (true);

								new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj2) => {
									ui_bar_bg_ok.SetActive (false);
									ui_state_user.text = "加注";
									userDownChips (500);
									hideBar ();
									this.showKeypadTips (string.Empty);
									Invoke ("tipsStatus21", 1.5f);
								}).start ();
							}
						};


					}).start ();

					// 选择弃牌
				} else if (code == KeyCode.LeftArrow) {
					if (ui_bar_bg_left.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_left.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_left.SetActive (false);
						setDealerMsg ("您拿到了场上的<color='#00ff00'>顶对(AA)</color>，没有必要现在就放弃");
					}).start ();
				}
			};

		}

		/**
	__/ 21
	 */
		private void tipsStatus21 ()
		{
			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);
			ui_state_player.text = "思考中";

			Invoke ("tipsStatus22", 1.5f);
		}

		/**
	__/ 22
	 */
		private void tipsStatus22 ()
		{
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, player_info);
			// The first opponent calls, bringing its bet to 500.
			playerDownChips (500);

			Invoke ("tipsStatus23", 1.5f);
		}

		/**
	__/ 23
	 */
		private void tipsStatus23 ()
		{
			ui_state_player.text = "跟注";

			setDealerMsg ("哇哦~" + player_info.nick + "选择了<color='#FF4700'>跟注</color>，让我们接着看下一张牌吧");

			// Collects 500 + 500 (the folded seat adds 0), raising the pot from 250 to 1250.
			sendAllChips (500, 500, 0);
			Invoke ("tipsStatus24", 2.5f);

			// Return skips the 2.5s wait; CancelInvoke removes the pending call so tipsStatus24
			// runs only once.
			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.CancelInvoke("tipsStatus24");
				this.tipsStatus24();
			};
		}

		/**
	__/ 24
	 */
		private void tipsStatus24 ()
		{
			onKeyEnterListener = null;

			//新发一张公共牌
			Card card = ui_common_cards [3];
			int num = send_cards_common [3];

			card.gameObject.SetActive (true);
			card.sendCard (Card.getCard (num));
			AudioManager.getInstance ().playSound ("sound/game/发牌TURN和RIVER");

			Invoke ("tipsStatus25", 2.5f);
		}

		/**
	__/ 25
	 */
		private void tipsStatus25 ()
		{
			if (PublishConfig.bMobilePlatform) {
				// Mobile quiz: three of a kind, two pair and straight, with two pair in the middle
				// as the correct answer leading to tipsStatus27.
				setDealerMsg ("<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?", "三条", "两对", "顺子",
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(6);
						dealerMsg2Text.text = "<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?\n" +
						"<color='#9a9a9a'>三条</color>是指有三张同样点数的牌,您的牌型不是哦~";
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/game/胜利欢呼");
						setDealerMsg("恭喜您答对了，现在游戏继续");
						this.tipsStatus27();
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(5);
						dealerMsg2Text.text = "<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?\n" +
						"<color='#bcbcbc'>顺子</color>是指凑齐五张牌点数相连,比如56789";
					}
				);
			} else {
				setDealerMsg ("<color='#FF4700'>转牌圈</color>的1张公共牌已经发出，您当前的牌型是？");

				new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
					this.setBarLeft ("三条");
					this.setBarRight ("顺子");
					this.setBarOk ("两对");
					this.showKeypadTips ("enter");

					this.tipsStatus26 ();
				}).start ();
			}
		}

		/**
	__/ 26
	 */
		private void tipsStatus26 ()
		{
			// Same pattern as tipsStatus16: Return (two pair) advances, and Right (straight) or
			// Left (three of a kind) show frames 5 or 6 and wait for another answer.
			onKeyEventListener = delegate(KeyCode code) {
				// 选择两对
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					this.onKeyEventListener = null;
					AudioManager.getInstance ().playSound ("sound/game/胜利欢呼");
					ui_bar_bg_ok.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						setDealerMsg ("恭喜您答对了,现在游戏继续");
						this.hideBar ();
						ui_bar_bg_ok.SetActive (false);
						this.tipsStatus27 ();
					}).start ();

					// 选择顺子，错误
				} else if (code == KeyCode.RightArrow) {
					if (ui_bar_bg_right.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_right.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_right.SetActive (false);

						this.setCardTipsVisible (true);
						this.showTipsFrame (5);
						setDealerMsg ("<color='#bcbcbc'>顺子</color>是指凑齐五张牌点数相连,比如56789\n" +
						"您的牌型不是哦~");
					}).start ();

					// 选择三条，错误
				} else if (code == KeyCode.LeftArrow) {
					if (ui_bar_bg_left.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_left.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_left.SetActive (false);

						this.setCardTipsVisible (true);
						this.showTipsFrame (6);
						setDealerMsg ("<color='#9a9a9a'>三条</color>是指有三张同样点数的牌\n" +
						"您的牌型不是哦~");
					}).start ();
				}
			};
		}

		/**
	__/ 27
	 */
		private void tipsStatus27 ()
		{
			this.showTipsFrame (-1);
			this.setCardTipsVisible (false);
			ui_state_user.text = "两对";

			this.Invoke ("tipsStatus28", 1.5f);
		}

		/**
	__/ 28
	 */
		private void tipsStatus28 ()
		{
			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);
			this.Invoke ("tipsStatus28_1", 1.5f);
		}

		/**
	__/ 28_1
	 */
		private void tipsStatus28_1 ()
		{
			ui_state_player.text = "思考中";
			this.Invoke ("tipsStatus28_2", 1.5f);

		}

		/**
	__/ 28_2
	 */
		private void tipsStatus28_2 ()
		{
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.RAISE, player_info);
			// The first opponent raises to 1250.
			playerDownChips (1250);
			this.Invoke ("tipsStatus28_3", 1.5f);
		}

		/**
	__/ 28_3
	 */
		private void tipsStatus28_3 ()
		{
			ui_state_player.text = "加注";

			ui_light.DORotate (new Vector3 (0, 0, 0), 0.5f);

			setDealerMsg (player_info.nick + "选择了<color='#FF4700'>加注</color>\n" +
			"接下来又轮到您操作啦~");

			this.Invoke ("tipsStatus29", 1.5f);
		}

		/**
	__/ 29
	 */
		private void tipsStatus29 ()
		{
			ui_state_user.transform.parent.gameObject.SetActive (true);
			ui_state_user.text = "思考中";

			// Here calling is the correct move: mobile call bets 1250 and schedules tipsStatus31,
			// while fold and raise repeat advice.
			if (PublishConfig.bMobilePlatform) {
				this.setTouchTips (1);

				touchBtFold.gameObject.SetActive (true);
				touchBtCheck.gameObject.SetActive (true);
				touchBtRaise.gameObject.SetActive (true);

				touchBtCheck.transform.GetComponentInChildren<Text> ().text = "跟注(1250)";
				touchBtRaise.transform.GetComponentInChildren<Text> ().text = "加注(2500)";

				touchBtFold.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg (
						"虽然" + player_info.nick + "可能是<color='#d2cab9'>同花</color>\n" +
					"但是您的牌力也不错(<color='#7c7c7c'>两对</color>)\n" +
					"没有必要现在就<color='#FF4700'>弃牌</color>");
				});

				touchBtCheck.AddOnClickedListener (delegate {
					this.setTouchTips(-1);
					this.hideTouchButtons();
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
					userDownChips (1250);
					Invoke ("tipsStatus31", 1.5f);
				});

				touchBtRaise.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("虽然您拿到了<color='#7c7c7c'>两对</color>\n" +
					"但是台面已经是4张黑桃牌面了\n" +
					"所以" + player_info.nick + "可能是<color='#d2cab9'>同花</color>\n" +
					"还是不要<color='#FF4700'>加注</color>了吧~");
				});

			} else {
				setBarOk ("跟注\n" +
				"(1250)");
				setBarRight ("跟注");
				setBarLeft ("弃牌");
				setBarUp ("加注");

				this.showKeypadTips ("enter");

				this.Invoke ("tipsStatus30", 0.5f);
			}
		}

		/**
	__/ 30
	 */
		private void tipsStatus30 ()
		{
			// Both Return and Right call 1250; Up and Left only show advice.
			onKeyEventListener = delegate(KeyCode code) {
				// 选择跟注
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
					this.onKeyEventListener = null;
					ui_bar_bg_ok.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_ok.SetActive (false);
						hideBar ();
						userDownChips (1250);
						Invoke ("tipsStatus31", 1.5f);
					}).start ();
					// 选择跟注
				} else if (code == KeyCode.RightArrow) {
					if (ui_bar_bg_right.activeSelf) {
						return;
					}
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CALL, user_info);
					this.onKeyEventListener = null;
					ui_bar_bg_right.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_right.SetActive (false);
						hideBar ();
						userDownChips (1250);
						Invoke ("tipsStatus31", 1.5f);
					}).start ();

					// 选择加注，错误
				} else if (code == KeyCode.UpArrow) {
					if (ui_bar_bg_up.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_up.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_up.SetActive (false);
						setDealerMsg ("虽然您拿到了<color='#7c7c7c'>两对</color>\n" +
						"但是台面已经是4张黑桃牌面了\n" +
						"所以" + player_info.nick + "可能是<color='#d2cab9'>同花</color>\n" +
						"还是不要<color='#FF4700'>加注</color>了吧~");
					}).start ();

					// 选择弃牌
				} else if (code == KeyCode.LeftArrow) {
					if (ui_bar_bg_left.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_left.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_left.SetActive (false);
						setDealerMsg ("虽然" + player_info.nick + "可能是<color='#d2cab9'>同花</color>\n" +
						"但是您的牌力也不错(<color='#7c7c7c'>两对</color>)\n" +
						"没有必要现在就<color='#FF4700'>弃牌</color>");
					}).start ();
				}
			};

		}

		/**
	__/ 31
	 */
		private void tipsStatus31 ()
		{
			ui_state_user.text = "跟注";
			// Collects 1250 from each seat; player2 defaults to 0, so the pot goes from 1250 to
			// 3750.
			sendAllChips (1250, 1250);

			Invoke ("tipsStatus32", 1.5f);
		}

		/**
	__/ 32
	 */
		private void tipsStatus32 ()
		{
			setDealerMsg ("很好！你选择了<color='#FF4700'>跟注</color>\n" + "我继续发第5张牌喽~");

			Invoke ("tipsStatus33", 1.5f);
		}

		/**
	__/ 33
	 */
		private void tipsStatus33 ()
		{
			setDealerMsg ();

			// River: the fifth common card from index 4.
			Card card = ui_common_cards [4];
			int num = send_cards_common [4];

			card.gameObject.SetActive (true);
			card.sendCard (Card.getCard (num));
			AudioManager.getInstance ().playSound ("sound/game/发牌TURN和RIVER");

			Invoke ("tipsStatus34", 2.5f);
		}

		/**
	__/ 34
	 */
		private void tipsStatus34 ()
		{
			if (PublishConfig.bMobilePlatform) {
				// Mobile quiz: straight flush, full house and four of a kind, with full house in
				// the middle leading to tipsStatus36.
				setDealerMsg ("<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?", "同花顺", "葫芦", "四条",
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(1);
						dealerMsg2Text.text = "<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?\n" +
						"<color='#feffa7'>同花顺</color>是指5张花色一样点数相连的牌,您的牌型不是哦~";
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/game/胜利欢呼");
						setDealerMsg("恭喜您答对了，现在游戏继续");
						this.tipsStatus36();
					},
					delegate() {
						AudioManager.getInstance().playSound("sound/确认1");
						showTipsFrame(2);
						dealerMsg2Text.text = "<color='#FF4700'>转牌圈</color>的1张公共牌已发出,您当前的牌型是?\n" +
						"<color='#fffad8'>四条</color>是指有四张同样点数的牌,您的牌型不是哦~";
					}
				);
			} else {
				setDealerMsg ("<color='#FF4700'>河牌圈</color>的1张公共牌已经发出\n" +
				"这也是最后1张公共牌了\n" +
				"您当前的牌型是?");

				new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
					setBarLeft ("同花顺");
					setBarRight ("四条");
					setBarOk ("葫芦");
					this.showKeypadTips ("enter");

					tipsStatus35 ();
				}).start ();
			}
		}

		/**
	__/ 35
	 */
		private void tipsStatus35 ()
		{
			// Return (full house) advances; Right (four of a kind) and Left (straight flush) show
			// frames 2 or 1 and wait for another answer.
			onKeyEventListener = delegate(KeyCode code) {
				// 选择葫芦
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					this.onKeyEventListener = null;
					AudioManager.getInstance ().playSound ("sound/game/胜利欢呼");
					ui_bar_bg_ok.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						setDealerMsg ("恭喜您答对了,现在游戏继续");
						hideBar ();
						ui_bar_bg_ok.SetActive (false);
						this.tipsStatus36 ();
					}).start ();

					// 选择四条，错误
				} else if (code == KeyCode.RightArrow) {
					if (ui_bar_bg_right.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_right.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_right.SetActive (false);

						this.setCardTipsVisible (true);
						this.showTipsFrame (2);
						setDealerMsg ("<color='#fffad8'>四条</color>是指有四张同样点数的牌\n" +
						"您的牌型不是哦~");
					}).start ();

					// 选择同花顺，错误
				} else if (code == KeyCode.LeftArrow) {
					if (ui_bar_bg_left.activeSelf) {
						return;
					}
					AudioManager.getInstance ().playSound ("sound/确认1");
					ui_bar_bg_left.SetActive (true);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_bar_bg_left.SetActive (false);

						this.setCardTipsVisible (true);
						this.showTipsFrame (1);
						setDealerMsg ("<color='#feffa7'>同花顺</color>是指5张花色一样点数相连的牌\n" +
						"您的牌型不是哦~");
					}).start ();
				}
			};
		}

		/**
	__/ 36
	 */
		private void tipsStatus36 ()
		{
			this.showTipsFrame (-1);

			this.setCardTipsVisible (false);

			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);

			Invoke ("tipsStatus36_1", 1.5f);
		}

		/**
	__/ 36_1
	 */
		private void tipsStatus36_1 ()
		{
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "思考中";

			Invoke ("tipsStatus36_2", 1.5f);
		}

		/**
	__/ 36_2
	 */
		private void tipsStatus36_2 ()
		{
			// The first opponent checks, and the dealer then urges the user to go all in.
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.CHECK, player_info);
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "看牌";

			Invoke ("tipsStatus37", 1.5f);
		}

		/**
	__/ 37
	 */
		private void tipsStatus37 ()
		{
			setDealerMsg (player_info.nick + "选择了<color='#FF4700'>看牌</color>\n" +
			"您的机会来了");

			// Return skips the 4.5s wait, cancelling the pending Invoke so tipsStatus37_1 runs
			// once.
			Invoke ("tipsStatus37_1", 4.5f);

			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.CancelInvoke("tipsStatus37_1");
				this.tipsStatus37_1();
			};
		}

		/**
	__/ 37_1
	 */
		private void tipsStatus37_1 ()
		{
			onKeyEnterListener = null;

			setDealerMsg ("您现在拿到的牌型是场上最大的牌型\n" +
			"您肯定能取得胜利\n" +
			"放心<color='#FF4700'>全下(All In)</color>吧！\n" +
			"去赢得对手所有筹码！");

			Invoke ("tipsStatus37_2", 1.5f);
		}

		/**
	__/ 37_2
	 */
		private void tipsStatus37_2 ()
		{
			ui_light.DORotate (new Vector3 (0, 0, 0), 0.5f);

			ui_state_user.transform.parent.gameObject.SetActive (true);
			ui_state_user.text = "思考中";

			// Mobile: only the all-in button continues; fold and call show the same advice.
			if (PublishConfig.bMobilePlatform) {
				this.setTouchTips (2);

				touchBtFold.gameObject.SetActive (true);
				touchBtCheck.gameObject.SetActive (true);
				touchBtRaise.gameObject.SetActive (true);

				touchBtCheck.transform.GetComponentInChildren<Text> ().text = "跟注(1250)";
				touchBtRaise.transform.GetComponentInChildren<Text> ().text = "全下(ALL IN)";

				touchBtFold.AddOnClickedListener (delegate {
					AudioManager.getInstance ().playSound ("sound/确认1");
					setDealerMsg ("ALL IN 吧，不会输的");
				});

				touchBtCheck.AddOnClickedListener (delegate {
					setDealerMsg ("ALL IN 吧，不会输的");
				});

				touchBtRaise.AddOnClickedListener (delegate {
					this.setTouchTips(-1);
					this.hideTouchButtons();
					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.ALLIN, user_info);
					ui_state_user.text = "ALL IN";
					// 3150 is the user's whole remaining stack: 5000 minus the 100, 500 and 1250
					// already sent to the pot.
					userDownChips (3150);
					this.Invoke ("tipsStatus39", 1.5f);
				});
			} else {
				// Desktop shows only the ok bar, and tipsStatus38 reacts to Return alone.
				setBarOk ("全下\n" +
				"(ALL IN)");
				this.showKeypadTips ("enter");

				this.Invoke ("tipsStatus38", 0.5f);
			}

		}

		/**
	__/ 38
	 */
		private void tipsStatus38 ()
		{
			onKeyEventListener = delegate(KeyCode code) {
				// 只能选择ALL IN
				if (code == KeyCode.Return) {
					if (ui_bar_bg_ok.activeSelf) {
						return;
					}
					this.onKeyEventListener = null;

					AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.ALLIN, user_info);
					ui_bar_bg_ok.SetActive (true);

					this.showKeypadTips (string.Empty);

					new Util.Timer ().setInterval (0.2f).setCallbackFunc ((obj) => {
						ui_state_user.text = "ALL IN";
						this.hideBar ();
						ui_bar_bg_ok.SetActive (false);
						userDownChips (3150);
						Invoke ("tipsStatus39", 1.5f);
					}).start ();
				}
			};
		}

		/**
	__/ 39
	 */
		private void tipsStatus39 ()
		{
			ui_light.DORotate (new Vector3 (0, 0, -248), 0.5f);
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "思考中";

			Invoke ("tipsStatus40", 2.5f);
		}

		/**
	__/ 40
	 */
		private void tipsStatus40 ()
		{
			// The first opponent also goes all in with its remaining 3150.
			playerDownChips (3150);
			AudioManager.getInstance ().dubSay (AudioManager.DUB_TYPE.ALLIN, player_info);
			ui_state_player.transform.parent.gameObject.SetActive (true);
			ui_state_player.text = "ALL IN";

			Invoke ("tipsStatus41", 2.5f);
		}

		/**
	__/ 41
	 */
		private void tipsStatus41 ()
		{
			// Collects 3150 from each, raising the pot from 3750 to 10050.
			sendAllChips (3150, 3150);

			setDealerMsg ("太棒了！他上当了！");

			Invoke ("tipsStatus42", 3.5f);
			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.CancelInvoke("tipsStatus42");
				this.tipsStatus42();
			};
		}

		/**
	__/ 42
	 */
		private void tipsStatus42 ()
		{
			onKeyEnterListener = null;

			setDealerMsg ("现在让我们看看他是什么牌吧");
			Invoke ("tipsStatus43", 1.5f);
		}

		/**
	__/ 43
	 */
		private void tipsStatus43 ()
		{
			// Reveals the first opponent's two cards from send_cards_player.
			ui_role_player.showCard1 (Card.getCard (send_cards_player [0]));
			ui_role_player.showCard2 (Card.getCard (send_cards_player [1]));

			Invoke ("tipsStatus44", 2.5f);
		}

		/**
	__/ 44
	 */
		private void tipsStatus44 ()
		{
			setDealerMsg ("他果然是<color='#d2cab9'>同花</color>，但您是<color='#e0e0be'>葫芦</color>\n" +
			"所以您毫无悬念的赢下了所有的游戏币！");

			Invoke ("tipsStatus45", 3.5f);
			// This skip handler cancels the pending step 45 without playing a sound.
			onKeyEnterListener = delegate() {
				this.CancelInvoke("tipsStatus45");
				this.tipsStatus45();
			};
		}

		/**
	__/ 45
	 */
		private void tipsStatus45 ()
		{
			onKeyEnterListener = null;
			ui_role_user.showWinner ();
			ui_effect.SetActive (true);

			Invoke ("tipsStatus46", 3.5f);
			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.CancelInvoke("tipsStatus46");
				this.tipsStatus46();
			};

			AudioManager.getInstance ().playSound ("sound/game/收筹码声");
			// Pays the whole 10050 pot to the user's seat.
			getAllChips (10050);
		}

		/**
	__/ 46
	 */
		private void tipsStatus46 ()
		{
			// Marks the tutorial finished, so Escape no longer asks for confirmation and OnDestroy
			// reports completion.
			isOvered = true;
			onKeyEnterListener = null;

			ui_role_user.hideWinner ();
			ui_effect.SetActive (false);

			Invoke ("tipsStatus47", 1.5f);
			onKeyEnterListener = delegate() {
				AudioManager.getInstance().playSound("sound/确认1");
				this.CancelInvoke("tipsStatus47");
				this.tipsStatus47();
			};
		}

		/**
    __/ 47
    */
		private void tipsStatus47 ()
		{
			onKeyEnterListener = null;

			// With guide still 0 the award is requested, and the chain continues from handleData's
			// GUIDE_FINISH branch through AwardView to tipsStatus48; otherwise the final dialog
			// opens at once.
			if (DataGlobal.player.guide == 0) {
				this.doGetGuideAward ();
			} else {
				this.tipsStatus48 ();
			}
		}

		/**
    __/ 48
    */
		private void tipsStatus48 ()
		{
			// Confirm sends a quick-entry request whose ENTER_OK reply loads the table scene;
			// cancel goes to the hall.
			DialogGlobal.dialogConfirm ("恭喜您完成新手特训\n对基本规则已经了解\n" +
			"德州扑克只有四个操作：\n" +
			"<color='#FF4700'>过牌</color>丶<color='#FF4700'>跟牌</color>丶<color='#FF4700'>加注</color>" +
			"和<color='#FF4700'>弃牌</color>\n快进游戏和其他玩家一起玩儿吧!!", delegate() {
				DialogGlobal.hide ();
				this.enterRoomQuick ();
			}, delegate() {
				this.changeSceneAsync ("hall");
			});
		}
		#endregion
	}
}
