/*
 * Runs the poker table screen. Server messages come in and become seat, chip, card and pot
 * animations, and key, button and touch input goes back out as action messages. handleData is the
 * entry point for server events. It fills info (seat maps, per-seat bets, pots, raise history) and
 * schedules most visuals through delayed coroutines, so many effects land seconds after their
 * message. Input passes through onKeyDown, onKeyUp and onKeyPress, whose meaning depends on
 * controlState, and the do* methods send the chosen action. The on-screen label texts also act as
 * enable flags, and seats are stored by server index but drawn at a rotated local index from
 * getSit, which puts the local player in slot 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;
using DG.Tweening;

namespace com.garvenix.texas.ui.scene
{
	/// <summary>
	/// Also implements IComparer, which orders two Hashtables by their "coins" entries.
	/// </summary>
	public class TableScene : BaseScene, IComparer
	{
		private const float updateInterval = 1f;

		private int matchLineCount;

		private bool isSceneChanging;

		/// <summary>
		/// True while a hand is in progress. READY and INIT_OK's run flag set it and STOP clears
		/// it. CARD_TYPE and FOLD check it before showing status, and BALANCE's final cleanup
		/// resets the table only when it is false.
		/// </summary>
		private bool isRun;

		private int upCount;

		/// <summary>
		/// Set by CALL and ALL_IN messages and cleared by CHECK. While set, takeAllBets, STOP's bet
		/// hiding and the BALANCE timeline all wait an extra 0.6 s before starting.
		/// </summary>
		private bool lastCall;

		private Hashtable SNGData;

		/// <summary>
		/// TAKE_BETS while takeAllBets is sweeping chips, WAIT after its delayed step ends;
		/// isHandleable and Update read it.
		/// </summary>
		public TableState.State state;

		/// <summary>
		/// Set when the up key starts a hold that may open the shortcut menu; onKeyPress uses it so
		/// showShort is scheduled once per hold rather than on every repeat.
		/// </summary>
		private bool isShort;

		public Button leaveButton;

		public Text allCoins;

		public Text debug;

		private float lastTime;

		private float updateTime;

		/// <summary>
		/// Set by showControlPanel when the local bet is below the table maximum; hideRaiseButton
		/// reads it to choose between the call label and the check label.
		/// </summary>
		private bool needCall;

		/// <summary>
		/// Set when the local player folds (by doFold or by a FOLD message for local seat 0) and
		/// cleared by READY. INIT_OK sets it too, so a player who has just joined counts as out
		/// until the next deal.
		/// </summary>
		private bool myFold;

		/// <summary>
		/// isPlayedWin and isPlayedAnimate each allow one celebration effect per hand in
		/// balanceChips; resetStatus clears both on READY.
		/// </summary>
		private bool isPlayedWin;

		private bool isBalanceLock;

		private bool isPlayedAnimate;

		/// <summary>
		/// True while the server has the local player on auto-play (desktop only); checkAFK and the
		/// key handlers switch behaviour on it.
		/// </summary>
		private bool isAFK;

		public Button testSendButton;

		public Transform arrow;

		/// <summary>
		/// Copied from INIT_OK's run flag: true when the player joined during a running hand, which
		/// makes isMyFold report folded until READY clears it.
		/// </summary>
		private bool alreadyRun;

		/// <summary>
		/// Becomes true at the end of the first INIT_OK. BALANCE messages are ignored until then,
		/// and showArrow runs only for that first init.
		/// </summary>
		private bool isInit;

		/// <summary>
		/// Hand-type code received by CARD_TYPE while no hand is running; BALANCE's delayed step
		/// shows it once the public cards have been dealt.
		/// </summary>
		private int newCardType;

		/// <summary>
		/// Bonus value taken at init; the leave summaries report the current bonus minus this
		/// value.
		/// </summary>
		private long oldBonus;

		private long oldHappyScore;

		/// <summary>
		/// Table state shared by all handlers: seat maps, per-seat bets and pots (server seat
		/// order), side pots, raise history, room id and counters.
		/// </summary>
		private TableInfo info = new TableInfo();

		/// <summary>
		/// The five caches are filled by child name in init. The four seat caches are indexed by
		/// local seat, where 0 is the local player; cardCache holds the five public card slots.
		/// </summary>
		private ArrayList playerCache = new ArrayList();

		private ArrayList cardCache = new ArrayList();

		private ArrayList betCache = new ArrayList();

		private ArrayList buttonsCache = new ArrayList();

		/// <summary>
		/// Nine pot slots: slot 8 is the main pot, slots 0–7 take side pots by their server index.
		/// </summary>
		private ArrayList potCache = new ArrayList();

		/// <summary>
		/// Lets INIT_OK send the automatic sit-down request only on the first init of this scene.
		/// </summary>
		private bool firstIn = true;

		/// <summary>
		/// Length of the current turn timer in seconds, from TIMECOUNT's time or INIT_OK's timeAll
		/// (both sent in milliseconds and divided by 1000).
		/// </summary>
		private float waitCount = 30f;

		/// <summary>
		/// Nine seats; every per-seat array and loop is sized by this.
		/// </summary>
		private int MAX_SIT = 9;

		/// <summary>
		/// Time.fixedTime at which the current turn timer started, or -1 before any timer has run.
		/// </summary>
		private float countTime = -1f;

		/// <summary>
		/// Remaining room time in milliseconds as sent by INIT_OK; onTimer and BALANCE subtract the
		/// seconds passed since updateTime.
		/// </summary>
		private int timeLast = -1;

		/// <summary>
		/// Seat whose timer bar is draining; Update shrinks its bar, and stopCount empties it and
		/// clears this field.
		/// </summary>
		public Role timerRole;

		public Button checkButton;

		public Button callButton;

		public Button foldButton;

		public Button raiseButton;

		public Button allInButton;

		public Button allInButton2;

		public Button emotionButton;

		public Button shortButton;

		public Transform shortBet;

		public Transform shortRaise;

		public Button afkButton;

		public Button resumeButton;

		public Button changeButton;

		public Text leftText;

		public Text rightText;

		public Text upText;

		public Text downText;

		public Text okText;

		public Button leftButton;

		public Button rightButton;

		public Button upButton;

		public Button downButton;

		public Button okButton;

		public Transform effectSlot;

		public Transform roomInfoPanel;

		public Text roomType;

		public Text roomTime;

		public Text roomName;

		public Text roomLimit;

		public Text roomTitle;

		public Text roomInfo;

		public Button plusButton;

		public Button reduceButton;

		public Button betButton;

		public Button betButton2;

		public Button cancelButton;

		public Button backButton;

		public Transform shortBar;

		public ButtonSwap touchButtonShort1;

		public ButtonSwap touchButtonShort2;

		public ButtonSwap touchButtonShort3;

		public ButtonSwap touchButtonShort4;

		public ButtonSwap touchButtonRaise;

		public ButtonSwap touchButtonCheck;

		public ButtonSwap touchButtonFold;

		public ButtonSwap touchButtonShowCard;

		public Slider touchButtonSlider;

		public Transform touchButtonSliderAllIn;

		public Transform tableNormalLeft;

		public Transform tableNormalRight;

		public Transform tableSNGLeft;

		public Transform tableSNGRight;

		public Transform tableHappyLeft;

		public Transform tableHappyRight;

		public Transform tableTypeNormal;

		public Transform tableTypeSNG;

		public Transform tableTypeHappy;

		public Transform remoteBar;

		public Transform matchInfoPanel;

		public Button dealer;

		public Transform pots;

		public Button btn;

		/// <summary>
		/// HIDE after hideAllButton, SHOW for the main fold/check/raise layout, RAISE while the
		/// raise bar is open, SHORT while the preset bar is open. The key handlers branch on it.
		/// </summary>
		private TableScene.ControlState controlState = TableScene.ControlState.SHOW;

		public Image upBG;

		public Image downBG;

		public Image leftBG;

		public Image rightBG;

		public Image okBG;

		public Transform raiseBar;

		public Text raiseText;

		private float raisePercent;

		/// <summary>
		/// Big blind, 20 until READY's bet or INIT_OK's limit replaces it. The small blind is half
		/// of it and one raise step is worth bigBet / 2.
		/// </summary>
		private long bigBet = 20L;

		/// <summary>
		/// Time of the last accepted raise step; repeats closer than 0.2 s to it are dropped.
		/// </summary>
		private float lastRaiseTime;

		/// <summary>
		/// Smallest raise the panel offers, set by calcRaiseValue; step 1 of raiseCurrentStep
		/// equals this amount.
		/// </summary>
		private long raiseBaseBet;

		/// <summary>
		/// Stack left above raiseBaseBet; setRaiseBarPercent measures the bar against it.
		/// </summary>
		private long raiseRange;

		/// <summary>
		/// Number of half-blind steps that fit in raiseRange, minus one, never below 0. A step
		/// above it means the whole stack.
		/// </summary>
		private int raiseStepMax;

		/// <summary>
		/// Current raise position. 0 or below means just call, 1 is raiseBaseBet, each further step
		/// adds bigBet / 2.
		/// </summary>
		private int raiseCurrentStep;

		/// <summary>
		/// Selected preset in the keyboard preset bar, kept between 1 and raiseShortMax, where 5
		/// stands for the whole stack.
		/// </summary>
		private int raiseShortCurrent;

		private int raiseShortMax = 5;

		/// <summary>
		/// Steps added per accepted repeat in doRaisePlus and doRaiseReduce. It grows by
		/// raiseAccelerate each time, so held keys speed up, and drops to 0 on key release.
		/// </summary>
		private int raiseSpeed;

		private int raiseAccelerate = 1;

		/// <summary>
		/// Which raise mode the panel is in. showControlPanel picks CALL, RAISE or ALL_IN, and the
		/// preset bar moves between RAISE/CALL and their SHORT_* forms.
		/// </summary>
		private TableScene.RaiseState raiseState;

		/// <summary>
		/// Time.fixedTime when the raise panel was last cancelled; doFold ignores input for 0.5 s
		/// after it.
		/// </summary>
		private float cancelLockTime;

		public Text matchInfo;

		public InfoText infoText;

		public Transform light;

		public Text rankText;

		public Text jackPointText;

		public Transform rankObject;

		public Transform jackPointObject;

		public Shortcut shortcut;

		/// <summary>
		/// Preset family (big blinds, pot fractions or raise multiples) chosen by showTouchShort
		/// and read by doTouchShort.
		/// </summary>
		private Shortcut.Type shortType;

		private int debugRotate;

		/// <summary>
		/// False while takeAllBets is sweeping chips (state TAKE_BETS), true again once its delayed
		/// step sets WAIT.
		/// </summary>
		public override bool isHandleable
		{
			get
			{
				return this.state != TableState.State.TAKE_BETS;
			}
		}

		/// <summary>
		/// init runs in Awake, before Start, so the caches and listeners exist before Start calls
		/// hideArrow.
		/// </summary>
		private void Awake()
		{
			base.Awake();
			this.init();
		}

		private void Start()
		{
			base.Start();
			this.hideArrow();
		}

		/// <summary>
		/// Shows the arrow and hides it again after 3 s through Invoke by method name; a missing
		/// arrow is skipped.
		/// </summary>
		private void showArrow()
		{
			if (this.arrow != null)
			{
				this.arrow.gameObject.SetActive(true);
				base.Invoke("hideArrow", 3f);
			}
		}

		private void hideArrow()
		{
			if (this.arrow != null)
			{
				this.arrow.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Wires every button to the shared key handlers, finds the seat, card, bet, dealer-button
		/// and pot objects by child name, hides them all, and resets the seat maps and match log.
		/// </summary>
		private void init()
		{
			// Listener wiring and the seat caches depend on the Panel child; without it only the
			// steps after this block run.
			Transform transform = base.transform.FindChild("Panel");
			if (transform != null)
			{
				this.leaveButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.confirmLeave));
				this.leaveButton.gameObject.SetActive(false);
				this.testSendButton.onClick.AddListener(delegate
				{
					this.doTestSend(null);
				});
				// Screen arrow buttons call the same onKeyDown/onKeyUp paths as the keyboard, so
				// one state machine handles both.
				EventTriggerListener.Get(this.upButton.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownUp);
				EventTriggerListener.Get(this.downButton.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownDown);
				EventTriggerListener.Get(this.leftButton.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownLeft);
				EventTriggerListener.Get(this.rightButton.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownRight);
				EventTriggerListener.Get(this.okButton.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownOK);
				EventTriggerListener.Get(this.upButton.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpUp);
				EventTriggerListener.Get(this.downButton.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpDown);
				EventTriggerListener.Get(this.leftButton.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpLeft);
				EventTriggerListener.Get(this.rightButton.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpRight);
				EventTriggerListener.Get(this.okButton.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpOK);
				// Touch buttons reuse the arrow handlers: fold acts as left, check as right, show
				// card as up. Raise opens the slider on press and acts as OK on release.
				EventTriggerListener.Get(this.touchButtonFold.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownLeft);
				EventTriggerListener.Get(this.touchButtonRaise.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doTouchRaise);
				EventTriggerListener.Get(this.touchButtonCheck.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownRight);
				EventTriggerListener.Get(this.touchButtonShowCard.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doKeyDownUp);
				EventTriggerListener.Get(this.touchButtonFold.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpLeft);
				EventTriggerListener.Get(this.touchButtonRaise.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpOK);
				EventTriggerListener.Get(this.touchButtonCheck.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpRight);
				EventTriggerListener.Get(this.touchButtonShowCard.gameObject).onUp = new EventTriggerListener.VoidDelegate(this.doKeyUpUp);
				// All four preset buttons share doTouchShort, which tells them apart by the
				// GameObject it receives.
				EventTriggerListener.Get(this.touchButtonShort1.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doTouchShort);
				EventTriggerListener.Get(this.touchButtonShort2.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doTouchShort);
				EventTriggerListener.Get(this.touchButtonShort3.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doTouchShort);
				EventTriggerListener.Get(this.touchButtonShort4.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.doTouchShort);
				// A press anywhere on the touch panel closes the raise slider.
				EventTriggerListener.Get(this.touchButtonFold.transform.parent.gameObject).onDown = new EventTriggerListener.VoidDelegate(this.hideTouchRaise);
				this.touchButtonSlider.gameObject.SetActive(false);
				// Seat objects are collected only after DataGlobal is initialised; the table skin
				// follows the room type saved on the player.
				if (DataGlobal.isInit)
				{
					this.info.type = DataGlobal.player.roomType;
					if (this.isSNGRoom())
					{
						this.showSNGTable();
					}
					else if (this.isHappyRoom())
					{
						this.showHappyTable();
					}
					else
					{
						this.showNormalTable();
					}
					Transform transform2 = base.transform.FindChild("Game");
					Transform transform3 = transform2.FindChild("Roles");
					Transform transform4 = transform2.FindChild("Cards");
					Transform transform5 = transform2.FindChild("Bets");
					Transform transform6 = transform2.FindChild("Buttons");
					Transform transform7 = transform2.FindChild("Pots");
					// Role i gets sit = i, so Role.sit is a local index, never a server seat.
					for (int i = 0; i < this.MAX_SIT; i++)
					{
						Transform transform8 = transform3.FindChild("Role" + i);
						this.playerCache.Add(transform8);
						transform8.GetComponent<Role>().sit = i;
					}
					for (int j = 0; j < 5; j++)
					{
						this.cardCache.Add(transform4.FindChild("Card" + (j + 1)));
					}
					for (int k = 0; k < this.MAX_SIT; k++)
					{
						this.betCache.Add(transform5.FindChild("Bet" + k));
					}
					for (int l = 0; l < this.MAX_SIT; l++)
					{
						this.buttonsCache.Add(transform6.FindChild("Button" + l));
					}
					for (int m = 0; m < this.MAX_SIT; m++)
					{
						this.potCache.Add(transform7.FindChild("Pot" + m));
					}
					// Everything starts hidden; hideAllStatus(true) clears the local hand label
					// too.
					this.hideAllCard();
					this.hideAllStatus(true);
					this.hideAllPlayer();
					this.hideAllBet();
					this.hideAllPot();
					this.hideAllButton(false);
				}
				// Snapshot for the bonus difference shown when leaving.
				this.oldBonus = DataGlobal.player.bonus;
			}
			// Mobile builds hide the remote-control bar and the match log.
			if (PublishConfig.bMobilePlatform)
			{
				this.remoteBar.gameObject.SetActive(false);
				this.matchInfoPanel.gameObject.SetActive(false);
			}
			this.hideAllBG();
			// Seat maps start empty; ENTER_OK and INIT_OK fill them through enterCache.
			this.info.sitMap = new Dictionary<string, Player>();
			this.info.uidMap = new Dictionary<int, string>();
			this.btn.onClick.AddListener(new UnityEngine.Events.UnityAction(this.onClick));
			this.resetMatchInfo();
			this.light.gameObject.SetActive(false);
			this.afkButton.onClick.AddListener(delegate
			{
				this.doAFK(null);
			});
			this.resumeButton.onClick.AddListener(delegate
			{
				this.doResume(null);
			});
			this.changeButton.onClick.AddListener(delegate
			{
				this.doChangeRoom(null, 0);
			});
		}

		/// <summary>
		/// Hides all three table skins. Each show* method calls this first, so one skin stays
		/// visible, plus the rank panel for SNG rooms or the jackpot panel for happy rooms.
		/// </summary>
		private void hideAllTable()
		{
			this.tableNormalLeft.gameObject.SetActive(false);
			this.tableNormalRight.gameObject.SetActive(false);
			this.tableSNGLeft.gameObject.SetActive(false);
			this.tableSNGRight.gameObject.SetActive(false);
			this.tableHappyLeft.gameObject.SetActive(false);
			this.tableHappyRight.gameObject.SetActive(false);
			this.rankObject.gameObject.SetActive(false);
			this.jackPointObject.gameObject.SetActive(false);
			this.tableTypeSNG.gameObject.SetActive(false);
			this.tableTypeHappy.gameObject.SetActive(false);
			this.tableTypeNormal.gameObject.SetActive(false);
		}

		private void showSNGTable()
		{
			this.hideAllTable();
			this.tableSNGLeft.gameObject.SetActive(true);
			this.tableSNGRight.gameObject.SetActive(true);
			this.rankObject.gameObject.SetActive(true);
			this.tableTypeSNG.gameObject.SetActive(true);
		}

		private void showHappyTable()
		{
			this.hideAllTable();
			this.tableHappyLeft.gameObject.SetActive(true);
			this.tableHappyRight.gameObject.SetActive(true);
			this.tableTypeHappy.gameObject.SetActive(true);
			this.jackPointObject.gameObject.SetActive(true);
		}

		private void showNormalTable()
		{
			this.hideAllTable();
			this.tableNormalLeft.gameObject.SetActive(true);
			this.tableNormalRight.gameObject.SetActive(true);
			this.tableTypeNormal.gameObject.SetActive(true);
		}

		private void doKeyDownUp(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click up");
			this.onKeyDown(KeyCode.UpArrow);
		}

		private void doKeyDownDown(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click down");
			this.onKeyDown(KeyCode.DownArrow);
		}

		private void doKeyDownLeft(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click left");
			this.onKeyDown(KeyCode.LeftArrow);
		}

		private void doKeyDownRight(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click right");
			this.onKeyDown(KeyCode.RightArrow);
		}

		private void doKeyDownOK(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click ok");
			this.onKeyDown(KeyCode.KeypadEnter);
		}

		private void doKeyUpUp(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click up");
			this.onKeyUp(KeyCode.UpArrow);
		}

		private void doKeyUpDown(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click down");
			this.onKeyUp(KeyCode.DownArrow);
		}

		private void doKeyUpLeft(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click left");
			this.onKeyUp(KeyCode.LeftArrow);
		}

		private void doKeyUpRight(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click right");
			this.onKeyUp(KeyCode.RightArrow);
		}

		private void doKeyUpOK(GameObject obj = null)
		{
			UnityEngine.Debug.Log("click ok");
			this.onKeyUp(KeyCode.KeypadEnter);
		}

		/// <summary>
		/// Asks LoadingScene to change rooms with fixed arguments; bound to testSendButton.
		/// </summary>
		private void doTestSend(GameObject obj = null)
		{
			LoadingScene.changeGameRoom(201, 9);
		}

		/// <summary>
		/// The first tap opens the slider at step 1, sets its maximum to raiseStepMax + 1 (the
		/// whole-stack position) and shows the presets. A tap while the slider is open goes to OK,
		/// which reaches doBet in the SHOW state.
		/// </summary>
		private void doTouchRaise(GameObject go)
		{
			if (this.touchButtonSlider.isActiveAndEnabled)
			{
				this.doKeyDownOK(go);
			}
			else
			{
				this.touchButtonSlider.gameObject.SetActive(true);
				this.touchButtonSlider.value = 1f;
				this.touchButtonSlider.maxValue = (float)(this.raiseStepMax + 1);
				this.setTouchRaise();
				this.showTouchShort();
			}
		}

		/// <summary>
		/// Sends a room-change request; a type of 0 leaves the "x" field out.
		/// </summary>
		public void doChangeRoom(GameObject obj = null, int type = 0)
		{
			UnityEngine.Debug.Log("change room");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 32);
			if (type != 0)
			{
				hashtable.Add("x", type);
			}
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// Adds up the stacks (not the current bets) of every seated player for the allCoins label.
		/// </summary>
		private void calcAllCoins()
		{
			long num = 0L;
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Player playerInfo = this.getPlayerInfo(i);
				if (playerInfo != null)
				{
					num += playerInfo.coins;
				}
			}
			this.allCoins.text = Util.formatChips10w(num);
		}

		/// <summary>
		/// Ranks by stack plus current bet, 0-based, with empty seats counted as 0. The nine totals
		/// are sorted descending, and the result is the first index whose total the local player
		/// matches or beats, so ties share the better rank. With totals 500, 300, 300, 0… and a
		/// local total of 300 the result is 1. Returns 0 without seat info.
		/// </summary>
		private int getMyRank()
		{
			long[] array = new long[this.MAX_SIT];
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Player playerInfo = this.getPlayerInfo(i);
				if (playerInfo != null)
				{
					array[i] = playerInfo.coins + this.getBet(i);
				}
				else
				{
					array[i] = 0L;
				}
			}
			Array.Sort<long>(array);
			Array.Reverse(array);
			Player playerInfo2 = this.getPlayerInfo(DataGlobal.player.sit);
			if (playerInfo2 == null)
			{
				return 0;
			}
			long num = playerInfo2.coins + this.getBet(DataGlobal.player.sit);
			for (int j = 0; j < this.MAX_SIT; j++)
			{
				if (num >= array[j])
				{
					return j;
				}
			}
			return 0;
		}

		/// <summary>
		/// Acts only when the up label holds the text BALANCE puts there for a player who took part
		/// in the hand. Clearing that label after sending stops a second request.
		/// </summary>
		private void doShowCard()
		{
			if (this.upText.text.CompareTo("亮牌") != 0)
			{
				return;
			}
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.sendData(CMDType.GAME, 11, hashtable);
			this.toggleTouchShowCard(false);
			this.upText.text = string.Empty;
			this.showEmtion();
		}

		/// <summary>
		/// Fills all nine pot slots with fixed amounts so the pot layout can be checked.
		/// </summary>
		private void testTakeBet()
		{
			this.setPot(100000L, 8);
			this.setPot(256560L, 0);
			this.setPot(356560L, 1);
			this.setPot(456000L, 2);
			this.setPot(565600L, 3);
			this.setPot(512300L, 4);
			this.setPot(112300L, 5);
			this.setPot(212300L, 6);
			this.setPot(312300L, 7);
		}

		/// <summary>
		/// Sweeps bets, cancels all running coroutines, then deals five public cards from a fixed
		/// code list, 0.3 s apart after a 1 s pause.
		/// </summary>
		private void testSendCard()
		{
			ArrayList arrayList = new ArrayList
			{
				17,
				17,
				17,
				17,
				17
			};
			int num = 0;
			this.takeAllBets(null, true);
			base.StopAllCoroutines();
			for (int i = 0; i < arrayList.Count; i++)
			{
				Transform transform = this.cardCache[i] as Transform;
				Card cardObj = transform.GetComponent<Card>();
				if (cardObj != null)
				{
					int card = Convert.ToInt16(arrayList[i]);
					string card2 = Card.getCard(card, false);
					cardObj.hideCard();
					// The delegate reads i when it runs, after the loop has finished.
					Action @do = delegate
					{
						cardObj.sendCard(card2, true, 0.2f, 0.2f);
						if (i >= arrayList.Count)
						{
							this.hideAllStatus(false);
						}
					};
					float num2;
					if (i >= 0)
					{
						int num3 = num;
						num = num3 + 1;
						num2 = num3;
					}
					else
					{
						num2 = 1f;
					}
					base.StartCoroutine(Util.DelayToDo(@do, num2 * 0.3f + 1f));
				}
			}
		}

		/// <summary>
		/// The btn button sweeps all bets into the pot.
		/// </summary>
		private void onClick()
		{
			this.takeAllBets(null, true);
		}

		/// <summary>
		/// Exclusive bounds: types 401–409 are SNG rooms and 301–309 are happy rooms; every other
		/// type uses the normal table.
		/// </summary>
		private bool isSNGRoom()
		{
			return this.info.type > 400 && this.info.type < 410;
		}

		private bool isHappyRoom()
		{
			return this.info.type > 300 && this.info.type < 310;
		}

		private void resetMatchInfo()
		{
			this.matchInfo.text = string.Empty;
			this.matchLineCount = 0;
		}

		/// <summary>
		/// Builds the dealer's result line. The hand id is "E" + room id + date + the count padded
		/// to six digits, so count 42 becomes 000042. A null playerCard switches to the wording for
		/// a win where everyone else folded.
		/// </summary>
		private void setMatchInfo(string nick, long win, string cards = null, string playerCard = null, string cardName = null)
		{
			string text = string.Concat(new string[]
			{
				"荷官：牌局<color='#03fffeff'>E",
				this.info.roomID.ToString(),
				this.info.date,
				string.Format("{0:000000}", this.info.count),
				"</color>，公共牌为",
				cards,
				"，恭喜玩家<color='#01ff04ff'>",
				nick,
				"</color>以",
				playerCard,
				"[",
				cardName,
				"]赢得",
				Util.formatChips10w(win),
				"游戏币！\n"
			});
			if (playerCard == null)
			{
				text = string.Concat(new string[]
				{
					"荷官：牌局<color='#03fffeff'>E",
					this.info.roomID.ToString(),
					this.info.date,
					string.Format("{0:000000}", this.info.count),
					"</color>，其他玩家都弃牌了！恭喜玩家<color='#01ff04ff'>",
					nick,
					"</color>赢得",
					Util.formatChips10w(win),
					"游戏币！\n"
				});
			}
			this.setMatchInfo(text, false);
		}

		/// <summary>
		/// Adds a join or leave line stamped with the local clock as HH:mm:ss.
		/// </summary>
		private void setMatchInfoUser(string nick, bool isLeave)
		{
			string text = string.Empty;
			if (isLeave)
			{
				text = "离开：玩家<color='#01ff04ff'>" + nick + "</color>于<color='#ffff00ff'>" + DateTime.Now.ToString("HH:mm:ss") + "</color>离开牌桌！\n";
			}
			else
			{
				text = "加入：玩家<color='#01ff04ff'>" + nick + "</color>于<color='#ffff00ff'>" + DateTime.Now.ToString("HH:mm:ss") + "</color>加入牌桌！\n";
			}
			this.setMatchInfo(text, false);
		}

		/// <summary>
		/// Once the log passes 1024 characters it is cleared before appending, unless noClean is
		/// set, as it is for the personal win line. The rect's height and local y are then both set
		/// to the text's preferred height.
		/// </summary>
		private void setMatchInfo(string text, bool noClean = false)
		{
			if (this.matchInfo.text.Length > 1024 && !noClean)
			{
				this.matchInfo.text = string.Empty;
			}
			this.matchInfo.text += text;
			Vector3 localPosition = this.matchInfo.rectTransform.localPosition;
			float preferredHeight = this.matchInfo.preferredHeight;
			Vector2 sizeDelta = this.matchInfo.rectTransform.sizeDelta;
			sizeDelta.y = preferredHeight;
			this.matchInfo.rectTransform.sizeDelta = sizeDelta;
			localPosition.y = preferredHeight;
			this.matchInfo.rectTransform.localPosition = localPosition;
		}

		/// <summary>
		/// Codes 1–9 map to hand labels from strongest to weakest; any other value, 0 included,
		/// gets the high-card label.
		/// </summary>
		private string getCardTypeName(int cardType)
		{
			switch (cardType)
			{
			case 1:
				return "<color='#ffff00ff'>皇家同花顺</color>";
			case 2:
				return "<color='#ffff00ff'>同花顺</color>";
			case 3:
				return "<color='#ffff00ff'>四条</color>";
			case 4:
				return "<color='#ffff00ff'>葫芦</color>";
			case 5:
				return "<color='#ffff00ff'>顺子</color>";
			case 6:
				return "<color='#ffff00ff'>同花</color>";
			case 7:
				return "<color='#ffff00ff'>三条</color>";
			case 8:
				return "<color='#ffff00ff'>两对</color>";
			case 9:
				return "<color='#ffff00ff'>一对</color>";
			default:
				return "<color='#ffff00ff'>高牌</color>";
			}
		}

		/// <summary>
		/// Expects the cardArray layout BALANCE sends, with public cards at indices 0–4. Null
		/// entries are skipped. Returns null when nothing was added, which lets the caller know
		/// there were no cards. A non-empty list shorter than five throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private string getPublicCardsText(ArrayList cardArray)
		{
			string text = null;
			if (cardArray != null && cardArray.Count > 0)
			{
				for (int i = 0; i < 5; i++)
				{
					if (cardArray[i] != null)
					{
						if (text == null)
						{
							text = string.Empty;
						}
						text += Card.getCard(Convert.ToInt16(cardArray[i]), true);
					}
				}
			}
			return text;
		}

		/// <summary>
		/// Reads the two hole cards at indices 5 and 6 and returns null unless both are present.
		/// </summary>
		private string getHandCardsText(ArrayList cardArray)
		{
			string text = null;
			if (cardArray != null && cardArray.Count > 0 && cardArray[5] != null && cardArray[6] != null)
			{
				text = Card.getCard(Convert.ToInt16(cardArray[5]), true) + Card.getCard(Convert.ToInt16(cardArray[6]), true);
			}
			return text;
		}

		/// <summary>
		/// The BG images are pressed-key highlights; buttonDown and buttonUp toggle them one at a
		/// time.
		/// </summary>
		private void hideAllBG()
		{
			this.upBG.gameObject.SetActive(false);
			this.downBG.gameObject.SetActive(false);
			this.leftBG.gameObject.SetActive(false);
			this.rightBG.gameObject.SetActive(false);
			this.okBG.gameObject.SetActive(false);
		}

		/// <summary>
		/// Sweeps every seat's bet into the pots. After 0.6 s (if lastCall) or at once, each seat
		/// with a positive bet hides its bet label and flies chips to the pots. 0.6 s later the pot
		/// labels are redrawn, statuses cleared, the scene unlocked if isLock, and state set back
		/// to WAIT. allBets is captured by the delayed closure, so it must be totalled before the
		/// coroutine runs.
		/// </summary>
		private void takeAllBets(long[] bets = null, bool isLock = true)
		{
			long allBets = 0L;
			this.state = TableState.State.TAKE_BETS;
			allBets = 0L;
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Role role = this.getRole(i);
				Transform betCache = this.getBetCache(role.sit);
				long bet = this.getBet(i);
				if (bet > 0L)
				{
					allBets += bet;
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						betCache.gameObject.SetActive(false);
						role.sendChips(betCache, this.pots, delegate
						{
							if (role != null && role.isActiveAndEnabled && role.chipsAnimate != null && role.chipsAnimate.gameObject != null)
							{
								role.chipsAnimate.gameObject.SetActive(false);
							}
						});
					}, this.lastCall ? 0.6f : 0f));
				}
			}
			// Keeps the side pots so balanceChips can later subtract each payout from them.
			if (bets != null)
			{
				this.info.sidePots = bets;
			}
			base.StartCoroutine(Util.DelayToDo(delegate
			{
				if (allBets > 0L)
				{
					AudioManager.getInstance().playSound("sound/game/收筹码声");
				}
				// With side pots, each slot is redrawn from the array. Without them, everything
				// collapses into slot 8 as old pots plus the bets just swept. Nothing is redrawn
				// when no bets were on the table.
				if (allBets > 0L && bets != null)
				{
					for (int i = 0; i < bets.Length; i++)
					{
						this.setPot(bets[i], i);
					}
				}
				else if (allBets > 0L)
				{
					this.hideAllPot();
					this.setPot(this.getAllPot() + this.getAllBet(), 8);
				}
				this.hideAllStatus(false);
				if (isLock)
				{
					this.unlockScene();
				}
				this.state = TableState.State.WAIT;
			}, (this.lastCall ? 0.6f : 0f) + 0.6f));
		}

		/// <summary>
		/// Turns the five public cards and every seat's hole cards face down.
		/// </summary>
		private void hideAllCard()
		{
			for (int i = 0; i < 5; i++)
			{
				Transform transform = this.cardCache[i] as Transform;
				if (transform != null)
				{
					Card component = transform.GetComponent<Card>();
					component.hideCard();
				}
			}
			for (int j = 0; j < this.MAX_SIT; j++)
			{
				Transform transform2 = this.playerCache[j] as Transform;
				if (transform2 != null)
				{
					Role component2 = transform2.GetComponent<Role>();
					component2.hideCard();
				}
			}
		}

		/// <summary>
		/// Clears seat status labels. The local seat (local index 0) keeps its current hand label
		/// when force is false and Card.getCardType knows the stored code. force clears it too, as
		/// on READY and INIT_OK.
		/// </summary>
		private void hideAllStatus(bool force = false)
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Transform transform = this.playerCache[i] as Transform;
				if (transform != null)
				{
					Role component = transform.GetComponent<Role>();
					if (component.sit == this.getSit(DataGlobal.player.sit) && !force)
					{
						string cardType = Card.getCardType(DataGlobal.player.cardType);
						if (cardType != null)
						{
							component.showCardStatus(cardType);
						}
						else
						{
							component.hideStatus(force);
						}
					}
					else
					{
						component.hideStatus(force);
					}
				}
			}
		}

		private void hideAllPlayer()
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Transform transform = this.playerCache[i] as Transform;
				if (transform != null)
				{
					transform.gameObject.SetActive(false);
				}
			}
		}

		private void hideAllBet()
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Transform transform = this.betCache[i] as Transform;
				if (transform != null)
				{
					transform.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Also sets every side-pot amount to 0, so pot display and info.sidePots reset together.
		/// </summary>
		private void hideAllPot()
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Transform transform = this.potCache[i] as Transform;
				if (transform != null)
				{
					transform.gameObject.SetActive(false);
					this.info.sidePots[i] = 0L;
				}
			}
		}

		/// <summary>
		/// Activates the rotated seat object for a server seat and enables its Role.
		/// </summary>
		private void initPlayer(int sit, string uid, Player info)
		{
			int num = this.getSit(sit);
			Transform transform = this.playerCache[num] as Transform;
			transform.gameObject.SetActive(true);
			Role role = this.getRole(sit);
			if (role != null)
			{
				role.setEnable();
			}
		}

		/// <summary>
		/// Status values 0, 1, 4 and 9 grey the seat out; any other value enables it.
		/// </summary>
		private void updatePlayerStatus(int sit, int status)
		{
			Role role = this.getRole(sit);
			UnityEngine.Debug.Log("error:" + status);
			if (role != null)
			{
				if (status == 4 || status == 9 || status == 1 || status == 0)
				{
					role.setDisable();
				}
				else
				{
					role.setEnable();
				}
			}
		}

		/// <summary>
		/// Hides the seat of a known uid and removes it from both maps; unknown uids are ignored.
		/// </summary>
		private void clearPlayer(string uid)
		{
			if (!this.info.sitMap.ContainsKey(uid))
			{
				return;
			}
			Player player = this.info.sitMap[uid];
			int num = this.getSit(player.sit);
			Transform transform = this.playerCache[num] as Transform;
			transform.gameObject.SetActive(false);
			this.removeCache(uid);
		}

		/// <summary>
		/// Records a server seat's bet and draws it. Labels, chip stack and seat animation are
		/// staggered over 0.1 s, 1 s and 1.5 s.
		/// </summary>
		private void setBet(int sit, long coins)
		{
			int num = this.getSit(sit);
			Role role = this.getRole(sit);
			Transform transform = this.betCache[num] as Transform;
			// info.bets uses the server seat, while the betCache index is the rotated local one.
			this.info.bets[sit] = coins;
			if (coins > 0L)
			{
				transform.gameObject.SetActive(true);
				transform.GetComponentInChildren<Text>().text = Util.formatChips10w(coins);
				transform.GetComponentInChildren<AnimateChip>().setChips(0L);
				// After 0.1 s the background is widened to the label's width plus 10, once the new
				// text has been laid out; it is skipped if the objects have gone.
				base.StartCoroutine(Util.DelayToDo(delegate
				{
					if (transform.FindChild("BG") == null || transform.GetComponentInChildren<Text>() == null)
					{
						return;
					}
					Vector2 sizeDelta = transform.GetComponentInChildren<Text>().rectTransform.sizeDelta;
					sizeDelta.x += 10f;
					transform.FindChild("BG").GetComponent<RectTransform>().sizeDelta = sizeDelta;
				}, 0.1f));
				// After 1 s the static chip stack shows the amount and the seat's flying chips are
				// hidden.
				base.StartCoroutine(Util.DelayToDo(delegate
				{
					if (transform.GetComponentInChildren<AnimateChip>() == null)
					{
						return;
					}
					transform.GetComponentInChildren<AnimateChip>().setChips(coins);
					if (role != null)
					{
						role.hideChips();
					}
				}, 1f));
				// Every path ends in unlockScene: 1.5 s later when a seat animation runs,
				// otherwise at once. A zero bet also hides the label.
				if (role != null)
				{
					role.betChips(this.getBetCache(role.sit), coins, null);
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						this.unlockScene();
					}, 1.5f));
				}
				else
				{
					this.unlockScene();
				}
			}
			else
			{
				this.unlockScene();
				transform.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Throws KeyNotFoundException for a uid missing from sitMap.
		/// </summary>
		private void setBet(string uid, long coins)
		{
			int sit = this.info.sitMap[uid].sit;
			this.setBet(sit, coins);
		}

		private void setCoins(int sit, long bet)
		{
		}

		private void setCoins(string uid, long bet)
		{
		}

		/// <summary>
		/// Writes the nick into the seat's "Nick" child.
		/// </summary>
		private void setNick(int sit, string nick)
		{
			Transform playerSprite = this.getPlayerSprite(sit);
			Text component = playerSprite.FindChild("Nick").GetComponent<Text>();
			component.text = nick;
		}

		private void setNick(string uid, string nick)
		{
			int sit = this.uidToSit(uid);
			this.setNick(sit, nick);
		}

		/// <summary>
		/// sitToUid returns null for an unmapped seat; uidToSit returns -1 for an unknown uid.
		/// </summary>
		private string sitToUid(int sit)
		{
			if (!this.info.uidMap.ContainsKey(sit))
			{
				return null;
			}
			return this.info.uidMap[sit];
		}

		private int uidToSit(string uid)
		{
			if (!this.info.sitMap.ContainsKey(uid))
			{
				return -1;
			}
			return this.info.sitMap[uid].sit;
		}

		/// <summary>
		/// Converts the server seat to the local index before indexing playerCache.
		/// </summary>
		private Role getRole(int sit)
		{
			int num = this.getSit(sit);
			Transform transform = this.playerCache[num] as Transform;
			return transform.GetComponent<Role>();
		}

		/// <summary>
		/// Returns null for an unknown uid instead of rotating -1.
		/// </summary>
		private Role getRole(string uid)
		{
			int num = this.uidToSit(uid);
			if (num < 0)
			{
				return null;
			}
			return this.getRole(num);
		}

		/// <summary>
		/// Two-step lookup, seat → uid → Player; null when either map lacks the key.
		/// </summary>
		private Player getPlayerInfo(int sit)
		{
			if (!this.info.uidMap.ContainsKey(sit))
			{
				return null;
			}
			string key = this.info.uidMap[sit];
			return this.getPlayerInfo(key);
		}

		private Player getPlayerInfo(string uid)
		{
			if (this.info.sitMap == null)
			{
				return null;
			}
			if (!this.info.sitMap.ContainsKey(uid))
			{
				return null;
			}
			Player result = this.info.sitMap[uid];
			return result;
		}

		private Transform getPlayerSprite(int sit)
		{
			int num = this.getSit(sit);
			Transform transform = this.playerCache[num] as Transform;
			return transform;
		}

		private Transform getPlayerSprite(string uid)
		{
			if (!this.info.sitMap.ContainsKey(uid))
			{
				return null;
			}
			Player player = this.info.sitMap[uid];
			return this.getPlayerSprite(player.sit);
		}

		/// <summary>
		/// Rotates a server seat so the local player's seat becomes 0. With the local seat 3,
		/// server seat 1 gives 1 − 3 = −2, then 9 − 2 = 7. Any seat from −9 to 8 lands in 0–8; with
		/// no player data the rotation is 0.
		/// </summary>
		private int getSit(int sit)
		{
			int num = 0;
			if (DataGlobal.player != null)
			{
				num = DataGlobal.player.sit;
			}
			int num2 = sit - num;
			if (num2 < 0)
			{
				num2 = this.MAX_SIT + num2;
			}
			return num2 % this.MAX_SIT;
		}

		private void initSit(Hashtable sitData)
		{
		}

		private void initSitMap(Hashtable sitData)
		{
		}

		/// <summary>
		/// Restarts the turn timer on a seat. A countTime of 0 or less starts it now; INIT_OK
		/// passes an earlier start time to resume a timer already running. Unknown uids leave no
		/// timer running.
		/// </summary>
		private void startCount(string uid, float countTime = 0f)
		{
			this.stopCount();
			Role role = this.getRole(uid);
			if (role != null)
			{
				this.timerRole = role;
				role.setTimeBar(1f);
				if (countTime <= 0f)
				{
					this.countTime = Time.fixedTime;
				}
				else
				{
					this.countTime = countTime;
				}
			}
		}

		/// <summary>
		/// Acts only while a timer runs. It also calls hideAllButton(true), which clears info.uid,
		/// so showControlPanel stays hidden until the next TIMECOUNT names the local player.
		/// </summary>
		private void stopCount()
		{
			if (this.timerRole != null)
			{
				this.hideAllButton(true);
				this.timerRole.setTimeBar(0f);
				this.timerRole = null;
			}
		}

		/// <summary>
		/// A uid seen again for another player first clears the old seat so no stale seat stays on
		/// screen; the local player's entry is overwritten in place. A negative sit updates only
		/// sitMap.
		/// </summary>
		private void enterCache(int sit, string uid, Player player)
		{
			if (this.info.sitMap.ContainsKey(uid) && uid.CompareTo(DataGlobal.player.uid) != 0)
			{
				this.clearPlayer(uid);
			}
			this.info.sitMap[uid] = player;
			if (sit >= 0)
			{
				this.info.uidMap[sit] = uid;
			}
		}

		/// <summary>
		/// Looks up the seat before removing the uid, because uidToSit needs the entry still
		/// present.
		/// </summary>
		private void removeCache(string uid)
		{
			int key = this.uidToSit(uid);
			this.info.sitMap.Remove(uid);
			this.info.uidMap.Remove(key);
		}

		private Transform getButtonSprite(int sit)
		{
			int num = this.getSit(sit);
			Transform transform = this.buttonsCache[num] as Transform;
			return transform;
		}

		/// <summary>
		/// An unknown uid gives -1, which getSit rotates into a valid slot (with the local seat 0,
		/// −1 becomes 8).
		/// </summary>
		private Transform getButtonSprite(string uid)
		{
			int num = this.uidToSit(uid);
			return this.getButtonSprite(num);
		}

		/// <summary>
		/// A negative seat hides its marker. Otherwise the marker is shown and the dealer button
		/// tweens to the marker's position over 1 s. The position is read before the marker is
		/// activated.
		/// </summary>
		private void moveButton(int sit)
		{
			Transform buttonSprite = this.getButtonSprite(sit);
			RectTransform component = buttonSprite.GetComponent<RectTransform>();
			Vector3 position = component.position;
			if (sit < 0)
			{
				buttonSprite.gameObject.SetActive(false);
			}
			else
			{
				buttonSprite.gameObject.SetActive(true);
				this.dealer.transform.DOMove(position, 1f, false);
			}
		}

		/// <summary>
		/// Buys in with DataGlobal.player.tableChips; nothing is sent when that amount is 0 or
		/// less.
		/// </summary>
		private void doSitDown()
		{
			UnityEngine.Debug.Log("Sit down");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 9);
			hashtable.Add("r", DataGlobal.player.roomID);
			hashtable.Add("c", DataGlobal.player.tableChips);
			if (DataGlobal.player.tableChips > 0L)
			{
				SocketGlobal.Send(5, hashtable);
			}
		}

		private void doSendReady()
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.sendData(CMDType.GAME, 12, hashtable);
		}

		/// <summary>
		/// Plays a sound and asks for confirmation; only the confirm callback leaves.
		/// </summary>
		public void confirmLeave()
		{
			AudioManager.getInstance().playSound("sound/game/圆盘返回");
			DialogGlobal.dialogConfirm("确定退出牌桌？", delegate
			{
				DialogGlobal.hide();
				this.doLeave();
			}, null);
		}

		/// <summary>
		/// Hides controls and timer and sends the leave request. Normal rooms then lock the scene
		/// and show a summary whose close returns to the hall; SNG and happy rooms only hide the
		/// dialog, since LEAVE_OK and SNG_BALANCE report those.
		/// </summary>
		private void doLeave()
		{
			this.hideAllButton(false);
			this.stopCount();
			UnityEngine.Debug.Log("Leave");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 1);
			SocketGlobal.Send(4, hashtable);
			if (!this.isSNGRoom() && !this.isHappyRoom())
			{
				// Net result is the current stack minus everything counted into myAllBets on
				// entering. 2 000 brought in and 2 600 now gives +600. Entries use the "key|value"
				// form passed to AwardView, with the bonus entry added only when it grew.
				long num = this.getMyCoins() - this.info.myAllBets;
				long num2 = DataGlobal.player.bonus - this.oldBonus;
				int num3 = 0;
				num3++;
				if (num2 > 0L)
				{
					num3++;
				}
				string[] array = new string[num3];
				array[0] = "coins|" + num;
				if (num2 > 0L)
				{
					array[1] = "bonus|" + num2;
				}
				string text = "恭喜你完成了比赛，请再接再厉！";
				if (num > 0L)
				{
					text = "恭喜你完成了比赛！";
				}
				string title = "休闲赛结算";
				this.lockScene();
				AwardView.show(title, text, array, "本次结算", delegate
				{
					this.changeSceneAsync("hall");
				}, AwardView.AnimationType.FROM_UP);
			}
			else
			{
				DialogGlobal.hide();
			}
		}

		/// <summary>
		/// Asks the server for auto-play; AFK_OK sets the local flag.
		/// </summary>
		private void doAFK(GameObject obj = null)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 30);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// On desktop this needs the OK label to hold the auto-play text that checkAFK writes;
		/// mobile always proceeds. The flag is cleared before sending.
		/// </summary>
		private void doResume(GameObject obj = null)
		{
			if (!PublishConfig.bMobilePlatform && this.okText.text.IndexOf("托管") == -1)
			{
				return;
			}
			this.okText.text = string.Empty;
			this.isAFK = false;
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 31);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// On desktop, unless forced, the right label must hold the check text showControlPanel
		/// sets. Mobile and auto-play calls (force) skip the test. The controls are hidden before
		/// sending.
		/// </summary>
		private void doCheck(bool force = false)
		{
			if (!PublishConfig.bMobilePlatform && !force && this.rightText.text.CompareTo("过牌") != 0)
			{
				return;
			}
			this.showEmtion();
			TouchTalkView.setCanShowButtons(false);
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			this.hideAllButton(true);
			this.infoText.hide();
			this.stopCount();
			UnityEngine.Debug.Log("Check");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 5);
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// Turns raiseCurrentStep into chips. raiseBaseBet plus (step − 1) half-blinds: base 40,
		/// big blind 20, step 3 gives 40 + 2 × 20 / 2 = 60. A step of 0 or below returns the call
		/// amount instead, e.g. 20 − 10 = 10. Returns 0 without seat info.
		/// </summary>
		private long getCurrentRaise()
		{
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			if (playerInfo == null)
			{
				return 0L;
			}
			long num = this.raiseBaseBet;
			// The multiplication runs in long before the division by 2, so odd products round down
			// after multiplying.
			num += (long)(this.raiseCurrentStep - 1) * this.bigBet / 2L;
			if (this.raiseCurrentStep <= 0)
			{
				long myBet = this.getMyBet();
				long maxBet = this.getMaxBet(false);
				if (myBet <= maxBet)
				{
					return maxBet - myBet;
				}
			}
			UnityEngine.Debug.Log("----================");
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"base: ",
				this.raiseBaseBet,
				" step:",
				this.raiseCurrentStep,
				" bigBet:",
				this.bigBet,
				" bet:",
				num
			}));
			UnityEngine.Debug.Log("----================");
			// Above the top step, or within one big blind of the whole stack, the amount becomes
			// the whole stack; the result is then capped at the stack.
			if (this.raiseCurrentStep > this.raiseStepMax)
			{
				num = this.getMyCoins();
			}
			if (Math.Abs(playerInfo.coins - num) < this.bigBet)
			{
				num = this.getMyCoins();
			}
			UnityEngine.Debug.Log("bet1:" + num);
			if (num > playerInfo.coins)
			{
				num = playerInfo.coins;
			}
			UnityEngine.Debug.Log("bet2:" + num);
			return Convert.ToInt64(num);
		}

		/// <summary>
		/// Returns the formatted raise, or the all-in label once raise plus current bet reaches
		/// stack plus current bet. A negative step shows the raw call amount instead.
		/// </summary>
		private string getRaiseText()
		{
			string text = Util.formatChips10w(this.getCurrentRaise());
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			if (playerInfo == null)
			{
				return string.Empty;
			}
			if (this.raiseCurrentStep < 0)
			{
				long myBet = this.getMyBet();
				long maxBet = this.getMaxBet(false);
				if (myBet < maxBet)
				{
					return (maxBet - myBet).ToString();
				}
			}
			long num = this.getCurrentRaise() + this.getMyBet();
			if (num >= playerInfo.coins + this.getMyBet())
			{
				text = "(全下)";
			}
			return text;
		}

		/// <summary>
		/// Nothing is sent for an amount of 0 or less; the amount goes out in "c".
		/// </summary>
		private void doRaise()
		{
			long currentRaise = this.getCurrentRaise();
			if (currentRaise <= 0L)
			{
				return;
			}
			this.showEmtion();
			TouchTalkView.setCanShowButtons(false);
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			this.hideAllButton(true);
			this.stopCount();
			UnityEngine.Debug.Log("Raise:" + currentRaise);
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 6);
			hashtable.Add("r", DataGlobal.player.roomID);
			hashtable.Add("c", currentRaise);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// Proceeds only when the up or OK label contains the all-in text, which showControlPanel
		/// and setRaiseBarText set.
		/// </summary>
		private void doAllIn()
		{
			if (this.upText.text.IndexOf("全下") == -1 && this.okText.text.IndexOf("全下") == -1)
			{
				return;
			}
			TouchTalkView.setCanShowButtons(false);
			this.showEmtion();
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			this.hideAllButton(false);
			this.stopCount();
			UnityEngine.Debug.Log("All In");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 7);
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// raiseAllIn and shortAllIn both move to the top step and refresh the bar and raise text.
		/// </summary>
		private void raiseAllIn()
		{
			this.raiseCurrentStep = this.raiseStepMax;
			this.setRaiseBarPercent(this.raiseCurrentStep);
			this.raiseText.text = Util.formatChips10w(this.getCurrentRaise());
		}

		private void shortAllIn()
		{
			this.raiseCurrentStep = this.raiseStepMax;
			this.setRaiseBarPercent(this.raiseCurrentStep);
			this.raiseText.text = Util.formatChips10w(this.getCurrentRaise());
		}

		/// <summary>
		/// Ignored within 0.5 s of cancelLockTime, so leaving the raise panel and pressing left
		/// straight after does not fold. The force argument is not read.
		/// </summary>
		private void doFold(bool force = false)
		{
			if (Mathf.Abs(this.cancelLockTime - Time.fixedTime) < 0.5f)
			{
				return;
			}
			this.myFold = true;
			this.hideAllButton(true);
			TouchTalkView.setCanShowButtons(false);
			this.showEmtion();
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			UnityEngine.Debug.Log("Fold");
			this.stopCount();
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 8);
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// On desktop, unless forced, the right or OK label must contain the call text. Mobile also
		/// zeroes the auto-call amount before sending.
		/// </summary>
		private void doCall(bool force = false)
		{
			if (!PublishConfig.bMobilePlatform && !force && this.rightText.text.IndexOf("跟注") == -1 && this.okText.text.IndexOf("跟注") == -1)
			{
				UnityEngine.Debug.Log("NO CALL");
				return;
			}
			this.showEmtion();
			if (PublishConfig.bMobilePlatform)
			{
				TouchTalkView.setCallCoins(0L);
				TouchTalkView.setCanShowButtons(false);
			}
			AudioManager.getInstance().playSound("sound/game/圆盘确定");
			this.hideAllButton(true);
			this.stopCount();
			this.infoText.hide();
			UnityEngine.Debug.Log("Call");
			Hashtable hashtable = new Hashtable();
			hashtable.Add("t", 4);
			hashtable.Add("r", DataGlobal.player.roomID);
			SocketGlobal.Send(5, hashtable);
		}

		/// <summary>
		/// Single confirm path for OK and touch presets. ALL_IN goes to doAllIn. Otherwise an
		/// amount that lifts the bet to exactly the table maximum is sent as a call, and any other
		/// positive amount as a raise.
		/// </summary>
		public void doBet()
		{
			UnityEngine.Debug.Log("do bet" + this.raiseState);
			if (this.raiseState == TableScene.RaiseState.ALL_IN)
			{
				this.doAllIn();
				return;
			}
			long currentRaise = this.getCurrentRaise();
			Debug.LogError("do bet" + currentRaise);
			if (currentRaise > 0L)
			{
				long maxBet = this.getMaxBet(false);
				long myBet = this.getMyBet();
				if (myBet + this.getCurrentRaise() == maxBet)
				{
					this.doCall(false);
				}
				else
				{
					this.doRaise();
				}
				this.hideAllButton(true);
			}
		}

		/// <summary>
		/// The emotion bar stays hidden while auto-play is on.
		/// </summary>
		private void showEmtion()
		{
			if (!this.isInAFK())
			{
				TalkView.show(this.bigBet);
			}
		}

		private void hideEmtion()
		{
			TalkView.hide(false);
		}

		/// <summary>
		/// Shows a pot slot, or hides it for 0 or less. Running label tweens are completed first,
		/// the chip stack fades in from 0 to full over 0.5 s, and the background is widened after
		/// 0.1 s. Index defaults to 8, the main pot.
		/// </summary>
		private void setPot(long coins, int index = 8)
		{
			Transform transform = this.potCache[index] as Transform;
			if (transform != null)
			{
				if (coins > 0L)
				{
					transform.gameObject.SetActive(true);
					transform.GetComponentInChildren<Text>().DOKill(true);
					Chips componentInChildren = transform.FindChild("Bets").GetComponentInChildren<Chips>();
					componentInChildren.GetComponent<CanvasGroup>().alpha = 0f;
					transform.GetComponentInChildren<Text>().text = Util.formatChips10w(coins);
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						if (transform == null || transform.GetComponentInChildren<Text>() == null)
						{
							return;
						}
						Vector2 sizeDelta = transform.GetComponentInChildren<Text>().rectTransform.sizeDelta;
						sizeDelta.x += 10f;
						if (transform.FindChild("BG") == null)
						{
							return;
						}
						transform.FindChild("BG").GetComponent<RectTransform>().sizeDelta = sizeDelta;
					}, 0.1f));
					componentInChildren.setChips(coins);
					componentInChildren.GetComponent<CanvasGroup>().DOFade(1f, 0.5f);
				}
				else
				{
					transform.gameObject.SetActive(false);
				}
			}
		}

		private void getMyPot()
		{
		}

		/// <summary>
		/// Takes a local index; callers pass Role.sit.
		/// </summary>
		private Transform getBetCache(int localSit)
		{
			return this.betCache[localSit] as Transform;
		}

		private Transform getBetCache(string uid)
		{
			int num = this.uidToSit(uid);
			return this.getBetCache(num);
		}

		/// <summary>
		/// Reads info.bets by server seat.
		/// </summary>
		private long getBet(int sit)
		{
			return this.info.bets[sit];
		}

		private long getMyCoins()
		{
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			if (playerInfo == null)
			{
				return 0L;
			}
			return playerInfo.coins;
		}

		/// <summary>
		/// A negative local seat (not seated) counts as 0.
		/// </summary>
		private long getMyBet()
		{
			int sit = DataGlobal.player.sit;
			if (sit < 0)
			{
				return 0L;
			}
			return this.getBet(sit);
		}

		private long getAllBet()
		{
			long num = 0L;
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				num += this.getBet(i);
			}
			return num;
		}

		/// <summary>
		/// Highest bet on the table. With limit set and that bet at least the local stack, it
		/// returns stack plus own bet instead, which caps call amounts at what the player can pay.
		/// </summary>
		private long getMaxBet(bool limit = false)
		{
			long num = 0L;
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				num = Convert.ToInt64(Mathf.Max((float)this.info.bets[i], (float)num));
			}
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			if (playerInfo == null)
			{
				return num;
			}
			if (limit && num >= playerInfo.coins)
			{
				num = playerInfo.coins + this.getMyBet();
			}
			return num;
		}

		/// <summary>
		/// Adds up the pots recorded from TIMECOUNT and NEXT_CARD.
		/// </summary>
		private long getAllPot()
		{
			long num = 0L;
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				num += this.info.pots[i];
			}
			return num;
		}

		/// <summary>
		/// Closes the slider back at step 1 and restores the raise caption; also used as the touch
		/// panel's press handler.
		/// </summary>
		private void hideTouchRaise(GameObject o = null)
		{
			this.touchButtonSlider.maxValue = (float)(this.raiseStepMax + 1);
			this.touchButtonSlider.value = 1f;
			if (this.touchButtonRaise.GetComponentInChildren<Text>())
			{
				this.touchButtonRaise.GetComponentInChildren<Text>().text = "加注";
			}
			this.touchButtonSlider.gameObject.SetActive(false);
			this.touchButtonShort1.gameObject.SetActive(false);
			this.touchButtonShort2.gameObject.SetActive(false);
			this.touchButtonShort3.gameObject.SetActive(false);
		}

		/// <summary>
		/// toggleTouchPanel and toggleTouchShowCard only show their panels on mobile; desktop
		/// always hides them.
		/// </summary>
		private void toggleTouchPanel(bool show)
		{
			if (PublishConfig.bMobilePlatform)
			{
				this.touchButtonFold.transform.parent.gameObject.SetActive(show);
			}
			else
			{
				this.touchButtonFold.transform.parent.gameObject.SetActive(false);
			}
		}

		private void toggleTouchShowCard(bool show)
		{
			if (PublishConfig.bMobilePlatform)
			{
				this.touchButtonShowCard.transform.parent.gameObject.SetActive(show);
			}
			else
			{
				this.touchButtonShowCard.transform.parent.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Resets every control to HIDE: labels, highlights, slider, preset bars, pending
		/// showShort. force also clears info.uid. The closing checkAFK reaches showControlPanel,
		/// which redraws the main controls if info.uid is still the local player. force = true
		/// therefore keeps them hidden, and the panel methods rely on that so their own labels are
		/// not overwritten.
		/// </summary>
		private void hideAllButton(bool force = false)
		{
			this.isShort = false;
			this.hideTouchRaise(null);
			this.toggleTouchPanel(false);
			this.toggleTouchShowCard(false);
			this.buttonUp(this.upBG);
			this.buttonUp(this.leftBG);
			this.buttonUp(this.rightBG);
			this.buttonUp(this.downBG);
			this.buttonUp(this.okBG);
			base.CancelInvoke("showShort");
			this.shortButton.gameObject.SetActive(false);
			this.shortBar.gameObject.SetActive(false);
			this.raiseBar.parent.gameObject.SetActive(false);
			this.leftText.text = string.Empty;
			this.rightText.text = string.Empty;
			this.upText.text = string.Empty;
			this.downText.text = string.Empty;
			this.okText.text = string.Empty;
			this.okText.fontSize = 24;
			this.controlState = TableScene.ControlState.HIDE;
			if (force)
			{
				this.info.uid = string.Empty;
			}
			this.upCount = 0;
			this.shortcut.hideShort();
			this.checkAFK();
		}

		/// <summary>
		/// Shows Bet1–Bet5 under RaiseText or BetText, then hides presets the stack cannot cover.
		/// In raise mode the limits are 3, 4, 5 and 10 times the max bet minus own bet. With max
		/// 40, own 0 and stack 150: 150 &gt; 120 but ≤ 160, so Bet2–4 hide and Bet1 and Bet5
		/// remain. In bet mode any of the pot thresholds hides Bet1–4.
		/// </summary>
		private void renderSelectShort()
		{
			UnityEngine.Debug.Log("do select");
			Transform transform = null;
			bool flag = this.raiseState == TableScene.RaiseState.RAISE;
			if (flag)
			{
				transform = this.raiseBar.parent.FindChild("RaiseText");
			}
			else
			{
				transform = this.raiseBar.parent.FindChild("BetText");
			}
			Transform transform2 = this.raiseBar.parent.FindChild("BetEmpty");
			transform2.GetComponent<Button>().Select();
			long maxBet = this.getMaxBet(false);
			long myBet = this.getMyBet();
			Transform transform3 = null;
			for (int i = 0; i < 5; i++)
			{
				transform3 = transform.FindChild("Bet" + (i + 1));
				transform3.gameObject.SetActive(true);
			}
			long myCoins = this.getMyCoins();
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"SELECT_SHORT max:",
				maxBet,
				" mybet:",
				myBet,
				" myCoins:",
				myCoins
			}));
			long num = this.getAllPot() + this.getAllBet();
			if (flag)
			{
				if (myCoins <= maxBet * 3L - myBet)
				{
					for (int j = 0; j < 4; j++)
					{
						transform3 = transform.FindChild("Bet" + (j + 1));
						transform3.gameObject.SetActive(false);
					}
				}
				else if (myCoins <= maxBet * 4L - myBet)
				{
					for (int k = 1; k < 4; k++)
					{
						transform3 = transform.FindChild("Bet" + (k + 1));
						transform3.gameObject.SetActive(false);
					}
				}
				else if (myCoins <= maxBet * 5L - myBet)
				{
					for (int l = 2; l < 4; l++)
					{
						transform3 = transform.FindChild("Bet" + (l + 1));
						transform3.gameObject.SetActive(false);
					}
				}
				else if (myCoins <= maxBet * 10L - myBet)
				{
					for (int m = 3; m < 4; m++)
					{
						transform3 = transform.FindChild("Bet" + (m + 1));
						transform3.gameObject.SetActive(false);
					}
				}
			}
			else if (myCoins <= num * 1L / 2f - myBet)
			{
				for (int n = 0; n < 4; n++)
				{
					transform3 = transform.FindChild("Bet" + (n + 1));
					transform3.gameObject.SetActive(false);
				}
			}
			else if (myCoins <= num * 2L / 3f - myBet)
			{
				for (int num2 = 0; num2 < 4; num2++)
				{
					transform3 = transform.FindChild("Bet" + (num2 + 1));
					transform3.gameObject.SetActive(false);
				}
			}
			else if (myCoins <= num * 1L / 1f - myBet)
			{
				for (int num3 = 0; num3 < 4; num3++)
				{
					transform3 = transform.FindChild("Bet" + (num3 + 1));
					transform3.gameObject.SetActive(false);
				}
			}
			else if (myCoins <= num * 2L / 1f - myBet)
			{
				for (int num4 = 0; num4 < 4; num4++)
				{
					transform3 = transform.FindChild("Bet" + (num4 + 1));
					transform3.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Opens the keyboard preset bar. RAISE becomes SHORT_RAISE and CALL becomes SHORT_CALL,
		/// with the matching row shown. Selection starts at preset 1.
		/// </summary>
		private void showSelectShort()
		{
			if (this.raiseState == TableScene.RaiseState.RAISE)
			{
				this.raiseState = TableScene.RaiseState.SHORT_RAISE;
			}
			else if (this.raiseState == TableScene.RaiseState.CALL)
			{
				this.raiseState = TableScene.RaiseState.SHORT_CALL;
			}
			this.shortBet.gameObject.SetActive(true);
			this.shortRaise.gameObject.SetActive(true);
			this.upText.text = "全下";
			this.downText.text = "返回";
			this.leftText.text = "-";
			this.rightText.text = "+";
			this.controlState = TableScene.ControlState.SHORT;
			if (this.raiseState == TableScene.RaiseState.SHORT_CALL)
			{
				this.shortBet.gameObject.SetActive(true);
				this.shortRaise.gameObject.SetActive(false);
				this.raiseShortCurrent = 0;
				this.renderSelectShort();
			}
			else if (this.raiseState == TableScene.RaiseState.SHORT_RAISE)
			{
				this.shortBet.gameObject.SetActive(false);
				this.shortRaise.gameObject.SetActive(true);
				this.raiseShortCurrent = 0;
				this.renderSelectShort();
			}
			this.shortBar.gameObject.SetActive(true);
			this.raiseShortCurrent = 0;
			this.doSelectShort(1);
			this.checkAFK();
		}

		/// <summary>
		/// Returns from the preset bar to the raise bar and restores the mode and labels.
		/// </summary>
		private void hideSelectShort()
		{
			if (this.raiseState == TableScene.RaiseState.SHORT_RAISE)
			{
				this.raiseState = TableScene.RaiseState.RAISE;
			}
			else if (this.raiseState == TableScene.RaiseState.SHORT_CALL)
			{
				this.raiseState = TableScene.RaiseState.CALL;
			}
			this.shortBet.gameObject.SetActive(false);
			this.shortRaise.gameObject.SetActive(false);
			this.downText.text = "取消";
			this.upText.text = "快捷";
			this.shortBar.gameObject.SetActive(false);
			this.controlState = TableScene.ControlState.RAISE;
			this.checkAFK();
		}

		/// <summary>
		/// Moves the preset selection by increase, clamped to 1–5, then converts it into
		/// raiseCurrentStep and refreshes the bar and OK label. num2/num3 is the last usable preset
		/// (5 means only all-in). Stepping right past it jumps to 5, and stepping left from 5 drops
		/// back to it.
		/// </summary>
		private void doSelectShort(int increase)
		{
			UnityEngine.Debug.Log("do select");
			Transform transform = null;
			bool flag = this.raiseState == TableScene.RaiseState.RAISE || this.raiseState == TableScene.RaiseState.SHORT_RAISE;
			UnityEngine.Debug.Log("is raise:" + flag);
			if (flag)
			{
				transform = this.shortRaise;
			}
			else
			{
				transform = this.shortBet;
			}
			Transform transform2 = this.raiseBar.parent.FindChild("BetEmpty");
			transform2.GetComponent<Button>().Select();
			this.raiseShortCurrent += increase;
			UnityEngine.Debug.Log("increase " + increase);
			UnityEngine.Debug.Log("increaseCurrent " + this.raiseShortCurrent);
			UnityEngine.Debug.Log("increase max " + this.raiseShortMax);
			if (this.raiseShortCurrent > this.raiseShortMax)
			{
				this.raiseShortCurrent = this.raiseShortMax;
			}
			if (this.raiseShortCurrent < 1)
			{
				this.raiseShortCurrent = 1;
			}
			AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
			UnityEngine.Debug.Log("increase now " + this.raiseShortCurrent);
			if (this.raiseShortCurrent > 0)
			{
				long maxBet = this.getMaxBet(false);
				long myBet = this.getMyBet();
				Transform transform3 = null;
				for (int i = 0; i < 5; i++)
				{
					transform3 = transform.FindChild("Bet" + (i + 1));
					transform3.gameObject.SetActive(true);
				}
				long myCoins = this.getMyCoins();
				long num = this.getAllPot() + this.getAllBet();
				UnityEngine.Debug.Log("my coins " + myCoins);
				if (flag)
				{
					// Raise mode: e.g. with the stack ≤ 4 × max − own, only Bet1 and Bet5 stay and
					// num2 is 1. From 1, one step right goes to 2 and then jumps to 5.
					int num2 = 4;
					if (myCoins <= maxBet * 3L - myBet)
					{
						for (int j = 0; j < 4; j++)
						{
							transform3 = transform.FindChild("Bet" + (j + 1));
							transform3.gameObject.SetActive(false);
						}
						num2 = 5;
					}
					else if (myCoins <= maxBet * 4L - myBet)
					{
						for (int k = 1; k < 4; k++)
						{
							transform3 = transform.FindChild("Bet" + (k + 1));
							transform3.gameObject.SetActive(false);
						}
						num2 = 1;
					}
					else if (myCoins <= maxBet * 5L - myBet)
					{
						for (int l = 2; l < 4; l++)
						{
							transform3 = transform.FindChild("Bet" + (l + 1));
							transform3.gameObject.SetActive(false);
						}
						num2 = 2;
					}
					else if (myCoins <= maxBet * 10L - myBet)
					{
						for (int m = 3; m < 4; m++)
						{
							transform3 = transform.FindChild("Bet" + (m + 1));
							transform3.gameObject.SetActive(false);
						}
						num2 = 3;
					}
					if (num2 >= 5)
					{
						this.raiseShortCurrent = 5;
					}
					else
					{
						if (this.raiseShortCurrent > num2 && increase > 0)
						{
							this.raiseShortCurrent = 5;
						}
						if (this.raiseShortCurrent <= 5 && increase < 0)
						{
							this.raiseShortCurrent = Math.Min(num2, this.raiseShortCurrent);
						}
					}
				}
				else
				{
					int num3 = 4;
					if (myCoins <= num * 1L / 2f - myBet)
					{
						for (int n = 0; n < 4; n++)
						{
							transform3 = transform.FindChild("Bet" + (n + 1));
							transform3.gameObject.SetActive(false);
						}
						num3 = 5;
					}
					else if (myCoins <= num * 2L / 3f - myBet)
					{
						for (int num4 = 0; num4 < 4; num4++)
						{
							transform3 = transform.FindChild("Bet" + (num4 + 1));
							transform3.gameObject.SetActive(false);
						}
						num3 = 1;
					}
					else if (myCoins <= num * 1L / 1f - myBet)
					{
						for (int num5 = 0; num5 < 4; num5++)
						{
							transform3 = transform.FindChild("Bet" + (num5 + 1));
							transform3.gameObject.SetActive(false);
						}
						num3 = 2;
					}
					else if (myCoins <= num * 2L / 1f - myBet)
					{
						for (int num6 = 0; num6 < 4; num6++)
						{
							transform3 = transform.FindChild("Bet" + (num6 + 1));
							transform3.gameObject.SetActive(false);
						}
						num3 = 3;
					}
					if (num3 >= 5)
					{
						this.raiseShortCurrent = 5;
					}
					else
					{
						if (this.raiseShortCurrent > num3 && increase > 0)
						{
							this.raiseShortCurrent = 5;
						}
						if (this.raiseShortCurrent <= 5 && increase < 0)
						{
							this.raiseShortCurrent = Math.Min(num3, this.raiseShortCurrent);
						}
					}
				}
				UnityEngine.Debug.Log("select " + this.raiseShortCurrent);
				UnityEngine.Debug.Log(transform);
				transform3 = transform.FindChild("Bet" + this.raiseShortCurrent);
				transform3.GetComponent<Button>().Select();
				// Raise presets target k × max bet − own bet. With max 40, own 0, base 80 and big
				// blind 20, preset 1 gives (120 − 80) / 10 = 4. Convert.ToInt16 throws
				// OverflowException if the quotient passes 32 767.
				if (flag)
				{
					if (this.raiseShortCurrent == 1)
					{
						int num7 = Convert.ToInt16((maxBet * 3L - myBet - this.raiseBaseBet) / (this.bigBet / 2L));
						this.raiseCurrentStep = num7;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 2)
					{
						int num8 = Convert.ToInt16((maxBet * 4L - myBet - this.raiseBaseBet) / (this.bigBet / 2L));
						this.raiseCurrentStep = num8;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 3)
					{
						int num9 = Convert.ToInt16((maxBet * 5L - myBet - this.raiseBaseBet) / (this.bigBet / 2L));
						this.raiseCurrentStep = num9;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 4)
					{
						int num10 = Convert.ToInt16((maxBet * 10L - myBet - this.raiseBaseBet) / (this.bigBet / 2L));
						this.raiseCurrentStep = num10;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 5)
					{
						this.raiseCurrentStep = this.raiseStepMax;
						this.raiseText.text = this.getRaiseText();
					}
					this.setRaiseBarPercent(this.raiseCurrentStep);
				}
				else
				{
					// Bet presets target a pot fraction, rounded up to whole half-blind steps: pot
					// 300, base 10, big blind 20 gives ceil((150 − 10) / 10) = 14.
					if (this.raiseShortCurrent == 1)
					{
						int num11 = Convert.ToInt16(Mathf.Ceil(((float)(num * 1L) / 2f - (float)this.raiseBaseBet) / ((float)this.bigBet / 2f)));
						this.raiseCurrentStep = num11;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 2)
					{
						int num12 = Convert.ToInt16(Mathf.Ceil(((float)(num * 2L) / 3f - (float)this.raiseBaseBet) / ((float)this.bigBet / 2f)));
						this.raiseCurrentStep = num12;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 3)
					{
						int num13 = Convert.ToInt16(Mathf.Ceil(((float)(num * 1L) / 1f - (float)this.raiseBaseBet) / ((float)this.bigBet / 2f)));
						this.raiseCurrentStep = num13;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 4)
					{
						int num14 = Convert.ToInt16(Mathf.Ceil(((float)(num * 2L) / 1f - (float)this.raiseBaseBet) / ((float)this.bigBet / 2f)));
						this.raiseCurrentStep = num14;
						this.raiseText.text = this.getRaiseText();
					}
					else if (this.raiseShortCurrent == 5)
					{
						this.raiseCurrentStep = this.raiseStepMax;
						this.raiseText.text = this.getRaiseText();
					}
					this.setRaiseBarPercent(this.raiseCurrentStep);
				}
				this.okText.text = "下注\n(" + Util.formatChips10w(this.getCurrentRaise()) + ")";
			}
			this.checkAFK();
		}

		/// <summary>
		/// Opens the raise bar at step 0 with fresh limits from calcRaiseValue; it does nothing
		/// when only all-in is possible.
		/// </summary>
		private void showRaiseButton()
		{
			if (this.raiseState == TableScene.RaiseState.ALL_IN)
			{
				return;
			}
			this.hideAllButton(true);
			this.raiseBar.parent.gameObject.SetActive(true);
			this.shortBet.gameObject.SetActive(false);
			this.shortRaise.gameObject.SetActive(false);
			this.shortBar.gameObject.SetActive(false);
			this.upText.text = "快捷";
			this.downText.text = "取消";
			this.okText.text = "下注";
			this.leftText.text = "-";
			this.rightText.text = "+";
			this.controlState = TableScene.ControlState.RAISE;
			this.calcRaiseValue();
			this.setRaiseBarPercent(0);
			this.setRaiseBarText(this.getRaiseText());
			AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
			this.checkAFK();
		}

		/// <summary>
		/// Returns to the main layout. The OK label shows the call amount when a call is needed;
		/// otherwise the up label offers check and the right label bet or raise. It also starts the
		/// 0.5 s fold lock.
		/// </summary>
		private void hideRaiseButton()
		{
			this.hideAllButton(true);
			AudioManager.getInstance().playSound("sound/game/圆盘返回");
			if (this.needCall)
			{
				this.okText.fontSize = 18;
				long num = this.getMaxBet(true) - this.getMyBet();
				this.okText.text = ((num <= 0L) ? string.Empty : ("跟注\n(" + Util.formatChips10w(num) + ")"));
				this.rightText.text = "加注";
			}
			else
			{
				this.upText.text = "过牌";
				if (this.raiseState == TableScene.RaiseState.CALL)
				{
					this.rightText.text = "下注";
				}
				else
				{
					this.rightText.text = "加注";
				}
			}
			this.raiseBar.parent.gameObject.SetActive(false);
			this.downText.text = "弃牌";
			this.controlState = TableScene.ControlState.SHOW;
			this.cancelLockTime = Time.fixedTime;
			this.checkAFK();
		}

		/// <summary>
		/// Converts raiseCurrentStep (not the step argument) into a bar percentage. A negative step
		/// is pinned to -1 and the bar is left as is. Otherwise the step is clamped to
		/// 0…raiseStepMax + 1, and the top value means 100%. Step 46 × 10 chips / range 920 × 100 =
		/// 50%. NaN from a zero range becomes 0.
		/// </summary>
		private void setRaiseBarPercent(int step)
		{
			Debug.LogError("set step" + step);
			long num = this.bigBet;
			num /= 2L;
			if (this.raiseCurrentStep < 0)
			{
				this.raiseCurrentStep = -1;
				return;
			}
			this.raiseCurrentStep = Mathf.Min(this.raiseStepMax + 1, this.raiseCurrentStep);
			this.raiseCurrentStep = Math.Max(0, this.raiseCurrentStep);
			if (this.raiseCurrentStep > this.raiseStepMax)
			{
				this.raisePercent = 100f;
			}
			else
			{
				this.raisePercent = (float)this.raiseCurrentStep * (float)num * 10000f / (float)this.raiseRange / 10000f * 100f;
			}
			if (float.IsNaN(this.raisePercent))
			{
				this.raisePercent = 0f;
			}
			UnityEngine.Debug.Log("111===============");
			UnityEngine.Debug.Log(this.raiseCurrentStep);
			UnityEngine.Debug.Log(this.raiseRange);
			UnityEngine.Debug.Log(num);
			UnityEngine.Debug.Log(this.raisePercent);
			UnityEngine.Debug.Log("111===============");
			this.raisePercent = Mathf.Min(100f, this.raisePercent);
			this.raisePercent = Mathf.Max(0f, this.raisePercent);
			if (this.raiseBar)
			{
				this.raiseBar.GetComponent<DragButton>().setPercent(this.raisePercent);
			}
		}

		/// <summary>
		/// Ignores its argument and rebuilds the labels from getCurrentRaise. 0 clears OK and down;
		/// an exact call shows the call label. An amount reaching the stack shows all-in and clears
		/// the up label, which also stops doRaisePlus. Skipped while auto-play is on.
		/// </summary>
		private void setRaiseBarText(string text)
		{
			if (!this.checkAFK())
			{
				this.okText.text = "确定\n(" + Util.formatChips10w(this.getCurrentRaise()) + ")";
				if (this.getCurrentRaise() <= 0L)
				{
					this.okText.text = string.Empty;
					this.downText.text = string.Empty;
				}
				else
				{
					long maxBet = this.getMaxBet(false);
					long myBet = this.getMyBet();
					if (myBet + this.getCurrentRaise() == maxBet)
					{
						this.okText.text = "跟注\n(" + Util.formatChips10w(this.getCurrentRaise()) + ")";
						this.downText.text = string.Empty;
					}
					Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
					this.okText.fontSize = 18;
					Debug.LogError(string.Concat(new object[]
					{
						"maxbet:",
						this.getMaxBet(false),
						" mybet:",
						this.getMyBet(),
						" my:",
						playerInfo.coins,
						"base",
						this.raiseBaseBet,
						" max:",
						this.raiseStepMax
					}));
					if (this.getCurrentRaise() >= playerInfo.coins)
					{
						this.okText.fontSize = 24;
						this.okText.text = "全下";
						this.upText.text = string.Empty;
					}
					else
					{
						this.upText.text = "加注";
					}
				}
			}
		}

		/// <summary>
		/// Sets the raise limits. The minimum starts at one big blind, halved in RAISE mode. Once a
		/// bet exists and the player is not above it, the minimum is last bet + last raise − own
		/// bet: last bet 60, last raise 40, own 20 gives 80. With a stack of 1 000 the range is
		/// 920, and 920 / 10 − 1 = 91 steps. The long division already rounds down before
		/// Mathf.Ceil.
		/// </summary>
		private void calcRaiseValue()
		{
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			long maxBet = this.getMaxBet(false);
			long myBet = this.getMyBet();
			long num = this.bigBet;
			if (this.raiseState == TableScene.RaiseState.RAISE)
			{
				num /= 2L;
			}
			if (myBet <= maxBet && maxBet > 0L)
			{
				num = this.info.raiseBet * 2L + (this.info.lastBet - this.info.raiseBet) - myBet;
			}
			this.raiseBaseBet = num;
			this.raiseRange = playerInfo.coins - num;
			this.raiseStepMax = Convert.ToInt32(Mathf.Ceil((float)(this.raiseRange / (this.bigBet / 2L)))) - 1;
			if (this.raiseStepMax < 0)
			{
				this.raiseStepMax = 0;
			}
			this.raiseSpeed = 0;
			this.raiseCurrentStep = 0;
		}

		/// <summary>
		/// Reads the slider as the step, updates the bar, and shows the all-in marker and sound at
		/// or above raiseStepMax; the raise button caption echoes the amount.
		/// </summary>
		public void setTouchRaise()
		{
			int num = Convert.ToInt32(this.touchButtonSlider.value);
			this.raiseCurrentStep = num;
			this.setRaiseBarPercent(num);
			AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
			if (this.touchButtonSlider.GetComponentInChildren<Text>())
			{
				this.touchButtonSlider.GetComponentInChildren<Text>().text = this.getRaiseText();
				if (this.raiseCurrentStep >= this.raiseStepMax)
				{
					AudioManager.getInstance().playSound("sound/game/拉到ALLIN");
					this.touchButtonSliderAllIn.gameObject.SetActive(true);
				}
				else
				{
					AudioManager.getInstance().playSound("sound/game/拖动筹码数量");
					this.touchButtonSliderAllIn.gameObject.SetActive(false);
				}
			}
			if (this.touchButtonRaise.GetComponentInChildren<Text>())
			{
				this.touchButtonRaise.GetComponentInChildren<Text>().text = "加注" + this.getRaiseText() + string.Empty;
			}
		}

		/// <summary>
		/// Needs the up label to contain the raise text. Presses under 0.2 s apart are dropped, and
		/// a time of 0 resets the speed. Each accepted repeat adds one more step than the last, so
		/// three accepted repeats move 1 + 2 + 3 = 6 steps.
		/// </summary>
		private void doRaisePlus(float time = 0f)
		{
			if (this.upText.text.IndexOf("加注") == -1)
			{
				return;
			}
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"plus ",
				this.lastRaiseTime,
				" ",
				time
			}));
			if (Mathf.Abs(time - this.lastRaiseTime) < 0.2f)
			{
				return;
			}
			if (time == 0f)
			{
				this.raiseSpeed = 0;
			}
			AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
			this.lastRaiseTime = time;
			this.raiseSpeed += this.raiseAccelerate;
			this.raiseCurrentStep += this.raiseSpeed;
			this.downText.text = "减注";
			Debug.LogError("*********");
			UnityEngine.Debug.Log("plus speed:" + this.raiseSpeed);
			UnityEngine.Debug.Log("plus step:" + this.raiseCurrentStep);
			this.setRaiseBarPercent(this.raiseCurrentStep);
			UnityEngine.Debug.Log("&&&" + this.getRaiseText());
			this.setRaiseBarText(this.getRaiseText());
		}

		/// <summary>
		/// Mirror of doRaisePlus gated on the down label's reduce text. The step never goes below
		/// 0, and at 0 the reduce label is cleared, which blocks further reductions.
		/// </summary>
		private void doRaiseReduce(float time = 0f)
		{
			if (this.downText.text.IndexOf("减注") == -1)
			{
				return;
			}
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"reduce ",
				this.lastRaiseTime,
				" ",
				time
			}));
			if (Mathf.Abs(time - this.lastRaiseTime) < 0.2f)
			{
				return;
			}
			if (time == 0f)
			{
				this.raiseSpeed = 0;
			}
			AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
			this.lastRaiseTime = time;
			this.raiseSpeed += this.raiseAccelerate;
			this.raiseCurrentStep -= this.raiseSpeed;
			if (this.raiseCurrentStep < 0)
			{
				this.raiseCurrentStep = 0;
			}
			if (this.raiseCurrentStep <= 0)
			{
				this.downText.text = string.Empty;
			}
			else
			{
				this.downText.text = "减注";
			}
			UnityEngine.Debug.Log("reduce speed:" + this.raiseSpeed);
			UnityEngine.Debug.Log("reduce step:" + this.raiseCurrentStep);
			this.setRaiseBarPercent(this.raiseCurrentStep);
			this.setRaiseBarText(this.getRaiseText());
		}

		public void resetRaise(int step)
		{
			this.raiseCurrentStep = step;
		}

		/// <summary>
		/// Jumps the raise to a preset. Index 2 is the whole stack; indexes 0, 1 and 3 pick 3/5/10
		/// big blinds, ½/1/2 pots, or 3/5/8 × half of raiseBaseBet. The step is (target − base) /
		/// half-blind + 1: big blind 20, base 20, 3 big blinds gives (60 − 20) / 10 + 1 = 5, which
		/// getCurrentRaise turns back into 60.
		/// </summary>
		public void setRaiseTo(Shortcut.Type type, int index)
		{
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			long allPot = this.getAllPot();
			long num = this.bigBet;
			long num2 = this.raiseBaseBet / 2L;
			long num3 = 0L;
			if (index == 2)
			{
				num3 = playerInfo.coins;
			}
			else if (type == Shortcut.Type.BET)
			{
				if (index == 0)
				{
					num3 = num * 3L;
				}
				else if (index == 1)
				{
					num3 = num * 5L;
				}
				else if (index == 3)
				{
					num3 = num * 10L;
				}
			}
			else if (type == Shortcut.Type.POTS)
			{
				if (index == 0)
				{
					num3 = allPot / 2L;
				}
				else if (index == 1)
				{
					num3 = allPot;
				}
				else if (index == 3)
				{
					num3 = allPot * 2L;
				}
			}
			else if (type == Shortcut.Type.RAISE)
			{
				if (index == 0)
				{
					num3 = num2 * 3L;
				}
				else if (index == 1)
				{
					num3 = num2 * 5L;
				}
				else if (index == 3)
				{
					num3 = num2 * 8L;
				}
			}
			if (num3 > 0L)
			{
				int num4 = Convert.ToInt16((num3 - this.raiseBaseBet) / (this.bigBet / 2L));
				this.raiseCurrentStep = num4 + 1;
				if (this.raiseCurrentStep < 0)
				{
					this.raiseCurrentStep = 1;
				}
				Debug.LogError("step:" + this.raiseCurrentStep);
				this.setRaiseBarPercent(this.raiseCurrentStep);
				Debug.LogError("step2:" + this.raiseCurrentStep);
				this.setRaiseBarText(this.getRaiseText());
				Debug.LogError("step3:" + this.raiseCurrentStep);
			}
		}

		private void buttonDown(Image button)
		{
			button.gameObject.SetActive(true);
		}

		private void buttonUp(Image button)
		{
			button.gameObject.SetActive(false);
		}

		/// <summary>
		/// Restarts acceleration; the next repeat counts as the first.
		/// </summary>
		private void resetRaiseSpeed()
		{
			this.raiseSpeed = 0;
			this.lastRaiseTime = 0f;
		}

		private void showMobilePanel()
		{
			this.toggleTouchPanel(true);
		}

		/// <summary>
		/// Draws the main controls when it is the local player's turn: info.uid must match,
		/// DataGlobal be initialised, and auto-play be off (checkAFK handles that case). Check or
		/// call follows from own bet against the max bet. The OK label gets the call amount capped
		/// by getMaxBet(true). The up label offers raise.
		/// </summary>
		private void showControlPanel()
		{
			if (this.isInAFK())
			{
				this.checkAFK();
				return;
			}
			if (DataGlobal.isInit)
			{
				if (this.info.uid.CompareTo(DataGlobal.player.uid) != 0)
				{
					return;
				}
			}
			else
			{
				return;
			}
			this.showMobilePanel();
			long myBet = this.getMyBet();
			long maxBet = this.getMaxBet(false);
			this.downText.text = "减注";
			if (myBet >= maxBet)
			{
				this.needCall = false;
				this.rightText.text = "过牌";
				if (this.touchButtonCheck.GetComponentInChildren<Text>())
				{
					this.touchButtonCheck.GetComponentInChildren<Text>().text = "过牌";
				}
				// The reduce label stays only when a raise step above 0 is already chosen.
				if (this.raiseCurrentStep <= 0)
				{
					this.downText.text = string.Empty;
				}
			}
			else
			{
				this.rightText.text = "跟注";
				if (this.raiseCurrentStep <= 0)
				{
					this.downText.text = string.Empty;
				}
			}
			if (myBet < maxBet)
			{
				this.needCall = true;
				this.okText.fontSize = 18;
				long num = this.getMaxBet(true) - this.getMyBet();
				this.okText.text = ((num <= 0L) ? string.Empty : ("跟注\n(" + Util.formatChips10w(num) + ")"));
				if (num > 0L && this.touchButtonCheck.GetComponentInChildren<Text>())
				{
					this.touchButtonCheck.GetComponentInChildren<Text>().text = "跟注(" + Util.formatChips10w(num) + ")";
				}
			}
			this.leftText.text = "弃牌";
			this.upText.text = "加注";
			this.controlState = TableScene.ControlState.SHOW;
			// A pending call or any existing bet means RAISE; an empty round means CALL, where the
			// player opens the betting.
			if (this.needCall)
			{
				this.raiseState = TableScene.RaiseState.RAISE;
			}
			else if (myBet >= maxBet && maxBet > 0L)
			{
				this.raiseState = TableScene.RaiseState.RAISE;
			}
			else
			{
				this.raiseState = TableScene.RaiseState.CALL;
			}
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			if (playerInfo == null)
			{
				return;
			}
			// If the max bet already covers stack plus own bet, only all-in is left, so every
			// other label is cleared.
			if (this.getMaxBet(false) > this.getMyBet() && this.getMaxBet(false) >= playerInfo.coins + this.getMyBet())
			{
				this.raiseState = TableScene.RaiseState.ALL_IN;
			}
			if (this.raiseState == TableScene.RaiseState.CALL)
			{
				this.okText.fontSize = 24;
				this.upText.text = "加注";
			}
			else if (this.raiseState == TableScene.RaiseState.ALL_IN)
			{
				this.okText.fontSize = 24;
				this.okText.text = "全下";
				this.rightText.text = string.Empty;
				this.upText.text = string.Empty;
				this.downText.text = string.Empty;
			}
			// Hands the current step to the shortcut menu as its starting point.
			this.shortcut.lastStep = this.raiseCurrentStep;
		}

		/// <summary>
		/// Maps the tapped button to a setRaiseTo index: Short1 → 0, Short2 → 1, Short3 → 3, Short4
		/// → 2 (whole stack). It bets at once.
		/// </summary>
		private void doTouchShort(GameObject o = null)
		{
			int index = 0;
			if (o == this.touchButtonShort2.gameObject)
			{
				index = 1;
			}
			else if (o == this.touchButtonShort3.gameObject)
			{
				index = 3;
			}
			else if (o == this.touchButtonShort4.gameObject)
			{
				index = 2;
			}
			Debug.LogError(index);
			this.setRaiseTo(this.shortType, index);
			Debug.LogError("TOUCHShort" + this.raiseCurrentStep);
			this.doBet();
		}

		/// <summary>
		/// Chooses the touch preset family and how many presets to show. Pots on the table with no
		/// call needed give pot fractions; a call needed gives raise multiples. An empty table
		/// gives big-blind multiples while the max bet is at most one big blind or already matched.
		/// num2 counts how many thresholds the stack reaches (0–3): 1 shows Short3, 2 shows Short1
		/// and Short3, 3 shows all three.
		/// </summary>
		private void showTouchShort()
		{
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			long allPot = this.getAllPot();
			long myBet = this.getMyBet();
			long maxBet = this.getMaxBet(false);
			long coins = playerInfo.coins;
			long num = this.bigBet;
			int num2 = 1;
			if (allPot > 0L)
			{
				if (myBet >= maxBet)
				{
					num2 = 0;
					if (coins >= allPot * 2L)
					{
						num2 = 3;
					}
					else if (coins >= allPot)
					{
						num2 = 2;
					}
					else if (coins >= allPot * 1L / 2L)
					{
						num2 = 1;
					}
					this.shortType = Shortcut.Type.POTS;
				}
				else
				{
					long num3 = this.raiseBaseBet / 2L;
					Debug.LogError(string.Concat(new object[]
					{
						"SHORT base:",
						this.raiseBaseBet,
						" max:",
						maxBet,
						" x:",
						num3
					}));
					num2 = 0;
					if (num3 > 0L && coins >= num3 * 8L)
					{
						num2 = 3;
					}
					else if (num3 > 0L && coins >= num3 * 5L)
					{
						num2 = 2;
					}
					else if (num3 > 0L && coins >= num3 * 3L)
					{
						num2 = 1;
					}
					this.shortType = Shortcut.Type.RAISE;
				}
			}
			else if (myBet >= maxBet || maxBet <= this.bigBet)
			{
				num2 = 0;
				if (coins >= num * 10L)
				{
					num2 = 3;
				}
				else if (coins >= num * 5L)
				{
					num2 = 2;
				}
				else if (coins >= num * 3L)
				{
					num2 = 1;
				}
				this.shortType = Shortcut.Type.BET;
			}
			else
			{
				long num4 = this.raiseBaseBet / 2L;
				Debug.LogError(string.Concat(new object[]
				{
					"SHORT base:",
					this.raiseBaseBet,
					" max:",
					maxBet,
					" x:",
					num4
				}));
				num2 = 0;
				if (num4 > 0L && coins >= num4 * 8L)
				{
					num2 = 3;
				}
				else if (num4 > 0L && coins >= num4 * 5L)
				{
					num2 = 2;
				}
				else if (num4 > 0L && coins >= num4 * 3L)
				{
					num2 = 1;
				}
				this.shortType = Shortcut.Type.RAISE;
			}
			this.touchButtonShort1.gameObject.SetActive(true);
			this.touchButtonShort2.gameObject.SetActive(true);
			this.touchButtonShort3.gameObject.SetActive(true);
			switch (this.shortType)
			{
			case Shortcut.Type.BET:
				// Captions are set while the buttons are active, then hidden again before num2
				// decides which reappear.
				this.touchButtonShort1.GetComponentInChildren<Text>().text = "3倍大盲";
				this.touchButtonShort2.GetComponentInChildren<Text>().text = "5倍大盲";
				this.touchButtonShort3.GetComponentInChildren<Text>().text = "10倍大盲";
				break;
			case Shortcut.Type.RAISE:
				this.touchButtonShort1.GetComponentInChildren<Text>().text = "3倍加注";
				this.touchButtonShort2.GetComponentInChildren<Text>().text = "5倍加注";
				this.touchButtonShort3.GetComponentInChildren<Text>().text = "8倍加注";
				break;
			case Shortcut.Type.POTS:
				this.touchButtonShort1.GetComponentInChildren<Text>().text = "1/2底池";
				this.touchButtonShort2.GetComponentInChildren<Text>().text = "1倍底池";
				this.touchButtonShort3.GetComponentInChildren<Text>().text = "2倍底池";
				break;
			}
			this.touchButtonShort1.gameObject.SetActive(false);
			this.touchButtonShort2.gameObject.SetActive(false);
			this.touchButtonShort3.gameObject.SetActive(false);
			switch (num2)
			{
			case 1:
				this.touchButtonShort3.gameObject.SetActive(true);
				break;
			case 2:
				this.touchButtonShort1.gameObject.SetActive(true);
				this.touchButtonShort3.gameObject.SetActive(true);
				break;
			case 3:
				this.touchButtonShort1.gameObject.SetActive(true);
				this.touchButtonShort2.gameObject.SetActive(true);
				this.touchButtonShort3.gameObject.SetActive(true);
				break;
			}
		}

		/// <summary>
		/// Runs 0.4 s into an up-key hold and opens the shortcut menu. The same choice of family
		/// applies, with a state of 1–3 from two stack thresholds (e.g. stack ≥ 5 or ≥ 3 big blinds
		/// on an empty table).
		/// </summary>
		private void showShort()
		{
			this.isShort = false;
			this.buttonUp(this.upBG);
			Player playerInfo = this.getPlayerInfo(DataGlobal.player.uid);
			long allPot = this.getAllPot();
			long myBet = this.getMyBet();
			long maxBet = this.getMaxBet(false);
			long coins = playerInfo.coins;
			long num = this.bigBet;
			if (allPot > 0L)
			{
				if (myBet >= maxBet)
				{
					int state = 1;
					if (coins >= allPot)
					{
						state = 3;
					}
					else if (coins >= allPot * 1L / 2L)
					{
						state = 2;
					}
					this.shortcut.showShort(Shortcut.Type.POTS, state);
				}
				else
				{
					long num2 = this.raiseBaseBet / 2L;
					Debug.LogError(string.Concat(new object[]
					{
						"SHORT base:",
						this.raiseBaseBet,
						" max:",
						maxBet,
						" x:",
						num2
					}));
					int state2 = 1;
					if (num2 > 0L && coins >= num2 * 5L)
					{
						state2 = 3;
					}
					else if (num2 > 0L && coins >= num2 * 3L)
					{
						state2 = 2;
					}
					this.shortcut.showShort(Shortcut.Type.RAISE, state2);
				}
			}
			else if (myBet >= maxBet || maxBet <= this.bigBet)
			{
				int state3 = 1;
				if (coins >= num * 5L)
				{
					state3 = 3;
				}
				else if (coins >= num * 3L)
				{
					state3 = 2;
				}
				this.shortcut.showShort(Shortcut.Type.BET, state3);
			}
			else
			{
				long num3 = this.raiseBaseBet / 2L;
				Debug.LogError(string.Concat(new object[]
				{
					"SHORT base:",
					this.raiseBaseBet,
					" max:",
					maxBet,
					" x:",
					num3
				}));
				int state4 = 1;
				if (num3 > 0L && coins >= num3 * 5L)
				{
					state4 = 3;
				}
				else if (num3 > 0L && coins >= num3 * 3L)
				{
					state4 = 2;
				}
				this.shortcut.showShort(Shortcut.Type.RAISE, state4);
			}
		}

		/// <summary>
		/// Counts the local player as out when the stack is 0, when they joined mid-hand, or when
		/// they folded; it blocks the auto-call buttons.
		/// </summary>
		private bool isMyFold()
		{
			long myCoins = this.getMyCoins();
			return myCoins <= 0L || this.alreadyRun || this.myFold;
		}

		/// <summary>
		/// Refreshes the clock and room panel. The time left is timeLast minus the seconds since
		/// updateTime (Convert rounds them to whole seconds) × 1000, floored at 0. Non-SNG rooms
		/// show remaining coins; SNG rooms show rank + 1 once INIT_OK has set updateTime. Happy
		/// rooms show the time left.
		/// </summary>
		public override void onTimer()
		{
			base.onTimer();
			long num = this.timeLast - Convert.ToInt64(Time.fixedTime - this.updateTime) * 1000L;
			this.roomTime.text = DateTime.Now.ToString("HH:mm:ss");
			if (num < 0L)
			{
				num = 0L;
			}
			if (!this.isSNGRoom())
			{
				this.roomTitle.text = "剩余金币:";
				this.roomInfo.text = Util.formatChips10w(DataGlobal.player.coins);
			}
			else if (this.updateTime > 0f)
			{
				this.roomTitle.text = "我的排名:";
				this.roomInfo.text = (this.info.rank + 1).ToString();
				this.rankText.text = (this.info.rank + 1).ToString();
			}
			if (this.isHappyRoom())
			{
				if (this.updateTime > 0f)
				{
					this.roomTime.text = Util.formatTime(num);
				}
				else
				{
					this.roomTime.text = "-";
				}
			}
		}

		/// <summary>
		/// Dispatches one server message. SYSTEM and GAME codes change seats, chips and cards;
		/// BROADCAST is accepted without action. Returns false for codes it does not handle.
		/// </summary>
		public override bool handleData(CMDType type, string code, string msg, Hashtable data)
		{
			Util.PrintJson(data);
			if (type == CMDType.SYSTEM)
			{
				SystemCodes systemCodes = Util.convertToSystemCode(code);
				switch (systemCodes)
				{
				// A player took a seat. For the local player it also stores seat, status and nick.
				case SystemCodes.ENTER_OK:
				{
					UnityEngine.Debug.Log("!!!enter ok!");
					int sit = Convert.ToInt16(data["sit"]);
					int status = Convert.ToInt16(data["status"]);
					long coins = Convert.ToInt64(data["coins"]);
					long num = Convert.ToInt64(data["uid"]);
					string text = num.ToString();
					Hashtable hashtable = data["userInfo"] as Hashtable;
					if (text.CompareTo(DataGlobal.player.uid) == 0)
					{
						DataGlobal.player.status = status;
						DataGlobal.player.nick = hashtable["nick"].ToString();
						DataGlobal.player.sit = sit;
						// myAllBets grows by the new stack minus the cached old one (0 when
						// absent). Entering with 2 000 adds 2 000; rebuying to 2 000 from 500 adds
						// 1 500.
						this.info.myAllBets += coins - this.getMyCoins();
						this.infoText.setText("等待下局游戏开始...");
					}
					AudioManager.getInstance().playSound("sound/game/人加入");
					Player player = new Player();
					player.uid = text;
					player.nick = hashtable["nick"].ToString();
					player.status = status;
					player.coins = coins;
					player.avatar = hashtable["avatar"].ToString();
					player.vipExp = Convert.ToInt64(hashtable["vipExp"]);
					player.vipExpire = Convert.ToInt64(hashtable["vipExpire"]);
					// An expired VIP has vipExp zeroed, and an avatar starting with "v" is
					// replaced.
					long utcTime = Util.getUtcTime();
					if (utcTime > player.vipExpire)
					{
						player.vipExp = 0L;
						if (player.avatar.StartsWith("v"))
						{
							player.avatar = "a-0";
						}
					}
					player.sit = sit;
					this.enterCache(sit, text, player);
					this.initPlayer(sit, text, player);
					Role role = this.getRole(sit);
					role.setPlayer(player);
					// The join line is logged only when the stack is 0.
					if (coins == 0L)
					{
						this.setMatchInfoUser(player.nick, false);
					}
					break;
				}
				// A player left the table.
				case SystemCodes.LEAVE_OK:
				{
					UnityEngine.Debug.Log("*****************************");
					long num2 = Convert.ToInt64(data["uid"]);
					string text2 = num2.ToString();
					bool isChange = Convert.ToBoolean(data["isChange"]);
					int num3 = Convert.ToInt16(data["code"]);
					bool flag = Convert.ToBoolean(data["SNGStarted"]);
					Player playerInfo = this.getPlayerInfo(text2);
					string text3 = string.Empty;
					if (playerInfo != null)
					{
						text3 = playerInfo.nick;
					}
					// For the local player this records whether it was a room change; a change
					// returns at once with no summary.
					if (text2.CompareTo(DataGlobal.player.uid) == 0)
					{
						DataGlobal.isChanging = isChange;
						if (isChange)
						{
							return true;
						}
						// Normal rooms show the same settlement as doLeave; a nonzero code swaps
						// in the timeout wording.
						if (!this.isSNGRoom() && !this.isHappyRoom())
						{
							long num4 = this.getMyCoins() - this.info.myAllBets;
							long num5 = DataGlobal.player.bonus - this.oldBonus;
							int num6 = 0;
							num6++;
							if (num5 > 0L)
							{
								num6++;
							}
							string[] array = new string[num6];
							array[0] = "coins|" + num4;
							if (num5 > 0L)
							{
								array[1] = "bonus|" + num5;
							}
							string text4 = "恭喜你完成了比赛，请再接再厉！";
							if (num4 > 0L)
							{
								text4 = "恭喜你完成了比赛！";
							}
							if (num3 != 0)
							{
								text4 = "由于您长时间未操作，已经离开了牌桌";
							}
							string title = "休闲赛结算";
							this.lockScene();
							AwardView.show(title, text4, array, "本次结算", delegate
							{
								this.changeSceneAsync("hall");
							}, AwardView.AnimationType.FROM_UP);
						}
						else if (this.isHappyRoom())
						{
							// Happy rooms list beans and refunded coins. Code 0 and code 5 pick
							// their own texts, and any refund overrides them.
							int num7 = Convert.ToInt32(data["bean"]);
							long num8 = Convert.ToInt64(data["coins"]);
							string text5 = "由于您长时间未操作，已经离开了牌桌！";
							if (num3 == 0)
							{
								text5 = "恭喜你完成了比赛！";
							}
							else if (num3 == 5)
							{
								text5 = "比赛结束，已经离开了牌桌";
							}
							if (num8 > 0L)
							{
								text5 = "您未参与比赛，退还报名费";
							}
							List<string> list = new List<string>();
							if (num7 > 0)
							{
								list.Add("bean|" + num7);
							}
							if (num8 > 0L)
							{
								list.Add("coins|" + num8);
							}
							string[] array2 = list.ToArray();
							AwardView.show("欢乐赛结算", text5, array2, "本次获得", delegate
							{
								this.changeSceneAsync("hall");
							}, AwardView.AnimationType.FROM_UP);
						}
					}
					else if (!this.isSNGRoom() || !flag)
					{
						// Other players leave the screen unless an SNG match has started, in which
						// case their seats stay.
						UnityEngine.MonoBehaviour.print("leave:" + text2);
						this.clearPlayer(text2);
						this.setMatchInfoUser(text3, true);
						AudioManager.getInstance().playSound("sound/game/人离开");
					}
					break;
				}
				// SNG results. Other players with a rank get it as status and a locked, greyed
				// seat. The local player gets a summary built from points, battle coins and score.
				case SystemCodes.SNG_BALANCE:
				{
					int num10 = Convert.ToInt16(data["num"]);
					long num11 = Convert.ToInt64(data["SNGPoint"]);
					long num12 = Convert.ToInt64(data["SNGBattle"]);
					long num13 = Convert.ToInt64(data["battleScore"]);
					string text6 = Convert.ToString(data["uid"]);
					string str = string.Empty;
					if (text6.CompareTo(DataGlobal.player.uid) != 0)
					{
						if (num10 > 0)
						{
							Role role2 = this.getRole(text6);
							if (role2 != null)
							{
								role2.setEnable();
								role2.showStatus("第" + num10 + "名");
								role2.hideCard();
								role2.setDisable();
								role2.setLock();
							}
						}
					}
					else
					{
						// The reward text lists only nonzero amounts.
						if (num11 != 0L || num12 != 0L)
						{
							str += "奖励:";
							if (num12 != 0L)
							{
								str = str + Util.formatChips10w(num12) + "竞技币\n";
							}
							if (num11 != 0L)
							{
								str = str + Util.formatChips10w(num11) + "金币\n";
							}
						}
						DataGlobal.queueTable.clear();
						string text7 = "你完成了SNG比赛,并取得第" + num10 + "名。\n" + str;
						// A rank of 0 or less is the not-started path: only a coin refund, if any,
						// is listed.
						if (num10 <= 0)
						{
							text7 = "由于房间未开始退还您报名费，欢迎再来！";
							if (num11 <= 0L)
							{
								text7 = "欢迎再来！";
							}
							int num14 = 0;
							if (num11 > 0L)
							{
								num14++;
							}
							string[] array3 = new string[num14];
							if (num11 > 0L)
							{
								array3[0] = "coins|" + num11;
							}
							string title2 = "淘汰赛结算";
							AwardView.show(title2, text7, array3, "本次获得", delegate
							{
								this.changeSceneAsync("hall");
							}, AwardView.AnimationType.FROM_UP);
						}
						else
						{
							List<string> list2 = new List<string>();
							if (num12 > 0L)
							{
								list2.Add("battleCoins|" + num12);
							}
							if (num11 > 0L)
							{
								list2.Add("coins|" + num11);
							}
							if (num13 > 0L)
							{
								list2.Add("battleScore|" + num13);
							}
							string[] array4 = list2.ToArray();
							string text8 = "恭喜你完成了比赛，请再接再厉！";
							string title3 = "恭喜你获得第" + num10 + "名";
							// Ranks 1 and 2 get the award dialog; lower ranks open RankingView.
							// Both return to the hall.
							if (num10 <= 2)
							{
								text8 = "太棒了！恭喜你完成了比赛！";
							}
							if (num10 <= 2)
							{
								AwardView.show(title3, text8, array4, "本次获得", delegate
								{
									this.changeSceneAsync("hall");
								}, AwardView.AnimationType.FROM_UP);
							}
							else
							{
								RankingView.show(num10, delegate
								{
									this.changeSceneAsync("hall");
								});
							}
						}
					}
					break;
				}
				default:
					return false;
				}
			}
			else if (type == CMDType.GAME)
			{
				GameCodes gameCodes = Util.convertToGameCodes(code);
				switch (gameCodes)
				{
				// Desktop enters auto-play and hides the controls. Mobile asks to resume at once,
				// so auto-play never sticks there.
				case GameCodes.AFK_OK:
				{
					string text9 = data["uid"].ToString();
					if (text9.CompareTo(DataGlobal.player.uid) == 0)
					{
						if (!PublishConfig.bMobilePlatform)
						{
							this.isAFK = true;
							this.hideAllButton(false);
							this.checkAFK();
							this.hideEmtion();
						}
						else
						{
							this.doResume(null);
						}
					}
					break;
				}
				case GameCodes.RESUME_OK:
				{
					string text10 = data["uid"].ToString();
					if (text10.CompareTo(DataGlobal.player.uid) == 0)
					{
						this.isAFK = false;
						this.hideAllButton(false);
						this.checkAFK();
					}
					break;
				}
				case GameCodes.SLOT:
					SlotManager.getInstance().onSlotSocketEvnet(type, code, msg, data);
					break;
				case GameCodes.EMTION:
					TalkView.onTalkSocketEvent(type, code, msg, data);
					break;
				// Local hand type. It shows at once during a hand; otherwise it waits in
				// newCardType for BALANCE.
				case GameCodes.CARD_TYPE:
				{
					Role role3 = this.getRole(DataGlobal.player.uid);
					int num16 = Convert.ToInt16(data["cardType"]);
					string cardType = Card.getCardType(num16);
					if (role3 != null)
					{
						if (this.isRun)
						{
							if (cardType != null)
							{
								role3.showCardStatus(cardType);
							}
							DataGlobal.player.cardType = num16;
						}
						else
						{
							this.newCardType = num16;
						}
					}
					break;
				}
				case GameCodes.NORMAL_ONLINE:
					LeisureOnline.onSocketEvent(type, code, msg, data);
					break;
				// Happy rooms read their jackpot from the "room" + type key, e.g. "room301".
				case GameCodes.JACKPOINT_UPDATE:
					UnityEngine.Debug.Log("UPDATE_JACKPOINT");
					if (this.isHappyRoom())
					{
						Hashtable hashtable2 = data["point"] as Hashtable;
						if (hashtable2 != null && hashtable2.ContainsKey("room" + this.info.type))
						{
							long num17 = Convert.ToInt64(hashtable2["room" + this.info.type]);
							this.info.jackPoint = num17;
							UnityEngine.Debug.Log("update jackpoint" + num17);
							this.jackPointText.text = num17.ToString();
						}
					}
					break;
				// On a jackpot win a toast is shown when this player's share is positive, and the
				// total is refreshed either way.
				case GameCodes.JACKPOINT_WIN:
					if (this.isHappyRoom())
					{
						long num18 = Convert.ToInt64(data["jackPoint"]);
						long num19 = Convert.ToInt64(data["all"]);
						string text11 = data["card"].ToString();
						Debug.LogError("win" + num18);
						if (num18 > 0L)
						{
							AwardView.showToast(string.Concat(new object[]
							{
								"恭喜您，拿到了<color='#01ff04ff'>[",
								text11,
								"]</color>牌型，并同时拿走奖池中<color='#ffff00ff'>",
								num18,
								"</color>欢乐豆！！"
							}), new string[]
							{
								"bean"
							});
						}
						this.info.jackPoint = num19;
						this.jackPointText.text = num19.ToString();
					}
					break;
				// New hand. Clears the table, resets per-hand flags and raise history, counts the
				// hand, and reads date, count, blinds, stacks, blinds posted and the dealer button
				// before dealing.
				case GameCodes.READY:
				{
					this.hideAllPot();
					this.hideAllPlayer();
					this.resetStatus();
					this.stopCount();
					this.unlockScene();
					this.resetPublicCards();
					this.hideAllCard();
					this.hideAllStatus(true);
					this.hideAllButton(false);
					this.hideAllBet();
					this.hideAllEffect();
					this.hideAllWinner();
					TouchTalkView.setCanShowButtons(true);
					TouchTalkView.resetButtons(true);
					this.showEmtion();
					this.resetRaiseBet();
					DataGlobal.player.cardType = 0;
					this.newCardType = 0;
					this.info.cardOpened = 0;
					this.alreadyRun = false;
					this.info.playCount++;
					this.info.date = data["date"].ToString();
					this.info.count = Convert.ToInt64(data["count"]);
					ArrayList arrayList = data["coins"] as ArrayList;
					long num20 = Convert.ToInt64(data["bet"]);
					Role role4 = this.getRole(DataGlobal.player.uid);
					int num21 = Convert.ToInt16(data["cardType"]);
					string cardType2 = Card.getCardType(num21);
					if (role4 != null)
					{
						if (cardType2 != null)
						{
							role4.showCardStatus(cardType2);
						}
						DataGlobal.player.cardType = num21;
					}
					this.bigBet = num20;
					DataGlobal.player.bigBet = this.bigBet;
					this.roomLimit.text = Util.formatChips10w(this.bigBet / 2L) + "/" + Util.formatChips10w(this.bigBet);
					// setBet(i, 0) clears each listed seat's old bet; mapped players get their new
					// stack, status 2 and an enabled seat.
					if (arrayList != null)
					{
						for (int i = 0; i < arrayList.Count; i++)
						{
							string uid = this.sitToUid(i);
							this.setBet(i, 0L);
							if (uid != null)
							{
								Player playerInfo2 = this.getPlayerInfo(uid);
								if (playerInfo2 != null)
								{
									playerInfo2.coins = Convert.ToInt64(arrayList[i]);
									playerInfo2.status = 2;
									this.initPlayer(i, uid, playerInfo2);
									Role role5 = this.getRole(uid);
									if (role5 != null)
									{
										role5.setPlayer(playerInfo2);
									}
								}
							}
						}
					}
					// The "pots" list holds the bets posted at the start, written through setBet.
					ArrayList arrayList3 = data["pots"] as ArrayList;
					if (arrayList3 != null)
					{
						for (int j = 0; j < arrayList3.Count; j++)
						{
							long bet = Convert.ToInt64(arrayList3[j]);
							this.setBet(j, bet);
						}
					}
					this.infoText.hide();
					int num22 = Convert.ToInt16(data["button"]);
					this.moveButton(num22);
					this.isRun = true;
					ArrayList arrayList4 = data["players"] as ArrayList;
					if (arrayList4 != null)
					{
						// Cards go out one per seat, 0.15 s apart, starting left of the button.
						// With button 3: 4…8, 0…3 for the first card, then the same order for the
						// second. Only seats with status 2 or 8 get cards, and only the local seat
						// gets face values.
						int num23 = 0;
						float num24 = 0.15f;
						for (int k = num22 + 1; k < arrayList4.Count; k++)
						{
							int num25 = Convert.ToInt16(arrayList4[k]);
							if (num25 == 2 || num25 == 8)
							{
								Role role6 = this.getRole(k);
								string card1 = null;
								bool sendCard = false;
								if (k == DataGlobal.player.sit)
								{
									ArrayList arrayList5 = data["cards"] as ArrayList;
									card1 = Card.getCard(Convert.ToInt16(arrayList5[0]), false);
									sendCard = true;
									this.info.isPlaying = true;
									DataGlobal.player.card1 = Convert.ToInt16(arrayList5[0]);
								}
								if (role6 != null)
								{
									base.StartCoroutine(Util.DelayToDo(delegate
									{
										role6.sendCard1(card1, sendCard, 0.1f, 0f);
									}, (float)(num23++) * num24));
								}
							}
						}
						for (int l = 0; l < num22 + 1; l++)
						{
							int num26 = Convert.ToInt16(arrayList4[l]);
							if (num26 == 2 || num26 == 8)
							{
								Role role7 = this.getRole(l);
								string card1 = null;
								bool sendCard = false;
								if (l == DataGlobal.player.sit)
								{
									ArrayList arrayList6 = data["cards"] as ArrayList;
									card1 = Card.getCard(Convert.ToInt16(arrayList6[0]), false);
									sendCard = true;
									this.info.isPlaying = true;
									DataGlobal.player.card1 = Convert.ToInt16(arrayList6[0]);
								}
								if (role7 != null)
								{
									base.StartCoroutine(Util.DelayToDo(delegate
									{
										role7.sendCard1(card1, sendCard, 0.1f, 0f);
									}, (float)(num23++) * num24));
								}
							}
						}
						for (int m = num22 + 1; m < arrayList4.Count; m++)
						{
							int num27 = Convert.ToInt16(arrayList4[m]);
							if (num27 == 2 || num27 == 8)
							{
								Role role8 = this.getRole(m);
								string card2 = null;
								bool sendCard = false;
								if (m == DataGlobal.player.sit)
								{
									ArrayList arrayList7 = data["cards"] as ArrayList;
									card2 = Card.getCard(Convert.ToInt16(arrayList7[1]), false);
									sendCard = true;
									DataGlobal.player.card2 = Convert.ToInt16(arrayList7[1]);
								}
								if (role8 != null)
								{
									base.StartCoroutine(Util.DelayToDo(delegate
									{
										role8.sendCard2(card2, sendCard, 0.1f, 0f);
									}, (float)(num23++) * num24));
								}
							}
						}
						for (int n = 0; n < num22 + 1; n++)
						{
							int num28 = Convert.ToInt16(arrayList4[n]);
							if (num28 == 2 || num28 == 8)
							{
								Role role9 = this.getRole(n);
								string card2 = null;
								bool sendCard = false;
								if (n == DataGlobal.player.sit)
								{
									ArrayList arrayList8 = data["cards"] as ArrayList;
									card2 = Card.getCard(Convert.ToInt16(arrayList8[1]), false);
									DataGlobal.player.card2 = Convert.ToInt16(arrayList8[1]);
									sendCard = true;
								}
								if (role9 != null)
								{
									base.StartCoroutine(Util.DelayToDo(delegate
									{
										role9.sendCard2(card2, sendCard, 0.1f, 0f);
									}, (float)(num23++) * num24));
								}
							}
						}
					}
					// Treats the posted blind as the first raise so the minimum raise starts from
					// it.
					this.updateRaiseBet(this.getMaxBet(true));
					this.myFold = false;
					long num29 = this.getMaxBet(true) - this.getMyBet();
					if (num29 > 0L && !this.isMyFold())
					{
						TouchTalkView.setCallCoins(num29);
					}
					break;
				}
				// Turn timer for one player. The payload's "pots" list fills info.bets and its
				// "bets" list fills info.pots; the light turns to a fixed angle for the player's
				// local seat.
				case GameCodes.TIMECOUNT:
				{
					long num30 = Convert.ToInt64(data["uid"]);
					string text16 = num30.ToString();
					this.waitCount = Convert.ToSingle(data["time"]) / 1000f;
					long lastBlind = Convert.ToInt64(data["nextLimit"]);
					this.startCount(text16, 0f);
					ArrayList arrayList9 = data["pots"] as ArrayList;
					for (int num31 = 0; num31 < this.MAX_SIT; num31++)
					{
						this.info.bets[num31] = Convert.ToInt64(arrayList9[num31]);
					}
					ArrayList arrayList10 = data["bets"] as ArrayList;
					for (int num32 = 0; num32 < this.MAX_SIT; num32++)
					{
						this.info.pots[num32] = Convert.ToInt64(arrayList10[num32]);
					}
					int num33 = this.uidToSit(text16);
					int num34 = this.getSit(num33);
					float[] array5 = new float[]
					{
						0f,
						-64f,
						-90f,
						-106f,
						-126f,
						-225f,
						-248f,
						-270f,
						-300f
					};
					this.light.gameObject.SetActive(true);
					this.light.DORotate(new Vector3(0f, 0f, array5[num34]), 0.5f, RotateMode.Fast);
					this.infoText.hide();
					this.info.uid = text16;
					if (text16.CompareTo(DataGlobal.player.uid) == 0)
					{
						this.infoText.setText("轮到你行动了！");
						UnityEngine.Debug.LogWarning("=============");
						UnityEngine.Debug.LogWarning(this.getMyBet());
						UnityEngine.Debug.LogWarning(this.getMaxBet(false));
						UnityEngine.Debug.LogWarning("=============");
						AudioManager.getInstance().playSound("sound/game/到你了");
						int buttonStatus = TouchTalkView.getButtonStatus();
						UnityEngine.Debug.LogError("touch:" + buttonStatus);
						// A preset auto button (status above -1) acts without showing controls. 0
						// folds if a call is needed, otherwise checks; any other value calls or
						// checks.
						if (buttonStatus > -1)
						{
							UnityEngine.Debug.LogError("托管");
							this.calcRaiseValue();
							if (buttonStatus == 0)
							{
								long num35 = this.getMaxBet(true) - this.getMyBet();
								if (num35 > 0L)
								{
									UnityEngine.Debug.LogError("自动弃牌");
									this.doFold(true);
								}
								else
								{
									UnityEngine.Debug.LogError("自动过牌");
									this.doCheck(true);
								}
							}
							else if (buttonStatus == 1)
							{
								UnityEngine.Debug.LogError("自动跟注1");
								long num36 = this.getMaxBet(true) - this.getMyBet();
								if (num36 > 0L)
								{
									this.doCall(true);
								}
								else
								{
									this.doCheck(true);
								}
							}
							else
							{
								UnityEngine.Debug.LogError("自动跟注2");
								long num37 = this.getMaxBet(true) - this.getMyBet();
								if (num37 > 0L)
								{
									this.doCall(true);
								}
								else
								{
									this.doCheck(true);
								}
							}
							TouchTalkView.resetButtons(true);
							TouchTalkView.setCanShowButtons(false);
						}
						else
						{
							// Otherwise the controls are rebuilt for this turn; calcRaiseValue
							// must run before showControlPanel reads the limits.
							this.hideEmtion();
							this.hideAllButton(false);
							this.calcRaiseValue();
							this.showControlPanel();
							this.hideTouchRaise(null);
						}
					}
					else if (lastBlind > this.bigBet)
					{
						// On other players' turns the info line shows an upcoming blind rise, or
						// the mid-hand wait text.
						this.infoText.setText(string.Concat(new string[]
						{
							"下一轮盲注将升至",
							Util.formatChips10w(lastBlind / 2L),
							"/",
							Util.formatChips10w(lastBlind),
							"..."
						}));
					}
					else if (this.alreadyRun)
					{
						this.infoText.setText("游戏正在进行，等待下局游戏开始...");
					}
					else
					{
						this.infoText.hide();
					}
					break;
				}
				case GameCodes.CHECK:
				{
					long num38 = Convert.ToInt64(data["uid"]);
					string text17 = num38.ToString();
					Role role10 = this.getRole(text17);
					if (role10 != null)
					{
						role10.showStatus("过  牌");
						AudioManager.getInstance().playSound("sound/game/过牌");
					}
					this.stopCount();
					// A check clears lastCall, so the next sweep starts without the 0.6 s wait.
					this.lastCall = false;
					break;
				}
				// "coins" is the amount added now, so the seat's bet becomes old bet + coins and
				// the stack drops by it. A stack of 0 afterwards is shown as all in.
				case GameCodes.CALL:
				{
					long num39 = Convert.ToInt64(data["uid"]);
					string text18 = num39.ToString();
					this.info.maxBet = Convert.ToInt64(data["maxBet"]);
					long num40 = Convert.ToInt64(data["coins"]);
					Player playerInfo3 = this.getPlayerInfo(text18);
					if (playerInfo3 != null)
					{
						UnityEngine.Debug.Log("lock!");
						int sit2 = playerInfo3.sit;
						long bet2 = this.getBet(sit2);
						Role role11 = this.getRole(text18);
						this.setBet(playerInfo3.sit, num40 + bet2);
						playerInfo3.coins -= num40;
						this.setCoins(playerInfo3.sit, playerInfo3.coins);
						if (role11 != null)
						{
							if (playerInfo3.coins <= 0L)
							{
								role11.showStatus("全下");
								this.infoText.setText("有玩家All in了！");
								AudioManager.getInstance().playSound("sound/game/下注ALLIN筹码声");
								AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.ALLIN, playerInfo3);
							}
							else
							{
								role11.showStatus("跟  注");
								AudioManager.getInstance().playSound("sound/game/跟注");
								AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.CALL, playerInfo3);
							}
							role11.setPlayer(playerInfo3);
						}
					}
					// Offers the auto-call buttons again with the new amount unless the local
					// player is out.
					long num41 = this.getMaxBet(true) - this.getMyBet();
					if (num41 > 0L && !this.isMyFold())
					{
						TouchTalkView.setCanShowButtons(true);
						TouchTalkView.setCallCoins(num41);
					}
					this.lastCall = true;
					this.stopCount();
					break;
				}
				case GameCodes.FOLD:
				{
					long num42 = Convert.ToInt64(data["uid"]);
					string text19 = num42.ToString();
					Role role12 = this.getRole(text19);
					Player playerInfo4 = this.getPlayerInfo(text19);
					if (role12 != null)
					{
						// Local seat 0 is the local player, whose auto buttons are closed.
						if (role12.sit == 0)
						{
							TouchTalkView.setCanShowButtons(false);
							this.myFold = true;
						}
						if (this.isRun)
						{
							role12.showStatus("弃  牌");
							AudioManager.getInstance().playSound("sound/game/弃牌");
							AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.FOLD, playerInfo4);
						}
						role12.setDisable();
					}
					this.stopCount();
					break;
				}
				// Raise: "bet" feeds the raise history before the seat's bet and stack are
				// updated.
				case GameCodes.RAISE:
				{
					long num43 = Convert.ToInt64(data["uid"]);
					string text20 = num43.ToString();
					this.info.maxBet = Convert.ToInt64(data["maxBet"]);
					long num44 = Convert.ToInt64(data["coins"]);
					long num45 = Convert.ToInt64(data["bet"]);
					Player playerInfo5 = this.getPlayerInfo(text20);
					this.updateRaiseBet(num45);
					if (playerInfo5 != null)
					{
						int sit3 = playerInfo5.sit;
						long bet3 = this.getBet(sit3);
						Role role13 = this.getRole(text20);
						if (role13 != null)
						{
							role13.showStatus("加  注");
							this.setBet(playerInfo5.sit, num44 + bet3);
							playerInfo5.coins -= num44;
							this.setCoins(playerInfo5.sit, playerInfo5.coins);
							role13.setPlayer(playerInfo5);
							AudioManager.getInstance().playSound("sound/game/下注筹码声2");
							AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.RAISE, playerInfo5);
						}
					}
					long num46 = this.getMaxBet(true) - this.getMyBet();
					if (num46 > 0L && !this.isMyFold())
					{
						TouchTalkView.setCanShowButtons(true);
						TouchTalkView.setCallCoins(num46);
					}
					this.stopCount();
					break;
				}
				// Same bookkeeping as a raise, but the status label depends on whether the stack
				// reached 0.
				case GameCodes.ALL_IN:
				{
					long num47 = Convert.ToInt64(data["uid"]);
					string text21 = num47.ToString();
					this.info.maxBet = Convert.ToInt64(data["maxBet"]);
					long num48 = Convert.ToInt64(data["coins"]);
					long num49 = Convert.ToInt64(data["bet"]);
					Player playerInfo6 = this.getPlayerInfo(text21);
					this.updateRaiseBet(num49);
					if (playerInfo6 != null)
					{
						int sit4 = playerInfo6.sit;
						long bet4 = this.getBet(sit4);
						Role role14 = this.getRole(text21);
						this.setBet(playerInfo6.sit, num48 + bet4);
						playerInfo6.coins -= num48;
						if (role14 != null)
						{
							if (role14.sit == 0)
							{
								TouchTalkView.setCanShowButtons(false);
							}
							else
							{
								long num50 = this.getMaxBet(true) - this.getMyBet();
								if (num50 > 0L && !this.isMyFold())
								{
									TouchTalkView.setCanShowButtons(true);
									TouchTalkView.setCallCoins(num50);
								}
							}
							role14.setPlayer(playerInfo6);
							if (playerInfo6.coins <= 0L)
							{
								role14.showStatus("全下");
								this.infoText.setText("有玩家All in了！");
								AudioManager.getInstance().playSound("sound/game/下注ALLIN筹码声");
								AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.ALLIN, playerInfo6);
							}
							else
							{
								role14.showStatus("跟  注");
								AudioManager.getInstance().playSound("sound/game/跟注");
								AudioManager.getInstance().dubSay(AudioManager.DUB_TYPE.CALL, playerInfo6);
							}
						}
						this.setCoins(playerInfo6.sit, playerInfo6.coins);
					}
					this.lastCall = true;
					this.stopCount();
					break;
				}
				// New street. Side pots are collected, bets swept, new public cards dealt, and bet
				// and pot arrays replaced.
				case GameCodes.NEXT_CARD:
				{
					this.resetRaiseBet();
					if (!this.isMyFold())
					{
						TouchTalkView.setCanShowButtons(true);
					}
					ArrayList cards2 = data["cards"] as ArrayList;
					int num51 = 0;
					ArrayList arrayList11 = data["sidePot"] as ArrayList;
					long[] array6 = new long[9];
					for (int num52 = 0; num52 < arrayList11.Count; num52++)
					{
						Hashtable hashtable3 = arrayList11[num52] as Hashtable;
						if (hashtable3 != null)
						{
							int num53 = Convert.ToInt16(hashtable3["index"]);
							// Index -1 adds to slot 8, the main pot; other indexes go to their own
							// slot.
							if (num53 == -1)
							{
								array6[8] += Convert.ToInt64(hashtable3["all"]);
							}
							else
							{
								array6[num53] = Convert.ToInt64(hashtable3["all"]);
							}
						}
					}
					this.takeAllBets(array6, true);
					this.info.cardOpened = cards2.Count;
					// Only unopened cards are dealt: the first after 1 s, the next 0.2 s apart.
					for (int num54 = 0; num54 < cards2.Count; num54++)
					{
						Transform transform = this.cardCache[num54] as Transform;
						Card cardObj = transform.GetComponent<Card>();
						if (cardObj != null)
						{
							int num55 = Convert.ToInt16(cards2[num54]);
							string cardString = Card.getCard(num55, false);
							if (!cardObj.isOpen)
							{
								Action @do = delegate
								{
									cardObj.hideCard();
									cardObj.sendCard(cardString, true, 0.2f, 0.2f);
									if (num54 >= cards2.Count)
									{
										this.hideAllStatus(false);
									}
								};
								float num56;
								if (num54 >= 0)
								{
									int num3 = num51;
									num51 = num3 + 1;
									num56 = num3;
								}
								else
								{
									num56 = 1f;
								}
								base.StartCoroutine(Util.DelayToDo(@do, num56 * 0.2f + 1f));
							}
						}
					}
					ArrayList arrayList12 = data["pots"] as ArrayList;
					for (int num57 = 0; num57 < this.MAX_SIT; num57++)
					{
						// Copying the loop variable gives each delayed setBet its own seat.
						int index = num57;
						this.info.bets[num57] = Convert.ToInt64(arrayList12[num57]);
						base.StartCoroutine(Util.DelayToDo(delegate
						{
							this.setBet(index, this.info.bets[index]);
						}, 0.5f));
					}
					ArrayList arrayList13 = data["bets"] as ArrayList;
					for (int num58 = 0; num58 < this.MAX_SIT; num58++)
					{
						this.info.pots[num58] = Convert.ToInt64(arrayList13[num58]);
					}
					break;
				}
				case GameCodes.SHOW_CARD_OK:
				{
					int num59 = Convert.ToInt16(data["sit"]);
					ArrayList arrayList14 = data["cards"] as ArrayList;
					if (arrayList14 != null && arrayList14.Count > 1)
					{
						string text22 = Card.getCard(Convert.ToInt16(arrayList14[0]), false);
						string text23 = Card.getCard(Convert.ToInt16(arrayList14[1]), false);
						Role role15 = this.getRole(num59);
						if (role15 != null)
						{
							role15.showCard1(text22);
							role15.showCard2(text23);
							AudioManager.getInstance().playSound("sound/game/SHOWCARD");
						}
					}
					break;
				}
				// End of betting. Controls and timer close, isRun clears, and the final bets are
				// swept into side pots while the bet labels hide after the lastCall wait.
				case GameCodes.STOP:
				{
					TouchTalkView.setCanShowButtons(false);
					this.hideAllButton(false);
					this.hideEmtion();
					this.stopCount();
					this.info.uid = string.Empty;
					this.isRun = false;
					ArrayList arrayList15 = data["sidePot"] as ArrayList;
					long num60 = Convert.ToInt64(data["nextLimit"]);
					if (num60 > this.bigBet && this.isSNGRoom())
					{
						this.infoText.setText(string.Concat(new string[]
						{
							"下一轮盲注将升至",
							Util.formatChips10w(num60 / 2L),
							"/",
							Util.formatChips10w(num60),
							"..."
						}));
					}
					long[] array7 = new long[9];
					for (int num61 = 0; num61 < arrayList15.Count; num61++)
					{
						Hashtable hashtable4 = arrayList15[num61] as Hashtable;
						if (hashtable4 != null)
						{
							int num62 = Convert.ToInt16(hashtable4["index"]);
							if (num62 == -1)
							{
								array7[8] += Convert.ToInt64(hashtable4["all"]);
							}
							else
							{
								array7[num62] = Convert.ToInt64(hashtable4["all"]);
							}
						}
					}
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						this.hideAllBet();
					}, this.lastCall ? 0.6f : 0f));
					this.takeAllBets(array7, true);
					this.stopCount();
					this.infoText.hide();
					this.light.gameObject.SetActive(false);
					break;
				}
				// Showdown. Ignored before the first INIT_OK. It deals the remaining cards, pays
				// each pot through balanceChips, logs winners, then cleans up and asks for the
				// next hand.
				case GameCodes.BALANCE:
				{
					if (!this.isInit)
					{
						return true;
					}
					this.hideAllButton(false);
					// A player who took part in the hand gets the show-card option unless
					// auto-play is on.
					if (!this.isInAFK())
					{
						if (this.info.isPlaying)
						{
							this.info.isPlaying = false;
							this.upText.text = "亮牌";
							this.toggleTouchShowCard(true);
						}
					}
					else
					{
						this.checkAFK();
					}
					// myCoins and myCards are captured now; the winner step compares the stack
					// against myCoins to report the local win.
					long myCoins = this.getMyCoins();
					string myCards = Card.getCard(Convert.ToInt16(DataGlobal.player.card1), true) + Card.getCard(Convert.ToInt16(DataGlobal.player.card2), true);
					ArrayList cards = data["cards"] as ArrayList;
					ArrayList arrayList16 = data["pots"] as ArrayList;
					bool flag2 = Convert.ToBoolean(data["isAllIn"]);
					int num63 = 0;
					// Missing public cards open 0.5 s apart after a 1 s pause; num63 counts them.
					for (int num64 = 0; num64 < cards.Count; num64++)
					{
						Transform transform2 = this.cardCache[num64] as Transform;
						Card cardObj = transform2.GetComponent<Card>();
						if (cardObj != null)
						{
							int num65 = Convert.ToInt16(cards[num64]);
							string cardString = Card.getCard(num65, false);
							if (!cardObj.isOpen)
							{
								Action @do = delegate
								{
									cardObj.sendCard(cardString, true, 0.2f, 0.2f);
									this.info.cardOpened = num64 + 1;
								};
								float num66;
								if (num64 >= 0)
								{
									int num3 = num63;
									num63 = num3 + 1;
									num66 = num3;
								}
								else
								{
									num66 = 1f;
								}
								base.StartCoroutine(Util.DelayToDo(@do, num66 * 0.5f + 1f));
							}
						}
					}
					// Start of the payout timeline in seconds: (600 if lastCall) + (new cards + 1)
					// × 500 + 1 000, over 1 000. After a call with 2 new cards: (600 + 1 500 + 1
					// 000) / 1 000 = 3.1 s.
					float num67 = (((!this.lastCall) ? 0 : 600) + (num63 + 1) * 500 + 1000) / 1000f;
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						if (this.newCardType != DataGlobal.player.cardType)
						{
							string cardType3 = Card.getCardType(this.newCardType);
							Role role16 = this.getRole(DataGlobal.player.uid);
							if (role16 != null)
							{
								if (cardType3 != null)
								{
									role16.showCardStatus(cardType3);
								}
								DataGlobal.player.cardType = this.newCardType;
							}
						}
					}, num67));
					ArrayList arrayList17 = data["coins"] as ArrayList;
					UnityEngine.Debug.Log("====================+++");
					Util.PrintJson(arrayList17);
					UnityEngine.Debug.Log("====================+++");
					ArrayList winPlayer = new ArrayList();
					bool mainPotOnly = true;
					ArrayList[] array8 = new ArrayList[]
					{
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList()
					};
					// Flattens the nested "coins" lists. Entries with coinGot > 0 are winners, and
					// any win from a side pot clears mainPotOnly. Each entry is grouped by index +
					// 1, so group 0 is the main pot.
					if (arrayList17 != null)
					{
						ArrayList arrayList18 = new ArrayList();
						for (int num68 = 0; num68 < arrayList17.Count; num68++)
						{
							ArrayList arrayList19 = arrayList17[num68] as ArrayList;
							for (int num69 = 0; num69 < arrayList19.Count; num69++)
							{
								Hashtable hashtable5 = arrayList19[num69] as Hashtable;
								long num71 = Convert.ToInt64(hashtable5["coinGot"]);
								int num72 = Convert.ToInt16(hashtable5["index"]);
								arrayList18.Add(hashtable5);
								if (num71 > 0L)
								{
									winPlayer.Add(hashtable5);
									if (num72 != -1)
									{
										mainPotOnly = false;
									}
								}
								array8[num72 + 1].Add(hashtable5);
							}
						}
						arrayList17 = arrayList18;
					}
					ArrayList arrayList20 = new ArrayList();
					ArrayList arrayList21 = new ArrayList();
					ArrayList[] array9 = new ArrayList[]
					{
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList(),
						new ArrayList()
					};
					// Each pot's "guess" uids are kept by index + 1, matching the groups above.
					for (int num73 = 0; num73 < arrayList16.Count; num73++)
					{
						Hashtable hashtable6 = arrayList16[num73] as Hashtable;
						ArrayList arrayList22 = hashtable6["guess"] as ArrayList;
						int num74 = Convert.ToInt16(hashtable6["index"]);
						num74++;
						for (int num75 = 0; num75 < arrayList22.Count; num75++)
						{
							array9[num74].Add(arrayList22[num75].ToString());
						}
					}
					int num76 = 0;
					// Goes through the pot groups; each one that is not empty is paid out in turn
					// after the one before it.
					for (int num77 = 0; num77 < array8.Length; num77++)
					{
						ArrayList arrayList23 = array8[num77];
						if (arrayList23.Count == 0)
						{
							UnityEngine.Debug.Log("跳过空池:" + num77);
						}
						else
						{
							// A pot counts as split when it has more than one entry and all
							// positive "coin" values are equal.
							bool flag5 = true;
							if (arrayList23.Count <= 1)
							{
								flag5 = false;
							}
							long num78 = 0L;
							int num79 = 0;
							int num80 = -1;
							string text25 = null;
							string text26 = null;
							string[] array10 = new string[arrayList23.Count];
							string[] array11 = new string[arrayList23.Count];
							ArrayList[] array12 = new ArrayList[]
							{
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList(),
								new ArrayList()
							};
							bool flag6 = false;
							long num81 = 0L;
							num78 = 0L;
							for (int num82 = 0; num82 < arrayList23.Count; num82++)
							{
								Hashtable hashtable7 = arrayList23[num82] as Hashtable;
								long num83 = Convert.ToInt64(hashtable7["coin"]);
								ArrayList arrayList24 = hashtable7["cardArray"] as ArrayList;
								int num84 = Convert.ToInt16(hashtable7["card"]);
								string text27 = Convert.ToInt64(hashtable7["uid"]).ToString();
								bool single = Convert.ToBoolean(hashtable7["single"]);
								// All-in and first-bet entries are collected across all pots for
								// the card reveals in balanceChips.
								bool flag7 = hashtable7["allIn"] != null && Convert.ToBoolean(hashtable7["allIn"]);
								if (flag7)
								{
									arrayList20.Add(hashtable7);
								}
								flag6 = Convert.ToBoolean(hashtable7["firstBet"]);
								if (flag6)
								{
									arrayList21.Add(hashtable7);
								}
								flag6 = single;
								Player playerInfo7 = this.getPlayerInfo(text27);
								if (playerInfo7 != null)
								{
									string text30 = null;
									array12[num82].Add(arrayList24);
									switch (num84)
									{
									case 1:
										text30 = "<color='#ffff00ff'>皇家同花顺</color>";
										break;
									case 2:
										text30 = "<color='#ffff00ff'>同花顺</color>";
										break;
									case 3:
										text30 = "<color='#ffff00ff'>四条</color>";
										break;
									case 4:
										text30 = "<color='#ffff00ff'>葫芦</color>";
										break;
									case 5:
										text30 = "<color='#ffff00ff'>顺子</color>";
										break;
									case 6:
										text30 = "<color='#ffff00ff'>同花</color>";
										break;
									case 7:
										text30 = "<color='#ffff00ff'>三条</color>";
										break;
									case 8:
										text30 = "<color='#ffff00ff'>两对</color>";
										break;
									case 9:
										text30 = "<color='#ffff00ff'>一对</color>";
										break;
									default:
										text30 = "<color='#ffff00ff'>高牌</color>";
										num84 = 0;
										break;
									}
									if (num83 > 0L)
									{
										if (num78 > 0L)
										{
											if (num83 != num78)
											{
												flag5 = false;
											}
										}
										else
										{
											num78 = num83;
										}
									}
									array10[num82] = "<color='#01ff04ff'>" + playerInfo7.nick + "</color>";
									array11[num82] = text30;
									// The entry with the lowest hand code is kept for the log,
									// since lower codes rank higher in getCardTypeName.
									if (num80 < 0)
									{
										num80 = num82;
										num79 = num84;
										array12[num82] = arrayList24;
									}
									else if (num84 < num79)
									{
										num80 = num82;
										num79 = num84;
										array12[num82] = arrayList24;
									}
									num81 += num83;
								}
							}
							if (num80 >= 0 && array12[num80].Count > 0)
							{
								for (int num85 = 0; num85 < 5; num85++)
								{
									if (array12[num80][num85] != null)
									{
										if (text25 == null)
										{
											text25 = string.Empty;
										}
										text25 += Card.getCard(Convert.ToInt16(array12[num80][num85]), true);
									}
								}
								if (array12[num80][5] != null && array12[num80][6] != null)
								{
									if (text26 == null)
									{
										text26 = string.Empty;
									}
									text26 = text26 + Card.getCard(Convert.ToInt16(array12[num80][5]), true) + Card.getCard(Convert.ToInt16(array12[num80][6]), true);
								}
							}
							UnityEngine.Debug.Log("<color='#03fffeff'>**==================</color>");
							UnityEngine.Debug.Log("边池信息:" + num77);
							UnityEngine.Debug.Log("平分:" + flag5 + " 溢出:" + flag6);
							if (flag5)
							{
								UnityEngine.Debug.Log("赢家:" + string.Join(",", array10));
							}
							else if (num80 >= 0 && array10.Length >= num80)
							{
								UnityEngine.Debug.Log(string.Concat(new object[]
								{
									"赢家:",
									num80,
									"[",
									array10[num80],
									"]"
								}));
								UnityEngine.Debug.Log("[牌型信息]公共:" + text25 + " 手牌:" + text26);
							}
							UnityEngine.Debug.Log("AllIn用户:");
							Util.PrintJson(arrayList20);
							UnityEngine.Debug.Log("First Bet用户:");
							Util.PrintJson(arrayList21);
							UnityEngine.Debug.Log("比牌用户:");
							Util.PrintJson(array9[num77]);
							UnityEngine.Debug.Log("池子总钱:" + num81);
							UnityEngine.Debug.Log("分配信息:");
							Util.PrintJson(arrayList23);
							UnityEngine.Debug.Log("<color='#03fffeff'>**==================</color>");
							// balanceChips returns the next time slot; each pot shifts later ones
							// by 1.2 s or more.
							num76 = this.balanceChips(arrayList23, array9[num77], arrayList20, arrayList21, num76, num67, flag5);
						}
					}
					// Normal rooms rebuy straight away when auto-buy is on and the balance covers
					// the table buy-in.
					if (!this.isSNGRoom() && !this.isHappyRoom() && DataGlobal.player.coins >= DataGlobal.player.tableChips && DataGlobal.player.autoBuySwitch)
					{
						this.doSitDown();
					}
					UnityEngine.Debug.Log("====================---");
					Util.PrintJson(array8);
					UnityEngine.Debug.Log("====================---");
					// The winner line runs after all payouts: one winner gets the full line,
					// several get a split or best-hand line, and the local player's net gain is
					// added.
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						if (winPlayer.Count == 1)
						{
							Hashtable winnerTable = winPlayer[0] as Hashtable;
							long winCoins = Convert.ToInt64(winnerTable["coin"]);
							ArrayList winCards = winnerTable["cardArray"] as ArrayList;
							string winCardName = this.getCardTypeName(Convert.ToInt16(winnerTable["card"]));
							string publicCards = this.getPublicCardsText(winCards);
							string handCards = this.getHandCardsText(winCards);
							Player winnerInfo = this.getPlayerInfo(Convert.ToInt64(winnerTable["uid"]).ToString());
							if (winnerInfo != null)
							{
								this.setMatchInfo(winnerInfo.nick, winCoins, publicCards, handCards, winCardName);
							}
						}
						else if (winPlayer.Count > 0)
						{
							bool isSplit = true;
							long firstCoins = -1L;
							int bestType = 0;
							int bestIndex = -1;
							string[] winNicks = new string[winPlayer.Count];
							string[] winCardNames = new string[winPlayer.Count];
							ArrayList bestCards = new ArrayList();
							long allWin = 0L;
							for (int w = 0; w < winPlayer.Count; w++)
							{
								Hashtable winnerTable = winPlayer[w] as Hashtable;
								long winCoins = Convert.ToInt64(winnerTable["coin"]);
								ArrayList winCards = winnerTable["cardArray"] as ArrayList;
								int winCardType = Convert.ToInt16(winnerTable["card"]);
								Player winnerInfo = this.getPlayerInfo(Convert.ToInt64(winnerTable["uid"]).ToString());
								string winCardName = this.getCardTypeName(winCardType);
								if (winCardType < 1 || winCardType > 9)
								{
									winCardType = 0;
								}
								if (firstCoins < 0L)
								{
									firstCoins = winCoins;
								}
								else if (winCoins != firstCoins)
								{
									isSplit = false;
								}
								winNicks[w] = "<color='#01ff04ff'>" + winnerInfo.nick + "</color>";
								winCardNames[w] = winCardName;
								// The lowest valid hand code wins; codes outside 1–9 count as 0
								// here.
								if (bestIndex < 0 || winCardType < bestType)
								{
									bestIndex = w;
									bestType = winCardType;
									bestCards = winCards;
								}
								allWin += winCoins;
							}
							string publicCards = this.getPublicCardsText(bestCards);
							string handCards = this.getHandCardsText(bestCards);
							string matchText = "荷官：牌局<color='#03fffeff'>E" + this.info.roomID.ToString() + this.info.date + string.Format("{0:000000}", this.info.count) + "</color>，公共牌为" + publicCards + "，恭喜玩家";
							if (isSplit)
							{
								for (int q = 0; q < winNicks.Length; q++)
								{
									matchText = matchText + winNicks[q] + ((q < winNicks.Length - 1) ? "，" : string.Empty);
								}
								matchText = matchText + "以[" + winCardNames[0] + "]赢得" + (mainPotOnly ? (Util.formatChips10w(allWin) + "游戏币！\n") : "游戏！\n");
								this.setMatchInfo(matchText, false);
							}
							else
							{
								matchText = matchText + winNicks[bestIndex] + "以" + handCards + "[" + winCardNames[bestIndex] + "]赢得游戏！\n";
								this.setMatchInfo(matchText, false);
							}
						}
						myCoins = this.getMyCoins() - myCoins;
						if (myCoins > 0L)
						{
							this.setMatchInfo("恭喜你，以" + myCards + "赢得" + Util.formatChips10w(myCoins) + "游戏币。\n", true);
						}
					}, (float)num76 * 1.2f + num67));
					// Final cleanup runs two slots after the last payout: (slots + 2) × 1.2 s +
					// the start.
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						// The table is cleared only if no new hand has started in the meantime.
						if (!this.isRun)
						{
							this.unlockScene();
							this.resetPublicCards();
							this.hideAllCard();
							this.hideAllStatus(true);
							this.hideAllButton(false);
							this.hideAllBet();
							this.calcAllCoins();
							this.hideAllEffect();
							this.hideAllWinner();
							this.infoText.setText("等待下局游戏开始...");
							this.hideAllPot();
						}
						int[] array13 = new int[]
						{
							5,
							15,
							30
						};
						// After hand 5, 15 or 30 in normal rooms, GuideJump may offer a higher
						// room based on table plus bank coins.
						if (!this.isSNGRoom() && !this.isHappyRoom())
						{
							for (int num86 = 0; num86 < array13.Length; num86++)
							{
								if (this.info.playCount == array13[num86])
								{
									long num87 = this.getMyCoins() + DataGlobal.player.coins;
									int[] guideInfo = GuideJump.checkJumpOnGame(this.info.type, num87);
									if (guideInfo != null)
									{
										DialogGlobal.dialogConfirm("你真厉害，我们去挑战更高级的房间吧！", delegate
										{
											DialogGlobal.hide();
											LoadingScene.changeGameRoom(guideInfo);
										}, null);
									}
									break;
								}
							}
						}
						this.info.rank = this.getMyRank();
						// With a stack of 0, happy rooms offer a re-entry dialog, flagged by
						// whether an hour or less is left. Other rooms either open the payment
						// view below the table minimum or sit down again.
						if (this.getMyCoins() <= 0L)
						{
							if (this.isHappyRoom())
							{
								long num88 = this.timeLast - Convert.ToInt64(Time.fixedTime - this.updateTime) * 1000L;
								EnterRoomDialog.GameType gameType = EnterRoomDialog.GameType.Happy01;
								if (this.info.type == 301)
								{
									gameType = EnterRoomDialog.GameType.Happy01;
								}
								else if (this.info.type == 302)
								{
									gameType = EnterRoomDialog.GameType.Happy02;
								}
								else if (this.info.type == 303)
								{
									gameType = EnterRoomDialog.GameType.Happy03;
								}
								else if (this.info.type == 304)
								{
									gameType = EnterRoomDialog.GameType.Happy04;
								}
								if (num88 <= 3600000L)
								{
									EnterRoomDialog.show(gameType, (long)this.info.cost, DataGlobal.player.tableChips, true, delegate(Hashtable hs)
									{
										string text31 = hs["name"].ToString();
										if (text31.CompareTo("cancel") != 0)
										{
											string text32 = hs["type"].ToString();
											int moreBet2 = Convert.ToInt16(hs["ratio"]);
											this.doEnter(this.info.type, moreBet2);
										}
										else
										{
											this.doLeave();
										}
									});
								}
								else
								{
									EnterRoomDialog.show(gameType, (long)this.info.cost, DataGlobal.player.tableChips, false, delegate(Hashtable hs)
									{
										string text33 = hs["name"].ToString();
										if (text33.CompareTo("cancel") != 0)
										{
											string text34 = hs["type"].ToString();
											int moreBet3 = Convert.ToInt16(hs["ratio"]);
											this.doEnter(this.info.type, moreBet3);
										}
										else
										{
											this.doLeave();
										}
									});
								}
							}
							else if (!this.isSNGRoom())
							{
								if (DataGlobal.player.coins < DataGlobal.player.tableChipsMin)
								{
									QuickPayView.showWhenOnTable(delegate(bool success)
									{
										if (success)
										{
											this.doSitDown();
										}
										else
										{
											this.doLeave();
										}
									}, false);
								}
								else
								{
									this.doSitDown();
								}
							}
						}
						// Without a running hand the client reports ready for the next deal.
						if (!this.isRun)
						{
							this.doSendReady();
						}
					}, (float)(num76 + 2) * 1.2f + num67));
					break;
				}
				// The stand-up message zeroes the local stack when the uid is the local player.
				case GameCodes.STAND_UP:
				{
					Player playerInfo9 = this.getPlayerInfo(DataGlobal.player.uid);
					if (playerInfo9.uid.CompareTo(data["uid"].ToString()) == 0)
					{
						playerInfo9.coins = 0L;
					}
					break;
				}
				// Full table snapshot on entering. Resets the view, stores room data, builds the
				// seat maps, restores stacks, bets, cards, public cards and any running timer,
				// then may sit the player down.
				case GameCodes.INIT_OK:
				{
					this.hideAllCard();
					this.hideAllBet();
					this.hideAllButton(false);
					this.hideAllPlayer();
					this.hideAllPot();
					this.showEmtion();
					this.resetRaiseBet();
					this.hideAllStatus(true);
					DataGlobal.player.cardType = 0;
					this.newCardType = 0;
					this.info.cardOpened = 0;
					UnityEngine.Debug.Log("init ok!");
					Hashtable hashtable8 = data["users"] as Hashtable;
					string typeName = data["typeName"].ToString();
					string text35 = data["roomName"].ToString();
					this.roomName.text = text35;
					int num90 = Convert.ToInt16(data["button"]);
					int minStart = Convert.ToInt16(data["minStart"]);
					long enterCoins = Convert.ToInt64(data["enterCoins"]);
					this.info.cost = Convert.ToInt64(data["cost"]);
					long enterCoinsMin = Convert.ToInt64(data["enterCoinsMin"]);
					// updateTime and timeLast give the room clock its starting point for onTimer.
					this.updateTime = Time.fixedTime;
					this.timeLast = Convert.ToInt32(data["timeLast"]);
					DataGlobal.player.tableChips = enterCoins;
					DataGlobal.player.tableChipsMin = enterCoinsMin;
					bool flag7 = Convert.ToInt16(data["run"]) == 1;
					this.moveButton(num90);
					long num91 = Convert.ToInt64(data["limit"]);
					this.bigBet = num91;
					DataGlobal.player.bigBet = this.bigBet;
					this.roomLimit.text = Util.formatChips10w(this.bigBet / 2L) + "/" + Util.formatChips10w(this.bigBet);
					this.info.type = Convert.ToInt32(data["type"]);
					DataGlobal.player.roomType = this.info.type;
					this.info.roomID = Convert.ToInt16(data["roomID"]);
					this.info.date = data["date"].ToString();
					this.info.count = Convert.ToInt64(data["count"]);
					this.info.jackPoint = Convert.ToInt64(data["jackPoint"]);
					this.jackPointText.text = this.info.jackPoint.ToString();
					this.isRun = flag7;
					this.alreadyRun = flag7;
					if (!flag7)
					{
						this.infoText.setText("等待下局游戏开始...");
						if (this.isSNGRoom())
						{
							this.infoText.setText(string.Concat(new object[]
							{
								"等待满",
								minStart,
								"人开赛..."
							}));
						}
					}
					else
					{
						this.infoText.setText("游戏正在进行，等待下局游戏开始...");
					}
					if (hashtable8 != null)
					{
						long num92 = Util.getUtcTime();
						foreach (object obj in hashtable8)
						{
							DictionaryEntry dictionaryEntry = (DictionaryEntry)obj;
							// User keys carry a "uid" prefix, which is removed to get the uid;
							// every player starts with status 9 until "players" gives the seat's
							// status.
							string text36 = dictionaryEntry.Key.ToString().Replace("uid", string.Empty);
							Hashtable hashtable9 = dictionaryEntry.Value as Hashtable;
							Player player2 = new Player();
							player2.uid = text36;
							player2.nick = hashtable9["nick"].ToString();
							player2.status = 9;
							player2.avatar = hashtable9["avatar"].ToString();
							player2.vipExpire = Convert.ToInt64(hashtable9["vipExpire"]);
							player2.vipExp = Convert.ToInt64(hashtable9["vipExp"]);
							player2.coins = Convert.ToInt64(hashtable9["gameCoins"]);
							player2.sit = Convert.ToInt32(hashtable9["sit"]);
							if (num92 > player2.vipExpire)
							{
								player2.vipExp = 0L;
								if (player2.avatar.StartsWith("v"))
								{
									player2.avatar = "a-0";
								}
							}
							this.enterCache(player2.sit, text36, player2);
						}
					}
					ArrayList arrayList26 = data["players"] as ArrayList;
					ArrayList arrayList27 = data["status"] as ArrayList;
					ArrayList arrayList28 = data["pots"] as ArrayList;
					int num93 = Convert.ToInt16(data["card"]);
					ArrayList arrayList29 = data["cards"] as ArrayList;
					if (arrayList26 != null && arrayList27 != null && arrayList28 != null)
					{
						UnityEngine.MonoBehaviour.print(LitJson.JsonMapper.ToJson(arrayList26));
						for (int num94 = 0; num94 < arrayList26.Count; num94++)
						{
							if (arrayList26[num94] != null)
							{
								Hashtable hashtable10 = arrayList26[num94] as Hashtable;
								UnityEngine.Debug.Log(LitJson.JsonMapper.ToJson(hashtable10));
								int sit5 = num94;
								string uid2 = hashtable10["uid"].ToString();
								long num95 = Convert.ToInt64(hashtable10["coins"]);
								// Indexes sitMap directly, so a seat whose uid was not in "users"
								// throws KeyNotFoundException.
								Player player3 = this.info.sitMap[uid2];
								bool flag8 = false;
								if (uid2.CompareTo(DataGlobal.player.uid) == 0)
								{
									DataGlobal.player.status = Convert.ToInt16(arrayList27[num94]);
									flag8 = true;
									this.info.myAllBets += num95;
								}
								if (player3 != null)
								{
									player3.coins = num95;
									player3.status = Convert.ToInt16(arrayList27[num94]);
									player3.sit = num94;
									ArrayList arrayList30 = hashtable10["cards"] as ArrayList;
									if (arrayList30 != null && arrayList30.Count >= 2)
									{
										player3.card1 = Convert.ToInt16(arrayList30[0]);
										player3.card2 = Convert.ToInt16(arrayList30[1]);
										DataGlobal.player.card1 = Convert.ToInt16(arrayList30[0]);
										DataGlobal.player.card2 = Convert.ToInt16(arrayList30[1]);
									}
									else
									{
										player3.card1 = 0;
										player3.card2 = 0;
									}
									Role role17 = this.getRole(num94);
									if (role17 != null)
									{
										role17.setPlayer(player3);
									}
									this.enterCache(sit5, uid2, player3);
									this.initPlayer(sit5, uid2, player3);
									// During a running hand, seats whose status is not 0, 1, 4 or
									// 9 get cards: the local player's own faces, face down for
									// everyone else.
									if (flag7 && player3.status != 0 && player3.status != 1 && player3.status != 4 && player3.status != 9)
									{
										if (!flag8)
										{
											role17.sendCard1("2H", false, 0.1f, 0f);
											role17.sendCard2("3H", false, 0.1f, 0f);
										}
										else
										{
											role17.sendCard1(Card.getCard(player3.card1, false), true, 0.1f, 0f);
											role17.sendCard2(Card.getCard(player3.card2, false), true, 0.1f, 0f);
										}
									}
									this.setBet(player3.sit, (long)Convert.ToInt32(arrayList28[num94]));
								}
							}
						}
					}
					// Public cards are restored only when the list holds at least "card" entries.
					if (num93 > 0 && arrayList29 != null && arrayList29.Count >= num93)
					{
						this.info.cardOpened = arrayList29.Count;
						for (int num97 = 0; num97 < arrayList29.Count; num97++)
						{
							Transform transform3 = this.cardCache[num97] as Transform;
							Card component = transform3.GetComponent<Card>();
							if (component != null)
							{
								int num98 = Convert.ToInt16(arrayList29[num97]);
								string card3 = Card.getCard(num98, false);
								component.sendCard(card3, true, 0.2f, 0.2f);
							}
						}
					}
					// Status 9 on the first init sends the sit-down request once.
					if (DataGlobal.player.status == 9)
					{
						UnityEngine.Debug.Log("Sit Down!!!");
						if (this.firstIn)
						{
							this.firstIn = false;
							this.doSitDown();
						}
					}
					else if (this.firstIn)
					{
						this.firstIn = false;
					}
					if (this.isHappyRoom())
					{
						SlotManager.getInstance().show();
					}
					else if (!this.isSNGRoom())
					{
						LeisureOnline.show();
					}
					// A running turn resumes with the time already used: start = now − elapsed.
					if (flag7)
					{
						int num99 = Convert.ToInt16(data["nextTimeCountSit"]);
						Player playerInfo10 = this.getPlayerInfo(num99);
						if (playerInfo10 != null)
						{
							this.waitCount = Convert.ToSingle(data["timeAll"]) / 1000f;
							float num100 = Convert.ToSingle(data["time"]) / 1000f;
							this.countTime = Time.fixedTime - num100;
							this.startCount(playerInfo10.uid, this.countTime);
						}
					}
					this.updateRaiseBet(this.getMaxBet(true));
					// myFold = true keeps a new arrival out of auto-call until READY.
					if (!this.isInit)
					{
						this.showArrow();
					}
					this.isInit = true;
					this.myFold = true;
					AudioManager.getInstance().playSound("sound/game/进入房间");
					break;
				}
				default:
					return false;
				}
			}
			else
			{
				if (type != CMDType.BROADCAST)
				{
					UnityEngine.Debug.Log("do break!");
					return false;
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Joins a room of the given type; bet is sent as "b".
		/// </summary>
		private void doEnter(int type, int bet = 1)
		{
			UnityEngine.Debug.Log("Do Enter");
			DataGlobal.queueTable.clear();
			Hashtable hashtable = new Hashtable();
			hashtable.Add("c", 0);
			hashtable.Add("x", type);
			hashtable.Add("b", bet);
			SocketGlobal.sendData(CMDType.SYSTEM, 6, hashtable);
		}

		private void resetRaiseBet()
		{
			this.info.lastBet = 0L;
			this.info.raiseBet = 0L;
		}

		/// <summary>
		/// Raise history: raiseBet is the size of the latest raise, lastBet the amount raised to.
		/// Going from 20 to 60 gives raiseBet 40 and lastBet 60.
		/// </summary>
		private void updateRaiseBet(long bet)
		{
			this.info.raiseBet = bet - this.info.lastBet;
			this.info.lastBet = bet;
		}

		private void resetStatus()
		{
			this.isPlayedWin = false;
			this.isPlayedAnimate = false;
		}

		private bool isInAFK()
		{
			return this.isAFK;
		}

		/// <summary>
		/// Returns true and shows the cancel-auto-play label while AFK; otherwise redraws the main
		/// controls through showControlPanel.
		/// </summary>
		private bool checkAFK()
		{
			if (this.isInAFK())
			{
				this.okText.fontSize = 20;
				this.okText.text = "取消\n托管";
				return true;
			}
			this.showControlPanel();
			return false;
		}

		/// <summary>
		/// Pays out one pot group. Credits each winner's stack at once and schedules reveals, chip
		/// flights, winner marks and at most one effect. k is this pot's slot: reveals run at (k −
		/// 1) × 1.2 s + delayTime, payouts at k × 1.2 s. Returns the next free slot, 2 more when an
		/// effect was queued.
		/// </summary>
		private int balanceChips(ArrayList pots, ArrayList guessUsers, ArrayList allInUser, ArrayList firstBetUser, int k, float delayTime, bool isEqual)
		{
			k++;
			this.resetPublicCards();
			// All-in and first-bet players show hole cards (indices 5 and 6) unless they are the
			// local player or have status 4.
			for (int i = 0; i < allInUser.Count; i++)
			{
				Hashtable hashtable = allInUser[i] as Hashtable;
				ArrayList _cardsArray = hashtable["cardArray"] as ArrayList;
				string uid = Convert.ToInt64(hashtable["uid"]).ToString();
				Player playerInfo = this.getPlayerInfo(uid);
				Role role = this.getRole(uid);
				if (!(role == null))
				{
					if (playerInfo.status != 4)
					{
						base.StartCoroutine(Util.DelayToDo(delegate
						{
							if (uid.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray.Count > 6)
							{
								string card = Card.getCard(Convert.ToInt16(_cardsArray[5]), false);
								string card2 = Card.getCard(Convert.ToInt16(_cardsArray[6]), false);
								role.showCard1(card);
								role.showCard2(card2);
							}
						}, (float)(k - 1) * 1.2f + delayTime));
					}
				}
			}
			for (int j = 0; j < firstBetUser.Count; j++)
			{
				Hashtable hashtable2 = firstBetUser[j] as Hashtable;
				ArrayList _cardsArray2 = hashtable2["cardArray"] as ArrayList;
				string uid2 = Convert.ToInt64(hashtable2["uid"]).ToString();
				Player playerInfo2 = this.getPlayerInfo(uid2);
				Role role2 = this.getRole(uid2);
				if (!(role2 == null))
				{
					if (playerInfo2.status != 4)
					{
						base.StartCoroutine(Util.DelayToDo(delegate
						{
							if (uid2.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray2.Count > 6)
							{
								string card = Card.getCard(Convert.ToInt16(_cardsArray2[5]), false);
								string card2 = Card.getCard(Convert.ToInt16(_cardsArray2[6]), false);
								role2.showCard1(card);
								role2.showCard2(card2);
							}
						}, (float)(k - 1) * 1.2f + delayTime));
					}
				}
			}
			int num = -1;
			bool flag = false;
			for (int k2 = 0; k2 < pots.Count; k2++)
			{
				Hashtable hashtable3 = pots[k2] as Hashtable;
				long _coins3 = Convert.ToInt64(hashtable3["coin"]);
				long _coinsGot3 = Convert.ToInt64(hashtable3["coinGot"]);
				bool _single3 = Convert.ToBoolean(hashtable3["single"]);
				int _index3 = Convert.ToInt16(hashtable3["index"]);
				ArrayList _cardsArray3 = hashtable3["cardArray"] as ArrayList;
				ArrayList _cardsIndex3 = hashtable3["cards"] as ArrayList;
				int _cardType3 = Convert.ToInt16(hashtable3["card"]);
				string uid3 = Convert.ToInt64(hashtable3["uid"]).ToString();
				Player _player = this.getPlayerInfo(uid3);
				// The stack is credited before any animation, so later getMyCoins calls already
				// see the payout.
				if (_player != null)
				{
					_player.coins += _coinsGot3;
				}
				else
				{
					continue;
				}
				Debug.LogWarning(string.Concat(new object[]
				{
					"=============\nDebug Give Coins",
					_index3,
					" ",
					_coinsGot3
				}));
				Role _role = this.getRole(uid3);
				if (_player.status == 4)
				{
					continue;
				}
				if (_coinsGot3 > 0L)
				{
					int _index = k2;
					long playerCoins = _player.coins;
					if (_index3 == -1)
					{
						_index3 = 8;
					}
					UnityEngine.Debug.LogWarning(string.Concat(new object[]
					{
						"index",
						_index3,
						" got:",
						_coinsGot3
					}));
					// Best non-single winning hand with code under 7 picks the big effect; a local
					// non-single win without one plays effect 6.
					if (!_single3 && _cardType3 < 7 && _cardType3 > num)
					{
						num = _cardType3;
					}
					if (!_single3 && uid3.CompareTo(DataGlobal.player.uid) == 0)
					{
						flag = true;
					}
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						// The pot label shows its amount minus this entry's coin, floored at 0,
						// while info.sidePots drops by coinGot.
						long num2 = this.info.sidePots[_index3] - _coins3;
						this.info.sidePots[_index3] -= _coinsGot3;
						num2 = Math.Max(0L, num2);
						UnityEngine.Debug.LogWarning("====================\nset_pot:" + num2 + " " + _index3);
						this.setPot(num2, _index3);
						_role.chipsAnimate.setChips(_coinsGot3);
						_role.getChips(this.pots, delegate
						{
							UnityEngine.Debug.LogWarning("====================\nDebug_send:" + playerCoins);
							_role.setChips(playerCoins);
							_role.chipsAnimate.setChips(0L);
							_role.chipsTip(_coins3);
						});
						if (uid3.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray3.Count > 0)
						{
							string card3 = Card.getCard(Convert.ToInt16(_cardsArray3[5]), false);
							string card4 = Card.getCard(Convert.ToInt16(_cardsArray3[6]), false);
							_role.showCard1(card3);
							_role.showCard2(card4);
						}
						// A split pot clears the other seats' cards only for its first entry, so
						// all the split winners stay shown.
						if (isEqual)
						{
							if (_index == 0)
							{
								this.hideOtherCards();
							}
						}
						else
						{
							this.hideOtherCards();
						}
						_role.showCards(_cardsIndex3, this.cardCache);
					}, (float)k * 1.2f + delayTime));
					// One slot earlier, winners reveal cards and hand label; the first entry
					// clears old winner marks.
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						if (uid3.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray3.Count > 0)
						{
							string card = Card.getCard(Convert.ToInt16(_cardsArray3[5]), false);
							string card2 = Card.getCard(Convert.ToInt16(_cardsArray3[6]), false);
							_role.showCard1(card);
							_role.showCard2(card2);
							string cardType = Card.getCardType(_cardType3);
							if (cardType != null)
							{
								_role.showCardStatus(cardType);
							}
						}
						if (_index == 0)
						{
							this.hideAllWinner();
						}
						_role.showWinner();
					}, (float)(k - 1) * 1.2f + delayTime));
					for (int m = 0; m < guessUsers.Count; m++)
					{
						string text = guessUsers[m].ToString();
						if (text.CompareTo(uid3) == 0 && uid3.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray3.Count > 0)
						{
							string card = Card.getCard(Convert.ToInt16(_cardsArray3[5]), false);
							string card2 = Card.getCard(Convert.ToInt16(_cardsArray3[6]), false);
							_role.showCard1(card);
							_role.showCard2(card2);
						}
					}
				}
				else
				{
					int _index = k2;
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						if (uid3.CompareTo(DataGlobal.player.uid) != 0 && _cardsArray3.Count > 6)
						{
							string card = Card.getCard(Convert.ToInt16(_cardsArray3[5]), false);
							string card2 = Card.getCard(Convert.ToInt16(_cardsArray3[6]), false);
							_role.showCard1(card);
							_role.showCard2(card2);
							string cardType = Card.getCardType(_cardType3);
							if (cardType != null)
							{
								_role.showCardStatus(cardType);
							}
						}
						if (_index == 0)
						{
							this.hideAllWinner();
						}
					}, (float)(k - 1) * 1.2f + delayTime));
				}
			}
			// Code 1 → effect 5, 2 → 4, 3 → 3, 4 → 2, 5 → 0, 6 → 1.
			if (num > 0)
			{
				if (!this.isPlayedAnimate)
				{
					int index = 0;
					switch (num)
					{
					case 1:
						index = 5;
						break;
					case 2:
						index = 4;
						break;
					case 3:
						index = 3;
						break;
					case 4:
						index = 2;
						break;
					case 5:
						index = 0;
						break;
					case 6:
						index = 1;
						break;
					}
					base.StartCoroutine(Util.DelayToDo(delegate
					{
						this.playEffect(index);
					}, (float)k * 1.2f + delayTime));
					k += 2;
					this.isPlayedAnimate = true;
				}
			}
			else if (flag && !this.isPlayedWin)
			{
				base.StartCoroutine(Util.DelayToDo(delegate
				{
					this.playEffect(6);
				}, (float)k * 1.2f + delayTime));
				k += 2;
				this.isPlayedWin = true;
			}
			return k;
		}

		private void hideOtherCards()
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Role role = this.getRole(i);
				if (role != null)
				{
					role.disabledCards();
				}
			}
		}

		private void hideAllWinner()
		{
			for (int i = 0; i < this.MAX_SIT; i++)
			{
				Role role = this.getRole(i);
				if (role != null)
				{
					role.hideWinner();
				}
			}
		}

		/// <summary>
		/// Puts all five public cards back at full opacity.
		/// </summary>
		private void resetPublicCards()
		{
			for (int i = 0; i < this.cardCache.Count; i++)
			{
				Transform transform = this.cardCache[i] as Transform;
				transform.GetComponent<CanvasGroup>().alpha = 1f;
			}
		}

		/// <summary>
		/// Restarts the effect: a pending hide is cancelled, the chosen child shows, and everything
		/// hides again after 3.5 s.
		/// </summary>
		private void playEffect(int index)
		{
			base.CancelInvoke("hideAllEffect");
			this.hideAllEffect();
			Transform child = this.effectSlot.GetChild(index);
			if (child != null)
			{
				child.gameObject.SetActive(true);
				AudioManager.getInstance().playSound("sound/game/胜利欢呼");
				base.Invoke("hideAllEffect", 3.5f);
			}
		}

		private void hideAllEffect()
		{
			for (int i = 0; i < this.effectSlot.childCount; i++)
			{
				this.effectSlot.GetChild(i).gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The shortcut menu takes keys first, and down closes it. While AFK, OK or Escape resumes.
		/// Menu opens the table menu. Other keys follow controlState.
		/// </summary>
		public override void onKeyDown(KeyCode keyCode)
		{
			base.onKeyDown(keyCode);
			if (this.shortcut.navigator.isActive)
			{
				AudioManager.getInstance().playSound("sound/game/光标移动牌桌");
				if (keyCode == KeyCode.DownArrow)
				{
					this.shortcut.hideShort();
				}
				this.shortcut.navigator.navigate(keyCode);
				return;
			}
			UnityEngine.Debug.Log("state:" + this.controlState);
			if (this.isAFK)
			{
				if (keyCode == KeyCode.KeypadEnter || keyCode == KeyCode.Escape)
				{
					this.doResume(null);
					this.buttonUp(this.okBG);
					return;
				}
			}
			this.upCount = 0;
			if (keyCode == KeyCode.Menu)
			{
				TableMenuView.show();
				return;
			}
			switch (this.controlState)
			{
			// SHOW acts on press: left folds, right checks or calls, down lowers the raise, OK
			// runs doBet.
			case TableScene.ControlState.SHOW:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					switch (keyCode)
					{
					case KeyCode.Escape:
					{
						this.confirmLeave();
						break;
					}
					case KeyCode.LeftArrow:
						this.buttonDown(this.leftBG);
						this.doFold(false);
						break;
					case KeyCode.RightArrow:
					{
						this.buttonDown(this.rightBG);
						long myBet = this.getMyBet();
						long maxBet = this.getMaxBet(false);
						if (myBet >= maxBet)
						{
							this.doCheck(false);
						}
						else
						{
							this.doCall(false);
						}
						break;
					}
					// Up raises one step and arms showShort for 0.4 s; a release before then
					// cancels it.
					case KeyCode.UpArrow:
						this.buttonDown(this.upBG);
						this.doRaisePlus(Time.fixedTime);
						this.isShort = true;
						base.CancelInvoke("showShort");
						base.Invoke("showShort", 0.4f);
						break;
					case KeyCode.DownArrow:
						this.buttonDown(this.downBG);
						this.doRaiseReduce(Time.fixedTime);
						break;
					}
				}
				else
				{
					this.buttonDown(this.okBG);
					this.doBet();
				}
				break;
			}
			// RAISE and SHORT only light highlights on press and act on release; Escape leaves the
			// panel at once.
			case TableScene.ControlState.RAISE:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.resetRaiseSpeed();
							this.buttonDown(this.leftBG);
							break;
						case KeyCode.RightArrow:
							this.resetRaiseSpeed();
							this.buttonDown(this.rightBG);
							break;
						case KeyCode.UpArrow:
							this.buttonDown(this.upBG);
							break;
						case KeyCode.DownArrow:
							this.buttonDown(this.downBG);
							break;
						}
					}
					else
					{
						this.hideRaiseButton();
					}
				}
				else
				{
					this.buttonDown(this.okBG);
				}
				break;
			}
			case TableScene.ControlState.SHORT:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.buttonDown(this.leftBG);
							break;
						case KeyCode.RightArrow:
							this.buttonDown(this.rightBG);
							break;
						case KeyCode.UpArrow:
							this.buttonDown(this.upBG);
							break;
						case KeyCode.DownArrow:
							this.buttonDown(this.downBG);
							break;
						}
					}
					else
					{
						this.hideSelectShort();
					}
				}
				else
				{
					this.buttonDown(this.okBG);
				}
				break;
			}
			// Outside active play (HIDE) up sends the show-card request when offered.
			default:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					switch (keyCode)
					{
					case KeyCode.Escape:
					{
						this.confirmLeave();
						break;
					}
					case KeyCode.LeftArrow:
						this.buttonDown(this.leftBG);
						break;
					case KeyCode.RightArrow:
						this.buttonDown(this.rightBG);
						break;
					case KeyCode.UpArrow:
						this.buttonDown(this.upBG);
						this.doShowCard();
						break;
					case KeyCode.DownArrow:
						this.buttonDown(this.downBG);
						break;
					}
				}
				else
				{
					this.buttonDown(this.okBG);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Release actions. In SHOW, releasing up cancels the pending menu and stops acceleration.
		/// </summary>
		public override void onKeyUp(KeyCode keyCode)
		{
			base.onKeyUp(keyCode);
			if (this.shortcut.navigator.isActive)
			{
				return;
			}
			UnityEngine.Debug.Log("state:" + this.controlState);
			switch (this.controlState)
			{
			case TableScene.ControlState.SHOW:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.buttonUp(this.leftBG);
							break;
						case KeyCode.RightArrow:
							this.buttonUp(this.rightBG);
							break;
						case KeyCode.UpArrow:
							this.buttonUp(this.upBG);
							base.CancelInvoke("showShort");
							this.raiseSpeed = 0;
							break;
						case KeyCode.DownArrow:
							this.buttonUp(this.downBG);
							this.raiseSpeed = 0;
							break;
						}
					}
				}
				else
				{
					this.buttonUp(this.okBG);
				}
				break;
			}
			case TableScene.ControlState.RAISE:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.buttonUp(this.leftBG);
							this.resetRaiseSpeed();
							break;
						case KeyCode.RightArrow:
							this.buttonUp(this.rightBG);
							this.resetRaiseSpeed();
							break;
						// RAISE: up opens the preset bar, down cancels, OK raises.
						case KeyCode.UpArrow:
							this.buttonUp(this.upBG);
							this.showSelectShort();
							break;
						case KeyCode.DownArrow:
							this.buttonUp(this.downBG);
							this.hideRaiseButton();
							break;
						}
					}
				}
				else
				{
					this.buttonUp(this.okBG);
					this.doRaise();
				}
				break;
			}
			case TableScene.ControlState.SHORT:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						// SHORT: left and right move the selection, up picks all-in and raises, OK
						// raises the selected amount.
						case KeyCode.LeftArrow:
							this.buttonUp(this.leftBG);
							this.doSelectShort(-1);
							break;
						case KeyCode.RightArrow:
							this.buttonUp(this.rightBG);
							this.doSelectShort(1);
							break;
						case KeyCode.UpArrow:
							this.buttonUp(this.upBG);
							this.doSelectShort(5);
							this.doRaise();
							break;
						case KeyCode.DownArrow:
							this.buttonUp(this.downBG);
							this.hideSelectShort();
							break;
						}
					}
				}
				else
				{
					this.buttonUp(this.okBG);
					this.doRaise();
				}
				break;
			}
			default:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.buttonUp(this.leftBG);
							break;
						case KeyCode.RightArrow:
							this.buttonUp(this.rightBG);
							break;
						case KeyCode.UpArrow:
							this.buttonUp(this.upBG);
							break;
						case KeyCode.DownArrow:
							this.buttonUp(this.downBG);
							break;
						}
					}
				}
				else
				{
					this.buttonUp(this.okBG);
				}
				break;
			}
			}
		}

		/// <summary>
		/// Held keys repeat raise steps in SHOW and RAISE; the 0.2 s gate in
		/// doRaisePlus/doRaiseReduce limits the rate.
		/// </summary>
		public override void onKeyPress(KeyCode keyCode)
		{
			base.onKeyPress(keyCode);
			if (this.shortcut.navigator.isActive)
			{
				return;
			}
			switch (this.controlState)
			{
			case TableScene.ControlState.SHOW:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					switch (keyCode)
					{
					case KeyCode.LeftArrow:
						return;
					case KeyCode.RightArrow:
						return;
					case KeyCode.UpArrow:
						if (!this.isShort)
						{
							this.isShort = true;
							base.CancelInvoke("showShort");
							base.Invoke("showShort", 0.4f);
						}
						this.doRaisePlus(Time.fixedTime);
						break;
					case KeyCode.DownArrow:
						this.doRaiseReduce(Time.fixedTime);
						break;
					}
				}
				break;
			}
			case TableScene.ControlState.RAISE:
			{
				if (keyCode != KeyCode.KeypadEnter)
				{
					if (keyCode != KeyCode.Escape)
					{
						switch (keyCode)
						{
						case KeyCode.LeftArrow:
							this.doRaiseReduce(Time.fixedTime);
							break;
						case KeyCode.RightArrow:
							this.doRaisePlus(Time.fixedTime);
							break;
						}
					}
				}
				break;
			}
			case TableScene.ControlState.SHORT:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Orders by the "coins" difference; Convert.ToInt16 throws OverflowException when the
		/// difference is outside −32 768 to 32 767.
		/// </summary>
		public int Compare(object x, object y)
		{
			long num = Convert.ToInt64(((Hashtable)x)["coins"]);
			long num2 = Convert.ToInt64(((Hashtable)y)["coins"]);
			return Convert.ToInt16(num - num2);
		}

		/// <summary>
		/// Drains the turn timer: remaining = waitCount − (now − countTime); with 15 s and 5 s gone
		/// the bar is 10 / 15 ≈ 0.67. Past the limit stopCount runs. The once-per-second block only
		/// moves lastTime forward.
		/// </summary>
		private void Update()
		{
			base.Update();
			if (this.timerRole != null)
			{
				float num = this.waitCount - Time.fixedTime + this.countTime;
				if (Time.fixedTime - this.countTime > this.waitCount)
				{
					this.stopCount();
				}
				else
				{
					this.timerRole.setTimeBar(num / this.waitCount);
				}
			}
			if (Time.fixedTime >= this.lastTime + 1f)
			{
				if (this.state == TableState.State.LEAVING)
				{
					return;
				}
				this.lastTime = Time.fixedTime;
				if (this.isSceneChanging)
				{
					return;
				}
			}
		}

		private enum ControlState
		{
			HIDE,
			SHOW,
			RAISE,
			EMOTION,
			SHORT
		}

		/// <summary>
		/// SHORT_RAISE and SHORT_CALL are the preset-bar forms of RAISE and CALL; hideSelectShort
		/// maps them back.
		/// </summary>
		private enum RaiseState
		{
			CALL,
			RAISE,
			ALL_IN,
			SHORT_RAISE,
			SHORT_CALL
		}

		private enum PlayerStatus
		{
			NO_BODY,
			WATCH,
			WAIT,
			BET,
			FOLD,
			RAISE,
			CALL,
			CHECK,
			ALL_IN,
			PREPARE
		}
	}
}
