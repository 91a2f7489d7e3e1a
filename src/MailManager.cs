/*
 * Keeps the client's mail list in step with the server and notifies UI code of changes. init
 * replaces the list from a payload. Read, delete and claim requests go out as SYSTEM MAIL
 * messages, and the local list changes only when onMailSocketEvent receives the server's reply
 * listing the affected mids. Each change reruns checkNewMail, which sets bHasNewMail and calls
 * onNewMailListener. The matching listener dictionary is then walked until a callback returns
 * true. All four dictionaries draw handles from one shared counter.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;

/**
 * 邮件管理器
 * 发送 SYSTEM t=16 {action:46 读|47 删|48 领取, mid} ，删除所有已读 {action:47, mids:[...]}
 * 回复 SYSTEM 46/47/48 {mids:[...]}，新邮件 49 {mail:[...]}
 */
public class MailManager
{
	/// <summary>
	/// Created on the first call to getInstance.
	/// </summary>
	private static MailManager m_MailManager;
	private List<MailItemInfo> m_MailList = new List<MailItemInfo> ();
	public bool bHasNewMail = false;
	public Action<bool> onNewMailListener;

	/// <summary>
	/// One counter serves all four dictionaries, so handles never collide. Removing a handle
	/// through the wrong remove method does nothing.
	/// </summary>
	private ulong handler = 0;
	private Dictionary<ulong, Func<int[], bool>> m_delListeners = new Dictionary<ulong, Func<int[], bool>> ();
	private Dictionary<ulong, Func<int[], bool>> m_readListeners = new Dictionary<ulong, Func<int[], bool>> ();
	private Dictionary<ulong, Func<int[], bool>> m_getListeners = new Dictionary<ulong, Func<int[], bool>> ();
	private Dictionary<ulong, Func<MailItemInfo[], bool>> m_newListeners = new Dictionary<ulong, Func<MailItemInfo[], bool>> ();

	private MailManager ()
	{
	}

	public static MailManager getInstance ()
	{
		if (m_MailManager == null) {
			m_MailManager = new MailManager ();
		}
		return m_MailManager;
	}

	public void show ()
	{
		DialogGlobal.showMail ();
	}

	public void hide ()
	{
		DialogGlobal.hideMail ();
	}

	public void init (ArrayList list)
	{
		// The list is replaced, not cleared, so a list returned earlier by getMailList keeps its
		// old contents.
		m_MailList = new List<MailItemInfo> ();
		if (list != null) {
			for (int i = 0; i < list.Count; i++) {
				// Entries for which create returns null are skipped.
				MailItemInfo info = MailItemInfo.create (list [i] as Hashtable);
				if (info != null) {
					m_MailList.Add (info);
				}
			}
		}
		checkNewMail ();
	}

	public List<MailItemInfo> getMailList ()
	{
		return m_MailList;
	}

	//未读 > 已读有附件 > 已读无附件
	public void sortMail ()
	{
		// A stable three-bucket split that keeps the original order inside each group. For
		// example, [read-plain, unread, read-attach] becomes [unread, read-attach, read-plain].
		List<MailItemInfo> list_0 = new List<MailItemInfo> ();
		List<MailItemInfo> list_1 = new List<MailItemInfo> ();
		List<MailItemInfo> list_2 = new List<MailItemInfo> ();
		foreach (MailItemInfo info in m_MailList) {
			if (info.status == 0) {
				list_0.Add (info);
			} else if (hasAttachment (info)) {
				list_1.Add (info);
			} else {
				list_2.Add (info);
			}
		}
		list_0.AddRange (list_1);
		list_0.AddRange (list_2);
		m_MailList = list_0;
	}

	private bool hasAttachment (MailItemInfo info)
	{
		// A non-empty value in any one of the three grids counts as an attachment.
		return info.grid_1 != string.Empty || info.grid_2 != string.Empty || info.grid_3 != string.Empty;
	}

	private void checkNewMail ()
	{
		bool b = false;
		foreach (MailItemInfo info in m_MailList) {
			if (info.status == 0) {
				b = true;
				break;
			}
		}
		bHasNewMail = b;
		if (onNewMailListener != null) {
			onNewMailListener (bHasNewMail);
		}
	}

	private MailItemInfo findMail (int mid)
	{
		foreach (MailItemInfo info in m_MailList) {
			if (info.mid == mid) {
				return info;
			}
		}
		return null;
	}

	public void readMail (int mid)
	{
		sendMail (46, mid);
	}

	public void deleteMail (int mid)
	{
		sendMail (47, mid);
	}

	public void getMail (int mid)
	{
		sendMail (48, mid);
	}

