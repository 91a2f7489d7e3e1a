/*
 * Handles login for the Xiaomi channel. LoginManager builds it from the channel name and reaches
 * its private callbacks by exact method name. When onGetXiaoMiUid runs, it caches the prefixed uid
 * in user_id and an MD5 of it with the salt in user_account. Later logins and the password retry
 * in onLogoutFailure reuse these cached values.
 */
using UnityEngine;
using System.Collections;
namespace com.garvenix.texas.sdk{

	/// <summary>
	/// 小米登陆直接远程登陆，不再跳转到旧登陆界面
	/// </summary>
	public class xiaomiSDK : GeneralSDK{
		string user_id;
		string user_account;
		public xiaomiSDK() : base(){

		}

		public override void checkInitStatus ()
		{
			Debug.Log("checkInitStatus xiaomi");
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			if(bSDKUser == 0){
				onGustButtonClicked();
			}
			else if(bSDKUser == 1 && !DataGlobal.bLogouted && user_id != null){
				getPassowrdAndLogin(user_id, user_account, false);
			}
			else if(bSDKUser == 1 && user_id == null){
				startLoginXiaoMi();
			}
			else{
				showLoginView();
			}
		}
		
		//android后台查找账号或登陆失败调用.显示1账号密码输入页面
		public override void onLoginButtonClicked(){//帐号登陆
			Debug.Log("onLoginButtonClicked xiaomi");
			if(Application.platform == RuntimePlatform.Android){
				if(user_id != null && user_account != null){
					getPassowrdAndLogin(user_id, user_account, false);
				}
				else{
					startLoginXiaoMi();
				}
			}
			else{
				base.onLoginButtonClicked();
			}
		}

		//返回true则能够处理填写账号的逻辑
		public override bool onLogoutFailure(Hashtable data){
			Debug.Log(this.GetType().Name + " onLogoutFailure");
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			//老密码
			if(bSDKUser == 1 && data!=null && data.ContainsKey("msg")){
				string msg = data["msg"] as string;
				//老密码
				if(msg!=null && msg.IndexOf("密码") > -1){
					//用旧的密码进行重新登陆
					getPassowrdAndLogin(user_id, user_account, true);
					return true;
				}
			}
			
			return base.onLogoutFailure(data);
		}


		//启动登陆
		private void startLoginXiaoMi(){
			Debug.Log("startLoginXiaoMi");
			// Off Android the login view is shown instead of starting the Java login.
			if(Application.platform != RuntimePlatform.Android){
				showLoginView();
				return;
			}

			hideLoginView(true);
			using (AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME))
			using (AndroidJavaObject instance = jc.GetStatic<AndroidJavaObject>("m_instance")){
				instance.Call("LoginXiaoMi");
			}
		}
		//java里登陆成功时
		private void onGetXiaoMiUid(string uid){
			Debug.Log("onGetXiaoMiUid:" + uid);
			// For example, uid 42 becomes xiaomi|42, and the account is the MD5 of that string
			// followed by PConfigs.openid_salt.
			user_id = "xiaomi|" + uid;
			user_account = Util.EncodeMd5(user_id + PConfigs.openid_salt);
			getPassowrdAndLogin(user_id, user_account, false);

		}

		private void onLoginXiaoMiCancel(string msg){
			Debug.Log("onLoginXiaoMiCancel:" + msg);
			showLoginView();
		}

		private void onLoginXiaoMiError(string msg){
			Debug.Log("onLoginXiaoMiError:" + msg);
			DialogGlobal.toast("登录失败，请退出再试", false, 3.0f);
			showLoginView();
		}
	}
}
