/*
 * A singleton that runs a card draw through SYSTEM command 19, choosing the step with the "action"
 * field: 52 starts, 53 asks for one card and 54 ends. A LOTTERY_INIT reply brings five cards and a
 * LOTTERY_NEXT reply brings one more; the cards, the hand style and the award text are kept in
 * fields. The UI asks through getInitCurCards and getNextCard. If the data is already there the
 * callback runs at once; otherwise it is stored as a one-shot listener that runs and is cleared
 * when the reply comes.
 */
using UnityEngine;
using System.Collections;
using System;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;
using System.Collections.Generic;

public class LotteryManager
{
    private static LotteryManager m_LotteryManager;

    private LotteryManager() { }

    public static LotteryManager getInstance()
    {
        if (m_LotteryManager == null)
        {
            m_LotteryManager = new LotteryManager();
        }

        return m_LotteryManager;
    }

    /// <summary>
    /// Each call advances the counter through 1, 2, 3 and back to 1, so the actions sent are 52,
    /// 53, 54, then 52 again.
    /// </summary>
    private int testIndex = 0;
    public void testSocket()
    {
        ++testIndex;
        if (testIndex == 4)
            testIndex = 1;
        Hashtable ht = new Hashtable();
        ht["action"] = 51 + testIndex;
        SocketGlobal.sendData(CMDType.SYSTEM, 19, ht);
    }

    public void startLottery()
    {
        // The award text is cleared before a new round so the previous award is not passed along
        // with the new cards.
        curAwardInfo = string.Empty;

        Hashtable ht = new Hashtable();
        ht["action"] = 52;
        SocketGlobal.sendData(CMDType.SYSTEM, 19, ht);
    }

    public void requireACard()
    {
        Hashtable ht = new Hashtable();
        ht["action"] = 53;
        SocketGlobal.sendData(CMDType.SYSTEM, 19, ht);
    }

    public void endLottery()
    {
        Hashtable ht = new Hashtable();
        ht["action"] = 54;
        SocketGlobal.sendData(CMDType.SYSTEM, 19, ht);
    }

    public void onLotterySocketEvent(CMDType type, string code, string msg, Hashtable data)
    {
        if (type != CMDType.SYSTEM)
            return;
        if (data == null)
            return;
        SystemCodes sc = Util.convertToSystemCode(code);
        if (sc == SystemCodes.LOTTERY_INIT)
        {
            if (data.ContainsKey("cards") && data.ContainsKey("res"))
            {
                ArrayList cards = data["cards"] as ArrayList;
                // Only exactly five cards replace curCards; any other count keeps the earlier
                // cards and style.
                if (cards != null && cards.Count == 5)
                {
                    curCards = new List<int>();
                    for (int i = 0; i < 5; i++)
                    {
                        curCards.Add(Convert.ToInt32(cards[i]));
                    }
                    curCardSytle = Convert.ToString(data["res"]);
                }

                // The award string is split on '|' with empty parts removed. Two parts give the
                // item name looked up for the first part followed by the second part; one part is
                // used as is, so "|5" yields "5". An empty name lookup leaves the text unchanged.
                if (data.ContainsKey("award"))
                {
                    string id = Convert.ToString(data["award"]);
                    string[] sps = id.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sps.Length == 2)
                    {
                        string tmp = FileUtil.getInstance().getItemIdName(sps[0]);
                        if (tmp != null && tmp != string.Empty)
                        {
                            curAwardInfo = tmp + sps[1];
                        }
                    }
                    else if (sps.Length == 1)
                    {
                        if (sps[0] != string.Empty)
                        {
                            curAwardInfo = sps[0];
                        }
                    }
                }
            }

            // Runs even if the cards were not valid, then is cleared, so each stored callback
            // fires at most once.
            if (onCardsListener != null)
            {
                onCardsListener(curCards, curCardSytle, curAwardInfo);
                onCardsListener = null;
            }
        }
        else if (sc == SystemCodes.LOTTERY_NEXT)
        {
            // A NEXT reply is ignored until an INIT reply has set curCards.
            if (curCards == null)
                return;
            if (data.ContainsKey("cards") && data.ContainsKey("res"))
            {
                ArrayList cards = data["cards"] as ArrayList;
                if (cards != null && cards.Count == 1)
                {
                    curCards.Add(Convert.ToInt32(cards[0]));
                    curCardSytle = Convert.ToString(data["res"]);
                }

                if (data.ContainsKey("award"))
                {
                    string id = Convert.ToString(data["award"]);
                    string[] sps = id.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sps.Length == 2)
                    {
                        string tmp = FileUtil.getInstance().getItemIdName(sps[0]);
                        if (tmp != null && tmp != string.Empty)
                        {
                            curAwardInfo = tmp + sps[1];
                        }
                    }
                    else if (sps.Length == 1)
                    {
                        if (sps[0] != string.Empty)
                        {
                            curAwardInfo = sps[0];
                        }
                    }
                }

                // Five initial cards plus one NEXT make 6, which serves the fourth-position
                // listener with curCards[5]; a second NEXT makes 7 and serves the fifth with
                // curCards[6].
                if (curCards.Count == 6 && onNext4CardsListener != null)
                {
                    onNext4CardsListener(curCards[5], curCardSytle, curAwardInfo);
                    onNext4CardsListener = null;
                }
                else if (curCards.Count == 7 && onNext5CardsListener != null)
                {
                    onNext5CardsListener(curCards[6], curCardSytle, curAwardInfo);
                    onNext5CardsListener = null;
                }
            }
        }
        else if (sc == SystemCodes.LOTTERY_AWARD)
        {
        }
    }

    List<int> curCards = null;
    string curCardSytle = null;
    string curAwardInfo = null;

    Action<List<int>, string, string> onCardsListener = null;
    public void getInitCurCards(Action<List<int>, string, string> callback)
    {
        // Answers at once when cards exist; otherwise it replaces any earlier pending callback.
        if (curCards != null)
        {
            callback(curCards, curCardSytle, curAwardInfo);
        }
        else
        {
            onCardsListener = callback;
        }
    }

    Action<int, string, string> onNext4CardsListener = null;
    Action<int, string, string> onNext5CardsListener = null;

    public enum NextCardPos
    { 
        THECARD4,
        THECARD5,
    }
    /// <summary>
    /// THECARD4 reads index 5 once six cards exist and THECARD5 reads index 6 once seven exist; any
    /// other state stores the callback for LOTTERY_NEXT to call.
    /// </summary>
    public void getNextCard(Action<int, string, string> callback, NextCardPos next)
    {
        if (next == NextCardPos.THECARD4 && curCards.Count == 6)
        {
            int card = curCards[5];
            callback(card, this.curCardSytle, curAwardInfo);
        }
        else if (next == NextCardPos.THECARD5 && curCards.Count == 7)
        {
            int card = curCards[6];
            callback(card, this.curCardSytle, curAwardInfo);
        }
        else
        {
            if (next == NextCardPos.THECARD4)
            {
                onNext4CardsListener = callback;
            }
            else
            {
                onNext5CardsListener = callback;
            }
        }
    }

    public void show()
    {
        // Cards and style are reset so getInitCurCards waits for a fresh INIT reply, and the
        // lottery music is started looping.
        curCards = null;
        curCardSytle = null;

        AudioManager.getInstance().playMusic("music/抽奖.ogg", true);

        DialogGlobal.showLotteryView();
    }

    public void hide()
    {
        AudioManager.getInstance().playCurSceneMusicDelay(1);
        
        DialogGlobal.hideLotteryView();
    }

}