	//删除所有已读且无附件的邮件
	public void deleteMails ()
	{
		// Only read mails without attachments are collected. If there are none, nothing is sent.
		ArrayList mids = new ArrayList ();
		foreach (MailItemInfo info in m_MailList) {
			if (info.status != 0 && !hasAttachment (info)) {
				mids.Add (info.mid);
			}
		}
		if (mids.Count == 0) {
			return;
		}
		Hashtable ht = new Hashtable ();
		ht ["action"] = 47;
		ht ["mids"] = mids;
		SocketGlobal.sendData (CMDType.SYSTEM, (int)SystemProtocols.MAIL, ht);
	}

	private void sendMail (int action, int mid)
	{
		Hashtable ht = new Hashtable ();
		ht ["action"] = action;
		ht ["mid"] = mid;
		SocketGlobal.sendData (CMDType.SYSTEM, (int)SystemProtocols.MAIL, ht);
	}

	public void onMailSocketEvent (CMDType type, string code, string msg, Hashtable data)
	{
		if (type != CMDType.SYSTEM || data == null) {
			return;
		}
		SystemCodes sc = Util.convertToSystemCode (code);
		if (sc == SystemCodes.NEW_MAIL) {
			ArrayList list = data ["mail"] as ArrayList;
			if (list == null) {
				return;
			}
			List<MailItemInfo> infos = new List<MailItemInfo> ();
			for (int i = 0; i < list.Count; i++) {
				MailItemInfo info = MailItemInfo.create (list [i] as Hashtable);
				// Mails whose mid is already in the list are skipped.
				if (info != null && findMail (info.mid) == null) {
					infos.Add (info);
				}
			}
			// New mails are placed at the front in the order the push lists them.
			m_MailList.InsertRange (0, infos);
			checkNewMail ();
			MailItemInfo[] arr = infos.ToArray ();
			// Iterates over a copy, so callbacks may add or remove listeners. A callback returning
			// true stops the rest.
			foreach (Func<MailItemInfo[], bool> cb in new List<Func<MailItemInfo[], bool>> (m_newListeners.Values)) {
				if (cb (arr)) {
					break;
				}
			}
			return;
		}

		ArrayList midList = data ["mids"] as ArrayList;
		if (midList == null) {
			return;
		}
		// Each entry must convert to an int, whether it arrives as an int, long or double.
		int[] mids = new int[midList.Count];
		for (int i = 0; i < midList.Count; i++) {
			mids [i] = Convert.ToInt32 (midList [i]);
		}

		Dictionary<ulong, Func<int[], bool>> listeners = null;
		if (sc == SystemCodes.READ_MAIL) {
			foreach (int mid in mids) {
				MailItemInfo info = findMail (mid);
				if (info != null) {
					// Status 0 is treated as unread everywhere here, and 1 marks the mail as read.
					info.status = 1;
				}
			}
			listeners = m_readListeners;
		} else if (sc == SystemCodes.GET_MAIL) {
			foreach (int mid in mids) {
				MailItemInfo info = findMail (mid);
				if (info != null) {
					// Claiming also marks the mail read and empties its grids. hasAttachment then
					// returns false, so deleteMails can pick it up.
					info.status = 1;
					info.grid_1 = string.Empty;
					info.grid_2 = string.Empty;
					info.grid_3 = string.Empty;
				}
			}
			listeners = m_getListeners;
		} else if (sc == SystemCodes.DEL_MAIL) {
			foreach (int mid in mids) {
				MailItemInfo info = findMail (mid);
				if (info != null) {
					// Mids that are not found are ignored, but they are still passed to listeners.
					m_MailList.Remove (info);
				}
			}
			listeners = m_delListeners;
		} else {
			// Any other code returns before checkNewMail, so no listener runs.
			return;
		}
		checkNewMail ();
		foreach (Func<int[], bool> cb in new List<Func<int[], bool>> (listeners.Values)) {
			if (cb (mids)) {
				break;
			}
		}
	}

	private ulong addListener<T> (Dictionary<ulong, T> listeners, T cb)
	{
		// The counter is incremented first, so the first handle is 1 and 0 is never issued.
		++handler;
		listeners.Add (handler, cb);
		return handler;
	}

	public ulong addDelMailListener (Func<int[], bool> cb)
	{
		return addListener (m_delListeners, cb);
	}

	public void removeDelMailListener (ulong h)
	{
		m_delListeners.Remove (h);
	}

	public ulong addReadMailListener (Func<int[], bool> cb)
	{
		return addListener (m_readListeners, cb);
	}

	public void removeReadMailListener (ulong h)
	{
		m_readListeners.Remove (h);
	}

	public ulong addNewMailListener (Func<MailItemInfo[], bool> cb)
	{
		return addListener (m_newListeners, cb);
	}

	public void removeNewMailListener (ulong h)
	{
		m_newListeners.Remove (h);
	}

	public ulong addGetMailListener (Func<int[], bool> cb)
	{
		return addListener (m_getListeners, cb);
	}

	public void removeGetMailListener (ulong h)
	{
		m_getListeners.Remove (h);
	}
}
