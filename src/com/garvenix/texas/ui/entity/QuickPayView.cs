/*
 * Offers up to three quick-purchase packs chosen by where the player is (a leisure, happy or SNG
 * room tier, or lottery) and reports whether a purchase went through. show builds one hashtable
 * per pack by joining the quick-pay config row for that location with the mall98 config, which is
 * keyed by price. It then opens the dialog through DialogGlobal and fills it with initView.
 * initView sets each slot's texts, double-offer markers and sprites, wires the Navigator, hides
 * unused slots and marks the view ready. Choosing a pack hands it to PayCenter; cancelling reports
 * false and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;

namespace com.garvenix.texas.ui.entity
{
    public class QuickPayView : MonoBehaviour
    {
        /// <summary>
        /// The ordinal is the row index into the quick-pay config array, so this order must match
        /// that config. showWhenOnTable also relies on it, mapping leisure tiers to 0–4, happy
        /// rooms from 5 and SNG rooms from 9.
        /// </summary>
        public enum OnWhere
        { 
            LEISURE0,
            LEISURE1,
            LEISURE2,
            LEISURE3,
            LEISURE4,
            HAPPY0,
            HAPPY1,
            HAPPY2,
            HAPPY3,
            SNG0,
            SNG1,
            SNG2,
            SNG3,
			LOTTERY
        }
        /// <summary>
        /// The slot arrays are indexed by pack position and need an element for each shown pack, up
        /// to three.
        /// </summary>
        public GameObject[] ui_double_wine;
        public GameObject[] ui_double_icon;
        public GameObject[] ui_double_sale_true;
        public GameObject[] ui_double_sale_false;
        public Text[] ui_costs;
        public Text[] ui_values;
        public Text[] ui_sale;
        public Navigator navigator;
        public Sprite[] win_sprite;
        public Text ui_coins_lost_text;
        public GameObject ui_touch_sure;
        public GameObject ui_touch_cancel;
        public GameObject ui_touch_outside;

        /// <summary>
        /// onKeyDown acts only when both flags are true: Start sets bStarted after wiring the touch
        /// areas, and initView sets bInited after wiring the Navigator.
        /// </summary>
        private bool bStarted = false;
        public Action onDestroyListener;
        private bool bInited = false;
        /// <summary>
        /// Holds the packs as shown, in slot order; onButtonEvent reads the chosen one by index.
        /// </summary>
        private List<Hashtable> curInfo = null;
        /// <summary>
        /// Set by show before initView. It receives the purchase result, or false on cancel.
        /// </summary>
        private Action<bool> onEventListener = null;
        // Use this for initialization
        void Awake()
        { 
        }
        void Start()
        {
            bStarted = true;
            if (ui_touch_sure != null)
            {
                // The touch areas reuse key handling, so they obey the same readiness check. The
                // confirm area acts as KeypadEnter; the cancel and outside areas act as Escape.
                EventTriggerListener.Get(ui_touch_sure).onClick = (o) =>
                {
                    onKeyDown(KeyCode.KeypadEnter);
                };
            }
            if (ui_touch_cancel != null)
            {
                EventTriggerListener.Get(ui_touch_cancel).onClick = (o) =>
                {
                    onKeyDown(KeyCode.Escape);
                };
            }
            if (ui_touch_outside != null)
            {
                EventTriggerListener.Get(ui_touch_outside).onClick = (o) =>
                    {
                        onKeyDown(KeyCode.Escape);
                    };
            }
        }
        void Update()
        {
        }
        void OnDestroy()
        {
            if (onDestroyListener != null)
            {
                onDestroyListener();
            }
        }
        public void onKeyDown(KeyCode keyCode)
        {

            // Drops input that arrives before the view is both started and filled, because the
            // Navigator delegates are not set up yet.
            if (!(bInited && bStarted))
			{
				return;
			}

			if(navigator != null)
			{
				navigator.navigate(keyCode);
			}
		}
		public void handleKey()
		{
			// As in the other dialogs, && binds tighter than ||: the back key, or a right click
			// with fewer than two touches.
			if(Keyboard.isKeyDownBack || Input.GetMouseButtonDown(1)&&(Input.touchCount<2)){
				onKeyDown(KeyCode.Escape);
			}else if(Keyboard.isKeyDownMenu){
				onKeyDown(KeyCode.Menu);
			}else if(Keyboard.isKeyDownLeft){
				onKeyDown(KeyCode.LeftArrow);
			}else if(Keyboard.isKeyDownRight){
				onKeyDown(KeyCode.RightArrow);
			}else if(Keyboard.isKeyDownUp){
				onKeyDown(KeyCode.UpArrow);
			}else if(Keyboard.isKeyDownDown ){
				onKeyDown(KeyCode.DownArrow);
			}else if (Keyboard.isKeyDownEnter){
				onKeyDown (KeyCode.KeypadEnter);				
			}
		}

        private void initView(List<Hashtable> info)
        {
            curInfo = info;
            // Packs beyond three are not shown; for example, five packs fill only slots 0–2.
            int len = Math.Min(info.Count, 3);
            for (int index = 0; index < len; ++index)
            {
                Hashtable iterm = info[index];
                // isDouble already includes the player's remaining double quota (see show).
                bool bisDouble = Convert.ToBoolean(iterm["isDouble"]);
                long coins = Convert.ToInt64(iterm["coins"]);
                string cost = Convert.ToString(iterm["cost"]);
                //是否强制翻倍
                ui_double_wine[index].SetActive(bisDouble);
                ui_double_icon[index].SetActive(bisDouble);
                ui_double_sale_true[index].SetActive(bisDouble);
                ui_double_sale_false[index].SetActive(!bisDouble);
                ui_costs[index].text = cost;
                ui_values[index].text = Util.formatChips(coins);
                // The value label and the sale label show the same formatted coin amount.
                ui_sale[index].text = Util.formatChips(coins);

				//移动运营商文字修改
                if (PublishConfig.CHANNEL == "CMCC")
                {
                    // For the CMCC channel, the cost label is forced visible, left-aligned,
                    // recoloured and raised 150 units. The shift is added to the current position,
                    // so each initView call moves the label again.
                    ui_costs[index].gameObject.SetActive(true);
                    ui_costs[index].alignment = TextAnchor.MiddleLeft;
                    ui_costs[index].transform.localPosition += new Vector3(0, 150, 0);
                    ui_costs[index].color = new Color(0.745f, 0.278f, 0.027f);
                }

				// The config's index field picks a win_sprite; an out-of-range value leaves the
				// sprites unchanged.
				int texturerIndex = Convert.ToInt32(iterm["index"]);
				if(texturerIndex < win_sprite.Length)
				{
					Sprite texture = win_sprite[texturerIndex];
					Transform par = ui_double_wine[index].transform.parent;

					// Applies the sprite to the first child of every child under the slot's
					// parent, so it covers all siblings there, not just this slot. Each of those
					// children must have at least one child of its own.
					for(int i=0; i<par.childCount;++i)
					{
						Transform child1 = par.GetChild(i);

						if(child1 != null)
						{
							child1 = child1.GetChild(0);
						}

						if(child1 != null)
						{
							Image win_image = child1.gameObject.GetComponent<Image>();

							if(win_image != null)
							{
								win_image.overrideSprite = texture;
								win_image.SetNativeSize();
							}

						}
					}
				}

            }
            initNavigator();
            // The default cursor is the middle slot when at least two packs exist, otherwise the
            // first slot.
            if (len > 1)
            {
                navigator.defaultCursor = 1;
            }
            else
            {
                navigator.defaultCursor = 0;
            }
            // Slots past the last pack are hidden and banned in the key map so navigation skips
            // them; for example, two packs hide and ban slot 2.
            for (int i = len; i < 3; ++i)
            {
                navigator.singleSelect.list[i].gameObject.SetActive(false);
                navigator.keyMap.ban(i);
            }
            // From here on, onKeyDown forwards keys to the Navigator.
            bInited = true;
        }
        private void initNavigator()
        {
            // The cancel path reports false first, then closes the dialog.
            navigator.exitAction = () => {
                AudioManager.getInstance().playSound("sound/返回1");


                if (onEventListener != null)
                {
                    onEventListener(false);
                }
                hide();
            };
            int buttonCount = navigator.singleSelect.list.Length;
            navigator.initDelegates(buttonCount);
            for (int i = 0; i < buttonCount; ++i)
            {
                // Copies the loop counter so each closure keeps its own slot index instead of the
                // final value of i.
                int curIndex = i;
                navigator.setNavigatorHover(curIndex, () => 
				{

					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
                navigator.setNavigatorActive(curIndex, () =>
				{
					AudioManager.getInstance().playSound("sound/确认1");

					onButtonEvent(curIndex);
				});
                ButtonSwap button_1 = navigator.singleSelect.list[i];
                EventTriggerListener.Get(button_1.gameObject).onClick = (o) =>
                {
                    // Clicks run the same active delegate as keyboard confirmation, so sound and
                    // purchase follow one path.
                    navigator.ActiveDelegates[curIndex]();
                };
            }
        }

        private void onButtonEvent(int index)
        {
            // index is a slot position. It matches curInfo because slots are filled in list order
            // and unused slots are banned.
            Hashtable data = curInfo[index];
            int rmb = Convert.ToInt32(data["rmb"]);
            string itemId = Convert.ToString(data["itemId"]);
            string itemName = Convert.ToString(data["name"]);
            Debug.Log("onquickpay:" + itemId+" "+rmb+" "+itemName);
            // The result callback closes the dialog before reporting success or failure to the
            // caller.
            PayCenter.show(itemId, rmb+"", DataGlobal.player.coolNum, itemName, (bool bSuccess) =>
            {
                hide();
                if (onEventListener != null)
                {
                    onEventListener(bSuccess);
                }
            }
            );
        }

        public static void show(OnWhere where,Action<bool> callback = null, bool bShowLostLabel = false)
        {
            // Both configs are required; if either is missing, the caller simply gets false.
            JsonData iterms = PConfigs.getInstance().getQuickPayConfig();
            Hashtable mall98Config = PConfigs.getInstance().getMall98Config();
            bool bError = false;
            List<Hashtable> initInfo = null;
            if (iterms == null || mall98Config == null)
            {
                bError = true;
            }
            else
            {
                try
                {
                    int index = (int)where;
                    if (index < iterms.Count)
                    {
                        JsonData subArray = iterms[index];
                        initInfo = new List<Hashtable>();
                        for (int i = 0; i < subArray.Count; ++i)
                        {
                            // These casts throw when a field is missing or has another JSON type;
                            // the catch below turns that into a failure.
                            int rmb = (int)subArray[i]["rmb"];
                            bool bisDouble = (bool)subArray[i]["double"];
                            // A double offer counts only while the player has quick-pay doubles
                            // left (quickpayRem > 0).
                            bisDouble = bisDouble && DataGlobal.player.quickpayRem > 0;
                   	        // mall98Config is keyed by the integer price. Packs whose price has no
                   	        // entry, or whose entry is disabled, are dropped without notice.
                   	        if (mall98Config.ContainsKey(rmb))
                            {
					Hashtable config = mall98Config[rmb] as Hashtable;
                                if (config != null && (bool)config["enable"])
                                {
                                    Hashtable iterm = new Hashtable();
                                    iterm.Add("rmb", rmb);
                                    iterm.Add("isDouble", bisDouble);
                                    iterm.Add("coins", config["coins"]);
                                    iterm.Add("name", config["name"]);
                                    iterm.Add("cost", config["cost"]);
                                    iterm.Add("index", config["index"]);
                                    // A double pack is charged through doubleChargingPoint; any
                                    // other pack uses the regular chargingPoint.
                                    iterm.Add("itemId", bisDouble ? config["doubleChargingPoint"] : config["chargingPoint"]);
                                    initInfo.Add(iterm);
                                }
                            }
                            
                        }
                        
                    }
                    else
                    {
                        bError = true;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    initInfo = null;
                    bError = true;
                }
            }
            // Fails early with callback(false) when no usable pack exists, for example when
            // OnWhere points past the config rows or every pack is disabled.
            if (bError || initInfo == null || initInfo.Count == 0)
            {
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }

            DialogGlobal.showQuickPayView((QuickPayView view) =>
            {
                if (view != null)
				{
					// The listener is set before initView, so it is in place when the Navigator
					// delegates are wired.
					view.onEventListener = callback;
					view.initView(initInfo);

					if(view.ui_coins_lost_text!=null)
					{
						view.ui_coins_lost_text.gameObject.SetActive(bShowLostLabel);
					}
				}
			});
				
        }

        /// <summary>
        /// Closing goes through DialogGlobal, which owns the view's lifetime.
        /// </summary>
        public static void hide()
        {
            DialogGlobal.hideQuickPayView();
        }
		
		/// <summary>
		/// Maps the current roomType to an OnWhere and calls show. Types 201–299 are leisure rooms
		/// looked up by name; 300–399 and 400–499 are offset into the happy and SNG ranges; any
		/// other type reports false.
		/// </summary>
		public static void showWhenOnTable(Action<bool> callback = null, bool bShowLostLabel = false)
		{
            int type = DataGlobal.player.roomType;
            int spec = -1;
            if (type > 200 && type < 300)
            {
                string specName = null;
                // A null roomList9 ends with false. roomList6 is searched only when no room in
                // roomList9 has a matching type.
                List<LeisureRoom> list = LeisureManager.getInstance().roomList9;
                if (list == null)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                    return;
                }
                for (int i = 0; i < list.Count; ++i)
                {
                    LeisureRoom value = list[i];
                    if (type == value.type)
                    {
                        specName = value.name;
                        break;
                    }
                }
                if(specName == null)
                {
                   list =  LeisureManager.getInstance().roomList6;
				   for (int i = 0; i < list.Count; ++i)
                   {
                       LeisureRoom value = list[i];
                       if (type == value.type)
                       {
                           specName = value.name;
                           break;
                       }
                    }
                }
                // An unmatched room falls back to the name of the first switch case, which maps to
                // LEISURE0.
                if(string.IsNullOrEmpty(specName))
                {
                    specName = "白手起家";
                }
                if (specName != null)
                {
                    // The five names map to LEISURE0–LEISURE4 in case order; any other name leaves
                    // spec at -1.
                    switch (specName)
                    {
                        case "白手起家":
                            spec = 0;
                            break;
                        case "丰衣足食":
                            spec = 1;
                            break;
                        case "财运亨通":
                            spec = 2;
                            break;
                        case "腰缠万贯":
                            spec = 3;
                            break;
                        case "富甲一方":
                            spec = 4;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (type >= 300 && type < 400)
            {
                // For example, type 301 gives 301 - 300 - 1 + 5 = 5, which is HAPPY0.
                spec = type - 300 - 1 + 5;
            }
            else if (type >= 400 && type < 500)
            {
                // For example, type 401 gives 401 - 400 - 1 + 9 = 9, which is SNG0.
                spec = type - 400 - 1 + 9;
            }
            if (spec == -1)
            {
                if (callback != null)
                {
                    callback(false);
                }
                return;
            }
			// Enum.Parse on a numeric string returns the enum member with that value.
			QuickPayView.show((OnWhere)Enum.Parse(typeof(OnWhere),spec.ToString()),callback,bShowLostLabel);
		}
    }
}
