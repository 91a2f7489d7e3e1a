/*
 * Holds the player's task list in a singleton. init builds TaskItem records from server hashtables
 * along with an aid-to-index map. onTaskSocketEvnet then applies server updates to those records
 * and notifies per-aid listeners with "complete" or "get". After updates, the manager recomputes
 * whether any award is waiting and calls hasCompletedTaskListener only when that flag flips, while
 * init always calls it. Requests go out as GAME command 33 with an aid and a "do" code.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;

/**
 * 任务管理器
 * 
 */
public class TaskItem
{
	/// <summary>
	/// Task id; it is the key for TaskManager's index map and listener tables.
	/// </summary>
	public int aid;
	/** 任务id */
	public string title;
	/** 任务名 */
	public string content;
	/** 任务简介 */
	public int level;
	/** 任务星级 */
	public int status;
	/** 任务状态 0:未领取|1 - level:完成|(最大值):完成领取 */
	public int max;
	/// <summary>
	/// Server reward data; scanTaskAwardCoins reads its "coins" entry.
	/// </summary>
	public Hashtable award;

	private TaskItem ()
	{
	}

	public TaskItem (int aid, string title, string content, int level, int status, Hashtable award, int max)
	{
		this.aid = aid;
		this.title = title;
		this.content = content;
		this.award = award;
		this.level = level;
		this.status = status;
		this.max = max;
	}

	/// <summary>
	/// Convert turns a missing numeric key into 0 and a missing string into an empty string. A
	/// non-Hashtable award becomes null.
	/// </summary>
	public TaskItem (Hashtable info)
	{
		aid = Convert.ToInt32 (info ["aid"]);
		title = Convert.ToString (info ["title"]);
		content = Convert.ToString (info ["text"]);
		level = Convert.ToInt32 (info ["level"]);
		max = Convert.ToInt32 (info ["max"]);
		status = Convert.ToInt32 (info ["status"]);
		award = info ["award"] as Hashtable;
	}

	/// <summary>
	/// Lists every public field as "name=value " pairs by reflection, for logging.
	/// </summary>
	public override string ToString ()
	{
		var fs = this.GetType().GetFields();
		string re = string.Empty;
		
		for(int i = 0;i < fs.Length;i++)
		{
			re = re + fs[i].Name + "=" + fs[i].GetValue(this) + " ";
		}
		
		return re;
	}

	/// <summary>
	/// Shallow copy: the award Hashtable is shared with the original.
	/// </summary>
	public TaskItem clone ()
	{
		return new TaskItem (aid, title, content, level, status, award, max);
	}

	/// <summary>
	/// Example: with level 3 and max 5, status 1 or 5 is true and status 3 is false.
	/// </summary>
	public bool isCompleted ()
	{
		return status < level || status == max;
	}

	/// <summary>
	/// True when an award is waiting to be claimed. For level 3 and max 5, that means status 0, 1
	/// or 2.
	/// </summary>
	public bool canBegeted ()
	{
		return status < level && status != max;
	}
}

public class TaskManager
{
	/**
	 * 任务管理类，实现实例化对象的内容【更新数据和请求数据】
	 * 
	 ***/
	private static TaskManager m_TaskManager;
	/// <summary>
	/// Built together with m_ItemsList in init, so the stored positions stay aligned with that
	/// list.
	/// </summary>
	private Dictionary<int, int> m_ItemAitToIndex;
	private List<TaskItem> m_ItemsList;
	public bool bHasCompletedTask = false;
	public Action<bool> hasCompletedTaskListener;
	/// <summary>
	/// For each aid, the callbacks keyed by the handler id that addEventListener handed out.
	/// </summary>
	private Dictionary<int, Dictionary<ulong,Func<string, bool>>> m_listenters = new Dictionary<int, Dictionary<ulong,Func<string, bool>>> ();
	/// <summary>
	/// Last handler id issued per aid; the first is 0.
	/// </summary>
	private Dictionary<int, ulong> handlers = new Dictionary<int, ulong> ();

	private TaskManager ()
	{
	}

	public static TaskManager getInstance ()
	{
		if (m_TaskManager == null) {
			m_TaskManager = new TaskManager ();
		}
		return m_TaskManager;
	}

	public void show ()
	{
		DialogGlobal.showTask ();
	}

