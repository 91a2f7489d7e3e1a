/*
 * Gives channel SDKs their base login behaviour. A device or SDK user id becomes a salted MD5
 * account, and its password comes from the PlayerPrefs cache or from the server through
 * getTouristPassword. A LOGIN command is then sent over the socket. On Android the device id comes
 * from the Java activity; when not on Android, the default handlers in LoginManager are used
 * instead. A successful send records bSDKUser (0 guest, 1 SDK), which onLogoutFailure and
 * subclasses read later to pick the next login path.
 */
using UnityEngine;

namespace com.garvenix.texas.sdk
{

	public class GeneralSDK 
	{
		/// <summary>
		/// The base starts at INITED_SUCCESS and never reads it; subclasses use it to track their
		/// own initialization.
		/// </summary>
		public enum InitStatus
		{
			INITED_ERROR = 0,
			UNINITED = 1,
			INITED_SUCCESS = 2
		};

		protected InitStatus m_InitStatus = InitStatus.INITED_SUCCESS;
		/// <summary>
		/// Prefix of the PlayerPrefs key for a cached password; the full key is this prefix
		/// followed by the device or user id.
		/// </summary>
		private const string localPasswordKeyPre = "uGwkwwK4c0s17BNc";

		public virtual void onGustButtonClicked()
		{
			Debug.Log(this.GetType().Name + " onGustButtonClicked");
			 bool bAliyun = Application.platform == RuntimePlatform.Android;
			if(!bAliyun)
			{
				if(LoginManager.gustButtonDefaultEvent != null)
					LoginManager.gustButtonDefaultEvent();
				return;
			}
			
			try
			{
				AndroidJavaClass classAndroid = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject objActivity = classAndroid.GetStatic<AndroidJavaObject>("m_instance");
				string deviceId = objActivity.Call<string>("getDeviceIdAsyn");
				
				// Null or empty falls back to the default guest handler. "wait" means the id is
				// not ready yet, so only the logging-in view is shown. Any other value logs in as
				// guest.
				if(deviceId == null || deviceId == string.Empty)
				{
					hideLoginView(true);
					if(LoginManager.gustButtonDefaultEvent != null)
						LoginManager.gustButtonDefaultEvent();
				}else if(deviceId != "wait")
				{
					doLoginWithUserId(deviceId, true);
				}else
				{
					hideLoginView(true);
				}
			}catch(System.Exception ex)
			{
				// A failed Java call also falls back to the default guest handler.
				Debug.Log(ex.ToString());
				if(LoginManager.gustButtonDefaultEvent != null)
					LoginManager.gustButtonDefaultEvent();
			}
			
		}

		public virtual void onLoginButtonClicked()
		{
			Debug.Log(this.GetType().Name + " onLoginButtonClicked");
			if(LoginManager.loginButtonDefaultEvent != null)
				LoginManager.loginButtonDefaultEvent();
		}

		public virtual void showLoginView()
		{
			Debug.Log(this.GetType().Name + " showLoginView");
			// showLoginView passes 1, and hideLoginView passes 0 or -1 depending on bShowLogining.
			// What each code displays is decided by LoginManager.showViewFunc.
			if(LoginManager.showViewFunc != null)
				LoginManager.showViewFunc(1);
		}
		
		public virtual void hideLoginView(bool bShowLogining = true)
		{
			Debug.Log(this.GetType().Name + " hideLoginView");
			if(LoginManager.showViewFunc != null)
				LoginManager.showViewFunc(bShowLogining ? 0 : -1);
		}
		
		public virtual bool onLogoutFailure(System.Collections.Hashtable data)
		{
			Debug.Log(this.GetType().Name + " onLogoutFailure");
			
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			bool bGuest = bSDKUser == 0;
			bool bSDK = bSDKUser == 1;
			
			// Retries only guest logins rejected with a password message and returns true when it
			// handled the failure. Any other case returns false.
			if(bGuest && data != null && data.ContainsKey("msg"))
			{
				string msg = data["msg"] as string;
				if(msg != null && msg.IndexOf("密码") > -1)
				{
				    bool bAliyun = Application.platform == RuntimePlatform.Android;
					// Away from Android there is no device id to refresh, so the message is shown
					// over the login view.
					if(!bAliyun)
					{
						showLoginView();
						DialogGlobal.dialogOK(msg, delegate
						             {
							DialogGlobal.hide();
						});
						return true;
					}
					
					try
					{
						AndroidJavaClass classAndroid = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
						AndroidJavaObject objActivity = classAndroid.GetStatic<AndroidJavaObject>("m_instance");
						string deviceId = objActivity.Call<string>("getDeviceIdAsyn");
						
						if(deviceId == null || deviceId == string.Empty)
						{
							if(LoginManager.gustButtonDefaultEvent != null)
								LoginManager.gustButtonDefaultEvent();
						}else if(deviceId != "wait")
						{
							// Always gets a new password from the server, skipping the local
							// cache, and then overwrites the cache with it.
							doLoginWithUserIdAndGetNewPassword(deviceId, true);
						}else
						{
							hideLoginView(true);
						}
					}catch(System.Exception ex)
					{
						Debug.Log(ex.ToString());
						if(LoginManager.gustButtonDefaultEvent != null)
							LoginManager.gustButtonDefaultEvent();
					}
					
					return true;
				}
			}
			
			return false;
		}
		
		public virtual void onLogouted()
		{
			Debug.Log(this.GetType().Name + " onLogouted");
		}
		
		public virtual void onJavaCallback(string msg)
		{
			Debug.Log(this.GetType().Name + " onJavaCallback : " + msg);
			
		}
		
