/*
 * Holds client-wide state in static fields: the logged-in player, login and connection flags, five
 * leaderboards, activity texts and item counts, and a two-stage server message queue. The socket
 * thread calls QueuePush, which only appends to a locked list. The main thread calls QueueShift,
 * which moves everything received into queueTable under the same lock and then takes one message
 * out. resetQueue empties both stages, and onLogout returns the player to local defaults.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 全局数据：登录状态、玩家、排行榜与服务器消息队列
/// </summary>
public static class DataGlobal
{
	public static Player player = new Player();

	public static bool isInit = false;
	/// <summary>
	/// Declared volatile so that writes from one thread are seen by reads on another.
	/// </summary>
	public static volatile bool isDisconnected = true;
	public static bool isLogined = false;
	public static bool bLogouted = false;
	public static bool isChanging = false;
	public static int lastHallIndex = 0;
	//断线时提示的消息，null 为没有
	public static string logoutMsg = null;

	public static Rank coinsRank = new Rank();
	public static Rank beanRank = new Rank();
	public static Rank battleRank = new Rank();
	public static Rank scoreRank = new Rank();
	public static Rank activityRank = new Rank();
	public static string activityTitle = string.Empty;
	public static string activityRuleTitle = "活动排行榜规则";
	public static string activityRuleContent = "暂无";

	public static long item9001BaseCoins;
	public static long item9001UseCoins;
	public static long item9002BaseCoins;
	public static long item9001Count;

	public static ArrayList happyDataList;
	public static ArrayList sngDataList;

	//服务器消息队列，只在主线程上读写；socket 线程收到的消息先放在 received 里
	public static Queue queueTable = new Queue("queueTable");
	private static List<Hashtable> received = new List<Hashtable>();
	private static object queueLock = new object();

	/// <summary>
	/// socket 线程收到一条消息
	/// </summary>
	public static void QueuePush(Hashtable msg)
	{
		lock (queueLock)
		{
			received.Add(msg);
		}
	}

	/// <summary>
	/// 主线程取出下一条消息，flag 标记取消息的场景（见 Queue.shift）
	/// </summary>
	public static Hashtable QueueShift(string flag)
	{
		lock (queueLock)
		{
			// Messages move across in arrival order before one is taken out.
			foreach (Hashtable msg in received)
			{
				queueTable.push(msg);
			}
			received.Clear();
		}
		return queueTable.shift(flag);
	}

	/// <summary>
	/// 重连时丢弃旧连接的消息
	/// </summary>
	public static void resetQueue()
	{
		lock (queueLock)
		{
			received.Clear();
		}
		queueTable.clear();
	}

	public static void onLogout()
	{
		isLogined = false;
		bLogouted = true;
		logoutMsg = null;
		player.initLocal();
		com.garvenix.texas.sdk.LoginManager.setLastLoginInfo();
	}
}
