/*
 * Runs HTTP GET and POST requests and hands the response body, or null on error, to a string
 * callback. When PublishConfig has a proxy, the request goes through HttpWebRequestProxy and the
 * callback is passed to RunOnU3dThread. Otherwise a WWW coroutine runs on the HttpGlobal instance,
 * which Awake records and keeps across scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace com.garvenix.texas.net
{
	public class HttpGlobal : MonoBehaviour
	{
		public delegate void VoidDelegate(string o);
		
		private static HttpGlobal _instance;
		
		void Awake ()
		{
			// The last component to wake becomes the instance used by every static call.
			_instance = this;
			DontDestroyOnLoad (_instance.gameObject);
		}
		
		public static void post (string url, Dictionary<string, string> data, VoidDelegate callback)
		{
			if (PublishConfig.GetProxy != null) {
				HttpWebRequestProxy.postWithProxy (url, data, (string res) => {
					RunOnU3dThread.run (()=>{callback (res);});
				}, PublishConfig.GetProxy.host, PublishConfig.GetProxy.portHttp);
			} else {
				WWWForm form = new WWWForm ();
				foreach (KeyValuePair<string, string> kvp in data) {
					form.AddField (kvp.Key, kvp.Value);
				}
				// post uses _instance without get's null check, so the component must be awake
				// first.
				_instance.StartCoroutine (postAsync (url, form, callback));
			}
		}
		
		private static IEnumerator postAsync (string url, WWWForm form, VoidDelegate callback)
		{
			
			WWW www = new WWW (url, form);
			yield return www;
			// An error yields a null callback; the WWW is disposed after the callback either way.
			if (www.error != null) {
				Debug.Log ("error is :" + www.error);
				callback (null);
				www.Dispose ();
			} else {
				callback (www.text);
				www.Dispose ();
			}
		}
		
		public static void get (string url, VoidDelegate callback)
		{
			Debug.Log ("get:" + url);
			// Without an instance, get does nothing and never calls the callback.
			if (_instance != null) {
				if (PublishConfig.GetProxy != null) {
					HttpWebRequestProxy.getWithProxy (url, (string res) => {
						RunOnU3dThread.run (()=>{callback (res);});
					}, PublishConfig.GetProxy.host, PublishConfig.GetProxy.portHttp);
				} else {
					_instance.StartCoroutine (getAsync (url, callback));
				}
			}
		}
		
		private static IEnumerator getAsync (string url, VoidDelegate callback)
		{
			WWW www = new WWW (url);
			yield return www;
			if (www.error != null) {
				Debug.Log ("error is :" + www.error);
				callback (null);
				www.Dispose ();
			} else {
				callback (www.text);
				www.Dispose ();
			}
		}
		
		public static HttpGlobal Instance {
			get {
				return _instance;
			}
		}
	}
}
