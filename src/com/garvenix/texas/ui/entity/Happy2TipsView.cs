/*
 * Runs a scripted tutorial for the "欢乐夺宝" draw screen: a chain of step methods shows and hides
 * masks, guide characters and text, and fills the item view with locally built sample Hashtables
 * instead of server data. Each step clears the click and Enter handlers it was woken by, then
 * points the masks and onKeyEnter at the next step, so only one step is armed at a time. Some
 * steps also advance on a timer via Invoke, and a later click cancels that timer. The player's
 * bean count goes up by 10 for the gift and down by 10 for the purchase. At the end the view hides
 * itself, sends a SYSTEM message and sets the player's guide2 flag.
 */
using UnityEngine;
using System.Collections;
using System;
using com.garvenix.texas.ui.scene;
using com.garvenix.texas.net;
using DG.Tweening;
using UnityEngine.UI;

namespace com.garvenix.texas.ui.entity
{
    public class Happy2TipsView : MonoBehaviour
    {
        public Happy2Item m_Happy2Items;
        public Happy2CheckBuyView m_Happy2CheckBuyView;
        public MaskFilter ui_mask1;
        public MaskFilter ui_mask2;
        public GameObject ui_girl1;
        public GameObject ui_girl2;
        public Text ui_girl2_txt;
        public Text ui_event_tips;
        public GameObject ui_bean;
        public Transform ui_bean_origin_pos;
        public Transform ui_bean_target_pos;

        /// <summary>
        /// Handler for the Enter key in the current step, or null between steps so a key press does
        /// nothing.
        /// </summary>
        private Action onKeyEnter;

        void Awake()
        {

            // Sample draw in the OPENING state with 4 of 5 places taken, so one more purchase
            // fills it as the later guide text says.
            Hashtable ht = new Hashtable();
            ht["status"] = "OPENING";
            ht["aid"] = (int)-1;   // 奖品id
            ht["id"] = "0000000001";   // 活动id，每期活动不一样
            ht["itemName"] = "20W金币";  // 产品名称
            ht["itemImg"] = "common/icon/coins2";    // 商品图片地址
            ht["current"] = (int)4;    // 当前抽奖人数
            ht["all"] = (int)5; // 最大抽奖人数

            m_Happy2Items.initView(ht);

            // Only mobile builds change the continue hint text; other platforms keep the text set
            // on the component.
            if (PublishConfig.bMobilePlatform)
            {
                ui_event_tips.text = "点击后继续";
            }

            // Runs synchronously from Awake, so the view starts in step one's layout.
            onStep01();
        }

        public void onKeyDown(KeyCode keyCode)
        {
            // Only the keypad Enter key advances the guide; nothing happens if no step is armed.
            if (keyCode == KeyCode.KeypadEnter && onKeyEnter != null)
            {
                onKeyEnter();
            }
        }

        // 欢迎新玩家
        private void onStep01()
        {
            this.m_Happy2CheckBuyView.gameObject.SetActive(false);
            this.ui_mask1.gameObject.SetActive(true);
            this.ui_mask2.gameObject.SetActive(false);
            this.ui_girl1.SetActive(true);
            this.ui_girl2.SetActive(false);
            this.ui_bean.SetActive(false);
            this.ui_event_tips.gameObject.SetActive(false);

            // Input is wired only after a 1 second delay, so clicks during the first second are
            // not handled.
            Invoke("onStep02", 1);
        }

        // 点击后继续
        private void onStep02()
        {
            EventTriggerListener.Get(this.ui_girl1).onClick = delegate(GameObject o)
            {
                onStep03();
            };
            // The girl, the mask, its background and the Enter key all lead to onStep03; onStep03
            // clears these handlers first so the step runs once.
            this.ui_mask1.OnBackgroundClickedListener = onStep03;
            this.ui_mask1.OnMaskClickedListener = onStep03;
            this.onKeyEnter = onStep03;
        }

