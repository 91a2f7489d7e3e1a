/*
 * Keeps one persistent GameObject that receives text callbacks from the Android side and turns
 * them into method calls on the current channel SDK object. It also holds static login state
 * shared across scenes. onEnterLoginScene must run first: initOnce fills the channel table, loads
 * the encrypted last login and creates the SDK object that the static button, logout, failure,
 * exit and charge methods forward to. When the socket connects, onSocketConnected either shows the
 * login view, sends a LOGIN command from saved credentials, or hands over to the SDK's
 * checkInitStatus.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using DG.Tweening;
using System.Reflection;
using com.garvenix.texas.ui.scene;

namespace com.garvenix.texas.sdk{
	/// <summary>
	/// SDK管理器，用来创建与sdk jar 通信的物体(用java在这个物体上带OnJavaCallback方法传值)
	/// </summary>
	public class LoginManager : MonoBehaviour
	{
		/// <summary>
		/// onEnterLoginScene finds the object by this name, so only one is created.
		/// </summary>
		private const string gameObjectName = "__LoginManager__";
		/// <summary>
		/// Split treats each backtick as a separator and drops empty parts. So onGetXiaoMiUid``123
		/// yields two parts, and a bare name followed by backticks yields one. An argument
		/// containing a backtick yields more than two parts.
		/// </summary>
		private const string javaCallbackFuncSplit = "``";

		private static LoginManager m_LoginManager;
		public static Action gustButtonDefaultEvent;
		public static Action loginButtonDefaultEvent;
		public static Action<int> showViewFunc;
		private static GeneralSDK curSDKObject;
		
		void Awake()
		{
			// The object is kept across scene loads so the callback target survives; OnDestroy
			// clears the static reference again.
			GameObject.DontDestroyOnLoad(this.gameObject);
			m_LoginManager = this;
		}

		void OnDestroy()
		{
			m_LoginManager = null;
		}

		void onJavaCallback(string msg)
		{
			Debug.Log("LoginManager onJavaCallback:" + msg);

			if(curSDKObject != null && msg != null && msg != string.Empty){
				if(msg.IndexOf(javaCallbackFuncSplit) != -1){
					string[] sp = msg.Split(javaCallbackFuncSplit.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
					if(sp.Length == 2){
						string funcname = sp[0];
						string args0 = sp[1];
						// Looks up public or private, instance or static methods by exact name, so
						// SDK handler names must match what the Java side sends.
						MethodInfo funcInfo = curSDKObject.GetType().GetMethod(funcname, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
						if(funcInfo != null){
							Debug.Log("call func:" + funcname + " " + args0);
							funcInfo.Invoke(curSDKObject, new object[]{args0});
							return;
						}
					}
					else if(sp.Length == 1){
						string funcname = sp[0];
						MethodInfo funcInfo = curSDKObject.GetType().GetMethod(funcname, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
						if(funcInfo != null){
							Debug.Log("call func:" + funcname + " not args");
							// The one-part form invokes the method with no arguments.
							funcInfo.Invoke(curSDKObject, null);
							return;
						}
					}

				}
				// Messages that have no separator, an unknown method name or more than two parts
				// go to the SDK's own onJavaCallback.
				curSDKObject.onJavaCallback(msg);
			}
		}

		// ------------------------下面是调用java方法或私有属性 -------------
		private static Hashtable loginViewChannelConfig = new Hashtable();
		public static bool bCanShowLoginView{
			get{
				// Only initOnce fills the channel table, so before it runs only EnableMobileLogin
				// can make this true.
				return loginViewChannelConfig.ContainsKey(PublishConfig.CHANNEL) || PublishConfig.EnableMobileLogin;
			}
		}

		//是否登陆过
		private static bool bInited = false;
		private static Hashtable lastLoginInfo;

		public static LoginProtocols loginType;
		private static void initOnce(){
			// Runs once per process, even when onEnterLoginScene is called again on later visits.
			if(!bInited){
				bInited = true;
				//界面能带出账号登陆界面的渠道在这里添加
				loginViewChannelConfig.Add("ALiYun",true);
				loginViewChannelConfig.Add("xiaomi",true);
				loginViewChannelConfig.Add("letv",true);
				
				//加载上次登陆信息
				string aesStr = PlayerPrefs.GetString("a3eM",String.Empty);
				if(aesStr == string.Empty){
					lastLoginInfo = null;
				}
				else{
					aesStr = Util.AESDecrypt(aesStr, "YOUR_AES_KEY_16B", "YOUR_AES_IV_16B_");
					if(aesStr != null){
						// A saved value that does not split into exactly three non-empty parts is
						// dropped, such as one with an empty password or an account containing
						// |+|. A null decrypt result leaves lastLoginInfo as it was.
						string[] strs = aesStr.Split(new string[]{"|+|"},StringSplitOptions.RemoveEmptyEntries);
						if(strs.Length != 3){
							lastLoginInfo = null;
						}
						else{
							lastLoginInfo = new Hashtable();
							lastLoginInfo["tp"] = strs[0];
							lastLoginInfo["ac"] = strs[1];
							lastLoginInfo["pw"] = strs[2];
							if(strs[0] == LoginProtocols.GUEST.ToString()){
								DataGlobal.player.accountPass = strs[2];
							}
						}
					}
				}
				
				// The SDK object is built last and stays for the whole process; every static
				// forwarder below needs it.
				curSDKObject = createSDKObject();
			}
		}

		public static void onEnterLoginScene(){//登陆场景加载时候调用
			if(GameObject.Find(gameObjectName) == null){
				new GameObject(gameObjectName).AddComponent<LoginManager>();
			}
		
			initOnce ();

		}
		
		public static GeneralSDK createSDKObject ()
		{
			// The class name is the channel plus an SDK suffix, so channel xiaomi maps to
			// xiaomiSDK. An unknown channel falls back to GeneralSDK, and a type that is not a
			// GeneralSDK gives null.
			System.Type t = System.Type.GetType(string.Format("com.garvenix.texas.sdk.{0}SDK", PublishConfig.CHANNEL));
			if(t == null){
				return new GeneralSDK();
			}
			else{
				return Activator.CreateInstance(t) as GeneralSDK;
			}
		}

		public static void onExitLoginScene(){
//			释放资源
			gustButtonDefaultEvent = null;
			loginButtonDefaultEvent = null;
			showViewFunc = null;
		}

		public static void setDefualtOnLoginButtonListener(Action but1Func, Action but2Func){
			gustButtonDefaultEvent = but1Func;
			loginButtonDefaultEvent = but2Func;
		}
		public static void setShowViewEventAction(Action<int> func){
			showViewFunc = func;
		}

		public static void onGustButtonClicked(){//游客登陆
			curSDKObject.onGustButtonClicked();
		}
		public static void onLoginButtonClicked(){//帐号登陆
			curSDKObject.onLoginButtonClicked();
		}

		public static void resetNavigator(Navigator nav){
			//修改游客登录按钮
			if(!bCanShowLoginView){
				nav.keyMap.ban(1);
				nav.singleSelect.list[1].gameObject.SetActive(false);
				ButtonSwap but = nav.singleSelect.list[0];
				UnityEngine.UI.Image img = but.gameObject.GetComponent<UnityEngine.UI.Image>();
				if(img != null){
					Sprite s = Resources.Load<Sprite>("loginGust");
					img.overrideSprite = s;
				}
			}
		}


		//获取硬件设备ID
		public static string getHardWareDeviceId(){
			string deviceId;
			if(Application.platform == RuntimePlatform.Android){
				AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject instance = jc.GetStatic<AndroidJavaObject>("m_instance");
				deviceId = instance.Call<string>("getDeviceID");
			}
			else{
				deviceId = SystemInfo.deviceUniqueIdentifier;
			}
			Debug.Log("getDeviceID:" + deviceId);
			return deviceId;
		}

		public static Hashtable getLastLoginInfo(){
			return lastLoginInfo;
		}

		//在登陆页面成功后调用，用来持久保存最后一次登陆类型
		public static void setLastLoginInfo(LoginProtocols tp = 0, string account = null, string password = null){
			Debug.Log("setLastLoginInfo:" + tp + " :" + account);
			// A null account or password clears both the stored pref and the in-memory info, and
			// leaves loginType unchanged.
			if(account == null || password == null){
				PlayerPrefs.SetString("a3eM", string.Empty);
				lastLoginInfo = null;
			}
			else{
				//保存最近登陆信息
				lastLoginInfo = new Hashtable();
				lastLoginInfo["tp"] = tp.ToString();
				lastLoginInfo["ac"] = account.ToString();
				lastLoginInfo["pw"] = password.ToString();
				
				// Uses the same tp|+|account|+|password layout that initOnce splits when loading.
				string aesStr = tp.ToString()+"|+|"+account+"|+|"+password;
				//保存加密登陆信息
				aesStr = Util.AESEncrypt(aesStr, "YOUR_AES_KEY_16B", "YOUR_AES_IV_16B_");
				PlayerPrefs.SetString("a3eM", aesStr);
				loginType = tp;
			}
			
			PlayerPrefs.Save();
		}

		/// <summary>
		/// socket 连接上后，发送的消息与登陆界面无关联，直接对服务器发登陆消息，成功后服务器主动告知可以进入大厅
		/// </summary>
		public static void onSocketConnected()
		{
			UnityEngine.Debug.Log ("LoginManager onSocketConnected");


			Hashtable info = getLastLoginInfo ();
			// A non-zero uid or a pending logout message means the player came back to this scene,
			// so saved credentials are not replayed.
			if (DataGlobal.player.uid != "0" || DataGlobal.logoutMsg != null) {
				//说明由于其他原因重新回到登陆界面，就需要自动登陆
				if(DataGlobal.logoutMsg != null){
					//显示登出提示消息
					DialogGlobal.dialogConfirm(DataGlobal.logoutMsg,()=>{
						DialogGlobal.hide();
						if(bCanShowLoginView){
							showViewFunc(1);
						}
						else{
							onGustButtonClicked();
						}
					},
					()=>{
						DialogGlobal.hide();
						//退出客户端
						Util.ExitGame();
					});
					// The message is cleared right after the dialog opens, before the player
					// answers, so it shows only once. OK shows view 1 or takes the guest path;
					// cancel exits the game.
					DataGlobal.logoutMsg = null;
				}
				else{
					if(bCanShowLoginView){
						showViewFunc(1);
					}
					else{
						onGustButtonClicked();
					}
				}
				return;
			}
			// Saved credentials are replayed only when mobile login is enabled. Enum.Parse throws
			// if the saved type name is not a LoginProtocols member.
			if (PublishConfig.EnableMobileLogin && info != null) {
				string tp = (string)info["tp"];
				string ac = (string)info["ac"];
				string pw = (string)info["pw"];
				bool bSDKUser = (PlayerPrefs.GetInt("bSDKUser", -1) == 0);
				com.garvenix.texas.ui.scene.LoginProtocols type = (com.garvenix.texas.ui.scene.LoginProtocols)System.Enum.Parse(typeof(com.garvenix.texas.ui.scene.LoginProtocols), tp);
				if (type == LoginProtocols.GUEST) {
					// A saved guest login is sent straight to the server when the flag is 0 or no
					// login view exists; otherwise the SDK decides.
					if (bSDKUser || !bCanShowLoginView) {
						Hashtable data = new Hashtable ();
						data.Add ("d", ac);
						data.Add ("p", pw);
						data.Add ("c", PublishConfig.CHANNEL);
						data.Add ("s", "device");

						showViewFunc(0);

						// Account fields and loginType are set only when sendData returns true.
						// Subtype 0 is sent with source device here, and subtype 1 with mobile
						// below.
						if (com.garvenix.texas.net.SocketGlobal.sendData (CMDType.LOGIN, 0, data)) {
							loginType = LoginProtocols.GUEST;
							DataGlobal.player.account = ac;
							DataGlobal.player.accountPass = pw;
						}
					} else {
						curSDKObject.checkInitStatus ();
					}
				} else if (type == LoginProtocols.MOBILE) {
					Hashtable data = new Hashtable ();
					data.Add ("d", ac);
					data.Add ("p", pw);
					data.Add ("c", PublishConfig.CHANNEL);
					data.Add ("s", "mobile");
					if (com.garvenix.texas.net.SocketGlobal.sendData (CMDType.LOGIN, 1, data)) {
						loginType = LoginProtocols.MOBILE;
						DataGlobal.player.account = ac;
						DataGlobal.player.accountPass = pw;
					}
				} else {
					curSDKObject.checkInitStatus ();
				}
			} else {
				//自动检测，SDK用户自动登陆，手机用户显示手机号输入
				int bSDKUser = PlayerPrefs.GetInt ("bSDKUser", -1);
				// Without replayable saved info, the SDK decides, unless the flag is 0 or no login
				// view exists; in those cases the guest path runs.
				if (bCanShowLoginView && bSDKUser != 0) {
					curSDKObject.checkInitStatus ();
				} else {
					onGustButtonClicked ();
				}
			}
		}
		

		public static void onLogined(){//登陆成功时调用
			PConfigs.getInstance().resetPayBackModel();
		}
		public static void onLogouted(){//登出时调用
			// Resetting the flag to -1 makes the next connection's fallback branch call
			// checkInitStatus when a login view exists.
			PlayerPrefs.SetInt("bSDKUser", -1);
			PlayerPrefs.Save();
			if(curSDKObject != null){
				curSDKObject.onLogouted();
			}
		}
		public static bool onLoginFailure(Hashtable data){//登陆失败时调用
			// Returns the SDK's answer; xiaomiSDK returns true when it retries the login itself.
			return curSDKObject.onLogoutFailure(data);
		}
		public static void onExitGame(){//调用游戏后台退出
			if(curSDKObject != null){
				curSDKObject.onExitGame();
			}
		}
		
		public static bool onStartCharge(string itemId, string amount, string orderid, string uuid, string uname){//充值时调用
			if(curSDKObject != null){
				return curSDKObject.onStartCharge(itemId, amount, orderid, uuid, uname);
			}
			// Without an SDK object the charge is reported as not started.
			return false;
		}
		
	
	}
}
