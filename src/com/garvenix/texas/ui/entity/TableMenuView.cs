/*
 * Two-item table menu, for changing table or leaving the table, opened and driven through static
 * calls. If Awake has not yet registered the component, show finds it under the dialog canvas;
 * show then resets the highlight to the first item and displays the menu. While the menu is
 * visible, handleKeyEvent moves the highlight, closes the menu or runs the chosen item.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
	using com.garvenix.texas.ui.scene;

	/// <summary>
	/// 牌桌菜单 (遥控器菜单键)：换桌、离开牌桌。挂在牌桌画布下的 ui_gameMenu 上
	/// </summary>
	public class TableMenuView : MonoBehaviour
	{
		public Text ui_change;
		public Text ui_leave;

		private static string[] ITEM_NAMES = { "换桌", "离开牌桌" };
		private static TableMenuView m_TableMenuView;
		private int selectIndex = 0;

		void Awake()
		{
			m_TableMenuView = this;
		}

		void OnDestroy()
		{
			// Clears the static reference only if it still points to this object and not to a
			// newer menu.
			if (m_TableMenuView == this)
			{
				m_TableMenuView = null;
			}
		}

		public static void show()
		{
			if (m_TableMenuView == null)
			{
				if (DialogGlobal.Instance == null || DialogGlobal.Instance.canvas == null)
				{
					return;
				}
				// Transform.Find also returns inactive children, so a menu that has never been
				// active, and whose Awake has therefore never run, is still found.
				Transform menu = DialogGlobal.Instance.canvas.Find("ui_gameMenu");
				if (menu == null)
				{
					return;
				}
				m_TableMenuView = menu.GetComponent<TableMenuView>();
				if (m_TableMenuView == null)
				{
					return;
				}
			}
			AudioManager.getInstance().playSound("sound/确认1");
			m_TableMenuView.gameObject.SetActive(true);
			m_TableMenuView.select(0);
		}

		public static void hide()
		{
			if (m_TableMenuView != null)
			{
				m_TableMenuView.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// 菜单打开时处理并吞掉所有按键
		/// </summary>
		public static bool handleKeyEvent()
		{
			if (m_TableMenuView == null || !m_TableMenuView.gameObject.activeSelf)
			{
				return false;
			}
			if (Keyboard.isKeyDownBack || Keyboard.isKeyDownMenu)
			{
				AudioManager.getInstance().playSound("sound/取消1");
				hide();
			}
			else if (Keyboard.isKeyDownUp)
			{
				m_TableMenuView.move(-1);
			}
			else if (Keyboard.isKeyDownDown)
			{
				m_TableMenuView.move(1);
			}
			else if (Keyboard.isKeyDownEnter)
			{
				m_TableMenuView.onActive();
			}
			return true;
		}

		private void move(int d)
		{
			// Wraps around: moving up from item 0 gives (0 - 1 + 2) % 2 = 1.
			int index = (selectIndex + d + ITEM_NAMES.Length) % ITEM_NAMES.Length;
			AudioManager.getInstance().playSound("sound/光标移动界面");
			select(index);
		}

		private void select(int index)
		{
			selectIndex = index;
			Text[] items = { ui_change, ui_leave };
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i] != null)
				{
					items[i].text = (i == index ? "▶ " : "   ") + ITEM_NAMES[i];
				}
			}
		}

		private void onActive()
		{
			AudioManager.getInstance().playSound("sound/确认1");
			// Hides the menu first, and outside a TableScene nothing else happens.
			hide();
			TableScene scene = BaseScene.CurScene as TableScene;
			if (scene == null)
			{
				return;
			}
			if (selectIndex == 0)
			{
				//经加载场景换桌，新牌桌场景重新入座
				LoadingScene.changeGameRoom(DataGlobal.player.roomType, 9);
			}
			else
			{
				scene.confirmLeave();
			}
		}
	}
}
