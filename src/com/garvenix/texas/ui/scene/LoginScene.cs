/*
 * Drives a Unity login screen. It builds three keyboard-navigable menus and two on-screen numeric
 * keypads: the menus cover the login-method choice, phone login, and register or change-password.
 * It validates what is typed, then sends login requests through SocketGlobal and asks for codes,
 * accounts and password changes through NetEvent callbacks. initView(index) switches between the
 * loading view (0), method choice (1), phone login (2), registration (3) and password change (4).
 * onTimer watches DataGlobal.isDisconnected to re-check the server and reconnect. handleData
 * consumes LOGIN and SYSTEM replies, fills DataGlobal from the profile and moves to the hall or
 * table scene, while isLogined blocks a second login send until a failure or disconnect clears it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections;
using com.garvenix.texas.sdk;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.scene;
using DG.Tweening;

namespace com.garvenix.texas.ui.scene
{
		public class LoginScene : BaseScene
		{
				public LoginState.State state ;

				/// <summary>
				/// Not read or written anywhere in this class.
				/// </summary>
				private float lastTime = 0.0f;
				private const float updateInterval = 1.0f;
				public Text text;
				public Text debug;
				/// <summary>
				/// Not read or written anywhere in this class.
				/// </summary>
				private bool isChanging = false;

				public InputField nameInput ;
				public InputField passwordInput ;

				public GameObject loginFrame ;
				public GameObject loginModelPanel ;
				public GameObject registerPanel ;

				/// <summary>
				/// View to return to after a failed login. initView only ever stores 1 or 2 here,
				/// and the login paths overwrite it just before sending, so onLoginFail restores
				/// the view the attempt came from.
				/// </summary>
				private int oldViewIndex = 0 ;
				
				public GameObject customerButton ;
				public GameObject loginButton ;
				public GameObject registerButton ;

				public Navigator navigator ;
				public Navigator navigator2 ;
				public Navigator navigator3 ;
				public Navigator keypad_navigator ;
		
				public InputField registerInputPhone ;
				public InputField registerInputCode ;
				public InputField registerInputPassword1 ;
				public InputField registerInputPassword2 ;

				/// <summary>
				/// Per-field error labels used by the register and change-password views: 0 is the
				/// phone, 1 the SMS code, 2 the first password, 3 the second password or a
				/// mismatch. onRegisterButton and changePassword treat any visible label as a
				/// blocking error, so visibility is the validation state.
				/// </summary>
				public Text[] errorText;
				public Text smsText ;

				public GameObject loadingParView ;
				public Text newPasswordLabel ;
				public Image ui_background;
				
				public HorizontalLayoutGroup hLayoutGroup ;

				public Navigator login_keypad_navigator ;
				public GameObject[] ui_cancels;

				/// <summary>
				/// Command argument for phone logins. Guest logins in doLogin(account, password,
				/// channel) pass 0 instead.
				/// </summary>
				private int CMD = 1;

				void Awake ()
				{
						base.Awake ();
						// Starts out marked as disconnected, so the first onTimer tick runs
						// reconnect() even before any socket exists.
						DataGlobal.isDisconnected = true ;

						LoginManager.onEnterLoginScene ();

						// Hands the guest and account handlers to LoginManager, which can then
						// start a login from the method-choice menu without knowing this scene.
						LoginManager.setDefualtOnLoginButtonListener (onGustButtonClicked, onLoginButtonClicked);

						LoginManager.setShowViewEventAction (initView) ;
						if (ui_background != null && ui_background.sprite == null) {
							// Loads the background image only when none is assigned in the scene,
							// and keeps any existing sprite if the load yields null.
							FileUtil.getInstance ().loadfile<Sprite> ("texasImage.png", (Sprite sp) => {
								if (sp != null) {
									ui_background.sprite = sp;
								}
							});
						}

						if (keypad_navigator != null) {
							// Left padding 0 is the layout with no keypad shown; showKeypad sets
							// it to 155 to make room and every keypad-close path sets it back to
							// 0.
							hLayoutGroup.padding.left = 0;
							keypad_navigator.gameObject.SetActive(false);
						}
						if (login_keypad_navigator != null) {
							login_keypad_navigator.gameObject.SetActive(false);
						}

						registerPanel.SetActive (false);

						if (loadingParView != null) {
				
								loadingParView.SetActive (false);
						}


					

						if (ui_cancels != null) {

							for(int i= 0 ;i< ui_cancels.Length;i++)
							{
								if(ui_cancels[i] != null)
								{
									// Every cancel object acts like pressing Escape. The exception
									// is an object named "background" while the view index is 0 or
									// 1, so tapping the backdrop does not open the quit dialog or
									// step back from the method-choice screen.
									EventTriggerListener.Get(ui_cancels[i]).onClick = (GameObject o) => {
										if(o.name == "background" && loginViewIndex < 2)
											return ;
										onKeyDown(KeyCode.Escape);
									};
								}
							}

						}

				}

				/// <summary>
				/// Server-check state used by reconnect(): 0 means not yet checked, -1 means a
				/// check is in flight, 1 means the server answered OK and socket reconnects may
				/// proceed.
				/// </summary>
				private int iCheckServerStatus = 0 ;

		
				void Start ()
				{
					base.Start();

					// Clears hall and login flags left over from an earlier session, because this
					// scene is entered again after a logout or disconnect.
					DataGlobal.lastHallIndex = 0 ;
					DataGlobal.isLogined = false ;

						// Navigators are wired before initView(0) and initData(), because initView
						// calls navigator3.switchSub on the register views.
						initNavigator1();
						initNavigator2();
						initNavigator3();

							// On Android, finishing edits in these fields moves the navigator
							// cursor down one item, so the user continues to the next control
							// without a key press.
							if(Application.platform == RuntimePlatform.Android)
							{
							nameInput.onEndEdit.AddListener((string txt) => {
								navigator2.navigate(KeyCode.DownArrow);
							});
							passwordInput.onEndEdit.AddListener((string txt) => {
								navigator2.navigate(KeyCode.DownArrow);
							});
							registerInputCode.onEndEdit.AddListener((string txt) => {
								navigator3.navigate(KeyCode.DownArrow);
							});
						}

						registerInputPhone.onEndEdit.AddListener((string txt) => {
							if (Application.platform == RuntimePlatform.Android) {
							 navigator3.navigate(KeyCode.DownArrow);
							}
							// Accepts 11 digits starting with 13 to 19. For example, 13812345678
							// passes, while 12812345678 and the 10-digit 1381234567 show the phone
							// error.
							if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^(13|14|15|16|17|18|19)\d{9}$"))
							{
								errorText[0].gameObject.SetActive(true);
								errorText[0].text = "手机号码错误!";
							}else
							{
								errorText[0].gameObject.SetActive(false);
							}
						});

						registerInputPassword1.onEndEdit.AddListener((string txt) => {
							if (Application.platform == RuntimePlatform.Android) {
							 navigator3.navigate(KeyCode.DownArrow);
							}
							// Flags any digit repeated three times in a row as too simple. For
							// example, 123444 matches on 444, while 121212 does not and goes on to
							// the six-digit check.
							if(System.Text.RegularExpressions.Regex.IsMatch(txt, @".*(\d)(\1){2}.*"))
							{
								errorText[2].gameObject.SetActive(true);
								string msg = "密码过于简单";
								errorText[2].text = msg;
							}else if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^[0-9]{6,6}$"))
							{
								errorText[2].gameObject.SetActive(true);
								string msg = "密码需6位数字";
								errorText[2].text = msg;
							}else{
							  errorText[2].gameObject.SetActive(false);
								// Mismatch is judged only once the second password is non-empty.
								// If the second box is empty, the mismatch label is left as it
								// was.
								if(registerInputPassword2.text != string.Empty && txt != registerInputPassword2.text)
								{
									errorText[3].gameObject.SetActive(true);
									errorText[3].text = "密码不一至";

								}else if(registerInputPassword2.text != string.Empty && txt == registerInputPassword2.text)
								{
									errorText[3].gameObject.SetActive(false);
								}
							}

						});

						// Same rules as the first password, plus a mismatch check against the
						// first box. All outcomes write to label 3, so one label carries both the
						// "too simple" error and the mismatch error.
						registerInputPassword2.onEndEdit.AddListener((string txt) => {

							 if (Application.platform == RuntimePlatform.Android) {
							 navigator3.navigate(KeyCode.DownArrow);
							 } 
							if(System.Text.RegularExpressions.Regex.IsMatch(txt, @".*(\d)(\1){2}.*"))
							{
								errorText[3].gameObject.SetActive(true);
								string msg = "密码过于简单";
								errorText[3].text = msg;
							}
							else if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^[0-9]{6,6}$"))
							{
								errorText[3].gameObject.SetActive(true);
								string msg = "密码需6位数字";
								errorText[3].text = msg;
							}
							else if(registerInputPassword1.text != string.Empty && txt != registerInputPassword1.text)
							{
								errorText[3].gameObject.SetActive(true);
								errorText[3].text = "密码不一至";
							}else
							{
								errorText[3].gameObject.SetActive(false);
							}

						});

						EventTriggerListener.Get (loginButton).onClick = (GameObject obj) => {

								doLogin ();
						 
						};

						EventTriggerListener.Get (registerButton).onClick = (GameObject obj) => {

						};

						// Begins on the loading view and then calls initData, which connects or
						// checks the server. The method-choice view appears once LoginManager
						// reacts to the connection.
						initView (0);
						initData();

					// The register keypad must be wired before showKeypad is used. Both keypads
					// were already hidden in Awake.
					initKeypadNavigator ();
					initKeypadNavigator2 ();
				}

				void OnDestroy ()
				{
						// Lets LoginManager drop its link to this scene when it is destroyed.
						LoginManager.onExitLoginScene ();
				}

				void onGustButtonClicked(){
						loginAsGuest ();
				}

				/// <summary>
				/// Retries the last phone login straight away when stored info exists and the
				/// player uid is not "0". The stored type name goes through Enum.Parse, so an
				/// unknown name throws. For a guest type, or when the send fails, it falls through
				/// to the phone login view (2).
				/// </summary>
				void onLoginButtonClicked(){
						Hashtable lastLoginInfo = LoginManager.getLastLoginInfo ();

						if (lastLoginInfo != null && DataGlobal.player.uid != "0") {
								string tp = lastLoginInfo ["tp"] as string;
								string ac = lastLoginInfo ["ac"] as string;
								string pw = lastLoginInfo ["pw"] as string;

								// The stored account and password go out unchanged, with no
								// re-hashing, because setLastLoginInfo already saved the hashed
								// account.
								LoginProtocols proto = (LoginProtocols)Enum.Parse(typeof(LoginProtocols),tp) ;
								if(proto == LoginProtocols.MOBILE){
									oldViewIndex = 1 ;
										Hashtable hash = new Hashtable ();
										hash.Add ("d", ac);
										hash.Add ("p", pw);
										hash.Add ("c", PublishConfig.CHANNEL);
										hash.Add ("s", "mobile");

										if (SocketGlobal.sendData (CMDType.LOGIN, CMD, hash)) {
												LoginManager.loginType = proto;
												return;
										}
								}
						}
						initView (2);
				}

				/// <summary>
				/// Method-choice menu: item 0 logs in as guest and any other item goes to account
				/// login, both through LoginManager so it can apply its own handlers. Escape asks
				/// to quit.
				/// </summary>
				private void initNavigator1(){
						navigator.initDelegates (navigator.count) ;
						navigator.exitAction = ()=>{
							AudioManager.getInstance().playSound("sound/返回1");
							confirmQuit ();
						};

						for(int i = 0 ; i< navigator.count ;i++){
								int index = i ;

								// Hover enlarges the hovered item to 1.15 and resets all others to
								// 1, so only one item looks selected at a time.
								navigator.setNavigatorHover(index,()=>{
										AudioManager.getInstance().playSound("sound/光标移动界面");
										for(int j=0;j<navigator.singleSelect.list.Length;j++){
												Vector3 v3 = new Vector3(1f,1f,1f) ;
												if(j == index){
													v3 = new Vector3(1.15f,1.15f,1f);
												}
												navigator.singleSelect.list[j].gameObject.transform.localScale = v3 ;
										}
								});
						}

						for (int i = 0; i < navigator.count; i++) {
								int index = i;

								navigator.setNavigatorActive (index, () => {

										AudioManager.getInstance().playSound("sound/确认1");

										if (index == 0) {
												LoginManager.onGustButtonClicked ();
										} else {
												LoginManager.onLoginButtonClicked ();
										}
								});

								// Mouse or touch clicks call the same delegate as keyboard
								// activation, so both input paths share one handler.
								ButtonSwap btnSwap = navigator.singleSelect.list[i];

								EventTriggerListener.Get (btnSwap.gameObject).onClick = (GameObject o) => {
									navigator.ActiveDelegates[index]();
								};

								// On mobile builds the focus highlight sprites are hidden and
								// dropped, because a touch user has no cursor to show.
								if(PublishConfig.bMobilePlatform){
									if(btnSwap.activeSprites != null){
										for(int j = 0 ; j< btnSwap.activeSprites.Length ;j ++){
												if(btnSwap.activeSprites[j] != null){
														btnSwap.activeSprites[j].gameObject.SetActive(false);
												}
										}
									}
									btnSwap.activeSprites = null ;
								}
						}

						// Puts the cursor and the enlarged look on item 1 when the last login was
						// by phone, otherwise on item 0. Scale here is 1.15 on z as well, while
						// hover uses 1 on z.
						if (LoginManager.loginType == LoginProtocols.MOBILE) {
								navigator.defaultCursor = 1 ;
								navigator.singleSelect.list[1].gameObject.transform.localScale = new Vector3(1.15f,1.15f,1.15f);
						} else {
								navigator.singleSelect.list[0].gameObject.transform.localScale = new Vector3(1.15f,1.15f,1.15f);
						}

						LoginManager.resetNavigator(navigator) ;
				}

				/// <summary>
				/// Phone-login menu. The key map lists the neighbours of each item by direction: 0
				/// and 1 are stacked, and 2, 3 and 4 form a row under 1. For example, pressing
				/// right on 2 goes to 3 and pressing up from any item in that row goes to 1.
				/// Directions not listed are absent from the map.
				/// </summary>
				private void initNavigator2(){
						Hashtable keyMap = new Hashtable();
						Hashtable down = new Hashtable();
						down["down"] = "1";
						keyMap["0"] = down ;

						down = new Hashtable();
						down["down"] = "3";
						down["up"] = "0";
						keyMap["1"] = down ;

						down = new Hashtable();
						down["right"] = "3";
						down["up"] = "1";
						keyMap["2"] = down ;

						down = new Hashtable();
						down["right"] = "4";
						down["left"] = "2";
						down["up"] = "1";
						keyMap["3"] = down ;

						down = new Hashtable();
						down["left"] = "3";
						down["up"] = "1";
						keyMap["4"] = down ;

						navigator2.setKeyMap(new KeyMap(keyMap));

						navigator2.initDelegates (navigator2.count) ;
						// Escape here returns to the method-choice view rather than quitting.
						navigator2.exitAction = ()=>{
							AudioManager.getInstance().playSound("sound/返回1");
							initView(1);
						};

						for(int i = 0 ; i< navigator2.count ;i++){
								int index = i ;

								navigator2.setNavigatorHover(index,()=>{
										for(int j=0;j<navigator2.singleSelect.list.Length;j++){
												Vector3 v3 = new Vector3(1f,1f,1f) ;
												if(j == index){
													v3 = new Vector3(1.15f,1.15f,1f);
													AudioManager.getInstance().playSound("sound/光标移动界面");
												}
												navigator2.singleSelect.list[j].gameObject.transform.localScale = v3 ;
										}
								});
						}

						for (int i = 0; i < navigator2.count; i++) {
								int index = i;

								// Item 0 opens the login keypad for the phone number, 1 for the
								// code, 2 requests an SMS, 3 submits, 4 opens registration (view
								// 3).
								navigator2.setNavigatorActive (index, () => {

										AudioManager.getInstance().playSound("sound/确认1");

										if(index == 0){
												showKeypad2(0);
										}else if(index == 1)
										{
												showKeypad2(1);
										}else if(index == 2)
										{
												onSMSButton();
										}else if(index == 3)
										{
												onLoginButton();
										}else if(index == 4)
										{
												initView(3);
										}
								});

								ButtonSwap btnSwap = navigator2.singleSelect.list[i];

								// Only items 2 and up get a click binding here; items 0 and 1 get
								// none.
								if(i>1){
									EventTriggerListener.Get (btnSwap.gameObject).onClick = (GameObject o) => {
											navigator2.ActiveDelegates[index]();
									};
								}

								if(PublishConfig.bMobilePlatform){
									if(btnSwap.activeSprites != null){
										for(int j = 0 ; j< btnSwap.activeSprites.Length ;j ++){
												if(btnSwap.activeSprites[j] != null){
														btnSwap.activeSprites[j].gameObject.SetActive(false);
												}
										}
									}
									btnSwap.activeSprites = null ;
								}
						}
				}

				/// <summary>
				/// Register or change-password menu shared by views 3 and 4. Items: 0 phone, 1 SMS
				/// button, 2 code, 3 and 4 passwords, 5 submit. Items 1 and 2 sit side by side, so
				/// down from either goes to 3, and up from 3 goes to 2.
				/// </summary>
				private void initNavigator3(){
						navigator3.initDelegates (navigator3.count) ;
						navigator3.exitAction = ()=>{
							AudioManager.getInstance().playSound("sound/返回1");
							initView(2);

						};

						Hashtable keyMap = new Hashtable();
						Hashtable down = new Hashtable();
						down["down"] = "1";
						keyMap["0"] = down ;
						
						down = new Hashtable();
						down["up"] = "0";
						down["down"] = "3";
						down["right"] = "2";
						keyMap["1"] = down ;
						
						down = new Hashtable();
						down["up"] = "0";
						down["down"] = "3";
						down["left"] = "1";
						keyMap["2"] = down ;
						
						down = new Hashtable();
						down["up"] = "2";
						down["down"] = "4";
						keyMap["3"] = down ;

						down = new Hashtable();
						down["up"] = "3";
						down["down"] = "5";
						keyMap["4"] = down ;
						down = new Hashtable();
						down["up"] = "4";
						keyMap["5"] = down ;

						navigator3.setKeyMap(new KeyMap(keyMap));

						navigator3.initDelegates (navigator3.count) ;

						for(int i = 0 ; i< navigator3.count ;i++){
								int index = i ;

								navigator3.setNavigatorHover(index,()=>{
										AudioManager.getInstance().playSound("sound/光标移动界面");
								});

								navigator3.setNavigatorActive(index,()=>{
										AudioManager.getInstance().playSound("sound/确认1");

										if(index == 0) 
										{
											showKeypad(0);
										}else if(index == 1)
										{
												onSMSButton();
										}else if(index == 2){
												showKeypad(2);
										}else if(index == 3){
												showKeypad(3);
										}else if(index == 4){
												showKeypad(4);
										}else if(index == 5)
										{
											// The submit item serves both views, and the current
											// view index decides whether it registers a new
											// account or changes the password.
											if(loginViewIndex == 3)
											{
													onRegisterButton();
											}else if(loginViewIndex == 4)
											{
											 changePassword();
											}
										}
								});

								ButtonSwap btnSwap = navigator3.singleSelect.list[i];
								EventTriggerListener.Get (btnSwap.gameObject).onClick = (GameObject o) => {
										navigator3.ActiveDelegates[index]();
								};

								if(PublishConfig.bMobilePlatform){
									if(btnSwap.activeSprites != null){
										for(int j = 0 ; j< btnSwap.activeSprites.Length ;j ++){
												if(btnSwap.activeSprites[j] != null){
														btnSwap.activeSprites[j].gameObject.SetActive(false);
												}
										}
									}
									btnSwap.activeSprites = null ;
								}
						}
				}

				private void initData(){

						// Needs a MsgPack component on the same object. SocketGlobal.init must run
						// before reconnect() can use the socket.
						MsgPack msgPack = this.transform.GetComponent<MsgPack> ();

						MessagePack messagePack = msgPack.getInstance ();
						
						SocketGlobal.init (messagePack);

						string idText = PlayerPrefs.GetString ("id");
						// Prefills the name field with the last saved phone, or "1" when none is
						// stored. initView later uses this field to prefill the register phone
						// only if it matches the phone pattern.
						if (idText.Length > 0) {
								nameInput.text = idText;
						} else {
								nameInput.text = "1";
						}

						reconnect ();
				}

				/// <summary>
				/// Two-stage connect. The first call asks for server info and marks the check
				/// pending (-1), so further onTimer ticks do nothing until the answer comes. On
				/// success later calls reconnect the socket. On failure a dialog shows the message
				/// and both of its buttons exit the game.
				/// </summary>
				private void reconnect(){
						if(iCheckServerStatus == 0)
						{
							iCheckServerStatus = -1 ;
							NetEvent.getServerInfo((bool ok,string msg)=>{
									if(ok)
									{
										iCheckServerStatus = 1 ;
									}else
									{
										Debug.Log("===================================================");
										Debug.Log(string.Format("=== server error : {0} ===",msg));
										Debug.Log("===================================================");
										DialogGlobal.dialogOK(msg,()=>{
											Util.ExitGame();
										},()=>{
											Util.ExitGame();
										});
									}
							});
						}else if(iCheckServerStatus == 1)
						{
							bool isOK = SocketGlobal.reconnect ();
							state = LoginState.State.NOT_LOGIN ;
						}
				}

				void printDebug (string text)
				{
				}

				/// <summary>
				/// Edge-triggered on the connection state. Going from connected to disconnected
				/// shows the loading view and sets the logout message once. While disconnected,
				/// every tick retries reconnect(). On the first connected tick,
				/// LoginManager.onSocketConnected runs once. isFirstShow starts false, so the first
				/// successful connect also triggers it.
				/// </summary>
				public override void onTimer(){
						base.onTimer();

						if (DataGlobal.isDisconnected) {
								if(isFirstShow){
										isFirstShow = false ;
										// Clearing isLogined lets the next login attempt send
										// again after the link dropped mid-attempt.
										isLogined = false ;
										DialogGlobal.hide();
										initView(0);
						
										DataGlobal.logoutMsg = "网络异常，请重新登录";

								}
								reconnect ();
						}else{
								if(!isFirstShow){
										isFirstShow = true ;
										oldViewIndex = 1;
										LoginManager.onSocketConnected();
								}
						}
				}

		

				bool isLogined = false ;
				
				bool isFirstShow = false ;

				int loginViewIndex = 0 ;
				
				bool bPlayMusic = false ;

				/// <summary>
				/// Returns true when the reply was consumed here. Unknown login codes, unhandled
				/// system codes and other command types return false.
				/// </summary>
				public override bool handleData (CMDType type, string code, string msg, Hashtable data)
				{
						switch (type) {
						case CMDType.LOGIN:
								LoginCodes loginCode = Util.convertToLoginCode (code);
								switch (loginCode) {
								case LoginCodes.OK:
										// A reply coded OK whose message contains "失败" is still
										// treated as a failure. An empty message counts as
										// success.
										if (!string.IsNullOrEmpty (msg)){
												if(msg.IndexOf("失败")>-1){
														onLoginFail(data);
												}else{
														onLoginOK (data);
												}
										}else{
												onLoginOK (data);
										}
										break;
								case LoginCodes.LOGIN_FAILED:
										// Each failure code copies the top-level message into data
										// only when data lacks its own "msg", so onLoginFail
										// always has text to show if the server sent any.
										if(!data.ContainsKey("msg")){
												data["msg"] = msg ;
										}
										onLoginFail(data);
										break;
								case LoginCodes.NOT_REG :
										if(!data.ContainsKey("msg")){
												data["msg"] = msg ;
										}
										onLoginFail(data);
										break;
								case LoginCodes.NO_DEVICE:
										if(!data.ContainsKey("msg")){
												data["msg"] = msg ;
										}
										onLoginFail(data);
										break;
								default:
										return false;
								}
								break;
						case CMDType.SYSTEM:
								SystemCodes sysCode = Util.convertToSystemCode (code);
								if (sysCode == SystemCodes.ENTER_OK) {
										int sit = Convert.ToInt16 (data ["sit"]);
										int room = Convert.ToInt16 (data ["room"]);
										long uid = Convert.ToInt64 (data ["uid"]);
										int limit = Convert.ToInt32 (data ["limit"]);
										Debug.Log ("*****************************");
										Debug.Log (uid);
										// Compares ids as strings. If the entered seat belongs to
										// this player, the room details are stored and the table
										// scene loads. Otherwise the client goes to the hall with
										// hall key events enabled.
										if (uid.ToString ().CompareTo (DataGlobal.player.uid.ToString ()) == 0) {
												DataGlobal.player.sit = sit;
												DataGlobal.player.roomID = room;
												DataGlobal.player.roomType = limit;
					
												changeSceneAsync ("table");
										} else {
												HallScene.bKeyEventEnable = true ;
												changeSceneAsync ("hall");
										}

								} else if (sysCode == SystemCodes.ENTER_ERROR) {
										string m = data ["msg"].ToString ();
										Debug.Log ("======> enter room error:" + m);
					
										HallScene.bKeyEventEnable = true ;
										changeSceneAsync ("hall");
					
								} else if (sysCode == SystemCodes.PROFILE_OK) {
										// Missing keys read as null from the Hashtable, and
										// Convert turns null into 0 for numbers and into an empty
										// string for text. Absent profile fields therefore become
										// 0 or "", not an exception. The rank lookups below are
										// different and need data["rank"] to be a table.
										long coins = Convert.ToInt64 (data ["coins"]);
										long bean = Convert.ToInt64 (data ["bean"]);
										long battleCoins = Convert.ToInt64 (data ["battleCoins"]);
										long normalScore = Convert.ToInt64(data["normalScore"]);
										long battleScore = Convert.ToInt64(data["battleScore"]);
										long happyCredit = Convert.ToInt64(data["happyCredit"]);
										long vipPoints =Convert.ToInt64 (data["vipPoints"]);
										long gold = Convert.ToInt64 (data ["gold"]);
										long score = Convert.ToInt64 (data ["score"]);
										int SNGType = Convert.ToInt16 (data ["SNGType"]);
										int SNGRoom = Convert.ToInt16 (data ["SNGRoom"]);
										long bonus = Convert.ToInt64 (data ["bonus"]);
										string avatar = Convert.ToString(data["avatar"]);
										string coolNum = Convert.ToString (data ["coolNum"]);

										Hashtable ranks = data["rank"] as Hashtable;
										ArrayList coinsRank = ranks["coins"] as ArrayList;
										ArrayList beanRank = ranks["bean"] as ArrayList;
										ArrayList battleRank = ranks["battle"] as ArrayList;
										ArrayList scoreRank = ranks["score"] as ArrayList;
										Hashtable activityRank = ranks["activity"] as Hashtable;
										
										long silverCardEnd = Convert.ToInt64 (data ["silverCardEnd"]);
										long goldCardEnd = Convert.ToInt64 (data ["goldCardEnd"]);

										long vipExp = Convert.ToInt64 (data ["vipExp"]);
										long vipExpire = Convert.ToInt64 (data ["vipExpire"]);

										int lucky = Convert.ToInt32 (data ["lucky"]);

										int quickpayRem = Convert.ToInt32(data ["quickpayRem"]);

										int guide = Convert.ToInt32 (data ["guide"]);
										int guide2 = Convert.ToInt32 (data ["guide2"]);

										// These values are read with Convert.ToInt32 and then
										// widened to long, so each must fit in a 32-bit int or the
										// conversion throws.
										long item9001BaseCoins = Convert.ToInt32 (data ["item9001BaseCoins"]);
										long item9001UseCoins = Convert.ToInt32 (data ["item9001UseCoins"]);
										long item9002BaseCoins = Convert.ToInt32 (data ["item9002BaseCoins"]);
										
										long item9001Count = Convert.ToInt32(data["item9001Count"]);
										
										string mobile = Convert.ToString (data ["mobile"]);
										// An absent or empty mobile number is stored as "0".
										if (mobile == null || mobile == string.Empty) {
												mobile = "0";
										}

										long time = Convert.ToInt64 (data ["time"]);
										Debug.Log ("login time:" + time);
										string checkin = Convert.ToString (data ["checkin"]);
										int todayWeek = Convert.ToInt32 (data ["todayWeek"]);

										string salvage = Convert.ToString (data ["salvage"]);

										// Check-in data is handed over as a callback for the hall
										// scene to run, because this scene is about to be
										// replaced.
										HallScene.funcOnLoginEvent = () => {
												CheckInView.onStarted (time, checkin, todayWeek);
										};

										ArrayList socketInfo = data ["bag"] as ArrayList;
										// If the bag cannot take the items yet, they are kept in
										// socketInfoBuff.
										if (!BagInfo.getInstance ().setItemsInfo (socketInfo)) {
												BagInfo.getInstance ().socketInfoBuff = socketInfo;
										}

										ArrayList mails = data ["mail"] as ArrayList;
										MailManager.getInstance ().init (mails);

										ArrayList tasks = data ["achv"] as ArrayList;
										TaskManager.getInstance ().init (tasks);

										ArrayList bestCards = data["bestCard"] as ArrayList ;

										// Each rank list replaces the stored one only when
										// present, so an absent list leaves the previous data in
										// place.
										if (coinsRank != null) {
												DataGlobal.coinsRank.data = coinsRank;
										}
										if (beanRank != null) {
												DataGlobal.beanRank.data = beanRank;
										}
										if (battleRank != null) {
												DataGlobal.battleRank.data = battleRank;
										}
										if (scoreRank != null) {
												DataGlobal.scoreRank.data = scoreRank;
										}

										DataGlobal.item9001BaseCoins = item9001BaseCoins;
										DataGlobal.item9001UseCoins = item9001UseCoins;
										DataGlobal.item9002BaseCoins = item9002BaseCoins;
										DataGlobal.item9001Count = item9001Count;

										// The activity ranking is set up only if the profile
										// carries one. A missing title resets the title to empty
										// and the rank to a fresh Rank. The rule title and content
										// start from defaults that are used when the rules are
										// absent.
										if (activityRank != null) {
											if(activityRank["title"] != null){
												string actTitle = activityRank["title"].ToString() ;
												DataGlobal.activityTitle = actTitle ;
												ArrayList data1 = activityRank["data"] as ArrayList;

												if (activityRank != null ) {
														DataGlobal.activityRank.data = data1;
												}else{
														DataGlobal.activityRank = new Rank();
												}	
											}else{
												DataGlobal.activityTitle = string.Empty ;
												DataGlobal.activityRank = new Rank();				
											}
		
											Hashtable actRulesHash = activityRank["rule"] as Hashtable ;
											DataGlobal.activityRuleTitle = "活动排行榜规则" ;
											DataGlobal.activityRuleContent = "暂无" ;

											if(actRulesHash != null){
												if(actRulesHash["title"] != null){
													string title = actRulesHash["title"].ToString();
													DataGlobal.activityRuleTitle = title ;
												}

												if(actRulesHash["content"] != null){
													string content = actRulesHash["content"].ToString() ;
													DataGlobal.activityRuleContent = content ;
												}
											}
										}

										DataGlobal.player.coins = coins;
										DataGlobal.player.bean = bean;
										DataGlobal.player.battleCoins = battleCoins;
										DataGlobal.player.vipPoints = vipPoints;
										DataGlobal.player.score = score;
										DataGlobal.player.gold = gold;
										DataGlobal.player.bonus = bonus;
										DataGlobal.player.SNGRoomID = SNGRoom;
										DataGlobal.player.SNGRoomType = SNGType;
										DataGlobal.player.avatar = avatar;
										DataGlobal.player.silverCardEnd = silverCardEnd;
										DataGlobal.player.goldCardEnd = goldCardEnd;
										DataGlobal.player.vipExp = vipExp;
										DataGlobal.player.vipExpire = vipExpire;
										DataGlobal.player.coolNum = coolNum;
										DataGlobal.player.lucky = lucky;
					
										DataGlobal.player.loginTime = time;
										DataGlobal.player.salvage = salvage;

										DataGlobal.player.normalScore = normalScore ;
						              	DataGlobal.player.battleScore = battleScore ;

						              	DataGlobal.player.bestCard = bestCards ;

						              	DataGlobal.player.quickpayRem = quickpayRem ;

						              	DataGlobal.player.guide = guide ;
						              	DataGlobal.player.guide2 = guide2 ;

						              	DataGlobal.player.mobile = mobile ;
						              	DataGlobal.player.happyCredit = happyCredit ;

										// The time value is divided by 1000 before being narrowed
										// to int; for example, 4,500,000 is passed as 4,500.
										Util.checkServerTime ((int)(time / 1000));
										Util.checkPlayerVipTime (vipExpire);
										
										LeisureManager.getInstance().refurbishData();
										
										PConfigs.getInstance().downRootTipsConfig(time);

										DataGlobal.logoutMsg = "网络异常，请重新登录";
										// Saves coolNum under "uuid" and flushes it with
										// PlayerPrefs.Save.
										PlayerPrefs.SetString ("uuid", coolNum);
										PlayerPrefs.Save ();

										
										int lastRoom = Convert.ToInt32(data ["lastRoom"]);
										// A positive lastRoom means the player is still seated
										// somewhere, so the client asks to re-enter that room and
										// waits for ENTER_OK or ENTER_ERROR instead of loading the
										// hall. Otherwise it counts this login in "IsFirstLogin"
										// and goes to the hall.
										if(lastRoom > 0){
												HallScene.bKeyEventEnable = true ;
												reEnterGame(lastRoom);
										}else{
											int num = PlayerPrefs.GetInt ("IsFirstLogin", 0);
											PlayerPrefs.SetInt ("IsFirstLogin", ++num);
											PlayerPrefs.Save ();
											changeSceneAsync ("hall");
										}

										DataGlobal.logoutMsg = "网络异常，请重新登录";
								} else {
										return false;
								}
								break;

						default:
								Debug.Log ("do break!");
								return false;
						}

						return true;
				}

				void confirmQuit ()
				{
						DialogGlobal.dialogConfirm ("确认退出？", () => {
								Debug.Log ("quit!");
								DialogGlobal.hide ();
								Util.ExitGame ();
						}, () => {
								Debug.Log ("cancel quit!");
								DialogGlobal.hide ();
						});
				}

				/// <summary>
				/// Runs on a successful LOGIN reply. It records uid and nick in the player data,
				/// marks the session as logged in, tells LoginManager, and registers the account
				/// for analytics with a tag naming the login method. The scene change waits for the
				/// PROFILE_OK reply handled above.
				/// </summary>
				void onLoginOK (Hashtable data)
				{
						Debug.Log ("... onLoginOK ...");
						long uid = Convert.ToInt64 (data ["uid"]);
						string nick = data ["nick"].ToString ();
			
						DataGlobal.player.uid = uid.ToString ();
						DataGlobal.player.nick = nick;
			
						DataGlobal.player.onLogin (uid.ToString ());
						DataGlobal.isLogined = true;
						DataGlobal.bLogouted = false;

						LoginManager.onLogined();

						if (Application.platform == RuntimePlatform.Android) {
								PConfigs.getInstance ().checkConfigs ();
						}
			
						DCAccount.login (uid.ToString ());
						DCAccount.addTag ("登录方式", LoginManager.loginType.ToString ());
				}

				/// <summary>
				/// Lets LoginManager handle the failure first. Only when it returns false does a
				/// dialog show "登录失败" plus any server message. Either dialog button goes back to
				/// oldViewIndex and calls reconnect() again, so the socket is retried before the
				/// next attempt.
				/// </summary>
				void onLoginFail (Hashtable data)
				{
						Debug.Log ("... onLoginFail ...");
						Util.PrintJson(data);
						// Clearing the flag lets the next login attempt go out.
						isLogined = false;

						if(!LoginManager.onLoginFailure(data)){
							string msg = "登录失败";
							if(data != null && data.ContainsKey("msg")){
								msg += "\n" ;
								msg += data["msg"] as string ;
							}
							DialogGlobal.dialogOK (msg, () => {
									Debug.Log ("登录失败 ok!"+oldViewIndex);
									initView (oldViewIndex);
									reconnect ();
									DialogGlobal.hide ();
							}, () => {
									Debug.Log ("登录失败 cancel!"+oldViewIndex);
									initView (oldViewIndex);
									reconnect ();
									DialogGlobal.hide ();
							});
						}
				}

				/// <summary>
				/// Escape on the loading view asks to quit. Otherwise the key goes to the first
				/// visible navigator, in this order: login keypad, register keypad, register menu,
				/// method menu, phone-login menu. Keypads come first because they sit on top of the
				/// menus.
				/// </summary>
				public override void onKeyDown (KeyCode keyCode)
				{
						if(loginViewIndex == 0 && keyCode == KeyCode.Escape){
							confirmQuit() ;
						}else{
								if(login_keypad_navigator != null && login_keypad_navigator.gameObject.activeSelf) {
								 login_keypad_navigator.navigate(keyCode);
						}
							else if(keypad_navigator != null && keypad_navigator.gameObject.activeSelf)
							
								keypad_navigator.navigate(keyCode);
						
						else if (navigator3 != null & navigator3.gameObject.activeSelf) {
								navigator3.navigate (keyCode);
						} else if (navigator != null && navigator.gameObject.activeSelf) {
								navigator.navigate (keyCode);
						} else if (navigator2 != null && navigator2.gameObject.activeSelf) {
								navigator2.navigate (keyCode);
						} 
						}
				}

				void Update ()
				{
						base.Update ();
				}

				/// <summary>
				/// Switches panels by index (0 loading, 1 method choice, 2 phone login, 3 register,
				/// 4 change password). Views 3 and 4 share one panel and differ only in the
				/// password label and the submit action. The login music starts the first time any
				/// view other than loading is shown.
				/// </summary>
				private void initView (int index = 0)
				{
						loginViewIndex = index;


					loadingParView.SetActive (index == 0);


					loginModelPanel.SetActive (index == 1); //根据游戏点击选择界面看是否显示1是显示
					loginFrame.SetActive (index == 2);//同上2是显示
					registerPanel.SetActive(index == 3 || index == 4 );//注册界面

					// Resets the register form on every visit. Only the phone prompt is left
					// visible, so submit stays blocked until the phone field has been checked.
					if (index == 3 || index == 4) {
						for(int i = 0 ;i< errorText.Length ;i ++)
						{
								errorText[i].gameObject.SetActive(i==0);
						}
						errorText[0].text =  "请输入手机号码" ;
						smsText.text = "获取验证码";

						registerInputCode.text = string.Empty;
						registerInputPassword1.text = string.Empty;
						registerInputPassword2.text = string.Empty;

						newPasswordLabel.text = (index == 4)?"新密码：":"密码：";

						// A valid phone from the login screen is copied over, its error is hidden,
						// and the cursor starts on the SMS button (item 1). Otherwise the phone
						// field is cleared and the cursor starts on it.
						if(System.Text.RegularExpressions.Regex.IsMatch(nameInput.text, @"^(13|14|15|16|17|18|19)\d{9}$")) 
						{
							registerInputPhone.text = nameInput.text;
							errorText[0].gameObject.SetActive(false);
							navigator3.defaultCursor = 1;
							navigator3.switchSub(1);
						}else
						{
						registerInputPhone.text = string.Empty;
						navigator3.defaultCursor = 0;
						navigator3.switchSub(0);
						}
					}

			

					// Only views 1 and 2 are kept as return points, so a failure during
					// registration returns to the last login screen.
					if (index == 1) {
							oldViewIndex = 1;
					} else if (index == 2) {
							oldViewIndex = 2;
					}
					if(index > 0 && !bPlayMusic){
							bPlayMusic = true;
							AudioManager.getInstance().playMusic("music/登陆.ogg");
					}
				}

				/// <summary>
				/// Guest login first asks NetEvent for a password, using an account made by hashing
				/// the device id with PConfigs.openid_salt through Util.EncodeMd5. A null reply
				/// counts as failure and returns to the method choice (view 1). Otherwise it sends
				/// a device login.
				/// </summary>
				private void loginAsGuest ()
				{
						Debug.Log ("loginAsGuest");
						initView (0);
						string deviceId = LoginManager.getHardWareDeviceId();
						string account = Util.EncodeMd5 (deviceId + PConfigs.openid_salt);
			
						NetEvent.getTouristPassword (account, deviceId, PublishConfig.CHANNEL, (string res) => {
								if (res == null) {
										oldViewIndex = 1;
										onLoginFail (null);
								} else {
										DataGlobal.player.account = account;
										DataGlobal.player.deviceId = deviceId;
										DataGlobal.player.accountPass = res;
										doLogin (DataGlobal.player.account, res, PublishConfig.CHANNEL);
								}
						});
			
				}

				/// <summary>
				/// Phone login from the login form. It needs exactly 11 digits after trimming and a
				/// non-empty code; otherwise it shows a toast and sends nothing. The account is the
				/// hash of "mobile|" + phone + salt, and the typed code is the password.
				/// </summary>
				private void doLogin ()
				{
						Debug.Log("...doLogin...");
						if(isLogined) {
								return ;
						}
						nameInput.text = nameInput.text.Trim();
						if(!System.Text.RegularExpressions.Regex.IsMatch(nameInput.text, @"^\d{11,11}$")) 
						{
								Debug.Log("手机号不正确!!!");
								DialogGlobal.toast("手机号不正确!", false, 3f);
								return ;
						}

						if(passwordInput.text == string.Empty)
						{
								Debug.Log("请输入验证码!!!");
								DialogGlobal.toast("请输入验证码!", false, 3f);
								return ;
						}

						oldViewIndex = 2 ;
						Hashtable hash = new Hashtable ();
						string raw = "mobile|" + nameInput.text + PConfigs.openid_salt;
						raw = Util.EncodeMd5 (raw);
						hash.Add ("d", raw);
						hash.Add ("p", passwordInput.text);
						hash.Add ("c", PublishConfig.CHANNEL);
						initView (0);

						hash.Add ("s", "mobile");
						
						// Saved state and isLogined are set only when the send succeeds. A failed
						// send leaves the loading view up and allows another try.
						if (SocketGlobal.sendData (CMDType.LOGIN, CMD, hash)) {
								initView (0);
								PlayerPrefs.SetString ("id", nameInput.text);
								PlayerPrefs.SetInt ("bSDKUser", 0 );
								PlayerPrefs.Save();
								LoginManager.loginType = LoginProtocols.MOBILE;
								DataGlobal.player.setMobileNumber(nameInput.text);
								LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, raw, passwordInput.text);
								DataGlobal.player.account = raw;
								DataGlobal.player.accountPass = passwordInput.text;
								isLogined = true ;
						}
				}

				/// <summary>
				/// Same as the phone branch of doLogin(), but takes an account and password already
				/// issued by the server, so nothing is hashed here. The saved phone still comes
				/// from nameInput.
				/// </summary>
				private void doLoginMobile (string account, string password)
				{
						Debug.Log ("...doLoginMobile...");
						if (isLogined) {
								return;
						}

						oldViewIndex = 2;
						Hashtable hash = new Hashtable ();
						hash.Add ("d", account);
						hash.Add ("p", password);
						hash.Add ("c", PublishConfig.CHANNEL);
						initView (0);

						hash.Add ("s", "mobile");
						
						if (SocketGlobal.sendData (CMDType.LOGIN, CMD, hash)) {
								initView (0);
								PlayerPrefs.SetString ("id", nameInput.text);
								PlayerPrefs.SetInt ("bSDKUser", 0 );
								PlayerPrefs.Save();
								LoginManager.loginType = LoginProtocols.MOBILE;
								DataGlobal.player.setMobileNumber(nameInput.text);
								LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, account, password);
								DataGlobal.player.account = account;
								DataGlobal.player.accountPass = password;
								isLogined = true;
						}
				}

				/// <summary>
				/// Device login used for guests. isLogined is set before sending, so it stays set
				/// even if the send fails, until onLoginFail or a disconnect clears it. Sends with
				/// command argument 0 and login type "device".
				/// </summary>
				private void doLogin (string account, string password, string channel)
				{
						Debug.Log ("...doLogin:" + account + channel);
						if (isLogined) {
								return;
						}

						isLogined = true;
						oldViewIndex = 1 ;
						Hashtable hash = new Hashtable ();
						hash.Add ("d", account);
						hash.Add ("p", password);
						hash.Add ("c", channel);

						hash.Add ("s", "device");
						initView (0);
						if (SocketGlobal.sendData (CMDType.LOGIN, 0, hash)) {
								LoginManager.loginType = LoginProtocols.GUEST;
								LoginManager.setLastLoginInfo(LoginProtocols.GUEST, account, password);
								PlayerPrefs.SetInt ("bSDKUser", 0 );
								PlayerPrefs.Save();
						}
				}

				/// <summary>
				/// Logs in right after a successful registration or password change. The phone is
				/// hashed exactly as in doLogin(), and isLogined is set before sending.
				/// </summary>
				private void autoLogin (string phone, string password, string channel)
				{
						Debug.Log ("autoLogin:" + phone);

						if (isLogined) {
								return;
						}

						isLogined = true;
						oldViewIndex = 2 ;
						Hashtable hash = new Hashtable ();
						string raw = "mobile|" + phone + PConfigs.openid_salt;
						raw = Util.EncodeMd5 (raw);
						hash.Add ("d", raw);
						hash.Add ("p", password);
						hash.Add ("c", channel);
						initView (0);
						hash.Add ("s", "mobile");
						
						if (SocketGlobal.sendData (CMDType.LOGIN, CMD, hash)) {
								PlayerPrefs.SetString ("id", phone);
								PlayerPrefs.SetInt ("bSDKUser", 0 );
								PlayerPrefs.Save();
								LoginManager.loginType = LoginProtocols.MOBILE;
								DataGlobal.player.setMobileNumber(phone);
								LoginManager.setLastLoginInfo(LoginProtocols.MOBILE, raw, password);
								DataGlobal.player.account = raw;
								DataGlobal.player.accountPass = password;
						}
				}

				/// <summary>
				/// Seconds left before another SMS can be requested; 0 means a request is allowed.
				/// </summary>
				private int smsTimeCode = 0 ;

				/// <summary>
				/// Asks for an SMS code for the register phone on views 3 and 4, or the login phone
				/// otherwise. It is refused while the countdown runs or while the register phone
				/// error is visible. The countdown starts before the reply; a non-zero reply code
				/// shows the server message and zeroes the count.
				/// </summary>
				private void onSMSButton ()
				{
						Debug.Log ("smsTimeCode:" + smsTimeCode);
						string phone = loginViewIndex >= 3 ? registerInputPhone.text : nameInput.text;
						if (smsTimeCode > 0 || (loginViewIndex >= 3 && errorText[0].gameObject.activeSelf)) {
								return;
						}
						smsTimeCode = 60;
						// The first tick comes after 0.5 s and later ticks after 1 s each. From
						// 60, the label shows 59 at 0.5 s and returns to its plain text 59.5 s
						// after the press.
						base.Invoke ("smsTimerScheduler", 0.5f);

						NetEvent.getSMS (phone, (string res) => {
								Debug.Log ("res:" + res);

								try {
										JsonData obj = LitJson.JsonMapper.ToObject (res);
										int code = (int)obj ["code"];
										Debug.Log ("code:" + code);
										if (code != 0) {
												
												string msg = (string)obj ["msg"];
												DialogGlobal.toast (msg, false, 3);
												smsTimeCode = 0;
												smsText.text = "获取验证码" ;
										}
								} catch (Exception ex) {
										Debug.Log (ex.ToString ());
								}
						});
				}

				private void onLoginButton ()
				{
						// Sends the phone and typed code to NetEvent.bindOrRestoreAccount. A null
						// reply means a network failure. On code 0 it logs in with the account and
						// password from the reply's data. Any parse error leaves the values at
						// their defaults and is only logged.
						NetEvent.bindOrRestoreAccount (nameInput.text, false, string.Empty, string.Empty, passwordInput.text, (string res) => {
								Debug.Log ("res:" + res);

								if (res == null) {
										DialogGlobal.dialogOK ("网络异常，登录失败!", () => {
												DialogGlobal.hide ();
										}, () => {
												DialogGlobal.hide ();
										});
										return;
								}

								bool ok = false;
								string msg = null;

								string account = string.Empty;
								string password = string.Empty;

								string phone = nameInput.text;

								try {
										JsonData obj = LitJson.JsonMapper.ToObject (res);
										int code = (int)obj ["code"];

										ok = code == 0 ? true : false ;
										msg = (string)obj ["msg"];

										account = (string)obj ["data"]["account"];
										password = (string)obj["data"]["password"];

								} catch (Exception ex) {
										Debug.Log (ex.ToString ());
								}

								if (ok) {
										DataGlobal.player.setMobileNumber(phone);
			     	      							doLoginMobile(account,password);
								} else {
										DialogGlobal.dialogOK (msg == null ? "登录失败" : msg, () => {
												DialogGlobal.hide ();
										}, () => {
												DialogGlobal.hide ();
										});
								}

								// The success or failure of the phone login is reported through
								// DCEvent on Android only.
								if(Application.platform == RuntimePlatform.Android){
									DCEvent.onEvent("登录操作","手机登录:"+(ok?"成功":"失败"));
								}
						});
				}

				/// <summary>
				/// Shows the loading view before each scene change.
				/// </summary>
				public override void changeSceneAsync(string sceneName){
						initView(0);
						base.changeSceneAsync(sceneName);
				}

				/// <summary>
				/// Ticks once per second through Invoke. Because it checks the count after
				/// decrementing, a reset to 0 from a failed SMS makes the next tick go to -1, stop,
				/// and restore the label.
				/// </summary>
				private void smsTimerScheduler (){
						smsTimeCode--;
						smsText.text = string.Format ("获取验证码({0})", smsTimeCode);
						if (smsTimeCode > 0) {
								base.Invoke ("smsTimerScheduler", 1.0f);
						} else {
								smsTimeCode = 0;
								smsText.text = "获取验证码" ;
						}
				}

				/// <summary>
				/// Checks in order and shows only the first error as a toast: any visible error
				/// label (its own text), either password box empty, then an empty code. Only when
				/// all pass is the registration sent. Success fills the login form and auto-logs in
				/// whichever dialog button is pressed.
				/// </summary>
				private void onRegisterButton ()
				{
						bool isError = false;
						string errorMsg = null;
						//检查输入是否正确
						for(int i = 0 ;i<errorText.Length ;i ++){
							if(errorText[i].gameObject.activeSelf){
									isError = true ;
									errorMsg = errorText[i].text;
									break;
							}
						}

						if(!isError)
						{
								if(registerInputPassword1.text == string.Empty || registerInputPassword2.text == string.Empty){
									isError = true ;
									errorMsg = "请输入密码" ;
								}
						}

						if(!isError && registerInputCode.text == string.Empty)
						{
							isError = true ;
							errorMsg = "请输入验证码" ;
						}

						if (!isError) {
								NetEvent.registerAccount (registerInputPhone.text, registerInputPassword1.text, registerInputCode.text, (string res) => {
										Debug.Log ("res:" + res);
										bool ok = false;
										string msg = null;
					
										try {
												JsonData obj = LitJson.JsonMapper.ToObject (res);
												int code = (int)obj ["code"];
												Debug.Log ("code:" + code);
												ok = code == 0 ? true : false;
												msg = (string)obj ["msg"];
										} catch (Exception ex) {
												Debug.Log (ex.ToString ());
										}

										if (ok) {
												DialogGlobal.dialogOK ("注册成功!", () => {
														nameInput.text = registerInputPhone.text;
														passwordInput.text = registerInputPassword1.text;
														autoLogin (registerInputPhone.text, registerInputPassword1.text, PublishConfig.CHANNEL);

														DialogGlobal.hide ();
												}, () => {
														nameInput.text = registerInputPhone.text;
														passwordInput.text = registerInputPassword1.text;
														autoLogin (registerInputPhone.text, registerInputPassword1.text, PublishConfig.CHANNEL);

														DialogGlobal.hide ();
												});
										} else {
												DialogGlobal.dialogOK (msg == null ? "注册失败" : msg, () => {
														DialogGlobal.hide ();
												}, () => {
														DialogGlobal.hide ();
												});
										}
								});
						} else {
								DialogGlobal.toast (errorMsg, false, 3);
						}
				}

				/// <summary>
				/// Same validation order as onRegisterButton. A successful change logs in with the
				/// new password. A failure returns to the phone login view (2) instead of staying
				/// on the form.
				/// </summary>
				private void changePassword()
				{
						Debug.Log("修改密码...");
						bool isError = false;
						string errorMsg = null;
						//检查输入是否正确
						for(int i = 0 ;i<errorText.Length ;i ++){
							if(errorText[i].gameObject.activeSelf){
									isError = true ;
									errorMsg = errorText[i].text;
									break;
							}
						}

						if(!isError)
						{
								if(registerInputPassword1.text == string.Empty || registerInputPassword2.text == string.Empty){
									isError = true ;
									errorMsg = "请输入密码" ;
								}
						}

						if(!isError && registerInputCode.text == string.Empty)
						{
							isError = true ;
							errorMsg = "请输入验证码" ;
						}

						if (!isError) {
								NetEvent.changePassword (registerInputPhone.text, registerInputPassword1.text, registerInputCode.text, (string res) => {
										bool ok = false;
										string msg = null;
					
										try {
												JsonData obj = LitJson.JsonMapper.ToObject (res);
												int code = (int)obj ["code"];
												Debug.Log ("code:" + code);
												ok = code == 0 ? true : false;
												msg = (string)obj ["msg"];
										} catch (Exception ex) {
												Debug.Log (ex.ToString ());
										}

										if (ok) {
												DialogGlobal.dialogOK ("修改密码成功!", () => {
														Debug.Log("修改密码成功:OK");
														nameInput.text = registerInputPhone.text;
														passwordInput.text = registerInputPassword1.text;
														autoLogin (registerInputPhone.text, registerInputPassword1.text, PublishConfig.CHANNEL);

														DialogGlobal.hide ();
												}, () => {
														Debug.Log("修改密码成功:CANCEL");
														nameInput.text = registerInputPhone.text;
														passwordInput.text = registerInputPassword1.text;
														autoLogin (registerInputPhone.text, registerInputPassword1.text, PublishConfig.CHANNEL);

														DialogGlobal.hide ();
												});
										} else {
												DialogGlobal.dialogOK (msg == null ? "修改密码失败" : msg, () => {
														initView(2);
														DialogGlobal.hide ();
												}, () => {
														initView(2);
														DialogGlobal.hide ();
												});
										}
								});
						} else {
								DialogGlobal.toast (errorMsg, false, 3);
						}
				}

				/// <summary>
				/// Clears the local table queue before asking the server to re-enter the given
				/// room. The answer comes back through handleData as ENTER_OK or ENTER_ERROR.
				/// </summary>
				private void reEnterGame(int roomID){
						Debug.Log ("Do reEnterGame:" + roomID);				
						DataGlobal.queueTable.clear();
						Hashtable hash = new Hashtable ();
						hash.Add ("r", roomID);
				
						SocketGlobal.sendData (CMDType.SYSTEM, 6, hash);
				}

				/// <summary>
				/// Links the register keypad to the field for menu item 0, 2, 3 or 4. Item 1 is the
				/// SMS button, has no field, and opens nothing.
				/// </summary>
				private void showKeypad (int index)
				{
						if(keypad_navigator == null)
							return ;

						m_cur_keypad_input = null;
						
						if(index == 0){
							m_cur_keypad_input = registerInputPhone;
						}else if(index == 2)
						{
							m_cur_keypad_input = registerInputCode;
						}else if(index == 3)
						{
								m_cur_keypad_input = registerInputPassword1;
						}else if(index ==4)
						{
								m_cur_keypad_input = registerInputPassword2;
						}

						if(m_cur_keypad_input == null)
							return ;

						hLayoutGroup.padding.left = 155;
						keypad_navigator.gameObject.SetActive (true);

						keypad_navigator.switchSub (0, true);
				}

				/// <summary>
				/// Register keypad laid out as a 4-column grid. Indices 0–2, 4–6 and 8–10 type 1–9;
				/// for example, index 9 gives row 2, col 1, so 2*3+1+1 = 8. Index 3 is backspace
				/// and 7 types 0. Any other index closes the keypad, and all except 11 also move
				/// the menu down when the field is valid.
				/// </summary>
				private void initKeypadNavigator ()
				{
						keypad_navigator.exitAction = () => {
								hLayoutGroup.padding.left = 0;
								keypad_navigator.gameObject.SetActive (false);
						};
						keypad_navigator.initDelegates (keypad_navigator.count);

						for (int i = 0; i < keypad_navigator.count; i++) {
								int index = i;
								keypad_navigator.setNavigatorHover (index, () => {
										AudioManager.getInstance().playSound("sound/光标移动界面");
								});
								keypad_navigator.setNavigatorActive (index, () => {
										AudioManager.getInstance().playSound("sound/确认");
										// Length caps: 11 for the phone, 4 for the code, 6 for
										// passwords. Digits past the cap are ignored.
										int maxLength = 6;
										if(m_cur_keypad_input == registerInputPhone){
												maxLength = 11;
										}else if(m_cur_keypad_input == registerInputCode){
												maxLength = 4;
										}
										int row = index/ 4;
										int col = index % 4;


										if(col < 3 && row < 3){
											if(m_cur_keypad_input.text.Length < maxLength){
												m_cur_keypad_input.text += (row*3 + col + 1).ToString();
												checkInputString();
											}
										}else if(index == 3)
										{
												if(m_cur_keypad_input.text != string.Empty)
													m_cur_keypad_input.text = m_cur_keypad_input.text.Substring(0,m_cur_keypad_input.text.Length-1);
												
												checkInputString();
										}else if(index == 7)
										{
												if(m_cur_keypad_input.text.Length < maxLength){
														// Adding the integer 0 to a string appends the
														// character "0".
														m_cur_keypad_input.text += 0;
														checkInputString();
												}
										}else
										{
												hLayoutGroup.padding.left = 0;
												keypad_navigator.gameObject.SetActive (false);

												// Re-checking on close means the cursor moves on
												// only from a valid field.
												if(index != 11 && checkInputString())
												{
														navigator3.navigate(KeyCode.DownArrow);
												}
										}
								});

								ButtonSwap btnSwap = keypad_navigator.singleSelect.list [i];
								EventTriggerListener.Get (btnSwap.gameObject).onClick = (GameObject o) => {
										keypad_navigator.ActiveDelegates [index] ();
								};

								if(PublishConfig.bMobilePlatform){
									if(btnSwap.activeSprites != null){
										for(int j = 0 ; j< btnSwap.activeSprites.Length ;j ++){
												if(btnSwap.activeSprites[j] != null){
														btnSwap.activeSprites[j].gameObject.SetActive(false);
												}
										}
									}
									btnSwap.activeSprites = null ;
								}
						}
				}

				/// <summary>
				/// Field the open keypad writes into. It is set by showKeypad or showKeypad2 and
				/// read by both keypads and checkInputString.
				/// </summary>
				private InputField m_cur_keypad_input;

				/// <summary>
				/// Re-checks the current keypad field with the same rules as the end-edit handlers
				/// in Start. It updates the matching error label and returns true when that label
				/// ends hidden. Fields it does not know return true.
				/// </summary>
				private bool checkInputString(){
						string txt = m_cur_keypad_input.text ;
						if (m_cur_keypad_input == registerInputPhone)
						{
									if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^(13|14|15|16|17|18|19)\d{9}$"))
									{
										errorText[0].gameObject.SetActive(true);
										errorText[0].text = "手机号码错误!" ;
									}else
									{
										errorText[0].gameObject.SetActive(false);
									}

									return !errorText[0].gameObject.activeSelf ;
						}else if(m_cur_keypad_input == registerInputCode)
						{
									// The code must be exactly 4 digits, the same as the keypad
									// cap.
									if(m_cur_keypad_input.text.Length !=4)
									{
										errorText[1].gameObject.SetActive(true);
										errorText[1].text = "验证码位数错误" ;
									}else
									{
										errorText[1].gameObject.SetActive(false);
									}
									return !errorText[1].gameObject.activeSelf ;
						}else if(m_cur_keypad_input == registerInputPassword1)
						{
							if(System.Text.RegularExpressions.Regex.IsMatch(txt, @".*(\d)(\1){2}.*"))
							{
								errorText[2].gameObject.SetActive(true);
								string msg = "密码过于简单" ;
								errorText[2].text = msg;
							}else if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^[0-9]{6,6}$"))
							{
								errorText[2].gameObject.SetActive(true);
								string msg = "密码需6位数字" ;
								errorText[2].text = msg;
							}else{
							  errorText[2].gameObject.SetActive(false);
								if(registerInputPassword2.text != string.Empty && txt != registerInputPassword2.text)
								{
									errorText[3].gameObject.SetActive(true);
									errorText[3].text = "密码不一至" ;
										
								}else if(registerInputPassword2.text != string.Empty && txt == registerInputPassword2.text)
								{
									errorText[3].gameObject.SetActive(false);
								}
							}

							return !errorText[2].gameObject.activeSelf ;
						}else if(m_cur_keypad_input == registerInputPassword2)
						{
							if(System.Text.RegularExpressions.Regex.IsMatch(txt, @".*(\d)(\1){2}.*"))
							{
								errorText[3].gameObject.SetActive(true);
								string msg = "密码过于简单" ;
								errorText[3].text = msg;
							}
							else if(!System.Text.RegularExpressions.Regex.IsMatch(txt, @"^[0-9]{6,6}$"))
							{
								errorText[3].gameObject.SetActive(true);
								string msg = "密码需6位数字" ;
								errorText[3].text = msg;
							}
							else if(registerInputPassword1.text != string.Empty && txt != registerInputPassword1.text)
							{
								errorText[3].gameObject.SetActive(true);
								errorText[3].text = "密码不一至" ;
							}else
							{
								errorText[3].gameObject.SetActive(false);
							}

							return !errorText[3].gameObject.activeSelf ;
						}
					return true ;
				}

				/// <summary>
				/// Opens the login keypad for the phone field (index 0) or the code field (any
				/// other index). It does nothing if the keypad is missing.
				/// </summary>
				private void showKeypad2(int index)
				{
						if (login_keypad_navigator != null) {
								login_keypad_navigator.gameObject.SetActive (true);
								m_cur_keypad_input = (index == 0) ? nameInput : passwordInput;
								login_keypad_navigator.switchSub (0, true);
						}
				}

				/// <summary>
				/// Login keypad laid out as a 5-column grid. Indices 0–2, 5–7 and 10–12 type 1–9;
				/// for example, index 11 gives row 2, col 1, which types 8. Index 3 is backspace
				/// and 8 types 0. Any other index closes the keypad, and all except 13 move the
				/// phone-login menu down. Unlike the register keypad, nothing is validated here.
				/// </summary>
				private void initKeypadNavigator2 ()
				{	
						login_keypad_navigator.exitAction = () => {
								login_keypad_navigator.gameObject.SetActive (false);
						};
						login_keypad_navigator.initDelegates (login_keypad_navigator.count);
						for (int i = 0; i < login_keypad_navigator.count; i++) {
								int index = i;
								login_keypad_navigator.setNavigatorHover (index, () => {
										AudioManager.getInstance().playSound("sound/光标移动界面");
								});
								login_keypad_navigator.setNavigatorActive (index, () => {
										AudioManager.getInstance().playSound("sound/确认");
										// The phone field is capped at 11 digits and the code at
										// 6.
										int maxLength = 6;
										if(m_cur_keypad_input == nameInput){
												maxLength = 11;
										}
										int row = index/ 5;
										int col = index % 5;
										if(col < 3 && row < 3){
											if(m_cur_keypad_input.text.Length < maxLength)
													m_cur_keypad_input.text += (row*3 + col + 1).ToString();
										}else if(index == 3)
										{
												if(m_cur_keypad_input.text != string.Empty)
													m_cur_keypad_input.text = m_cur_keypad_input.text.Substring(0,m_cur_keypad_input.text.Length-1);
										}else if(index == 8)
										{
												if(m_cur_keypad_input.text.Length < maxLength)
														m_cur_keypad_input.text += 0 ;
										}else
										{
												hLayoutGroup.padding.left = 0;
												login_keypad_navigator.gameObject.SetActive (false);

												if(index != 13)
												{
														navigator2.navigate(KeyCode.DownArrow);
												}
										}
								});

								ButtonSwap btnSwap = login_keypad_navigator.singleSelect.list [i];
								EventTriggerListener.Get (btnSwap.gameObject).onClick = (GameObject o) => {
										login_keypad_navigator.ActiveDelegates [index] ();
								};

								if(PublishConfig.bMobilePlatform){
									if(btnSwap.activeSprites != null){
										for(int j = 0 ; j< btnSwap.activeSprites.Length ;j ++){
												if(btnSwap.activeSprites[j] != null){
														btnSwap.activeSprites[j].gameObject.SetActive(false);
												}
										}
									}
									btnSwap.activeSprites = null ;
								}
						}
				}

		}
}