		public virtual void checkInitStatus()
		{
			showLoginView();
		}
		
		
		public void doLoginWithUserId(string deviceId, bool isGust = true )
		{
			// The account is the salted hash of deviceId, so the same device and salt always give
			// the same account.
			string account = Util.EncodeMd5(deviceId + PConfigs.openid_salt);
			string password = getPasswordOnCache(deviceId);
			// With a cached password the login is sent right away, with no server round trip.
			if( password != null)
			{
				DataGlobal.player.deviceId = deviceId;
				if(isGust)
					doLoginGust(account, password, PublishConfig.CHANNEL);
				else
					doLoginSDK(account, password, PublishConfig.CHANNEL);
				
				return ;
			}
			
			// A null reply ends with a toast, and nothing is cached. A non-null password is cached
			// after the login send is attempted, whether or not that send succeeds.
			net.NetEvent.getTouristPassword(account, deviceId, PublishConfig.CHANNEL, delegate(string res) {
				if (res == null) 
				{
					DialogGlobal.toast ("登录失败!!!", false, 3f);
					return;
				}
				DataGlobal.player.deviceId = deviceId;
				if(isGust)
					doLoginGust(account, res, PublishConfig.CHANNEL);
				else
					doLoginSDK(account, res, PublishConfig.CHANNEL);

				PlayerPrefs.SetString(localPasswordKeyPre + deviceId, res);
				PlayerPrefs.Save();
			});
		}
		
		/// <summary>
		/// Same steps as doLoginWithUserId, but it never reads the cache.
		/// </summary>
		public void doLoginWithUserIdAndGetNewPassword(string deviceId, bool isGust = true )
		{
			string account = Util.EncodeMd5(deviceId + PConfigs.openid_salt);
			
            net.NetEvent.getTouristPassword(account, deviceId, PublishConfig.CHANNEL, delegate(string res) {
				if (res == null) 
				{
					DialogGlobal.toast ("登录失败!!!", false, 3f);
					return;
				}
				DataGlobal.player.deviceId = deviceId;
				if(isGust)
					doLoginGust(account, res, PublishConfig.CHANNEL);
				else
					doLoginSDK(account, res, PublishConfig.CHANNEL);
				
				PlayerPrefs.SetString(localPasswordKeyPre + deviceId, res);
				PlayerPrefs.Save();
			});
		}
		
		protected void doLoginGust(string account, string password, string channel)
		{
			Debug.Log("...doLogin:" + account + channel);
			System.Collections.Hashtable args = new System.Collections.Hashtable();
			args.Add("d", account);
			args.Add("p", password);
			args.Add("c", channel);
			args.Add("s", "device");
			// Login state is recorded only when the socket send succeeds. A failed send leaves
			// bSDKUser and the player account unchanged.
			bool tm = net.SocketGlobal.sendData(ui.scene.CMDType.LOGIN, 0, args);
			if(tm)
			{
				LoginManager.loginType = ui.scene.LoginProtocols.GUEST;
				LoginManager.setLastLoginInfo(ui.scene.LoginProtocols.GUEST, account, password);
				PlayerPrefs.SetInt("bSDKUser", 0);
				PlayerPrefs.Save();
				DataGlobal.player.account = account;
				DataGlobal.player.accountPass = password;
			}
		}
		
		protected void doLoginSDK(string account, string password, string channel)
		{
			System.Collections.Hashtable args = new System.Collections.Hashtable();
			args.Add("d", account);
			args.Add("p", password);

			args.Add("c", channel);
			args.Add("s", "device");

			if(net.SocketGlobal.sendData(ui.scene.CMDType.LOGIN, 0, args))
			{
				// Records GUEST as doLoginGust does; the two differ only in the bSDKUser value
				// written.
				LoginManager.loginType = ui.scene.LoginProtocols.GUEST;
				LoginManager.setLastLoginInfo(ui.scene.LoginProtocols.GUEST, account, password);
				PlayerPrefs.SetInt("bSDKUser", 1);
				PlayerPrefs.Save();
				DataGlobal.player.account = account;
				DataGlobal.player.accountPass = password;
			}
		}
		
		protected void getPassowrdAndLogin(string id, string account, bool bGetPass = false)
		{
			// The view switches first, so the logging-in state shows while any server fetch is
			// pending.
			hideLoginView(true);
			
			string password = PlayerPrefs.GetString(localPasswordKeyPre + id, string.Empty);
			// bGetPass true forces a server fetch even when a password is cached; ALiYunSDK passes
			// true after a password failure.
			if(!bGetPass && password != null && password != string.Empty)
			{
				string test = password;
				doLoginSDK(account, test, PublishConfig.CHANNEL);
				return;
			}
			
			net.NetEvent.getTouristPassword(account, id, PublishConfig.CHANNEL, delegate(string res) {
				if (res == null) 
				{
					// On a failed fetch the login view comes back so the user can try again.
					DialogGlobal.toast ("登入失败，请检测网络是否正常", false, 3f);
					showLoginView();
				} else 
				{
					doLoginSDK(account, res, PublishConfig.CHANNEL);
					PlayerPrefs.SetString(localPasswordKeyPre + id, res);
					PlayerPrefs.Save();
				}
			});
		}
		protected string getPasswordOnCache(string deviceId)
		{
			string password = PlayerPrefs.GetString(localPasswordKeyPre + deviceId, string.Empty);
			// An empty stored value is returned as null, so callers need to test only for null.
			if(password != null && password != string.Empty)
				return password;
			else
				return null;
		}

		public virtual void onExitGame()
		{
			Debug.Log(this.GetType().Name + " onExitGame");
		}

		/// <summary>
		/// The base handles no charges and reports that with false.
		/// </summary>
		public virtual bool onStartCharge(string itemId, string amount, string orderid, string uuid, string uname)
		{
			Debug.Log(this.GetType().Name + " onStartCharge");

			return false;
		}
	}
}
