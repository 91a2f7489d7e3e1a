/*
 * Describes one player, whether the logged-in one or another player at the table. The four setting
 * switches persist to PlayerPrefs as 1 or 0, and initLocal reads them back when returning to the
 * logged-out state. updateProfile writes server values into the fields whose names match the keys,
 * using reflection. It then hands the whole table to every registered listener, which is how views
 * such as BonusScene refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 玩家信息：DataGlobal.player 是登录的玩家，牌桌上的其他玩家也用它
/// </summary>
public class Player
{
	//账号
	public string uid = "0";
	public string nick;
	public string avatar = "a-0";
	public string coolNum;
	public string account;
	public string accountPass;
	public string deviceId;
	public string mobile = "0";
	public string salvage;

	//货币与积分
	public long coins;
	public long bean;
	public long battleCoins;
	public long bonus;
	public long gold;
	public long vipPoints;
	public long score;
	public long normalScore;
	public long battleScore;
	public long happyCredit;

	//VIP与卡（UTC秒）
	public long vipExp;
	public long vipExpire;
	public long silverCardEnd;
	public long goldCardEnd;
	public long loginTime;

	public int lucky;
	public int quickpayRem;
	public int guide;
	public int guide2;
	public int SNGRoomID;
	public int SNGRoomType = -1;
	public ArrayList bestCard;

	//牌桌
	public int sit;
	public int roomID;
	public int roomType;
	public int status;
	public int card1;
	public int card2;
	public int cardType;
	public long bigBet;
	public long tableChips;
	public long tableChipsMin;

	//设置
	public bool musicSwitch = true;
	public bool soundSwitch = true;
	public bool autoBuySwitch = true;
	public bool expressionSwitch = true;

	private ulong handler = 0;
	private Dictionary<ulong, Action<Hashtable>> userInfoListeners = new Dictionary<ulong, Action<Hashtable>>();

	public Player()
	{
	}

	/// <summary>
	/// 未登录的本地玩家：uid 为 "0"，设置从 PlayerPrefs 读取
	/// </summary>
	public void initLocal()
	{
		uid = "0";
		// A missing key defaults to 1, so every switch starts on.
		musicSwitch = PlayerPrefs.GetInt("musicSwitch", 1) == 1;
		soundSwitch = PlayerPrefs.GetInt("soundSwitch", 1) == 1;
		autoBuySwitch = PlayerPrefs.GetInt("autoBuySwitch", 1) == 1;
		expressionSwitch = PlayerPrefs.GetInt("expressionSwitch", 1) == 1;
	}

	public void onLogin(string uid)
	{
		this.uid = uid;
	}

	public string mobileNumber
	{
		get { return mobile; }
	}

	public void setMobileNumber(string number)
	{
		mobile = number;
	}

	public void setMusicSwitch(bool on)
	{
		musicSwitch = on;
		saveSwitch("musicSwitch", on);
	}

	public void setSoundSwitch(bool on)
	{
		soundSwitch = on;
		saveSwitch("soundSwitch", on);
	}

	public void setAutoBuySwitch(bool on)
	{
		autoBuySwitch = on;
		saveSwitch("autoBuySwitch", on);
	}

	public void setExpressionSwitch(bool on)
	{
		expressionSwitch = on;
		saveSwitch("expressionSwitch", on);
	}

	private void saveSwitch(string key, bool on)
	{
		PlayerPrefs.SetInt(key, on ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 按字段名更新玩家信息，再把改动的键通知给监听者
	/// </summary>
	public void updateProfile(Hashtable info)
	{
		foreach (DictionaryEntry entry in info)
		{
			// GetField matches only public instance fields, by exact name. Unknown keys are
			// skipped but still reach the listeners.
			FieldInfo field = GetType().GetField(entry.Key.ToString());
			if (field != null)
			{
				// ChangeType converts, for example, an int 500 into the long field coins. If a
				// value cannot convert, it throws and stops the loop; earlier fields stay updated
				// and no listener runs.
				field.SetValue(this, Convert.ChangeType(entry.Value, field.FieldType));
			}
		}
		// Iterates over a copy so listeners can unregister themselves during the call.
		foreach (Action<Hashtable> listener in new List<Action<Hashtable>>(userInfoListeners.Values))
		{
			listener(info);
		}
	}

	public ulong addOnUserInfoListener(Action<Hashtable> listener)
	{
		// The counter is incremented first, so handles start at 1.
		++handler;
		userInfoListeners.Add(handler, listener);
		return handler;
	}

	public void removeOnUserInfoListener(ulong handle)
	{
		userInfoListeners.Remove(handle);
	}
}
