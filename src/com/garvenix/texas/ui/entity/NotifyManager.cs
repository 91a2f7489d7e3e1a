/*
 * Lazily created singleton holding a FIFO queue of announcement strings. The constructor requests
 * the configured announcements once. These and server-pushed announcements go through addNotify,
 * which wakes every listener so that a view can pull entries with getOneNotify; each entry is
 * removed as it is read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using com.garvenix.texas.net;

namespace com.garvenix.texas.ui.entity
{
	/// <summary>
	/// 公告管理：NotifyConfig.json 的公告和服务器推送的公告排成队列，由 NotifyView 逐条取出显示
	/// </summary>
	public class NotifyManager
	{
		private static NotifyManager m_NotifyManager;

		private List<string> notifyList = new List<string>();
		private uint handler = 0;
		private Dictionary<uint, Action> listeners = new Dictionary<uint, Action>();

		private NotifyManager()
		{
			//NotifyConfig.json: 公告文字的数组
			NetEvent.getChannelConfig(PConfigs.NOTIFYCONFIG, "NotifyConfig.json", delegate(string res) {
				try {
					JsonData items = JsonMapper.ToObject(res);
					for (int i = 0; i < items.Count; i++) {
						// A non-string entry throws and ends the loop, but entries already added
						// stay queued.
						addNotify((string)items[i]);
					}
				} catch (Exception e) {
					Debug.Log(e.ToString());
				}
			});
		}

		public static NotifyManager getInstance()
		{
			if (m_NotifyManager == null) {
				m_NotifyManager = new NotifyManager();
			}
			return m_NotifyManager;
		}

		public void addNotify(string item)
		{
			notifyList.Add(item);
			// Iterates over a copy so that a listener may add or remove listeners while being
			// called.
			foreach (Action listener in new List<Action>(listeners.Values)) {
				listener();
			}
		}

		/// <summary>
		/// 取出下一条公告，没有时返回 null
		/// </summary>
		public string getOneNotify()
		{
			if (notifyList.Count == 0) {
				return null;
			}
			string item = notifyList[0];
			notifyList.RemoveAt(0);
			return item;
		}

		public uint AddNotifyListener(Action listener)
		{
			// Handles start at 1 and only increase, so 0 is never returned.
			++handler;
			listeners.Add(handler, listener);
			return handler;
		}

		public void removeNotifyListener(uint handle)
		{
			listeners.Remove(handle);
		}
	}
}
