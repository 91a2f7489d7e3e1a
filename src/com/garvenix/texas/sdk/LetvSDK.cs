/*
 * Handles login for the Letv channel. LoginManager builds it from the channel name, so the class
 * name must stay letvSDK. checkInitStatus routes by the stored bSDKUser flag, and doLoginLetv
 * starts the Java-side login on Android. The outcome arrives through private handlers that
 * LoginManager.onJavaCallback invokes by exact name.
 */
using UnityEngine;
namespace com.garvenix.texas.sdk{
	public class letvSDK : GeneralSDK{
		private bool bLoginedLetv;
		public letvSDK():base(){
			// Off Android the flag is simply set to true.
			if(Application.platform == RuntimePlatform.Android){
				AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject instance = jc.GetStatic<AndroidJavaObject>("m_instance");
				bLoginedLetv = instance.Call<bool>("isLoginedLetv");
			}
			else{
				bLoginedLetv = true;
			}
			Debug.Log("bLoginedLetv:"+bLoginedLetv);
		}


		public override void checkInitStatus ()
		{
			int bSDKUser = PlayerPrefs.GetInt("bSDKUser", -1);
			Debug.Log("... checkInitStatus ...:" + bSDKUser);
			// Flag 0 goes to onGustButtonClicked, 1 goes to the Letv login, and -1 or any other
			// value goes to showLoginView.
			if(bSDKUser == 0){
				onGustButtonClicked();
			}
			else if(bSDKUser == 1){
				doLoginLetv();
			}
			else{
				showLoginView();
			}
		}

		//android后台查找账号或登陆失败调用.显示1账号密码输入页面
		public override void onLoginButtonClicked(){//帐号登陆
			Debug.Log("... onLoginButtonClicked ...");
			doLoginLetv();
		}


		private void doLoginLetv(){
			Debug.Log("... doLoginLetv ...");
			// The view is hidden before the Java login starts; off Android the guest path runs
			// instead.
			hideLoginView(true);
			//这里先调用乐视的库
			if(Application.platform == RuntimePlatform.Android){
				using (AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME))
				using (AndroidJavaObject instance = jc.GetStatic<AndroidJavaObject>("m_instance")){
					instance.Call("startLoginLetv");
				}
			}
			else{
				onGustButtonClicked();
			}
		}

		//返回的用户数据是"letv|"+id
		private  void loginWithLastUser(){
			string letvUserId = PlayerPrefs.GetString("lastLetvUserId", string.Empty);
			Debug.Log ("loginWithLastUser:" + letvUserId);
			// An empty saved id shows the login view instead of logging in.
			if(string.IsNullOrEmpty(letvUserId)){
				//显示登陆界面
				showLoginView();
			}
			else{
				doLoginWithUserId(letvUserId, false);
			}
		}

		//在android端调用，告知登陆成功
		private void onLoginLetvSucess(string userid){
			Debug.Log("onLoginLetvSucess:" + userid);
			// An empty id falls back to the guest path. Otherwise the id is stored with a letv|
			// prefix, the same form loginWithLastUser reads back from lastLetvUserId.
			if(string.IsNullOrEmpty(userid)){
				onGustButtonClicked();
			}
			else{
				userid = "letv|" + userid;
				PlayerPrefs.SetString("lastLetvUserId", userid);
				PlayerPrefs.Save();
				doLoginWithUserId(userid, false);
			}
			
		}

		private void onLoginLetvFailure(string msg){
			Debug.Log("onLoginLetvError:" + msg);
			showLoginView();
		}
	}
}
