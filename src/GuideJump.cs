/*
 * Turns a JSON guide config into coin thresholds per room, then answers which room type and count
 * a player should be steered to for a given room and coin balance. The static constructor parses
 * the config once, on first use of the class, into two tables: one from "onGame" and one from
 * "beginGame". Both tables are keyed by room id as a string. checkJumpOnGame and
 * checkJumpBeginGame read these tables and return null whenever nothing applies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class GuideJump {


   /// <summary>
   /// Null when the config lacks an object under beginGame. Rooms whose config is empty or not an
   /// array are left out.
   /// </summary>
   static Dictionary<string,List<GuideItem>> m_config_begin; 
   static Dictionary<string,List<GuideItem>> m_config_onGame; 

    public GuideJump()
    {
       
    }
    /// <summary>
    /// One threshold: a player at or above coins is pointed at room_type and room_nums.
    /// </summary>
    class GuideItem{
        public long coins = 0;
        public int room_type = 0;
        public int room_nums = 0;
        public string curroom;
        public GuideItem(string curroom,long coins, int room_type,int room_nums){
            this.curroom = curroom;
            this.coins = coins;
            this.room_type = room_type;
            this.room_nums = room_nums;

        }
        public GuideItem(int curroom, long coins, int room_type, int room_nums)
        {
            this.curroom = curroom.ToString();
            this.coins = coins;
            this.room_type = room_type;
            this.room_nums = room_nums;
        }
    }

    static GuideJump(){
        init(PConfigs.getInstance().getGuideJumpConfig());
    }

    /// <summary>
    /// Each config entry is a string of the form COINS|TYPE_NUM, where COINS may end in W or w
    /// (times 10000) or in K or k (times 1000). So 5K|2_3 gives coins 5000, room_type 2 and
    /// room_nums 3, and 3w|1_1 gives coins 30000.
    /// </summary>
    private static void init(JsonData data){
        if (data != null && data.IsObject) {
            ICollection<string> keys = data.Keys;
            if (keys.Contains("onGame")) {
                JsonData onGameData = data["onGame"];
                if (onGameData.IsObject) {
                    ICollection<string> onGames = onGameData.Keys;
                    m_config_onGame = new Dictionary<string, List<GuideItem>>();
                    foreach (string onGame in onGames) {
                        JsonData onGameObj = onGameData[onGame];
                        if (onGameObj.IsObject && onGameObj.Keys.Contains("config")) {
                            JsonData config = onGameObj["config"];
                            if (config.IsArray && config.Count > 0) {
                                List<GuideItem> guideItems = new List<GuideItem>();
                                for (int i = 0; i < config.Count; i++) {
                                    string obj = (string)config[i];
                                    if (!string.IsNullOrEmpty (obj)) {
                                        // RemoveEmptyEntries drops empty pieces, so an entry
                                        // without exactly two non-empty parts is skipped silently.
                                        string[] _guide = obj.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
                                        if (_guide != null && _guide.Length == 2) {
                                            string coinStr = _guide [0];
                                            string[] coinOther = _guide [1].Split(new char[1]{'_'},StringSplitOptions.RemoveEmptyEntries);
                                            long coin_rat = 1;
                                            if(coinStr.EndsWith("W") || coinStr.EndsWith("w")){
                                                coin_rat = 10000;
                                                            coinStr = coinStr.Substring(0,coinStr.Length - 1);
                                            }else if(coinStr.EndsWith("K") || coinStr.EndsWith("k")){
                                                coin_rat = 1000;
                                                            coinStr = coinStr.Substring(0,coinStr.Length - 1);
                                            }
                                            // A non-numeric part or a missing NUM throws here. The
                                            // exception is logged and only that entry is dropped.
                                            try{
                                                long coins = Convert.ToInt64(coinStr) * coin_rat;
                                                int room_type = Convert.ToInt32(coinOther[0]);
                                                int room_num = Convert.ToInt32(coinOther[1]);
                                                Debug.Log(onGame +" coins:" + coins + " " + room_type + " " + room_num);
                                                guideItems.Add(new GuideItem(onGame,coins,room_type,room_num));
                                            }catch (Exception e){
                                                Debug.Log(e.ToString());
                                            }

                                        }

                                    }
                                }
                                // Entries keep their JSON order, and the check methods rely on
                                // that order being ascending by coins.
                                m_config_onGame.Add(onGame,guideItems);
                            }

                        }

                    }
                }
            }

            // Parsed the same way as onGame, into m_config_begin.
            if (keys.Contains("beginGame")) {
                JsonData beginGame = data["beginGame"];
                if (beginGame.IsObject) {
                    ICollection<string> beginGames = beginGame.Keys;
                    m_config_begin = new Dictionary<string, List<GuideItem>>();
                    foreach (string beginGaming in beginGames) {
                        JsonData beginGameObj = beginGame[beginGaming];
                        if (beginGameObj.IsObject && beginGameObj.Keys.Contains("config")) {
                            JsonData config = beginGameObj["config"];
                            if (config.IsArray && config.Count > 0) {
                                List<GuideItem> guideItems = new List<GuideItem>();
                                for (int i = 0; i < config.Count; i++) {
                                    string obj = (string)config[i];
                                    if (!string.IsNullOrEmpty (obj)) {
                                        string[] _guide = obj.Split(new char[1]{'|'},StringSplitOptions.RemoveEmptyEntries);
                                        if (_guide != null && _guide.Length == 2) {
                                            string coinStr = _guide [0];
                                            string[] coinOther = _guide [1].Split(new char[1]{'_'},StringSplitOptions.RemoveEmptyEntries);
                                            long coin_rat = 1;
                                            if(coinStr.EndsWith("W") || coinStr.EndsWith("w")){
                                                 coin_rat = 10000;
                                                 coinStr = coinStr.Substring(0,coinStr.Length - 1);
                                            }else if(coinStr.EndsWith("K") || coinStr.EndsWith("k")){
                                                 coin_rat = 1000;
                                                 coinStr = coinStr.Substring(0,coinStr.Length - 1);
                                            }
                                            try{
                                                long coins = Convert.ToInt64(coinStr) * coin_rat;
                                                int room_type = Convert.ToInt32(coinOther[0]);
                                                int room_num = Convert.ToInt32(coinOther[1]);
                                                Debug.Log(beginGaming +" coins:" + coins + " " + room_type + " " + room_num);
                                                guideItems.Add(new GuideItem(beginGaming,coins,room_type,room_num));
                                            }catch (Exception e){
                                                Debug.Log(e.ToString());
                                            }

                                        }

                                    }
                                }
                                m_config_begin.Add(beginGaming,guideItems);
                            }

                        }

                    }
                }
            }

        }
    }


    /// <summary>
    /// Scans the room's thresholds from last to first and returns the first one the balance
    /// reaches. With thresholds 10000→(1,1) and 50000→(2,1), a balance of 30000 skips 50000 and
    /// returns [1, 1]. A balance below 10000 returns null, as does an unknown room.
    /// </summary>
    public static int[] checkJumpOnGame(int curroom,long curCoins)
    {
        if (m_config_onGame == null) {
            return null;
        }
        // The int room id is turned into its decimal string so it matches the JSON keys.
        if (m_config_onGame.ContainsKey(curroom+"")) {
            List<GuideItem> guideItems = m_config_onGame[curroom + ""];
            //从多到少读取
            for (int i = guideItems.Count - 1; i >= 0; i--) {
                GuideItem guideItem = guideItems[i];
                if (curCoins >= guideItem.coins ) {

                    return new int[2] { guideItem.room_type, guideItem.room_nums };

                }

            }
        }
        return null;
    }



    /// <summary>
    /// Same lookup as checkJumpOnGame, but against the beginGame table.
    /// </summary>
    public static int[] checkJumpBeginGame(int curroom,long curCoins)
    {
        if (m_config_begin == null)
        {
            return null;
        }
        if (m_config_begin.ContainsKey(curroom + ""))
        {
            List<GuideItem> guideItems = m_config_begin[curroom + ""];
            //从多到少读取
            for (int i = guideItems.Count - 1; i >= 0; i--)
            {
                GuideItem guideItem = guideItems[i];
                if (curCoins >= guideItem.coins)
                {

                    return new int[2] { guideItem.room_type, guideItem.room_nums };

                }

            }
        }
        return null;
    }

}
