/*
 * Runs one payment at a time. show sets bPaying, stores the callback and creates the receiving
 * GameObject if it is missing. It builds an order id, then either lets the player pick a mobile
 * pay method or calls startCharge with the configured channel. startCharge first offers the charge
 * to LoginManager and otherwise calls the Java pay method. Every outcome ends in onPayResult,
 * which clears bPaying, hides loading, shows a toast or the pay-back dialog, and fires the stored
 * callback once.
 */
using UnityEngine;
using System;
using com.garvenix.texas.net;
using com.garvenix.texas.sdk;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.scene;

/// <summary>
/// 充值中心：先交给渠道 SDK (LoginManager.onStartCharge)，SDK 不接时调用 Java 端
/// m_instance.pay(payType, chargingPoint, rmb, orderId, coolNum, itemName)。
/// 结果由 Java 端 UnitySendMessage("__PayCenter__", "onJavaCallback", "success"|"cancel"|"failed") 返回。
/// </summary>
public class PayCenter : MonoBehaviour
{
	/// <summary>
	/// Must match the object name the Java side sends its result to. Awake keeps the object alive
	/// across scene loads.
	/// </summary>
	private const string gameObjectName = "__PayCenter__";
	private const string PAY_SUCCESS = "success";
	private const string PAY_CANCEL = "cancel";
	private const string PAY_FAILED = "failed";

	private static Action<bool> onResult;
	/// <summary>
	/// True from show until onPayResult. While it is set, show ignores new requests and
	/// handleKeyEvent reports keys as consumed.
	/// </summary>
	private static bool bPaying = false;

	void Awake()
	{
		GameObject.DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Called by name through UnitySendMessage, which is why it can stay private.
	/// </summary>
	void onJavaCallback(string msg)
	{
		Debug.Log("PayCenter onJavaCallback:" + msg);
		onPayResult(msg);
	}

	public static bool isActived()
	{
		return bPaying;
	}

	//等待支付结果时屏蔽按键
	public static bool handleKeyEvent()
	{
		return bPaying;
	}

	/// <summary>
	/// rmb 单位为分，"100" 为 1 元
	/// </summary>
	public static void show(string chargingPoint, string rmb, string coolNum, string itemName, Action<bool> callback = null)
	{
		if (bPaying)
		{
			return;
		}
		if (GameObject.Find(gameObjectName) == null)
		{
			new GameObject(gameObjectName).AddComponent<PayCenter>();
		}
		bPaying = true;
		onResult = callback;
		// The id is coolNum followed by 17 digits of local time, running from the year down to the
		// millisecond.
		string orderId = coolNum + DateTime.Now.ToString("yyyyMMddHHmmssfff");
		Debug.Log("PayCenter show:" + chargingPoint + " " + rmb + " " + orderId + " " + itemName);

		if (PublishConfig.bMobilePlatform)
		{
			MobilePaySelectView.show(delegate (MobilePaySelectView.PayStatus status)
			{
				if (status == MobilePaySelectView.PayStatus.PAY_STATUS_WEIXIN)
				{
					startCharge("weixin", chargingPoint, rmb, orderId, coolNum, itemName);
				}
				else if (status == MobilePaySelectView.PayStatus.PAY_STATUS_ALI)
				{
					startCharge("ali", chargingPoint, rmb, orderId, coolNum, itemName);
				}
				else
				{
					// Any status other than the two pay choices counts as cancel if it is the
					// cancel status, and as failure otherwise.
					onPayResult(status == MobilePaySelectView.PayStatus.PAY_STATUS_CANCEL ? PAY_CANCEL : PAY_FAILED);
				}
			});
		}
		else
		{
			startCharge(PublishConfig.PAY_CHANNEL, chargingPoint, rmb, orderId, coolNum, itemName);
		}
	}

	private static void startCharge(string payType, string chargingPoint, string rmb, string orderId, string coolNum, string itemName)
	{
		// If the SDK takes the charge, this returns with loading shown and bPaying still set. Both
		// clear only when a result reaches onPayResult.
		DialogGlobal.showLoading();
		if (LoginManager.onStartCharge(chargingPoint, rmb, orderId, coolNum, itemName))
		{
			return;
		}
		// On any platform other than Android, such as the editor, the payment fails immediately.
		if (Application.platform != RuntimePlatform.Android)
		{
			onPayResult(PAY_FAILED);
			return;
		}
		try
		{
			AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
			AndroidJavaObject instance = jc.GetStatic<AndroidJavaObject>("m_instance");
			instance.Call("pay", payType, chargingPoint, rmb, orderId, coolNum, itemName);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			onPayResult(PAY_FAILED);
		}
	}

	private static void onPayResult(string result)
	{
		// Late or repeated results are ignored once the payment has ended.
		if (!bPaying)
		{
			return;
		}
		bPaying = false;
		DialogGlobal.hideLoading();

		bool success = result == PAY_SUCCESS;
		// The configured model decides whether a cancel or a failure opens PayBackDialog instead
		// of showing a toast.
		PConfigs.PayBackModel model = PConfigs.getInstance().payBackModel;
		if (success)
		{
			DialogGlobal.toast("充值成功！");
			//到账后的金币以服务器为准
			SocketGlobal.sendData(CMDType.SYSTEM, (int)SystemProtocols.PROFILE, null);
		}
		else if (result == PAY_CANCEL)
		{
			if (model == PConfigs.PayBackModel.ON_CANCEL || model == PConfigs.PayBackModel.ON_CANCEL_OR_ERROR)
			{
				PayBackDialog.show();
			}
			else
			{
				DialogGlobal.toast("充值已取消");
			}
		}
		else
		{
			if (model == PConfigs.PayBackModel.ON_ERROR || model == PConfigs.PayBackModel.ON_CANCEL_OR_ERROR)
			{
				PayBackDialog.show();
			}
			else
			{
				DialogGlobal.toast("充值失败，请稍后再试");
			}
		}

		// The callback is cleared before it is invoked. A callback that starts a new show
		// therefore keeps its own new callback.
		Action<bool> cb = onResult;
		onResult = null;
		if (cb != null)
		{
			cb(success);
		}
	}
}
