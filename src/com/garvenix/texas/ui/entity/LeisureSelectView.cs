/*
 * Runs a lobby panel for picking a room: it slides in, then lets the player move a cursor over a
 * grid of buttons that are grouped in rows of four. Row 0 holds advert items, row 1 holds rooms
 * from the nine-seat list and row 2 holds rooms from the six-seat list. Keys, touch swipes, mouse
 * drags and taps are all turned into KeyCodes and passed to onKeyDown, which forwards them to the
 * Navigator only after afterStart has set bShowed. Room and user data come from LeisureManager
 * listeners, which are registered in Start, re-polled every REF_TIME seconds and removed in
 * OnDestroy.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.ui.entity
{
    public class LeisureSelectView : MonoBehaviour
    {
        public Navigator navigator;
        public ButtonSwap[] ui_left_bs;
        public Transform ui_up_icon, ui_down_icon;
        public Text ui_coins, ui_bonus;
        public Transform ui_list_pannel;

        /// <summary>
        /// When true, Start slides the panel in from 730 units above and calls afterStart once the
        /// tween ends; when false, afterStart runs after a fixed 0.65 second delay.
        /// </summary>
        public bool bShowWithAction = true;
        /// <summary>
        /// World-space vertical distance between row 1 and row 2, and the panel's starting world y;
        /// both stay 0 until afterStart measures them, and updatePannel treats originPosY == 0 as
        /// "not measured yet".
        /// </summary>
        private float pannel_dy = 0f;
        private float originPosY = 0f;

        /// <summary>
        /// Handles returned by LeisureManager when the listeners are added in Start; OnDestroy
        /// needs them to remove the same listeners.
        /// </summary>
        private ulong handler, handlerUser;

        /// <summary>
        /// Interval in seconds between repeated refurbishData calls.
        /// </summary>
        private static int REF_TIME = 10;
        public GameObject ui_touch_menu, ui_touch_cancel;

        private void refurbishData()
        {
            LeisureManager.getInstance().refurbishData();
        }

        /// <summary>
        /// Removes both LeisureManager listeners so the manager stops calling into this view after
        /// it is gone, then notifies onDestroyListener if one was set.
        /// </summary>
        private void OnDestroy()
        {
            LeisureManager.getInstance().removeRefurbishListner(handler);
            LeisureManager.getInstance().removeUserInfoListener(handlerUser);

            if(onDestroyListener != null)
            {
                onDestroyListener();
            }
        }

        void Start()
        {
            if (bShowWithAction)
            {
                //位置发生改变，重新计算
                this.transform.localPosition += new Vector3(0f, 730, 0f);
                this.transform.DOLocalMove(Vector3.zero, 0.6f)
                    .SetEase(Ease.OutQuint)
                    .OnComplete(() => { this.afterStart(); });
            }
            else
            {
                // Invoke looks the method up by name, so renaming afterStart would silently stop
                // bShowed from ever becoming true and every key would be ignored.
                this.Invoke("afterStart", 0.65f);
            }

            initNavigator();
            this.initRoomInfo(LeisureManager.getInstance().roomList6, LeisureManager.getInstance().roomList9);

            // Starts the two arrow icons bobbing in opposite directions, because one begins moving
            // down and the other up.
            _MoveDown(ui_up_icon);
            _MoveUp(ui_down_icon);

            this.updateUserInfo();

            handler = LeisureManager.getInstance().addRefurbishListner(initRoomInfo);
            handlerUser = LeisureManager.getInstance().addUserInfoListener(this.updateUserInfo);

            // Polls once right away, then every REF_TIME seconds; fresh data comes back through
            // the initRoomInfo listener registered above.
            this.refurbishData();
            this.InvokeRepeating("refurbishData", REF_TIME, REF_TIME);

            // The row of the default cursor picks the highlighted left button, at row - 1; e.g.
            // defaultCursor 9 gives row 2, so ui_left_bs[1] is active at scale 1 and the others
            // are shrunk to 0.8. A cursor in row 0 leaves no left button active.
            int index = navigator.defaultCursor;
            int pos = index / 4;
            for (int i = 0; i < ui_left_bs.Length; i++)
            {
                float scale = i == pos - 1 ? 1f : 0.8f;
                ui_left_bs[i].transform.localScale = new Vector3(scale, scale, scale);
                if (i == pos - 1)
                {
                    ui_left_bs[i].active();
                }
                else
                {
                    ui_left_bs[i].deactive();
                }
            }

            // The optional on-screen buttons and the arrow icons reuse the keyboard path, so they
            // are also ignored until bShowed is true.
            if(ui_touch_menu != null)
            {
                EventTriggerListener.Get(ui_touch_menu).onClick = (obj) => {
                    onKeyDown(KeyCode.Menu);
                };
            }

            if(ui_touch_cancel != null)
            {
                EventTriggerListener.Get(ui_touch_cancel).onClick = (obj) => {
                    onKeyDown(KeyCode.Escape);
                };
            }

            EventTriggerListener.Get(this.ui_up_icon.gameObject).onClick = (obj) => {
                onKeyDown(KeyCode.UpArrow);
            };

            EventTriggerListener.Get(this.ui_down_icon.gameObject).onClick = (obj) => {
                onKeyDown(KeyCode.DownArrow);
            };
        }

        /// <summary>
        /// Opens input by setting bShowed, then measures the row spacing from list items 4 and 8
        /// (the first item of rows 1 and 2). It must run after the slide-in, because positions
        /// taken mid-tween would be off.
        /// </summary>
        void afterStart()
        {
            this.bShowed = true;

            var list = this.navigator.singleSelect.list;
            var dy = list[4].gameObject.transform.position.y - list[8].gameObject.transform.position.y;
            this.pannel_dy = dy;
            this.originPosY = ui_list_pannel.position.y;
        }

        /// <summary>
        /// Pointer y at the start of the current press, and whether this press may still fire a
        /// swipe; bActioned is cleared after one swipe so a long drag triggers only once.
        /// </summary>
        float start_mouse_posY;
        bool bActioned = false;
        /// <summary>
        /// Turns vertical drags into arrow keys. The first touch is used when any touch exists; the
        /// mouse is checked only when there are no touches.
        /// </summary>
        void Update()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if (touch.phase == TouchPhase.Began)
                {
                    this.start_mouse_posY = touch.position.y;
                    this.bActioned = true;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    if (bActioned)
                    {
                        var dy = touch.position.y - start_mouse_posY;
                        // Moving more than 5 pixels sets EventTriggerListener.unactionLock, and
                        // releasing clears it again.
                        if (dy > 5f || dy < -5f)
                        {
                            EventTriggerListener.unactionLock = true;
                        }
                        // Screen y grows upward, so a positive dy is an upward drag. It needs more
                        // than a quarter of the screen height, integer-divided, e.g. 270 pixels on
                        // a 1080 screen. Up is only sent from row 2 (index >= 8), while a downward
                        // drag always sends DownArrow.
                        if (dy > Screen.height / 4)
                        {
                            bActioned = false;

                            if (this.navigator.getSelectIndex() >= 8)
                            {
                                this.onKeyDown(KeyCode.UpArrow);
                            }
                        }
                        else if (dy < -Screen.height / 4)
                        {
                            bActioned = false;
                            this.onKeyDown(KeyCode.DownArrow);
                        }
                    }
                }
                else if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    EventTriggerListener.unactionLock = false;
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                this.start_mouse_posY = Input.mousePosition.y;
                this.bActioned = true;
            }
            else if(Input.GetMouseButtonUp(0))
            {
                EventTriggerListener.unactionLock = false;
            }
            else if (Input.GetMouseButton(0))
            {
                if (bActioned)
                {
                    var dy = Input.mousePosition.y - start_mouse_posY;
                    if (dy > 5f || dy < -5f)
                    {
                        EventTriggerListener.unactionLock = true;
                    }
                    if (dy > Screen.height / 4)
                    {
                        bActioned = false;

                        if (this.navigator.getSelectIndex() >= 8)
                        {
                            this.onKeyDown(KeyCode.UpArrow);
                        }
                    }
                    else if (dy < -Screen.height / 4)
                    {
                        bActioned = false;
                        this.onKeyDown(KeyCode.DownArrow);
                    }
                }
            }
        }
        /// <summary>
        /// Wires the Navigator: Escape leads to ToExit, and each grid item gets a hover action and
        /// an activate action. Grid items and left buttons also get click handlers. keyMap entries
        /// 1 and 3 start banned, matching a cursor on an even column.
        /// </summary>
        private void initNavigator()
        {
            this.navigator.exitAction = () => { ToExit(); };
            this.navigator.keyMap.ban(1);
            this.navigator.keyMap.ban(3);

            this.navigator.initDelegates(this.navigator.singleSelect.list.Length);
            //动态初始化navigator的自定义按钮Action
            for (int i = 0; i < navigator.singleSelect.list.Length; i++)
            {
                // Copied into a local so each closure captures its own index rather than the
                // shared loop variable.
                int index = i;

                navigator.setNavigatorHover(index, () =>
                {
                    // Row and column come from the index; e.g. index 6 is row 1, column 2.
                    int pos = index / 4;
                    int count = index % 4;

                    AudioManager.getInstance().playSound("sound/光标移动界面");
                    for (int i_1 = 0; i_1 < ui_left_bs.Length; i_1++)
                    {
                        float scale = i_1 == pos - 1 ? 1f : 0.8f;
                        ui_left_bs[i_1].transform.localScale = new Vector3(scale, scale, scale);
                        if (i_1 == pos - 1)
                        {
                            ui_left_bs[i_1].active();
                        }
                        else
                        {
                            ui_left_bs[i_1].deactive();
                        }
                    }
                    // Even columns enable keyMap entries 0 and 2 and ban 1 and 3, while odd
                    // columns do the reverse.
                    if (count == 0 || count == 2)
                    {
                        this.navigator.keyMap.deBan(0);
                        this.navigator.keyMap.ban(1);

                        this.navigator.keyMap.deBan(2);
                        this.navigator.keyMap.ban(3);
                    }
                    else
                    {
                        this.navigator.keyMap.ban(0);
                        this.navigator.keyMap.deBan(1);

                        this.navigator.keyMap.ban(2);
                        this.navigator.keyMap.deBan(3);
                    }

                    this.updatePannel(pos);
                });
                navigator.setNavigatorActive(index, () =>
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    // Rows 1 and 2 are rooms and row 0 is adverts.
                    int pos = index / 4;
                    if (pos == 1 || pos == 2)
                    {
                        ButtonSwap item = navigator.singleSelect.list[index];
                        var leisureItem = item.gameObject.GetComponent<LeisureItemInfo>();
                        // When coins are below the room cost, the five known room names map to
                        // 0..4. Enum.Parse reads that numeric string as the OnWhere member with
                        // that value, which opens quick pay for that tier. Any other name only
                        // shows a toast.
                        if (DataGlobal.player.coins < leisureItem.cost)
                        {
                            String name = leisureItem.roomName;
                            //游戏开启快速支付
                            int enType = -1;
                            switch(name)
                            {
                                case "白手起家":

                                    enType = 0;
                                    break;

                                case "丰衣足食":
                                    enType = 1;
                                    break;

                                case "财运亨通":
                                    enType = 2;
                                    break;

                                case "腰缠万贯":
                                    enType = 3;
                                    break;
                                case "富甲一方":
                                    enType = 4;
                                    break;
                            }

                            if (enType > -1)
                            {
                                QuickPayView.show((QuickPayView.OnWhere)Enum.Parse(typeof(QuickPayView.OnWhere), enType.ToString()));
                            }
                            else
                            {
                                DialogGlobal.toast("您的金币不足!", false, 3.0f);
                            }
                        }
                        else
                        {
                            if (leisureItem != null)
                            {
                                // A ROM_TYPE of -1 means the item is not entered at all. When
                                // GuideJump returns an array, the player is offered a different
                                // room, and on OK the entry is sent with guideInfo[1] as the type
                                // and guideInfo[0] as the id.
                                if (leisureItem.ROM_TYPE != -1)
                                {
                                    int[] guideInfo = GuideJump.checkJumpBeginGame(leisureItem.ROM_ID, DataGlobal.player.coins);
                                    Debug.Log("guideInfo:" + guideInfo);
                                    if (guideInfo == null)
                                        LeisureManager.getInstance().sendEnterRom(leisureItem.ROM_TYPE, leisureItem.ROM_ID);
                                    else
                                    {
                                        DialogGlobal.dialogOK("高手，新手房不适合您，去更高级的吧。", () =>
                                        {
                                            DialogGlobal.hide();
                                            LeisureManager.getInstance().sendEnterRom(guideInfo[1], guideInfo[0]);
                                        }, () =>
                                        {
                                            DialogGlobal.hide();
                                        });
                                    }
                                }
                            }
                        }
                    }
                    else if (pos == 0)
                    {
                        ButtonSwap item = navigator.singleSelect.list[index];
                        item.gameObject.GetComponent<AdvertItem>().OnClick();
                    }

                });
            }

            // Handles a left-button click by jumping whole rows while keeping the column; e.g.
            // cursor 9 (row 2, column 1) with leftIndex 0 targets row 1, giving 9 + (1 - 2) * 4 =
            // 5. Clicking the button for the current row does nothing.
            Action<int> cb_cancel = (leftIndex) => {
                int curPos = this.navigator.getSelectIndex();
                int curLeftPos = curPos / 4;
                int targetLeftPos = leftIndex + 1;
                if (targetLeftPos == curLeftPos)
                {
                    return;
                }
                curPos += (targetLeftPos - curLeftPos) * 4;
                this.navigator.switchSub(curPos, true);
            };
            for (int i = 0; i < this.navigator.singleSelect.list.Length; i++)
            {
                ButtonSwap item = this.navigator.singleSelect.list[i];
                int index = i;
                EventTriggerListener.Get(item.gameObject).onClick = (gameObj) =>
                {
                    // A tap first moves the cursor to the tapped item if needed, then activates it
                    // the same way Enter does.
                    if (index != this.navigator.getSelectIndex()) { this.navigator.switchSub(index, false); }

                    this.onKeyDown(KeyCode.KeypadEnter);
                };
            }
            for (int i = 0; i < ui_left_bs.Length; i++)
            {
                GameObject gameObj = ui_left_bs[i].gameObject;
                int index = i;
                EventTriggerListener.Get(gameObj).onClick = (obj) =>
                {
                    cb_cancel(index);
                };
            }
        }

        /// <summary>
        /// Fills row 2 (indices 8..11) from list6 and row 1 (indices 4..7) from list9, using at
        /// most four rooms each. Slots beyond the list length are hidden and banned; e.g. three
        /// six-seat rooms show 8..10 and hide 11. A null or empty list leaves its row exactly as it
        /// was.
        /// </summary>
        public void initRoomInfo(List<LeisureRoom> list6, List<LeisureRoom> list9)
        {
            ButtonSwap[] lists = this.navigator.singleSelect.list;
            if (list6 != null && list6.Count != 0)
            {
                for (int i = 8; i < 12; i++)
                {
                    int pos = i - 8;
                    if (pos < list6.Count)
                    {
                        lists[i].gameObject.SetActive(true);
                        this.navigator.keyMap.deBan(i);
                        LeisureRoom room = list6[pos];
                        LeisureItemInfo mItem = lists[i].gameObject.GetComponent<LeisureItemInfo>();
                        mItem.init(room, 6);
                    }
                    else
                    {
                        lists[i].gameObject.SetActive(false);
                        this.navigator.keyMap.ban(i);
                    }
                }
            }
            if (list9 != null && list9.Count != 0)
            {
                for (int i = 4; i < 8; i++)
                {
                    int pos = i - 4;
                    if (pos < list9.Count)
                    {
                        lists[i].gameObject.SetActive(true);
                        this.navigator.keyMap.deBan(i);
                        LeisureRoom r = list9[i - 4];
                        LeisureItemInfo mItem = lists[i].gameObject.GetComponent<LeisureItemInfo>();
                        mItem.init(r, 9);
                    }
                    else
                    {
                        lists[i].gameObject.SetActive(false);
                        this.navigator.keyMap.ban(i);
                    }
                }
            }
        }

        /// <summary>
        /// Drops all input until bShowed is true. Menu opens the guide scene, and any other key
        /// goes to the Navigator only while its GameObject is active.
        /// </summary>
        public void onKeyDown(KeyCode keyCode)
        {
            if (!this.bShowed)
            {
                return;
            }
            if (keyCode == KeyCode.Menu)
            {
                this.noviceGuide();
            }
            else if (this.navigator != null && this.navigator.gameObject.activeSelf)
            {
                this.navigator.navigate(keyCode);
            }
        }

        /// <summary>
        /// Polls the Keyboard flags in a fixed priority, so at most one key is sent per call. A
        /// right mouse press counts as back only when fewer than two touches are down.
        /// </summary>
        public void handleKey()
        {
            if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
            {
                this.onKeyDown(KeyCode.Escape);
            }
            else if (Keyboard.isKeyDownMenu)
            {//menu key
                this.onKeyDown(KeyCode.Menu);
            }
            else if (Keyboard.isKeyDownLeft)
                this.onKeyDown(KeyCode.LeftArrow);
            else if (Keyboard.isKeyDownRight)
                this.onKeyDown(KeyCode.RightArrow);
            else if (Keyboard.isKeyDownUp)
                this.onKeyDown(KeyCode.UpArrow);
            else if (Keyboard.isKeyDownDown)
                this.onKeyDown(KeyCode.DownArrow);
            else if (Keyboard.isKeyDownEnter)
                this.onKeyDown(KeyCode.KeypadEnter);
        }

        /// <summary>
        /// The pair calls each other forever, moving the transform 5 units down and up, 0.3 s per
        /// leg, starting from wherever it currently is.
        /// </summary>
        private void _MoveDown(Transform tr)
        {
            var pos = tr.localPosition;
            pos.y -= 5;
            tr.DOLocalMove(pos, 0.3f).SetEase(Ease.InSine).OnComplete(() => {
                _MoveUp(tr);
            });
        }
        private void _MoveUp(Transform tr)
        {
            var pos = tr.localPosition;
            pos.y += 5;
            tr.DOLocalMove(pos, 0.3f).SetEase(Ease.InSine).OnComplete(() =>
            {
                _MoveDown(tr);
            });
        }

        /// <summary>
        /// Scrolls the list so the hovered row sits where row 1 started; e.g. with originPosY 100
        /// and pannel_dy 200, row 1 targets y 100 and row 2 targets 300. Row 0 and an unmeasured
        /// panel leave it where it is.
        /// </summary>
        private void updatePannel(int index)
        {
            if (index == 0 || originPosY == 0f)
            {
                return;
            }
            float dy = originPosY + pannel_dy * (index - 1);
            ui_list_pannel.DOMoveY(dy, 0.35f);
        }

        public void updateUserInfo()
        {
            ui_coins.text = Util.formatChips(DataGlobal.player.coins);
            ui_bonus.text = Util.formatChips(DataGlobal.player.bonus);
        }

        /// <summary>
        /// Clearing bShowed first blocks input and repeat exits during the 0.32 s slide to y 1080,
        /// and LeisureManager hides the panel only when the slide ends.
        /// </summary>
        public void ToExit()
        {
            if (!this.bShowed) { return; }
            AudioManager.getInstance().playSound("sound/返回1");
            this.bShowed = false;
            this.transform.DOLocalMoveY(1080f, 0.32f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                LeisureManager.getInstance().hide();
            });
        }

        /// <summary>
        /// Gate read by onKeyDown and ToExit; it is set by afterStart and cleared by ToExit.
        /// </summary>
        private bool bShowed;
        //新手指导(临时)
        private void noviceGuide()
        {
            // Looks for a BaseScene on the root object and loads the "tips" scene asynchronously;
            // if there is none, the key does nothing.
            Transform scene = this.transform.root;
            var bs = scene.gameObject.GetComponent<BaseScene>();
            if (bs != null)
            { 
                bs.changeSceneAsync("tips");
            }
        }

        /// <summary>
        /// Optional callback run at the end of OnDestroy, after the listeners are removed.
        /// </summary>
        public System.Action onDestroyListener;
    }
}
