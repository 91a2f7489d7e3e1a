/*
 * Shows the entry dialog for a room and reports the player's choice: use a ticket, pay coins once
 * or at a chosen multiple, or go to a purchase screen. The static show either answers at once or
 * asks DialogGlobal for a view, and that view's initView stores the cost and callback and
 * activates one sub-view. Key and touch input both pass through onKeyDown, which calls the
 * callback with a Hashtable and hides the dialog. The static bShowed flag blocks a second show
 * until OnDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

// 入场盲注界面
namespace com.garvenix.texas.ui.entity
{
    public class EnterRoomDialog : MonoBehaviour
    {
        /// <summary>
        /// Each value's integer is used as a bag item key, and the digit ending each name selects a
        /// title sprite and a QuickPayView.OnWhere entry, so every name must end in a digit.
        /// </summary>
        public enum GameType
        {
            Happy01 = 1001, // 欢乐场01
            Happy02 = 1002,

            Happy03 = 1005,
            Happy04 = 1006,
            SNG01 = -1,          // 三人场
            SNG02 = 1003,
            SNG03 = 1004,
        };
        public Sprite happyCard;
        public Sprite sngCard;
        public Sprite[] roomTitleSprite;
        public Image ui_ticketTitle;
        public Image ui_ticket;
        public Text ui_cardNum;
        public GameObject ui_cardView;

        public GameObject ui_quickBuy;
        public Text ui_quickBuy_msg;
        public GameObject ui_checkView;
        public Text ui_checkView_msg;
        public GameObject ui_multipleView;
        public Text ui_multipleView_msg;
        public Navigator ui_multipleNavigator;

        public GameObject[] ui_touch_sures;
        public GameObject[] ui_touch_cancels;
        private bool bStarted;

        public System.Action onDestroyListener;
        /// <summary>
        /// Static, so it is shared by all instances: it is set when show receives a view and
        /// cleared in OnDestroy, and while it is set show returns without doing anything.
        /// </summary>
        private static bool bShowed = false;
        /// <summary>
        /// Set by initView; together with bStarted it gates onKeyDown, so input that arrives before
        /// setup is ignored.
        /// </summary>
        private bool bInited;
        private GameType gameType;
        private long cost;
        private long golds;
        private bool bMult;
        /// <summary>
        /// Receives a Hashtable whose "name" is "enter" or "cancel"; enter results also carry
        /// "type" ("card" or "coins"), and coin results carry "ratio" as the buy-in multiple.
        /// </summary>
        private System.Action<Hashtable> callback;
        /// <summary>
        /// Wires every confirm touch target to act as KeypadEnter and every cancel target as
        /// Escape, so touches follow the same path as keys; null array entries are skipped.
        /// </summary>
        void Start()
        {
            if (ui_quickBuy_msg != null)
            {
                ui_quickBuy_msg.gameObject.SetActive(false);
            }
            initNavigator();
            bStarted = true;

            if (ui_touch_sures != null)
            {
                for (int i = 0; i < ui_touch_sures.Length; i++)
                {
                    if (ui_touch_sures[i] != null)
                    {
                        EventTriggerListener.Get(ui_touch_sures[i]).onClick = delegate (GameObject o)
                        {
                            onKeyDown(KeyCode.KeypadEnter);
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
                            onKeyDown(KeyCode.Escape);
                        };
                    }
                }
            }
        }

        void Update()
        {

        }

        /// <summary>
        /// Binds each navigator entry for multiple index + 1. Hover plays a sound and shows that
        /// price, activation plays a sound and buys in at that multiple, and a click on the button
        /// runs the same activation delegate.
        /// </summary>
        void initNavigator()
        {
            ui_multipleNavigator.exitAction = delegate ()
            {
            };
            int count = ui_multipleNavigator.singleSelect.list.Length;

            ui_multipleNavigator.initDelegates(count);

            for (int i = 0; i < count; i++)
            {
                // Copying the loop variable gives each closure its own index; capturing i directly
                // would leave every delegate seeing the value i has after the loop.
                int index = i;
                ui_multipleNavigator.setNavigatorHover(index, delegate ()
                {
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                    this.updateMultViewMsg(index);
                });
                ui_multipleNavigator.setNavigatorActive(index, delegate ()
                {
                    AudioManager.getInstance().playSound("sound/确认1");
                    this.onMutlViewButtonEvent(index);
                });


                ButtonSwap swap = ui_multipleNavigator.singleSelect.list[i];
                EventTriggerListener.Get(swap.gameObject).onClick = delegate (GameObject o)
                {
                    ui_multipleNavigator.ActiveDelegates[index]();
                };

            }

        }
        void OnDestroy()
        {
            if (onDestroyListener != null)
            {
                onDestroyListener();
            }
            bShowed = false;
        }

        /// <summary>
        /// Dispatches a key to the active sub-view. Escape sends cancel and hides, then still falls
        /// through to the checks below, so in the multiple view it is also passed to the navigator.
        /// KeypadEnter confirms in the card and check views and opens the purchase screen from the
        /// quick-buy view.
        /// </summary>
        public void onKeyDown(KeyCode keyCode)
        {
            if (!bInited || !bStarted)
            {
                return;
            }
            if (keyCode == KeyCode.Escape)
            {
                if (callback != null)
                {
                    Hashtable ht = new Hashtable();
                    ht["name"] = "cancel";
                    callback(ht);
                }
                hide();
            }
            if (this.ui_cardView.activeSelf)
            {
                if (keyCode == KeyCode.KeypadEnter)
                {
                    if (callback != null)
                    {
                        Hashtable ht = new Hashtable();
                        ht["name"] = "enter";
                        ht["type"] = "card";
                        callback(ht);
                    }
                    hide();
                }

            }
            else if (this.ui_checkView.activeSelf)
            {
                if (keyCode == KeyCode.KeypadEnter)
                {
                    // When coins fall short, checkCoinsEnough has already opened the purchase
                    // screen and no enter result is sent; the dialog hides either way.
                    if (checkCoinsEnough(this.cost))
                    {
                        if (callback != null)
                        {
                            Hashtable ht = new Hashtable();
                            ht["name"] = "enter";
                            ht["type"] = "coins";
                            ht["ratio"] = 1;
                            callback(ht);
                        }
                    }
                    hide();
                }
            }
            else if (this.ui_multipleView.activeSelf)
            {
                ui_multipleNavigator.navigate(keyCode);
            }
            else if (this.ui_quickBuy.activeSelf && keyCode == KeyCode.KeypadEnter)
            {
                string name = gameType.ToString();

                // Derives the purchase-screen entry from the type name: the last digit plus 4 for
                // Happy types, or plus 8 for SNG types. Happy02 gives 6 and SNG03 gives 11, and
                // Enum.Parse reads that number as an OnWhere value.
                int ID = name[name.Length - 1] - '0';
                bool bHappy = name.StartsWith("Happy");
                if (bHappy)
                {
                    ID += 4;
                }
                else
                {
                    ID += 8;
                }
                // 自动跳转到购买界面
                QuickPayView.show((QuickPayView.OnWhere)System.Enum.Parse(typeof(QuickPayView.OnWhere), ID.ToString()), delegate (bool onSuccess)
                {
                    // When the purchase screen finishes, whatever onSuccess says, the caller gets
                    // cancel and this dialog closes.
                    if (callback != null)
                    {
                        Hashtable ht = new Hashtable();
                        ht["name"] = "cancel";
                        callback(ht);
                    }
                    hide();
                }, true);
            }
        }

        public void handleKey()
        {
            // && binds tighter than ||, so the back key always counts, while a right click counts
            // only with fewer than two touches. The else-if chain passes at most one key per call.
            if (Keyboard.isKeyDownBack || (Input.GetMouseButtonDown(1)) && Input.touchCount < 2)
            {
                this.onKeyDown(KeyCode.Escape);
            }
            else if (Keyboard.isKeyDownMenu)
            {
                this.onKeyDown(KeyCode.Menu);
            }
            else if (Keyboard.isKeyDownLeft)
            {
                this.onKeyDown(KeyCode.LeftArrow);
            }
            else if (Keyboard.isKeyDownRight)
            {
                this.onKeyDown(KeyCode.RightArrow);
            }
            else if (Keyboard.isKeyDownUp)
            {
                this.onKeyDown(KeyCode.UpArrow);
            }
            else if (Keyboard.isKeyDownDown)
            {
                this.onKeyDown(KeyCode.DownArrow);
            }
            else if (Keyboard.isKeyDownEnter)
            {
                this.onKeyDown(KeyCode.KeypadEnter);
            }
        }


        /// <summary>
        /// Buys in at multiple index + 1: with cost 1000 and index 2, the check is against 3000
        /// coins and the result carries ratio 3. The dialog hides whether or not the coins
        /// sufficed.
        /// </summary>
        void onMutlViewButtonEvent(int index)
        {
            if (checkCoinsEnough(cost * (index + 1)))
            {
                if (callback != null)
                {
                    Hashtable ht = new Hashtable();
                    ht["name"] = "enter";
                    ht["type"] = "coins";
                    ht["ratio"] = index + 1;
                    callback(ht);
                }

            }
            hide();
        }

        /// <summary>
        /// Returns true when the player's coins cover value. Otherwise it opens the purchase screen
        /// for this room type, whose completion sends cancel and hides, and returns false.
        /// </summary>
        bool checkCoinsEnough(long value)
        {
            if (DataGlobal.player.coins >= value)
            {
                return true;
            }

            string name = gameType.ToString();

            int ID = name[name.Length - 1] - '0';
            bool bHappy = name.StartsWith("Happy");
            if (bHappy)
            {
                ID += 4;
            }
            else
            {
                ID += 8;
            }
            // 自动跳转到购买界面
            QuickPayView.show((QuickPayView.OnWhere)System.Enum.Parse(typeof(QuickPayView.OnWhere), ID.ToString()), delegate (bool onSuccess)
            {
                if (callback != null)
                {
                    Hashtable ht = new Hashtable();
                    ht["name"] = "cancel";
                    callback(ht);
                }
                hide();
            }, true);
            return false;
        }

        /// <summary>
        /// Stores the arguments and picks one sub-view. It shows the card view if the bag holds the
        /// item keyed by the type's integer, otherwise the check or multiple view if coins cover
        /// cost, otherwise the purchase screen. Setting bInited makes onKeyDown start responding.
        /// </summary>
        void initView(GameType gtp, long cost, long golds, bool bMult, System.Action<Hashtable> callback)
        {
            this.gameType = gtp;
            this.cost = cost;
            this.golds = golds;
            this.bMult = bMult;
            this.callback = callback;
            this.bInited = true;
            int key = (int)gtp;
            if (BagInfo.getInstance().hasItem(key))
            {
                int count = BagInfo.getInstance().getNumberOfItem(key);
                this.ui_cardView.SetActive(true);
                this.ui_quickBuy.SetActive(false);
                this.ui_checkView.SetActive(false);
                this.ui_multipleView.SetActive(false);

                this.ui_cardNum.text = count.ToString();
                // Shrinks the font as the count gains digits: 7 shows at 120, 42 at 70 and 150 at
                // 45.
                if (count < 10)
                {
                    ui_cardNum.fontSize = 120;
                }
                else if (count < 100)
                {
                    ui_cardNum.fontSize = 70;
                }
                else
                {
                    ui_cardNum.fontSize = 45;
                }
                ui_cardView.SetActive(true);
                ui_quickBuy.SetActive(false);
                ui_checkView.SetActive(false);
                ui_multipleView.SetActive(false);

                updateCardViewImage();
            }
            else if (DataGlobal.player.coins >= cost)
            {
                Debug.Log("---------->>>>>>>:" + bMult);
                ui_cardView.SetActive(false);
                ui_quickBuy.SetActive(false);
                // bMult chooses between a single confirmation and the multiple view, which starts
                // by showing the price for a 1x buy-in.
                ui_checkView.SetActive(!bMult);
                ui_multipleView.SetActive(bMult);
                if (!bMult)
                {
                    ui_checkView_msg.text = string.Format("确定支付{0}金币，换取{1}游戏币\n报名参赛吗？", Util.formatChips(this.cost), Util.formatChips(this.golds));
                }
                else
                {
                    updateMultViewMsg(0);
                }
            }
            else
            {
                // Hides the card, check and multiple views and opens the purchase screen directly;
                // its completion reports cancel and hides this dialog.
                ui_cardView.SetActive(false);
                ui_checkView.SetActive(false);
                ui_multipleView.SetActive(false);
                string name = gameType.ToString();

                int ID = name[name.Length - 1] - '0';
                bool bHappy = name.StartsWith("Happy");
                if (bHappy)
                {
                    ID += 4;
                }
                else
                {
                    ID += 8;
                }
                // 自动跳转到购买界面
                QuickPayView.show((QuickPayView.OnWhere)System.Enum.Parse(typeof(QuickPayView.OnWhere), ID.ToString()), delegate (bool onSuccess)
                {
                    if (this.callback != null)
                    {
                        Hashtable ht = new Hashtable();
                        ht["name"] = "cancel";
                        this.callback(ht);
                    }
                    hide();
                }, true);

            }
        }

        /// <summary>
        /// Shows the total for multiple index + 1: index 1 with cost 500 shows 1000, formatted
        /// through Util.formatChips, for a 2x buy-in.
        /// </summary>
        void updateMultViewMsg(int index)
        {
            string msg = string.Format("花费{0}金币进行{1}倍买入", Util.formatChips(cost * (index + 1)), (index + 1));
            ui_multipleView_msg.text = msg;
        }

        /// <summary>
        /// Picks the title sprite by type: Happy01..Happy04 take indexes 0..3 (digit - 1) and
        /// SNG01..SNG03 take 4..6 (digit + 3). roomTitleSprite therefore needs seven entries for
        /// SNG03, and the ticket image is happyCard or sngCard.
        /// </summary>
        void updateCardViewImage()
        {
            string name = gameType.ToString();

            int index = name[name.Length - 1] - '0';
            bool bHappy = name.StartsWith("Happy");

            index = index + (bHappy ? -1 : 3);
            Sprite sp = roomTitleSprite[index];
            ui_ticketTitle.overrideSprite = sp;
            ui_ticket.overrideSprite = bHappy ? happyCard : sngCard;
        }

        public static void show(GameType gtp, long cost, long golds, bool bMult, System.Action<Hashtable> callback)
        {
            if (bShowed)
            {
                return;
            }

            // For SNG types the dialog is skipped when coins cover cost and no ticket is held. The
            // caller gets enter with type coins and ratio 1 straight away, and nothing is shown.
            if (gtp == GameType.SNG01 || gtp == GameType.SNG02 || gtp == GameType.SNG03)
            {
                if (DataGlobal.player.coins >= cost && !BagInfo.getInstance().hasItem((int)gtp))
                {
                    if (callback != null)
                    {

                        Hashtable ht = new Hashtable();
                        ht["name"] = "enter";
                        ht["type"] = "coins";
                        ht["ratio"] = 1;
                        callback(ht);
                    }
                    return;
                }
            }

            // The view arrives through a delegate; bShowed is set only when a view is actually
            // delivered, so a null view leaves show callable again.
            DialogGlobal.showEnterRoomDialog(delegate (EnterRoomDialog view)
            {
                if (view != null)
                {
                    EnterRoomDialog.bShowed = true;
                    view.initView(gtp, cost, golds, bMult, callback);
                }
            });
        }

        public static void hide()
        {
            DialogGlobal.hideEnterRoomDialog();
        }

        static System.Action vm;
    }
}
