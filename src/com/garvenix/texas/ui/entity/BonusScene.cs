/*
 * Shows the exchange screen for bonus points. Start builds one row per configured item and
 * subscribes to profile updates; OnDestroy unsubscribes and notifies its listener. Keys flow from
 * handleKey into onKeyDown. An exchange checks the local balance, asks for confirmation, then
 * sends EXCHANGE. The static onSocketEvent applies the reply through updateProfile, whose listener
 * call refreshes the bonus label here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace com.garvenix.texas.ui.entity
{
	using com.garvenix.texas.net;
	using com.garvenix.texas.ui.scene;

	/// <summary>
	/// 福利中心：用常客点数兑换 BonusConfig.json 里的商品 [{"id":int, "name":string, "bonus":int}]。
	/// 兑换发 SYSTEM EXCHANGE {id}，EXCHANGE_OK 的 data 为玩家变化后的数值 (如 bonus、coins)。
	/// </summary>
	public class BonusScene : MonoBehaviour
	{
		public Text ui_bonus;
		//商品行模板
		public Text ui_item;

		public Action onDestroyListener;

		//打开时光标所在的商品
		public static int onEnterIndex = 0;

		/// <summary>
		/// Four parallel lists that share one index per item.
		/// </summary>
		private List<Text> m_items = new List<Text>();
		private List<int> m_ids = new List<int>();
		private List<string> m_names = new List<string>();
		private List<long> m_costs = new List<long>();
		private int selectIndex = 0;
		private ulong uHandler;

		void Start()
		{
			initView();
			uHandler = DataGlobal.player.addOnUserInfoListener(onUserInfo);
		}

		void OnDestroy()
		{
			DataGlobal.player.removeOnUserInfoListener(uHandler);
			if (onDestroyListener != null)
			{
				onDestroyListener();
			}
		}

		private void initView()
		{
			setBonusText();
			ui_item.gameObject.SetActive(false);
			JsonData goods = PConfigs.getInstance().getBonesConfig();
			try
			{
				// Stops at once if the config is null or not an array.
				for (int i = 0; goods != null && goods.IsArray && i < goods.Count; i++)
				{
					JsonData good = goods[i];
					m_ids.Add((int)good["id"]);
					m_names.Add((string)good["name"]);
					m_costs.Add((int)good["bonus"]);
				}
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
				m_ids.Clear();
				m_names.Clear();
				m_costs.Clear();
			}
			if (m_ids.Count == 0)
			{
				DialogGlobal.toast("暂无商品，请明天再来吧！");
				return;
			}
			for (int i = 0; i < m_ids.Count; i++)
			{
				// Clones are added under the template's parent. The template itself stays hidden.
				GameObject o = Instantiate(ui_item.gameObject);
				o.transform.SetParent(ui_item.transform.parent);
				o.transform.localScale = ui_item.transform.localScale;
				o.SetActive(true);
				m_items.Add(o.GetComponent<Text>());
			}
			// onEnterIndex is used once and reset to 0. An out-of-range value falls back to the
			// first row.
			int index = onEnterIndex;
			onEnterIndex = 0;
			select(index >= 0 && index < m_ids.Count ? index : 0);
		}

		private void setBonusText()
		{
			ui_bonus.text = "常客点数：" + Util.formatChips(DataGlobal.player.bonus);
		}

		private void onUserInfo(Hashtable info)
		{
			if (info.ContainsKey("bonus"))
			{
				setBonusText();
			}
		}

		private void select(int index)
		{
			selectIndex = index;
			for (int i = 0; i < m_items.Count; i++)
			{
				m_items[i].text = (i == index ? "▶ " : "   ") + m_names[i] + "  " + m_costs[i] + "常客点数";
			}
		}

		public void onKeyDown(KeyCode keyCode)
		{
			if (keyCode == KeyCode.Escape)
			{
				hide();
				return;
			}
			if (m_items.Count == 0)
			{
				return;
			}
			if (keyCode == KeyCode.UpArrow || keyCode == KeyCode.DownArrow)
			{
				AudioManager.getInstance().playSound("sound/光标移动界面");
				int d = keyCode == KeyCode.UpArrow ? -1 : 1;
				// The selection wraps around. With 3 rows, pressing Up at 0 gives (0-1+3)%3 = 2.
				select((selectIndex + d + m_items.Count) % m_items.Count);
			}
			else if (keyCode == KeyCode.KeypadEnter)
			{
				AudioManager.getInstance().playSound("sound/确认1");
				doExchange(selectIndex);
			}
		}

		public void handleKey()
		{
			// A right mouse click with fewer than two touches also counts as back.
			if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
			{
				onKeyDown(KeyCode.Escape);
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

		private void doExchange(int index)
		{
			long cost = m_costs[index];
			// This is only a local check; the server reply decides the result.
			if (DataGlobal.player.bonus < cost)
			{
				DialogGlobal.toast("常客点数不足！");
				return;
			}
			// The id is captured now, so the confirm action uses this item even if the selection
			// changes.
			int id = m_ids[index];
			DialogGlobal.dialogConfirm("确定花费" + cost + "常客点数兑换" + m_names[index] + "？", delegate
			{
				DialogGlobal.hide();
				Hashtable data = new Hashtable();
				data.Add("id", id);
				SocketGlobal.sendData(CMDType.SYSTEM, (int)SystemProtocols.EXCHANGE, data);
			}, null);
		}

		public static void onSocketEvent(CMDType type, string code, string msg, Hashtable data)
		{
			if (Util.convertToSystemCode(code) == SystemCodes.EXCHANGE_OK)
			{
				// An empty data table leaves the profile untouched.
				if (data != null && data.Count > 0)
				{
					DataGlobal.player.updateProfile(data);
				}
				DialogGlobal.toast(string.IsNullOrEmpty(msg) ? "兑换成功！" : msg);
			}
			else
			{
				DialogGlobal.toast(string.IsNullOrEmpty(msg) ? "兑换失败！" : msg);
			}
		}

		public static void show()
		{
			DialogGlobal.showBonusScene();
		}

		public static void hide()
		{
			AudioManager.getInstance().playSound("sound/返回1");
			DialogGlobal.hideBonusScene();
		}
	}
}