        // 女试者
        private void onStep03()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            EventTriggerListener.Get(this.ui_girl1).onClick = null;
            this.ui_mask1.OnBackgroundClickedListener = null;
            this.ui_mask1.OnMaskClickedListener = null;
            this.ui_mask1.gameObject.SetActive(false);
            this.ui_girl1.SetActive(false);
            this.ui_mask2.gameObject.SetActive(true);
            this.ui_girl2.SetActive(true);

            ui_girl2_txt.text = "欢乐豆可以在左边用来夺宝。";
            ui_mask2.OnBackgroundClickedListener = onStep03_1;
            ui_mask2.OnMaskClickedListener = onStep03_1;
            this.onKeyEnter = onStep03_1;

            // Advances by itself after 10 seconds if the player does nothing.
            Invoke("onStep03_1", 10);
        }

        // 女试者
        private void onStep03_1()
        {
            AudioManager.getInstance().playSound("sound/确认1");
            // Cancels the 10 second timer so that a click followed by the timer does not run this
            // step twice.
            CancelInvoke("onStep03_1");
            this.ui_mask2.OnBackgroundClickedListener = null;
            this.ui_mask2.OnMaskClickedListener = null;
            this.onKeyEnter = null;

            ui_girl2_txt.text = "送你10个欢乐豆，赶快买一份吧。";
            ui_mask2.OnBackgroundClickedListener = onStep03_2;
            ui_mask2.OnMaskClickedListener = onStep03_2;
            this.onKeyEnter = onStep03_2;
            this.ui_event_tips.gameObject.SetActive(true);
        }

        // 女试者
        private void onStep03_2()
        {
            this.ui_event_tips.gameObject.SetActive(false);
            AudioManager.getInstance().playSound("sound/确认1");
            // Clears the handlers first, so more clicks during the bean animation cannot start a
            // second set of beans.
            EventTriggerListener.Get(this.ui_girl1).onClick = null;
            this.ui_mask2.OnBackgroundClickedListener = null;
            this.ui_mask2.OnMaskClickedListener = null;
            this.onKeyEnter = null;

            for (int i = 0; i < 10; ++i)
            {
                // The for loop variable is one shared variable, so each closure needs its own
                // copy; otherwise every callback would see 10 and the step would never advance.
                var idx = i;
                GameObject go = GameObject.Instantiate(this.ui_bean);
                go.transform.SetParent(transform.root);
                go.transform.localScale = Vector3.one;
                go.transform.position = this.ui_bean_origin_pos.position;
                go.SetActive(true);

                // Each bean takes 0.15 s and starts 0.06 s after the one before, so the tenth (idx
                // 9) starts at 0.54 s and lands at 0.69 s, the last to finish.
                go.transform.DOMove(this.ui_bean_target_pos.position, 0.15f).OnComplete(() =>
                {
                    GameObject.Destroy(go);
                    if(idx==9)
                    {
                        Hashtable bean = new Hashtable();
                        // Only the last bean's callback adds the 10 beans and calls onStep04, so
                        // this runs once after all beans are gone.
                        bean["bean"] = (long)(DataGlobal.player.bean + 10);
                        DataGlobal.player.updateProfile(bean);

                        this.onStep04();
                    }
                }).SetDelay(i * 0.06f);

                AudioManager.getInstance().playSound("sound/金币掉落");
            }
        }

        // 女试者
        private void onStep04()
        {
            ui_girl2_txt.text = "第1个商品,还差1份就开奖啦\n赶快点击确认购买吧";

            this.ui_event_tips.gameObject.SetActive(true);
            // Only a mask click or Enter continues here; the background listener stays null.
            this.ui_mask2.OnMaskClickedListener = onStep05;
            this.onKeyEnter = onStep05;
        }

