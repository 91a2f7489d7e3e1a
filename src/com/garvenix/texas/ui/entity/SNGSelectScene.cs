/*
 * Runs the sit-and-go room selection screen: three tournament rooms and two advert slots, each
 * room's open window ticking locally between server updates, and a second navigator with a dialog
 * to confirm entry. Start registers onTimer and onSocketEvent with SNGSelectManager, requests the
 * room list and replays any cached list. onSocketEvent fills per-room arrays (counts, lasts,
 * costs, gots) that onTimer and the selection delegates read back. Input from keys, gamepad flags,
 * clicks and touch all goes through onKeyDown. OnDestroy unhooks the manager and user-info
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;
using UnityEngine.SceneManagement;
using System;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace com.garvenix.texas.ui.entity
{
    public class SNGSelectScene :MonoBehaviour
    {
        /// <summary>
        /// Seconds of Time.fixedTime between two runs of onTimer's body.
        /// </summary>
        private const float updateInterval = 1f;
        /// <summary>
        /// Seconds between automatic room-list requests; the countdown restarts each time getList
        /// runs.
        /// </summary>
        private const float roomListUpdateInterval = 8f;


        public Navigator navigator;
        public Navigator enterNavigator;
        public SNGRoomList[] roomLists;
        public Transform dialog;
        public Transform roomList;
        public Transform loading;

        public Text costDialog;
        public Text timeDialog;
        public Transform bonusCoins1;
        public Transform bonusBattle1;
        public Transform bonusCoins2;
        public Transform bonusBattle2;
        public Text countDialog;
        public GameObject ui_rule_view;

        public Text ui_coins;
        public Text ui_batterCoins;
        private bool isLoading = true;

        /// <summary>
        /// Per-room value of the server's "time" field, set by onSocketEvent and -1 until the first
        /// list arrives. The seconds since updateTime are added to it, and the sum is subtracted
        /// from lasts scaled by 3600*1000 to tell whether a room is still open.
        /// </summary>
        private long[] counts = { -1, -1, -1, -1 };
        /// <summary>
        /// Per-room "last" field, multiplied by 3600*1000 before it is compared with counts.
        /// </summary>
        private long[] lasts= new long[4];
        /// <summary>
        /// Per-room "next" text from the server, overwritten by onSocketEvent.
        /// </summary>
        private string[] nextTime = { "00-00 00:00", "00-00 00:00", "00-00 00:00", "00-00 00:00" };
        /// <summary>
        /// Index into roomLists and the per-room arrays of the room last activated; -1 means none,
        /// which makes reloadDialogData return at once.
        /// </summary>
        private int selectIndex = -1;

        /// <summary>
        /// Request type numbers, sent as the "t" entry of each Hashtable passed to
        /// SocketGlobal.Send.
        /// </summary>
        private enum Protocols
        {
            ENTER = 0,
            LEAVE = 1,
            INFO = 2,
            PROFILE = 3,
            CHANGE_AVATAR = 4,
            CHANGE_NICK = 5,
            ENTER_ROOM = 6,
            ROOM_LIST =7,
            HAPPY_ROOM_LIST =8,
            SNG_ROOM_LIST = 9,
            SNG_ENROLL = 10,
            SNG_UNDO_ENROLL = 11
        }

        /// <summary>
        /// Reply codes, grouped as OK/ERROR pairs per request, plus push messages such as SNG_READY
        /// and SNG_BALANCE.
        /// </summary>
        private enum Codes
        {
            ENTER_OK = 2,
            ENTER_ERROR = 3,

            LEAVE_OK = 4,
            LEAVE_ERROR = 5,

            INFO_OK = 6,
            INFO_ERROR = 7 ,

            PROFILE_OK = 8,
            PROFILE_ERROR = 9,

            KICK_OK = 10,
            KICK_ERROR = 11,

            LOGINED_OK = 12,
            LOGINED_ERROR = 13,

            CHANGE_AVATAR_OK = 14,
            CHANGE_AVATAR_ERROR = 15,

            CHANGE_NICK_OK = 16,
            CHANGE_NICK_ERROR = 17,

            ONLINE_INFO = 18,
            SYSTEM_INFO = 19,
            MSG = 20,
            REFRESH = 21,

            ROOM_LIST_OK = 22,
            ROOM_LIST_ERROR = 23,

            HAPPY_ROOM_LIST_OK = 24,
            HAPPY_ROOM_LIST_ERROR = 25,

            SNG_ROOM_LIST_OK = 26,
            SNG_ROOM_LIST_ERROR = 27,

            SNG_READY = 28,

            SNG_ENROLL_OK = 29,
            SNG_ENROLL_ERROR = 30,

            SNG_UNDO_ENROLL_OK = 31,
            SNG_UNDO_ENROLL_ERROR = 32,

            SNG_BALANCE = 33,        
        }

        /// <summary>
        /// When true, onTimer returns before doing anything and before moving lastTime, so it tries
        /// again on its next call.
        /// </summary>
        private bool isEntering;
        private float lastTime=0;
        private float lastRoomListTime=0;
        /// <summary>
        /// Whole seconds of Time.fixedTime when the last room list arrived; the seconds elapsed
        /// since then are added to counts.
        /// </summary>
        private int updateTime;
        /// <summary>
        /// False until the first onSocketEvent, which resets each listed room to CLOSE before
        /// filling it.
        /// </summary>
        private bool init;
        public enum RoomState
        {
            OPEN,
            CLOSE,
            DOUBLE,
            WAIT
        }

        /// <summary>
        /// Command number passed to every SocketGlobal.Send in this class, including the static
        /// getListAll.
        /// </summary>
        private static int CMD = 4;
        private bool isShowDialog = false;

        /// <summary>
        /// Room type code of the last activated room. doEnter receives it, and when it is
        /// non-negative onTimer refreshes the dialog.
        /// </summary>
        private int selectType = -1;
        /// <summary>
        /// Set once a room list has been applied; from then on onTimer shows the room list and
        /// hides the loading panel.
        /// </summary>
        private bool isInit;
        /// <summary>
        /// Entry cost and starting chips per room, copied from the room list and handed to
        /// EnterRoomDialog.
        /// </summary>
        private long[] costs;
        private long[] gots;
        public  GameObject  ui_touch_menu;
        public  GameObject  ui_touch_cancel;
        public GameObject[] ui_touch_sures;
        public GameObject[] ui_touch_cancels;

        public Action onDestroyListener;
        /// <summary>
        /// Handle returned by addOnUserInfoListener, needed to remove that listener in OnDestroy.
        /// </summary>
        private ulong uHandler;


        /// <summary>
        /// Wires both navigators before any data arrives: the room list is hidden and loading is
        /// shown, the key map is built, and each slot gets a hover sound and an activate action. No
        /// request is sent here; Start does that once the manager listeners are in place.
        /// </summary>
        void Awake()
        {
            roomList.gameObject.SetActive(false);
            init = false;
            navigator.exitAction = delegate ()
            {
                SNGSelectManager.getInstance().hide();
            };

            enterNavigator.exitAction = delegate ()
            {
                AudioManager.getInstance().playSound("sound/取消1");
                hideDialog();
            };


            isLoading = true;
            this.loading.gameObject.SetActive(true);

            costs = new long[4];
            gots = new long[4];

            // Key map for the main navigator, keyed by slot. Rooms 0, 1 and 2 wrap left and right
            // among themselves, and up or down from any of them goes to slot 3. Slots 3 and 4 swap
            // on left and right; up or down returns to room 0 from slot 3 and to room 2 from slot
            // 4. For example, right from room 2 goes to room 0.
            Hashtable keys = new Hashtable();

            Hashtable tb;

            tb = new Hashtable();
            tb["left"] = "2";
            tb["right"] = "1";
            tb["up"] = "3";
            tb["down"] = "3";
            keys["0"] = tb;

            tb = new Hashtable();
            tb["left"] = "0";
            tb["right"] = "2";
            tb["up"] = "3";
            tb["down"] = "3";
            keys["1"] = tb;

            tb = new Hashtable();
            tb["left"] = "1";
            tb["right"] = "0";
            tb["up"] = "3";
            tb["down"] = "3";
            keys["2"] = tb;

            tb = new Hashtable();
            tb["left"] = "4";
            tb["right"] = "4";
            tb["up"] = "0";
            tb["down"] = "0";
            keys["3"] = tb;

            tb = new Hashtable();
            tb["left"] = "3";
            tb["right"] = "3";
            tb["up"] = "2";
            tb["down"] = "2";
            keys["4"] = tb;

            KeyMap keyMap = new KeyMap(keys);
            navigator.setKeyMap(keyMap);

            // Six delegate slots for the main navigator, though the key map names five positions;
            // the confirm navigator has a single slot.
            navigator.initDelegates(6);
            enterNavigator.initDelegates(1);

            for (int i = 0; i < 6; i++)
            {
                int index = i;
                navigator.setNavigatorHover(index, delegate ()
                {
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                });
            }

            for (int i = 0; i < 1; i++)
            {
                int index = i;

                enterNavigator.setNavigatorHover(index, delegate ()
                {
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                });
            }


            // Room type codes by slot; only the first three are bound to selectable rooms, here
            // and in onTimer.
            int[] types = { 401, 402, 403, 404 };

            for (int i = 0; i < 3; i++)
            {
                int index =i;
                int type = types[index];

                // Once loading is over, activating a room records selectType and selectIndex,
                // recomputes the room's remaining window as onTimer does, and refreshes the dialog
                // only if that value is non-negative. Example: lasts 2, counts 5,000,000 and 10 s
                // since updateTime give 7,200,000 - 5,010,000 = 2,190,000, so the dialog is
                // refreshed.
                navigator.setNavigatorActive(i, delegate ()
                {
                    if (!isLoading)
                    {
                        AudioManager.getInstance().playSound("sound/确认1");
                        long count = counts[index] + System.Convert.ToInt64(Time.fixedTime - updateTime) * 1000;
                        long time = lasts[index] * 3600 * 1000;

                        time = time - count;
                        selectType = type;
                        selectIndex = index;

                        if (time >= 0)
                        {
                            Debug.Log(selectType);
                            reloadDialogData();
                        }
                    }
                });

                // Runs on each of the three passes; the dialog starts hidden.
                if (dialog != null)
                {
                    dialog.gameObject.SetActive(false);
                }
            }

            // Slots 3 and 4 forward activation to the AdvertItem on the matching ButtonSwap.
            navigator.setNavigatorActive(3, delegate ()
            {
                ButtonSwap swap = navigator.singleSelect.list[3];
                swap.gameObject.GetComponent<AdvertItem>().OnClick();
            });

            navigator.setNavigatorActive(4, delegate ()
            {
                ButtonSwap swap = navigator.singleSelect.list[4];
                swap.gameObject.GetComponent<AdvertItem>().OnClick();
            });

            // A click first moves the navigator to the clicked slot if it is not already selected,
            // then replays Return. Mouse and touch therefore share the keyboard activation path,
            // including the rule-view handling in onKeyDown.
            for (int i = 0; i < navigator.singleSelect.list.Length; i++)
            {
                ButtonSwap swap = navigator.singleSelect.list[i];
                int index = i;
                EventTriggerListener.Get(swap.gameObject).onClick = delegate (GameObject o)
                {
  
                    if (index != navigator.getSelectIndex())
                    {
                        navigator.switchSub(index, false);
                    }
                    this.onKeyDown(KeyCode.Return);
                };
            }

            // Confirm action of the dialog. Unlike slot activation, it needs at least 600000
            // remaining in the same scaled unit, and it does nothing when the player already has a
            // positive SNGRoomID.
            enterNavigator.setNavigatorActive(0, delegate ()
            {
                Debug.Log("enter:" + 0);

                if (!isLoading)
                {
                    int index = selectIndex;

                    AudioManager.getInstance().playSound("sound/确认1");

                    long count = counts[index] + System.Convert.ToInt64(Time.fixedTime - updateTime) * 1000;
                    long time = lasts[selectIndex] * 3600 * 1000;

                    time = time - count;

                    if (time >=600000)
                    {
                        Debug.Log(DataGlobal.player.SNGRoomType + " " + types[selectIndex]);
                        if (DataGlobal.player.SNGRoomID <= 0)
                        {
                            // Slot 0, and any index other than 1 or 2, maps to SNG01.
                            EnterRoomDialog.GameType gameType = EnterRoomDialog.GameType.SNG01;

                            if (selectIndex == 1)
                            {
                                gameType = EnterRoomDialog.GameType.SNG02;
                            }
                            else if (selectIndex == 2)
                            {
                                gameType = EnterRoomDialog.GameType.SNG03;
                            }

                            // The callback treats any reply whose name is not "cancel" as
                            // acceptance and enters with the returned ratio as the bet;
                            // Convert.ToInt16 throws if the ratio is outside the short range.
                            EnterRoomDialog.show(gameType, costs[selectIndex], gots[selectIndex], false, delegate (Hashtable hs)
                            {
                                String s = hs["name"].ToString();

                                if (s.CompareTo("cancel") != 0)
                                {
                                    string gameCode = hs["type"].ToString();
                                    int bet = Convert.ToInt16(hs["ratio"]);

                                    doEnter(selectType, bet);
                                }
                            });
                        }
                    }
                }
            });

          
        }

        /// <summary>
        /// Copies the selected room's bonus and cost labels into the shared dialog and hides each
        /// bonus badge whose source is null. It reads the SNGRoomList at selectIndex, so it shows
        /// real values only after onSocketEvent has filled that view.
        /// </summary>
        void reloadDialogData()
        {
            if (selectIndex < 0)
            {
                return;
            }

            SNGRoomList view = roomLists[selectIndex];

            if (view != null)
            {
                if (view.bonusCoins1 != null)
                {
                    bonusCoins1.gameObject.SetActive(true);
                    bonusCoins1.FindChild("Text").GetComponent<Text>().text = view.bonusCoins1.text;
                }
                else
                {
                    bonusCoins1.gameObject.SetActive(false);
                }

                if (view.bonusCoins2 != null)
                {
                    bonusCoins2.gameObject.SetActive(true);
                    bonusCoins2.FindChild("Text").GetComponent<Text>().text = view.bonusCoins2;
                }
                else
                {
                    bonusCoins2.gameObject.SetActive(false);
                }

                if (view.bonusBattle1 != null)
                {
                    bonusBattle1.gameObject.SetActive(true);
                    bonusBattle1.FindChild("Text").GetComponent<Text>().text = view.bonusBattle1.text;
                }
                else
                {
                    bonusBattle1.gameObject.SetActive(false);
                }

                if (view.bonusBattle2 != null)
                {
                    bonusBattle2.gameObject.SetActive(true);
                    bonusBattle2.FindChild("Text").GetComponent<Text>().text = view.bonusBattle2;
                }
                else
                {
                    bonusBattle2.gameObject.SetActive(false);
                }

                // The dialog's cost text is left unchanged when the room has no cost label.
                if (view.cost != null)
                {
                    costDialog.text = view.cost.text;
                }
            }
        }

        /// <summary>
        /// Invoked through SNGSelectManager.onTimerListener; its body runs at most once per
        /// updateInterval of Time.fixedTime.
        /// </summary>
        public void onTimer()
        {
            if (Time.fixedTime >= lastTime + updateInterval)
            {
                if (isEntering)
                    return;
         

                if (!isLoading)
                {
                    int[] types = { 401, 402, 403, 404 };

                    // Each room's remaining window is the scaled lasts minus counts, with counts
                    // advanced by the seconds since updateTime, so the state ages between list
                    // replies. A non-negative value means WAIT when the player's SNGRoomType
                    // equals the room's code and OPEN otherwise; a negative value means CLOSE.
                    for (int i = 0; i < 3; i++)
                    {
                        long last = this.counts[i] + System.Convert.ToInt64(Time.fixedTime - updateTime) * 1000;
                        SNGRoomList view = roomLists[i];
                        SNGRoomList viewTimer = roomLists[i];
                        long time = lasts[i] * 3600 * 1000;

                        time = time - last;
                        if (time >= 0)
                        {
                            if (DataGlobal.player.SNGRoomType == types[i])
                            {
                                setRoomIcon(i, SNGSelectScene.RoomState.WAIT);
                            }
                            else
                            {
                                setRoomIcon(i, SNGSelectScene.RoomState.OPEN);
                            }
                            if (DataGlobal.player.SNGRoomType == types[i])
                            {
                                setRoomState(i, SNGSelectScene.RoomState.WAIT);
                            }
                            else
                            {
                                setRoomState(i, SNGSelectScene.RoomState.OPEN);
                            }
                        }
                        else
                        {
                            setRoomIcon(i, SNGSelectScene.RoomState.CLOSE);
                            setRoomState(i, SNGSelectScene.RoomState.CLOSE);
                        }
                    }

                    {
                        if (selectType >= 0)
                        {
                            reloadDialogData();
                        }
                    }

                    // The loading panel stays on screen until the first list has been applied.
                    if (isInit)
                    {
                        roomList.gameObject.SetActive(true);
                        loading.gameObject.SetActive(false);
                    }
                }
                lastTime = Time.fixedTime;

                // lastRoomListTime stays zero until getList first runs, so automatic refreshes
                // begin after Start's first request and then repeat every roomListUpdateInterval.
                if (lastRoomListTime > 0&& Time.fixedTime >= lastRoomListTime + roomListUpdateInterval)
                {
                    getList();
                }
            }
        }

        /// <summary>
        /// Applies a room-list reply: entry i of lists fills roomLists[i] and slot i of every
        /// per-room array. The server's order must therefore match the scene's room order, and
        /// lists must not be longer than roomLists or the four-slot arrays. updateTime is stamped
        /// first so that onTimer measures elapsed time from this reply.
        /// </summary>
        public void onSocketEvent(ArrayList lists)
        {
            updateTime = System.Convert.ToInt32(Time.fixedTime);

            for (int i = 0; i < lists.Count; i++)
            {
                Hashtable data = lists[i] as Hashtable;

                SNGRoomList view = roomLists[i];
                if (!init)
                {
                    setRoomState(i, SNGSelectScene.RoomState.CLOSE);
                    setRoomIcon(i, SNGSelectScene.RoomState.CLOSE);
                }
                long time = System.Convert.ToInt64(data["time"]);
                long last = System.Convert.ToInt64(data["last"]);
                int count = System.Convert.ToInt32(data["queueCurrent"]);
                int maxCount = System.Convert.ToInt32(data["queueMax"]);
                int cost = System.Convert.ToInt32(data["cost"]);
                int chips = System.Convert.ToInt32(data["chips"]);
                costs[i] = cost;
                gots[i] = chips;
                string formatCost = Util.formatChips(cost);
                Hashtable bonus1 = data["bonus1"] as Hashtable;
                Hashtable bonus2 = data["bonus2"] as Hashtable;

                // A bonus value of zero or less becomes null, and reloadDialogData uses that null
                // to hide the matching badge.
                int b1 =System.Convert.ToInt32( bonus1["battle"]);
                int b2 = System.Convert.ToInt32(bonus2["battle"]);
                int c1 = System.Convert.ToInt32(bonus1["coins"]);
                int c2 = System.Convert.ToInt32(bonus2["coins"]);

                view.bonusCoins1.text = c1 >0 ? Util.formatChips( c1) : null ;
                view.bonusCoins2 = c2 > 0 ? Util.formatChips(c2) : null;
                view.bonusBattle1.text = b1 > 0 ? b1.ToString() : null;
                view.bonusBattle2 =b2>0 ? b2.ToString() : null;
                // A zero cost shows a fixed label instead of a formatted amount.
                view.cost.text = cost == 0 ? "免费": formatCost;
                view.count.text = "在线人数："+data["nums"].ToString();
                counts[i] = time;
                lasts[i] = last;
                nextTime[i] = data["next"].ToString();
            }
            // Clearing isLoading enables navigation and room activation; isInit lets onTimer swap
            // the loading panel for the room list.
            init = true;
            isLoading = false;
            isInit = true;
        }

        /// <summary>
        /// Routes one key in priority order. F6 opens the rule view. While the rule view is open,
        /// only Return or Escape act, and both close it. Otherwise the navigator takes the key if
        /// it exists, is active and loading has finished. If none of these apply, Escape runs the
        /// navigator's exit action.
        /// </summary>
        public void onKeyDown(KeyCode keyCode)
        {
            if (keyCode == KeyCode.F6)
            {
                if (ui_rule_view != null && !ui_rule_view.activeSelf)
                {
                    ui_rule_view.SetActive(true);
                }
            }
            else if (ui_rule_view != null && ui_rule_view.activeSelf)
            {
                if (keyCode == KeyCode.Return || keyCode == KeyCode.Escape)
                {
                    ui_rule_view.SetActive(false);
                }
            }
            else

            if (navigator != null && !isLoading && navigator.gameObject.activeSelf)
            {
                navigator.navigate(keyCode);
            }
            else

            if (keyCode == KeyCode.Escape)
            {
                navigator.exitAction();
            }
        }

        /// <summary>
        /// Polls the gamepad and keyboard flags and forwards at most one key per call, checked in
        /// the order shown; a right mouse click with fewer than two touches counts as Back.
        /// </summary>
        public void handleKey()
        {
            #region 处理手柄按键

            if (Keyboard.isKeyDownBack || ((Input.GetMouseButtonDown(1)) && Input.touchCount<2))
            {
                onKeyDown(KeyCode.Escape);
            }
            else
            if (Keyboard.isKeyDownMenu)
            {
                onKeyDown(KeyCode.F6);
            }
            else
            if (Keyboard.isKeyDownLeft)
            {
                onKeyDown(KeyCode.LeftArrow);
            }
            else
            if (Keyboard.isKeyDownRight)
            {
                onKeyDown(KeyCode.RightArrow);
            }
            else
            if (Keyboard.isKeyDownUp)
            {
                onKeyDown(KeyCode.UpArrow);
            }
            else
            if (Keyboard.isKeyDownDown)
            {
                onKeyDown(KeyCode.DownArrow);
            }
            else
            if (Keyboard.isKeyDownEnter)
            {
                onKeyDown(KeyCode.Return);
            }

            #endregion
        }

        /// <summary>
        /// Detaches from the user-info source and the manager so neither calls into this destroyed
        /// object, then calls onDestroyListener if one is set.
        /// </summary>
        void OnDestroy()
        {
            DataGlobal.player.removeOnUserInfoListener(uHandler);
            SNGSelectManager.getInstance().onTimerListener = null;
            SNGSelectManager.getInstance().onSocketListener = null;

            if (onDestroyListener != null)
            {
                onDestroyListener();
            }
        }

        // Use this for initialization
        void Start()
        {
            // Listeners are registered before the request so its reply reaches onSocketEvent. The
            // cached DataGlobal.sngDataList, when present, is applied at once so rooms show before
            // the reply arrives.
            SNGSelectManager.getInstance().onTimerListener = onTimer;
            SNGSelectManager.getInstance().onSocketListener = onSocketEvent;
            getList();

            if (DataGlobal.sngDataList != null)
            {
                onSocketEvent(DataGlobal.sngDataList);
            }

            if(ui_rule_view!=null)ui_rule_view.SetActive(false);
            if (ui_batterCoins != null) ui_batterCoins.text = Util.formatChips(DataGlobal.player.battleCoins);
            if (ui_coins != null) ui_coins.text = Util.formatChips(DataGlobal.player.coins);

            // The handle is kept so OnDestroy can unregister this listener.
            uHandler = DataGlobal.player.addOnUserInfoListener(onUserInfoUpdated);
         
            #region 触摸支持

            // Touch buttons feed the same onKeyDown path: the menu button maps to F6, cancel
            // buttons to Escape and confirm buttons to Return; null entries are skipped.
            if (ui_touch_menu != null)
            {
                EventTriggerListener.Get(ui_touch_menu).onClick = delegate (GameObject o)
                {
                    this.onKeyDown(KeyCode.F6);
                };
            }

            if (ui_touch_cancel != null)
            {
                EventTriggerListener.Get(ui_touch_cancel).onClick = delegate (GameObject o)
                {
                    this.onKeyDown(KeyCode.Escape);
                };
            }

            if(ui_touch_sures!=null)
            {
                for (int i=0;i<ui_touch_sures.Length;i++)
                {
                    if (ui_touch_sures[i] != null)
                    {
                        EventTriggerListener.Get(ui_touch_sures[i]).onClick = delegate (GameObject o)
                        {
                            this.onKeyDown(KeyCode.Return);
                        };
                    }
                }
            }

            if (ui_touch_cancels != null)
            {
                for (int i = 0; i < ui_touch_cancels.Length; i++)
                {
                    if (ui_touch_cancels[i] != null)
                    {
                        EventTriggerListener.Get(ui_touch_cancels[i]).onClick = delegate (GameObject o)
                        {
                            this.onKeyDown(KeyCode.Escape);
                        };
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Refreshes only the balance labels whose keys appear in the update.
        /// </summary>
        private void onUserInfoUpdated(Hashtable data)
        {
            if (data.ContainsKey("battleCoins"))
            {
                ui_batterCoins.text = Util.formatChips(DataGlobal.player.battleCoins);
            }

            if (data.ContainsKey("coins"))
            {
                ui_coins.text = Util.formatChips(DataGlobal.player.coins);
            }
        }

        // Update is called once per frame
        void Update()
        {
        }

        /// <summary>
        /// Locks key events on the current scene, clears DataGlobal.queueTable and sends ENTER_ROOM
        /// with the room type as x and the bet as b.
        /// </summary>
        void doEnter(int type,int bet=1)
        {
            BaseScene.CurScene.keyEventLock = true;
            Debug.Log("Do Enter");
            DataGlobal.queueTable.clear();
            Hashtable param = new Hashtable();
            param.Add("t", (int)SNGSelectScene.Protocols.ENTER_ROOM);
            param.Add("c", 0);
            param.Add("x", type);
            param.Add("b", bet);
            SocketGlobal.Send(CMD, param);
        }

        void doEnroll(int type)
        {
            Debug.Log("Do Enroll");
            Hashtable param = new Hashtable();
            param.Add("t", (int)SNGSelectScene.Protocols.SNG_ENROLL);
            param.Add("x", type);
            SocketGlobal.Send(CMD, param);
            hideDialog();
        }

        /// <summary>
        /// Sends SNG_UNDO_ENROLL without a room type and clears the player's SNG room id and type
        /// locally at once, without waiting for a reply.
        /// </summary>
        void unDoEnroll(int type)
        {
            Debug.Log("Do Enroll");
            Hashtable param = new Hashtable();
            param.Add("t", (int)SNGSelectScene.Protocols.SNG_UNDO_ENROLL);
            SocketGlobal.Send(CMD, param);
            DataGlobal.player.SNGRoomID = -1;
            DataGlobal.player.SNGRoomType = -1;
            hideDialog();
        }

        /// <summary>
        /// Static form of getList: it sends the same request but leaves lastRoomListTime unchanged,
        /// so it does not restart the refresh countdown.
        /// </summary>
        public static void getListAll()
        {
            Hashtable param = new Hashtable();
            param.Add("t", (int)SNGSelectScene.Protocols.SNG_ROOM_LIST);
            SocketGlobal.Send(CMD, param);
        }


        /// <summary>
        /// Stamping lastRoomListTime starts the automatic refresh in onTimer and also pushes the
        /// next refresh back by roomListUpdateInterval.
        /// </summary>
        public void getList()
        {
            lastRoomListTime =Time.fixedTime;
            Hashtable param = new Hashtable();
            param.Add("t", (int)SNGSelectScene.Protocols.SNG_ROOM_LIST);
            SocketGlobal.Send(CMD, param);
        }

        /// <summary>
        /// Shows the confirm dialog. Entries 1 and 2 of its key map are allowed only when isDouble
        /// is true, and entry 5 is always banned.
        /// </summary>
        void showDialog(bool isDouble)
        {
            dialog.gameObject.SetActive(true);

            enterNavigator.gameObject.SetActive(true);

            if (isDouble)
            {
                enterNavigator.keyMap.deBan(1);
                enterNavigator.keyMap.deBan(2);
            }
            else
            {
                enterNavigator.keyMap.ban(1);
                enterNavigator.keyMap.ban(2);
            }
            enterNavigator.keyMap.ban(5);
            isShowDialog = true;
        }

        /// <summary>
        /// Clears the flag and moves the confirm navigator back to its parent.
        /// </summary>
        void hideDialog()
        {
            isShowDialog = false;
            enterNavigator.goParent();
        }

        void setRoomIcon(int index, RoomState state)
        {
            SNGRoomList view = roomLists[index];

            switch (state)
            {
                case RoomState.OPEN:
                    {
                        break;
                    }
                case RoomState.CLOSE:
                    {
                        break;
                    }
                case RoomState.WAIT:
                    {
                        break;
                    }
            }
        }

        void setRoomState(int index, RoomState state)
        {
            SNGRoomList view = roomLists[index];
        }
    }
}
