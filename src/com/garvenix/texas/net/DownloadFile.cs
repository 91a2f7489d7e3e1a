/*
 * Downloads a URL into a directory on a background thread, resuming from the length of any
 * existing local file with an HTTP Range request. Progress is reported through a callback tagged
 * with an EventSytle. The server size comes from a HEAD request, either sent inside Download or
 * cached earlier by GetFileSize for the same URL. Close sets a flag that the copy loop checks once
 * per chunk. Callbacks run on the worker thread, not Unity's main thread.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;


namespace com.garvenix.texas.net
{
	/// <summary>
	/// 断点下载..
	/// </summary>
	public class DownloadFile
	{		
		/// <summary>
		/// Payloads: START and COMPLETE pass the URL, PROGRESS a float byte delta, ERROR a message
		/// string, and FILE_EXISTS the local length as a long.
		/// </summary>
		public enum EventSytle
		{
			//下载开始
			DOWNLOAD_START,
			//下载进度
			DOWNLOAD_PROGRESS,
			//下载错误
			DOWNLOAD_ERROR,
			//下载文件已经存在
			DOWNLOAD_FILE_EXISTS,
			//下载完成
			DOWNLOAD_COMPLETE
		}
		/// <summary> 
		/// 是否终止下载
		/// </summary>
		protected bool isStop = false;		

		/// <summary> 
		/// 下载线程
		/// </summary>
		protected Thread thread;

		/// <summary> 
		/// 服务端文件url
		/// </summary>
		protected string m_url;

		/// <summary> 
		/// 客户端下载目录
		/// </summary>
		protected string m_fileDirectory;
		
		/// <summary> 
		/// 代理
		/// </summary>
		protected string m_host;
		
		/// <summary> 
		/// 代理端口
		/// </summary>
		protected int m_port;

		/// <summary> 
		/// 服务端文件大小
		/// </summary>
		protected long fileSize = -1;

		/// <summary> 
		/// 服务端文件大小对应的url
		/// </summary>
		private string m_sizeUrl;

		/// <summary> 
		/// 构造函数，赋值下载服务端文件URL和客户端下载目录
		/// </summary>
		public DownloadFile(string url, string dir)
		{
			m_url = url;
			m_fileDirectory = dir;
		}


		/// <summary> 
		/// 构造函数，赋值下载服务端文件URL和客户端下载目录
		/// </summary>
		public DownloadFile(string url, string dir, string host, int port)
		{
			m_url = url;
			m_fileDirectory = dir;
			m_host = host;
			m_port = port;
		}

		/// <summary> 
		/// 代理设置
		/// </summary>
		public DownloadFile SetProxy(string host, int port)
		{
			m_host = host;
			m_port = port;
			return this;
		}

		/// <summary>
		/// Percent from 0 to 100, advanced only in steps of at least one point.
		/// </summary>
		public float progress{get;private set;}

		/// <summary>
		/// 下载文件，开始新线程获取文件，先比较文件大小，不存在则续传
		/// </summary>
		/// <param name="callback">回调函数处理事件，通过EventSytle反应下载状态</param>
		/// <param name="suffix">下载文件的后缀名.默认是获取下载文件原来的后缀名</param>
		public virtual void Download(string _url, String _fileDirectory, Action<EventSytle, object> callback = null, string suffix = null)
		{
			UnityEngine.Debug.Log("Download:"+_url);
			// The thread field is overwritten, so it only refers to the most recent worker.
			this.isStop = false;
			this.progress = 0;
			this.thread = new Thread(delegate()
			{
				if (!Directory.Exists(_fileDirectory))
				{
					Directory.CreateDirectory(_fileDirectory);
				}			
				string baseDir = _fileDirectory + "/";							
				// The name is the text after the last '/' plus suffix, with null adding nothing.
				// For example, "…/pack.zip" with ".tmp" becomes "pack.zip.tmp".
				string fileName = _url.Substring(_url.LastIndexOf('/') + 1) + suffix;	
				string filePath = baseDir + fileName;				
				// OpenOrCreate keeps existing bytes, and their length is the resume offset.
				FileStream fileStream = new FileStream(filePath,FileMode.OpenOrCreate, FileAccess.Write);
				long tempfileSize = fileStream.Length;
				float totalSize;
				try
				{
					// The cached size is used only if GetFileSize ran for this exact URL;
					// otherwise a HEAD request is sent.
					totalSize = (fileSize == -1 || m_sizeUrl != _url) ? GetLength(_url) : fileSize;
				}
				catch (Exception e)
				{
					fileStream.Close();
					fileStream.Dispose();
					if (callback != null)
					{
						callback(EventSytle.DOWNLOAD_ERROR, e.ToString());
					}
					return;
				}
				//本地文件不存在
				if (totalSize < 0 || tempfileSize < totalSize)
				{
					// This branch runs when the server size is unknown (-1) or the local file is
					// shorter. An equal or longer file counts as already downloaded.
					if (callback != null)
					{
						callback(EventSytle.DOWNLOAD_START, _url);		
					}					
					HttpWebRequest httpWebRequest;
					httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
					if (!string.IsNullOrEmpty(m_host)) {
						httpWebRequest.Proxy = new WebProxy(m_host,m_port);
					}
					//fileStream.Length,获得当前已下载的文件大小
					httpWebRequest.AddRange(tempfileSize);
					//编辑虚拟请求响应超时时间
					httpWebRequest.Timeout = 1000000;	
					try
					{
						HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
						//服务端未按范围返回时从头写入
						if (tempfileSize > 0 && httpWebResponse.StatusCode != HttpStatusCode.PartialContent)
						{
							// A full response to a ranged request restarts the file from zero, so
							// the body is not appended after stale bytes.
							tempfileSize = 0;
							fileStream.SetLength(0);
						}
						//已经下载的不计入，只从本地文件大小之后写入
						fileStream.Seek(tempfileSize, SeekOrigin.Begin);
						Stream splitStream = httpWebResponse.GetResponseStream();
						byte[] by = new byte[1024];
						int readSize = splitStream.Read(by, 0, by.Length);
						while (readSize > 0)
						{
							if (isStop)
							{
								break;
							}
							fileStream.Write(by, 0, readSize);
							tempfileSize += readSize;
							// Example: 5120 of 200000 bytes gives 2.56. When totalSize is -1, pr
							// is negative and no progress callbacks fire.
							float pr = tempfileSize / totalSize * 100;
							if (pr - this.progress >= 1)
							{
								if (callback != null)
								{
									// Reports the bytes received since the last report, so
									// advancing from 0 to 2.56 percent of 200000 sends 5120.
									callback(EventSytle.DOWNLOAD_PROGRESS, totalSize * (pr - this.progress) / 100);
								}
								this.progress = pr;							
							}
							// Flushing each chunk keeps the partial file accurate for a later
							// resume.
							fileStream.Flush();							
							readSize = splitStream.Read(by, 0, by.Length);
						}
						splitStream.Close();
						splitStream.Dispose();
						fileStream.Close();
						fileStream.Dispose();
						// A stopped download gets neither COMPLETE nor ERROR, and its partial file
						// is kept for resuming.
						if (callback != null && !isStop)
						{
							callback(EventSytle.DOWNLOAD_COMPLETE, _url);		
						}						
					}
					catch (Exception e)
					{
						//关闭文件流
						fileStream.Close();
						fileStream.Dispose();			
						string es = e.ToString();		
						try{
							// Deleting the partial file makes the next attempt start from zero;
							// any delete error is appended to the message.
							File.Delete(filePath); 
						}catch(Exception er){
							es += " " + er.ToString();
						}
						if (callback != null)
						{
							callback(EventSytle.DOWNLOAD_ERROR, es);		
						}						
					}
				}
				else
				{
					// Can exceed 100 when the local file is longer than the server size.
					this.progress = tempfileSize / totalSize * 100;
					//关闭文件流
					fileStream.Close();
					fileStream.Dispose();
					if (callback != null)
					{
						callback(EventSytle.DOWNLOAD_FILE_EXISTS, tempfileSize);						
					}					
				}
			});
			// A background thread does not keep the process alive on exit.
			this.thread.IsBackground = true;
			this.thread.Start();
		}
		
		/// <summary>
		/// 终止下载
		/// </summary>
		public void Close()        
		{
			// Takes effect at the next chunk read; this call does not wait for the thread.
			this.isStop = true;
		}
		
		/// <summary>
		/// 获得服务端文件大小
		/// </summary>
		protected long GetLength(string _fileUrl)
		{		
			// ContentLength is -1 when the server omits it, and request errors propagate to the
			// caller.
			HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(_fileUrl);
			httpWebRequest.Method = "HEAD";
			if (!string.IsNullOrEmpty(m_host)) {
				httpWebRequest.Proxy = new WebProxy(m_host,m_port);
			}
			using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
			{
				return httpWebResponse.ContentLength;
			}
		}
		
		/// <summary>
		/// 获取下载文件大小,开启新线程,先做从服务端获取文件大小的操作
		/// </summary>
		/// <param name="callback">获取文件大小回调函数，返回文件(url,fileSize)</param>
		public void GetFileSize(string _url, Action<string, long> callback = null)
		{
			//开启线程分离获取文件大小操作	
			this.thread = new Thread(delegate()
			{				
				// Stores the size together with its URL, so a later Download of the same URL skips
				// its HEAD request.
				fileSize = GetLength(_url);
				m_sizeUrl = _url;
				
				if (callback != null)
				{
					callback(_url, fileSize);	
				}
				
			});
			this.thread.IsBackground = true;
			this.thread.Start();
		}

		/// <summary>
		/// 下载文件，开始新线程获取文件，先比较文件大小，不存在则续传
		/// </summary>
		/// <param name="callback">回调函数处理事件，通过EventSytle反应下载状态</param>
		/// <param name="suffix">下载文件的后缀名.默认是获取下载文件原来的后缀名</param>
		public void Download(Action<EventSytle, object> callback = null, string suffix = null)
		{
			if (m_url == null || m_fileDirectory == null) {
				if (callback != null && callback != null)
				{
					callback(EventSytle.DOWNLOAD_ERROR, "this url or directory is null");		
				}
				return;
			}
			// Delegates with the constructor's URL and directory.
			Download (m_url, m_fileDirectory, callback, suffix);
		}
		
		/// <summary>
		/// 获取下载文件大小,开启新线程,先做从服务端获取文件大小的操作
		/// </summary>
		/// <param name="callback">获取文件大小回调函数，返回文件(url,fileSize)</param>
		public void GetFileSize(Action<string, long> callback = null)
		{
			GetFileSize(m_url, callback);
		}
	}
}