        private void onStep05()
        {
            this.ui_event_tips.gameObject.SetActive(false);
            AudioManager.getInstance().playSound("sound/确认1");
            this.ui_mask2.OnMaskClickedListener = null;
            this.onKeyEnter = null;

            this.m_Happy2CheckBuyView.gameObject.SetActive(true);
            // The buy dialog gets the same item view and the bean count that now includes the
            // gift; its OnTipsKeyEnterListener is how the guide moves on.
            this.m_Happy2CheckBuyView.initView(m_Happy2Items, DataGlobal.player.bean);

            this.m_Happy2CheckBuyView.OnTipsKeyEnterListener = this.onStep06;
        }

        // 购买
        private void onStep06()
        {
            this.m_Happy2CheckBuyView.OnTipsKeyEnterListener = null;
            this.m_Happy2CheckBuyView.gameObject.SetActive(false);
            this.ui_girl2_txt.transform.parent.gameObject.SetActive(true);
            this.ui_girl2_txt.text = "等着，10秒后就要开奖了哦。";

            Hashtable bean = new Hashtable();
            // Takes back the 10 gifted beans as the purchase price, so the bean count ends where
            // it began.
            bean["bean"] = (long)(DataGlobal.player.bean - 10);
            DataGlobal.player.updateProfile(bean);

            Hashtable ht = new Hashtable();
            ht["status"] = "RAISED";
            ht["aid"] = (int)-1;   // 奖品id
            ht["id"] = "0000000001";   // 活动id，每期活动不一样
            ht["itemName"] = "20W金币";  // 产品名称
            ht["itemImg"] = "common/icon/coins2";    // 商品图片地址
            ht["current"] = (int)4;    // 当前抽奖人数
            ht["all"] = (int)5; // 最大抽奖人数
            ht["endTime"] = (int)(0);
            ht["nowTime"] = (int)(0);
            ht["awardTime"] = (int)10000;

            m_Happy2Items.initView(ht);

            // The draw is shown as RAISED, and onStep07 is scheduled 11 seconds later to show the
            // result.
            Invoke("onStep07", 11f);
        }

        // 获奖
        private void onStep07()
        {
            this.ui_girl2_txt.text = "恭喜您！中奖了。记得多来“欢乐夺宝”抽奖哦！";

            Hashtable ht = new Hashtable();
            ht["status"] = "DONE";
            ht["aid"] = (int)-1;   // 奖品id
            ht["id"] = "0000000001";   // 活动id，每期活动不一样
            ht["itemName"] = "20W金币";  // 产品名称
            ht["itemImg"] = "common/icon/coins2";    // 商品图片地址
            ht["current"] = (int)4;    // 当前抽奖人数
            ht["all"] = (int)5; // 最大抽奖人数
            ht["startTime"] = (int)0;
            ht["endTime"] = (int)0;
            ht["nowTime"] = (int)0;
            ht["awardTime"] = (int)5000;
            Hashtable winner = new Hashtable();
            // The winner is the current player, so the tutorial always ends with the player
            // winning.
            winner["uuid"] = DataGlobal.player.coolNum;
            winner["nick"] = DataGlobal.player.nick;
            ht["winner"] = winner;

            m_Happy2Items.initView(ht);

            ui_mask2.OnBackgroundClickedListener = onStep08;
            ui_mask2.OnMaskClickedListener = onStep08;
            this.onKeyEnter = onStep08;
            // Closes by itself after 3.5 seconds unless the player clicks or presses Enter first.
            Invoke("onStep08", 3.5f);
        }

        private void onStep08()
        {
            // Stops the pending timer so a click followed by the timer does not send the message
            // twice.
            CancelInvoke("onStep08");
            AudioManager.getInstance().playSound("sound/确认1");
            this.gameObject.SetActive(false);
            Hashtable msgRC = new Hashtable();
            // Sends command 23 of CMDType.SYSTEM with an empty body, then sets guide2 to 1 on the
            // player.
            SocketGlobal.sendData(CMDType.SYSTEM, 23, msgRC);
            DataGlobal.player.guide2 = 1;
        }
    }
}
