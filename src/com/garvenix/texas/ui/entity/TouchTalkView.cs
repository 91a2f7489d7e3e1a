/*
 * A single-instance Unity panel for in-game chat actions: it switches among three emoticon
 * sub-panels, sends gift and emoticon messages to the game server, shows a timed dealer speech
 * bubble, and tracks a row of toggle buttons whose choice is read back through getButtonStatus.
 * Awake stores the instance and wires every button listener. The static methods show, hide,
 * resetButtons, setCallCoins, setCanShowButtons and getButtonStatus reach that instance from
 * elsewhere, and show creates the view through DialogGlobal when none exists. Gifts and emoticons
 * share a three-second cooldown flag that an Invoke of cleanCD clears. The last entry of
 * ui_sub_view is kept for the toggle-button row and is handled apart from the switchable
 * sub-panels.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.ui.entity
{
    public class TouchTalkView : MonoBehaviour
    {
        private const string SelectString = "☑";
        private const string DeselectString = "☐";
        private const string CallText = "跟注";

        public GameObject ui_background;
        public GameObject ui_view;
        public GameObject[] ui_sub_view;

        public PButton ui_bt_gift;

        public PButton ui_bt_dialog;
        public PButton ui_bt_normal;
        public PButton ui_bt_vip;

        public PButton[] ui_bt_group1;
        public PButton[] ui_bt_group2;
        public PButton[] ui_bt_group3;
        public PButton[] ui_bt_group4;

        public Transform ui_dealer;
        public Text[] ui_bt_text;
        public Sprite ui_bt_sprite_normal;
        public Sprite ui_bt_sprite_selected;

        /// <summary>
        /// Set in Awake and cleared in OnDestroy; the static members that need the view test it for
        /// null first.
        /// </summary>
        private static TouchTalkView m_TouchTalkView;

        /// <summary>
        /// Index of the open sub-panel among the first ui_sub_view.Length-1 entries, or -1 when all
        /// are closed; the tab buttons compare against it to decide between opening and closing.
        /// </summary>
        private int curViewIndex = 0;
        private int curButtonStatus = -1; //0 fold/check 1 check/call 2 call any
        /// <summary>
        /// Static so show can store it before any instance exists; onGift compares the player's
        /// coins against it.
        /// </summary>
        private static long kissCost = 0;
        /// <summary>
        /// Cooldown shared by gifts and emoticons: set on each send, cleared three seconds later by
        /// cleanCD, or at once when a priced emoticon cannot be afforded.
        /// </summary>
        private bool bIsCD = false;
        /// <summary>
        /// showSubSelectView activates the button row only while this is true.
        /// </summary>
        private bool enableShowButtons = false;
        /// <summary>
        /// Last amount given to setCallCoins; resetButtons sets it to -1 so the next setCallCoins
        /// relabels the buttons even when the amount repeats.
        /// </summary>
        private long curCoins = -1;
        public static TouchTalkView Instance
        {
            get { return m_TouchTalkView; }
        }

        void Awake()
        {
            m_TouchTalkView = this;

            showSubViews(-1);
            showSubSelectView(false);
            EventTriggerListener.Get(ui_background).onClick = onClickedBackground;

            ui_bt_gift.AddOnClickedListener(() => {
                onGift();
                Debug.LogError("getButtonStatus ....." + getButtonStatus()); });

            // Each tab button closes its own panel when it is already open, otherwise opens it;
            // showSubViews closes the others and highlights the active tab.
            ui_bt_dialog.AddOnClickedListener(() => {
                AudioManager.getInstance().playSound("sound/确认1");
                if (curViewIndex == 0) {
                    showSubViews(-1);
                }else {
                    showSubViews(0);
                }
            });

            ui_bt_normal.AddOnClickedListener(() => {
                AudioManager.getInstance().playSound("sound/确认1");
                if (curViewIndex == 1) {
                    showSubViews(-1);
                }else {
                    showSubViews(1);
                }
            });

            ui_bt_vip.AddOnClickedListener(() => {
                AudioManager.getInstance().playSound("sound/确认1");
                if (curViewIndex == 2) {
                    showSubViews(-1);
                } else {
                    showSubViews(2);
                }
            });

            for (int i = 0; i < ui_bt_group1.Length; ++i) {
                // Copied on each pass so every lambda captures its own index and not the shared
                // loop variable.
                int index = i;
                ui_bt_group1[i].AddOnClickedListener(() => {
                    AudioManager.getInstance().playSound("sound/确认1");
                    showEmoticon(1, index);
                });
            }

            for (int i = 0; i < ui_bt_group2.Length; ++i) {
                int index = i;
                ui_bt_group2[i].AddOnClickedListener(() => {
                    AudioManager.getInstance().playSound("sound/确认1");
                    showEmoticon(2, index);
                });
            }

            for (int i = 0; i < ui_bt_group3.Length; ++i) {
                int index = i;
                ui_bt_group3[i].AddOnClickedListener(() => {
                    AudioManager.getInstance().playSound("sound/确认1");
                    showEmoticon(3, index);
                });
            }

            // These buttons form a group where at most one is selected and a second click clears
            // it: the clicked button flips state and every other button is forced back to the
            // normal sprite with dimmed text. ui_bt_text is indexed in step with ui_bt_group4.
            for (int i = 0; i < ui_bt_group4.Length; ++i) {
                int index = i;
                ui_bt_group4[i].AddOnClickedListener(() => {
                    for (int j = 0; j < ui_bt_group4.Length; ++j) {
                        if (j == index) {
                            // A button reads as unselected when it has no override and its base
                            // sprite is the normal one, or when its override is the normal sprite;
                            // any other state is treated as selected and switched off.
                            if ((ui_bt_group4[j].transform.GetComponent<Image>().overrideSprite == null
                                && ui_bt_group4[j].transform.GetComponent<Image>().sprite == ui_bt_sprite_normal)
                                || ui_bt_group4[j].transform.GetComponent<Image>().overrideSprite == ui_bt_sprite_normal) {
                                ui_bt_group4[j].transform.GetComponent<Image>().overrideSprite = ui_bt_sprite_selected;
                                ui_bt_text[j].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                                AudioManager.getInstance().playSound("sound/光标移动界面");
                            } else {
                                ui_bt_group4[j].transform.GetComponent<Image>().overrideSprite = ui_bt_sprite_normal;
                                ui_bt_text[j].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                                AudioManager.getInstance().playSound("sound/取消1");
                            }
                        } else {
                            ui_bt_group4[j].transform.GetComponent<Image>().overrideSprite = ui_bt_sprite_normal;
                            ui_bt_text[j].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                        }
                    }

                    // Status follows the visual toggle, e.g. with status 1, clicking index 1 again
                    // gives -1, while clicking index 2 gives 2.
                    if (curButtonStatus == index) {
                        curButtonStatus = -1;
                    } else {
                        curButtonStatus = index;
                    }
                });
            }
        }

       
        void OnDestroy()
        {
            m_TouchTalkView = null;
        }

        // Use this for initialization
        void Start()
        {
            // Puts this view one sibling before the root's TouchPanel child so it renders just
            // behind it; without that child the order is left unchanged.
            Transform tt = base.transform.root;
            Transform t = tt.FindChild("TouchPanel");
            if (t != null) {
                base.transform.SetSiblingIndex(t.GetSiblingIndex() - 1);
            }
        }

        // Update is called once per frame
        void Update()
        {
            if(ui_view.activeSelf)
            {
                // While the view is visible, the Back key, or a right mouse click with fewer than
                // two touches, closes the open sub-panel.
                if (Keyboard.isKeyDownBack || Input.GetMouseButtonDown(1) && Input.touchCount < 2) {
                    onClickedBackground(null);
                }
            }
        }

        /// <summary>
        /// Passing -1 closes every sub-panel; the loop stops before the last entry so the button
        /// row keeps its own state. The active tab turns white and the others grey at 0.65.
        /// </summary>
        private void showSubViews(int index)
        {
            curViewIndex = index;
            for (int i = 0; i < ui_sub_view.Length - 1; ++i)
            {
                ui_sub_view[i].SetActive( i == index );
            }
            ui_bt_normal.GetComponent<Image>().color = index == 1 ? Color.white : new Color(0.65f, 0.65f, 0.65f);
            ui_bt_dialog.GetComponent<Image>().color = index == 0 ? Color.white : new Color(0.65f, 0.65f, 0.65f);
            ui_bt_vip.GetComponent<Image>().color = index == 2 ? Color.white : new Color(0.65f, 0.65f, 0.65f);
        }

        /// <summary>
        /// The row appears only when it is both requested here and allowed by enableShowButtons.
        /// </summary>
        private void showSubSelectView(bool bShowed = false)
        {
            ui_sub_view[ui_sub_view.Length - 1].SetActive(bShowed && enableShowButtons);
        }

        private bool bShowSubSelectedView()
        {
            return ui_sub_view[ui_sub_view.Length - 1].activeSelf;
        }

        /// <summary>
        /// Sizes the bubble background to the text's preferred width plus 30, then pops the bubble
        /// in from scale zero over 0.6 s and plays the kiss sound at the end when asked. DOKill
        /// first stops an earlier bubble's tweens, so a new message restarts the scale and the
        /// three-second hide timer.
        /// </summary>
        public void showGirlMsg(string msg, bool kiss)
        {
            ui_dealer.gameObject.SetActive(true);
            var background = ui_dealer.Find("backage");
            var txt = ui_dealer.Find("msg");
            Text label = txt.gameObject.GetComponent<Text>();
            label.text = msg;
            float width = label.preferredWidth;
            Vector2 size = background.gameObject.GetComponent<RectTransform>().sizeDelta;
            background.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width + 30, size.y);
            ui_dealer.DOKill();
            ui_dealer.localScale = Vector3.zero;
            ui_dealer.DOScale(Vector3.one, 0.6f).OnComplete(()=>{
                if (kiss) {
                    AudioManager.getInstance().playSound("sound/game/KISS");
                }
            });
            // The target is the current position, so this tween only delays hideGirlMsg by three
            // seconds.
            ui_dealer.DOMove(ui_dealer.position, 3f).OnComplete(()=>{ 
                hideGirlMsg();
            }) ;
        }

        /// <summary>
        /// Killing tweens here also stops the pending timer, then the bubble shrinks over 0.1 s and
        /// is deactivated.
        /// </summary>
        void hideGirlMsg()
        {
            ui_dealer.DOKill();
            ui_dealer.DOScale(Vector3.zero, 0.1f).OnComplete(()=> {
                ui_dealer.gameObject.SetActive(false);
            });
        }

        private void onClickedBackground(GameObject o)
        {
            showSubViews(-1);
        }


        /// <summary>
        /// Stores the gift cost first, then creates the view through DialogGlobal when no instance
        /// exists or reactivates ui_view when one does.
        /// </summary>
        public static void show(long kissCost = 0)
        {
            TouchTalkView.kissCost = kissCost;
            if (m_TouchTalkView == null)
            {
                DialogGlobal.showTouchTalkView();
            }
            else
            {
                m_TouchTalkView.ui_view.SetActive(true);
            }
        }

        /// <summary>
        /// Only ui_view is deactivated; the instance and its state remain, so a later show reuses
        /// them.
        /// </summary>
        public static void hide(bool bDestroy = false)
        {
            if (m_TouchTalkView != null)
            {
                m_TouchTalkView.ui_view.SetActive(false);
            }
        }

        private void cleanCD()
        {
            bIsCD = false;
        }

        /// <summary>
        /// The coin check comes before the cooldown check, so an unaffordable gift toasts even
        /// during cooldown. Sends command 35 with emoticon type 0, index 0 and the room id; the
        /// analytics event is logged only when sendData returns true.
        /// </summary>
        private void onGift()
        {
            if (DataGlobal.player.coins < kissCost) {
                DialogGlobal.toast("您的金币不足!");
                return;
            }
            if (bIsCD) {
                return;
            }
            bIsCD = true;
            Invoke("cleanCD", 3f);
            showSubViews(-1);
            AudioManager.getInstance().playSound("sound/确认1");
            System.Collections.Hashtable pData = new System.Collections.Hashtable();
            System.Collections.Hashtable pEmotion = new System.Collections.Hashtable();
            pEmotion.Add("type", 0);
            pEmotion.Add("index", 0);
            pData.Add("e", pEmotion);
            pData.Add("r", DataGlobal.player.roomID);

            if (SocketGlobal.sendData(CMDType.GAME, 35, pData)) {
                DCEvent.onEvent("表情", "打赏");
            }
        }

        private void showEmoticon(int type, int index)
        {
            // Type 3 needs VIP level 3 or higher and a vipExpire not earlier than Util.getUtcTime;
            // each failing case shows its own toast and returns before the cooldown is touched.
            if (type == 3) {
                int level =  Util.getVipLevelFromExp(DataGlobal.player.vipExp);
                bool warning = true;
                if (level == 0) {
                    DialogGlobal.toast("您还不是VIP，请先充值");
                } else if (level < 3) {
                    DialogGlobal.toast("VIP表情需要VIP3及以上哦");
                } else if (DataGlobal.player.vipExpire < Util.getUtcTime()) {
                    DialogGlobal.toast("您的VIP已经到期，请先续费");
                } else {
                    warning = false;
                }
                if (warning) {
                    return;
                }
            }

            // Cooldown is checked after the VIP test, so a refused VIP emoticon does not start a
            // cooldown.
            if (bIsCD) {
                return;
            }
            bIsCD = true;
            Invoke("cleanCD", 3f);
            showSubViews(-1);
            AudioManager.getInstance().playSound("sound/确认1");
            sendEmoticonSocket(type, index);
        }

        /// <summary>
        /// Static, so it reaches the view only through m_TouchTalkView. For type 1, indexes 2 and 4
        /// cost 1000 and 3 and 5 cost 500, the rest are free; e.g. index 3 with 400 coins shows a
        /// toast and returns. That refusal cancels the cooldown started in showEmoticon so another
        /// choice can be sent at once.
        /// </summary>
        private static void sendEmoticonSocket(int type, int index)
        {
            if (type == 1) {
                long price = 0;
                if (index == 2 || index == 4) {
                    price = 1000;
                } else if (index == 3 || index == 5) {
                    price = 500;
                }
                if (price > DataGlobal.player.coins) {
                    DialogGlobal.toast("您的金币不足!");
                    if (m_TouchTalkView != null) {
                        m_TouchTalkView.CancelInvoke("cleanCD");
                        m_TouchTalkView.bIsCD = false;
                    }
                    return;
                }
            }
            // Same payload shape as onGift: "e" carries type and index, "r" the room id.
            System.Collections.Hashtable pData = new System.Collections.Hashtable();
            System.Collections.Hashtable pEmotion = new System.Collections.Hashtable();
            pEmotion.Add("type", type);
            pEmotion.Add("index", index);
            pData.Add("e", pEmotion);
            pData.Add("r", DataGlobal.player.roomID);

            if (SocketGlobal.sendData(CMDType.GAME, 35, pData)) {
                string eventName = "未知表情";
                if (type == 1) {
                    eventName = "问候" + index;
                } else if (type == 2) {
                    eventName = "普通" + index;
                } else if (type == 3) {
                    eventName = "VIP" + index;
                }
                DCEvent.onEvent("表情", eventName);
            }
        }

        /// <summary>
        /// Returns the first two toggle buttons to their no-bet labels, normal sprite and dimmed
        /// text. With newGame the third button is reset too and the status cleared; otherwise a
        /// chosen status 2 carries into the next round while 0 or 1 is cleared.
        /// </summary>
        public static void resetButtons(bool newGame = false)
        {
            Debug.LogError("Reset!");
            if (m_TouchTalkView != null) {
                m_TouchTalkView.ui_bt_text[0].text = "弃牌/过牌";
                m_TouchTalkView.ui_bt_text[1].text = "过牌";
                m_TouchTalkView.ui_bt_group4[0].transform.GetComponent<Image>().overrideSprite = m_TouchTalkView.ui_bt_sprite_normal;
                m_TouchTalkView.ui_bt_group4[1].transform.GetComponent<Image>().overrideSprite = m_TouchTalkView.ui_bt_sprite_normal;
                m_TouchTalkView.ui_bt_text[0].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                m_TouchTalkView.ui_bt_text[1].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                if (newGame) {
                    m_TouchTalkView.ui_bt_text[2].text = "跟任何注";
                    m_TouchTalkView.curButtonStatus = -1;
                    m_TouchTalkView.ui_bt_group4[2].transform.GetComponent<Image>().overrideSprite = m_TouchTalkView.ui_bt_sprite_normal;
                    m_TouchTalkView.ui_bt_text[2].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                } else {
                    if (m_TouchTalkView.curButtonStatus != 2) { 
                        m_TouchTalkView.curButtonStatus = -1;
                    }
                }
                m_TouchTalkView.curCoins = -1;
            }
        }

        /// <summary>
        /// With no instance it returns -1, the same value as nothing selected.
        /// </summary>
        public static int getButtonStatus()
        {
            if (m_TouchTalkView != null)
            {
                Debug.Log("getButtonStatus m_TouchTalkView:" +m_TouchTalkView.curButtonStatus);
                return m_TouchTalkView.curButtonStatus;
            }
            Debug.Log("getButtonStatus:" +-1);
            return -1;
        }

        /// <summary>
        /// Skips all work when the amount is unchanged. Zero restores the no-bet labels; a positive
        /// amount relabels the first button and sets the second to CallText followed by the amount,
        /// e.g. 200 gives CallText + "200". Either way the second button is deselected, and a
        /// stored status 1 is cleared because the amount it was chosen for has changed.
        /// </summary>
        public static void setCallCoins(long coins)
        {
            if (m_TouchTalkView != null) {
                Debug.LogError("set coins:" + coins + " status:" + m_TouchTalkView.curButtonStatus);
                if (m_TouchTalkView.curCoins == coins) {
                    return;
                }
                m_TouchTalkView.curCoins = coins;
                if (coins == 0) {
                    m_TouchTalkView.ui_bt_text[0].text = "弃牌/过牌";
                    m_TouchTalkView.ui_bt_text[1].text = "过牌";
                    m_TouchTalkView.ui_bt_group4[1].transform.GetComponent<Image>().overrideSprite = m_TouchTalkView.ui_bt_sprite_normal;
                    m_TouchTalkView.ui_bt_text[1].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                } else {
                    m_TouchTalkView.ui_bt_text[0].text = "弃牌";
                    (m_TouchTalkView.ui_bt_group4[1]).gameObject.SetActive(true);
                    m_TouchTalkView.ui_bt_text[1].text = CallText + coins;
                    m_TouchTalkView.ui_bt_group4[1].transform.GetComponent<Image>().overrideSprite = m_TouchTalkView.ui_bt_sprite_normal;
                    m_TouchTalkView.ui_bt_text[1].color = new Color(1.0f, 1.0f, 1.0f, 0.57f);
                }
                if (m_TouchTalkView.curButtonStatus == 1) {
                    m_TouchTalkView.curButtonStatus = -1;
                }
            }
        }

        /// <summary>
        /// Stores the flag, then shows or hides the row only when its current state differs from
        /// the new one.
        /// </summary>
        public static void setCanShowButtons(bool enable)
        {
            if (m_TouchTalkView != null) {
                m_TouchTalkView.enableShowButtons = enable;
                if (!enable && m_TouchTalkView.bShowSubSelectedView()) {
                    m_TouchTalkView.showSubSelectView(false);
                } else if (enable && !m_TouchTalkView.bShowSubSelectedView()) {
                    m_TouchTalkView.showSubSelectView(true);
                }
            }
        }
    }
}
