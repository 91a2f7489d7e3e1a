/*
 * Drives a card-draw lottery screen. It slides in, shows the player's coin balance and the bag
 * count of item 2001, and lets the player start a round through buttons or through key events
 * routed into onKeyDown. A round runs on LotteryManager callbacks: the cards slide out, five card
 * values arrive and are dealt one after another, and the player can then pay coins for up to two
 * more cards or end the round. A 30-step countdown ends the round on its own. curViewStatus gates
 * the flow: 0 allows a start, 1 shows the add and end buttons, and -1 or -1000 hide all three
 * buttons while a request or the closing effect runs. curSytle and curAwardInfo are set from each
 * server reply and drive the girl's message, the highlighted award slot and the final effect.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UI_TooltipManager = com.garvenix.texas.ui.entity.UI_TooltipManager;
using DG.Tweening;

namespace com.garvenix.texas.ui.entity
{
    /// <summary>
    /// Listens to player and bag updates from Start until OnDestroy. The bShowed flag blocks all
    /// key input while any slide animation of the view or of the rule window is running.
    /// </summary>
    public class LotteryView : MonoBehaviour
    {

        /** 开奖的游戏奖品 **/
        public GameObject[] ui_awarded;
        /** 女孩眨眨眼 **/
        public GameObject ui_eye;
        /** 女孩对话 **/
        public Text ui_girl_msg;
        /** 女孩对话背景 **/
        public RectTransform ui_girl_msg_bg;

        /** 倒计时文本 **/
        public Text ui_count_time;
        /** 倒计时对象 **/
        public Transform ui_count_panel;
        /** 倒计时卡片 **/
        public Transform ui_count_card;
        /** 倒计时对象奖品图片 **/
        public Image ui_award_list;
        /** 牌组 **/
        public Card[] ui_cards;
        /** 金币数量 **/
        public Text ui_coins;
        /** 抽奖券存量 **/
        public Text ui_lottery;
        /** 开始抽奖按钮 **/
        public ButtonSwap ui_button_start;
        /** 请求一张牌的按钮 **/
        public ButtonSwap ui_button_add;
        /** 结束抽奖按钮 **/
        public ButtonSwap ui_button_end;
        /** 当前等级中奖状态 **/
        public ButtonSwap[] ui_awards_list;
        /** 规则面板 **/
        public GameObject ui_rule_view;
        /** 规则窗口 **/
        public GameObject ui_rule_window;
        /** 奖励图形效果 **/
        public GameObject[] ui_effect;
        /** 金币不足提示 **/
        public GameObject ui_coins_less;
        /** 请求要牌的花费提示 **/
        public Text ui_require_msg;
        /** 界面露白区域 **/
        public GameObject ui_touch_menu;
        /** 取消按钮点击区域 **/
        public GameObject[] ui_touch_cancels;
        /** 确定按钮点击区域 **/
        public GameObject[] ui_touch_sures;

        /** 需要购买下一张ocs **/
        private int[] nextCardCost;
        /** 当前查看界面状态(0:可开始,1:已开始) **/
        private int curViewStatus = -1;
        /** 倒计时时间 **/
        private int _countTime = 30;
        /** 用户信息是否被更新的句柄 **/
        private ulong userHandler = 0;
        /** 背包信息被更新的句柄 **/
        private long bagHandler = 0;
        /** 界面销毁时的回调 **/
        public System.Action onDestroyListener;
        /** 不能更新金币值 **/
        private bool notUpdateUserInfoFlg = false;
        /** 插入一次可以刷新用户信息 **/
        private bool canUpdateUserInfoOnce = false;
        /** 是否已经展示 **/
        private bool bShowed = false;
        /** 当前形状按键状态 **/
        private int keyStatus = 0;
        /** 当前女孩是否正在眨眼 **/
        private bool isBlinding = false;
        /** 当前女孩对话是否有播放动画 **/
        private bool isPlayGirlMsgAction = false;
        /** 当前已经发送牌的个数 **/
        private int outnums = 0;
        /** 当前的牌组牌型 **/
        private int curSytle = 0;
        /** 当前需要GameObject激活的特效对象 **/
        private GameObject curEffect;
        /// <summary>
        /// Award text from the latest server reply; it is appended to the girl's message when it is
        /// not empty.
        /// </summary>
        private string curAwardInfo = string.Empty;

        void Start()
        {
            // The coin-shortage prompt is optional. When present it starts hidden, because
            // onKeyDown treats its being active as a modal state that swallows keys.
            if (ui_coins_less != null)
            {
                ui_coins_less.SetActive(false);
            }
            // 开始界面从当前位置下浮进入
            transform.localPosition += new Vector3(0, 730, 0);
            // bShowed stays false until this 0.6s slide ends, so onKeyDown ignores input while the
            // view moves in from 730 units above.
            transform.DOLocalMove(new Vector3(0, 0, 0), 0.6f)
                .SetEase(Ease.OutQuint)
                .OnComplete(() =>
                {
                    bShowed = true;
                    // Counts entries in PlayerPrefs and opens the rule panel automatically through
                    // the Menu key path for the first three entries. For example, a stored 2
                    // becomes 3 and the panel opens, while a stored 3 leaves the panel closed.
                    int num = PlayerPrefs.GetInt("enterLotteryViewNums", 0);
                    if (num < 3)
                    {
                        num++;
                        PlayerPrefs.SetInt("enterLotteryViewNums", num);
                        onKeyDown(KeyCode.Menu);
                    }
                });

            // 女孩的眨眼协程
            InvokeRepeating("girlBlinkEyes", 1, 3);

            // 界面进入状态为可以开始抽奖
            initView(0);

            showGirlMsg("欢迎来到全民抽奖\n试试今天的运气吧！");
            // Coins and the item count are filled here once; afterwards onUserChange and
            // onBagEvent keep them current.
            ui_coins.text = Util.formatChips(DataGlobal.player.coins);
            ui_lottery.text = BagInfo.getInstance().getNumberOfItem(2001).ToString();
            ui_count_time.text = _countTime.ToString();

            // 用户信息注册
            userHandler = DataGlobal.player.addOnUserInfoListener(onUserChange);
            // 背包信息注册
            bagHandler = BagInfo.getInstance().addEventListener(onBagEvent);

            // Loads award images and the extra-card prices. nextCardCost stays null if the config
            // lacks a valid two-entry array.
            initAward();

            // init touch events
            if (ui_touch_menu != null)
            {
                // Tapping the uncovered area acts like the Menu key and opens the rules.
                EventTriggerListener.Get(ui_touch_menu).onClick = delegate (GameObject o) {
                    onKeyDown(KeyCode.Menu);
                };
            }
            if (ui_touch_cancels != null)
            {
                // Each tap target maps to a key code, so taps and remote keys go through the same
                // state checks in onKeyDown.
                for (int i = 0; i < ui_touch_cancels.Length; i++)
                {
                    GameObject o = ui_touch_cancels[i];
                    if (o != null)
                    {
                        EventTriggerListener.Get(o).onClick = delegate (GameObject t) {
                            onKeyDown(KeyCode.Escape);
                        };
                    }
                }
            }
            if (ui_touch_sures != null)
            {
                for (int j = 0; j < ui_touch_sures.Length; j++)
                {
                    GameObject o = ui_touch_sures[j];
                    if (o != null)
                    {
                        EventTriggerListener.Get(o).onClick = delegate (GameObject t) {
                            onKeyDown(KeyCode.KeypadEnter);
                        };
                    }
                }
            }
            // 开始
            EventTriggerListener.Get(ui_button_start.gameObject).onClick = delegate (GameObject o) {
                // The three buttons call their actions directly rather than through onKeyDown, so
                // they bypass its bShowed and prompt checks.
                startLottery();
            };
            // 请求一张牌
            EventTriggerListener.Get(ui_button_add.gameObject).onClick = delegate (GameObject o) {
                onRequireACard();
            };
            // 结束
            EventTriggerListener.Get(ui_button_end.gameObject).onClick = delegate (GameObject o) {
                lotteryEnded();
            };
        }

        void temp()
        {
        }


        void Update()
        {
        }

        private void initAward()
        {
            // Returns quietly on a missing config, leaving the default award images in place and
            // nextCardCost null.
            JsonData config = PConfigs.getInstance().getLotteryConfig();
            if (config == null) return;
            ICollection<string> collection = config.Keys;
            if (collection.Contains("awardImage"))
            {
                JsonData images = config["awardImage"];
                if (images.IsArray)
                {
                    int count = images.Count;
                    // Image entries beyond the number of award slots are ignored; for example, 8
                    // images for 6 slots fill only the first 6.
                    count = Math.Min(count, ui_awards_list.Length);
                    for (int i = 0; i < count; i++)
                    {
                        string file = (string)images[i];
                        if (file != null && file != string.Empty)
                        {
                            ButtonSwap btn = ui_awards_list[i];
                            Transform avatar = btn.transform.FindChild("award");
                            if (avatar != null)
                            {
                                Image img = avatar.gameObject.GetComponent<Image>();
                                if (img != null)
                                {
                                    // Loading is asynchronous. The sprite is set as overrideSprite
                                    // when it arrives, and a null result keeps the current image.
                                    FileUtil.getInstance().loadfile<Sprite>(file, delegate (Sprite sp) {
                                        if (sp != null)
                                        {
                                            img.overrideSprite = sp;
                                        }
                                    });
                                }
                            }
                        }
                    }
                }
            }
            if (collection.Contains("nextCardCost"))
            {
                JsonData costs = config["nextCardCost"];
                // Only an array of exactly two prices is accepted. Entry 0 is the price of the
                // card at index 5 and entry 1 the price of the card at index 6, as used in
                // onRequireACard.
                if (costs.IsArray && costs.Count == 2)
                {
                    nextCardCost = new int[] { (int)costs[0], (int)costs[1] };
                }
            }
        }

        void OnDestroy()
        {
            // Notifies the owner first, then removes the listeners using the handles saved in
            // Start, so no further callbacks reach this view.
            if (onDestroyListener != null) onDestroyListener();
            DataGlobal.player.removeOnUserInfoListener(userHandler);
            BagInfo.getInstance().removeEventListener(bagHandler);
        }

        private void onUserChange(Hashtable data)
        {
            // 更新用户的基本信息(金币数)
            if ((data.ContainsKey("coins") && !notUpdateUserInfoFlg) || canUpdateUserInfoOnce)
            {
                // The label refreshes on a coins change while updates are allowed, or when the
                // one-shot flag set before the last card request is on. The one-shot path fires on
                // any user-info change and is cleared after one use.
                canUpdateUserInfoOnce = false;
                // Animates the new value with scrambled digits over 0.45s.
                ui_coins.DOText(Util.formatChips(DataGlobal.player.coins), 0.45f, false, ScrambleMode.Numerals);
            }
        }

        private void onBagEvent(string name, ArrayList list)
        {
            // Re-reads the item count on every bag event, whatever its name or payload.
            ui_lottery.text = BagInfo.getInstance().getNumberOfItem(2001).ToString();
        }

        /// <summary>
        /// 退出界面
        /// </summary>
        public void ToExit()
        {
            // Ignores exit requests made before the slide-in finishes or while another slide is
            // running.
            if (!bShowed)
            {
                return;
            }
            AudioManager.getInstance().playSound("sound/返回1");
            // Blocks input during the 0.32s slide up to y 1080; the manager hides the view once
            // the slide ends.
            bShowed = false;
            transform.DOLocalMoveY(1080, 0.32f)
                .SetEase(Ease.OutSine)
                .OnComplete(() =>
                {
                    LotteryManager.getInstance().hide();
                });
        }

        /// <summary>
        /// 改变界面样式(0:可以开始状态, 1:开始抽奖状态)
        /// </summary>
        /// <param name="index"></param>
        private void initView(int index = 0)
        {
            // Repeated calls with the same status do nothing, so calling initView(0) twice does
            // not reset the countdown twice.
            if (curViewStatus == index)
            {
                return;
            }
            Debug.Log("====>>>>>>>:" + index);
            // -1000 marks the locked end phase. Coin updates stop showing until the view returns
            // to status 0, so the balance on screen stays fixed while the result plays.
            if (index == -1000)
            {
                notUpdateUserInfoFlg = true;
            }
            curViewStatus = index;
            // Only status 0 shows the start button, and only status 1 shows add and end. Statuses
            // -1 and -1000 hide all three while a request or effect runs.
            ui_button_start.gameObject.SetActive(index == 0);
            ui_button_add.gameObject.SetActive(index == 1);
            ui_button_end.gameObject.SetActive(index == 1);
            if (index == 0)
            {
                // 发牌的物体数量变成0
                outnums = 0;
                // Returns to the idle state: the countdown, award highlights and any active effect
                // are cleared. outnums goes back to 0 so the next start counts card moves from
                // zero.
                _countTime = 30;
                ui_count_panel.gameObject.SetActive(false);
                ui_count_time.text = "30";
                setAwardsStatus(-1);
                if (curEffect != null)
                {
                    curEffect.SetActive(false);
                    curEffect = null;
                }
                // Shows the coin balance that was held back during the -1000 phase.
                if (notUpdateUserInfoFlg)
                {
                    notUpdateUserInfoFlg = false;
                    ui_coins.DOText(Util.formatChips(DataGlobal.player.coins), 0.45f, false, ScrambleMode.Numerals);
                }
            }
            else if (index == 1)
            {
                // keyStatus = 0; 请求张牌
                keyStatus = 0;
                // Entering status 1 always puts focus on the add-card button.
                ui_button_add.active();
                ui_button_end.deactive();
            }
        }

        /// <summary>
        /// 倒计时
        /// </summary>
        private void startCountDown()
        {
            // The chain runs only while the panel is visible. stopCountDown hides the panel, and
            // each callback below checks again, so a hidden panel ends the chain at its next step.
            if (!ui_count_panel.gameObject.activeSelf)
            {
                return;
            }
            // Ends any tween still running on the panel before this tick starts.
            ui_count_panel.DOKill(true);
            // One tick is a 0.25s turn to edge-on, the number change, a 0.35s turn back and a 0.4s
            // hold, about 1s in all.
            ui_count_panel.DORotate(new Vector3(0, 90, 0), 0.25f, RotateMode.Fast)
                .SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    if (!ui_count_panel.gameObject.activeSelf)
                    {
                        return;
                    }
                    // The text changes while the panel is edge-on, which hides the swap.
                    ui_count_time.text = _countTime.ToString();
                    // 修改倒计时过程中的，声音提示
                    if (_countTime == 5 || _countTime == 0) AudioManager.getInstance().playSound("sound/game/时间提示");
                    ui_count_panel.DORotate(new Vector3(0, 0, 0), 0.35f, RotateMode.Fast)
                        .SetEase(Ease.OutSine)
                        .OnComplete(() =>
                        {
                            if (!ui_count_panel.gameObject.activeSelf)
                            {
                                return;
                            }
                            // Rotating to the angle the panel already has serves only as a 0.4s
                            // wait.
                            ui_count_panel.DORotate(new Vector3(0, 0, 0), 0.4f, RotateMode.Fast)
                                .OnComplete(() =>
                                {
                                    if (!ui_count_panel.gameObject.activeSelf)
                                    {
                                        return;
                                    }
                                    // Starting from 30, the value reaches -1 after 31 ticks. At
                                    // that point the panel hides, the value resets to 30 and the
                                    // round is ended.
                                    _countTime--;
                                    if (_countTime < 0)
                                    {
                                        ui_count_panel.gameObject.SetActive(false);
                                        _countTime = 30;
                                        ui_count_time.text = _countTime.ToString();
                                        onCountDownEnded();
                                    }
                                    else
                                    {
                                        startCountDown();
                                    }
                                });
                        });
                });
        }

        /// <summary>
        /// 关闭倒计时
        /// </summary>
        private void stopCountDown()
        {
            // Hiding the panel is enough to stop the chain in startCountDown.
            ui_count_panel.gameObject.SetActive(false);
        }

        /// <summary>
        /// 重置倒计时
        /// </summary>
        private void resetCountDown()
        {
            // Called after the fifth and sixth cards, giving the player a fresh 30 ticks before
            // the round ends on its own.
            _countTime = 30;
            ui_count_time.text = _countTime.ToString();
            ui_count_panel.gameObject.SetActive(true);
            startCountDown();
        }

        /// <summary>
        /// 处理按键
        /// </summary>
        /// <param name="keyCode"></param>
        public void onKeyDown(KeyCode keyCode)
        {
            // Checks run in priority order: the coin prompt first, then the rule panel, each
            // swallowing every key. Next come the status-specific keys, and finally Escape and
            // Menu.
            if (!bShowed)
            {
                return;
            }
            if (ui_coins_less != null && ui_coins_less.activeSelf)
            {
                // Enter leaves for the mall with its first child view selected; Escape only closes
                // the prompt.
                if (keyCode == KeyCode.KeypadEnter)
                {
                    MallScene.DefaultChildView = 0;
                    LotteryManager.getInstance().hide();
                    MallScene.show();
                }
                else if (keyCode == KeyCode.Escape)
                {
                    ui_coins_less.SetActive(false);
                }
                return;
            }
            if (ui_rule_view.activeSelf)
            {
                if (keyCode == KeyCode.KeypadEnter || keyCode == KeyCode.Escape)
                {
                    AudioManager.getInstance().playSound("sound/取消1");
                    // Input stays blocked while the rule window slides back up to y 720.
                    bShowed = false;
                    ui_rule_window.transform.DOLocalMoveY(720, 0.25f)
                        .SetEase(Ease.OutSine)
                        .OnComplete(() =>
                        {
                            bShowed = true;
                            ui_rule_view.SetActive(false);
                        });
                }
                return;
            }
            // In statuses -1 and -1000, only the Escape and Menu handling below applies.
            if (curViewStatus == 0)
            {
                // 开始
                if (keyCode == KeyCode.KeypadEnter)
                {
                    startLottery();
                }
            }
            else if (curViewStatus == 1)
            {
                // 按键右
                if (keyStatus == 0 && keyCode == KeyCode.RightArrow)
                {
                    // Right moves focus to the end button and left moves it back to add; keyStatus
                    // records the choice for Enter.
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                    keyStatus = 1;
                    ui_button_add.deactive();
                    ui_button_end.active();
                }
                // 按键左
                else if (keyStatus == 1 && keyCode == KeyCode.LeftArrow)
                {
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                    keyStatus = 0;
                    ui_button_add.active();
                    ui_button_end.deactive();
                }
                // Enter is checked after the arrow keys and acts on the focus that keyStatus
                // holds.
                if (keyCode == KeyCode.KeypadEnter)
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    if (keyStatus == 0)
                    {
                        onRequireACard();
                    }
                    else
                    {
                        lotteryEnded();
                    }
                }
            }
            if (keyCode == KeyCode.Escape)
            {
                AudioManager.getInstance().playSound("sound/返回1");
                // During an active round (status -1 or 1), leaving asks for confirmation and ends
                // the lottery before exiting. In the idle state or the locked end phase it exits
                // directly.
                if (curViewStatus != 0 && curViewStatus != -1000)
                {
                    DialogGlobal.dialogConfirm("您确定要结束本次抽奖吗？",
                        () =>
                        {
                            DialogGlobal.hide();
                            LotteryManager.getInstance().endLottery();
                            ToExit();
                        });
                }
                else
                {
                    ToExit();
                }
            }
            if (keyCode == KeyCode.Menu)
            {
                // The Menu path opens the rules from any status, sliding the window down from y
                // 720 with input blocked until it stops.
                bShowed = false;
                ui_rule_window.transform.localPosition = new Vector3(0, 720, 0);
                ui_rule_view.SetActive(true);
                ui_rule_window.transform.DOLocalMoveY(0, 0.25f)
                    .SetEase(Ease.InSine)
                    .OnComplete(() =>
                    {
                        bShowed = true;
                    });
            }

        }

        public void handleKey()
        {
            // Each call passes on only the first matching key in this order. A right mouse click
            // with fewer than two touches counts as Escape.
            if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1) && Input.touchCount < 2))
            {
                onKeyDown(KeyCode.Escape);
            }
            else if (Keyboard.isKeyDownMenu)
            {
                onKeyDown(KeyCode.Menu);
            }
            else if (Keyboard.isKeyDownLeft)
            {
                onKeyDown(KeyCode.LeftArrow);
            }
            else if (Keyboard.isKeyDownRight)
            {
                onKeyDown(KeyCode.RightArrow);
            }
            else if (Keyboard.isKeyDownUp)
            {
                onKeyDown(KeyCode.UpArrow);
            }
            else if (Keyboard.isKeyDownDown)
            {
                onKeyDown(KeyCode.DownArrow);
            }
            else if (Keyboard.isKeyDownEnter)
            {
                onKeyDown(KeyCode.KeypadEnter);
            }
        }

        /// <summary>
        /// 女孩眨眨眼
        /// </summary>
        private void girlBlinkEyes()
        {
            // Called every 3s by InvokeRepeating. It skips while a blink is running, and otherwise
            // blinks only when Random.value is 0.4 or less, about two calls in five.
            if (isBlinding)
            {
                return;
            }
            if (UnityEngine.Random.value > 0.4f)
            {
                return;
            }
            isBlinding = true;
            ui_eye.SetActive(true);
            Invoke("girlEyeOpen", 0.25f);
        }
        /// <summary>
        /// 女孩眨幅度眼睛
        /// </summary>
        private void girlBlinkEyesNow()
        {
            // Forced blink used when the girl speaks. It still skips an ongoing blink, so
            // girlEyeOpen is not scheduled twice.
            if (isBlinding)
            {
                return;
            }
            isBlinding = true;
            ui_eye.SetActive(true);
            Invoke("girlEyeOpen", 0.25f);
        }
        private void girlEyeOpen()
        {
            // Closes the eye 0.25s after a blink starts and allows the next blink.
            ui_eye.SetActive(false);
            isBlinding = false;
        }

        private void showGirlMsg(string msg = null)
        {
            // An empty or missing message hides the whole speech bubble.
            if (msg == null || msg == string.Empty)
            {
                ui_girl_msg.transform.parent.gameObject.SetActive(false);
                return;
            }
            girlBlinkEyesNow();
            ui_girl_msg.transform.parent.gameObject.SetActive(true);
            ui_girl_msg.text = msg;
            float height = ui_girl_msg.preferredHeight;
            float width = ui_girl_msg.preferredWidth;
            // The background gets 24 units of padding on each side; for example, text measuring
            // 200 by 60 gives a 248 by 108 background.
            ui_girl_msg_bg.sizeDelta = new Vector2(width + 48, height + 48);
            // The flag stops bounces from overlapping. A second bounce starting mid-move would
            // take the raised position as its base and leave the bubble shifted.
            if (!isPlayGirlMsgAction)
            {
                isPlayGirlMsgAction = true;
                Vector3 pos = ui_girl_msg.transform.parent.localPosition;
                // Three 5-unit bounces at 0.06s per leg, 0.36s in all.
                ui_girl_msg.transform.parent.DOLocalMoveY(pos.y + 5, 0.06f).OnComplete(delegate () {
                    ui_girl_msg.transform.parent.DOLocalMoveY(pos.y, 0.06f).OnComplete(delegate () {
                        ui_girl_msg.transform.parent.DOLocalMoveY(pos.y + 5, 0.06f).OnComplete(delegate () {
                            ui_girl_msg.transform.parent.DOLocalMoveY(pos.y, 0.06f).OnComplete(delegate () {
                                ui_girl_msg.transform.parent.DOLocalMoveY(pos.y + 5, 0.06f).OnComplete(delegate () {
                                    ui_girl_msg.transform.parent.DOLocalMoveY(pos.y, 0.06f).OnComplete(delegate () {
                                        isPlayGirlMsgAction = false;
                                    });
                                });
                            });
                        });
                    });
                });
            }
        }

        /// <summary>
        /// 设定抽奖端的选项激活状态 ( index > -1即可按照状态来显示 )
        /// </summary>
        private void setAwardsStatus(int index = -1)
        {
            // Only the slot equal to index is activated; -1 or any out-of-range index clears them
            // all.
            for (int i = 0; i < ui_awards_list.Length; i++)
            {
                ButtonSwap btn = ui_awards_list[i];
                if (i == index)
                {
                    btn.active();
                }
                else
                {
                    btn.deactive();
                }
            }
        }
        private void setAwardsStatusWidthSytle()
        {
            int index = -1;
            // Maps a card type to its award slot. Types 1 to 4 and 7 to 10 use 10 minus the type,
            // so 3 gives slot 7 and 10 gives slot 0. Type 5 gives slot 4 and type 6 gives slot 5,
            // while 0 and unknown types highlight nothing.
            switch (curSytle)
            {
                case 0:
                    break;
                case 1:
                    index = 10 - curSytle;
                    break;
                case 2:
                    index = 10 - curSytle;
                    break;
                case 3:
                    index = 10 - curSytle;
                    break;
                case 4:
                    index = 10 - curSytle;
                    break;
                case 5:
                    index = 4;
                    break;
                case 6:
                    index = 5;
                    break;
                case 7:
                    index = 10 - curSytle;
                    break;
                case 8:
                    index = 10 - curSytle;
                    break;
                case 9:
                    index = 10 - curSytle;
                    break;
                case 10:
                    index = 10 - curSytle;
                    break;
                default:
                    break;
            }
            setAwardsStatus(index);
        }

        /// <summary>
        /// 开始抽奖
        /// </summary>
        private void startLottery()
        {
            // 开始抽奖，消耗掉比赛券一张
            if (BagInfo.getInstance().getNumberOfItem(2001) <= 0)
            {
                // Without at least one of item 2001 in the bag, the round does not start.
                DialogGlobal.toast("您的抽奖券已用完，每天登录都能免费获得一张！");
                return;
            }
            AudioManager.getInstance().playSound("sound/确认1");
            // Status -1 hides all buttons while the cards leave and the first cards are fetched.
            initView(-1);
            LotteryManager.getInstance().startLottery();
            onStartCardsMoveOut();
            DCEvent.onEvent("开始抽奖");
        }

        /// <summary>
        /// 开始抽奖的移动动画
        /// </summary>
        private void onStartCardsMoveOut()
        {
            for (int i = 0; i < ui_cards.Length; i++)
            {
                Card card = ui_cards[i];
                // Each card moves to its slot position mirrored across x; for example, a slot at x
                // 3 sends the card to x -3.
                Vector3 pos = card.cardSlot.transform.position;
                pos = new Vector3(-pos.x, pos.y, pos.z);
                int index = i;
                // Open cards are turned face down before moving. Both paths delay the move by
                // 0.08s per index, so index 3 waits 0.24s, and each finished move calls
                // onCardsMoveOut.
                if (card.isOpen)
                {
                    AudioManager.getInstance().playSound("sound/game/发牌FLOP");
                    card.turnDown(delegate (Card obj) {
                        card.transform.DOMove(pos, 0.5f).SetDelay(index * 0.08f)
                            .OnComplete(onCardsMoveOut).OnStart(delegate () {
                                AudioManager.getInstance().playSound("sound/game/圆盘返回");
                            });
                    });
                }
                else
                {
                    card.transform.DOMove(pos, 0.5f).SetDelay(index * 0.08f)
                        .OnComplete(onCardsMoveOut).OnStart(delegate () {
                            AudioManager.getInstance().playSound("sound/game/圆盘返回");
                        });
                }
            }
        }
        /// <summary>
        /// 开始抽奖的移动，检测完成情况，动画
        /// </summary>
        private void onCardsMoveOut()
        {
            // The initial cards are requested only once the last card move has finished. outnums
            // counts finished moves since the last reset in initView(0).
            outnums++;
            if (outnums == ui_cards.Length)
            {
                // 请求牌型
                LotteryManager.getInstance().getInitCurCards(delegate (List<int> list, string sytle, string award) {
                    // 处理数字得到的牌型，目的便于更精准的动画得到牌型后的显示和动画
                    if (Regex.IsMatch(sytle, "^[0-9]*$"))
                    {
                        // Only an all-digit type string replaces curSytle; any other value keeps
                        // the previous type.
                        curSytle = Convert.ToInt32(sytle);
                    }
                    // Anything other than exactly five card values aborts the round.
                    if (list == null || list.Count != 5)
                    {
                        resetViewOnError();
                    }
                    else
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            int index = i;
                            int card = list[i];
                            // A move to the current position is used as a timer: card i is dealt
                            // after 0.2 times (i+1) seconds, so 0.2s for the first card and 1.0s
                            // for the fifth.
                            transform.DOMove(transform.position, 0.2f * (index + 1)).OnComplete(delegate () {
                                sendACard(index, card);
                            });
                        }
                    }
                    // Stored right away, well before the fifth deal finishes, so onSendCardEnded
                    // sees this reply's award.
                    curAwardInfo = award;
                });
            }
        }
        /// <summary>
        /// 服务端出异常后的重置
        /// </summary>
        private void resetViewOnError()
        {
            // Status -1000 hides the buttons and holds coin updates during the reset.
            initView(-1000);
            // 归位
            for (int i = 0; i < 5; i++)
            {
                Card card = ui_cards[i];
                // Sends the first five cards back with no card value.
                card.sendCard((string)null, false, 0.2f, 0.2f);
            }
            DialogGlobal.toast("系统异常，请稍后再抽！");
            // After a 1s wait the view returns to idle, which also resets outnums and shows the
            // held coin balance.
            transform.DOMove(transform.position, 1f).OnComplete(delegate () {
                initView(0);
            });
        }

        /// <summary>
        /// 设定下一张需要的金币和提示
        /// </summary>
        /// <param name="msg"></param>
        private void setCostMsg(string msg)
        {
            if (ui_require_msg != null)
            {
                ui_require_msg.text = msg;
            }
        }

        /// <summary>
        /// 发第一张至第五张牌
        /// </summary>
        /// <param name="index"></param>
        /// <param name="cardValue"></param>
        private void sendACard(int index, int cardValue)
        {
            // Indexes outside the card array are ignored.
            if (index < 0 || index >= ui_cards.Length)
            {
                return;
            }
            Card card = ui_cards[index];
            AudioManager.getInstance().playSound("sound/game/发牌TURN和RIVER");
            // Each finished deal reports its index to onSendCardEnded, which acts only on indices
            // 4, 5 and 6.
            card.sendCard(delegate (Card self) {
                onSendCardEnded(index, self);
            }, Card.getCard(cardValue), true, 0.5f, 0.2f);
        }
        /// <summary>
        /// 发牌结束后的回调
        /// </summary>
        /// <param name="index"></param>
        /// <param name="card"></param>
        private void onSendCardEnded(int index, Card card)
        {
            // Index 4 means the first five cards are out. The round becomes active, the price of
            // the next card is shown and the countdown restarts.
            if (index == 4)
            {
                // 发完了第四张，第五张
                initView(1);
                if (nextCardCost != null) setCostMsg(nextCardCost[0].ToString() + "再来一张");
                // Type 10 gets neutral wording instead of congratulations; the type name comes
                // from Card.getCardType.
                string tip = (curSytle == 10 ? "您的牌型是:" : "恭喜您获得牌型:")+ "<color='#00ff00'>" + Card.getCardType(curSytle) + "</color>";
                if (curAwardInfo != string.Empty)
                {
                    tip += "\n获得奖励：<color='#00ff00'>" + curAwardInfo + "</color>";
                }
                if (nextCardCost != null)
                {
                    tip += string.Format("\n花费<color='#00ff00'>{0}</color>可以再要一张牌哦\n试试吧！", Util.formatChips(nextCardCost[0]));
                }
                showGirlMsg(tip);
                resetCountDown();
                setAwardsStatusWidthSytle(); // 需要
            }
            else if (index == 5)
            {
                // 发完了第五张，第六张
                initView(1);
                // After the sixth card the same steps repeat, using the second price from
                // nextCardCost.
                if (nextCardCost != null) setCostMsg(nextCardCost[1].ToString() + "再来一张");
                string tip = (curSytle == 10 ? "您的牌型是:" : "恭喜您获得牌型:") + "<color='#00ff00'>" + Card.getCardType(curSytle) + "</color>";
                if (curAwardInfo != string.Empty)
                {
                    tip += "\n获得奖励：<color='#00ff00'>" + curAwardInfo + "</color>";
                }
                if (nextCardCost != null)
                {
                    tip += string.Format("\n您还可以花费<color='#00ff00'>{0}</color>，再要一张牌哦\n要不要再试试？", Util.formatChips(nextCardCost[1]));
                }
                showGirlMsg(tip);
                resetCountDown();
                setAwardsStatusWidthSytle(); // 需要
            }
            else if (index == 6)
            {
                // The seventh card is final: there is no countdown or cost prompt, and the effect
                // plays after 1s.
                string tip = (curSytle == 10 ? "您的牌型是:" : "恭喜您获得牌型:") + "<color='#00ff00'>" + Card.getCardType(curSytle) + "</color>";
                if (curAwardInfo != string.Empty)
                {
                    tip += "\n获得奖励：<color='#00ff00'>" + curAwardInfo + "</color>";
                }
                showGirlMsg(tip);
                setAwardsStatusWidthSytle(); // 需要
                Invoke("showEffect", 1f);
            }
        }
        private void showEffect()
        {
            // Types 1 to 6 pick an effect in reverse order, so 2 uses ui_effect[4] and 6 uses
            // ui_effect[0]; other types show no effect.
            switch (curSytle)
            {
                case 1:
                    curEffect = ui_effect[5];
                    break;
                case 2:
                    curEffect = ui_effect[4];
                    break;  
                case 3:
                    curEffect = ui_effect[3];
                    break;
                case 4:
                    curEffect = ui_effect[2];
                    break;
                case 5:
                    curEffect = ui_effect[1];
                    break;
                case 6:
                    curEffect = ui_effect[0];
                    break;
                default:
                    break;
            }
            // With an effect, the end is delayed 3.5s so the effect can play; otherwise it waits
            // 1.5s. initView(0) later turns the effect off.
            float invokeTime = 1.5f;
            if (curEffect != null)
            {
                AudioManager.getInstance().playSound("sound/抽奖中");
                curEffect.SetActive(true);
                invokeTime = 3.5f;
            }
            AudioManager.getInstance().playSound("sound/game/看到你了");
            Invoke("onLotteryEnded", invokeTime);
        }
        private void onLotteryEnded()
        {
            // Returns to idle, which also shows the coin balance held during the -1000 phase.
            initView(0);
            // Types below 9 get the encouraging message; 9 and above get the other one.
            string tip = curSytle < 9 ? "运气不错哦！\n是否再来一局啊？" : "牌型不是很好哦\n再来一局吧！";
            showGirlMsg(tip);
        }
        /// <summary>
        /// 要第四或者第五张牌
        /// </summary>
        private void onRequireACard()
        {
            // The first closed card decides which extra card is requested; if all cards are open,
            // nothing happens.
            for (int i = 0; i < ui_cards.Length; i++)
            {
                if (!ui_cards[i].isOpen)
                {
                    if (nextCardCost != null)
                    {
                        // Index 5 costs the first price and index 6 the second; any other index
                        // costs 0. For example, with prices 1000 and 5000 and a balance of 3000,
                        // index 5 is allowed but index 6 shows the shortage prompt.
                        int cost = 0;
                        if (i == 5)
                        {
                            cost = nextCardCost[0];
                        }
                        else if (i == 6)
                        {
                            cost = nextCardCost[1];
                        }
                        if (DataGlobal.player.coins < cost)
                        {
                            if (ui_coins_less != null)
                            {
                                ui_coins_less.SetActive(true);
                            }
                            // Returns before any request is sent, so the round and countdown keep
                            // running.
                            return;
                        }
                    }
                    // The countdown stops before the request so it does not end the round while
                    // the reply is pending.
                    stopCountDown();
                    LotteryManager.getInstance().requireACard();
                    if (i == 5)
                    {
                        // Status -1 hides the buttons until the sixth card arrives and
                        // onSendCardEnded sets status 1 again.
                        initView(-1);
                        DCEvent.onEvent("继续抽奖", "第四张牌");
                        LotteryManager.getInstance().getNextCard(delegate (int card, string sytle, string award)
                        {
                            // 处理数字得到的牌型，目的便于更精准的动画得到牌型后的显示和动画
                            if (Regex.IsMatch(sytle, "^[0-9]*$"))
                            {
                                curSytle = Convert.ToInt32(sytle);
                            }
                            sendACard(5, card);
                            curAwardInfo = award;
                        }, LotteryManager.NextCardPos.THECARD4);
                    }
                    else if (i == 6)
                    {
                        // 更新金币显示
                        canUpdateUserInfoOnce = true;
                        // The last request enters the locked phase, and the one-shot flag lets the
                        // next user-info update still refresh the coin label.
                        initView(-1000);
                        DCEvent.onEvent("继续抽奖", "第五张牌");
                        LotteryManager.getInstance().getNextCard(delegate (int card, string sytle, string award)
                        {
                            // 处理数字得到的牌型，目的便于更精准的动画得到牌型后的显示和动画
                            if (Regex.IsMatch(sytle, "^[0-9]*$"))
                            {
                                curSytle = Convert.ToInt32(sytle);
                            }
                            sendACard(6, card);
                            curAwardInfo = award;
                        }, LotteryManager.NextCardPos.THECARD5);
                    }
                    // Only one card is requested per call.
                    break;
                }
            }
        }
        /// <summary>
        /// 结束抽奖
        /// </summary>
        private void lotteryEnded()
        {
            // Ending by hand follows the same path as the timeout below, but waits 0.8s before the
            // effect instead of 1s.
            stopCountDown();
            initView(-1000);
            LotteryManager.getInstance().endLottery();
            Invoke("showEffect", 0.8f);
        }
        /// <summary>
        /// 计时结束的响应
        /// </summary>
        private void onCountDownEnded()
        {
            // Called by the countdown once the value drops below zero. It locks the view, ends the
            // lottery and shows the effect.
            initView(-1000);
            LotteryManager.getInstance().endLottery();
            Invoke("showEffect", 1f);
        }

        private int timeOut = 0;
        private void checkTimeOut()
        {
            timeOut++;
        }
        
    }
}
