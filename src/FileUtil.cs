/*
 * Locates a writable data folder when the game starts, reads the bundled publish configuration,
 * and loads text, bytes, textures, sprites, audio, asset bundles and prefabs for the rest of the
 * game through WWW coroutines. Files fetched from http URLs are cached under persistentDataPath by
 * the last URL segment. The fetch goes through a proxy downloader when the configuration names a
 * proxy, and through WWW otherwise. The shared isUrlOnDowning map marks URLs in flight, so
 * repeated requests are dropped, answered with null, or made to wait. Awake must have run before
 * any other member is used, because it sets both the instance and the cache folder.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using AssetBundles;
using System.Collections.Generic;
using System;

/// <summary>
/// Meant to live on a GameObject kept across scene loads; getInstance returns whichever instance
/// ran Awake last, or null before any has.
/// </summary>
public class FileUtil: MonoBehaviour{
	private static FileUtil m_FileUtil;
	
	public string persistentDataPath;
	
	/// <summary>
	/// Queue used by downloadOneByOne; each entry is a Hashtable with "url" and "func" keys, and
	/// the list is null whenever no queue is running.
	/// </summary>
	private List<Hashtable> _donwloadUrls;
	/// <summary>
	/// Index of the queue entry being downloaded; entries before it are done.
	/// </summary>
	private int cursorAtUrls;
	/// <summary>
	/// True from the first queued URL until the queue drains, so later calls only append.
	/// </summary>
	private bool isStartedOneByOne;
	/// <summary>
	/// A URL is a key from the moment a download starts until its completion handler removes it;
	/// values are only ever set to true, so TryGetValue and ContainsKey agree.
	/// </summary>
	private Dictionary<string, bool> isUrlOnDowning = new Dictionary<string, bool>();
	
	public void Awake () 
	{
		m_FileUtil = this;
		DontDestroyOnLoad(gameObject);
		Debug.Log("dataPath="+Application.dataPath);
		Debug.Log("streamingAssetsPath="+Application.streamingAssetsPath);
		Debug.Log("persistentDataPath="+Application.persistentDataPath);
		persistentDataPath = Application.persistentDataPath;
		// Application.persistentDataPath can come back empty, so a folder is chosen by hand: on
		// Android from the app's package name, elsewhere under the data path.
		if(persistentDataPath== null || persistentDataPath == string.Empty)
		{
			if (Application.platform == RuntimePlatform.Android) {
				AndroidJavaClass obj = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
				AndroidJavaObject unity = obj.GetStatic<AndroidJavaObject>("m_instance"); //获取当前对象  
				string m_strPackageName = unity.Call<string>("getPackageName");
				// Builds the app's internal files folder, e.g. package x.y gives
				// /data/data/x.y/files.
				persistentDataPath = string.Format("/data/data/{0}/files", m_strPackageName);
				Debug.Log("persistentDataPath by android:"+persistentDataPath);
				try {
					if (!System.IO.Directory.Exists(persistentDataPath)) {
						System.IO.Directory.CreateDirectory (persistentDataPath);
					}
				} catch (Exception e) {
					Debug.Log (e.ToString ());
					// If the internal folder cannot be created, a folder on external storage is
					// tried, but only when its state is "mounted"; otherwise persistentDataPath
					// keeps the internal path.
					try {
						AndroidJavaClass Environment = new AndroidJavaClass("android.os.Environment");  
						string state = Environment.CallStatic<string>("getExternalStorageState");  
						if (state == "mounted")
						{  
							AndroidJavaObject fileObject = Environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");  
							string storagePath = fileObject.Call<string>("getAbsolutePath");
							persistentDataPath = storagePath+"/garvenix/Texas";
							if (!System.IO.Directory.Exists(persistentDataPath)) {
								System.IO.Directory.CreateDirectory (persistentDataPath);
							}
						}
					} catch (Exception e1) {
						Debug.Log (e1.ToString ());
					}
				}
			}else{
				// Other platforms get a folder inside the data path, created on first run.
				persistentDataPath = Application.dataPath+"/persistentDataPath";
				if (!System.IO.Directory.Exists(persistentDataPath)) {
					System.IO.Directory.CreateDirectory (persistentDataPath);
				}
			}
		}
	}

	/// <summary>
	/// Start runs after every Awake, so persistentDataPath is already set when the configuration
	/// loads.
	/// </summary>
	void Start () {
		initPublishConfig();
	}

	public static FileUtil getInstance(){
		return m_FileUtil;
	}
	
	private void initPublishConfig(){
		string file = Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + "PublishConfig.json";
		if(!file.StartsWith("jar"))
		{
			file = "file:///"+file;
		}
		
		loadFileByWWW (file, (w)=>{
			if(w != null)
			{
				Debug.Log("configfile:"+w.text);
				
				// channel, payChannel, packageName and logos are read without a key check, while
				// the keys after them are optional and guarded by Keys.Contains.
				JsonData jo = JsonMapper.ToObject(w.text);
				//query
				string channel = (string)jo["channel"];
				string payChannel = (string)jo["payChannel"];
				string packageName = (string)jo["packageName"];
				
				JsonData jLogos = jo["logos"];
				List<string> logos = null;
				if(jLogos != null && jLogos.IsArray)
				{
					logos = new List<string>() ;
					for(int i=0;i<jLogos.Count;i++)
					{
						string logo = (string)jLogos[i];
						logos.Add(logo);
					}
				}
				// Accepts a string or an integer, so 42 becomes "42"; any other JSON type leaves
				// PublishConfig.extraDeviceId unchanged. privateDeviceId below follows the same
				// rule.
				if(jo.Keys.Contains("extraDeviceId"))
				{
					JsonData extraDeviceId = jo["extraDeviceId"];
					if(extraDeviceId.IsString)
					{
						PublishConfig.extraDeviceId = (string)extraDeviceId;
					}else if(extraDeviceId.IsInt)
					{
						PublishConfig.extraDeviceId = ((int)extraDeviceId).ToString();
					}
				}
				if(jo.Keys.Contains("privateDeviceId"))
				{
					JsonData privateDeviceId = jo["privateDeviceId"];
					if(privateDeviceId.IsString)
					{
						PublishConfig.privateDeviceId = (string)privateDeviceId;
					}else if(privateDeviceId.IsInt)
					{
						PublishConfig.privateDeviceId = ((int)privateDeviceId).ToString();
					}
				}
				// Booleans are copied only when the JSON value is a real boolean; a string such as
				// "true" is ignored.
				if(jo.Keys.Contains("bMobilePlatform")){
					JsonData bMobilePlatform = jo["bMobilePlatform"];
					if(bMobilePlatform.IsBoolean){
						PublishConfig.bMobilePlatform = (bool)bMobilePlatform;
					}
				}
				
				if(jo.Keys.Contains("EnableMobileLogin")){
					JsonData v = jo["EnableMobileLogin"];
					if(v.IsBoolean){
						PublishConfig.EnableMobileLogin = (bool)v;
					}
				}
				if(jo.Keys.Contains("EnableMobileBind")){
					JsonData v = jo["EnableMobileBind"];
					if(v.IsBoolean){
						PublishConfig.EnableMobileBind = (bool)v;
					}
				}
				if (jo.Keys.Contains("proxy")) {
					PublishConfig.initProxy(jo["proxy"]);
				}

				// init runs after every optional field is set.
				PublishConfig.init(channel,payChannel,packageName,logos);
			}
			else
			{
				// A missing or unreadable config still initializes PublishConfig, with nulls, so
				// startup continues.
				PublishConfig.init(null,null,null,null);
			}
			
			// Called on both paths, and only after PublishConfig.init.
			PConfigs.getInstance().onAppStart();
		});
	}

	/// <summary>
	/// The callback receives the finished WWW on success or null when its error is set, and never
	/// before this call returns.
	/// </summary>
	public void loadFileByWWW (string file, Action<WWW> cb)
	{
		StartCoroutine (_loadFileByWWW (file, cb));
	}
	//协程不能有返回值
	private IEnumerator _loadFileByWWW (string file, Action<WWW> cb)
	{
		WWW w = new WWW (file);
		yield return w;
		if (w.error == null) {
			cb (w);
		}else{
			Debug.Log("_load "+file+" error ..."+w.error);
			cb (null);
		}
	}
	
	/// <summary>
	/// Joins the relative name to persistentDataPath with the platform separator.
	/// </summary>
	public bool isFileExistsAtWriteablePath(string file){
		string fullPath = persistentDataPath + System.IO.Path.DirectorySeparatorChar + file;
		return System.IO.File.Exists(fullPath);
	}
	
	public void download(string url, string filename = null){
		if (!url.StartsWith ("http://")) {
			return;
		}		
		bool onDown = false;
		isUrlOnDowning.TryGetValue (url, out onDown);
		if (onDown) {
			return;
		}
		
		isUrlOnDowning [url] = true;
		
		if(filename == null){
			int pos = url.LastIndexOf("/");
			filename = url.Substring(pos+1,url.Length-pos-1);
		}
		filename = persistentDataPath + System.IO.Path.DirectorySeparatorChar + filename;
		// With a proxy, DownloadFile writes into persistentDataPath and the handler expects the
		// file under the URL's last segment; when that differs from the requested name and the
		// event is not an error, it is copied over the requested name. The work goes through
		// RunOnU3dThread.run so the map and file change happen in its Update; that needs a
		// RunOnU3dThread instance, since run drops actions without one and the URL would stay
		// marked.
		if (PublishConfig.GetProxy != null) {
			new com.garvenix.texas.net.DownloadFile(url, persistentDataPath, PublishConfig.GetProxy.host, PublishConfig.GetProxy.portHttp).Download(delegate (com.garvenix.texas.net.DownloadFile.EventSytle es, System.Object o) {
				switch (es) {
				    case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_ERROR:
				    case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_FILE_EXISTS:
				    case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_COMPLETE:
					RunOnU3dThread.run (() => {
						isUrlOnDowning.Remove (url);
						string saved = persistentDataPath + System.IO.Path.DirectorySeparatorChar + url.Substring(url.LastIndexOf("/") + 1);
						if (es != com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_ERROR && saved != filename) {
							System.IO.File.Copy (saved, filename, true);
						}
					});
					break;
				    default:
					break;
				}
			});
		} else {
			// Without a proxy the body is written only when its length matches the Content-Length
			// header: 1024 bytes against "1024" is saved, against "1030" nothing is written and
			// nothing is logged. A missing header or a write error lands in the catch, which
			// deletes any file at the target.
			loadFileByWWW (url, (w) => {
				if (w != null) {
					try {
						int len = w.bytes.Length;
						int len1 = Convert.ToInt32 (w.responseHeaders ["CONTENT-LENGTH"]);
						if (len == len1) {
							System.IO.File.WriteAllBytes (filename, w.bytes);
						}
					} catch (Exception e) {
						Debug.Log ("save " + url + " \nat " + filename + " error!");
						Debug.Log (e.ToString ());
						if (System.IO.File.Exists (filename)) {
							try {
								System.IO.File.Delete (filename);
							} catch (Exception e1) {
								Debug.Log ("Delete " + filename + " error!");
								Debug.Log (e1.ToString ());
							}
						}
						
					}
				}
				// The mark is cleared on every outcome, including a failed fetch.
				isUrlOnDowning.Remove (url);
			});
		}
	}

	/// <summary>
	/// Skips the download when the named file already exists in the cache folder.
	/// </summary>
	public void download(string url, string filename, bool checkCache){
		if (checkCache) {
			string file = persistentDataPath + System.IO.Path.DirectorySeparatorChar + filename;
			if(System.IO.File.Exists(file)){
				return;
			}
		}

		download (url, filename);
	}
	
	public void download(string url, bool checkCache){
		if(checkCache){
			// The cache check uses the last URL segment, the same name download gives the file.
			int pos = url.LastIndexOf("/");
			string filename = url.Substring(pos+1,url.Length-pos-1);
			string file = persistentDataPath + System.IO.Path.DirectorySeparatorChar + filename;
			Debug.Log(file+" Exists "+System.IO.File.Exists(file));
			if(System.IO.File.Exists(file)){
				return;
			}
		}
		
		download(url);
	}
	
	/// <summary>
	/// Like the first overload, but the target is always the last URL segment and cb always hears
	/// back, with null at once for a non-http or in-flight URL.
	/// </summary>
	public void download(string url, Action<WWW> cb){
		Debug.LogError("download:"+url);
		if (!url.StartsWith ("http://")) {
			if(cb != null)
			{
				cb(null);
			}
			return;
		}

		bool onDown = false;
		isUrlOnDowning.TryGetValue (url, out onDown);
		if (onDown) {
			if(cb != null)
			{
				cb(null);
			}
			return;
		}

		isUrlOnDowning [url] = true;
		
		int pos = url.LastIndexOf("/");
		string filename = url.Substring(pos+1,url.Length-pos-1);
		
		filename = persistentDataPath + System.IO.Path.DirectorySeparatorChar + filename;
		if (PublishConfig.GetProxy != null) {
				new com.garvenix.texas.net.DownloadFile(url, persistentDataPath, PublishConfig.GetProxy.host, PublishConfig.GetProxy.portHttp).Download(delegate (com.garvenix.texas.net.DownloadFile.EventSytle es, System.Object o) {
					switch (es) {
					case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_ERROR:
					case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_FILE_EXISTS:
					case com.garvenix.texas.net.DownloadFile.EventSytle.DOWNLOAD_COMPLETE:
						// After a proxy download the file is read back from disk so cb gets a WWW
						// of the local copy; on DOWNLOAD_ERROR cb gets null unless an older copy
						// is on disk. The mark is cleared before that read finishes.
						RunOnU3dThread.run (() => {
							if (cb != null) {
								filename = "file:///" + filename;
								loadFileByWWW (filename, cb);
							}
							isUrlOnDowning.Remove (url);
						});
						break;
					default:
						break;
					}
				});
		} else {
			// cb receives the network WWW even when the length check skipped the write, so callers
			// that need the file on disk check for it, as loadfile does.
			loadFileByWWW (url, (w) => {
				if (w != null) {
					try {
						int len = w.bytes.Length;
						int len1 = Convert.ToInt32 (w.responseHeaders ["CONTENT-LENGTH"]); //有时长度有问题，会不一样
						if (len == len1) {
							System.IO.File.WriteAllBytes (filename, w.bytes);
						
						}
					} catch (Exception e) {
						Debug.Log ("save " + url + " \nat " + filename + " error!");
						Debug.Log (e.ToString ());
						if (System.IO.File.Exists (filename)) {
							try {
								System.IO.File.Delete (filename);
							} catch (Exception e1) {
								Debug.Log ("Delete " + filename + " error!");
								Debug.Log (e1.ToString ());
							}
						}
					}
					if (w.error != null) {
						Debug.LogError ("down error " + url + " " + w.error);
					}
				}
				
				if (cb != null) {
					cb (w);
				}
				// Cleared after cb returns, so a cb that asks for the same URL again, as loadfile
				// does, still finds it in flight and waits in waitingDownedThenLoaded until this
				// line runs.
				isUrlOnDowning.Remove (url);
			});
		}
	}
	
	private IEnumerator waitingDownedThenLoaded(string url, Action<WWW> cb, string filename = null){
		while (isUrlOnDowning.ContainsKey(url)) {
			Debug.LogError("waitingDownedThenLoaded wait ...");
			yield return new WaitForSeconds(0.02f);
		}

		if (string.IsNullOrEmpty (filename)) {		
			int pos = url.LastIndexOf("/");
			string file = url.Substring(pos+1,url.Length-pos-1);
			filename = persistentDataPath + System.IO.Path.DirectorySeparatorChar + file;
		}
		if (!filename.StartsWith ("file:///")) {
			filename = "file:///" + filename;
		}
		Debug.LogError("waitingDownedThenLoaded laoding ...");
		WWW w = new WWW (filename);
		yield return w;
		if (w.error == null) {
			cb(w);
		}else{
			Debug.Log("waitingDownedThenLoaded "+filename+" error ..."+w.error);
			cb(null);
		}
	}
	
	/// <summary>
	/// A cached file is served from disk without queueing, and only when cb is given. Otherwise the
	/// URL joins the queue, and the first call that finds no queue running starts it.
	/// </summary>
	public void downloadOneByOne(string url, bool checkCache = true, Action<WWW> cb = null){
		if(checkCache){
			int pos = url.LastIndexOf("/");
			string filename = url.Substring(pos+1,url.Length-pos-1);
			string file = persistentDataPath + System.IO.Path.DirectorySeparatorChar + filename;
			Debug.Log(file+" Exists "+System.IO.File.Exists(file));
			if(System.IO.File.Exists(file)){
				if(cb != null){
					loadFileByWWW("file:///"+file, cb);
				}
				return;
			}
		}
		
		if (_donwloadUrls == null) {
			_donwloadUrls = new List<Hashtable>();
			cursorAtUrls = 0;
		}

		Hashtable urlFunc = new Hashtable ();
		urlFunc.Add ("url", url);
		urlFunc.Add ("func", cb);
		_donwloadUrls.Add (urlFunc);
		
		if(!isStartedOneByOne){
			isStartedOneByOne = true;
			startDownloadOneByOne();
		}
	}
	
	/// <summary>
	/// Each download starts only from the previous one's callback, so URLs run one at a time in the
	/// order queued. A rejected URL calls back at once, so the next entry starts within the same
	/// call chain.
	/// </summary>
	private void startDownloadOneByOne(){
		Hashtable urlFunc = _donwloadUrls[cursorAtUrls];
		string url = Convert.ToString(urlFunc["url"]);
		Action<WWW> cb = (Action<WWW>)urlFunc["func"];
		
		download(url, (w)=>{
			if(cb != null){
				cb(w);
			}

			// With queue [a, b]: a done gives cursor 1 < 2 so b starts; b done gives 2 >= 2 so the
			// queue is dropped and the flag cleared. URLs queued meanwhile are appended and
			// reached before the end.
			cursorAtUrls += 1;
			if(cursorAtUrls >= _donwloadUrls.Count){
				_donwloadUrls = null;
				isStartedOneByOne = false;
			}else{
				startDownloadOneByOne();
			}
		});
	}
	
	//much generic support
	//if you request a url, maybe download from net, or up
	public void loadfile<T>(string filename, Action<T> cb){
		// A null name returns without calling cb.
		if(filename == null)
			return;
		string file = null;
		if(filename.StartsWith("jar:")){
			if (Application.platform == RuntimePlatform.Android) {
				file = string.Format (filename, "file:///" + Application.dataPath + "!/assets/");
				Debug.Log ("on Android path:" + file);
			} else if (Application.platform == RuntimePlatform.WindowsPlayer) {
				file = string.Format (filename, Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar);
				file = file.Replace ("jar:", "file:///");
			} else {
				file = string.Format (filename, Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar);
				file = file.Replace ("jar:", "file:///");
			}
		} else if (filename.StartsWith ("file:///")) {
			file = filename;
		} else if (filename.StartsWith ("http://")) {
			//first load from local cache !
			int pos = filename.LastIndexOf("/");
			string fname = filename.Substring(pos+1,filename.Length-pos-1);
			fname = persistentDataPath + System.IO.Path.DirectorySeparatorChar + fname;
			// Three cases for http. In flight: wait, then read the cache file. Cached: read it
			// from disk. Neither: download and, once the file exists, call loadfile again, which
			// then takes one of the first two cases. If the download fails or the file was not
			// written, cb is never called.
			if(System.IO.File.Exists(fname) || isUrlOnDowning.ContainsKey(filename)){
				if(isUrlOnDowning.ContainsKey(filename)){
					Debug.LogError("isUrlOnDowning:"+filename);
					StartCoroutine(waitingDownedThenLoaded(filename, (w)=>{
						Debug.LogError("waitingDownedThenLoaded callback:"+w);
						if(w != null){
							// Same type conversion as the end of this method, applied to the file
							// read after waiting.
							if(typeof(T).Equals(typeof(string))){
								string o = w.text;
								cb((T)Convert.ChangeType(o, typeof(T)));
							}else if(typeof(T).Equals(typeof(byte[]))){
								byte[] o = w.bytes;
								cb((T)Convert.ChangeType(o, typeof(T)));
							}else if(typeof(T).Equals(typeof(Texture2D))){
								Texture2D o = w.texture;
								cb((T)Convert.ChangeType(o, typeof(T)));
							}else if(typeof(T).Equals(typeof(Sprite))){
								Texture2D tex = w.texture;
								if(tex != null){
									Sprite o = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f));
									cb((T)Convert.ChangeType(o, typeof(T)));	
								}else{
									cb((T)Convert.ChangeType(null, typeof(T)));
								}
							}else if(typeof(T).Equals(typeof(AssetBundle))){
								AssetBundle o = w.assetBundle;
								cb((T)Convert.ChangeType(o, typeof(T)));
							}else if(typeof(T).Equals(typeof(AudioClip))){
								AudioClip o = w.audioClip;
								cb((T)Convert.ChangeType(o, typeof(T)));
							}else{
								Debug.LogError("unset typeof "+typeof(T));
							}
						}
					}, fname));
					
					return;
				}else{
					file = "file:///"+fname;
				}
			}else{
				download(filename, (w)=>{
					if(w != null && System.IO.File.Exists(fname)){
						this.loadfile<T>(filename, cb);
					}
				});
				return;
			}
		}else{
			bool bFileExsits = false;
			// Other names are resolved under the update folder's Resources directory, with
			// backslashes turned into slashes.
			file = UpdateManager.getInstance().saveResPath;
			file = file.Replace("\\","/");
			if(!file.EndsWith("/"))
				file += "/";
			file += "Resources/";
			file += filename;
			// An .ogg request looks for the .mp3 on disk: sound/bgm.ogg gives
			// Resources/sound/bgm.mp3.
			if(file.EndsWith(".ogg"))
				file = file.Replace(".ogg", ".mp3");
			bFileExsits = System.IO.File.Exists(file);
			if (bFileExsits) {
				if (!file.StartsWith ("jar:")) {
					file = "file:///" + file;
				}
			} else {
				// On Android the streaming assets sit inside the package where File.Exists cannot
				// see them, so this second look is skipped there.
				if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android) {
					file = UnityEngine.Application.streamingAssetsPath + System.IO.Path.DirectorySeparatorChar + filename;

					bFileExsits = System.IO.File.Exists(file);
					if (bFileExsits) {
						file = "file:///" + file;
					}
				}
			}
			
			if(!bFileExsits){
				try{
					// Resources.Load takes paths without extensions, so known ones are stripped:
					// ui/icon.png becomes ui/icon. Replace removes each match anywhere in the
					// name, not just at its end.
					filename = filename.Replace(".png",string.Empty).Replace(".jpg",string.Empty).Replace(".jpeg",string.Empty)
						.Replace(".ogg",string.Empty).Replace(".mp3",string.Empty).Replace(".txt",string.Empty).Replace(".json",string.Empty);
					if(typeof(T).Equals(typeof(Sprite))){
						Sprite sp = Resources.Load<Sprite>(filename);
						cb((T)Convert.ChangeType(sp, typeof(T)));

					}else if(typeof(T).Equals(typeof(string))){
						// A missing text asset leaves ta null; the exception is caught and logged
						// and cb is not called.
						TextAsset ta = Resources.Load<TextAsset>(filename);
						cb((T)Convert.ChangeType(ta.text, typeof(T)));
					}else{
						UnityEngine.Object obj = Resources.Load(filename);
						cb((T)Convert.ChangeType(obj, typeof(T)));
					}

				}catch(Exception e){
					Debug.Log(e.ToString());
				}
				return;
			}
		}
		Debug.Log("loadfile:"+file);
		// Converts by T: string gives text, byte[] gives bytes, and Sprite a sprite over the whole
		// texture with a centered pivot. Texture2D, AssetBundle and AudioClip get the matching WWW
		// member. Any other T, or a failed load, ends with no callback.
		loadFileByWWW(file, (w)=>{
			if(w != null){
				if(typeof(T).Equals(typeof(string))){
					string o = w.text;
					cb((T)Convert.ChangeType(o, typeof(T)));
				}else if(typeof(T).Equals(typeof(byte[]))){
					byte[] o = w.bytes;
					cb((T)Convert.ChangeType(o, typeof(T)));
				}else if(typeof(T).Equals(typeof(Texture2D))){
					Texture2D o = w.texture;
					cb((T)Convert.ChangeType(o, typeof(T)));
				}else if(typeof(T).Equals(typeof(Sprite))){
					Texture2D tex = w.texture;
					if(tex != null){
						Sprite o = Sprite.Create(tex,new Rect(0,0,tex.width,tex.height), new Vector2(0.5f,0.5f));
						cb((T)Convert.ChangeType(o, typeof(T)));	
					}else{
						cb((T)Convert.ChangeType(null, typeof(T)));
					}
				}else if(typeof(T).Equals(typeof(AssetBundle))){
					AssetBundle o = w.assetBundle;
					cb((T)Convert.ChangeType(o, typeof(T)));
				}else if(typeof(T).Equals(typeof(AudioClip))){
					AudioClip o = w.audioClip;
					cb((T)Convert.ChangeType(o, typeof(T)));
				}else{
					Debug.LogError("unset typeof "+typeof(T));
				}
			}
		});
	}
	
	//!!!同一个物品id，不同的时候,小图跟大图显示不一样,现在需要大图的传true
	public string getItemIdFile(string id, bool bBigIcon = false){
		// Four currency ids swap to their large variants, e.g. coins becomes coins2; other ids are
		// looked up unchanged. Unknown ids give null.
		if(bBigIcon){
			if(id == "coins"){
				id = "coins2";
			}else if(id == "bonus"){
				id = "bonus2";
			}else if(id == "bean"){
				id = "bean2";
			}else if(id == "battleCoins"){
				id = "battleCoins2";
			}
		}
		
		if(PConfigs.getInstance().getItemIdToSpriteFileMap().ContainsKey(id)){
			return PConfigs.getInstance().getItemIdToSpriteFileMap()[id];
		}
		return null;
	}
	/// <summary>
	/// Integer ids always get the small icon.
	/// </summary>
	public string getItemIdFile(int id){
		return getItemIdFile(id.ToString());
	}
	
	public string getItemIdName(string id){
		// Unknown ids give an empty string rather than null.
		if(PConfigs.getInstance().getItemIdToItemName().ContainsKey(id)){
			return PConfigs.getInstance().getItemIdToItemName()[id];
		}
		return string.Empty;
	}
	
	public string getItemIdName(int id){
		return getItemIdName(id.ToString());
	}
	/// <summary>
	/// Looks for a bundle named after the last path segment plus -bundle in the platform folder of
	/// the update path: ui/Shop gives &lt;saveResPath&gt;/&lt;platform&gt;/Shop-bundle. A found
	/// bundle is tried first, with Resources.Load(filePath) as fallback when it yields nothing; cb
	/// may still receive null.
	/// </summary>
	public void LoadPrefab(string filePath, Action<GameObject> cb){
		int pos = filePath.LastIndexOf("/");
		string filename = filePath.Substring(pos+1);
		string assetBundleName=filename+"-bundle";
		string path = UpdateManager.getInstance().saveResPath;
		if (!path.EndsWith ("/")) {
			path = path + "/";
		}
		// The platform folder is appended only when the path does not already end with it.
		if (!path.EndsWith (Utility.GetPlatformName()+"/")) {
			path = path + Utility.GetPlatformName()+"/";
		}
		path+=assetBundleName;
		if (System.IO.File.Exists (path)) {
			LoadPrefab (assetBundleName,filename,  (obj)=>{
				if(obj!=null){
					cb(obj);
				}else{
					cb(Resources.Load<GameObject>(filePath));
				}
			});
		}else{
			cb(Resources.Load<GameObject>(filePath));
		}
	}

	public void LoadPrefab(string assetBundleName, string assetName, Action<GameObject> cb){
		StartCoroutine(_loadPrefab(assetBundleName, assetName, cb));
	}

	private IEnumerator _loadPrefab(string assetBundleName, string assetName, Action<GameObject> cb){
		// The bundle manifest is initialized before every asset load; a null request means there
		// is nothing to wait for.
		yield return StartCoroutine (InitializeABM());
		yield return StartCoroutine (InstantiateGameObjectAsync (assetBundleName, assetName, cb));
	}
	
	//first Initializes
	protected IEnumerator InitializeABM() 
	{
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();
		if (request != null)
			yield return StartCoroutine(request);
	}
	
	//second Instantiate the game object asynchronously
	protected IEnumerator InstantiateGameObjectAsync(string assetBundleName,string assetName, Action<GameObject> cb)
	{
		// Load asset
		float startTime = Time.realtimeSinceStartup;
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
		// cb gets null when no load request could be made, and also when the asset is missing from
		// the bundle.
		if (request == null) {
			cb (null);
			yield break;
		}
		yield return StartCoroutine(request);
		
		GameObject prefab = request.GetAsset<GameObject>();
		
		float elapsedTime = Time.realtimeSinceStartup - startTime;
		string time = assetName + (prefab == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds";
		Debug.Log(time);
		if (prefab != null) {
			Debug.Log(prefab);
			cb(prefab);
		} else {
			cb(null);
		}
		// The bundle is unloaded after cb returns.
		AssetBundleManager.UnloadAssetBundle(assetBundleName);
	}

	public bool isLocalFileExists(string url, string dir = null){
		// Defaults to persistentDataPath; http URLs are cut to their last segment, other strings
		// are used as a relative path, joined with a forward slash.
		string path = (!string.IsNullOrEmpty (dir)) ? dir : persistentDataPath;
		if (!path.EndsWith ("/")) {
			path = path + "/";
		}
		string filename = url;
		if(url.StartsWith("http://")){
			int pos = url.LastIndexOf("/");
			filename = url.Substring(pos+1,url.Length-pos-1);
		}
		string f = path + filename;
		return System.IO.File.Exists(f);
	}
}
