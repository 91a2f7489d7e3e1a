/*
 * A singleton that opens the slot machine dialog and turns a SLOT push into typed values. The
 * first three items become reel stops, and every award entry is copied into a string-to-long
 * dictionary. Both are then handed to onEventListener. A push with no items, fewer than three
 * items, or no awards is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.garvenix.texas.ui.scene;

/// <summary>
/// 欢乐场的幸运老虎机。SLOT 推送：{"items":[3 个转轮停止位置 0..6], "awards":{"bean"|"coins": 数量}}
/// </summary>
public class SlotManager
{
    private static SlotManager m_SlotManager;

    public Action<Dictionary<string, long>, int[]> onEventListener = null;

    private SlotManager()
    {
    }

    public static SlotManager getInstance()
    {
        if (m_SlotManager == null)
        {
            m_SlotManager = new SlotManager();
        }
        return m_SlotManager;
    }

    public void show()
    {
        DialogGlobal.showSlotMachine();
    }

    public void onSlotSocketEvnet(CMDType type, string code, string msg, Hashtable data)
    {
        Util.PrintJson(data);
        // Assumes data is not null.
        ArrayList list = data["items"] as ArrayList;
        Hashtable award = data["awards"] as Hashtable;
        if (list == null || list.Count < 3 || award == null)
        {
            return;
        }
        int[] items = new int[3];
        for (int i = 0; i < 3; i++)
        {
            items[i] = Convert.ToInt32(list[i]);
        }
        Dictionary<string, long> awards = new Dictionary<string, long>();
        foreach (DictionaryEntry entry in award)
        {
            // For example, {"coins":500} becomes awards["coins"] = 500. A repeated key keeps the
            // last value.
            awards[entry.Key.ToString()] = Convert.ToInt64(entry.Value);
        }
        if (onEventListener != null)
        {
            onEventListener(awards, items);
        }
    }
}
