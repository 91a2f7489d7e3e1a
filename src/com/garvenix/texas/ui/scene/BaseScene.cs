/*
 * Base behaviour for a scene's root canvas, driven by Unity's Awake, Start and Update. Awake
 * registers the scene as CurScene and initialises the shared services, with this transform as the
 * dialog canvas. Each Update then hands keys to the subclass's virtual handlers unless a dialog
 * took them, fires onTimer once the interval has elapsed, and drains queued server messages into
 * handleData or, failing that, handleGlobalData. Subclasses customise the scene by overriding
 * those virtual members together with isHandleable and interval.
 */
using UnityEngine;
using System;
using System.Collections;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.scene
{
	/// <summary>
	/// 场景基类：放在场景画布的根物体上。
	/// 每帧分发按键（先给 DialogGlobal），按 interval 调用 onTimer，在主线程上把服务器消息交给 handleData
	/// </summary>
	public class BaseScene : MonoBehaviour, IData, IInput, ITimer
	{
		/// <summary>
		/// Holds the last scene whose Awake ran; code such as TableMenuView reaches the active
		/// scene through it.
		/// </summary>
		public static BaseScene CurScene;

		//为 true 时不分发任何按键（包括对话框）
		public bool keyEventLock = false;

		private bool isLock = false;
		private bool isChangingScene = false;
		private bool isTimerStarted = false;
		private float lastTime = 0f;

		protected void Awake()
		{
			CurScene = this;
			RunOnU3dThread.init();
			DialogGlobal.setCanvas(transform);
			AudioManager.getInstance().init();
			DataGlobal.isInit = true;
		}

		protected void Start()
		{
			startTimer();
			AudioManager.getInstance().playCurSceneMusic();
		}

		protected void Update()
		{
			// When handleKey returns true, a dialog has taken this frame's keys and the scene sees
			// none of them.
			if (!keyEventLock && !DialogGlobal.handleKey())
			{
				// Each key maps to one KeyCode that subclasses compare against, so Enter arrives
				// as KeypadEnter and Back arrives as Escape.
				dispatchKey(Keyboard.isKeyDownEnter, Keyboard.isKeyPressEnter, Keyboard.isKeyUpEnter, KeyCode.KeypadEnter);
				dispatchKey(Keyboard.isKeyDownBack, Keyboard.isKeyPressBack, Keyboard.isKeyUpBack, KeyCode.Escape);
				dispatchKey(Keyboard.isKeyDownMenu, Keyboard.isKeyPressMenu, Keyboard.isKeyUpMenu, KeyCode.Menu);
				dispatchKey(Keyboard.isKeyDownLeft, Keyboard.isKeyPressLeft, Keyboard.isKeyUpLeft, KeyCode.LeftArrow);
				dispatchKey(Keyboard.isKeyDownRight, Keyboard.isKeyPressRight, Keyboard.isKeyUpRight, KeyCode.RightArrow);
				dispatchKey(Keyboard.isKeyDownUp, Keyboard.isKeyPressUp, Keyboard.isKeyUpUp, KeyCode.UpArrow);
				dispatchKey(Keyboard.isKeyDownDown, Keyboard.isKeyPressDown, Keyboard.isKeyUpDown, KeyCode.DownArrow);
			}

			// lastTime is set to the current time instead of being advanced by interval, so a late
			// frame delays later ticks rather than firing extra ones.
			if (isTimerStarted && Time.fixedTime >= lastTime + interval)
			{
				lastTime = Time.fixedTime;
				onTimer();
			}

			dispatchData();
		}

		private void dispatchKey(bool down, bool press, bool up, KeyCode keyCode)
		{
			if (down)
			{
				onKeyDown(keyCode);
			}
			if (press)
			{
				onKeyPress(keyCode);
			}
			if (up)
			{
				onKeyUp(keyCode);
			}
		}

		/// <summary>
		/// 场景没有处理的消息留在队列里（以场景名为标记），交给下一个场景
		/// </summary>
		private void dispatchData()
		{
			string flag = GetType().Name;
			while (!isChangingScene && !isLock && isHandleable)
			{
				Hashtable msg = DataGlobal.QueueShift(flag);
				if (msg == null)
				{
					return;
				}
				// Data that is not a Hashtable reaches handleData as an empty one, while
				// handleGlobalData gets the raw value, since some of its handlers take an
				// ArrayList.
				CMDType type = (CMDType)Convert.ToInt32(msg["cmd"]);
				string code = Convert.ToString(msg["code"]);
				string text = msg["msg"] as string ?? string.Empty;
				Hashtable data = msg["data"] as Hashtable ?? new Hashtable();
				if (!handleData(type, code, text, data) && !handleGlobalData(type, code, text, msg["data"]))
				{
					DataGlobal.queueTable.push(msg, flag);
				}
			}
		}

		/// <summary>
		/// 场景之外的处理者
		/// </summary>
		private bool handleGlobalData(CMDType type, string code, string msg, object data)
		{
			// The range tests below treat every code numerically between the two named ones as
			// belonging to that group.
			int c = Convert.ToInt32(code);
			if (type == CMDType.SYSTEM && c == (int)SystemCodes.NOTIFY)
			{
				NotifyManager.getInstance().addNotify(msg);
			}
			else if (type == CMDType.SYSTEM && c == (int)SystemCodes.REFRESH_USER && data is Hashtable)
			{
				DataGlobal.player.updateProfile((Hashtable)data);
			}
			else if (type == CMDType.SYSTEM && c >= (int)SystemCodes.CHANGE_AVATAR_OK && c <= (int)SystemCodes.CHANGE_NICK_ERROR)
			{
				// Within the profile range, only the two OK codes update the profile, and every
				// other code there is shown as a toast.
				if (c == (int)SystemCodes.CHANGE_AVATAR_OK || c == (int)SystemCodes.CHANGE_NICK_OK)
				{
					DataGlobal.player.updateProfile(data as Hashtable ?? new Hashtable());
				}
				else
				{
					DialogGlobal.toast(msg);
				}
			}
			else if (type == CMDType.SYSTEM && c >= (int)SystemCodes.USE_ITEM_FAILED && c <= (int)SystemCodes.SUB_ITEM_FAILED)
			{
				BagInfo.getInstance().onBagSocketEvent(type, code, msg, data as ArrayList ?? new ArrayList());
			}
			else if (type == CMDType.SYSTEM && c >= (int)SystemCodes.READ_MAIL && c <= (int)SystemCodes.NEW_MAIL)
			{
				MailManager.getInstance().onMailSocketEvent(type, code, msg, data as Hashtable ?? new Hashtable());
			}
			else if (type == CMDType.GAME && (c == (int)GameCodes.ACHV || c == (int)GameCodes.GET_TASK_AWARD))
			{
				// Passed as ArrayList with no fallback, so data that is not a list arrives as
				// null.
				TaskManager.getInstance().onTaskSocketEvnet(type, code, msg, data as ArrayList);
			}
			else if (type == CMDType.GAME && (c == (int)GameCodes.BROADCAST_OK || c == (int)GameCodes.BROADCAST_ERROR || c == (int)GameCodes.GIVE_GIFT_OK || c == (int)GameCodes.GIVE_GIFT_ERROR))
			{
				BagInfo.getInstance().onBagGameSocketData(type, code, msg, data as Hashtable ?? new Hashtable());
			}
			else if (type == CMDType.GAME && c >= (int)GameCodes.HI_GET_DATA_OK && c <= (int)GameCodes.HI_AWARD_ERROR)
			{
				HappySelectManager.getInstance().onHappyBuySocketEvent(type, code, msg, data);
			}
			else
			{
				return false;
			}
			return true;
		}

		public virtual bool isHandleable
		{
			get { return true; }
		}

		public virtual bool handleData(CMDType type, string code, string msg, Hashtable data)
		{
			return false;
		}

		public virtual void onKeyDown(KeyCode keyCode)
		{
		}

		public virtual void onKeyUp(KeyCode keyCode)
		{
		}

		public virtual void onKeyPress(KeyCode keyCode)
		{
		}

		public virtual float interval
		{
			get { return 1f; }
		}

		public void startTimer()
		{
			isTimerStarted = true;
			// Restarting resets the baseline, so the first onTimer comes one full interval later.
			lastTime = Time.fixedTime;
		}

		public void stopTimer()
		{
			isTimerStarted = false;
		}

		public virtual void onTimer()
		{
		}

		/// <summary>
		/// 锁住场景时暂停处理服务器消息，消息留在队列里
		/// </summary>
		public void lockScene()
		{
			isLock = true;
		}

		public void unlockScene()
		{
			isLock = false;
		}

		public virtual void changeSceneAsync(string sceneName)
		{
			// Stops dispatchData for the rest of this scene, leaving the remaining messages queued
			// for the next one.
			isChangingScene = true;
			ChangeSceneEffect effect = GetComponent<ChangeSceneEffect>();
			if (effect != null)
			{
				effect.changeScene(sceneName);
			}
			else
			{
				Application.LoadLevelAsync(sceneName);
			}
		}
	}
}
