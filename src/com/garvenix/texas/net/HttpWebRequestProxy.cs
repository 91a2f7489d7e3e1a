/*
 * Runs HTTP GET requests, form-encoded POST requests and file downloads, each on its own new
 * background thread so the caller never blocks. Any of them can be routed through a proxy given by
 * host and port. Every request copies its timeout from the shared static Timeout field when the
 * request is built. Text replies are decoded as UTF-8 and handed to the caller's callback on that
 * worker thread. Failures are logged and reported as a null string or, for downloads, as false.
 * Downloads take the target file name from the last URL segment through getSavePath before any
 * network call.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;

namespace com.garvenix.texas.net
{
    public class HttpWebRequestProxy
    {
        public HttpWebRequestProxy()
        {

        }
        /// <summary>
        /// In milliseconds, as HttpWebRequest.Timeout expects, so 1000000 allows about 1000 seconds
        /// (roughly 16.7 minutes) before GetResponse gives up. The field is static and writable, so
        /// a change affects only requests created afterwards, in every method of this class.
        /// </summary>
        public static int Timeout = 1000000;

        private static string getSavePath(string url, string saveDir)
        {
            string name = url.Substring(url.LastIndexOf('/') + 1);
            // The backslash is tested on its own because it is not in the invalid-character list
            // on every platform, yet on Windows it still separates path parts.
            if (name.Length == 0 || name == "." || name == ".." || name.IndexOf('\\') >= 0
                || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || Path.IsPathRooted(name))
            {
                throw new ArgumentException("invalid file name: " + name);
            }
            return saveDir + "/" + name;
        }
        /// <summary>
        /// Issues a GET on a new background thread and calls cb with the body, or with null when
        /// anything throws. If cb itself throws while handling the body, that exception is caught
        /// here as well, and cb is then called a second time with null.
        /// </summary>
        public static void get(string url, Action<string> cb)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Timeout = Timeout;
                    request.Method = "GET";

                    // GetResponse throws WebException for connection failures, timeouts and
                    // non-success status codes, and each of these ends in cb(null) below.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The body is always decoded as UTF-8, whatever charset the response
                        // headers declare.
                        using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            string res = reader.ReadToEnd();

                            UnityEngine.Debug.Log("get:" + res);



                            if (cb != null)
                            {
                                cb(res);
                            }

                            // Returning here skips the cb(null) after the catch blocks, so only
                            // failure paths reach it.
                            return;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy get WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy get Exception :" + url + " " + e.Message);
                }

                // Reached only after an exception, so callers treat null as failure. cb runs on
                // this worker thread, not on the caller's.
                if (cb != null)
                {
                    cb(null);
                }
            }));
            // A background thread does not keep the process alive, so a pending request is dropped
            // when the application exits.
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Same flow as get, but the request is routed through a WebProxy. The parameter named post
        /// is passed as the proxy's port.
        /// </summary>
        public static void getWithProxy(string url, Action<string> cb, string host, int post)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Proxy = new WebProxy(host, post);

                    request.Timeout = Timeout;
                    request.Method = "GET";

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            string res = reader.ReadToEnd();

                            UnityEngine.Debug.Log("HttpWebRequestProxy getWithProxy:" + res);

                            if (cb != null)
                            {
                                cb(res);
                            }

                            return;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy getWithProxy WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy getWithProxy Exception :" + url + " " + e.Message);
                }

                if (cb != null)
                {
                    cb(null);
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Sends data as an application/x-www-form-urlencoded body on a background thread. The
        /// result and failure rules are the same as for get.
        /// </summary>
        public static void post(string url, System.Collections.Generic.Dictionary<string, string> data, Action<string> cb)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Timeout = Timeout;
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";

                    // Stays null when data is null or empty, which tells the code below to write
                    // no body and set no ContentLength.
                    string postDataStr = null;

                    if (data != null)
                    {
                        foreach (System.Collections.Generic.KeyValuePair<string, string> item in data)
                        {
                            // Switching from null to empty on the first pair keeps a leading '&'
                            // off the string.
                            if (postDataStr != null)
                            {
                                postDataStr += "&";
                            }
                            else
                            {
                                postDataStr = string.Empty;
                            }

                            // Only values are URL-encoded, while keys go in verbatim. For example,
                            // {a:"1", b:"x y"} gives "a=1&b=x+y", in the dictionary's enumeration
                            // order.
                            postDataStr += (item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }
                    }

                    if (postDataStr != null)
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(postDataStr);

                        // ContentLength must be the UTF-8 byte count and must be set before
                        // GetRequestStream. Keys are not encoded, so a non-ASCII key character
                        // makes the byte count larger than the char count.
                        request.ContentLength = bytes.Length;

                        request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    }

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            string res = reader.ReadToEnd();

                            UnityEngine.Debug.Log("HttpWebRequest post:" + res);

                            if (cb != null)
                            {
                                cb(res);
                            }

                            return;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy post WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy post Exception :" + url + " " + e.Message);
                }

                if (cb != null)
                {
                    cb(null);
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Identical to post, except the request goes through a WebProxy built from host and the
        /// port value in the post parameter.
        /// </summary>
        public static void postWithProxy(string url, System.Collections.Generic.Dictionary<string, string> data, Action<string> cb, string host, int post)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Proxy = new WebProxy(host, post);

                    request.Timeout = Timeout;
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";

                    string postDataStr = null;

                    if (data != null)
                    {
                        foreach (System.Collections.Generic.KeyValuePair<string, string> item in data)
                        {
                            if (postDataStr != null)
                            {
                                postDataStr += "&";
                            }
                            else
                            {
                                postDataStr = string.Empty;
                            }

                            postDataStr += (item.Key + "=" + WebUtility.UrlEncode(item.Value));
                        }
                    }

                    if (postDataStr != null)
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes(postDataStr);

                        request.ContentLength = bytes.Length;

                        request.GetRequestStream().Write(bytes, 0, bytes.Length);
                    }

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            string res = reader.ReadToEnd();

                            UnityEngine.Debug.Log("HttpWebRequest postWithProxy:" + res);

                            if (cb != null)
                            {
                                cb(res);
                            }

                            return;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy postWithProxy WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy postWithProxy Exception :" + url + " " + e.Message);
                }

                if (cb != null)
                {
                    cb(null);
                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Downloads url through a proxy into saveDir on a background thread. It reports true only
        /// once the file has been fully written. Every failure reports false, including a file name
        /// that getSavePath rejects.
        /// </summary>
        public static void downWithProxy(string url, string saveDir, string host, int post, Action<bool> cb = null)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                bool result = false;
                try
                {
                    string filepath = "";
                    // Resolved before any request is made, so a bad name fails with no network
                    // traffic.
                    filepath = getSavePath(url, saveDir);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                    request.Proxy = new WebProxy(host, post);

                    request.Timeout = Timeout;
                    request.Method = "GET";

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    // ContentLength is -1 when the server sends no length, for example in a
                    // chunked reply, and that selects readToEnd below. Otherwise exactly that many
                    // bytes are requested.
                    int length = (int)response.ContentLength;
                    using (Stream stream = response.GetResponseStream())
                    {
                        // The encoding given to BinaryReader plays no part in ReadBytes, which
                        // returns raw bytes. ReadBytes returns fewer bytes than asked if the
                        // stream ends early, and those bytes are written as they are.
                        using (BinaryReader reader = new BinaryReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            byte[] res = length < 0 ? readToEnd(stream) : reader.ReadBytes(length);
                            // WriteAllBytes creates the file or overwrites an existing one.
                            File.WriteAllBytes(filepath, res);
                            result = true;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy downWithProxy WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy downWithProxy Exception :" + url + " " + e.Message);
                }
                finally
                {
                    // Placed in finally, so cb runs on every path, and result is still false
                    // unless the write completed.
                    if (cb != null)
                    {
                        cb(result);
                    }

                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Buffers the whole remaining stream in memory, for replies whose length is unknown.
        /// </summary>
        private static byte[] readToEnd(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }

        /// <summary>
        /// Same as downWithProxy, but with no proxy.
        /// </summary>
        public static void down(string url, string saveDir, Action<bool> cb = null)
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                bool result = false;
                try
                {
                    string filepath = "";
                    filepath = getSavePath(url, saveDir);
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);

                    request.Timeout = Timeout;
                    request.Method = "GET";

                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                    int length = (int)response.ContentLength;
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (BinaryReader reader = new BinaryReader(stream, Encoding.GetEncoding("utf-8")))
                        {
                            byte[] res = length < 0 ? readToEnd(stream) : reader.ReadBytes(length);
                            File.WriteAllBytes(filepath, res);
                            result = true;
                        }
                    }
                }
                catch (WebException we)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy down WebException :" + url + " " + we.Message);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("on HttpWebRequestProxy down Exception :" + url + " " + e.Message);
                }
                finally
                {
                    if (cb != null)
                    {
                        cb(result);
                    }

                }
            }));
            thread.IsBackground = true;
            thread.Start();
        }
    }
}
