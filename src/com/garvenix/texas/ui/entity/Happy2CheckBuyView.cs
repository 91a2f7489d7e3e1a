/*
 * Lets the player choose how many shares of an item to buy, at 10 userBean per share. initView
 * works out the most the player may buy and resets the choice to zero. The count then moves
 * through the slider, the left/right keys, or held touch buttons whose steps grow the longer they
 * are held, and bChangedBySelf tells code-driven slider writes apart from user drags. Enter hides
 * the dialog and asks HappySelectManager to buy, except when the item's aid is -1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
    public class Happy2CheckBuyView : MonoBehaviour
    {

        public GameObject[] ui_touch_cancels;
        public GameObject ui_touch_ok;
        public GameObject ui_touch_left;
        public GameObject ui_touch_right;

        public Image ui_image;
        public Text ui_name;
        public Text ui_total_nums;
        public Text ui_left_nums;
        public Text ui_player_nums;
        public Text ui_cost;
        public Text ui_curSelect_nums;
        public Slider ui_slider;
        /// <summary>
        /// Child named "selected" of the OK button; its active state mirrors bButtonEnable.
        /// </summary>
        Transform ui_bt_enable;

        private int cur_aid = 0;
        private int cur_selected_nums = 0;
        /// <summary>
        /// Upper bound for the selection, set in initView and floored at 0 there.
        /// </summary>
        private long cur_canBuy_nums = 0;
        bool bKeyDownLeft;
        bool bKeyDownRight;
        /// <summary>
        /// Counts repeats while a direction is held; it drives the acceleration in onKeyPressLeft
        /// and onKeyPressRight.
        /// </summary>
        long longKeyCount;
        int curStep;

        /// <summary>
        /// Shares added or removed per step; it starts at 1 and doubles during a long hold until
        /// the key or touch is released.
        /// </summary>
        private int updateStep = 1;

        bool bButtonEnable;
        void Awake()
        {
            if (ui_touch_cancels != null)
            {
                for (int i = 0; i < ui_touch_cancels.Length; i++)
                {
                    if (ui_touch_cancels[i] != null)
                    {
                        EventTriggerListener.Get(ui_touch_cancels[i]).onClick = delegate (GameObject o)
                        {
                            onKeyDownCancel();
                        };
                    }
                }
            }
            if (ui_touch_ok != null)
            {
                EventTriggerListener.Get(ui_touch_ok).onClick = delegate (GameObject o)
                {
                    onKeyDownEnter();
                };
            }
            if (ui_touch_left != null)
            {
                // A press steps once, then after 0.6 s repeats the hold handler every 0.02 s until
                // release cancels it and resets the step size. InvokeRepeating finds the method by
                // name, so renaming onLeftTouchDown or onRightTouchDown breaks this.
                EventTriggerListener.Get(ui_touch_left).onDown = delegate (GameObject o)
                {
                    onKeyDownLeft();
                    this.InvokeRepeating("onLeftTouchDown", 0.6f, 0.02f);
                };
                EventTriggerListener.Get(ui_touch_left).onUp = delegate (GameObject o)
                {
                    this.CancelInvoke("onLeftTouchDown");
                    onKeyUpLeft();
                };
            }
            if (ui_touch_right != null)
            {
                EventTriggerListener.Get(ui_touch_right).onDown = delegate (GameObject o)
                {
                    onKeyDownRight();
                    this.InvokeRepeating("onRightTouchDown", 0.6f, 0.02f);
                };
                EventTriggerListener.Get(ui_touch_right).onUp = delegate (GameObject o)
                {
                    this.CancelInvoke("onRightTouchDown");
                    onKeyUpRight();
                };
            }
            // FindChild yields null when no such child exists, and showButtonEnable checks for
            // that.
            ui_bt_enable = ui_touch_ok.transform.FindChild("selected");
            ui_slider.onValueChanged.AddListener(onSliderValueChanged);
        }
        /// <summary>
        /// When false, the next onValueChanged is treated as caused by code: it is ignored and the
        /// flag flips back to true, so only user drags recompute the selection.
        /// </summary>
        bool bChangedBySelf = true;

        public void initView(Happy2Item item, long userBean = 0)
        {
            ui_image.sprite = item.ui_item_image.sprite;
            ui_image.overrideSprite = item.ui_item_image.overrideSprite;
            this.ui_image.SetNativeSize();
            ui_name.text = item.ItemName;
            ui_total_nums.text =  "总需: " + item.CurAllNums + " 份";
            ui_left_nums.text =  "剩余: " + (item.CurAllNums - item.CurNums) + " 份";

            cur_aid = item.Aid;

            // Shares already bought are counted from the "ticket_number" list in the item's
            // history; a missing history or key counts as zero.
            Hashtable ht = HappySelectManager.getInstance().getHistoryById(item.ItemId);
            int haveBuyNums = 0;
            if (ht != null && ht.ContainsKey("ticket_number"))
            {
                ArrayList ids = ht["ticket_number"] as ArrayList;
                if (ids != null)
                {
                    haveBuyNums = ids.Count;
                }
            }
            // 只能购买30%
            long maxCanBuyNums = System.Convert.ToInt64(System.Math.Round(((float)item.CurAllNums * (PublishConfig.bMobilePlatform ? 1f : 0.3f))));
            // 最多可以买几份
            long canBuyNums = userBean / 10;

            // Example: 50 total shares off mobile gives a cap of round(15.0) = 15. With 3 already
            // bought and userBean 125 (12 affordable), the limit is min(12, 12) = 12. That is then
            // capped by the shares still unsold and floored at 0 if past purchases exceed the cap.
            cur_canBuy_nums = System.Math.Min((maxCanBuyNums - haveBuyNums), canBuyNums);
            cur_canBuy_nums = System.Math.Min(item.CurAllNums - item.CurNums, cur_canBuy_nums);
            cur_canBuy_nums = System.Math.Max(0L, cur_canBuy_nums);

            // Below 10 not one share is affordable, so the cost line becomes a warning instead of
            // a total.
            if (userBean < 10)
            {
                ui_cost.gameObject.SetActive(true);
                ui_cost.text = "<color='#F96C1F'>您的欢乐豆不足，快去参加比赛赢取欢乐豆吧</color>";
            }
            else
            {
                ui_cost.gameObject.SetActive(false);
            }

            ui_player_nums.text = string.Format("您已经购买 {0} 份,最多可再购买 {1} 份", haveBuyNums, cur_canBuy_nums);

            // With nothing to buy the slider is locked, so a drag cannot produce a selection.
            if (cur_canBuy_nums == 0)
            {
                ui_slider.interactable = false;
            }
            else
            {
                ui_slider.interactable = true;
            }
            cur_selected_nums = 0;
            // Marks the coming slider reset as code-driven so the listener does not recompute the
            // selection.
            bChangedBySelf = false;
            ui_slider.value = 0;
            this.ui_curSelect_nums.text = string.Empty;
            showButtonEnable();
            
            // Preselects one share by simulating a right-arrow press; for aid -1 this runs even
            // when nothing can be bought, and onKeyDownRight then does nothing.
            if (cur_aid == -1 || cur_canBuy_nums > 0)
            {
                this.onKeyDown(KeyCode.RightArrow);
            }

        }

        /// <summary>
        /// Left and right exclude each other: a press is ignored while the opposite direction is
        /// held. Each accepted press resets the hold counter and takes one step.
        /// </summary>
        public void onKeyDown(KeyCode keyCode)
        {
            switch (keyCode)
            {
                case KeyCode.LeftArrow:

                    if (!bKeyDownRight)
                    {
                        this.longKeyCount = 0;
                        bKeyDownLeft = true;

                        onKeyDownLeft();
                    }
                    break;
                case KeyCode.RightArrow:
                    if (!bKeyDownLeft)
                    {
                        this.longKeyCount = 0;
                        bKeyDownRight = true;

                        onKeyDownRight();
                    }
                    break;
                case KeyCode.KeypadEnter:
                    onKeyDownEnter();
                    break;
                case KeyCode.Escape:
                    onKeyDownCancel();
                    break;
            }
        }

        void onKeyDownLeft()
        {
            if (cur_selected_nums > 0)
            {
                AudioManager.getInstance().playSound("sound/光标移动界面");
                // Steps down by updateStep, floored at 0, and moves the slider to the matching
                // fraction: 6 of 12 gives 0.5.
                cur_selected_nums -= updateStep;
                if (cur_selected_nums < 0)
                {
                    cur_selected_nums = 0;
                }
                // The slider write that follows is code-driven, so the listener skips it.
                bChangedBySelf = false;
                ui_slider.value = cur_selected_nums / (float)cur_canBuy_nums;
                if (cur_selected_nums != 0)
                {
                    this.ui_cost.gameObject.SetActive(true);
                    this.ui_cost.text = string.Format("总计{0}欢乐豆", cur_selected_nums * 10);
                }
                else
                {
                    // At zero the cost line hides and the OK button is disabled.
                    this.ui_cost.gameObject.SetActive(false);
                    showButtonEnable();
                }
                this.ui_curSelect_nums.text = cur_selected_nums.ToString();
            }
        }

        void onKeyDownRight()
        {
            if (cur_selected_nums < cur_canBuy_nums && cur_canBuy_nums > 0)
            {
                AudioManager.getInstance().playSound("sound/光标移动界面");
                cur_selected_nums += updateStep;
                if (cur_selected_nums > cur_canBuy_nums)
                {
                    // Caps at the limit: 11 plus a step of 2 with a limit of 12 gives 12, not 13.
                    cur_selected_nums = (int)cur_canBuy_nums;
                }
                bChangedBySelf = false;
                ui_slider.value = cur_selected_nums / (float)cur_canBuy_nums;
                this.ui_cost.gameObject.SetActive(true);
                this.ui_cost.text = string.Format("总计{0}欢乐豆", cur_selected_nums * 10);
                showButtonEnable(true);
                this.ui_curSelect_nums.text = cur_selected_nums.ToString();
            }
        }

        /// <summary>
        /// For aid -1 the dialog stays open, and a nonzero selection goes to
        /// OnTipsKeyEnterListener. Otherwise the dialog always hides, and a purchase request is
        /// sent only when the button is enabled and the count is positive.
        /// </summary>
        void onKeyDownEnter()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            if (this.cur_aid == -1)
            {
                if (cur_selected_nums != 0)
                {
                    onTipsKeyEnter();
                }
                return;
            }
            this.gameObject.SetActive(false);
            if (bButtonEnable && cur_selected_nums > 0)
            {
                HappySelectManager.getInstance().buyHappyBuyItem(this.cur_aid, this.cur_selected_nums);
            }
        }

        void onKeyDownCancel()
        {
            // Cancel is ignored for aid -1.
            if (this.cur_aid == -1)
            {
                return;
            }
            AudioManager.getInstance().playSound("sound/返回1");
            gameObject.SetActive(false);
        }

        public void onKeyUp(KeyCode keyCode)
        {
            switch (keyCode)
            {
                case KeyCode.LeftArrow:
                    if (bKeyDownLeft)
                    {
                        onKeyUpLeft();
                    }
                    break;
                case KeyCode.RightArrow:
                    if (bKeyDownRight)
                    {
                        onKeyUpRight();
                    }

                    break;
                case KeyCode.KeypadEnter:

                    onKeyUpEnter();
                    break;
                case KeyCode.Escape:

                    onKeyUpCancel();
                    break;
            }
        }

        /// <summary>
        /// Ending a hold resets the counter and step size, so the next press starts again at one
        /// share.
        /// </summary>
        void onKeyUpLeft()
        {
            longKeyCount = 0;
            updateStep = 1;
            curStep = 0;
            bKeyDownLeft = false;
        }

        void onKeyUpRight()
        {
            longKeyCount = 0;
            updateStep = 1;
            curStep = 0;
            bKeyDownRight = false;
        }


        void onKeyUpEnter()
        {
        }

        void onKeyUpCancel()
        {
        }

        public void onKeyPress(KeyCode keyCode)
        {
            switch (keyCode)
            {
                case KeyCode.LeftArrow:
                    if (bKeyDownLeft)
                    {
                        onKeyPressLeft();
                    }
                    break;
                case KeyCode.RightArrow:
                    if (bKeyDownRight)
                    {
                        onKeyPressRight();
                    }
                    break;
                case KeyCode.KeypadEnter:
                    {
                        onKeyPressEnter();
                    }

                    break;
                case KeyCode.Escape:
                    {
                        onKeyPressCancel();
                    }
                    break;
            }
        }

        /// <summary>
        /// Called once per repeat while a direction is held. Steps fire at count 23 and then every
        /// sixth count (29, 35, ...), and every third step doubles updateStep, so step sizes go 1,
        /// 1, 2, 2, 2, 4, ... With the 0.02 s touch repeat, the first of these steps lands about
        /// 1.04 s after the press.
        /// </summary>
        void onKeyPressLeft()
        {
            // 按键时间
            longKeyCount++;
            if (longKeyCount > 20 && longKeyCount % 6 == 5)
            {
                curStep++;
                if (curStep > 2)
                {
                    curStep = 0;
                    updateStep *= 2;
                }
                onKeyDownLeft();
            }
        }
        /// <summary>
        /// Mirror of onKeyPressLeft that steps upward.
        /// </summary>
        void onKeyPressRight()
        {
            // 按键时间
            longKeyCount++;
            if (longKeyCount > 20 && longKeyCount % 6 == 5)
            {
                curStep++;
                if (curStep > 2)
                {
                    curStep = 0;
                    updateStep *= 2;
                }
                onKeyDownRight();
            }
        }

        void onKeyPressEnter()
        {
        }
        void onKeyPressCancel()
        {
        }

        /// <summary>
        /// Called with no argument to disable; records the state that onKeyDownEnter checks and
        /// shows or hides the selected marker.
        /// </summary>
        void showButtonEnable(bool enable = false)
        {
            bButtonEnable = enable;
            if (ui_bt_enable != null)
            {
                ui_bt_enable.gameObject.SetActive(enable);
            }
        }
        /// <summary>
        /// User drags map the slider fraction to a count by truncation: 0.49 of 12 is 5.88, giving
        /// 5. Only a changed count updates the text and button state.
        /// </summary>
        void onSliderValueChanged(float v)
        {
            if (this.bChangedBySelf)
            {
                if (cur_canBuy_nums > 0)
                {
                    int selected = (int)(v * cur_canBuy_nums);
                    if(cur_selected_nums != selected)
                    {
                        cur_selected_nums = selected;
                        if (cur_selected_nums != 0)
                        {
                            this.ui_cost.gameObject.SetActive(true);
                            this.ui_cost.text = string.Format("总计{0}欢乐豆", cur_selected_nums * 10);
                            showButtonEnable(true);
                        }
                        else
                        {
                            this.ui_cost.gameObject.SetActive(false);
                            showButtonEnable();
                        }
                        this.ui_curSelect_nums.text = cur_selected_nums.ToString();
                    }
                }
            }
            else
            {
                this.bChangedBySelf = true;
            }
        }

        // MonoBehaviour lifecycle method end.
        // Local methods begin.
        public System.Action OnTipsKeyEnterListener = null;

        /// <summary>
        /// Fired from onKeyDownEnter for aid -1 with a nonzero selection; does nothing when no
        /// listener is set.
        /// </summary>
        private void onTipsKeyEnter()
        {
            if (OnTipsKeyEnterListener != null)
            {
                OnTipsKeyEnterListener();
            }
        }
        /// <summary>
        /// Target of InvokeRepeating by name from the left touch handler; it feeds the hold
        /// acceleration without the bKeyDownLeft check that onKeyPress applies.
        /// </summary>
        private void onLeftTouchDown()
        {
            this.onKeyPressLeft();
        }

        private void onRightTouchDown()
        {
            this.onKeyPressRight();
        }
        // Local methods end.
    }
}
