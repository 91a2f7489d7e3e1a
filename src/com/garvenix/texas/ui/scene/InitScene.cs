/*
 * Runs the startup screen. It sets device-wide options and uses the installed version to clear
 * stale downloaded update files. It then fades through a list of logos and runs the update check,
 * the server status check and the asset update before entering the login scene. The logo sequence
 * and the update chain meet in checkUpdate, which a five-second Invoke also calls;
 * m_update_started lets that chain start only once. UpdateManager events reach a listener that
 * hands UI work and scene changes to RunOnU3dThread.run. A coroutine preloads the hall bundle in
 * parallel, and two Escape presses within 0.3 s quit.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;

namespace com.garvenix.texas.ui.scene
{
    public class InitScene : BaseScene
    {
        public Transform m_logo_panel;
        public CheckUpdate m_CheckUpdate;
        public GameObject m_login_bar;
        /// <summary>
        /// Logo resource names from PublishConfig.getLogos. m_index is the next one showLogos will
        /// load, so it is one ahead of the logo on screen.
        /// </summary>
        private List<string> m_logos;
        private int m_index;
        /// <summary>
        /// The final logo, left fully opaque so EnterLoginScene can keep it visible for two more
        /// seconds before switching. It stays null when no logo was shown.
        /// </summary>
        private UnityEngine.UI.Image m_last_image;
        /// <summary>
        /// Set on the first checkUpdate call, so the timeout Invoke and the end of the logo
        /// sequence cannot both start the update check.
        /// </summary>
        private bool m_update_started = false;

		public UnityEngine.UI.Slider m_Slider;
		public UnityEngine.UI.Text m_text;

        /// <summary>
        /// Escape presses counted inside the 0.3 s window; resetKeyCancelNums clears the count.
        /// </summary>
        int key_cancel_nums = 0;

        void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.targetFrameRate = 30;

            if (m_login_bar != null)
            {
                m_login_bar.SetActive(false);
            }

			if (m_Slider != null) {
				m_Slider.value = 0;
				// Hides the slider's parent panel until a FIND_NEW_VERSION event in foreground
				// mode shows it again.
				m_Slider.transform.parent.gameObject.SetActive (false);
			}

            // Seeds Unity's random generator from the UTC time's binary form; under the default
            // unchecked context the int cast keeps only the low 32 bits. LoadingScene later draws
            // its tip from this generator.
            UnityEngine.Random.seed = (int)DateTime.Now.ToUniversalTime().ToBinary();

            Debug.Log("deviceModel:" + SystemInfo.deviceModel);
            Debug.Log("deviceName:" + SystemInfo.deviceName);
            Debug.Log("deviceType:" + SystemInfo.deviceType.ToString());
            Debug.Log("graphicsDeviceID:" + SystemInfo.graphicsDeviceID);
            Debug.Log("graphicsDeviceName:" + SystemInfo.graphicsDeviceName);
            Debug.Log("operatingSystem:" + SystemInfo.operatingSystem);
            Debug.Log("processorCount:" + SystemInfo.processorCount);
            Debug.Log("processorType:" + SystemInfo.processorType);
            Debug.Log("deviceUniqueIdentifier:" + SystemInfo.deviceUniqueIdentifier);
            Debug.Log ("Screen.width:" + Screen.width + " Screen.height:" + Screen.height);

            RunTest();

            // The callback finishes version cleanup before calling onGetLogos, so stale update
            // files are gone before the update check runs.
            PublishConfig.getLogos((logos) =>
            {  
                //初始化DC
                DCAgent.setReportMode(DCReportMode.DC_AFTER_LOGIN);
                DCAgent.setDebugMode(true);
                DCAgent.getInstance().initWithAppIdAndChannelId("YOUR_DC_APP_ID", PublishConfig.CHANNEL);

                // On Android the version comes from the static m_instance of the Java class named
                // by PublishConfig.PACKAGE_NAME. Other platforms read "version" from the manifest
                // bundled in StreamingAssets.
                if (Application.platform == RuntimePlatform.Android)
                {
                    AndroidJavaClass jc = new AndroidJavaClass(PublishConfig.PACKAGE_NAME);
                    AndroidJavaObject s = jc.GetStatic<AndroidJavaObject>("m_instance");
                    String version = s.Call<String>("getVersion");
                    Debug.Log("get version from android:" + version);
                    if (version != null && version != string.Empty) 	
                    {
                        PConfigs.getInstance().version = version;
                        cleanUpdateCache(version);
                    }
                    
                    onGetLogos(logos);
                }
                else
                {
                    //ios
					String projectManifestFile = Application.streamingAssetsPath + Path.DirectorySeparatorChar + (UpdateManager.getInstance().projectManifestFile);
                    if (File.Exists(projectManifestFile))
                    {
                        string keyvalue = File.ReadAllText(projectManifestFile);
                        // A bundled manifest that fails to parse is only logged, and the logos are
                        // still shown.
                        try
                        {
                            JsonData data = JsonMapper.ToObject(keyvalue);
                            cleanUpdateCache((string)(data["version"]));
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.ToString());
                        }
                    }
                    onGetLogos(logos);
                }
            });

            StartCoroutine(LoadHallFirst());
        }
        
		// Update is called once per frame
		void Update () {
            base.Update();
        }

        /// <summary>
        /// A null list skips the logos and goes straight to checkUpdate. An empty list reaches
        /// showLogos, which also calls checkUpdate at once.
        /// </summary>
        public void onGetLogos(List<string> logos)
        {
            if (logos == null)
            {
                checkUpdate();
                return;
            }
            for (int i = 0; i < logos.Count; i++)
            {
                Debug.Log("logo:" + logos[i]);
            }
            m_logos = logos;
            m_index = 0;
            showLogos();
        }

        /// <summary>
        /// Each call loads one sprite, fades it in over 1 s and holds it 2 s. The second tween to
        /// the same opaque colour acts as the delay. If more logos remain, it fades out over 1 s
        /// and recurses; the last logo stays opaque and calls checkUpdate. Each call re-arms a 5 s
        /// checkUpdate timeout, and the next re-arm only comes after the load plus 4 s of tweens.
        /// </summary>
        private void showLogos()
        {
            Debug.Log("showLogos ........... " + m_index);
            if (m_index < m_logos.Count) 
            {
                this.CancelInvoke("checkUpdate");
                this.Invoke("checkUpdate", 5f);
                // Post-increment, so the check after the hold can tell whether another logo
                // follows.
                string logo = m_logos[m_index++];
                FileUtil.getInstance().loadfile<Sprite>(logo, (sp) =>
                {
                    GameObject go = new GameObject("logo");
                    go.transform.SetParent(m_logo_panel == null ? this.transform : m_logo_panel);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    UnityEngine.UI.Image im = go.AddComponent<UnityEngine.UI.Image>();
                    im.sprite = sp;
                    RectTransform rt = go.GetComponent<RectTransform>();
                    if (rt == null)
                    {
                        rt = go.AddComponent<RectTransform>();
                    }
                    // Fixed 1280x720 size, starting fully transparent for the fade-in.
                    rt.sizeDelta = new Vector2(1280,720);
                    im.color = new Color(1,1,1,0);
                    im.DOColor(new Color(1,1,1,1), 1).OnComplete(() =>
                    { 
                        im.DOColor(new Color(1,1,1,1), 2).OnComplete(() =>
                        {
                            if (m_index < m_logos.Count)
                            {
                                im.DOColor(new Color(1,1,1,0), 1).OnComplete(() =>
                                {
                                    showLogos();
                                });
                            }
                            else
                            {
                                m_last_image = im;
                                checkUpdate();
                            }
                        });
                    });
                });
            }
            else 
            {
                checkUpdate();
            }
        }
        private void EnterGame()
        {
            Debug.Log("... EnterGame ...");
            EnterLoginScene();
        }
        /// <summary>
        /// Local player data is initialised before the login scene loads, with or without the final
        /// two-second hold.
        /// </summary>
        void EnterLoginScene()
        { 
            if (m_last_image != null)
            {
                m_last_image.DOColor(new Color(1,1,1,1), 2).OnComplete(() =>
                {
                    DataGlobal.player.initLocal();
                    changeSceneAsync("login");
                });
            }
            else
            {
                DataGlobal.player.initLocal();
                changeSceneAsync("login");
            }
        }

		public void setSliderValue(float value)
		{
			if (m_Slider != null) {
				m_Slider.value = value;
			}
		}

        /// <summary>
        /// Compares newVer with the version in the manifest saved under saveResPath, one
        /// dot-separated integer at a time. Only a strictly newer newVer deletes the saved
        /// manifest, the platform folder and the Resources folder. For example, "1.2.10" against
        /// "1.2.9" gives 10 &gt; 9, so the files are deleted. "1.2" against "1.2.0" pads the
        /// missing part as 0, everything ties and nothing is deleted. A non-numeric part or a
        /// missing old version throws, and the catch logs it without deleting anything.
        /// </summary>
        void cleanUpdateCache(String newVer)
        {
            Debug.Log("cleanUpdateCache newVer:" + newVer);
            if (newVer == null || newVer == string.Empty) { return; }  
            
            String path = UpdateManager.getInstance().saveResPath;
            // Adds a trailing slash so the file and folder names below are joined as children of
            // path.
            if (!path.EndsWith("/")) { path += "/"; }
            String projectManifestFile = path + (UpdateManager.getInstance().projectManifestFile);
            if (!File.Exists(projectManifestFile))
            {
                return;
            }
            
            try
            {
                string keyvalue = File.ReadAllText(projectManifestFile);
                JsonData data = JsonMapper.ToObject(keyvalue);
                string oldVer = (string)data["version"];
                Debug.Log("cleanUpdateCache oldVer:" + oldVer);
                String[] ns = newVer.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);  
                String[] ys = oldVer.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);  
                bool res = false;  
                for (int i = 0; i < Math.Max(ns.Length, ys.Length); i++)  
                {
                    int n = i < ns.Length ? Convert.ToInt32(ns[i]) : 0;
                    int y = i < ys.Length ? Convert.ToInt32(ys[i]) : 0;
                    if (n > y)
                    {
                        res = true;
                        break;
                    }
                    else if (n < y)
                    {
                        res = false;
                        break;
                    }
                }
                Debug.Log("cleanUpdateCache res:" + res);
                if (!res) { return; }
                
                File.Delete(projectManifestFile);
                
                string updateZipPath = path + AssetBundles.Utility.GetPlatformName();
                if (Directory.Exists(updateZipPath))
                {
                    Directory.Delete(updateZipPath, true);
                }
                
                string updateResPath = path + "Resources";
                if (Directory.Exists(updateResPath))
                {
                    Directory.Delete(updateResPath, true);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        /// <summary>
        /// Cancels any pending timeout and runs only once. A listener message of "onSuccess" shows
        /// a dialog whose OK button exits the game. Any other message goes on to checkServerStatus,
        /// on Android first deleting a leftover temp.apk.
        /// </summary>
        void checkUpdate()
        {
            CancelInvoke("checkUpdate");
            if (m_update_started) { return; }
            m_update_started = true;
            if (m_login_bar != null)
            {
                m_login_bar.SetActive(true);
            }
            m_CheckUpdate.EventListener = (msg) =>
            { 
                if (msg == "onSuccess")
                {
                    DialogGlobal.dialogOK("退出游戏", () => 
                    {
                        Util.ExitGame();
                    } ,null);
                }
                else
                {
                    if (Application.platform == RuntimePlatform.Android)
                    {
                        string apkPath = FileUtil.getInstance().persistentDataPath + "/temp.apk";
                        // Paths outside /data/data/ are rebuilt from the folder holding the marker
                        // substring onward. For example,
                        // "/sdcard/Android/data/a.<marker>.b/files/temp.apk" becomes
                        // "/data/data/a.<marker>.b/files/temp.apk". Without the marker the path is
                        // used as it is.
                        if (!apkPath.StartsWith("/data/data/"))
                        {
                            int index = apkPath.IndexOf("garvenix");
                            if (index > -1)
                            {
                                string s = apkPath.Substring(0, index);
                                index = s.LastIndexOf("/");
                                apkPath = apkPath.Substring(index + 1);
                                apkPath = "/data/data/" + apkPath;
                            }
                        }
                        
                        Debug.Log("apkPath : " + apkPath);
                        if (File.Exists(apkPath))
                        {
                            Debug.Log("find old apk and try delete it");
                            // A failed delete is only logged and does not stop the server check.
                            try
                            {
                                File.Delete(apkPath);
                            }
                            catch (Exception e)
                            {
                                Debug.Log(e.ToString());
                            }
                        }
                    }
                    checkServerStatus();
                }
            };
            m_CheckUpdate.check();
        }

        /// <summary>
        /// On success the chain moves on to the asset update. On failure the server's message is
        /// shown, and both dialog callbacks exit the game.
        /// </summary>
        void checkServerStatus()
        {
            Debug.Log("... checkServerStatus ...");
            com.garvenix.texas.net.NetEvent.getServerInfo((ok, msg) =>
            {
                Debug.Log("getServerInfo:" + ok + " " + msg);
                if (ok)
                {
                    checkUpdateOfAsserts();
                }
                else
                {
                    Debug.Log("===================================================");
                    Debug.Log(string.Format("=== server error : {0} ===", msg));
                    Debug.Log("===================================================");
                    DialogGlobal.dialogOK(msg, () => {
                        Util.ExitGame();
                    }, () => {
                        Util.ExitGame();
                    });
                }
            });
        }

        void checkUpdateOfAsserts()
        {
            //初始化RunOnU3dThread
            RunOnU3dThread.init();
            
            // LOCAL_MANIFEST_ERROR enters the game without recording a version, and COMPLETE
            // records the remote version, then enters. FIND_NEW_VERSION and DOWNING only update
            // the progress UI, and only outside background mode. Any other event records the local
            // version and enters; that setVersion call runs directly rather than inside run.
            UpdateManager.getInstance().addEventListener((evt, obj) => 
            { 
                Debug.Log(evt.ToString() + " " + obj);
                switch (evt)
                {
                    case UpdateManager.UpdateEvent.LOCAL_MANIFEST_ERROR:
                        RunOnU3dThread.run(() => 
                        { 
                            EnterGame();
                        });
                        break;
                    case UpdateManager.UpdateEvent.FIND_NEW_VERSION:
                        if (!UpdateManager.getInstance().bIsBackgroupMode && m_Slider != null)
                        {
                            RunOnU3dThread.run(()=>
                            { 
                                m_Slider.transform.parent.gameObject.SetActive(true);
                                m_text.text = "正在继续必要的更新，请稍后 ... ";
                            }); 
                        }
                        break;
                    case UpdateManager.UpdateEvent.COMPLETE:
                        RunOnU3dThread.run(() => 
                        { 
                            PConfigs.getInstance().setVersion(UpdateManager.getInstance().getRemoteVersion());
                            EnterGame();
                        });
                        break;
                    case UpdateManager.UpdateEvent.DOWNING:
                        if (!UpdateManager.getInstance().bIsBackgroupMode)
                        {
                            RunOnU3dThread.run(()=>
                            {
                                // The progress object is converted to float and passed to
                                // setSliderValue, which does nothing when there is no slider.
                                setSliderValue(Convert.ToSingle(obj));   
                            }); 
                        }
                        break;
                    default:
                        PConfigs.getInstance().setVersion(UpdateManager.getInstance().getLocalVersion());
                        RunOnU3dThread.run(() => 
                        { 
                            EnterGame();
                        });
                        break;
                }
            }).start();
        }

        /// <summary>
        /// The first Escape press arms a 0.3 s reset. A second press before it fires reaches a
        /// count of 2 and exits.
        /// </summary>
        public override void onKeyDown(KeyCode keyCode)
        {
            if (keyCode == KeyCode.Escape)
            {
                key_cancel_nums ++;
                if (key_cancel_nums >= 2) { Util.ExitGame(); }
                else 
                {
                    CancelInvoke("resetKeyCancelNums");
                    Invoke("resetKeyCancelNums", 0.3f);
                }
            }
        }

        void resetKeyCancelNums()
        {
            key_cancel_nums = 0;
        }
        
        /// <summary>
        /// 常规测试代码
        /// </summary>
        void RunTest()
        {
        }

        
        /// <summary>
        /// 预加载hall bundle
        /// </summary>
        protected IEnumerator LoadHallFirst() {
						    
		    // Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		    var request = AssetBundles.AssetBundleManager.Initialize();
		    // A null request means there is nothing to wait for, so loading goes straight on.
		    if (request != null)
			    yield return StartCoroutine(request);
		
		    // Load asset from assetBundle.
		    string assetBundleName = "hall-bundle";
		    // Asks for the "hall" GameObject from "hall-bundle" and waits for it to finish. A null
		    // operation ends the coroutine early.
		    AssetBundles.AssetBundleLoadAssetOperation requestAsset = AssetBundles.AssetBundleManager.LoadAssetAsync("hall-bundle", "hall", typeof(GameObject));
		    if (requestAsset == null)
			    yield break;
		    yield return StartCoroutine(requestAsset);
        }
    }
}