	public void hide ()
	{
		AudioManager.getInstance ().playCurSceneMusicDelay (1);
		DialogGlobal.hideTask ();
	}

	/// <summary>
	/// A null or empty list leaves the previous items, map and flag untouched. A duplicate aid
	/// makes Dictionary.Add throw.
	/// </summary>
	public void init (ArrayList list)
	{
		if (list != null && list.Count > 0) {
			m_ItemAitToIndex = new Dictionary<int, int> ();
			m_ItemsList = new List<TaskItem> ();
			bHasCompletedTask = false;

			for (int i = 0; i < list.Count; i++) {
				Hashtable info = list [i] as Hashtable;
				TaskItem item = new TaskItem (info);


				if (item.canBegeted ()) {
					//存在可以领取奖励的任务
					bHasCompletedTask = true;
				}
				// The DCTask name is title plus status, the same string DCTask.complete gets when
				// the award is claimed.
				if (item.status < item.max) {
					DCTask.begin (item.title + item.status, DCTaskType.DC_Daily);
				}
				m_ItemsList.Add (item);
				m_ItemAitToIndex.Add (item.aid, i);
			}

			// Unlike checkCompletedTask, init notifies even if the flag did not change.
			if (hasCompletedTaskListener != null) {
				hasCompletedTaskListener (bHasCompletedTask);
			}
		}
	}

	private void checkCompletedTask ()
	{
		bool ccpl = false;
		if (m_ItemsList != null) {
			for (int i = 0; i < m_ItemsList.Count; i++) {
				TaskItem item = m_ItemsList [i];
				if (item.canBegeted ()) {
					ccpl = true;
				}
			}
		}
		if (ccpl != bHasCompletedTask) {
			bHasCompletedTask = ccpl;
			if (hasCompletedTaskListener != null) {
				hasCompletedTaskListener (bHasCompletedTask);
			}
		}
	}

	public List<TaskItem> getAllItems ()
	{
		return m_ItemsList;
	}

	/// <summary>
	/// Returns null before init; after init, an unknown aid throws KeyNotFoundException.
	/// </summary>
	public TaskItem getItem (int aid)
	{
		if (m_ItemsList == null) {
			return null;
		}
		int index = m_ItemAitToIndex [aid];
		return m_ItemsList [index];
	}

	/// <summary>
	/// Reads m_ItemAitToIndex, so init must have run first. Unknown aids are skipped. For known
	/// ones, level is always updated. An award-claim code records the claim, replaces the text,
	/// status and award, and dispatches "get". Any other code shows a toast and dispatches
	/// "complete".
	/// </summary>
	public void onTaskSocketEvnet (CMDType type, string code, string msg, ArrayList data)
	{
		GameCodes gcd = Util.convertToGameCodes (code);
		if (data != null && data.Count > 0) {
			for (int i = 0; i < data.Count; i++) {
				Hashtable info = data [i] as Hashtable;
				int aid = Convert.ToInt32 (info ["aid"]);
				if (m_ItemAitToIndex.ContainsKey (aid)) {
					int index = m_ItemAitToIndex [aid];
					TaskItem item = m_ItemsList [index];
					item.level = Convert.ToInt32 (info ["level"]);
					string eventNmae = "complete";
					if (gcd == GameCodes.GET_TASK_AWARD) {
						eventNmae = "get";
						DCTask.complete (item.title + item.status);

						item.title = Convert.ToString (info ["title"]);
						item.content = Convert.ToString (info ["text"]);
						item.status = Convert.ToInt32 (info ["status"]);
						item.award = info ["award"] as Hashtable;
					} else {
						string msgstr = item.title;
						// Strips the old stars so the count matches the new level. For example, a
						// title ending in two stars at level 3 is shown with three.
						msgstr = msgstr.Replace ("★", string.Empty);
						for (int ii = 0; ii < item.level; ii++) {
							msgstr += "★";
						}
						DialogGlobal.toast ("恭喜您完成任务:" + msgstr, true, 3f);
					}
					dispatchEvent (aid, eventNmae);
				}
			}

			checkCompletedTask ();
		}
	}

