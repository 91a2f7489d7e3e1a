/*
 * Runs the Android box login flow on top of the shared guest and SDK login base. The constructor
 * asks the Java activity to initialize the SDK, and the callback methods record the init status
 * and the user id. checkInitStatus can run before those callbacks arrive; it then sets onChecking,
 * so the next callback calls onChecked to finish the pending auto-login. A login click either
 * reuses the stored id to get a password and log in to the game server, or starts an SDK login
 * with bOnClicked set, so onGetUserInfoSuccess goes straight on to the server login.
 */
using UnityEngine;

namespace com.garvenix.texas.sdk
{
	public class ALiYunSDK : GeneralSDK 
	{
		public static ALiYunSDK Instance;
		private System.Action _loginButtonFunc;
		private static string user_id;
		private static string user_account;
		private static bool bSupportAuth = true;
		private static bool bGetUserInfoError = false;
		public static bool bLoginWithSDK = false;
		private static bool bInited = false;
		/// <summary>
		/// Set while a user-started SDK login is in progress, so a user-info success continues to
		/// the server login. Cancel, auth error or empty user info clears it.
		/// </summary>
		private bool bOnClicked = false;
		/// <summary>
		/// True while checkInitStatus is waiting for init to finish; onChecked uses it up once.
		/// </summary>
		private bool onChecking = false;
		/// <summary>
		/// Hides the base field with a copy that starts UNINITED. Each init callback below moves it
		/// on, and checkInitStatus reads this copy.
		/// </summary>
		protected new InitStatus m_InitStatus = InitStatus.UNINITED;
		
		
		public System.Action loginButtonEvent { get { return _loginButtonFunc; } }
		
		public ALiYunSDK()
		{
			// Each new construction overwrites Instance, so the last one built is the one
			// referenced.
			Instance = this;
			bool bAliyun = Application.platform == RuntimePlatform.Android;
			if(bAliyun)
			{
				AndroidJavaClass classAndroid = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject objActivity = classAndroid.GetStatic<AndroidJavaObject>("m_instance");
				objActivity.Call("init_SDK");
			}
			
		}

		void Start () 
		{
			
		}
		
		void Update () 
		{
		}
		
		public void login()
		{
			using (AndroidJavaClass classAndroid = new AndroidJavaClass(PublishConfig.PACKAGE_NAME))
			using (AndroidJavaObject objActivity = classAndroid.GetStatic<AndroidJavaObject>("m_instance")){
				objActivity.Call("loginWidthAliyun");
			}
		}
		
		public void changeAccount()
		{
			AndroidJavaClass classAndroid = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
			AndroidJavaObject objActivity = classAndroid.GetStatic<AndroidJavaObject>("m_instance");
			objActivity.Call("changeAccount");
		}
		
		private void onInitSDKError(string msg)
		{
			Debug.Log("AliyunSDK onInitSDKError:" + msg);
			bInited = true;
			m_InitStatus = InitStatus.INITED_ERROR;

			// The toast shows only if a startup check was pending, which onChecked has just
			// finished.
			if(onChecked())
				DialogGlobal.toast("初始化SDK失败", false, 3f);
		}
		
		private void onUnSupportAuthorize(string msg)
		{
			Debug.Log("AliyunSDK onUnSupportAuthorize:" + msg);
			bSupportAuth = false;
			bInited = true;
			m_InitStatus = InitStatus.INITED_SUCCESS;
            // Replaces the login action with a toast. onLoginButtonClicked shows the same message
            // through its bSupportAuth test.
            _loginButtonFunc = delegate()
            {
                DialogGlobal.toast("您的盒子不支持登录授权,请先升级盒子!", false, 3f);
            };

			onChecked();
		}
		
		private void onSupportAuthorize(string msg)
		{
			Debug.Log("AliyunSDK onSupportAuthorize:" + msg);
			bInited = true;
			m_InitStatus = InitStatus.INITED_SUCCESS;
			onChecked();
		}
		
		private void onGetUserInfoError(string msg)
		{
			Debug.Log("AliyunSDK onGetUserInfoError:" + msg);
			bInited = true;
			m_InitStatus = InitStatus.INITED_SUCCESS;
            onChecked();
            bOnClicked = false;
		}
		
