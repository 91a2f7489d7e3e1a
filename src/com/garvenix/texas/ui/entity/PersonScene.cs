/*
 * Drives the player profile panel. Awake builds four key-driven navigators: the main grid, the
 * avatar picker, the currency sub-menu and the phone/password form. Start adds the on-screen
 * keypad, fills every label from DataGlobal.player, attaches field validation, subscribes to
 * user-data changes and slides the panel in. All key input goes through onKeyDown, which hands it
 * to the first active layer in the order keypad, form, currency, avatar picker, main grid. The
 * form fields share the errorText array, and its active labels are the validation state that the
 * submit methods read before sending requests. Later data changes arrive through onUserDataChange,
 * and OnDestroy unsubscribes it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Text;
using LitJson;
using System;
using DG.Tweening;
using System.Text.RegularExpressions;
using com.garvenix.texas.net;
using com.garvenix.texas.sdk;
using com.garvenix.texas.ui.scene;
using EventSystem = UnityEngine.EventSystems.EventSystem;
using PointerEventData = UnityEngine.EventSystems.PointerEventData;

namespace com.garvenix.texas.ui.entity
{
    /// <summary>
    /// Publishes its single live instance in Instance so the static bind callbacks can reach the
    /// open panel, and clears it again in OnDestroy.
    /// </summary>
    public class PersonScene : MonoBehaviour {
		
		/// <summary>
		/// Selects what the shared phone form does. True makes its last entry bind the phone and
		/// lets the phone entry open the keypad. False makes the last entry submit a password
		/// change. Set by showBindMobileView and changePasswordView.
		/// </summary>
		bool bStartBindView = true;

		/// <summary>
		/// Main grid of entries 0-16, linked by the key map built in initNavigator and dispatched
		/// by index in its Active delegates.
		/// </summary>
		public Navigator 	navigator;
		public Navigator 	navigator1;			//头像选择
		public Navigator 	navigator2;			//充值子窗口选择
		public Navigator 	navigator3;			//输入手机号码窗口
		
		/// <summary>
		/// True when the player's mobile field is anything other than the string "0". It picks the
		/// key map variant and decides whether the phone label is filled.
		/// </summary>
		bool hasBindMobile = false;

		public GameObject gBindView;
		
		public InputField nickInputField;
		
		public Text chipsLabel;

		public Text beanLabel;

		public Text battleLabel;

		public Text bonusLabel;
		
		public Text uuidLabel;

		public ButtonState musicBtState;

		public ButtonState soundBtState;

		public ButtonState autoBtState;

		public ButtonState expressionBtState;

		public InputField registerInputPhone;

		public InputField registerInputCode;

		public InputField registerInputPassword1;

		public InputField registerInputPassword2;

		public Text newPasswordLabel;

		public Text smsText;

		/// <summary>
		/// Validation labels shared by the form: 0 phone, 1 code, 2 password, 3 confirmation. An
		/// active label marks its field as invalid, and the submit methods treat an active label as
		/// a blocking error and show its text.
		/// </summary>
		public Text[] errorText;

		public Text mobileLabel;
		
		public Text chipsLabel2;
		
		public Text beanLabel2;

		public Text battleLabel2;

		public Text bonusLabel2;
		
		public Transform avatarPanel;
		
		/// <summary>
		/// Difference between the y positions of Grid1 and Grid6 in the avatar panel, measured once
		/// in Start. The scroll code multiplies it by row offsets and by the scrollbar value.
		/// </summary>
		float avatarRowDh;

		public Scrollbar avatarScrollbar;
		
		/// <summary>
		/// Avatar panel position captured in Start. Every scroll offset is applied to this base,
		/// not added to the current position, so repeated scrolling never drifts.
		/// </summary>
		Vector3 originAvatarPannelPos;
		
		public Image avatarImage;

		public Image vipIcon;
		
		public GameObject ui_week;

		public GameObject ui_month;
		
		public Text ui_week_txt;

		public Text ui_month_txt;

		public Image ui_avatar_frame;

		public GameObject ui_bestCards_panel;

		public Card[] ui_bestCards;

		public Text ui_version;

		public Navigator keypad_navigator;

		public HorizontalLayoutGroup hLayoutGroup;

		/// <summary>
		/// Optional objects that act like an Escape press when clicked. Null entries are skipped.
		/// </summary>
		public GameObject[] ui_touch_cancels;
		
		public static PersonScene Instance;

		/// <summary>
		/// False until the slide-in tween completes, and false again as soon as ToExit starts.
		/// onKeyDown and ToExit ignore calls while it is false, which covers both animations.
		/// </summary>
		bool bShowed;

		/// <summary>
		/// Called once from OnDestroy, after the user-info listener has been removed.
		/// </summary>
		public Action onDestroyListener;

		/// <summary>
		/// Handle from addOnUserInfoListener. It is the only way OnDestroy can detach
		/// onUserDataChange.
		/// </summary>
		ulong uHandler;

		/// <summary>
		/// Form field the on-screen keypad types into. showKeypad sets it; the keypad delegates and
		/// checkInputString compare it against each form field to pick length limits and rules.
		/// </summary>
		InputField m_cur_keypad_input;
		
		/// <summary>
		/// Runs before Start, so all navigators, delegates and listeners exist before initView
		/// writes any values.
		/// </summary>
		void Awake() {
			PersonScene.Instance = this;

			// The avatar picker starts hidden; changeAvatar opens it and its exitAction closes it.
			navigator1.gameObject.SetActive(false);

			hasBindMobile = DataGlobal.player.mobile != "0";
            initNavigator(hasBindMobile);
			initNavigator1();
			initNavigator2();
			initNavigator3();

			// When nick editing ends, the highlight alpha drops back to zero and bOnInputFocused
			// is raised. The key that ended the edit then reaches onKeyDown once, and is dropped
			// there instead of also driving the main grid.
			nickInputField.onEndEdit.AddListener(delegate(string txt) {
				nickInputField.targetGraphic.color = new Color(0.324f, 0.637f, 0.917f, 0f);
				bOnInputFocused = true;
				sendChangeNick(txt);
			});
			// Starts with the keypad hidden and no left padding; showKeypad raises the padding to
			// 155 to make room for it.
			if (keypad_navigator != null) {
				hLayoutGroup.padding.left = 0;
				keypad_navigator.gameObject.SetActive(false);
			}

			navigator3.gameObject.SetActive(false);
			// A default ColorBlock is all zeros, so these fields get no built-in state tints.
			// Focus is shown instead by the targetGraphic alpha changes in the edit listeners and
			// changeNick.
			ColorBlock c = new ColorBlock();
			nickInputField.colors = c;
			registerInputPhone.colors = c;
			registerInputCode.colors = c;
			registerInputPassword1.colors = c;
			registerInputPassword2.colors = c;

            // While the scrollbar thumb is being dragged, Update returns early and skips wheel and
            // touch scrolling, so the two don't fight over the value.
            EventTriggerListener.Get(avatarScrollbar.gameObject).onBeginDragListener = delegate (PointerEventData d) {
				Debug.Log("avatarScrollbar onBeginDragListener");
				bOnScrollbarDrag = true;
			};
			EventTriggerListener.Get(avatarScrollbar.gameObject).onEndDragListener = delegate (PointerEventData d) {
				Debug.Log("avatarScrollbar onEndDragListener");
				bOnScrollbarDrag = false;
			};
            if (ui_version != null)
            {
                // Ten taps on the version label, each within 0.35 s of the previous one, switch it
                // to the channel-prefixed version text. Every tap cancels the pending reset; on
                // the tenth the count is 10, the text changes and the count restarts. The counter
                // is shared with the Down-arrow gesture in onKeyDown.
                EventTriggerListener.Get(ui_version.gameObject).onClick = delegate (
                    GameObject o)
                {
                    onKeyEnterNums++;
                    CancelInvoke("clearOnKeyDownNums");
                    if (onKeyEnterNums > 9)
                    {
                        onKeyEnterNums = 0;
                        ui_version.text = PublishConfig.CHANNEL + " 版本号：" + PConfigs.getInstance().getVersion();
                    }
                    else
                        Invoke("clearOnKeyDownNums", 0.35f);
                };
            }
		}

		/// <summary>
		/// Calls initKeypadNavigator with no null check, so keypad_navigator must be assigned even
		/// though Awake and showKeypad allow it to be null.
		/// </summary>
		void Start() {
			initKeypadNavigator();

            if (ui_version != null)
            {
                ui_version.text = "版本号：" + PConfigs.getInstance().version;
            }

            // Grid1 and Grid6 must exist under avatarPanel, because their positions are read
            // immediately.
            Transform grid1 = avatarPanel.Find("Grid1");
			Transform grid6 = avatarPanel.Find("Grid6");
			originAvatarPannelPos = avatarPanel.position;

			avatarRowDh = grid1.position.y - grid6.position.y;
			Debug.Log("avatarRowDh:" + avatarRowDh);

			// Fills labels, switches and the best hand before the listeners below are attached, so
			// those initial assignments don't trigger validation.
			initView();

			// On Android, finishing an edit moves the form cursor down to the next entry. Here and
			// for the phone field, bOnInputFocused is also raised so onKeyDown drops the closing
			// key once.
			registerInputCode.onEndEdit.AddListener(delegate(string txt) {
				registerInputCode.targetGraphic.color = new Color(0.324f, 0.637f, 0.917f, 0f);
				bOnInputFocused = true;
				if (Application.platform == RuntimePlatform.Android)
					navigator3.navigate(KeyCode.DownArrow);
			});
			registerInputPhone.onEndEdit.AddListener(delegate(string txt) {
				registerInputPhone.targetGraphic.color = new Color(0.324f, 0.637f, 0.917f, 0f);
				bOnInputFocused = true;
				if (Application.platform == RuntimePlatform.Android)
					navigator3.navigate(KeyCode.DownArrow);
				// Accepts exactly 11 digits that start with 13 to 19, e.g. 13812345678. Any other
				// text shows label 0, and while label 0 is active onSMSButton refuses to send.
				if (!Regex.IsMatch(txt, "^(13|14|15|16|17|18|19)\\d{9}$"))
				{
					errorText[0].gameObject.SetActive(true);
					errorText[0].text = "手机号码错误!";
				}
				else
				{
					errorText[0].gameObject.SetActive(false);
				}
			});
			registerInputPassword1.onEndEdit.AddListener(delegate(string txt) {
				if (Application.platform == RuntimePlatform.Android)
					navigator3.navigate(KeyCode.DownArrow);
				// The first pattern flags any digit repeated three times in a row, e.g. 123444.
				// The second requires exactly six digits. Only when both pass is the text compared
				// with a non-empty confirmation, and label 3 is then set or cleared to match.
				if (Regex.IsMatch(txt, ".*(\\d)(\\1){2}.*"))
				{
					errorText[2].gameObject.SetActive(true);
					string str = "密码过于简单";
					errorText[2].text = str;
				}
				else if (!Regex.IsMatch(txt, "^[0-9]{6,6}$"))
				{
					errorText[2].gameObject.SetActive(true);
					string str = "密码需6位数字";
					errorText[2].text = str;
				}
				else
				{
					errorText[2].gameObject.SetActive(false);
					if (registerInputPassword2.text != string.Empty && txt != registerInputPassword2.text)
					{
						errorText[3].gameObject.SetActive(true);
						errorText[3].text = "密码不一至";
					}
					else if (registerInputPassword2.text != string.Empty && txt == registerInputPassword2.text)
					{
						errorText[3].gameObject.SetActive(false);
					}
				}
			});
			// Runs the same repeat and six-digit checks, then compares against a non-empty first
			// password. All outcomes are reported on label 3.
			registerInputPassword2.onEndEdit.AddListener(delegate(string txt) {
				if (Application.platform == RuntimePlatform.Android)
					navigator3.navigate(KeyCode.DownArrow);
				if (Regex.IsMatch(txt, ".*(\\d)(\\1){2}.*"))
				{
					errorText[3].gameObject.SetActive(true);
					string str = "密码过于简单";
					errorText[3].text = str;
				}
				else if (!Regex.IsMatch(txt, "^[0-9]{6,6}$"))
				{
					errorText[3].gameObject.SetActive(true);
					string str = "密码需6位数字";
					errorText[3].text = str;
				}
				else if (registerInputPassword1.text != string.Empty && txt != registerInputPassword1.text)
				{
					errorText[3].gameObject.SetActive(true);
					errorText[3].text = "密码不一至";
				}
				else
				{
					errorText[3].gameObject.SetActive(false);
				}
			});
			
			// 显示VIP
			long vipExpire = DataGlobal.player.vipExp;
			// An expired VIP counts as zero experience, so the level, icon, frame and VIP avatar
			// flags all fall back to the level-0 rules.
			if (DataGlobal.player.vipExpire < Util.getUtcTime()) 
				vipExpire = 0;
			int level = Util.getVipLevelFromExp(vipExpire);
			setVipIcon(level, DataGlobal.player.avatar);
			
			initVipAvatar(level);
			
			// Shows each card's badge only while its end time lies in the future.
			setWeekCardInfo(DataGlobal.player.silverCardEnd);
			setMonthCardInfo(DataGlobal.player.goldCardEnd);
			
			// Subscribes after the first fill, so later data changes refresh the widgets through
			// onUserDataChange.
			uHandler = DataGlobal.player.addOnUserInfoListener(onUserDataChange);

			string avatar = DataGlobal.player.avatar;
			// A VIP avatar (name starting with "v") is drawn as "a-0" while the level is below 1.
			// The player's stored avatar is not changed.
			if (avatar.StartsWith("v") && level < 1)
				avatar = "a-0";
				
            avatarImage.overrideSprite = Util.getHeadSprite(avatar);

			// 动画效果	
			this.transform.localPosition += new Vector3(0, 730f, 0);
			// The panel starts 730 units above its rest position and eases down over 0.6 s. Keys
			// are accepted only after this completes and bShowed is set.
			this.transform.DOLocalMove(new Vector3(0, 0, 0), 0.6f).SetEase(Ease.OutQuint).OnComplete(() => {
				
				// Each card adds a line when its end time is less than one day ahead (diff 1 to
				// 86399 s) or at most one day past (diff -86399 to 0). E.g. diff 3600 adds the
				// expiring line and diff -10 adds the expired line. Both lines can appear, one per
				// row.
				long utcTime = Util.getUtcTime();
				long diff = DataGlobal.player.silverCardEnd - utcTime;
				string str = string.Empty;
				if(diff > 0 && diff < 86400)
					str = "您的周卡即将过期";
				else if(diff <= 0 && diff > -86400) 
					str = "您的周卡已经过期";
				
                diff = DataGlobal.player.goldCardEnd - utcTime;
				if(diff > 0 && diff < 86400) {
					if(str != string.Empty)
						str += "\n您的月卡即将过期";
					else
						str = "您的月卡即将过期";	
				} 
				else if(diff <= 0 && diff > -86400) {
					if(str != string.Empty)
						str += "\n您的月卡已经过期";
					else
						str = "您的月卡已经过期";	
				}

				// Shown at most once per calendar day. The yyyyMMdd string is saved to PlayerPrefs
				// before the dialog opens, so reopening the panel the same day stays silent even
				// if the dialog was dismissed. Confirming opens mall child view 1.
				if(str != string.Empty) {
					str += "\n是否前往商城购买？";
					DateTime dt = Util.getUtcToDate(Util.getUtcTime());
                    string _date = dt.ToString("yyyyMMdd");
					string _saveDate = PlayerPrefs.GetString("showedCardsDialog", string.Empty);
					if(_saveDate != _date) {
						PlayerPrefs.SetString("showedCardsDialog", _date);
						PlayerPrefs.Save();
						DialogGlobal.dialogConfirm(str, delegate() {
							DialogGlobal.hide();
							MallScene.DefaultChildView = 1;
							hide();
							MallScene.show();
						}, null);
					}
				}

				bShowed = true;
			});

			// The title-bar cancel, the form's mask and every touch-cancel object all go through
			// onKeyDown(Escape). They therefore respect the same bShowed and input-focus gates as
			// a hardware Back key.
			Transform cancelTrans = transform.FindChild("TitleBar/cancel");
			if(cancelTrans != null)
				EventTriggerListener.Get(cancelTrans.gameObject).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.Escape);
				};
			Transform maskTrans = navigator3.transform.FindChild("mask");
			if(maskTrans != null) {
				EventTriggerListener.Get(maskTrans.gameObject).onClick = delegate(GameObject o) {
					onKeyDown(KeyCode.Escape);
				};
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
		/// <summary>
		/// Clears the static Instance so onBindMobileSuccess stops touching this panel, then
		/// detaches the data listener before running the external destroy callback.
		/// </summary>
		void OnDestroy() {
			PersonScene.Instance = null;
			DataGlobal.player.removeOnUserInfoListener(uHandler);
			if (onDestroyListener != null)
				onDestroyListener();
		}
		/// <summary>
		/// Builds the main grid's key map. Each entry maps a direction to the index it leads to.
		/// The bound flag switches the right and down links from the bind entry 13 to logout 14 and
		/// password 15. Also called with binded=true and cursor 14 after a bind, which rebuilds the
		/// map and registers every delegate and click handler again.
		/// </summary>
		void initNavigator(bool binded = false, int defaultCur = 0) {
            // The bind section is visible only while no phone is bound.
            gBindView.SetActive(!binded);

            Hashtable keymap = new Hashtable();
			Hashtable tmp = new Hashtable();
			tmp["down"] = "1";
			tmp["right"] = "4";
            keymap["0"] = tmp;
			tmp = new Hashtable();
			tmp["down"] = "2";
			tmp["up"] = "0";
			tmp["right"] = "9";
			keymap["1"] = tmp;
			tmp = new Hashtable();
			tmp["down"] = "3";
			tmp["up"] = "1";
			// Entry 2 leads right to 14 when bound and to 13 when not; entry 3 leads to 15 or 13
			// in the same way.
			if(binded == true)
				tmp["right"] = "14";
			else
				tmp["right"] = "13";
			keymap["2"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "2";
			if(binded == true)
				tmp["right"] = "15";
			else
				tmp["right"] = "13";
			keymap["3"] = tmp;
			tmp = new Hashtable();
			tmp["down"] = "5";
			tmp["left"] = "0";
			tmp["right"] = "16";
			keymap["4"] = tmp;

			tmp = new Hashtable();
			tmp["up"] = "4";
			tmp["down"] = "9";
			tmp["left"] = "0";
			tmp["right"] = "6";
			keymap["5"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "4";
			tmp["down"] = "9";
			tmp["left"] = "5";
			tmp["right"] = "7";
			keymap["6"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "4";
			tmp["down"] = "10";
			tmp["left"] = "6";
			tmp["right"] = "8";
			keymap["7"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "16";
			tmp["down"] = "10";
			tmp["left"] = "7";
			keymap["8"] = tmp;

			tmp = new Hashtable();
			tmp["up"] = "5";
			tmp["down"] = "11";
			tmp["left"] = "1";
			tmp["right"] = "10";
			keymap["9"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "7";
			tmp["down"] = "12";
			tmp["left"] = "9";
			keymap["10"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "9";
			if(binded == true)
				tmp["down"] = "14";
			else
				tmp["down"] = "13";
			tmp["left"] = "1";
			tmp["right"] = "12";
			keymap["11"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "10";
			// When bound, entry 12 has no down link, so Down from it does nothing.
			if(!binded)
				tmp["down"] = "13";
			tmp["left"] = "11";
			keymap["12"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "11";
			tmp["left"] = "2";
			keymap["13"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "11";
			tmp["left"] = "2";
			keymap["14"] = tmp;
			tmp = new Hashtable();
			tmp["left"] = "14";
			tmp["up"] = "12";
			keymap["15"] = tmp;
			tmp = new Hashtable();
			tmp["down"] = "8";
			tmp["left"] = "4";
			keymap["16"] = tmp;

            navigator.setKeyMap(new KeyMap(keymap));

            // Entry 15 is deactivated on every build, bound or not.
            navigator.singleSelect.list[15].gameObject.SetActive(false);
			navigator.initDelegates(navigator.singleSelect.list.Length);
			navigator.exitAction = delegate() {
				AudioManager.getInstance().playSound("sound/返回1");
				ToExit();
			};
			for(int i = 0; i < navigator.singleSelect.list.Length; i++) {
				int index = i;
				navigator.setNavigatorHover(index, delegate() {
					// On hover, entries 1 and 16 grow to 1.2 only while they are the hovered
					// index. Hovering anywhere else resets both to 1.
					float scale1 = index == 1 ? 1.2f:1f;
					navigator.singleSelect.list[1].gameObject.transform.localScale = new Vector3(scale1, scale1, 1f);
					scale1 = index == 16 ? 1.2f : 1f;
					Debug.Log("index:" + index + " scale:" + scale1);
					navigator.singleSelect.list[16].gameObject.transform.localScale = new Vector3(scale1, scale1, 1f);
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});

				navigator.setNavigatorActive(index, delegate() {
					// Entries 9, 10 and 11 play the switch sound and every other entry the confirm
					// sound; entry 12 toggles a switch but falls in the default case.
					switch (index)
					{
						case 9:
						case 10:
						case 11:
							AudioManager.getInstance().playSound("sound/设置开关");
							break;
						default:
							AudioManager.getInstance().playSound("sound/确认1");
							break;
					}
					// The actions of pressing key enter
					switch(index) {
					case 0://变更头像
						changeAvatar();
						break;
					case 1://退出账号
						showLogoutView();
						break;
					case 2: 
						showActivity1(index);
						break;
					case 3: 
						showActivity2(index);
						break;
					case 4://更改昵称
						changeNick();
						break;
					case 5://充值筹码
                        // For entries 5 to 8, index - 5 gives 0 to 3. It only labels the analytics
                        // event; all four open the same currency sub-menu.
                        showCurrencyView(index - 5);
                        break;
					case 6://充值钻石
                        showCurrencyView(index - 5);
						break;
					case 7://充值奖券
                        showCurrencyView(index - 5);
						break;
					case 8://充值红利
                        showCurrencyView(index - 5);
                        break;
					case 9://音乐开关
						setMusicSwitch();
						break;
					case 10://音效开关
						setSoundSwitch();
						break;
					case 11://自动购买开关
						setAutoBuySwitch();
						break;
					case 12://屏蔽表情
						setExpressionSwitch();
						break;
					case 13:
						showBindMobileView();
						break;
					case 14:
						showLogoutView();
						break;
					case 15:
						changePasswordView();
						break;
					case 16://新手导引
						noviceGuide();
						break;
					}
				});
                // A click first moves the cursor to the clicked entry if it isn't already there,
                // then runs the same Active delegate as Enter. The entry named "Nick" takes clicks
                // through its touchMask child instead, which is switched on here.
                ButtonSwap b = navigator.singleSelect.list[i];
                if (b.name != "Nick")
                {
                    EventTriggerListener.Get(b.gameObject).onClick = delegate (GameObject obj)
                    {
                        if (index != navigator.getSelectIndex())
                        {
                            navigator.switchSub(index, false);
                        }
                        navigator.ActiveDelegates[index]();
                    };
                }
                else
                {
                    b.transform.FindChild("touchMask").gameObject.SetActive(true);
                    EventTriggerListener.Get(b.transform.FindChild("touchMask").gameObject).onClick = delegate (GameObject obj)
                    {
                        if (index != navigator.getSelectIndex())
                        {
                            navigator.switchSub(index, false);
                        }
                        navigator.ActiveDelegates[index]();
                    };
                }
			}
			
			// A non-zero cursor, e.g. 14 after binding, becomes the default and is selected at
			// once. With 0 the navigator keeps its current default.
			if(defaultCur != 0) {
				navigator.defaultCursor = defaultCur;
				navigator.switchSub(defaultCur, true);
			}
		}
		/// <summary>
		/// Avatar picker. Each entry's sprite name is the avatar id sent to the server, and
		/// hovering an entry scrolls its row into view.
		/// </summary>
		void initNavigator1(){
			navigator1.initDelegates(navigator1.count);

			// Closing restores the UID label and VIP badge that changeAvatar hid, and re-activates
			// main entry 0.
			navigator1.exitAction = delegate() {
				navigator1.gameObject.SetActive(false);
				uuidLabel.gameObject.SetActive(true);
				vipIcon.transform.parent.gameObject.SetActive(true);
				
				navigator.singleSelect.list[0].active();
			};

			for(int i = 0; i < navigator1.count; i++) {
				int index = i;
				navigator1.setNavigatorHover(index, delegate() {
					AudioManager.getInstance().playSound("sound/光标移动界面");
					updateScollbar(index);
				});
				navigator1.setNavigatorActive(index, delegate() {
					
					// The actions of pressing key enter
					ButtonSwap bs = navigator1.singleSelect.list[index];
					// The avatar id is the sprite name, expected in the form prefix-number. Names
					// that don't split into exactly two parts are ignored. For a name starting
					// with "v", e.g. v-3, the number is the VIP level it needs.
					string spriteName = bs.gameObject.GetComponent<Image>().sprite.name;
					string[] strs = spriteName.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
					if(strs.Length != 2)
						return;
					bool isVip = spriteName.StartsWith("v");
					int vipLevel = Util.getVipLevelFromExp(DataGlobal.player.vipExp);
					int needLevel = Convert.ToInt32(strs[1]);
					if(isVip) {

						// Blocked when the VIP has expired or the level is too low. If the level
						// itself is high enough (and above 0), only expiry remains, so the dialog
						// asks about renewal; otherwise it names the required level. Confirming
						// opens mall child view 0.
						if(DataGlobal.player.vipExpire < Util.getUtcTime() || vipLevel < needLevel) {
							string str = string.Format("此头像需要VIP等级{0}，是否前往商城充值？", needLevel);
							if(vipLevel >= needLevel && vipLevel > 0) {
								str = "您的VIP已经到期，是否前往商城续费？";
							}
							DialogGlobal.dialogConfirm(str, delegate() {
								DialogGlobal.hide();
								MallScene.DefaultChildView = 0;
								hide();
								MallScene.show();
							}, null);
							return;
						}
					}

					// Re-picking the current avatar sends nothing.
					if(DataGlobal.player.avatar == spriteName)
						return;
					AudioManager.getInstance().playSound("sound/确认1");
                    Hashtable _data = new Hashtable();
                    _data.Add("a", spriteName);
                    // Sends SYSTEM command 4 with the name under key "a". Nothing changes locally
                    // here; the image refreshes only when an avatar change reaches
                    // onUserDataChange.
                    if (SocketGlobal.sendData(CMDType.SYSTEM, 4, _data)) {
                    }
				});
                EventTriggerListener.Get(navigator1.singleSelect.list[i].gameObject).onClick = delegate (
                    GameObject obj)
                {
                    if (index != navigator1.getSelectIndex())
                    {
                        navigator1.switchSub(index, false);
                    }
                    navigator1.ActiveDelegates[index]();
                };
			}


			Transform t1 = navigator1.transform.FindChild("outSide");
			Transform t2 = navigator1.transform.FindChild("inSide");
			// The handlers are wired only when both outSide and inSide exist. A click on outSide
			// runs the same exit as Back.
			if(t1 != null && t2 != null)
			{
				EventTriggerListener.Get(t1.gameObject).onClick = delegate(GameObject obj) {
					navigator1.exitAction.Invoke();
				};
				EventTriggerListener.Get(t2.gameObject).onClick = delegate(GameObject obj) {
				};
			}
			
			// Maps the value v (0 to 1) to an offset of 5 * avatarRowDh * v from the base, e.g. v
			// 0.4 shifts the panel by 2 * avatarRowDh. When updateScollbar set the value, it has
			// already placed the panel and raised bOnKeyDownEvent, so the flag is only cleared
			// here.
			avatarScrollbar.onValueChanged.AddListener(delegate(float v) {
				if (!bOnKeyDownEvent)
					avatarPanel.position = originAvatarPannelPos + new Vector3(0, 5 * avatarRowDh * v, 0);

				bOnKeyDownEvent = false;
			});
		}

		/// <summary>
		/// Currency sub-menu. Each entry's Button child runs onChipsExitViewEvent with that entry's
		/// index, and Back only hides the menu.
		/// </summary>
		void initNavigator2()
		{
			navigator2.initDelegates(navigator2.count);
			navigator2.exitAction = delegate () {
				navigator2.gameObject.SetActive(false);
			};
			for (int i = 0; i < navigator2.count; i++)
			{
				int index = i;
				navigator2.setNavigatorHover(index, delegate () {
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
				navigator2.setNavigatorActive(index, delegate () {
					AudioManager.getInstance().playSound("sound/确认1");
					onChipsExitViewEvent(index);
				});
				ButtonSwap b = navigator2.singleSelect.list[i];
				Transform t = b.transform.FindChild("Button");
				if (t != null)
				{
					EventTriggerListener.Get(t.gameObject).onClick = delegate (GameObject o) {
						if (index != navigator2.getSelectIndex())
						{
							navigator2.switchSub(index, false);
						}
						navigator2.ActiveDelegates[index]();
					};
				}
			}
		}

		/// <summary>
		/// Phone form with entries 0 phone, 1 SMS button, 2 code, 3 and 4 passwords, 5 submit. When
		/// mobile login is disabled, Down from 1 or 2 jumps straight to 5 and Up from 5 returns to
		/// 2, skipping the password rows.
		/// </summary>
		void initNavigator3()
        {
            navigator3.initDelegates(navigator3.count);
            navigator3.exitAction = delegate () {
                navigator3.gameObject.SetActive(false);
            };
			Hashtable keymap = new Hashtable();
			Hashtable tmp = new Hashtable();
			tmp["down"] = "1";
			keymap["0"] = tmp;
		
			tmp = new Hashtable();
			tmp["up"] = "0";
			if(PublishConfig.EnableMobileLogin) {
				tmp["down"] = "3";
			} else {
				tmp["down"] = "5";
			}
			tmp["right"] = "2";
			keymap["1"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "0";
			if(PublishConfig.EnableMobileLogin) {
				tmp["down"] = "3";
			} else {
				tmp["down"] = "5";
			}
			tmp["left"] = "1";
			keymap["2"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "2";
			tmp["down"] = "4";
			keymap["3"] = tmp;
			tmp = new Hashtable();
			tmp["up"] = "3";
			tmp["down"] = "5";
			keymap["4"] = tmp;
			tmp = new Hashtable();
			if(PublishConfig.EnableMobileLogin) {
				tmp["up"] = "4";
			} else {
				tmp["up"] = "2";
			}
			keymap["5"] = tmp;
		
            navigator3.setKeyMap(new KeyMap(keymap));
			// Hides the password rows by deactivating the parents of entries 3 and 4.
			navigator3.singleSelect.list[3].transform.parent.gameObject.SetActive(false);
			navigator3.singleSelect.list[4].transform.parent.gameObject.SetActive(false);

			// Sizes the delegates again to the key map's six entries, replacing the count-based
			// sizing above, and registers exactly six handlers.
			navigator3.initDelegates(keymap.Count);
            for (int i = 0; i < keymap.Count; i++)
            {
                int index = i;
				navigator3.setNavigatorActive(index, delegate()
				{
                    AudioManager.getInstance().playSound("sound/确认1");
					if (index == 0)
					{
						// The phone entry opens the keypad only in bind mode. In password mode the
						// stored number is prefilled and Enter on it does nothing.
						if(bStartBindView)
							showKeypad(0);
					}
					else if (index == 1)
					{
						onSMSButton();
					}
					else if (index == 2)
					{
						showKeypad(2);
					}
					else if (index == 3)
					{
						showKeypad(3);
					}
                    else if (index == 4)
                    {
						showKeypad(4);
                    }
					else if (index == 5)
					{
						if(bStartBindView)
							onBindButton();
						else
							changePassword();
					}
				});
			
				navigator3.setNavigatorHover(index, delegate () {
					AudioManager.getInstance().playSound("sound/光标移动界面");
				});
                ButtonSwap bs = navigator3.singleSelect.list[i];
                EventTriggerListener.Get(bs.gameObject).onClick = delegate (
                    GameObject o)
                {

					Debug.LogError(index + " " + navigator3.getSelectIndex());
                    if (index != navigator3.getSelectIndex())
                    {
                        navigator3.switchSub(index, false);
                    }
                    navigator3.ActiveDelegates[index]();
                };

                // On mobile platforms the entries' active-state images are hidden and the array is
                // dropped, so no selected highlight is drawn on touch screens.
                if (PublishConfig.bMobilePlatform)
                {
                    if(bs.activeSprites != null)
                    {
                        for (int j = 0; j < bs.activeSprites.Length; j++)
                        {
                            Transform img = bs.activeSprites[j];
                            if (img != null)
                                img.gameObject.SetActive(false);
                        }
                    }
                    bs.activeSprites = null;
                }
            }
        }

        /// <summary>
        /// Press counter for the version reveal, shared by label taps and Down presses.
        /// clearOnKeyDownNums resets it 0.35 s after the last press.
        /// </summary>
        int onKeyEnterNums = 0;

        /// <summary>
        /// Hides the UID and VIP badge while the picker covers them, and deactivates main entry 0
        /// so only the picker shows a selection.
        /// </summary>
        void changeAvatar() {
			DCEvent.onEvent("个人设置面操作", "启动修改头像");
			uuidLabel.gameObject.SetActive(false);
			vipIcon.transform.parent.gameObject.SetActive(false);
			
			navigator1.gameObject.SetActive(true);
			navigator.singleSelect.list[0].deactive();
		}

		/// <summary>
		/// Loads the "tips" scene through the root's BaseScene, and does nothing if the root has
		/// none.
		/// </summary>
		void noviceGuide() {
			DCEvent.onEvent("个人设置面操作", "新手导引");

            Transform root = this.transform.root;
			BaseScene baseSt = root.gameObject.GetComponent<BaseScene>();
			if(baseSt != null)
				baseSt.changeSceneAsync("tips");
		}

		/// <summary>
		/// Forwards Enter to an AdvertItem on main entry 2, if one is present; showActivity2 does
		/// the same for entry 3.
		/// </summary>
		void showActivity1(int index) {
			DCEvent.onEvent("个人设置面操作", "广告1");
			ButtonSwap b = navigator.singleSelect.list[index];
			AdvertItem advert = b.gameObject.GetComponent<AdvertItem>();
			if(advert != null)
				advert.OnClick();
		}
		
		void showActivity2(int index) {
			DCEvent.onEvent("个人设置面操作", "广告2");
			ButtonSwap b = navigator.singleSelect.list[index];
			AdvertItem advert = b.gameObject.GetComponent<AdvertItem>();
			if(advert != null)
				advert.OnClick();
		}

        /// <summary>
        /// Shows the highlight at full alpha and focuses the field. The new nick is sent by the
        /// onEndEdit listener from Awake when editing ends.
        /// </summary>
        void changeNick() {
			DCEvent.onEvent("个人设置面操作", "启动修改昵称");
			nickInputField.targetGraphic.color = new Color(0.324f, 0.637f, 0.917f, 1f);
			nickInputField.ActivateInputField();
        }
		
		/// <summary>
		/// The index is used only in the analytics label.
		/// </summary>
		void showCurrencyView(int index)
        {
            DCEvent.onEvent("个人设置面操作", "点击货币" + index);
			navigator2.gameObject.SetActive(true);
        }
		
		/// <summary>
		/// Stores the inverted state first and then flips the button, so isSelected afterwards is
		/// the new state that decides whether music starts or stops. The other three switches
		/// follow the same order without the audio step.
		/// </summary>
		void setMusicSwitch() {
			DataGlobal.player.setMusicSwitch(!musicBtState.isSelected);
			musicBtState.setSelected(!musicBtState.isSelected);
			Debug.Log("=======>:" + musicBtState.isSelected);
			if(musicBtState.isSelected) {
				AudioManager.getInstance().playCurSceneMusic();
			}
			else {
				AudioManager.getInstance().stopMusic();
			}
			DCEvent.onEvent("个人设置面操作", "设置音乐开关:" + musicBtState.isSelected);
		}
		
		void setSoundSwitch() {
			DataGlobal.player.setSoundSwitch(!soundBtState.isSelected);
			soundBtState.setSelected(!soundBtState.isSelected);
			DCEvent.onEvent("个人设置面操作", "设置音效开关:" + soundBtState.isSelected);
		}
		
		void setAutoBuySwitch() {
			DataGlobal.player.setAutoBuySwitch(!autoBtState.isSelected);
			autoBtState.setSelected(!autoBtState.isSelected);
			DCEvent.onEvent("个人设置面操作", "设置自动购买开关:" + autoBtState.isSelected);
		}
		
		void setExpressionSwitch() {
			DataGlobal.player.setExpressionSwitch(!expressionBtState.isSelected);
			expressionBtState.setSelected(!expressionBtState.isSelected);
			DCEvent.onEvent("个人设置面操作", "设置表情功能:" + expressionBtState.isSelected);
		}

        /// <summary>
        /// Resets the form for binding. Only label 0 is shown, with an enter-phone prompt, so
        /// onSMSButton and onBindButton both refuse until a valid number clears it. The cursor
        /// starts on the phone entry.
        /// </summary>
        void showBindMobileView()
        {
			if (!PublishConfig.EnableMobileBind)
			{
				DialogGlobal.toast("此功能暂未开放，敬请期待!", false, 3f);
				return;
			}

			bStartBindView = true;
			
            for (int i = 0; i < errorText.Length; i++)
            {
                errorText[i].gameObject.SetActive(i == 0);
            }
            errorText[0].text = "请输入手机号码";
            smsText.text = "获取验证码";
            registerInputCode.text = "";
            registerInputPassword1.text = "";
            registerInputPassword2.text = "";
            newPasswordLabel.text = "密码：";
            registerInputPhone.text = "";

			navigator3.defaultCursor = 0;
			navigator3.switchSub(0, true);
			
            navigator3.gameObject.SetActive(true);
			
			DCEvent.onEvent("个人设置面操作", "启动绑定账号");
		}

		/// <summary>
		/// Refuses when LoginManager doesn't allow the login view. On confirm, the logout steps and
		/// the scene change to "login" run only if the root has a BaseScene; the dialog is hidden
		/// either way.
		/// </summary>
		void showLogoutView() {
			if (!LoginManager.bCanShowLoginView)
			{
				DialogGlobal.toast("该功能暂未启用", false, 3f);
				return;
			}

			DialogGlobal.dialogConfirm("你确定要注销当前账号吗？", delegate() {
                Transform root = this.transform.root;
                BaseScene baseSt = root.gameObject.GetComponent<BaseScene>();
                if (baseSt != null)
                {
                    // Clears the login state, the DCAccount session and the global data before
                    // leaving, so the login scene starts with no player loaded.
                    LoginManager.onLogouted();
					DCAccount.logout();
                    DataGlobal.onLogout();
                    baseSt.changeSceneAsync("login");
                }
				DialogGlobal.hide();
				DCEvent.onEvent("个人设置面操作", "注销账号");
			}, delegate() {
				DialogGlobal.hide();
			});
		}

		/// <summary>
		/// Resets the form for a password change. No index equals -1, so every error label is
		/// hidden. The stored number is prefilled, and the cursor starts on the SMS button because
		/// the phone needs no entry.
		/// </summary>
		void changePasswordView() {
			bStartBindView = false;
			
            for (int i = 0; i < errorText.Length; i++)
            {
                errorText[i].gameObject.SetActive(i == -1);
            }
            errorText[0].text = "请输入手机号码";
            smsText.text = "获取验证码";
            registerInputCode.text = "";
            registerInputPassword1.text = "";
            registerInputPassword2.text = "";
            newPasswordLabel.text = "新密码：";
            registerInputPhone.text = DataGlobal.player.mobileNumber;

			navigator3.defaultCursor = 1;
			navigator3.switchSub(1, true);
			
            navigator3.gameObject.SetActive(true);
			
			DCEvent.onEvent("个人设置面操作", "启动修改密码");
		}

		/// <summary>
		/// Indices 0 to 3 close this panel and open the mall (child view 0), the Happy selector,
		/// the SNG selector or the leisure view. Any other index only logs the event.
		/// </summary>
		void onChipsExitViewEvent(int index) {
			if(index == 0) {
				MallScene.DefaultChildView = 0;
				hide();
                MallScene.show();
			} else if(index == 1) {
                hide();
				HappySelectManager.getInstance().show();
			} else if (index == 2) {
				hide();
                SNGSelectManager.getInstance().show();
			} else if(index == 3) {
                hide();
                LeisureManager.getInstance().show(true);
            }
			DCEvent.onEvent("个人设置面操作", "货币子窗口确认:" + index);
		}

        /// <summary>
        /// Raised when an input field finishes editing. The next onKeyDown clears it and returns,
        /// so the key that closed the field isn't handled again as navigation.
        /// </summary>
        private bool bOnInputFocused = false;
        /// <summary>
        /// Raised by updateScollbar just before it sets the scrollbar value, so the value listener
        /// skips moving the panel a second time.
        /// </summary>
        private bool bOnKeyDownEvent = false;
        /// <summary>
        /// Handles partial updates. Only the keys present in mData refresh their widgets, and the
        /// values are always read from DataGlobal.player, not from mData.
        /// </summary>
        public void onUserDataChange(Hashtable mData) {
			
			if(mData.ContainsKey("nick")) 
				nickInputField.text = DataGlobal.player.nick;
			if(mData.ContainsKey("coins")) {
                chipsLabel.text = Util.formatChips(DataGlobal.player.coins);
                chipsLabel2.text = Util.formatChips(DataGlobal.player.coins);
            }
            if (mData.ContainsKey("bean")) {
                beanLabel.text = Util.formatChips(DataGlobal.player.bean);
				beanLabel2.text = Util.formatChips(DataGlobal.player.bean);
            }

			if(mData.ContainsKey("bonus")) {
				bonusLabel.text = Util.formatChips(DataGlobal.player.bonus);
				bonusLabel2.text = Util.formatChips(DataGlobal.player.bonus);
			}

			if(mData.ContainsKey("battleCoins")) {
				battleLabel.text = Util.formatChips(DataGlobal.player.battleCoins);
				battleLabel2.text = Util.formatChips(DataGlobal.player.battleCoins);
			}
			
			//显示VIP
			if(mData.ContainsKey("vipExp") || mData.ContainsKey("avatar") || mData.ContainsKey("vipExpire")) {
				// Same VIP rule as Start: an expired VIP counts as level 0 for the icon, frame,
				// picker flags and the displayed avatar.
				long vipExpire = DataGlobal.player.vipExp;
				if(DataGlobal.player.vipExpire < Util.getUtcTime()) 
					vipExpire = 0;
				int level = Util.getVipLevelFromExp(vipExpire);
				setVipIcon(level, DataGlobal.player.avatar);
				
				initVipAvatar(level);

				string avatar = DataGlobal.player.avatar;
				if (avatar.StartsWith("v") && level < 1)
					avatar = "a-0";
				
				avatarImage.overrideSprite = Util.getHeadSprite(avatar);
				
			}
			
			if(mData.ContainsKey("silverCardEnd"))
				setWeekCardInfo(DataGlobal.player.silverCardEnd);
			if(mData.ContainsKey("goldCardEnd"))
				setMonthCardInfo(DataGlobal.player.goldCardEnd);
		}

        /// <summary>
        /// Ignored until the panel has finished showing. While a form or nick field has focus, or
        /// once after an edit ends, the key is dropped. Otherwise exactly one layer gets it: the
        /// first active one in the order keypad, form, currency menu, avatar picker, main grid.
        /// </summary>
        public void onKeyDown(KeyCode keyCode) {
			if(!bShowed)
				return;
            Debug.Log("isFocused" + nickInputField.isFocused);
			Debug.Log("wasCanceled"+nickInputField.wasCanceled);
			if (registerInputPhone.isFocused || registerInputCode.isFocused || nickInputField.isFocused || bOnInputFocused)
			{
				if (bOnInputFocused)
					bOnInputFocused = false;
                return;
            }

			if(keypad_navigator != null && keypad_navigator.gameObject.activeSelf) {
				keypad_navigator.navigate(keyCode);
			} else if((navigator3.gameObject.activeSelf)) {
				navigator3.navigate(keyCode);
			} else if(navigator2.gameObject.activeSelf) {
				navigator2.navigate(keyCode);
			} else if(navigator1.gameObject.activeSelf) {
				navigator1.navigate(keyCode);
			} else if(navigator != null) {
				navigator.navigate(keyCode);
			}
            // Ten Down presses, each within 0.35 s of the previous one, show the channel version,
            // sharing the counter with the label taps in Awake.
            if (keyCode == KeyCode.DownArrow)
            {
                onKeyEnterNums++;
                CancelInvoke("clearOnKeyDownNums");
                if (onKeyEnterNums > 9)
                {
                    onKeyEnterNums = 0;
					if (ui_version != null)
					{
						ui_version.text = PublishConfig.CHANNEL + " 版本号：" + PConfigs.getInstance().getVersion();
					}
                }
                else
                    Invoke("clearOnKeyDownNums", 0.35f);
            }
        }

		bool bOnScrollbarDrag = false;
		/// <summary>
		/// Reads the Keyboard flags and forwards at most one key per call, taking the first match
		/// in this order. A right mouse click with fewer than two touches counts as Back.
		/// </summary>
		public void handleKey()
		{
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


		void Update()
        {
            // Does nothing while a dialog is open, and all wheel and touch scrolling applies only
            // while the avatar scrollbar is in the active hierarchy.
            if (DialogGlobal.isDialogActive())
                return;
            if (avatarScrollbar.gameObject.activeInHierarchy)
            {
                if (bOnScrollbarDrag)
                {
                    // During a thumb drag, the unactionLock flag is released and the rest of the
                    // scrolling logic is skipped.
                    EventTriggerListener.unactionLock = false;
                    return;
                }
                else
                {
                    // The wheel moves the value by delta * 10 * size, subtracted so scrolling the
                    // wheel forward lowers the value. E.g. delta 0.1 with size 0.2 changes the
                    // value by 0.2.
                    if (Input.GetAxis("Mouse ScrollWheel") != 0)
                        avatarScrollbar.value -= Input.GetAxis("Mouse ScrollWheel") * 10 * avatarScrollbar.size;
                }

                if (Input.touchCount > 0)
                {
                    Touch t = Input.GetTouch(0);
                    switch (t.phase)
                    {
                        case TouchPhase.Began:
                            break;
                        case TouchPhase.Moved:
                            // Moves of under 5 pixels on both axes are ignored and don't raise the
                            // lock.
                            if ((t.deltaPosition.x > -5 && t.deltaPosition.x < 5 && t.deltaPosition.y > -5 && t.deltaPosition.y < 5))
                                return;
                            // unactionLock stays raised for the rest of a real drag. It is cleared
                            // on Ended or Canceled, or on a later frame with no touches.
                            EventTriggerListener.unactionLock = true;
                            if (t.deltaPosition.y != 0)
                            {
                                // The cast to int happens before the division by 10, and one step
                                // is added in the direction of motion. E.g. deltaY 23 gives 2 + 1
                                // = 3, so 3 * 0.2 * size, which is 0.12 at size 0.2. deltaY -7
                                // gives 0 - 1 = -1, so -0.2 * size.
                                float v = (((int)t.deltaPosition.y / 10) + (t.deltaPosition.y > 0 ? 1 : -1)) * 0.02f * 10 * avatarScrollbar.size;
                                avatarScrollbar.value += v;
                            }
                            break;
                        case TouchPhase.Ended:
                        case TouchPhase.Canceled:
                            EventTriggerListener.unactionLock = false;
                            break;
                    }
                }
                else
                {
                    if (EventTriggerListener.unactionLock == true)
                    {
                        EventTriggerListener.unactionLock = false;
                    }
                }
            }

           
        }

        /// <summary>
        /// Invoked 0.35 s after the last counted press unless another press cancels it first.
        /// </summary>
        void clearOnKeyDownNums() {
            onKeyEnterNums = 0;
        }

		/// <summary>
		/// Trims the text. Blank input restores the current nick, and an unchanged nick sends
		/// nothing. Otherwise it sends SYSTEM command 5 with key "n". The field keeps the typed
		/// text until a "nick" change reaches onUserDataChange.
		/// </summary>
		void sendChangeNick(string txt) {
			txt = txt.Trim();
			if(txt == string.Empty) {
				nickInputField.text = DataGlobal.player.nick;
				return;
			}
			if(txt != DataGlobal.player.nick) {

				string str = txt;

                Hashtable _data = new Hashtable();
                _data.Add("n", str);
				if(SocketGlobal.sendData(CMDType.SYSTEM, 5, _data)) {
					DCEvent.onEvent("个人设置面操作", "修改昵称");
				}
			}
		}
		
		/// <summary>
		/// Fills every label and switch once from DataGlobal.player; later changes come through
		/// onUserDataChange.
		/// </summary>
		void initView() {

			nickInputField.text = DataGlobal.player.nick;
			
			chipsLabel.text = Util.formatChips(DataGlobal.player.coins);
			chipsLabel2.text = Util.formatChips(DataGlobal.player.coins);
			
			beanLabel.text = Util.formatChips(DataGlobal.player.bean);
			beanLabel2.text = Util.formatChips(DataGlobal.player.bean);
			
			battleLabel.text = Util.formatChips(DataGlobal.player.battleCoins);
			battleLabel2.text = Util.formatChips(DataGlobal.player.battleCoins);
			
			bonusLabel.text = Util.formatChips(DataGlobal.player.bonus);
			bonusLabel2.text = Util.formatChips(DataGlobal.player.bonus);
			
			// Shows coolNum as the UID.
			uuidLabel.text = "UID：" + DataGlobal.player.coolNum;
			
			Debug.Log(DataGlobal.player.musicSwitch);
			Debug.Log(DataGlobal.player.soundSwitch);
			Debug.Log(DataGlobal.player.autoBuySwitch);
			Debug.Log(DataGlobal.player.expressionSwitch);
			
			musicBtState.setSelected(DataGlobal.player.musicSwitch);
			soundBtState.setSelected(DataGlobal.player.soundSwitch);
			autoBtState.setSelected(DataGlobal.player.autoBuySwitch);
			expressionBtState.setSelected(DataGlobal.player.expressionSwitch);
			// The phone label is set only when a number was bound at Awake; later binds set it in
			// onBindMobileSuccess.
			if(hasBindMobile)
				mobileLabel.text = "手机号码："+DataGlobal.player.mobile;
			
			//显示最好牌型
			if(DataGlobal.player.bestCard != null) {
				// bestCard is expected as a three-element list whose third element is a list of
				// five card codes. Any code of 0 hides the panel. Five non-zero codes fill the
				// cards and return before the final hide. Any other shape, including a null third
				// element, whose Count throws inside the try, falls through to hiding.
				ArrayList ary = DataGlobal.player.bestCard;
				if(ary.Count == 3) {
					ary = ary[2] as ArrayList;
					try {
						if(ary.Count == 5) {
							for(int i = 0; i < ary.Count; i++) {
								int c = Convert.ToInt32(ary[i]);
								if (c == 0) {
									ui_bestCards_panel.SetActive(false);
									return;
								}
								ui_bestCards[i].setCard(Card.getCard(c), true);
							}
							return;
						}
					} catch (Exception e) {
						Debug.Log(e.ToString());
					}
				}
			}
			ui_bestCards_panel.SetActive(false);
		}
		
		/// <summary>
		/// Refuses while a countdown is running or while the phone error is shown. The countdown
		/// starts before the request returns. A non-zero reply code shows the server message and
		/// sets the count to 0, and the next scheduled tick then sees a non-positive count and
		/// stops.
		/// </summary>
		void onSMSButton() {
			Debug.Log("smsTimeCode:" + smsTimeCode);
			if(smsTimeCode > 0 || errorText[0].gameObject.activeSelf)
				return;
			// 发送短信验证
			smsTimeCode = 60;
			// The first tick comes after 0.5 s and each later one after 1 s. Starting at 60, the
			// label shows 59 at 0.5 s and reaches 0 at 59.5 s, when the plain caption returns.
			Invoke("smsTimerScheduler", 0.5f);
			NetEvent.getSMS(registerInputPhone.text, delegate(string res){
                Debug.Log("res:" + res);
                try
                {
                    JsonData jsonData = JsonMapper.ToObject(res);
                    int code = (int)jsonData["code"];
                    Debug.Log("code:" + code);
                    if (code != 0)
                    {
                        string msg = (string)jsonData["msg"];
                        DialogGlobal.toast(msg, false, 3f);

                        smsTimeCode = 0;
                        smsText.text = "获取验证码";
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }, 1);
        }
        
		/// <summary>
		/// Seconds left before another SMS may be requested; 0 means none is pending.
		/// </summary>
		int smsTimeCode = 0;
		void smsTimerScheduler() {
			smsTimeCode--;
			smsText.text = string.Format("获取验证码({0})", smsTimeCode);
			if(smsTimeCode > 0)
				Invoke("smsTimerScheduler", 1);
			else {
				smsTimeCode = 0;
				smsText.text = "获取验证码";
			}
		}

		/// <summary>
		/// Phone number captured when a bind is submitted. onBindMobileSuccess reads it through
		/// Instance to fill the phone label.
		/// </summary>
		string curRegisterInputPhone;
		/// <summary>
		/// Only the labels before the last two in errorText are checked (phone and code in the
		/// four-label layout), then a non-empty code is required. The password typed in the form is
		/// overwritten by the one in the reply.
		/// </summary>
		void onBindButton() {
			
			bool isError = false;
			string errorStr = null;
			
            for (int i = 0; i < errorText.Length - 2; i++)
            {
                if (errorText[i].gameObject.activeSelf) {
                    isError = true;
                    errorStr = errorText[i].text;
                    break;
                }
            }
			if(!isError && registerInputCode.text == string.Empty) {
				isError = true;
				errorStr = "请输入验证码";
			}
			if(!isError) {
                string phone = registerInputPhone.text;
                string password = registerInputPassword1.text;
                curRegisterInputPhone = phone;

                // The form closes before the request is sent, and the outcome is reported
                // afterwards by dialog or toast.
                navigator3.gameObject.SetActive(false);
				NetEvent.bindOrRestoreAccount(phone, true, DataGlobal.player.account, DataGlobal.player.accountPass, registerInputCode.text, delegate (string res) {

					// A null reply counts as a network failure: an OK dialog plus a failure toast,
					// and no analytics event.
					if(res == null) {
						//网有异常
						DialogGlobal.dialogOK("网络异常，绑定失败!", delegate() {
							DialogGlobal.hide();
						}, delegate() {
							DialogGlobal.hide();
						});
						onBindMobileFailure("绑定失败");
						return;
                    }

					bool isSuccess = false;
					string resStr = null;
					string account = string.Empty;
					// Fields are read in order. An exception stops the reading and keeps whatever
					// was already set, so isSuccess stays false only if the code itself couldn't
					// be read.
					try {
						JsonData jsonData = JsonMapper.ToObject (res);
						int code = (int)jsonData ["code"];
						isSuccess = code == 0;
						resStr = (string)jsonData ["msg"];
						account = (string)jsonData["data"]["account"];
						password = (string)jsonData["data"]["password"];
					} catch (Exception e) {
						Debug.Log (e.ToString ());
					}

					// On success, mobile becomes the login type and the account and password from
					// the reply are saved as the last login. onBindMobileSuccess then rebuilds the
					// main grid in bound mode.
					if(isSuccess) {
						LoginManager.loginType = LoginProtocols.MOBILE;
						DataGlobal.player.setMobileNumber(phone);
						LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, account, password);
						onBindMobileSuccess();
                    } else {
						onBindMobileFailure(resStr == null ? "绑定失败" : resStr);
                    }
					if (Application.platform == RuntimePlatform.Android)
						DCEvent.onEvent("绑定操作", "手机绑定:" + (isSuccess ? "成功" : "失败"));
                });
			}
			else
            {
                DialogGlobal.toast(errorStr, false, 3f);
            }
		}

        /// <summary>
        /// Every error label blocks, both password fields must be non-empty and a code is required.
        /// Unlike binding, the form stays open until the success dialog is dismissed; a failure
        /// leaves it open for another try.
        /// </summary>
        void changePassword()
        {
            Debug.Log("修改密码...");
            bool isError = false;
            string errorStr = null;
            for (int i = 0; i < errorText.Length; i++)
            {
                if (errorText[i].gameObject.activeSelf)
                {
                    isError = true;
                    errorStr = errorText[i].text;
                    break;
                }
            }
            if (!isError)
            {
                if (registerInputPassword1.text == string.Empty || registerInputPassword2.text == string.Empty)
                {
                    isError = true;
                    errorStr = "请输入密码";
                }
            }
            if (!isError && registerInputCode.text == string.Empty)
            {
                isError = true;
                errorStr = "请输入验证码";
            }
            if (!isError)
            {
                string phone = registerInputPhone.text;
                string password = registerInputPassword1.text;

                NetEvent.changePassword(phone, password, registerInputCode.text, delegate (string res) {

                    bool isSuccess = false;
                    string resStr = null;
                    try
                    {
                        JsonData jsonData = JsonMapper.ToObject(res);
                        int code = (int)jsonData["code"];
                        isSuccess = code == 0;
                        resStr = (string)jsonData["msg"];
                    }catch(Exception e)
                    {
                        Debug.Log(e.ToString());
                    }
                    if (isSuccess)
                    {
                        // The saved login account is the MD5 of "mobile|" + phone + salt, built
                        // the same way as the openId in onRegisterMobileButton.
                        string account = "mobile|" + phone + PConfigs.openid_salt;
                        account = Util.EncodeMd5(account);
                        LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, account, password);
                        DialogGlobal.dialogOK("修改密码成功!", delegate () {
                            Debug.Log("修改密码成功:OK");
                            navigator3.gameObject.SetActive(false);
                            DialogGlobal.hide();
                        }, delegate () {
                            Debug.Log("修改密码成功:CANCEL");
                            navigator3.gameObject.SetActive(false);
                            DialogGlobal.hide();
                        });
                    }
                    else
                    {
                        DialogGlobal.dialogOK(resStr == null ? "修改密码失败" : resStr, delegate () {
                            DialogGlobal.hide();
                        }, delegate () {
                            DialogGlobal.hide();
                        });
                    }
                    DCEvent.onEvent("个人设置面操作", "修改密码结束:" + (isSuccess ? "成功" : "失败"));
                });
            }
            else
            {
                DialogGlobal.toast(errorStr, false, 3f);
            }
        }

		/// <summary>
		/// Current scroll offset in rows, never above 0. updateScollbar adjusts it so the hovered
		/// row stays within visible rows 1 to 3.
		/// </summary>
		int avatarRowIndexD = 0;
		/// <summary>
		/// Five avatars per row, so index 17 is row 4. With an offset of 0, 4 &gt; 3 makes the
		/// offset -1, the value 0.2 and the panel moves by one avatarRowDh. Hovering index 2 (row
		/// 1) then gives 1 - 1 = 0 &lt; 1, so the offset returns to 0 and the value to 0.
		/// </summary>
		void updateScollbar(int index) {
			int rowIndex = (index / 5 + 1);

			if((rowIndex + avatarRowIndexD) > 3) {
				bOnKeyDownEvent = true;
				avatarRowIndexD = 3 - rowIndex;
				avatarScrollbar.value = Math.Abs(avatarRowIndexD) / (5f);
				avatarPanel.position = originAvatarPannelPos - new Vector3(0, avatarRowIndexD * avatarRowDh, 0);
			} else if((rowIndex + avatarRowIndexD) < 1) {
				bOnKeyDownEvent = true;
				avatarRowIndexD = 1 - rowIndex;
				avatarScrollbar.value = Math.Abs(avatarRowIndexD) / (5f);
				avatarPanel.position = originAvatarPannelPos - new Vector3(0, avatarRowIndexD * avatarRowDh, 0);
			}
		}
		
		/// <summary>
		/// Below level 1 the icon is hidden. Level 10 and above clears the sprite and lets the
		/// Animator show the level; levels 1 to 9 use a sprite and set the Animator to 0. Any
		/// avatar name containing "v" gets frame (level-1)/3+1, capped at 3: level 4 gives 2 and
		/// level 10 gives 3. Level 0 gives frame1, because -1/3 truncates to 0.
		/// </summary>
		void setVipIcon(int level, string avatar) {
			//VIP图标
			if(level < 1) { 
				vipIcon.gameObject.SetActive(false);
			}
			else {
				vipIcon.gameObject.SetActive(true);
				if(level >= 10)
				{
					vipIcon.overrideSprite = null;
					vipIcon.gameObject.GetComponent<Animator>().SetInteger("level", level);
				}
				else
				{
					vipIcon.gameObject.GetComponent<Animator>().SetInteger("level", 0);
					vipIcon.overrideSprite = Util.getVipIconSprite(level);
				}
			}
			//头像框
			if(avatar.IndexOf("v") == -1) {
                Sprite sp = Resources.Load<Sprite>("common/heads/frame0");
				ui_avatar_frame.overrideSprite = sp;
				return;
			} else {
				int frame = (level - 1) / 3 + 1;
				if(frame > 3) 
					frame = 3;
				Sprite sp = Resources.Load<Sprite>("common/heads/frame" + frame);
				ui_avatar_frame.overrideSprite = sp;
			}
		}
		
		/// <summary>
		/// Clears bShowed first, so repeat calls and keys are ignored during the 0.32 s slide up by
		/// 1080 units. hide runs when the slide completes.
		/// </summary>
		public void ToExit() {
			if(!bShowed)
				return;
			AudioManager.getInstance().playSound("sound/返回1");
			bShowed = false;
			this.transform.DOLocalMoveY(1080f, 0.32f).SetEase(Ease.OutSine).OnComplete(()=>
			{
				hide();
			});
		}

        /// <summary>
        /// Showing and hiding both go through DialogGlobal, which owns creating and removing this
        /// panel.
        /// </summary>
        public static void show() {
            DialogGlobal.showPersionView();
        }
		
		/// <summary>
		/// Music resumes after a 1 s delay, which also restores it if it was switched off here.
		/// </summary>
		public static void hide() {
			AudioManager.getInstance().playCurSceneMusicDelay(1f);
			DialogGlobal.hidePersionView();
		}
		
		/// <summary>
		/// Hidden once the end time has passed. Otherwise whole days left are truncated, and a
		/// positive count is shown plus one: 90000 s gives 1 day, shown as "2". Anything under
		/// 86400 s shows the under-one-day text. setMonthCardInfo applies the same rule to the
		/// month card.
		/// </summary>
		public void setWeekCardInfo(long utime) {

			long time = Util.getUtcTime();
			if (time > utime)
			{
				ui_week.SetActive(false);
			}
			else
			{
				int day = (int)((utime - time) / (60 * 60 * 24));
				ui_week.SetActive(true);
				ui_week_txt.text = day > 0 ? (day + 1).ToString() : "<1天";
			}
		}
		
		public void setMonthCardInfo(long utime) {
			long time = Util.getUtcTime();
			if (time > utime)
			{
				ui_month.SetActive(false);
			}
			else
			{
				int day = (int)((utime - time) / (60 * 60 * 24));
				ui_month.SetActive(true);
				ui_month_txt.text = day > 0 ? (day + 1).ToString() : "<1天";
			}
		}

		/// <summary>
		/// Picker entries from index 20 on are treated as VIP avatars. Each gets a vipFlag child,
		/// created empty if it doesn't exist. The flag is shown when the level in the sprite name
		/// exceeds the given level, or whenever the name doesn't parse. E.g. v-3 at level 2 shows
		/// it.
		/// </summary>
		public void initVipAvatar(int level)
        {
			ButtonSwap[] swaps = navigator1.singleSelect.list;
			for(int i = 20; i < swaps.Length; i++) 
			{
				Transform t = swaps[i].transform.FindChild("vipFlag");
				if (t == null)
				{
					t = new GameObject("vipFlag").transform;
					t.SetParent(swaps[i].transform);
				}
				Image iv = swaps[i].gameObject.GetComponent<Image>();
				Sprite sp = (iv.overrideSprite == null) ? iv.sprite : iv.overrideSprite;
				string spriteName = sp.name;
				string[] strs = spriteName.Split(new char[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
				if (strs.Length == 2)
				{
					int needLvl = Convert.ToInt32(strs[1]);
					t.gameObject.SetActive(needLvl > level);
				} else {
					t.gameObject.SetActive(true);
				}
			}
        }




        #region keypad
        /// <summary>
        /// Form entries 0, 2, 3 and 4 map to fields. Other entries, such as the SMS button, leave
        /// the field null and return without opening the keypad.
        /// </summary>
        void showKeypad(int index)
        {
            if (keypad_navigator == null)
                return;
            m_cur_keypad_input = null;
            if (index == 0)
                m_cur_keypad_input = registerInputPhone;
            else if (index == 2)
                m_cur_keypad_input = registerInputCode;
            else if (index == 3)
                m_cur_keypad_input = registerInputPassword1;
            else if (index == 4)
                m_cur_keypad_input = registerInputPassword2;
            if (m_cur_keypad_input == null)
                return;

            // Opens the keypad beside the form with its cursor on the first key; the padding is
            // reset to 0 when the keypad closes.
            hLayoutGroup.padding.left = 155;
            keypad_navigator.gameObject.SetActive(true);
            keypad_navigator.switchSub(0, true);
        }

        /// <summary>
        /// The keys are laid out in rows of four. In the first three rows, columns 0 to 2 type the
        /// digit row*3+col+1, so index 0 types 1, 5 types 5 and 10 types 9. Index 3 deletes the
        /// last character and index 7 types 0. Every other index closes the keypad, and all but
        /// index 11 also move the form cursor down when the field validates.
        /// </summary>
        void initKeypadNavigator() {
            keypad_navigator.exitAction = delegate () {
                hLayoutGroup.padding.left = 0;
                keypad_navigator.gameObject.SetActive(false);
            };
            keypad_navigator.initDelegates(keypad_navigator.count);
            for (int i = 0; i < keypad_navigator.count; i++) {
                int index = i;
                keypad_navigator.setNavigatorHover(index, delegate () {
                    AudioManager.getInstance().playSound("sound/光标移动界面");
                });
                keypad_navigator.setNavigatorActive(index, delegate () {
                    AudioManager.getInstance().playSound("sound/确认");
                    
                    // Maximum lengths: phone 11, code 4, password fields 6. Digits past the limit
                    // are dropped.
                    int maxLen = 6;
                    if (m_cur_keypad_input == registerInputPhone)
                        maxLen = 11;
                    else if (m_cur_keypad_input == registerInputCode)
                        maxLen = 4;
                    int arrayIndex = index / 4;
                    int valIndex = (index % 4);
                    if (valIndex < 3 && arrayIndex < 3)
                    {
                        if (m_cur_keypad_input.text.Length < maxLen)
                        {
                            m_cur_keypad_input.text += ((arrayIndex * 3) + valIndex + 1).ToString();
                            checkInputString();
                        }
                    }
                    else if (index == 3)
                    {
                        if (m_cur_keypad_input.text != string.Empty)
                        {
                            m_cur_keypad_input.text = m_cur_keypad_input.text.Substring(0, m_cur_keypad_input.text.Length - 1);
                        }
                        checkInputString();
                    }
                    else if (index == 7)
                    {
                        if (m_cur_keypad_input.text.Length < maxLen)
                        {
                            m_cur_keypad_input.text += "0";
                            checkInputString();
                        }
                    }
                    else
                    {
                        hLayoutGroup.padding.left = 0;
                        keypad_navigator.gameObject.SetActive(false);
                        if (index != 11)//移动到下一项
                        {
                            if (checkInputString())
                                navigator3.navigate(KeyCode.DownArrow);
                        }
                    }
                });
                
                ButtonSwap bs = keypad_navigator.singleSelect.list[i];
                EventTriggerListener.Get(bs.gameObject).onClick = delegate (
                    GameObject o)
                {
                    if (index != keypad_navigator.getSelectIndex())
                    {
                        keypad_navigator.switchSub(index, false);
                    }
                    keypad_navigator.ActiveDelegates[index]();
                };
            }
        }

        /// <summary>
        /// Checks the current keypad field with the same rules as the onEndEdit listeners and
        /// returns whether that field's own label is now hidden. The code must be exactly 4
        /// characters long. A field not matched here returns true.
        /// </summary>
        bool checkInputString() {
            string txt = m_cur_keypad_input.text;

            if (m_cur_keypad_input == registerInputPhone)//手机号码
            {
                if (!Regex.IsMatch(txt, "^(13|14|15|16|17|18|19)\\d{9}$"))
                {
                    errorText[0].gameObject.SetActive(true);
                    errorText[0].text = "手机号码错误!";
                }
                else
                {
                    errorText[0].gameObject.SetActive(false);
                }
                return !errorText[0].gameObject.activeSelf;
            } else if (m_cur_keypad_input == registerInputCode) //验证码
            {
                if(m_cur_keypad_input.text.Length != 4)
                {
                    errorText[1].gameObject.SetActive(true);
                    errorText[1].text = "验证码位数错误";
                }
                else
                {
                    errorText[1].gameObject.SetActive(false);
                }
                return !errorText[1].gameObject.activeSelf;
            } else if (m_cur_keypad_input == registerInputPassword1)//密码
            {
                if (Regex.IsMatch(txt, ".*(\\d)(\\1){2}.*"))
                {
                    errorText[2].gameObject.SetActive(true);
                    string str = "密码过于简单";
                    errorText[2].text = str;
                } else if (!Regex.IsMatch(txt, "^[0-9]{6,6}$"))
                {
                    errorText[2].gameObject.SetActive(true);
                    string str = "密码需6位数字";
                    errorText[2].text = str;
                }
                else
                {
                    errorText[2].gameObject.SetActive(false);
                    if (registerInputPassword2.text != string.Empty && txt != registerInputPassword2.text)
                    {
                        errorText[3].gameObject.SetActive(true);
                        errorText[3].text = "密码不一至";
                    } else if (registerInputPassword2.text != string.Empty && txt == registerInputPassword2.text)
                    {
                        errorText[3].gameObject.SetActive(false);
                    }
                }
                return !errorText[2].gameObject.activeSelf;
            }
            else if (m_cur_keypad_input == registerInputPassword2)//确认密码
            {
                if (Regex.IsMatch(txt, ".*(\\d)(\\1){2}.*"))
                {
                    errorText[3].gameObject.SetActive(true);
                    string str = "密码过于简单";
                    errorText[3].text = str;
                }
                else if (!Regex.IsMatch(txt, "^[0-9]{6,6}$"))
                {
                    errorText[3].gameObject.SetActive(true);
                    string str = "密码为3~6位数字";
                    errorText[3].text = str;
                }
                else if (registerInputPassword1.text != string.Empty && txt != registerInputPassword1.text)
                {
                    errorText[3].gameObject.SetActive(true);
                    errorText[3].text = "密码不一至";
                }
                else
                {
                    errorText[3].gameObject.SetActive(false);
                }

                return !errorText[3].gameObject.activeSelf;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Registers the phone as a new account. Every label must be hidden, both passwords present
        /// and a code entered. On success it saves the MD5 openId as a mobile login, sets the phone
        /// label from curRegisterInputPhone, rebuilds the main grid in bound mode on entry 14 and
        /// closes the form.
        /// </summary>
        void onRegisterMobileButton() {
            bool isError = false;
            string errorStr = null;
            for (int i = 0; i < errorText.Length; i++)
            {
                if (errorText[i].gameObject.activeSelf)
                {
                    isError = true;
                    errorStr = errorText[i].text;
                    break;
                }
            }

            if (!isError)
            {
                if (registerInputPassword1.text == string.Empty || registerInputPassword2.text == string.Empty)
                {
                    isError = true;
                    errorStr = "请输入密码";
                }
            }
            if (!isError && registerInputCode.text == string.Empty)
            {
                isError = true;
                errorStr = "请输入验证码";
            }
            if (!isError)
            {
                NetEvent.registerAccount(registerInputPhone.text, registerInputPassword1.text, registerInputCode.text, delegate (string res) {
                    Debug.Log("res:" + res);
                    bool isSuccess = false;
                    string resStr = null;
                    try
                    {
                        JsonData jsonData = JsonMapper.ToObject(res);
                        int code = (int)jsonData["code"];
                        Debug.Log("code:" + code);
                        isSuccess = code == 0;
                        resStr = (string)jsonData["msg"];
                    }
                    catch (Exception e)
                    {
                        Debug.Log(e.ToString());
                    }
                    if (isSuccess)
                    {
                        string openId = "mobile|" + registerInputPhone.text + PConfigs.openid_salt;
                        openId = Util.EncodeMd5(openId);
                        LoginManager.loginType = LoginProtocols.MOBILE;
                        DataGlobal.player.setMobileNumber(registerInputPhone.text);
                        LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, openId, registerInputPassword1.text);
                        mobileLabel.text = "手机号码：" + Instance.curRegisterInputPhone;

                        initNavigator(true, 14);

                        DialogGlobal.dialogOK("注册成功!", delegate () {
                            DialogGlobal.hide();
                        }, delegate () {
                            DialogGlobal.hide();
                        });
                        navigator3.gameObject.SetActive(false);
                    }
                    else
                    {
                        DialogGlobal.dialogOK(resStr == null ? "注册失败" : resStr, delegate () {
                            DialogGlobal.hide();
                        }, delegate () {
                            DialogGlobal.hide();
                        });
                    }
                });
            }
            else
            {
                DialogGlobal.toast(errorStr, false, 3f);
            }
        }
		
        /// <summary>
        /// Static so network callbacks can report without a panel instance. An empty or null
        /// message falls back to the generic failure toast.
        /// </summary>
        public static void onBindMobileFailure(string msg = null)
        {
            Debug.Log("onBindMobileFailure:" + msg);
            if (!string.IsNullOrEmpty(msg))
            {
                DialogGlobal.toast(msg, false, 3f);
            }
            else
            {
                DialogGlobal.toast("绑定失败!", false, 3f);
            }
        }

        /// <summary>
        /// Does nothing once the panel is destroyed. Otherwise it shows the phone captured at
        /// submit and rebuilds the main grid in bound mode with the cursor on entry 14, which hides
        /// the bind section.
        /// </summary>
        public static void onBindMobileSuccess()
        {
            Debug.Log("onBindMobileSuccess");
            if (PersonScene.Instance != null)
            {
                PersonScene.Instance.mobileLabel.text = "手机号码：" + Instance.curRegisterInputPhone;
                PersonScene.Instance.initNavigator(true, 14);
            }
        }
    }
}