	/// <summary>
	/// Ids per aid start at 0 and rise by one for each registration, so a second listener on aid 12
	/// returns "12|1" for removeEventListener.
	/// </summary>
	public string addEventListener (int aid, Func<string, bool> cb)
	{
		if (handlers.ContainsKey (aid)) {
			handlers [aid]++;
		} else {
			handlers [aid] = 0;
		}
		if (!m_listenters.ContainsKey (aid)) {
			m_listenters [aid] = new Dictionary<ulong, Func<string, bool>> ();
		}
		m_listenters [aid].Add (handlers [aid], cb);

		return aid + "|" + handlers [aid];
	}

	/// <summary>
	/// Strings without exactly two parts are ignored, and non-numeric parts make Convert throw.
	/// </summary>
	public void removeEventListener (string handler)
	{
		if (handler == null) {
			return;
		}

		string[] arr = handler.Split (new char[]{'|'}, StringSplitOptions.RemoveEmptyEntries);
		if (arr.Length != 2) {
			return;
		}
		int aid = Convert.ToInt32 (arr [0]);
		ulong ind = Convert.ToUInt64 (arr [1]);

		if (m_listenters.ContainsKey (aid) && m_listenters [aid].ContainsKey (ind)) {
			m_listenters [aid].Remove (ind);
		}
	}

	/// <summary>
	/// A callback that returns true stops later callbacks from seeing the event. Adding or removing
	/// listeners for this aid inside a callback changes the dictionary mid-enumeration, which
	/// throws.
	/// </summary>
	private void dispatchEvent (int aid, string name)
	{
		if (m_listenters.ContainsKey (aid)) {
			Dictionary<ulong,Func<string, bool>> list = m_listenters [aid];
			foreach (Func<string, bool> cb in list.Values) {
				if (cb (name)) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sends a claim (do 0) only when canBegeted holds; the send result is not used.
	/// </summary>
	public void getTaskAward (TaskItem item)
	{
		if (item.status != item.max && item.status < item.level) {
			Hashtable data = new Hashtable ();
			data ["aid"] = item.aid;
			data ["do"] = 0;
			//status != level表示存在可做任务未领取，进入提示并不领取，或者不提示。
			if (SocketGlobal.sendData (CMDType.GAME, 33, data)) {
			}
		}
	}

	/// <summary>
	/// Sends the same claim as getTaskAward when one is due, and otherwise sends do 1 for the item.
	/// </summary>
	public void testSocketEvent (TaskItem item)
	{
		Debug.Log ("status:" + item.status + " level:" + item.level + " max:" + item.max);

		if (item.status != item.max && item.status < item.level) {
			Hashtable data = new Hashtable ();
			data ["aid"] = item.aid;
			data ["do"] = 0;
			//status != level表示存在可做任务未领取，进入提示并不领取，或者不提示。
			if (SocketGlobal.sendData (CMDType.GAME, 33, data)) {
			}
		} else {
			Hashtable data = new Hashtable ();
			data ["aid"] = item.aid;
			data ["do"] = 1;
			//状态 0未开始|1已经开始|2管理器返回有可做任务
			if (SocketGlobal.sendData (CMDType.GAME, 33, data)) {
			}
		}
	}
	
	/// <summary>
	/// Sends do 2 with aid 0, which is not tied to any single task.
	/// </summary>
	public void testRefTask ()
	{
		Hashtable data = new Hashtable ();
		data ["aid"] = 0;
		data ["do"] = 2;
		//状态 0未开始|1已经开始|2管理器返回有可做任务
		if (SocketGlobal.sendData (CMDType.GAME, 33, data)) {
		}
	}

	/// <summary>
	/// For each task where isCompleted is false, adds coins × (int)1.5^step for each step from
	/// status to max - 1. Example: 100 coins, status 3, max 5 gives 100×3 + 100×5 = 800, since the
	/// power is truncated before multiplying.
	/// </summary>
	public long scanTaskAwardCoins ()
	{
		if(m_ItemsList == null){
			return 0;
		}
		int coins = 0;
		for(int i = 0;i < m_ItemsList.Count;i++){
			TaskItem item = m_ItemsList[i];
			Hashtable award = item.award;
			if(!item.isCompleted() && award != null && award.ContainsKey("coins")){
				int co = Convert.ToInt32(award["coins"]);
				for(int index = item.status;index < item.max;index++){
					coins += co * (int)Math.Pow(1.5, (double)index);
				}
			}
		}
		return coins;
	}
}
