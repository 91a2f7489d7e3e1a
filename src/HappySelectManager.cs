/*
 * A singleton that opens and closes the quick-start room dialogs and runs the buy module. Requests
 * go out through SocketGlobal.sendData with numeric command ids, and replies come back through
 * onSocketEvent and onHappyBuySocketEvent. Those handlers update the cached lists and fire the
 * public Action listeners the UI assigns. The buy list and the history list are both cached, and
 * historyListIdToIndex maps each item id string to its position in HappyBuyHistoryList. That map
 * has to be rebuilt or extended whenever the history list is replaced or grown. Timer ticks reach
 * onTimerListener only while a dialog opened by this class is showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.scene;
using com.garvenix.texas.net;
using System;

public class HappySelectManager { 
    /// <summary>
    /// Created lazily by getInstance on the first call, with no locking.
    /// </summary>
    private static HappySelectManager m_HappySelectManager;

    /// <summary>
    /// Set by show and showOldView and cleared by hide; onTimer drops ticks while this is false.
    /// </summary>
    private bool isShowed = false;
    
    public Action onTimerListener = null;
    
    public Action<ArrayList> onSocketListener = null;

    private HappySelectManager() { 
    }

    public static HappySelectManager getInstance() {
        if(m_HappySelectManager == null) {
            m_HappySelectManager = new HappySelectManager();
        }

        return m_HappySelectManager;
    }

    /// <summary>
    /// Both show and showOldView set the same flag, and hide closes the dialog through
    /// hideHappySelectView whichever of the two opened it.
    /// </summary>
    public void show() { 
        isShowed = true;
        DialogGlobal.showHappy2View();
    }

    public void showOldView()
    {
        isShowed = true;
        DialogGlobal.showHappySelectView();
    }

    public void hide() { 
        isShowed = false;
        // Queues the current scene's music again with a delay argument of 1 and plays a return
        // sound before the dialog is hidden.
        AudioManager.getInstance().playCurSceneMusicDelay(1);
        AudioManager.getInstance().playSound("sound/返回1");
        DialogGlobal.hideHappySelectView();
    }

    /// <summary>
    /// Does nothing itself on a schedule; an outside caller drives it, and the tick reaches the
    /// listener only while the dialog is shown.
    /// </summary>
    public void onTimer() { 
        if(!isShowed) {  
            return;
        }

        if(onTimerListener != null) {   
            onTimerListener();
        }
    }


    //更新快速开始房间详情
    public void onSocketEvent(ArrayList lists) {
        // The whole list goes to onSocketListener first, then element i goes to
        // onGetRoomInfoListener[i] for i below min(list count, 3). With 5 entries only slots 0 to
        // 2 get data; with 2 entries slots 0 and 1 do. An element that is not a Hashtable arrives
        // as null.
        Util.PrintJson(lists);

        if(onSocketListener != null) { 
            onSocketListener(lists);
        }

        if (null!=lists)
        {
            for (int len = Math.Min(lists.Count, onGetRoomInfoListener.Length), i = 0; i < len; i++)
            {
                if (null != onGetRoomInfoListener[i])
                {
                    Hashtable data = lists[i] as Hashtable;
                    onGetRoomInfoListener[i](data);
                }
            }
        }
    }

    /// 更新快速开始房间详情
    public void updateHappyRoomInfo()
    {
        // Sends SYSTEM command 8 with no payload.
        SocketGlobal.sendData(CMDType.SYSTEM, 8, null);
    }



    #region 幸运推购买模块
    /// <summary>
    /// Acts only on CMDType.GAME with one of the six handled GameCodes; any other type or code is
    /// just logged.
    /// </summary>
    public void onHappyBuySocketEvent(CMDType type, string code, string msg, object data)
    {
        Util.PrintJson(data);
        GameCodes gamecodes = Util.convertToGameCodes(code);
        if (type == CMDType.GAME && gamecodes == GameCodes.HI_GET_DATA_OK)
        {
            // The received list replaces the cached buy list and is merged into history by
            // onGetHappyBuyList.
            onGetHappyBuyList(data as ArrayList);
        }
        else if (type == CMDType.GAME && gamecodes == GameCodes.HI_BUY_OK)
        {
            Util.PrintJson(data);
            Debug.Log("onHappyBuySocketEvent HI_BUY_OK:" + msg);
            onGetHappyBuyOk(data as Hashtable);
        }
        else if(type == CMDType.GAME && gamecodes == GameCodes.HI_HISTORY_OK)
        {
            onGetHappyBuyHistory(data as ArrayList);
        }
        else if(type == CMDType.GAME && gamecodes == GameCodes.HI_BUY_ERROR)
        {
            Debug.Log("onHappyBuySocketEvent HI_BUY_ERROR:" + msg);
            if(!string.IsNullOrEmpty(msg)) { 
                DialogGlobal.toast(msg, false, 3);
            }
        }
        else if (type == CMDType.GAME && gamecodes == GameCodes.HI_AWARD_OK)
        {
            Util.PrintJson(data);
            Debug.Log("onHappyBuySocketEvent HI_AWARD_OK:" + msg);

            //show payback dialog
            Hashtable info = data as Hashtable;
            // An award whose type is "prac_mono" and that has a non-empty qrcode opens
            // PayBackDialog with a fixed title and content. It then returns early, so neither the
            // toast nor the history refresh below runs.
            if(info != null && info.ContainsKey("type") && info.ContainsKey("qrcode"))
            {
                string t = Convert.ToString(info["type"]);
                string qrcode = Convert.ToString(info["qrcode"]);
                if(t == "prac_mono" && (!string.IsNullOrEmpty(qrcode)))
                {
                    //show payback dialog
                    Hashtable reqinfo = new Hashtable();
                    reqinfo["qrcode"] = qrcode;
                    reqinfo["title"] = "恭喜中奖!扫码领奖励!";
                    reqinfo["content"] = "亲爱的玩家，恭喜您夺宝成功。您可以通过扫描左边二维码，填写联系方式，我们的工作人员会在7日内通过快递发给您奖品。";
                    PayBackDialog.show(reqinfo);
                    return;
                }
            }
            
            //else normal show msg
            if (!string.IsNullOrEmpty(msg))
            {
                DialogGlobal.toast(msg, false, 3);
            }

            // For every other award, the history is requested again so the listed entries pick up
            // the new state.
            getHappyBuyHistory();
        }
        else if (type == CMDType.GAME && gamecodes == GameCodes.HI_AWARD_ERROR)
        {
            Util.PrintJson(data);
            Debug.Log("onHappyBuySocketEvent HI_AWARD_ERROR:" + msg);
            
            //else normal show msg
            if (!string.IsNullOrEmpty(msg))
            {
                DialogGlobal.toast(msg, false, 3);
            }
        }
        else
        {
            Debug.Log("onHappyBuySocketEvent :" + gamecodes + " " + msg);
            return;
        }
    }

    
    /// <summary>
    /// Sends GAME command 38 with an empty table; the HI_GET_DATA_OK reply lands in
    /// onGetHappyBuyList. The result of sendData is ignored.
    /// </summary>
    public void getHappyBuyList()
    {
        Hashtable reqinfo = new Hashtable();
        if (SocketGlobal.sendData(CMDType.GAME, 38, reqinfo))
        {
        }
    }

    ArrayList m_happyBuyList = null;
    public ArrayList HappyBuyList
    {
        get { return m_happyBuyList; }
    }
    /// <summary>
    /// After caching the list, it copies status and winner from each list entry into the history
    /// entry with the same id, found through historyListIdToIndex. Entries without an id, or whose
    /// id is not in history, are skipped. The listener gets the data even when it is null.
    /// </summary>
    private void onGetHappyBuyList(ArrayList data)
    {
        m_happyBuyList = data;
        //if get myticktnum build from history
        if(HappyBuyHistoryList != null && data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                Hashtable ht = data[i] as Hashtable;
                if (ht != null && ht.ContainsKey("id"))
                {
                    string mid = Convert.ToString(ht["id"]);
                    if(historyListIdToIndex.ContainsKey(mid))
                    {
                        int index = historyListIdToIndex[mid];
                        Hashtable htmy = HappyBuyHistoryList[index] as Hashtable;
                        htmy["status"] = ht["status"];
                        htmy["winner"] = ht["winner"];
                    }
                }
            }
        }

        if (OnGetHappyBuyListListener != null)
        {
            OnGetHappyBuyListListener(data);
        }
    }



    /// <summary>
    /// Sends GAME command 39 with the item id under "a" and the count under "c"; with nums left at
    /// its default, one is bought.
    /// </summary>
    public void buyHappyBuyItem(int aid, int nums = 1)
    {
        Debug.Log("buyHappyBuyItem:" + aid + " " + nums);
        Hashtable reqinfo = new Hashtable();
        reqinfo["a"] = aid;
        reqinfo["c"] = nums;
        if (SocketGlobal.sendData(CMDType.GAME, 39, reqinfo))
        {
        }
    }

    /// <summary>
    /// Merges a purchase result into the history. A known id reuses its entry; an unknown one is
    /// appended and its index recorded, so with 3 entries the new one gets index 3. Missing img,
    /// name or status are filled from the cached buy list (keys itemImg, itemName, status). The
    /// listener fires only for non-null info.
    /// </summary>
    public void onGetHappyBuyOk(Hashtable info)
    {
        if(info != null)
        {
            if(HappyBuyHistoryList == null)
            {
                HappyBuyHistoryList = new ArrayList();
            }

            string id = Convert.ToString(info["id"]);
            ArrayList ticketnums = info["ticket_number"] as ArrayList;

            //find is already has, merge ticket_number
            Hashtable htToBuy;
            if (historyListIdToIndex.ContainsKey(id))
            {
                int index = historyListIdToIndex[id];
                htToBuy = HappyBuyHistoryList[index] as Hashtable;
            }
            else
            {
                htToBuy = new Hashtable();
                htToBuy["id"] = id;
                HappyBuyHistoryList.Add(htToBuy);

                // This index has to equal the entry's list position, because getHistoryById and
                // the merges read the list through it.
                historyListIdToIndex[id] = HappyBuyHistoryList.Count - 1;
            }

            //maybe no getlist form server,always get
            if(!htToBuy.ContainsKey("img") || !htToBuy.ContainsKey("name")
                || !htToBuy.ContainsKey("status"))
            {
                if (m_happyBuyList != null)
                {
                    for (int i = 0; i < m_happyBuyList.Count; i++)
	                {
                        Hashtable ht = m_happyBuyList[i] as Hashtable;
                        // Buy-list entries lacking itemImg are passed over, so an item without an
                        // image never fills img, name or status here.
                        if(ht != null && ht.ContainsKey("id")
                            && ht.ContainsKey("itemImg"))
                        {
                            string mid = Convert.ToString(ht["id"]);
                            string img = Convert.ToString(ht["itemImg"]);
                            string name = Convert.ToString(ht["itemName"]);
                            string status = Convert.ToString(ht["status"]);
                            if (mid == id)
                            {
                                htToBuy["img"] = img;
                                htToBuy["name"] = name;
                                htToBuy["status"] = status;
                                break;
                            }
                        }
	                }
                }
            }


            if(!htToBuy.ContainsKey("ticket_number"))
            {
                // The first purchase stores the payload's own ArrayList. Later purchases append to
                // it, so existing [5,6] plus a new [7] becomes [5,6,7].
                htToBuy["ticket_number"] = ticketnums;
            }
            else
            {
                ArrayList lst = htToBuy["ticket_number"] as ArrayList;
                
                for (int i = 0; i < ticketnums.Count; i++)
                {
                    lst.Add(ticketnums[i]);
                }
            }
            
        }

        if (OnGetHappyBuyOkListener != null && info != null)
        {
            OnGetHappyBuyOkListener(info);
        }
    }

    /// <summary>
    /// Sends GAME command 40; the HI_HISTORY_OK reply lands in onGetHappyBuyHistory.
    /// </summary>
    public void getHappyBuyHistory()
    {
        Hashtable reqinfo = new Hashtable();
        if (SocketGlobal.sendData(CMDType.GAME, 40, reqinfo))
        {
        }
    }

    
    /// <summary>
    /// Reset on each history load, and true when any DONE entry's winner uuid equals the player's
    /// coolNum with winner status 2.
    /// </summary>
    public bool bHaveNewAward { get; protected set; }
    //has new award
    public void onGetHappyBuyHistory(ArrayList list)
    {
        ArrayList ret = new ArrayList();

        ArrayList unwined = new ArrayList();
        ArrayList winexpire = new ArrayList();

        bHaveNewAward = false;

        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
	        {
                Hashtable ht = list[i] as Hashtable;
                if(ht != null)
                {
                    string status = ht["status"] as string;
                    if(status == "DONE")
                    {
                        Hashtable winner = ht["winner"] as Hashtable;
                        if(winner != null)
                        {
                            string uuid = Convert.ToString(winner["uuid"]);
                            int s = Convert.ToInt32(winner["status"]);
                            if(uuid == DataGlobal.player.coolNum && s == 2)
                            {
                                bHaveNewAward = true;
                                ret.Add(list[i]);
                                continue;
                            }
                        }

                        winexpire.Add(list[i]);
                    }
                    else
                    {
                        unwined.Add(list[i]);
                        continue;
                    }
                }
	        }
        }

        if (unwined.Count > 0)
        {
            ret.AddRange(unwined);
        }

        if (winexpire.Count > 0)
        {
            ret.AddRange(winexpire);
        }

        list = ret;
        ret = null;
        unwined = null;
        winexpire = null;

        HappyBuyHistoryList = list;

        // The map is rebuilt after the reorder so indexes match the new positions. Ids must be
        // unique, since Dictionary.Add throws on a repeated key.
        historyListIdToIndex = new Dictionary<string, int>();
        if(list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
	        {
                Hashtable ht = list[i] as Hashtable;
                string mid = Convert.ToString(ht["id"]);
                historyListIdToIndex.Add(mid, i);
	        }
        }

        if (onGetHappyBuyHistoryListener != null)
        {
            onGetHappyBuyHistoryListener(list);
        }
    }

    /// <summary>
    /// Returns null for an id that has no entry in historyListIdToIndex.
    /// </summary>
    public Hashtable getHistoryById(string id)
    {
        if (historyListIdToIndex.ContainsKey(id))
        {
            int index = historyListIdToIndex[id];
            return HappyBuyHistoryList[index] as Hashtable;
        }
        return null;
    }

    /// <summary>
    /// Sends GAME command 41 with the item id under "a"; "d" is added only when it is non-empty.
    /// </summary>
    public void getHappyBuyItemGift(int aid, string d)
    {
        Debug.Log("getHappyBuyItemGift:" + aid + " " + d);
        Hashtable reqinfo = new Hashtable();
        reqinfo["a"] = aid;
        if (!String.IsNullOrEmpty(d))
        {
            reqinfo["d"] = d;
        }
        if (SocketGlobal.sendData(CMDType.GAME, 41, reqinfo))
        {
        }
    }

    public Action<ArrayList> OnGetHappyBuyListListener = null;
    public Action<Hashtable> OnGetHappyBuyOkListener = null;
    public Action<ArrayList> onGetHappyBuyHistoryListener = null;
    #endregion
    
    /// <summary>
    /// Stays null until the first history reply or purchase result arrives.
    /// </summary>
    public ArrayList HappyBuyHistoryList = null;
    public Dictionary<string, int> historyListIdToIndex = new Dictionary<string, int>();

    #region roominfo
    /// <summary>
    /// Three fixed slots, filled by position from onSocketEvent's list.
    /// </summary>
    public Action<Hashtable>[] onGetRoomInfoListener = new Action<Hashtable>[3];

    #endregion
}