		private void onGetUserInfoSuccess(string info)
		{
			Debug.Log("AliyunSDK onGetUserInfoSuccess:" + info);
			bInited = true;
			m_InitStatus = InitStatus.INITED_SUCCESS;
			// Empty info marks the fetch as failed, so later clicks show an error toast and skip
			// the login.
			if(info == null || info == string.Empty)
			{
				bGetUserInfoError = true;
				onChecked();
				bOnClicked = false;
				return;
			}
			
			// Info is read as name|id, and only the id is used. For example, "a|42" gives user_id
			// "ALiYun|42", and the account is the MD5 of that id plus the salt.
			string[] arrInfo = info.Split(new char[] { '|' }, System.StringSplitOptions.None);
			string name = arrInfo[0];
			string id = arrInfo[1];
			user_id = "ALiYun|" + id;
			user_account = Util.EncodeMd5(user_id + PConfigs.openid_salt);

			// After a click the login continues here. Otherwise the id is only stored, and any
			// waiting startup check is completed with it.
			if(bOnClicked)
			{
				getPassowrdAndLogin(user_id, user_account);
				bLoginWithSDK = true;
			}else
			{
				onChecked();
			}
		}
		
		private void onAuthCancel(string msg)
		{
			Debug.Log("AliyunSDK onAuthCancel:" + msg);
			bOnClicked = false;
		}
		
		private void onAuthError(string msg)
		{
			Debug.Log("AliyunSDK onAuthError:" + msg);
			DialogGlobal.toast("授权失败:" + msg, false, 3f);
			bOnClicked = false;
		}
		
		public override void onLoginButtonClicked ()
		{
			Debug.Log("ALiYunSDK onLoginButtonClicked ......");
			bool bAliyun = Application.platform == RuntimePlatform.Android;
			if(!bAliyun)
			{
				base.onLoginButtonClicked();
				return;
			}
			
			// 初始化中
			if(!bInited)
				return;
			
			if(!bSupportAuth)
			{
                DialogGlobal.toast("您的盒子不支持登录授权,请先升级盒子!", false, 3f);
				return;
			}
			
			//SDK已登录，但没有登录游戏服务器，重新用户登录游戏服务器
			if(DataGlobal.bLogouted && bLoginWithSDK)
			{
				// After a logout from the game server, the stored SDK identity is reused with no
				// new SDK login.
				bOnClicked = true;
				getPassowrdAndLogin(user_id, user_account);
				bLoginWithSDK = true;
				return;
			}
			
			if(bGetUserInfoError)
			{
                DialogGlobal.toast("获取用户失败，请退出游戏再试", false, 3f);
                return;
			}
			// SDK 未登录
			if(user_account == null)
			{
				// bOnClicked makes the later onGetUserInfoSuccess carry on to the server login.
				bOnClicked = true;
				login();
				return;
			}
			
			// SDK 已登录
			getPassowrdAndLogin(user_id, user_account);
			bLoginWithSDK = true;
		}
		
		public override void onGustButtonClicked()
		{
			base.onGustButtonClicked();
		}
		
		public override void checkInitStatus ()
		{
			//正在初始化
			if(m_InitStatus == InitStatus.UNINITED)
			{
				// Init is not finished yet, so the logging-in state is shown and the choice is
				// left to onChecked.
				hideLoginView(true);
				onChecking = true;
				return;
			}
			
			// The base class writes 0 after a guest login and 1 after an SDK login; -1 means
			// neither has been recorded.
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			bool bGuest = bSDKUser == 0;
			if(bGuest)
			{
				// 游客登录
				onGustButtonClicked();
			}
			else
			{
				// 初始化失败或者 本地无登录信息 显示按钮
				if(m_InitStatus == InitStatus.INITED_ERROR || !bSupportAuth || user_id == null || DataGlobal.bLogouted)
				{
					showLoginView();
				}
				else
				{
					// SDK 登录
					getPassowrdAndLogin(user_id, user_account);
					bLoginWithSDK = true;
				}
			}
		}

		/// <summary>
		/// Finishes a deferred checkInitStatus at most once per pending check and returns true only
		/// when it did. Unlike checkInitStatus, it does not look at INITED_ERROR or bLogouted.
		/// </summary>
		private bool onChecked()
		{
			if(onChecking)
			{
				onChecking = false;

				int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
				bool bGuest = bSDKUser == 0;
				if(bGuest)
				{
					// 游客登录
					onGustButtonClicked();
				}
				else
				{
					// SDK 登录
					if(user_id != null && user_account != null)
					{
						getPassowrdAndLogin(user_id, user_account);
						bLoginWithSDK = true;
					}
					else
						showLoginView();
				}

				return true;
			}
			return false;
		}
		
		public override bool onLogoutFailure(System.Collections.Hashtable data)
		{
			Debug.Log(this.GetType().Name + " onLogoutFailure");
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			bool bGuest = bSDKUser == 0;
			bool bSDK = bSDKUser == 1;
			
			// Only SDK users are handled here. A server message containing the password word
			// forces a fresh server password, and every other case goes to the base handler.
			if(bSDK && data != null && data.ContainsKey("msg"))
			{
				string msg = data["msg"] as string;
				if(msg != null && msg.IndexOf("密码") > -1)
				{
					getPassowrdAndLogin(user_id, user_account, true);
					return true;
				}
			}
			
			return base.onLogoutFailure(data);
		}
	}
}
