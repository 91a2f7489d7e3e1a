/*
 * Drives the desktop in-game chat panel, which has a main navigator and a dealer speech bubble.
 * The main navigator's first entry sends a tip, and its other entries open one of three emoticon
 * sub-navigators. The static show and hide methods hand off to TouchTalkView on mobile; otherwise
 * they create the view through DialogGlobal or reuse the single instance kept in m_TalkView.
 * Sending a tip or an emoticon starts a shared 3-second cooldown, tracked by bIsCD and curTick and
 * drawn on ui_sliders by a self-rescheduling Invoke loop. Incoming emoticon socket events are
 * filtered, then passed to registered listeners until one of them returns true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	using com.garvenix.texas.net;
	using com.garvenix.texas.ui.scene;
	using DG.Tweening;

	public class TalkView : MonoBehaviour
	{
		public Navigator navigator;
		public Navigator navigator1;
		public Navigator navigator2;
		public Navigator navigator3;
		public Transform ui_pButtons;
		public Transform ui_dealer;

		public Slider[] ui_sliders;

		/// <summary>
		/// True only from the end of the slide-in tween until ToExit begins; onKeyDown ignores
		/// every key while this is false.
		/// </summary>
		private bool bShowed = false;

		/// <summary>
		/// The view's own ShortBar, which Start moves next to the scene root's ShortBar at the same
		/// sibling index. It is shown and hidden together with the panel.
		/// </summary>
		private GameObject m_ShortBar;

		/// <summary>
		/// bIsCD blocks new sends while set; curTick is the DateTime tick at which the current
		/// cooldown ends.
		/// </summary>
		private bool bIsCD = false;
		private long curTick = 0;

		public Action onDestroyListener;

		/// <summary>
		/// The single live instance used by the static API; OnDestroy clears it.
		/// </summary>
		private static TalkView m_TalkView = null;

		/// <summary>
		/// Shared by all instances. The first Awake records the buttons' resting position, and
		/// later instances reuse it, because each slide-in starts from y -100.
		/// </summary>
		private static Vector3 originButtonsPos = Vector3.zero;

		/// <summary>
		/// Coin threshold that onGift checks, set by each show call.
		/// </summary>
		private static long kissCost = 0;

		private static ulong handlers = 0;

		/// <summary>
		/// Talk listeners keyed by handle. Each add takes the next value of handlers, starting at
		/// 1.
		/// </summary>
		private static Dictionary<ulong, Func<string, int, int, bool>> listeners = new Dictionary<ulong, Func<string, int, int, bool>>();

		void Awake()
		{
			m_TalkView = this;

			if (originButtonsPos == Vector3.zero)
			{
				originButtonsPos = ui_pButtons.localPosition;

			}

			// Cooldown sliders start empty and hidden.
			if (ui_sliders != null)
			{
				for (int i = 0; i < ui_sliders.Length; i++)
				{
					ui_sliders[i].value = 0;
					ui_sliders[i].gameObject.SetActive(false);
				}
			}

			// Slides the buttons in from y -100; bShowed turns true only when that tween
			// completes.
			showOnAction();

			// Only the main navigator starts visible and active; clicking a main entry opens the
			// matching sub-navigator.
			navigator1.gameObject.SetActive(false);
			navigator2.gameObject.SetActive(false);
			navigator3.gameObject.SetActive(false);
			navigator1.isActive = false;
			navigator2.isActive = false;
			navigator3.isActive = false;
		}

		void Start()
		{
			initNavigator();
			initNavigator1();
			initNavigator2();
			initNavigator3();

			// Moves this view's ShortBar into the slot of the root's ShortBar. Nothing moves
			// unless both bars exist.
			Transform root = transform.root;
			Transform bar = root.Find("ShortBar");
			Transform bars = transform.Find("ShortBar");
			if (bar != null && bars != null)
			{
				bars.SetParent(bar.parent);
				bars.SetSiblingIndex(bar.GetSiblingIndex());
				m_ShortBar = bars.gameObject;

			}
		}

		void Update()
		{

		}

		void OnDestroy()
		{
			if (onDestroyListener != null)
			{
				onDestroyListener();
			}
			m_TalkView = null;
		}

		/// <summary>
		/// On the main navigator, Down while it is inactive becomes Escape, and Up while it is
		/// active becomes Enter. Every other key, including those two in the opposite state, is
		/// passed through unchanged.
		/// </summary>
		public void onKeyDown(KeyCode keyCode)
		{
			if (!bShowed)
			{
				return;
			}

			if (keyCode == KeyCode.DownArrow)
			{
				if (!navigator.isActive)
				{
					navigator.navigate(KeyCode.Escape);
					return;
				}
			}
			else if (keyCode == KeyCode.UpArrow)
			{
				if (navigator.isActive)
				{
					navigator.navigate(KeyCode.KeypadEnter);
					return;			
				}
			}

			if (navigator != null)
			{
				navigator.navigate(keyCode);
			}
		}

		/// <summary>
		/// Polls the Keyboard flags in a fixed priority of left, right, up, down, enter and
		/// forwards at most one key per call. Returns whether a key was handled.
		/// </summary>
		public bool handleKey()
		{
			if (Keyboard.isKeyDownLeft)
			{
				onKeyDown(KeyCode.LeftArrow);
			}
			else if (Keyboard.isKeyDownRight)
			{
				onKeyDown(KeyCode.RightArrow);
			}
			else if (Keyboard.isKeyDownUp)
			{
				onKeyDown(KeyCode.UpArrow);
			}
			else if (Keyboard.isKeyDownDown)
			{
				onKeyDown(KeyCode.DownArrow);
			}
			else if (Keyboard.isKeyDownEnter)
			{
				onKeyDown(KeyCode.KeypadEnter);
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// With the keyboard, Enter on entry 0 sends a tip and Enter on any other entry only plays
		/// the sound. A click on entry 0 also sends a tip. A click on any other entry selects it
		/// and shows and activates only the child navigator at the same index, hiding the others,
		/// and resets a newly opened one to its first item.
		/// </summary>
		private void initNavigator()
		{
			navigator.exitAction = () =>
			{

			};
			navigator.initDelegates(navigator.singleSelect.list.Length);
			for (int i = 0; i < navigator.singleSelect.list.Length; i++)
			{
				// Copied on each pass so every lambda captures its own index rather than the loop
				// variable.
				int index = i;
				navigator.setNavigatorHover(index, () =>
				{
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator.setNavigatorActive(index, () =>
				{

					AudioManager.getInstance().playSound("sound/确认1");

					if (index == 0)
					{
						onGift();
					}

				});
			}


			foreach (var item in navigator.singleSelect.list)
			{
				GameObject o = item.gameObject;
				int index = Array.IndexOf(navigator.singleSelect.list, item); ;
				if (index == 0)
				{
					EventTriggerListener.Get(o).onClick = (GameObject obj) =>
					{
						onGift();

					};
				}
				else
				{
					EventTriggerListener.Get(o).onClick = (GameObject obj) =>
					{
						if (navigator.getSelectIndex() != index)
						{
							navigator.switchSub(index, false);
						}
						if (navigator.navigators != null)
						{
							for (int i = 0; i < navigator.navigators.Length; i++)
							{
								Navigator nav = navigator.navigators[i];
								if (nav != null)
								{
									if (i == index)
									{
										if (!nav.isActive)
										{
											nav.isActive = true;
											nav.displayObject.gameObject.SetActive(true);
											nav.switchSub(0,false);
										}
									}
									else
									{
										if (nav.isActive)
										{
											nav.isActive = false;
											nav.displayObject.gameObject.SetActive(false);

										}
									}
								}
							}
						}
					};
				}
			}
		}

		/// <summary>
		/// Entries send type-1 emoticons with their own index, on Enter and on click alike. A click
		/// first moves the selection to the clicked entry. navigator2 and navigator3 repeat this
		/// setup with types 2 and 3.
		/// </summary>
		private void initNavigator1()
		{
			navigator1.exitAction = () =>
			{

			};

			navigator1.initDelegates(navigator1.singleSelect.list.Length);
			for (int i = 0; i < navigator1.singleSelect.list.Length; i++)
			{
				int index = i;
				navigator1.setNavigatorHover(index, () =>
				{
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator1.setNavigatorActive(index, () =>
				{

					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(1, index);

				});
			}


			foreach (var item in navigator1.singleSelect.list)
			{
				GameObject o = item.gameObject;
				int index = Array.IndexOf(navigator1.singleSelect.list, item); ;
				EventTriggerListener.Get(o).onClick = (GameObject obj) =>
				{

					if (navigator1.getSelectIndex() != index)
					{
						navigator1.switchSub(index, false);
					}

					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(1, index);
				};

			}
		}

		private void initNavigator2()
		{
			navigator2.exitAction = () =>
			{

			};

			navigator2.initDelegates(navigator2.singleSelect.list.Length);
			for (int i = 0; i < navigator2.singleSelect.list.Length; i++)
			{
				int index = i;
				navigator2.setNavigatorHover(index, () =>
				{
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator2.setNavigatorActive(index, () =>
				{

					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(2, index);

				});
			}


			foreach (var item in navigator2.singleSelect.list)
			{
				GameObject o = item.gameObject;
				int index = Array.IndexOf(navigator2.singleSelect.list, item); ;
				EventTriggerListener.Get(o).onClick = (GameObject obj) =>
				{

					if (navigator2.getSelectIndex() != index)
					{
						navigator2.switchSub(index, false);
					}

					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(2, index);
				};

			}
		}

		private void initNavigator3()
		{
			navigator3.exitAction = () =>
			{

			};

			navigator3.initDelegates(navigator3.singleSelect.list.Length);
			for (int i = 0; i < navigator3.singleSelect.list.Length; i++)
			{
				int index = i;
				navigator3.setNavigatorHover(index, () =>
				{
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator3.setNavigatorActive(index, () =>
				{
					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(3, index);

				});
			}


			foreach (var item in navigator3.singleSelect.list)
			{
				GameObject o = item.gameObject;
				int index = Array.IndexOf(navigator3.singleSelect.list, item); ;
				EventTriggerListener.Get(o).onClick = (GameObject obj) =>
				{

					if (navigator3.getSelectIndex() != index)
					{
						navigator3.switchSub(index, false);
					}

					AudioManager.getInstance().playSound("sound/确认1");
					showEmoticon(3, index);
				};

			}
		}

		/// <summary>
		/// Type 3 needs VIP level 3 or higher and an unexpired VIP. Each failed check shows its own
		/// toast and sends nothing.
		/// </summary>
		private void showEmoticon(int type, int index)
		{
			if (type == 3)
			{
				int vipLevel = Util.getVipLevelFromExp(DataGlobal.player.vipExp);
				bool isInvalid = true;
				if(vipLevel == 0)
				{
					DialogGlobal.toast("您还不是VIP，请先充值", false, 3f);
				}
				else if (vipLevel < 3) 
				{
					DialogGlobal.toast("VIP表情需要VIP3及以上哦", false, 3f);
				}
				else if (DataGlobal.player.vipExpire < Util.getUtcTime()) 
				{
					DialogGlobal.toast("您的VIP已经到期，请先续费", false, 3f);
				}
				else
				{
					isInvalid = false;
				}

				if(isInvalid)
				{
					return;
				}
			}
				

			// The cooldown ends 30,000,000 ticks ahead, which is 3 s at 100 ns per tick. The main
			// navigator is escaped, the emoticon is sent, and the slider countdown starts.
			if (bIsCD)
			{
				return;
			}
			bIsCD = true;
			curTick = DateTime.Now.Ticks + 30000000L;
			navigator.navigate(KeyCode.Escape);
			sendEmoticonSocket(type, index);
			startShowCD();
		}


		/// <summary>
		/// Coins are checked against kissCost before the cooldown, so a short balance shows a toast
		/// even during a cooldown. The tip goes out as type 0, index 0 on the same command 35 that
		/// emoticons use, and the analytics event is logged only when sendData returns true.
		/// </summary>
		private void onGift()
		{
			if (DataGlobal.player.coins < kissCost)
			{
				DialogGlobal.toast("您的金币不足!", false, 3f);
				return;
			}
			if (bIsCD)
			{
				return;
			}
			bIsCD = true;
			curTick = DateTime.Now.Ticks + 30000000L;
			startShowCD();

			Hashtable data = new Hashtable();
			Hashtable emtion = new Hashtable();
			emtion.Add("type", 0);
			emtion.Add("index", 0);
			data.Add("e", emtion);
			data.Add("r", DataGlobal.player.roomID);
			if (SocketGlobal.sendData(CMDType.GAME, 35, data))
			{
				DCEvent.onEvent("表情", "打赏");
			}
		}

		private void cleanCD()
		{
			bIsCD = false;

		}

		/// <summary>
		/// Each call shows the remaining fraction on every slider and, while it is positive,
		/// schedules startShowCD 0.01 s later, which forms the countdown loop. At zero or below,
		/// the sliders hide and the cooldown ends.
		/// </summary>
		private void setSliderValue(float value)
		{
			if (ui_sliders != null)
			{
				for (int i = 0; i < ui_sliders.Length; i++)
				{
					ui_sliders[i].value = value;
					ui_sliders[i].gameObject.SetActive(value > 0);
				}
			}
			if (value > 0)
			{
				Invoke("startShowCD", 0.01f);
			}
			else
			{
				bIsCD = false;
			}
		}


		private void startShowCD()
		{
			// Fraction of the 3 s left. For example, 1.5 s remaining gives 15,000,000 / 30,000,000
			// = 0.5.
			setSliderValue((curTick - DateTime.Now.Ticks) / 30000000f);
		}

		/// <summary>
		/// Slides the buttons to y -100 over 0.2 s, then runs a second 0.8 s tween to the same spot
		/// that only waits. With bDestroy, it destroys ShortBar and asks DialogGlobal to remove the
		/// view; otherwise it escapes the navigator and hides the bar and the panel so show can
		/// reuse them.
		/// </summary>
		private void ToExit(bool bDestroy = false)
		{
			bShowed = false;
			ui_pButtons.DOLocalMove(new Vector3(0, -100, 0), 0.2f)
				.OnComplete(() =>
					{
						ui_pButtons.DOLocalMove(new Vector3(0, -100, 0), 0.8f)
							.OnComplete(() =>
								{
									if (bDestroy)
									{
										if (m_ShortBar != null)
										{
											Destroy(m_ShortBar);
										}
										DialogGlobal.hideTalkView();
									}
									else
									{
										navigator.navigate(KeyCode.Escape);
										if (m_ShortBar != null)
										{
											m_ShortBar.SetActive(false);
										}
										m_TalkView.gameObject.SetActive(false);
									}
								});
					});
		}


		/// <summary>
		/// The cooldown lock clears when the slide-in ends, so reopening starts with sending
		/// allowed.
		/// </summary>
		private void showOnAction()
		{
			ui_pButtons.localPosition = new Vector3(0, -100, 0);
			ui_pButtons.DOLocalMove(originButtonsPos, 0.2f)
				.OnComplete(() =>
					{
						bIsCD = false;
						bShowed = true;
						if (m_ShortBar != null)
						{
							m_ShortBar.SetActive(true);
						}
					});
		}

		/// <summary>
		/// When no instance exists, DialogGlobal creates one and its Awake runs the slide-in;
		/// otherwise the hidden instance is reactivated and slid in again.
		/// </summary>
		public static void show(long kissCost = 0)
		{
			if (PublishConfig.bMobilePlatform)
			{
				TouchTalkView.show(kissCost);
				return;
			}
			TalkView.kissCost = kissCost;
			if (m_TalkView == null)
			{
				DialogGlobal.showTalkView();
			}
			else
			{
				m_TalkView.gameObject.SetActive(true);
				m_TalkView.showOnAction();
			}
		}

		public static void hide(bool bDestroy = false)
		{
			if (PublishConfig.bMobilePlatform)
			{
				TouchTalkView.hide(bDestroy);
				return;
			}
			if(m_TalkView != null)
			{
				m_TalkView.ToExit(bDestroy);
			}			
		}

		#region listener

		/// <summary>
		/// Each call returns a new handle, so adding the same delegate twice yields two separate
		/// entries.
		/// </summary>
		public static ulong addOnTalkEventListener(Func<string,int,int,bool> listener)
		{
			handlers++;
			listeners.Add(handlers, listener);
			return handlers;
		}

		/// <summary>
		/// Unknown or already removed handles are ignored.
		/// </summary>
		public static void removeTalkEventListener(ulong hand)
		{
			if (listeners.ContainsKey(hand))
			{
				listeners.Remove(hand);
			}
		}

		/// <summary>
		/// uid 发表情的用户id 
		/// tp 发的什么表情
		/// index 表情的序号 这个用来在对应的表情面板里找是哪个表情。 注意打赏的表情类型都给的0
		/// </summary>
		public static void onTalkSocketEvent(CMDType type, string code, string msg, Hashtable data)
		{
			// Only GAME emoticon events are handled. With expressionSwitch off, emoticons from
			// other users are dropped and only the player's own get through.
			GameCodes gcode = Util.convertToGameCodes(code);
			if (type == CMDType.GAME && gcode == GameCodes.EMTION)
			{
				string uid = Convert.ToString(data["uid"]);
				if (!DataGlobal.player.expressionSwitch)
				{
					if (uid != DataGlobal.player.uid)
					{
						return;
					}
				}
				Hashtable emtion = data["emtion"] as Hashtable;
				int tp = Convert.ToInt32(emtion["type"]);
				int index = Convert.ToInt32(emtion["index"]);
				dispatchEvent(uid, tp, index);
			}
		}

		/// <summary>
		/// Type 1 at index 2 or 4 needs 1000 coins, at index 3 or 5 it needs 500, and any other
		/// index needs none. When coins fall short, the cooldown that showEmoticon set is
		/// cancelled: curTick moves to now and bIsCD clears. The next countdown step then reads
		/// zero or less and hides the sliders.
		/// </summary>
		private static void sendEmoticonSocket(int type, int index)
		{
			//金币检测
			if (type == 1)
			{
				long needCoins = 0;
				if (index == 2 || index == 4)
				{
					needCoins = 1000;
				}
				else if (index == 3 || index == 5)
				{
					needCoins = 500;
				}

				if (needCoins > DataGlobal.player.coins)
				{
					DialogGlobal.toast("您的金币不足!", false, 3f);
					if (m_TalkView != null)
					{
						m_TalkView.curTick = DateTime.Now.Ticks;
						m_TalkView.bIsCD = false;
					}
					return;
				}
			}
			Hashtable data = new Hashtable();
			Hashtable emtion = new Hashtable();
			emtion.Add("type", type);
			emtion.Add("index", index);
			data.Add("e", emtion);
			data.Add("r", DataGlobal.player.roomID);
			if (SocketGlobal.sendData(CMDType.GAME, 35, data))
			{
				// The analytics label combines the emoticon category with its index and is logged
				// only after a successful send.
				string idx = "未知表情";
				if (type == 1)
				{
					idx = "问候" + index;
				}
				else if (type == 2)
				{
					idx = "普通" + index;
				}
				else if (type == 3)
				{
					idx = "VIP" + index;
				}
				DCEvent.onEvent("表情", idx);
			}


		}

		/// <summary>
		/// Listeners run in the dictionary's enumeration order, and the first one that returns true
		/// stops delivery to the rest.
		/// </summary>
		private static void dispatchEvent(string uid, int tp, int index)
		{
			foreach (Func<string, int, int, bool> listener in listeners.Values)
			{
				if (listener(uid, tp, index))
				{
					return;
				}
			}
		}
		#endregion

		private void showGirlMsg(string msg, bool kiss)
		{

			ui_dealer.gameObject.SetActive(true);

			Transform backage = ui_dealer.Find("backage");
			Transform msg_trans = ui_dealer.Find("msg");
			Text talk = msg_trans.gameObject.GetComponent<Text>();
			talk.text = msg;

			// The background grows to the text's preferred width plus 30, keeping its height; a
			// width of 120 gives 150.
			float width = talk.preferredWidth;
			Vector2 size = backage.gameObject.GetComponent<RectTransform>().sizeDelta;

			backage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 30, size.y);
			//动画

			ui_dealer.localScale = Vector3.zero;

			ui_dealer.DOScale(Vector3.one, 0.6f).OnComplete(
					()=> 
					{
						if(kiss)
						{
							AudioManager.getInstance().playSound("sound/game/KISS");
						}
					}
					
			);

			// A 3 s move to the bubble's own position acts only as a timer, and hideGirlMsg runs
			// when it ends.
			ui_dealer.DOMove(ui_dealer.position, 3f).OnComplete(

					()=>
					{
						m_TalkView.hideGirlMsg();
						

					}
			);
			
		}

		/// <summary>
		/// Kills the pending tweens, including the 3 s timer, before shrinking the bubble out over
		/// 0.1 s.
		/// </summary>
		private void hideGirlMsg()
		{

			ui_dealer.DOKill(false);
			ui_dealer.DOScale(Vector3.zero, 0.1f).OnComplete(
					()=>{
						ui_dealer.gameObject.SetActive(false);
					}
			);
			
		}

		/// <summary>
		/// A bubble already on screen shrinks out over 0.1 s first, and the new message shows when
		/// that ends. Without a desktop view, TouchTalkView's instance is used instead; with
		/// neither, the message is dropped.
		/// </summary>
		public static void showDealerMsg(string msg, bool kiss = true)
		{
			if (m_TalkView != null)
			{
				Transform ui_dealer = m_TalkView.ui_dealer;
				if (ui_dealer.gameObject.activeSelf)
				{
					ui_dealer.DOKill(false);
					ui_dealer.DOScale(Vector3.zero, 0.1f).OnComplete(
					() =>
					{
						m_TalkView.showGirlMsg(msg, kiss);
					}
			);
				}
				else
				{
					m_TalkView.showGirlMsg(msg, kiss);
				}
			}
			else if (TouchTalkView.Instance != null)
			{
				Transform ui_dealer = TouchTalkView.Instance.ui_dealer;
				if (ui_dealer.gameObject.activeSelf)
				{
					ui_dealer.DOKill(false);
					ui_dealer.DOScale(Vector3.zero, 0.1f).OnComplete(
					() =>
					{
						TouchTalkView.Instance.showGirlMsg(msg, kiss);
					}
			);
				}
				else
				{
					TouchTalkView.Instance.showGirlMsg(msg, kiss);
				}
			}



		}

	}
}
