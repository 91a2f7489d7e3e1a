/*
 * LeisureRoom holds one room's settings read from a server Hashtable. LeisureManager is a
 * singleton that requests the room list, parses its room6 and room9 arrays into two lists of
 * LeisureRoom, and passes both to every registered refresh listener. A second listener set for
 * user info is fired whenever dispatchUser is called. Listeners are stored under increasing ulong
 * handles, which callers keep so they can remove them later.
 */
using UnityEngine;
using System.Collections;
using com.garvenix.texas.ui.scene;
using System;
using com.garvenix.texas.net;
using System.Collections.Generic;
using com.garvenix.texas.ui.entity;

public class LeisureRoom
{
    public int type;
    public int count;
    public long bet;
    public long min;
    public long limit;
    public string name;
    private LeisureRoom() { }
    public LeisureRoom(int type, int count, long bet, long min, long limit, string name)
    {
        this.type = type;
        this.count = count;
        this.bet = bet;
        this.min = min;
        this.limit = limit;
        this.name = name;
    }
    /// <summary>
    /// A missing numeric key converts to 0 and a missing roomName to an empty string; the name is
    /// read from "roomName", not "name".
    /// </summary>
    public LeisureRoom(Hashtable data)
    {
        this.type = Convert.ToInt32(data["type"]);
        count = Convert.ToInt32(data["count"]);
        bet = Convert.ToInt64(data["bet"]);
        min = Convert.ToInt64(data["min"]);
        limit = Convert.ToInt64(data["limit"]);
        this.name = Convert.ToString(data["roomName"]);
    }
    public override string ToString()
    {
        // Builds "field=value " pairs from the public fields by reflection, ending with a trailing
        // space.
        System.Reflection.FieldInfo[] fields = this.GetType().GetFields();
        string str = string.Empty;
        for (int i = 0; i < fields.Length; i++)
        {
            str += fields[i].Name + "=" + fields[i].GetValue(this) + " ";
        }
        return str;
    }
}
public class LeisureManager
{
    private static LeisureManager m_LeisureManager;
    public List<LeisureRoom> roomList6;
    public List<LeisureRoom> roomList9;
    /// <summary>
    /// Separate counters for the two listener sets, each pre-incremented, so the first handle
    /// returned is 1 and no handle is reused.
    /// </summary>
    private ulong handler = 0;
    private ulong userHandler = 0;
    private Dictionary<ulong, Action<List<LeisureRoom>, List<LeisureRoom>>> handleFuncs = new Dictionary<ulong, Action<List<LeisureRoom>, List<LeisureRoom>>>();
    private Dictionary<ulong, Action> handleUserFuncs = new Dictionary<ulong, Action>();
    /// <summary>
    /// The constructor is public, so other instances can exist beside the one getInstance returns.
    /// </summary>
    public LeisureManager() { }
    public static LeisureManager getInstance()
    {
        if(m_LeisureManager == null)
        {
            m_LeisureManager = new LeisureManager();
        }
        return m_LeisureManager;
    }
    public void show(bool flg = true) { DialogGlobal.showLeisureSelectView(flg); }
    public void hide()
    {
        AudioManager.getInstance().playCurSceneMusicDelay(1);
        DialogGlobal.hideLeisureSelectView();
    }

    /// <summary>
    /// Records hall index 2 and clears the queue table before sending SYSTEM command 6 with n =
    /// count, x = type and q = 1.
    /// </summary>
    public void sendEnterRom(int count, int type)
    {
        DataGlobal.lastHallIndex = 2;
        DataGlobal.queueTable.clear();
        Hashtable ht = new Hashtable();
        ht.Add("n", count);
        ht.Add("x", type);
        ht.Add("q", 1);
        SocketGlobal.sendData(CMDType.SYSTEM, 6, ht);
    }
    public void refurbishData()
    {
        Hashtable ht = new Hashtable();
        SocketGlobal.sendData(CMDType.SYSTEM, 7, ht);
    }
    public ulong addRefurbishListner(Action<List<LeisureRoom>, List<LeisureRoom>> listener)
    {
        ++handler;
        handleFuncs.Add(handler,listener);
        return handler;
    }
    public void removeRefurbishListner(ulong handle)
    {
        if (handleFuncs.ContainsKey(handle))
            handleFuncs.Remove(handle);
    }
    /// <summary>
    /// Anything other than SYSTEM with ROOM_LIST_OK is ignored. Each key present replaces its list,
    /// while an absent key leaves the earlier list, or null, in place. Listeners are dispatched
    /// after every accepted reply.
    /// </summary>
    public void onRefurbishData(CMDType type, SystemCodes code, string msg, Hashtable data)
    {
        if (type != CMDType.SYSTEM || code != SystemCodes.ROOM_LIST_OK)
            return;
        if (data.ContainsKey("room6"))
        {
            roomList6 = new List<LeisureRoom>();
            ArrayList datas = data["room6"] as ArrayList;
            for (int i = 0; i < datas.Count; i++)
            {
                Hashtable ht = datas[i] as Hashtable;
                roomList6.Add(new LeisureRoom(ht));
            }
        }
        if (data.ContainsKey("room9"))
        {
            roomList9 = new List<LeisureRoom>();
            ArrayList datas = data["room9"] as ArrayList;
            for (int i = 0; i < datas.Count; i++)
            {
                Hashtable ht = datas[i] as Hashtable;
                roomList9.Add(new LeisureRoom(ht));
            }
        }

        dispatchEvent(roomList6, roomList9);

    }
    private void dispatchEvent(List<LeisureRoom> list6, List<LeisureRoom> list9)
    {
        foreach (var item in handleFuncs.Values)
            item(list6, list9);
    }

    public ulong addUserInfoListener(Action listener)
    {
        ++userHandler;
        handleUserFuncs.Add(userHandler, listener);
        return userHandler;
    }
    public void removeUserInfoListener(ulong hand)
    {
        if (handleUserFuncs.ContainsKey(hand))
            handleUserFuncs.Remove(hand);
    }
    public void dispatchUser()
    {
        foreach (var item in handleUserFuncs.Values)
        {
            item();
        }
    }
}
