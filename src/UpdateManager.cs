/*
 * Keeps downloadable resources in the save directory in step with a server. It reads the local
 * project manifest, asks the server through NetEvent whether an update applies, compares dotted
 * version strings, then fetches the remote manifest and downloads every asset whose md5 differs.
 * One shared instance drives the chain through asynchronous WWW callbacks, each step calling the
 * next, and reports outcomes and progress through the single EventListener. Downloads are written
 * as .temp files beside their targets and only renamed over the old files after they pass an md5
 * check, so a run that stops on an error leaves the existing files in place. Over HTTP, downloads
 * go through DownloadFile, at most two at once; otherwise files are fetched one after another.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using LitJson;
using com.garvenix.texas.net;

/// <summary>
/// 资源更新类
/// </summary>
public class UpdateManager 
{
    /// <summary>
    /// Lazily created by getInstance; the constructor is private, so every caller shares this one
    /// instance and its download state.
    /// </summary>
    private static UpdateManager m_UpdateManager;

    public string projectManifestFile = "project.manifest";
    public string versionManifestFile = "version.manifest";

    /// <summary>
    /// These defaults are read when the instance is first created; the setters below can replace
    /// them before start.
    /// </summary>
    public string defaultResPath = Application.streamingAssetsPath;//默认包里面资源路径
    public string saveResPath = FileUtil.getInstance().persistentDataPath;//保存资源的磁盘路径

    /// <summary>
    /// Base for version.manifest, project.manifest and every asset URL. getRemoteVersion appends a
    /// trailing slash to this field itself, and startDownNewManifest relies on that when it
    /// concatenates the manifest name directly.
    /// </summary>
    public string serverRootPath = PConfigs.ASSERTSUPDATEURL;//服务器下载的根目录路径 PConfigs.ASSERTSUPDATEURL
    /// <summary>
    /// Only one listener is kept: addEventListener replaces it rather than adding. The object
    /// argument varies by event: a message string, a version string, a file name, or a float
    /// percentage for DOWNING.
    /// </summary>
    public Action<UpdateManager.UpdateEvent, object> EventListener;//事件监听

    /// <summary>
    /// Remote version as read from version.manifest; getRemoteProjectManifest compares the saved
    /// temporary manifest against it to decide whether that manifest can be reused.
    /// </summary>
    private string remoteVersion = string.Empty;

    /// <summary>
    /// Set on the first start call and never cleared, so later calls on the shared instance do
    /// nothing.
    /// </summary>
    private bool bStarted = false;

    /// <summary>
    /// Upper bound on concurrent HTTP downloads; the initial burst in startDownBuyDownloadFiles
    /// issues two explicit Download calls, matching this value.
    /// </summary>
    private static int DOWN_THREAD_NUMS = 2;

    private UpdateManager()
    {
    }

    //设置默认资源路径
    public UpdateManager setDefaultResPath(string path)
    {
        defaultResPath = path;
        // Each setter returns this so calls can be chained, e.g.
        // getInstance().setServerRootPath(p).addEventListener(f).start().
        return this;
    }

    //设置磁盘资源路径
    public UpdateManager setSaveResPath(string path)
    {
        saveResPath = path;
        return this;
    }

    //设置服务器根路径
    public UpdateManager setServerRootPath(string path)
    {
        serverRootPath = path;
        return this;
    }

    //设置事件监听
    public UpdateManager addEventListener(Action<UpdateManager.UpdateEvent, object> listner)
    {
        this.EventListener = listner;
        return this;
    }

    //获取更新类实例
    public static UpdateManager getInstance()
    {
        if (m_UpdateManager == null)
        {
            m_UpdateManager = new UpdateManager();
        }
        return m_UpdateManager;
    }

    //开始检查下载
    public void start()
    {
        if (bStarted)
        {
            return;
        }
        bStarted = true;
        // Everything after this runs in callbacks; start returns before any file has been read.
        getLocalManifestContent();
    }

    /// <summary>
    /// Parsed local project manifest; stays null when no readable copy was found, in which case
    /// LOCAL_MANIFEST_ERROR is raised and the chain stops.
    /// </summary>
    public JsonData localManifestConfig;
    //获取本地清单信息
    private void getLocalManifestContent()
    {
        // Prefers the copy in saveResPath left by a previous update and falls back to the packaged
        // copy in defaultResPath. Trailing slashes are also added to saveResPath and
        // defaultResPath themselves, so later code that concatenates names onto them gets correct
        // paths.
        string fileUrl = saveResPath.Replace("\\", "/");
        if (!fileUrl.EndsWith("/"))
        {
            fileUrl = fileUrl + "/";
            saveResPath = saveResPath + "/";
        }
        fileUrl = fileUrl + projectManifestFile;
        if (!File.Exists(fileUrl))
        {
            fileUrl = defaultResPath.Replace("\\", "/");
            if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("jar:"))
            {
                fileUrl = (fileUrl.StartsWith("/") ? "file://" : "file:///") + fileUrl;
            }
            if (!fileUrl.EndsWith("/"))
            {
                fileUrl = fileUrl + "/";
                defaultResPath = defaultResPath + "/";
            }
            fileUrl = fileUrl + projectManifestFile;

            FileUtil.getInstance().loadFileByWWW(fileUrl, (WWW lw) =>
            {
                if (lw != null && lw.error == null)
                {
                    string text = lw.text;
                    if (text != null && text != string.Empty)
                    {
                        try
                        {
                            localManifestConfig = JsonMapper.ToObject(text);
                        }
                        catch (Exception ex)
                        {
                            Debug.Log(ex.ToString());
                        }
                    }
                }
                if (localManifestConfig == null)
                {
                    if (EventListener != null)
                        EventListener(UpdateManager.UpdateEvent.LOCAL_MANIFEST_ERROR, "can not find local manifest");
                    return;
                }
                checkVerstion();
            });
            return;
        }
        if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("jar:"))
        {
            fileUrl = (fileUrl.StartsWith("/") ? "file://" : "file:///") + fileUrl;
        }
        FileUtil.getInstance().loadFileByWWW(fileUrl, (WWW w) =>
        {

            if (w != null && w.error == null)
            {
                string text = w.text;
                if (text != null && text != string.Empty)
                {
                    try
                    {
                        localManifestConfig = JsonMapper.ToObject(text);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.ToString());
                    }
                }
            }
            // A saved manifest that is missing, empty or not valid JSON is treated like no saved
            // manifest, and the packaged copy is tried next.
            if (localManifestConfig == null)
            {
                fileUrl = defaultResPath.Replace("\\", "/");
                if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("jar:"))
                {
                    fileUrl = (fileUrl.StartsWith("/") ? "file://" : "file:///") + fileUrl;
                }
                if (!fileUrl.EndsWith("/"))
                {
                    fileUrl = fileUrl + "/";
                    defaultResPath = defaultResPath + "/";
                }
                fileUrl = fileUrl + projectManifestFile;

                FileUtil.getInstance().loadFileByWWW(fileUrl, (WWW lw) =>
                {
                    if (lw != null && lw.error == null)
                    {
                        string text = lw.text;
                        if (text != null && text != string.Empty)
                        {
                            try
                            {
                                localManifestConfig = JsonMapper.ToObject(text);
                            }
                            catch (Exception ex)
                            {
                                Debug.Log(ex.ToString());
                            }
                        }
                    }
                    if (localManifestConfig == null)
                    {
                        if (EventListener != null)
                            EventListener(UpdateManager.UpdateEvent.LOCAL_MANIFEST_ERROR, "can not find local manifest");
                        return;
                    }
                    checkVerstion();
                });
            }
            else
            {
                checkVerstion();
            }
        });
    }

    //检查本地版本是否是最新版本
    private void checkVerstion()
    {
        string localVersion = "0.0.0.0";
        if (localManifestConfig.Keys.Contains("version"))
        {
            localVersion = (string)localManifestConfig["version"];
        }
        Debug.Log("local version:" + localVersion);
        m_localVersion = localVersion;

        // The server decides first whether any update applies; version.manifest is fetched and
        // compared only when flg is true.
        com.garvenix.texas.net.NetEvent.checkAssetsUpdate(localVersion, (bool flg, int uMode, int cMode) =>
        {
            if (flg == false)
            {
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.NOT_NEED_UPDATE, "FWQ callback not need update , code : " + uMode);
            }
            else
            {
                // uMode 5 is recorded in the public bIsBackgroupMode flag for callers; this class
                // does not read it again.
                bIsBackgroupMode = uMode == 5;
                getRemoteVersion((version) =>
                {
                    Debug.Log("remote version:" + version);

                    m_remoteVersion = version;

                    remoteVersion = version;
                    // Compares the versions part by part as integers, padding the shorter one with
                    // zeros, and stops at the first difference. Example: local 1.2 and remote
                    // 1.2.1 give cutm 3; parts 0 and 1 match, part 2 is 0 against 1, so findNew is
                    // true. Local 1.10 against remote 1.9 compares 10 with 9 and gives false.
                    String[] lvss = localVersion.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    String[] srvs = version.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int cutm = Math.Max(lvss.Length, srvs.Length);
                    bool findNew = false;
                    try
                    {
                        for (int i = 0; i < cutm; i++)
                        {
                            int lvs = i < lvss.Length ? Convert.ToInt32(lvss[i]) : 0;
                            int srv = i < srvs.Length ? Convert.ToInt32(srvs[i]) : 0;
                            if (lvs != srv)
                            {
                                findNew = srv > lvs;
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A non-numeric part makes Convert throw; findNew then stays false and the
                        // local version is reported as latest.
                        Debug.Log(ex.ToString());
                    }
                    if (findNew)
                    {
                        Debug.Log("find a new version:" + version);
                    }
                    else
                    {
                        Debug.Log("local verion is latest:" + localVersion);
                    }
                    if (EventListener != null)
                    {

                        // The payload is the remote version when it is newer, otherwise the local
                        // one.
                        EventListener(findNew ? UpdateEvent.FIND_NEW_VERSION : UpdateEvent.LASTEST, findNew ? version : localVersion);
                    }
                    if (findNew)
                    {
                        getRemoteProjectManifest();
                    }
                });
            }

        }); //检查资源更新
    }

    /// <summary>
    /// True when the server answered with update mode 5; set in checkVerstion before the remote
    /// version is fetched.
    /// </summary>
    public bool bIsBackgroupMode = false;

    //获得远程manifest中的版本信息
    private void getRemoteVersion(Action<string> cb)
    {
        string curversionPath = serverRootPath.Replace("\\", "/");
        if (!curversionPath.StartsWith("file:///") && !curversionPath.StartsWith("http://"))
        {
            curversionPath = "http://" + curversionPath;
        }

        if (!serverRootPath.EndsWith("/"))
        {
            curversionPath = curversionPath + "/";
            serverRootPath = serverRootPath + "/";
        }
        curversionPath = curversionPath + versionManifestFile;
        FileUtil.getInstance().loadFileByWWW(curversionPath, (WWW w) =>
        {
            string version = null;
            if (w != null && w.error == null)
            {
                string text = w.text;
                // cb runs inside the try, so an exception thrown by the continuation is logged
                // here too; because version is already set by then, no REMOTE_VERSION_ERROR
                // follows.
                try
                {
                    var config = JsonMapper.ToObject(text);

                    version = (string)config["version"];

                    cb(version);
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.Log(ex.ToString());
                }
            }
            // version is still null when the request failed, the JSON did not parse, or reading
            // "version" threw.
            if (version == null)
            {
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.REMOTE_VERSION_ERROR, "can not find server version manifest or json is error!");
            }
        });
    }

    //获取远程项目清单
    private void getRemoteProjectManifest()
    {
        // Looks for the project.manifest.temp left by an earlier, unfinished update. If it carries
        // the same version as the server, it is reused instead of downloading the manifest again.
        // Otherwise every .temp file under saveResPath is removed and a fresh manifest is fetched.
        string projectFile = saveResPath.Replace("\\", "/");
        if (!projectFile.StartsWith("file:///") && !projectFile.StartsWith("jar:"))
        {
            projectFile = (projectFile.StartsWith("/") ? "file://" : "file:///") + projectFile;
        }
        if (!projectFile.EndsWith("/"))
        {
            projectFile = projectFile + "/";
        }
        projectFile = projectFile + projectManifestFile;
        projectFile = projectFile + ".temp";
        FileUtil.getInstance().loadFileByWWW(projectFile, (WWW w) =>
        {
            JsonData jsonData = null;
            if (w != null && w.error == null)
            {
                string text = w.text;
                if (text != null && text != string.Empty)
                {
                    try
                    {
                        jsonData = JsonMapper.ToObject(text);
                    }
                    catch (Exception ex)
                    {
                        Debug.Log(ex.ToString());
                    }
                }
            }
            if (jsonData == null)
            {
                startDownNewManifest();
            }
            else
            {
                try
                {
                    string tempVersion = (string)jsonData["version"];
                    // Only an exact string match of versions allows reuse; a missing or non-string
                    // version throws and falls through to the cleanup below.
                    if (tempVersion == remoteVersion)
                    {
                        findNewManifest(jsonData);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                }
                // Stale .temp files belonging to a different version are cleared before
                // downloading again.
                deleteTempFiles(saveResPath);
                startDownNewManifest();
            }
        });
    }

    //开始下载新的清单
    private void startDownNewManifest()
    {
        // serverRootPath already ends with a slash here, because getRemoteVersion appended one, so
        // the manifest name is added directly.
        string fileUrl = serverRootPath.Replace("\\", "/");
        if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("http://"))
        {
            fileUrl = "http://" + fileUrl;
        }
        fileUrl = fileUrl + projectManifestFile;
        FileUtil.getInstance().loadFileByWWW(fileUrl, (WWW w) =>
        {

            JsonData config = null;
            if (w != null && w.error == null)
            {
                try
                {
                    // The raw bytes, not re-serialised JSON, are saved as project.manifest.temp.
                    // Once the assets pass their check, removeOldFile renames it to
                    // project.manifest, which becomes the local manifest of the next run.
                    config = JsonMapper.ToObject(w.text);
                    string projectFile = saveResPath.Replace("\\", "/");
                    if (!projectFile.EndsWith("/"))
                    {
                        projectFile = projectFile + "/";
                    }
                    projectFile = projectFile + projectManifestFile;
                    projectFile = projectFile + ".temp";
                    File.WriteAllBytes(projectFile, w.bytes);
                }
                catch (Exception ex)
                {
                    // A parse failure and a write failure both end in GET_SERVER_MANIFEST_ERROR.
                    Debug.Log(ex.ToString());
                    config = null;
                }
            }
            if (config == null)
            {
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.GET_SERVER_MANIFEST_ERROR, null);
            }
            else
            {
                findNewManifest(config);
            }
        });
    }

    //是否有新的更新
    private void findNewManifest(JsonData data)
    {
        // Builds two parallel lists: list holds each asset path whose md5 is new or differs from
        // the local manifest, and list2 holds the expected md5 at the same index. Assets present
        // only locally are left untouched. Example: remote a.png md5 X and b.png md5 Y, local
        // a.png md5 X: only b.png and Y are queued, and totalFileNums becomes 1.
        remoteManifestConfig = data;

        JsonData remoteFiles = remoteManifestConfig.Keys.Contains("assets") ? remoteManifestConfig["assets"] : new JsonData();
        JsonData localFiles = localManifestConfig.Keys.Contains("assets") ? localManifestConfig["assets"] : new JsonData();

        ICollection<string> remoteKeys = remoteFiles.Keys;
        ICollection<string> localKeys = localFiles.Keys;
        List<string> list = new List<string>();
        List<string> list2 = new List<string>();
        foreach (string item in remoteKeys)
        {
            try
            {
                // Manifest keys are relative paths joined to saveResPath; a key that would resolve
                // outside it is dropped.
                if (!isInsideSaveResPath(item))
                {
                    Debug.Log("skip invalid asset path:" + item);
                    continue;
                }
                JsonData subConfig = remoteFiles[item];
                string rmd5 = (string)subConfig["md5"];

                if (localKeys.Contains(item))
                {
                    JsonData subLocalConfig = localFiles[item];
                    string lmd5 = (string)subLocalConfig["md5"];
                    if (rmd5 == lmd5)
                    {
                        continue;
                    }
                }
                Debug.Log("will start down:" + item);
                list2.Add(rmd5);
                list.Add(item);

            }
            catch (Exception ex)
            {
                // An entry without a readable md5 is logged and skipped, so it is neither
                // downloaded nor counted.
                Debug.Log(ex.ToString());
            }
        }

        totalFileNums = list.Count;

        string fileUrl = serverRootPath.Replace("\\", "/");
        if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("http://"))
        {
            if (fileUrl.IndexOf(":") != 1)
            {
                fileUrl = "http://" + fileUrl;
            }
            else
            {
                fileUrl = "file:///" + fileUrl;
            }
        }

        if (fileUrl.StartsWith("http://"))
        {
            startDownFilesOnHttp(list, list2);
        }
        else
        {
            startDownFiles(list, list2);
        }
    }

    //检查资源文件路径是否位于保存目录之内
    private bool isInsideSaveResPath(string file)
    {
        // Example: with saveResPath /data/res, the key img/a.png resolves to /data/res/img/a.png
        // and passes, while ../etc/a resolves to /data/etc/a and fails. The separator appended to
        // basePath keeps /data/res2/x from matching /data/res. The ordinal prefix test is
        // case-sensitive.
        if (string.IsNullOrEmpty(file))
        {
            return false;
        }
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(saveResPath) ? "." : saveResPath);
        if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            basePath = basePath + Path.DirectorySeparatorChar;
        }
        string fullPath = Path.GetFullPath(Path.Combine(basePath, file));
        return fullPath.StartsWith(basePath, StringComparison.Ordinal);
    }

    /// <summary>
    /// Number of files queued by findNewManifest; startDownFiles finishes when index reaches it.
    /// </summary>
    private int totalFileNums = 0;//总文件数
    /// <summary>
    /// Position in the sequential download list. It advances only after a file is saved, so after
    /// an error it still points at the failed file.
    /// </summary>
    private int index = 0;//已经下载完成的个数

    //开始下载文件
    private void startDownFiles(List<string> files, List<string> filesmd5)
    {
        // Sequential path: each successful callback increments index and calls this method again,
        // so files are fetched one after another. With zero files it completes at once.
        if (index >= totalFileNums)
        {
            Debug.Log("down file completed");
            // The md5 check runs before the manifest name is appended, which keeps files and
            // filesmd5 the same length; the manifest temp file itself is not checked.
            if (!checkFilesMd5(files, filesmd5))
                return;
            // The manifest is added last so removeOldFile also moves project.manifest.temp into
            // place, after every asset.
            files.Add(projectManifestFile);
            removeOldFile(files);
            if (EventListener != null)
            {
                EventListener(UpdateManager.UpdateEvent.DOWNING, 100f);
                EventListener(UpdateManager.UpdateEvent.COMPLETE, m_remoteVersion);
            }
            return;
        }
        string file = files[index];
        checkDir(file);
        string fileUrl = serverRootPath.Replace("\\", "/");
        if (!fileUrl.StartsWith("file:///") && !fileUrl.StartsWith("http://"))
        {
            if (fileUrl.StartsWith("www"))
            {

                fileUrl = "http://" + fileUrl;
            }
            else
            {
                fileUrl = "file:///" + fileUrl;
            }

        }
        fileUrl = fileUrl + file;
        Debug.Log("start down:" + file);

        FileUtil.getInstance().loadFileByWWW(fileUrl, (WWW w) =>
        {

            if (w != null && w.error == null)
            {
                string projectFile = saveResPath.Replace("\\", "/");
                if (!projectFile.EndsWith("/"))
                {
                    projectFile = projectFile + "/";
                }
                projectFile = projectFile + file;
                projectFile = projectFile + ".temp";
                File.WriteAllBytes(projectFile, w.bytes);
                Debug.Log("down file success:" + file);
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.DOWNING, index * 100f / totalFileNums);
                index++;
                startDownFiles(files, filesmd5);
            }
            else
            {
                // The chain stops here; no retry is made and no later file is fetched.
                Debug.Log("down file error:" + file);
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.DOWN_FILE_ERROR, file);
            }
        });
    }

    //检查并创建一个目录
    private void checkDir(string file)
    {
        // Creates the parent directory of a relative asset path under saveResPath before its .temp
        // file is written. Example: ui/icons/a.png creates saveResPath/ui/icons; a name without a
        // slash leaves just saveResPath.
        string filePath = saveResPath.Replace("\\", "/");
        if (!filePath.EndsWith("/"))
        {
            filePath = filePath + "/";
        }
        int slash = file.LastIndexOf('/');
        if (slash > -1)
            filePath = filePath + file.Substring(0, slash);
        if (!Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }
    }

    //下载的临时文件与清单的md5不符时删掉它并报告下载错误
    private bool checkFilesMd5(List<string> files, List<string> filesmd5)
    {
        for (int i = 0; i < files.Count; i++)
        {
            // The temp path is saveResPath with exactly one trailing slash, then the relative file
            // name, then .temp; hashes are compared case-insensitively.
            string tempFile = saveResPath.Replace("\\", "/").TrimEnd('/') + "/" + files[i] + ".temp";
            if (!File.Exists(tempFile) || !string.Equals(Util.EncodeMd5(File.ReadAllBytes(tempFile)), filesmd5[i], StringComparison.OrdinalIgnoreCase))
            {
                // On the first missing or mismatching file it deletes that temp file, reports
                // DOWN_FILE_ERROR with the name and returns false, so the caller skips every
                // rename.
                File.Delete(tempFile);
                if (EventListener != null)
                    EventListener(UpdateManager.UpdateEvent.DOWN_FILE_ERROR, files[i]);
                return false;
            }
        }
        return true;
    }

    //移除不用的旧资源文件
    private void removeOldFile(List<string> files)
    {
        // For each name the old file is deleted and its .temp file is moved into its place; a
        // failure on one file is logged and the rest still proceed.
        foreach (string item in files)
        {
            string oldfilepath = saveResPath.Replace("\\", "/");
            if (!oldfilepath.EndsWith("/"))
            {
                oldfilepath = oldfilepath + "/";
            }
            oldfilepath = oldfilepath + item;
            try
            {
                if (File.Exists(oldfilepath))
                {
                    File.Delete(oldfilepath);
                }
                string temppath = oldfilepath + ".temp";
                Debug.Log("filename:" + oldfilepath);
                Debug.Log("filename2:" + temppath);
                File.Move(temppath, oldfilepath);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }
    }

    //开始下载文件
    private void startDownFilesOnHttp(List<string> files, List<string> filesmd5)
    {
        // An empty list means no asset changed. Only the saved manifest temp is moved into place
        // and COMPLETE is raised, without a DOWNING event.
        if (files.Count == 0)
        {
            Debug.Log("startDownFilesOnHttp down file completed");
            files.Add(projectManifestFile);
            removeOldFile(files);
            if (EventListener != null)
            {
                EventListener(UpdateManager.UpdateEvent.COMPLETE, m_remoteVersion);
            }
            return;
        }

        string fileUrl = serverRootPath.Replace("\\", "/");
        if (!fileUrl.StartsWith("http://"))
        {

            fileUrl = "http://" + fileUrl;
        }

        if (!fileUrl.StartsWith("http://"))
        {
            if (EventListener != null)
                EventListener(UpdateManager.UpdateEvent.DOWN_FILE_ERROR, "serverRootPath is not start with 'http://':" + fileUrl);
            return;
        }

        if (!fileUrl.EndsWith("/"))
        {
            fileUrl = fileUrl + "/";
        }

        string projectFile = saveResPath.Replace("\\", "/");
        if (!projectFile.EndsWith("/"))
        {
            projectFile = projectFile + "/";
        }

        // Each DownloadFile receives the full URL and the directory that should hold the file,
        // built from the path part before the last slash.
        List<DownloadFile> dFiles = new List<DownloadFile>();
        foreach (string file in files)
        {
            string url = fileUrl + file;
            string filePath = projectFile;
            if (file.LastIndexOf('/') > -1)
                filePath = filePath + file.Substring(0, file.LastIndexOf('/'));
            DownloadFile df = new DownloadFile(url, filePath);
            dFiles.Add(df);
        }
        if (dFiles.Count == 0)
        {
            if (EventListener != null)
                EventListener(UpdateManager.UpdateEvent.COMPLETE, m_remoteVersion);
            return;
        }

        // Sizes of all files are requested first. The counter drops in each GetFileSize callback,
        // and the last one stores the lists in fields and starts downloading, so the totals are
        // complete only once every callback has fired. Example: sizes 400, 300 and 500 give
        // m_totalFilesSize 1200.
        long totalFilesSize = 0;
        int totalFiles = dFiles.Count;
        foreach (DownloadFile df in dFiles)
        {
            df.GetFileSize((u, size) =>
            {
                totalFilesSize += size;
                totalFiles--;
                if (totalFiles == 0)
                {
                    m_files = files;
                    m_filesmd5 = filesmd5;
                    m_totalFilesSize = totalFilesSize;
                    m_dFiles = dFiles;

                    startDownBuyDownloadFiles();
                }
            });
        }
        return;
    }

    /// <summary>
    /// Shared progress for the HTTP path: the next index to start, how many files have finished,
    /// and the bytes counted so far.
    /// </summary>
    int cur_index = 0;
    int completed_nums = 0;
    long cur_downed_size = 0;
    /// <summary>
    /// With more than DOWN_THREAD_NUMS files, the first call starts files 0 and 1 together. Every
    /// later call, one per finished file, starts the next unstarted file, so at most two run at
    /// once. With one or two files the first call starts only one, and the next starts when it
    /// ends. Example with 3 files: 0 and 1 start; 0 ends and 2 starts; 1 ends with nothing left; 2
    /// ends, completed 3 equals the count, and the finishing steps run.
    /// </summary>
    private void startDownBuyDownloadFiles()
    {
        if (m_dFiles.Count > DOWN_THREAD_NUMS && cur_index < DOWN_THREAD_NUMS)
        {

            m_dFiles[cur_index++].Download(onDownLoadFilesListener, ".temp");
            m_dFiles[cur_index++].Download(onDownLoadFilesListener, ".temp");
        
        }
        else
        {
            if (completed_nums == m_dFiles.Count)
            {
                Debug.Log("startDownBuyDownloadFiles down file completed");
                // Same finishing order as the sequential path: md5 check, then append the
                // manifest, then rename.
                if (!checkFilesMd5(m_files, m_filesmd5))
                    return;
                m_files.Add(projectManifestFile);
                removeOldFile(m_files);
                if (EventListener != null)
                {
                    EventListener(UpdateManager.UpdateEvent.DOWNING, 100f);
                    EventListener(UpdateManager.UpdateEvent.COMPLETE, m_remoteVersion);
                }
                return;
            }
            else
            {
                if (cur_index < m_dFiles.Count)
                    m_dFiles[cur_index++].Download(onDownLoadFilesListener, ".temp");
            }
        }
    }
    /// <summary>
    /// Callback for every DownloadFile. The byte count in obj is added to cur_downed_size, and the
    /// percentage is that total over m_totalFilesSize, e.g. 300 of 1200 bytes gives 25.
    /// </summary>
    private void onDownLoadFilesListener(DownloadFile.EventSytle tp, object obj)
    {
        switch (tp)
        {
            // A file reported as already present adds its size, counts as finished at once, and
            // startDownBuyDownloadFiles is called again.
            case DownloadFile.EventSytle.DOWNLOAD_FILE_EXISTS:
                {
                    cur_downed_size += Convert.ToInt64(obj);
                    Debug.Log("00000000000000000:" + obj);
                    completed_nums++;
                    if (EventListener != null)
                        EventListener(UpdateManager.UpdateEvent.DOWNING, cur_downed_size * 100f / m_totalFilesSize);
                    startDownBuyDownloadFiles();
                }
                break;
            case DownloadFile.EventSytle.DOWNLOAD_PROGRESS:
                {
                    cur_downed_size += Convert.ToInt64(obj);

                    if (EventListener != null)
                        EventListener(UpdateManager.UpdateEvent.DOWNING, cur_downed_size * 100f / m_totalFilesSize);
                }
                break;
            // An error is only forwarded; completed_nums does not grow, so the finishing step is
            // not reached and no further file starts from this slot.
            case DownloadFile.EventSytle.DOWNLOAD_ERROR:
                {
                    if (EventListener != null)
                        EventListener(UpdateManager.UpdateEvent.DOWN_FILE_ERROR, obj);
                }
                break;
            // Completion adds no bytes, since only progress events do; it counts the file and
            // starts the next one.
            case DownloadFile.EventSytle.DOWNLOAD_COMPLETE:
                {
                    completed_nums++;

                    startDownBuyDownloadFiles();
                }
                break;
        }
    }

    //删除临时文件夹
    private void deleteTempFiles(string dir)
    {
        // Recursively deletes every .temp file under dir, including subfolders; other files are
        // kept.
        if (dir == null)
        {
            return;
        }
        string[] files = Directory.GetFiles(dir);
        foreach (string file in files)
        {
            if (file.EndsWith(".temp"))
            {
                File.Delete(file);
            }
        }

        string[] dirs = Directory.GetDirectories(dir);
        foreach (string d in dirs)
        {
            if (d != "./" && d != "../")
            {
                deleteTempFiles(d);
            }
        }
    }

    //本地版本号
    private string m_localVersion;

    //远程版本号
    private string m_remoteVersion;

    //获取本地版本信息
    public string getLocalVersion()
    {
        // Null until checkVerstion has read the local manifest.
        return m_localVersion;
    }

    //获取远程版本信息
    public string getRemoteVersion()
    {
        // Null until the server's version.manifest has been read.
        return m_remoteVersion;
    }


    /// <summary>
    /// 更新事件
    /// </summary>
    public enum UpdateEvent
    {

        /// <summary>
        /// 最新版本
        /// </summary>
        LASTEST,

        /// <summary>
        /// 不需要更新
        /// </summary>
        NOT_NEED_UPDATE,

        /// <summary>
        /// 不能找到本地的manifest文件
        /// </summary>
        LOCAL_MANIFEST_ERROR,

        /// <summary>
        /// 不能找到远程版本
        /// </summary>
        REMOTE_VERSION_ERROR,

        /// <summary>
        /// 找到新的版本
        /// </summary>
        FIND_NEW_VERSION,

        /// <summary>
        /// 不能找到服务器的manifest文件
        /// </summary>
        GET_SERVER_MANIFEST_ERROR,

        /// <summary>
        /// 正在下载更新
        /// </summary>
        DOWNING,

        /// <summary>
        /// 下载文件出错
        /// </summary>
        DOWN_FILE_ERROR,

        /// <summary>
        /// 下载完成
        /// </summary>
        COMPLETE,
    }
    //总文件大小
    private long m_totalFilesSize = 0;
    /// <summary>
    /// The parallel file and md5 lists and the DownloadFile list, kept for
    /// startDownBuyDownloadFiles once the size queries finish.
    /// </summary>
    private List<string> m_files;
    private List<string> m_filesmd5;
    private List<DownloadFile> m_dFiles;
    /// <summary>
    /// Last remote manifest passed to findNewManifest, whether downloaded or reused from the temp
    /// file.
    /// </summary>
    public JsonData remoteManifestConfig;
}
