/*
 * Works as a pass-through scene. Awake shows a random tip or icon, and Start routes onward at once
 * based on the static m_LoadingSceneEvent, which other code sets before switching to "loading".
 * For changeroom it sends a room change request over the socket instead of changing scene.
 * handleData then moves to "table" once the server confirms this player entered, or back to "hall"
 * on an entry error. The event is reset to undefine after each routing, so a later plain load goes
 * to the hall.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.garvenix.texas.ui.scene
{
    public class LoadingScene : BaseScene
    {
        /// <summary>
        /// 从其它加载
        /// </summary>
        public enum LoadingSceneEvent
        {
            undefine,
            table,          //桌子
            hall,           //大厅
            changeroom,     //换房间
            vip,
            bonus,          //打开积分
            mall,
            rank,
            tips            
        }
        
        /// <summary>
        /// Static, so a value set in another scene survives the switch to "loading".
        /// </summary>
        public static LoadingSceneEvent m_LoadingSceneEvent = LoadingSceneEvent.undefine;

        public UnityEngine.UI.Text ui_tips1;
        public UnityEngine.UI.Text ui_tips2;
        public GameObject[] ui_tipsIcon;
        public TextAsset tips_content;
        // Use this for initialization
        void Awake()
        {
            base.Awake();

            ui_tips2.gameObject.SetActive(false);
            string tips = string.Empty;

            try
            {
                ui_tips1.gameObject.SetActive(false);
                LitJson.JsonData jvalue = LitJson.JsonMapper.ToObject(tips_content.text);
                // t falls in [0, tipCount+4). Values 0–3 show one of icons 1–4, and 4 or more
                // shows icon 0 with tip t-4. For example, with three tips t=5 shows the second
                // tip.
                int t = UnityEngine.Random.Range(0, jvalue.Count + 4);
                ui_tipsIcon[1].SetActive((t == 0));
                ui_tipsIcon[2].SetActive((t == 1));
                ui_tipsIcon[3].SetActive((t == 2));
                ui_tipsIcon[4].SetActive((t == 3));
                
                if (t >= 4)
                {
                    ui_tipsIcon[0].SetActive(true);
                    ui_tips1.text = (string)jvalue[t - 4];
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                ui_tipsIcon[0].SetActive(false);
                ui_tipsIcon[1].SetActive(false);
                ui_tipsIcon[2].SetActive(false);
                ui_tipsIcon[3].SetActive(false);
                ui_tipsIcon[4].SetActive(false);
                ui_tips2.gameObject.SetActive(false);
            }
        }

        // Use this for initialization
        void Start()
        {
            base.Start();
            onLoadingEnd();
        }

        // Update is called once per frame
        void Update()
        {
            base.Update();
        }

        public override void onTimer()
        {
            base.onTimer();
        }

        /// <summary>
        /// Returns true when the message was handled here. An ENTER_OK for another uid returns
        /// false.
        /// </summary>
        public override bool handleData(CMDType type, string code, string msg, Hashtable data)
        {
            if (type == CMDType.SYSTEM)
            {
                SystemCodes syscode = Util.convertToSystemCode(code);
                string value = LitJson.JsonMapper.ToJson(data);
                if (syscode == SystemCodes.ENTER_OK)
                {
                    //成功进入房间允许显示桌子信息
                    int id = Convert.ToInt16(data["sit"]);
                    int roomId = Convert.ToInt16(data["room"]);
                    long uid = Convert.ToInt64(data["uid"]);
                    int roomLimit = Convert.ToInt32(data["limit"]);
                    Debug.Log("*****************************");
                    Debug.Log(uid);
                    // The uid is compared as a string with the stored player uid.
                    if (uid.ToString().CompareTo(DataGlobal.player.uid) == 0)
                    {
                        DataGlobal.player.sit = id;
                        DataGlobal.player.roomID = roomId;
                        DataGlobal.player.roomType = roomLimit;
                        changeSceneAsync("table");
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (syscode == SystemCodes.ENTER_ERROR)
                {  //进桌失败
                    // Shows the server's error text and returns to the hall.
                    string errmsg = data["msg"].ToString();
                    DialogGlobal.dialogOK(errmsg, null, null);
                    changeSceneAsync("hall");  //否则，回到大厅
                    return true;
                }
            }
            else if (type == CMDType.GAME)
            {
                GameCodes code1 = Util.convertToGameCodes(code);
            }
            return false;
        }
        
        private void onLoadingEnd()
        {
            if (m_LoadingSceneEvent == LoadingSceneEvent.changeroom)
            {
                doChangeRoom();
            }
            else if (m_LoadingSceneEvent == LoadingSceneEvent.undefine)
            {
                changeSceneAsync("hall");
            }
            else
            {
                changeSceneAsync(m_LoadingSceneEvent.ToString());
            }
            m_LoadingSceneEvent = LoadingSceneEvent.undefine;
        }
        
        /// <summary>
        /// Clears the table queue and sends command 5 with "t"=32, adding "x" only when parameters
        /// were stored. Only the first element, the room type, is sent. The parameters are then
        /// cleared, so they are used once.
        /// </summary>
        private void doChangeRoom()
        {
            Debug.Log("change room");
            DataGlobal.queueTable.clear();
            System.Collections.Hashtable h = new System.Collections.Hashtable();
            h.Add("t", 32);
            if (changeRoomParams != null)
            {
                h.Add("x", changeRoomParams[0]);
                changeRoomParams = null;
            }
            com.garvenix.texas.net.SocketGlobal.Send(5, h);
        }

        /// <summary>
        /// Written by changeGameRoom and read once by doChangeRoom.
        /// </summary>
        static int[] changeRoomParams;

        /// <summary>
        /// Stores both values, marks the next load as a room change, and switches to the loading
        /// scene.
        /// </summary>
        public static void changeGameRoom(int room_type, int room_nums)
        {
            changeRoomParams = new int[2] { room_type, room_nums };
            m_LoadingSceneEvent = LoadingSceneEvent.changeroom;
            BaseScene.CurScene.changeSceneAsync("loading");
        }

        /// <summary>
        /// Ignores null arrays or arrays without exactly two elements; otherwise it acts like the
        /// two-int overload.
        /// </summary>
        public static void changeGameRoom(int[] room_params)
        {
            if (room_params != null && room_params.Length == 2)
            {
                changeRoomParams = room_params;
                m_LoadingSceneEvent = LoadingSceneEvent.changeroom;
                BaseScene.CurScene.changeSceneAsync("loading");
            }
        }
    }
}
