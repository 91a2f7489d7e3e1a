/*
 * Drives the VIP panel. It reads per-level thresholds from the VIP config, works out the player's
 * level, and fills three carousel items with the previous, current and next level, wrapping at
 * both ends. Swipes, on-screen buttons and polled keys all go through onKeyDown, which hands off
 * to the move, menu, cancel and confirm handlers. A carousel move blanks the info panel and slides
 * the items; onMoveEnded then fades the panel back in with the top-up needed for the level now
 * shown. The expiry row is filled at Start and refreshed whenever the player's user info reports a
 * new vipExpire.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using LitJson;
using com.garvenix.texas.ui.entity;

namespace com.garvenix.texas.ui.entity
{
	public class VipScene:MonoBehaviour
	{
		GameObject[] vipItems;   //从0，1，2 循环
		int curIndex;  //当前显示到什么index
		bool isOnMove; 

		public GameObject m_menuView;
		public  Slider m_lastTime_par;
		public  Text m_lastTime_label;
		public  Transform m_left;
		public  Transform m_right;

		public  VipItem ui_vipItem1;
		public VipItem ui_vipItem2;
		public VipItem ui_vipItem3;

		public GameObject ui_cur_info;
		public CanvasGroup ui_cur_info_cvg;
		public Text ui_cur_level;
		public Text ui_next_level;
		public Text ui_next_rmb;

		public Slider ui_next_slider;

		public GameObject ui_touch_menu;
		public GameObject ui_touch_cancel;
		public GameObject ui_touch_left;
		public GameObject ui_touch_right;
		public GameObject ui_touch_enter;
		public GameObject ui_touch_sub_inside;
		public GameObject ui_touch_sub_outside;

		/// <summary>
		/// Touch or mouse x where the current drag began. Together with bActioned, it lets one drag
		/// turn at most one page.
		/// </summary>
		float start_mouse_posX = 0f;
		bool bActioned = false;
		public Action onDestroyListener;

		/// <summary>
		/// Handle returned by addOnUserInfoListener; OnDestroy needs it to unsubscribe.
		/// </summary>
		ulong uHandler;
		/// <summary>
		/// Cumulative exp threshold per level, at index level-1. Both config arrays are null when
		/// the config fails to parse, and then the left and right handlers do nothing.
		/// </summary>
		int [] vip_exp_config;
		string[] vip_msg_config;
		/// <summary>
		/// True while m_menuView is open. It decides whether Escape closes the menu or the whole
		/// screen.
		/// </summary>
		bool bShowMenuView;
		
		void Start()
		{
			// initView must run first, because it fills the level arrays that every later page
			// turn reads.
			initView();
			// Seconds until expiry. This is negative once VIP has expired, and SetVipLastTime
			// clamps it.
			SetVipLastTime((int)(DataGlobal.player.vipExpire - Util.getUtcTime()));


			//监听vip值的变化
			uHandler = DataGlobal.player.addOnUserInfoListener(onUserInfo);

			// Starts the endless bob of the two arrow markers, in opposite directions.
			_MoveLeft(m_left);
			_MoveRight(m_right);
            
			// On-screen buttons are mapped to the same key codes, so taps and hardware keys share
			// one path through onKeyDown.
			if (ui_touch_menu != null)
			{
				EventTriggerListener.Get(ui_touch_menu).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.Menu);                
				};
			}

			if (ui_touch_cancel != null)
			{
				EventTriggerListener.Get(ui_touch_cancel).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.Escape);
				};
			}

			if (ui_touch_left != null)
			{
				EventTriggerListener.Get(ui_touch_left).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.LeftArrow);
				};
			}

			if (ui_touch_right != null)
			{
				EventTriggerListener.Get(ui_touch_right).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.RightArrow);
				};
			}

			if (ui_touch_enter != null)
			{
				EventTriggerListener.Get(ui_touch_enter).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.KeypadEnter);
				};
			}
			if (ui_touch_left != null)
			{
				EventTriggerListener.Get(ui_touch_left).onClick = delegate(GameObject o)
				{                    
					onKeyDown(KeyCode.LeftArrow);
				};
			}
			if (ui_touch_sub_inside != null)
			{
				EventTriggerListener.Get(ui_touch_sub_inside).onClick = delegate(GameObject o)
				{
					
				};
			}
			if (ui_touch_sub_outside != null)
			{
				EventTriggerListener.Get(ui_touch_sub_outside).onClick = delegate(GameObject o)
				{
					onKeyDown(KeyCode.Escape);
				};
			}
		}

		/// <summary>
		/// Touch input takes precedence over the mouse; both run the same swipe detection.
		/// </summary>
		void Update()
		{
			if (Input.touchCount  > 0)
			{
				Touch touch = Input.GetTouch(0);
				
				if ( touch.phase == TouchPhase.Began )
				{
					start_mouse_posX = touch.position.x;
					bActioned = true;
					
				}else if( touch.phase == TouchPhase.Moved)
				{
					if (bActioned)
					{
						float deltaX = touch.position.x - start_mouse_posX;
						// Any drag past 5 pixels raises the shared
						// EventTriggerListener.unactionLock flag, which stays set until the finger
						// or button is released.
						if (deltaX > 5.0f|| deltaX< -5.0f)
						{
							EventTriggerListener.unactionLock = true;
						}
						// A swipe must exceed a fifth of the screen width, using integer division:
						// 1280/5 = 256 pixels. Dragging right maps to LeftArrow, so the carousel
						// follows the finger. Clearing bActioned stops the same drag from turning
						// a second page.
						if (deltaX >  Screen.width/5)
						{
							bActioned = false;
							onKeyDown(KeyCode.LeftArrow);
						}else if(deltaX < - Screen.width/5)
						{
							bActioned = false;
							onKeyDown(KeyCode.RightArrow);
						}
					}					
					
				}else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
				{
					EventTriggerListener.unactionLock = false;
				}
				
			}else
			{
				if (Input.GetMouseButtonDown(0) )
				{
					start_mouse_posX = Input.mousePosition.x;
					bActioned = true;
				}else if(Input.GetMouseButtonUp(0))
				{
					EventTriggerListener.unactionLock = false;
				}else  if (Input.GetMouseButton(0) &&  bActioned)
				{
					float deltaX = Input.mousePosition.x - start_mouse_posX;
					if (deltaX > 5.0f|| deltaX< -5.0f)
					{
						EventTriggerListener.unactionLock = true;
					}
					
					if (deltaX >  Screen.width/5)
					{
						bActioned = false;
						onKeyDown(KeyCode.LeftArrow);
					}else if(deltaX < - Screen.width/5)
					{
						bActioned = false;
						onKeyDown(KeyCode.RightArrow);
					}
				}
			}
		}

		/// <summary>
		/// Unsubscribes with the handle from Start, then notifies the owner that the screen is
		/// gone.
		/// </summary>
		void OnDestroy()
		{
			DataGlobal.player.removeOnUserInfoListener(uHandler);
			if (onDestroyListener!=null)
			{
				onDestroyListener();
			}
        }

		void InitCurView(int curLevel, int nextLevel, long rmb)
		{
			ui_cur_level.text = "V" + curLevel;
			
			InitNextLevelView(nextLevel, rmb);
			
		}
		
		/// <summary>
		/// A negative nextLevel or rmb means there is nothing left to reach, so the next-level
		/// texts hide and the bar shows full. Otherwise nextLevel must be between 1 and the level
		/// count, since it indexes vip_exp_config.
		/// </summary>
		void InitNextLevelView(int nextLevel, long rmb)
		{
			if (nextLevel < 0 || rmb < 0)
			{
				ui_next_level.gameObject.SetActive(false);
				ui_next_rmb.gameObject.SetActive(false);
				ui_next_slider.value = 1.0f;
			}
			else
			{
				ui_next_level.gameObject.SetActive(true);
				ui_next_rmb.gameObject.SetActive(true);
				
				ui_next_level.text = "V" + nextLevel;
				ui_next_rmb.text = string.Format("再充值<color='#00ff00'>{0}{1}</color>到", rmb,PConfigs.getInstance().getVipUnit());
				// Width of this level's band: its threshold minus the previous one, or the whole
				// first threshold for level 1. With thresholds 100 and 500, nextLevel 2 and vipExp
				// 300, rmb is 200, the band is 400 and the bar shows 1 - 200/400 = 0.5.
				int vip_cur_total = vip_exp_config[nextLevel - 1] - (nextLevel > 1 ? vip_exp_config[nextLevel - 2] : 0);

				ui_next_slider.value = ((float)(1 - rmb / (float)vip_cur_total));
			}
		}
		
		void InitNextRmb(int rmb)
		{
			ui_next_rmb.gameObject.SetActive(true);
			
			ui_next_rmb.text = string.Format("再充值<color='#00ff00'>{0}{1}</color>到", rmb,PConfigs.getInstance().getVipUnit());
		}
		
		/// <summary>
		/// Each tween shifts 5 units from wherever the transform is now, then starts the opposite
		/// tween on completion, so the marker swings between two spots forever.
		/// </summary>
		void _MoveLeft(Transform tr)
		{
			Vector3 v = tr.localPosition;
			v.x -= 5;
			
			tr.DOLocalMove(v, 0.3f).SetEase(Ease.InSine).OnComplete(()=>
			                                                        {
				_MoveRight(tr);
			});
		}
		
		void _MoveRight(Transform tr)
		{
			Vector3 v = tr.localPosition;
			v.x += 5;
			tr.DOLocalMove(v, 0.3f).SetEase(Ease.InSine).OnComplete(()=>
			                                                        {
				_MoveLeft(tr);
			});
		}
		
		/// <summary>
		/// Only a vipExpire change refreshes this screen; level and exp changes are not picked up
		/// here.
		/// </summary>
		void onUserInfo(Hashtable data)
		{
			if (data.ContainsKey("vipExpire"))
			{
				SetVipLastTime((int)(DataGlobal.player.vipExpire - Util.getUtcTime()));
			}
		}
		
		JsonData getVipConfig()
		{
			return PConfigs.getInstance().getVipConfig();
		}
		
		void initView(){
			
			JsonData config = getVipConfig();            
			// A missing key or wrong JSON type throws. The catch logs it, leaves both arrays null
			// and skips building the carousel.
			try {
				JsonData vip_info = config["vip_info"];
				if (vip_info.IsArray)
				{
					int count = vip_info.Count;
					vip_exp_config = new int[count];
					vip_msg_config = new string[count];
					for(int i = 0; i < count; i++)
					{
						JsonData item = vip_info[i];
						string message = (string)item["mesage"];
						int vip_exp = (int)item["vip_exp"];
						vip_msg_config[i] = message;
						vip_exp_config[i] = vip_exp;
					}

					// Handed to VipItem as a static, so all items share one message table.
					VipItem.MsgConfigs = vip_msg_config;
				}
			} catch (Exception e) {
				Debug.Log(e.ToString());
				vip_exp_config = null;
				vip_msg_config = null;
				return;
			}
			//读取数据，算出当前vip并显示，并可以拖动翻页.
			int curVipLevel = Util.getVipLevelFromExp(DataGlobal.player.vipExp);
			
			
			if (curVipLevel > 0) {

				// Neighbours wrap around: with 10 levels, level 1 shows 10 on its left and level
				// 10 shows 1 on its right.
				int index1 = curVipLevel - 1;
				if (index1 < 1)
				{
					index1 = vip_msg_config.Length;
				}
				
				int index3 = curVipLevel + 1;
				if (index3 > vip_exp_config.Length)
				{
					index3 = 1;
				}
				
				ui_vipItem1.init (index1);
				ui_vipItem2.init(curVipLevel);
				ui_vipItem3.init (index3);
				
				// Progress is measured toward index3. At the top level this wraps to 1, so the
				// difference from the first threshold goes negative once the player's exp is past
				// it, and InitNextLevelView then hides the next-level texts.
				InitCurView(curVipLevel, index3, vip_exp_config[index3-1] - DataGlobal.player.vipExp);
			} else 
			{
				// Level 0 shows the last level, then 1 and 2, with progress toward level 1.
				ui_vipItem1.init (vip_exp_config.Length);
				ui_vipItem2.init (1);
				ui_vipItem3.init (2);
				
				InitCurView(curVipLevel, 1, vip_exp_config[0] - DataGlobal.player.vipExp);
			}
		}
		
		/// <summary>
		/// Single dispatch point for keys, taps and swipes. Escape plays no sound here because
		/// onKeyCancel picks one based on state.
		/// </summary>
		public void onKeyDown(KeyCode keyCode)
		{
			if (keyCode == KeyCode.KeypadEnter)
			{
				AudioManager.getInstance().playSound("sound/确认1");
				onClick();
			}
			else if (keyCode == KeyCode.LeftArrow)
			{
				AudioManager.getInstance().playSound("sound/光标移动界面");
				onKeyLeft();
			}
			else if (keyCode == KeyCode.RightArrow)
			{
				AudioManager.getInstance().playSound("sound/光标移动界面");
				onKeyRight();
			}
			else if (keyCode == KeyCode.UpArrow)
			{
				
			}
			else if (keyCode == KeyCode.DownArrow)
			{
				
			}
			else if (keyCode == KeyCode.Escape)
			{
				onKeyCancel();
			}
			else if (keyCode == KeyCode.Menu)
			{
				AudioManager.getInstance().playSound("sound/确认1");
				onKeyMenu();
			}
		}
		
		public void handleKey()
		{
			// The first matching flag wins. A right mouse click counts as back only with fewer
			// than two touches down.
			if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
			{
				onKeyDown(KeyCode.Escape);
			}
			else if (Keyboard.isKeyDownMenu)
			{
				onKeyDown(KeyCode.Menu);
			}
			else if (Keyboard.isKeyDownLeft)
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
			
		}
		
		void onKeyRight()
		{    
			if (vip_exp_config == null)
			{
				return;
			}
			// Kills any running fade-in and blanks the info panel until onMoveEnded restores it.
			ui_cur_info_cvg.DOKill();
			ui_cur_info_cvg.alpha = 0f;
			
			// A right key slides the items left, revealing the next level.
			ui_vipItem1.MoveLeft(onMoveEnded);
			ui_vipItem2.MoveLeft(onMoveEnded);
			ui_vipItem3.MoveLeft(onMoveEnded);
		}
		
		void onKeyLeft()
		{
			if (vip_exp_config == null)
			{
				return;
			}
			ui_cur_info_cvg.DOKill();
			ui_cur_info_cvg.alpha = 0f;
			
			ui_vipItem1.MoveRight(onMoveEnded);
			ui_vipItem2.MoveRight(onMoveEnded);
			ui_vipItem3.MoveRight(onMoveEnded);
		}
        
		/// <summary>
		/// Wraps the reported level into 1..count: with 10 levels, 11 becomes 1 and 0 becomes 10.
		/// It then recomputes the top-up from vipExp toward that level, which is negative for
		/// levels already reached.
		/// </summary>
		void onMoveEnded(int level)
		{
			ui_cur_info_cvg.DOFade(1.0f, 0.35f);

			int _level = level;
			if (_level > vip_exp_config.Length)
			{
				_level = 1;
			}else if (_level < 1)
			{
				_level = vip_exp_config.Length;
			}

			InitNextLevelView(_level, vip_exp_config [_level - 1] - DataGlobal.player.vipExp);
		}
		
		void onKeyMenu()
		{
			// Repeated menu presses while the menu is open do nothing.
			if (bShowMenuView)
			{
				return;
			}
			bShowMenuView = true;
			
			m_menuView.SetActive(bShowMenuView);
		}
		
		void onKeyCancel()
		{
			
			// With no menu open, Escape leaves the screen; otherwise it only closes the menu.
			if (!bShowMenuView)
			{
				hide();
				AudioManager.getInstance().playSound("sound/返回1");
			}else{
				AudioManager.getInstance().playSound("sound/取消1");
				bShowMenuView = false;
				
				m_menuView.SetActive(bShowMenuView);
			}
		}
		
		void onClick()
		{
			// Leaves the VIP screen and opens the store at child view 0; the default is written
			// before show is called.
			hide();
			MallScene.DefaultChildView = 0;
			MallScene.show();
		}
		
		void SetVipLastTime(int second)
		{
            Debug.Log("SetVipLastTime second:" + second);
			// Days round up: 90000 seconds is 1.04 days and is shown as 2.
			int day = (int)Mathf.Ceil(second / (24.0f * 3600f));
			// Whole hours as a share of 720 hours, in integer arithmetic: 360 hours gives 50.
			// Anything under 8 hours gives 0 and takes the expired branch below.
			int percent = (second / 3600) * 100 / 720;
			if (percent > 100)
			{
				percent = 100;
			}else if (percent < 0)
			{
				percent = 0;
			}

			// An expired VIP above level 0 gets the expired label without the bar, while a player
			// at level 0 gets the whole row hidden.
			if (percent == 0) {
                int curVipLevel = Util.getVipLevelFromExp(DataGlobal.player.vipExp);
                if (curVipLevel > 0) {
                    m_lastTime_label.transform.parent.gameObject.SetActive(true);
                    m_lastTime_label.text = "已到期";
                    m_lastTime_par.gameObject.SetActive(false);
                } else {
                    m_lastTime_label.transform.parent.gameObject.SetActive(false);
                }
			} else {
                m_lastTime_label.transform.parent.gameObject.SetActive(true);
                m_lastTime_par.gameObject.SetActive(true);
				m_lastTime_label.text = string.Format("剩余时间:{0}天", day);
				m_lastTime_par.value = percent;
			}
		}
		/// <summary>
		/// Showing and hiding go through DialogGlobal, not through this component.
		/// </summary>
		public static  void show()
		{
			DialogGlobal.showVipScene();
		}
		
		public static void hide()
		{
			DialogGlobal.hideVipScene();
		}
	}

}
