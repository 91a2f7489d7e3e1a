/*
 * Holds build settings as static fields. initProxy reads the host and ports from JSON. init stores
 * the channel, pay channel, package name and logos, marks the config ready and releases any
 * waiting getLogos callback. Before that, getLogos parks its callback; afterwards it answers at
 * once.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 发布配置：由 FileUtil 从 StreamingAssets/PublishConfig.json 读入
/// </summary>
public static class PublishConfig
{
	public const int GAMEID = 1;
	public const string GAMENAME = "德州扑克";
	public const bool IsDevMode = false;

	public static string CHANNEL;
	public static string PAY_CHANNEL;
	public static string PACKAGE_NAME;
	public static bool bMobilePlatform = false;
	public static bool EnableMobileLogin = false;
	public static bool EnableMobileBind = false;
	public static string extraDeviceId;
	public static string privateDeviceId;

	public static bool EnableTouch
	{
		get { return bMobilePlatform; }
	}

	public class Proxy
	{
		public string host;
		public int portHttp;
		public int portSocket;
	}

	private static Proxy proxy = null;
	public static Proxy GetProxy
	{
		get { return proxy; }
	}

	private static bool inited = false;
	private static List<string> logos;
	private static Action<List<string>> onGetLogos;

	public static void initProxy(JsonData jo)
	{
		proxy = new Proxy();
		proxy.host = (string)jo["host"];
		// The JsonData casts throw if a field is missing or of another type.
		proxy.portHttp = (int)jo["portHttp"];
		proxy.portSocket = (int)jo["portSocket"];
	}

	/// <summary>
	/// 配置读完（读取失败时参数为 null）后调用，等待中的 getLogos 回调在此时执行
	/// </summary>
	public static void init(string channel, string payChannel, string packageName, List<string> logos)
	{
		CHANNEL = channel;
		PAY_CHANNEL = payChannel;
		PACKAGE_NAME = packageName;
		PublishConfig.logos = logos;
		inited = true;
		if (onGetLogos != null)
		{
			// Cleared before the call, so a getLogos made inside the callback sees inited and runs
			// at once.
			Action<List<string>> cb = onGetLogos;
			onGetLogos = null;
			cb(logos);
		}
	}

	public static void getLogos(Action<List<string>> cb)
	{
		if (inited)
		{
			cb(logos);
		}
		else
		{
			// Only one waiting callback is kept. A second call before init replaces the first.
			onGetLogos = cb;
		}
	}
}
