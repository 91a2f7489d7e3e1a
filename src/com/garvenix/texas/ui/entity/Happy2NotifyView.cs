/*
 * Cycles a label through server-supplied winning and jackpot messages. updateNotifyInfo fetches
 * both lists into static fields shared by every instance, and each instance's timer rebuilds the
 * combined list every five seconds and shows its next entry, so a refreshed list appears at the
 * next tick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using LitJson;
using com.garvenix.texas.net;

namespace com.garvenix.texas.ui.entity
{
	/**
	 * 欢乐夺宝的中奖和奖池消息，轮流显示。
	 * Happy2NotifyConfig.json 和 Happy2JKConfig.json 都是字符串数组：["消息1","消息2",...]
	 */
	public class Happy2NotifyView : MonoBehaviour
	{
		private const float SHOW_TIME = 5f;

		public Text ui_notify;

		private static List<string> m_notifys = new List<string>();
		private static List<string> m_jackpots = new List<string>();
		private int m_index = 0;

		void Start()
		{
			// A delay of 0 shows the first message immediately.
			InvokeRepeating("showNext", 0, SHOW_TIME);
		}

		private void showNext()
		{
			List<string> list = new List<string>(m_notifys);
			list.AddRange(m_jackpots);
			if (list.Count == 0) {
				ui_notify.text = string.Empty;
				return;
			}
			// Wraps the index when the lists shrink: with 3 messages and m_index 3, entry 0 is
			// shown.
			m_index = m_index % list.Count;
			ui_notify.text = list[m_index++];
		}

		public static void updateNotifyInfo()
		{
			NetEvent.getHappy2Notify(delegate(string res) {
				// Replacing the list means an empty or unparsable reply clears the previous
				// messages.
				m_notifys = parse(res);
			});
			NetEvent.getHapy2JKNotify(delegate(string res) {
				m_jackpots = parse(res);
			});
		}

		private static List<string> parse(string res)
		{
			List<string> list = new List<string>();
			try {
				JsonData jd = JsonMapper.ToObject(res);
				if (jd.IsArray) {
					for (int i = 0; i < jd.Count; i++) {
						list.Add(jd[i].ToString());
					}
				}
			} catch (Exception ex) {
				Debug.Log(ex.ToString());
			}
			return list;
		}
	}
}
