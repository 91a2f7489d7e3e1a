/*
 * Wraps the game's HTTP endpoints: channel-config fetching with fallbacks, account registration,
 * password changes, phone binding, signed activity calls, action logging, asset-update checks,
 * server info, paged charge history and a few notice fetches. Most public methods build a string
 * dictionary or a URL, send it through HttpGlobal.get or HttpGlobal.post, and turn the reply into
 * what their callback expects. In most of them a null or empty reply becomes null or a failure
 * code. Channel-config requests are queued in static fields and fetched one at a time through
 * getChannelConfig and startDownChConf. Signed calls sort their keys and hash them with a fixed
 * key string, either through getSign or through the same inline scheme in getChargeList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace com.garvenix.texas.net
{
    public class NetEvent
    {
        /// <summary>
        /// The private constructor means the class is used only through its static members.
        /// </summary>
        private NetEvent()
        {

        }

        /// <summary>
        /// Pending channel-config requests, each a Hashtable with url, filename and callback
        /// entries. It is null whenever no queue run is active.
        /// </summary>
        private static List<Hashtable> chConfDownList = null;
        /// <summary>
        /// Position of the item being fetched. It advances only after the first response for that
        /// item is handled.
        /// </summary>
        private static int chConfDownIndex = 0;
        /// <summary>
        /// True from the first enqueue until startDownChConf finds the list exhausted. It stops a
        /// second run from starting while one is active.
        /// </summary>
        private static bool isStartDownConf = false;

        /// <summary>
        /// Queues one config fetch and starts the serial run if none is in progress. Items added
        /// during a run are still picked up, because the run re-checks Count at each step. callback
        /// is invoked without a null check, so it must be non-null, and filename must be non-empty
        /// for the name handling in startDownChConf.
        /// </summary>
        public static void getChannelConfig(string url, string filename, System.Action<string> callback)
        {
            Hashtable item = new Hashtable();
            item.Add("url", url);
            item.Add("filename", filename);
            item.Add("callback", callback);
            if (chConfDownList == null)
            {
                chConfDownList = new List<Hashtable>();
                chConfDownIndex = 0;
            }

            chConfDownList.Add(item);

            if (!isStartDownConf)
            {
                isStartDownConf = true;
                startDownChConf();
            }
        }

        private static void startDownChConf()
        {
            // End of the queue. Clearing all three fields lets the next getChannelConfig start a
            // fresh run.
            if (chConfDownIndex >= chConfDownList.Count)
            {
                chConfDownList = null;
                chConfDownIndex = 0;
                isStartDownConf = false;
                return;
            }

            Hashtable item = chConfDownList[chConfDownIndex];

            string url = Convert.ToString(item["url"]);
            string filename = Convert.ToString(item["filename"]);
            Action<string> callback = item["callback"] as Action<string>;

            url = url.Trim();

            if (!url.Contains(filename))
            {
                if (!url.EndsWith("/"))
                {
                    url += "/";
                }

                url += filename;
            }

            // First tries a channel-specific file. Every occurrence of filename in the URL is
            // replaced by PublishConfig.CHANNEL followed by filename with its first letter
            // uppercased, so channel "abc" turns "game.json" into "abcGame.json".
            HttpGlobal.get(url.Replace(filename, PublishConfig.CHANNEL + filename.Substring(0, 1).ToUpper() + filename.Substring(1, filename.Length - 1)), (string res) =>
            {

                // An empty reply triggers fallbacks. On mobile it tries a phone-prefixed name
                // built the same way and then the plain URL. Elsewhere it goes straight to the
                // plain URL. The last fallback's reply goes to callback unchecked, even when it is
                // null.
                if (res == null || res == string.Empty)
                {
                    if (PublishConfig.bMobilePlatform == true)
                    {
                        HttpGlobal.get(url.Replace(filename, "Garvenix_Phone" + filename.Substring(0, 1).ToUpper() + filename.Substring(1, filename.Length - 1)), (string nres) =>
                        {
                            if (nres == null || nres == string.Empty)
                            {
                                HttpGlobal.get(url, (string nres1) =>
                                {
                                    callback(nres1);
                                });
                            }
                            else
                            {
                                callback(nres);
                            }
                        });
                    }
                    else
                    {
                        HttpGlobal.get(url, (string nres) =>
                        {
                            callback(nres);
                        });
                    }
                }
                else
                {
                    try
                    {
                        // A reply counts as valid only if LitJson parses it to a non-null value.
                        // Otherwise, or if parsing throws, the plain URL is fetched and its reply
                        // is passed on.
                        JsonData jData = JsonMapper.ToObject(res);

                        if (jData != null)
                        {
                            callback(res);
                        }
                        else
                        {
                            HttpGlobal.get(url, (string nres) =>
                            {
                                callback(nres);
                            });
                        }

                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        HttpGlobal.get(url, (string nres) =>
                        {
                            callback(nres);
                        });
                    }
                }
                // The next queued item starts as soon as this first response is handled, without
                // waiting for any fallback request above. So callbacks for different items can
                // arrive out of queue order.
                chConfDownIndex++;
                startDownChConf();
            });
        }

        /// <summary>
        /// Posts a device-type request to BASEURL/reg with the device ID AES-encrypted. It passes
        /// on the string found at data.password in the JSON reply. An empty reply, or any parse or
        /// lookup failure, yields null. The c field uses the channel argument, while the log line
        /// prints PublishConfig.CHANNEL.
        /// </summary>
        public static void getTouristPassword(string account, string device, string channel, System.Action<string> cb)
        {
            UnityEngine.Debug.Log("account0:" + account);
            UnityEngine.Debug.Log("device0:" + device);
            Dictionary<string, string> data = new Dictionary<string, string>();

            string Endevice = Util.AESEncrypt(device, "<AES_KEY>", "<AES_IV>");

            data.Add("a", account);
            data.Add("r", Endevice);
            data.Add("c", channel);
            data.Add("t", "device");

            UnityEngine.Debug.Log("account:" + account);
            UnityEngine.Debug.Log("EnDeviceID:" + Endevice);
            UnityEngine.Debug.Log("CHANNEL:" + PublishConfig.CHANNEL);

            HttpGlobal.post(PConfigs.BASEURL + "/reg", data, (string res) =>
            {
                UnityEngine.Debug.Log("getTouristPassword:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    try
                    {
                        JsonData root = JsonMapper.ToObject(res);
                        JsonData dataObj = root["data"];

                        string token = (string)dataObj["password"];

                        cb(token);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        cb(null);
                    }
                }
            });
        }

        /// <summary>
        /// Posts a mobile registration to BASEURL/reg. The account key is the MD5 of "mobile|" +
        /// phone + PConfigs.openid_salt, so phone "123" hashes "mobile|123" followed by the salt.
        /// changePassword, bindPhone and bindOrRestoreAccount derive the key the same way, so a
        /// phone maps to the same key in all four.
        /// </summary>
        public static void registerAccount(string phone, string password, string sms, System.Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            string Enphone = Util.AESEncrypt(phone, "<AES_KEY>", "<AES_IV>");
            string account = "mobile" + "|" + phone + PConfigs.openid_salt;
            account = Util.EncodeMd5(account);

            data.Add("a", account);
            data.Add("r", Enphone);
            data.Add("c", PublishConfig.CHANNEL);
            data.Add("p", password);
            data.Add("s", sms);
            data.Add("t", "mobile");
            UnityEngine.Debug.Log("account:" + account);
            UnityEngine.Debug.Log("EnDeviceID:" + Enphone);
            HttpGlobal.post(PConfigs.BASEURL + "/reg", data, (string res) =>
            {
                UnityEngine.Debug.Log("registerAccount:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    // The try guards only cb itself. If cb throws, the error is logged and cb is
                    // called again with null.
                    try
                    {
                        cb(res);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        cb(null);
                    }
                }
            });
        }

        /// <summary>
        /// Posts the phone number and the b flag (default 1) to BASEURL/forgot. The reply goes to
        /// cb without any check, so cb must handle null or empty itself.
        /// </summary>
        public static void getSMS(string phone, System.Action<string> cb, int b = 1)
        {
            UnityEngine.Debug.Log("getSMS:" + phone + " b:" + b);

            Dictionary<string, string> data = new Dictionary<string, string>();

            data.Add("m", phone);
            data.Add("b", b.ToString());

            HttpGlobal.post(PConfigs.BASEURL + "/forgot", data, (string res) =>
            {
                UnityEngine.Debug.Log("getSMS:" + res + " b:" + b);

                cb(res);
            });
        }

        /// <summary>
        /// Posts to BASEURL/changePass with the derived account key. Unlike registerAccount, it
        /// sends the phone number in the m field without encryption. Empty replies become null,
        /// with the same cb guard as registerAccount.
        /// </summary>
        public static void changePassword(string phone, string password, string sms, System.Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            string account = "mobile" + "|" + phone + PConfigs.openid_salt;
            account = Util.EncodeMd5(account);

            data.Add("a", account);
            data.Add("m", phone);
            data.Add("p", password);
            data.Add("s", sms);
            data.Add("t", "mobile");

            UnityEngine.Debug.Log("account:" + account);
            HttpGlobal.post(PConfigs.BASEURL + "/changePass", data, (string res) =>
            {
                UnityEngine.Debug.Log("registerAccount:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    try
                    {
                        cb(res);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        cb(null);
                    }
                }
            });
        }

        /// <summary>
        /// Posts to BASEURL/bindUser. na and nr carry the phone-derived account key and the
        /// encrypted phone, np the password, and oa and op the oldAcc and oldpassword arguments.
        /// Empty replies become null, and anything else goes to cb unparsed.
        /// </summary>
        public static void bindPhone(string phone, string password, string oldAcc, string oldpassword, string sms, System.Action<string> cb)
        {

            Dictionary<string, string> data = new Dictionary<string, string>();

            string Enphone = Util.AESEncrypt(phone, "<AES_KEY>", "<AES_IV>");
            string account = "mobile" + "|" + phone + PConfigs.openid_salt;
            account = Util.EncodeMd5(account);

            data.Add("na", account);
            data.Add("nr", Enphone);
            data.Add("np", password);
            data.Add("oa", oldAcc);
            data.Add("op", oldpassword);
            data.Add("s", sms);
            data.Add("c", PublishConfig.CHANNEL);

            HttpGlobal.post(PConfigs.BASEURL + "/bindUser", data, (string res) =>
            {
                UnityEngine.Debug.Log("registerAccount:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    cb(res);
                }
            });
        }

        /// <summary>
        /// isBind picks both the endpoint and the a flag: true posts to BASEURL/bindUser with
        /// a="1", and false posts to BASEURL/regUser with a="0". Unlike bindPhone, no password
        /// field is sent. cb is optional and is skipped when null.
        /// </summary>
        public static void bindOrRestoreAccount(string phone, bool isBind, string oldAcc = "", string oldpassword = "", string sms = "", System.Action<string> cb = null)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            string Enphone = Util.AESEncrypt(phone, "<AES_KEY>", "<AES_IV>");
            string account = "mobile" + "|" + phone + PConfigs.openid_salt;
            account = Util.EncodeMd5(account);

            data.Add("na", account);
            data.Add("nr", Enphone);
            data.Add("oa", oldAcc);
            data.Add("op", oldpassword);
            data.Add("s", sms);
            data.Add("c", PublishConfig.CHANNEL);
            data.Add("a", isBind ? "1" : "0");

            string urlSuffix = isBind ? "bindUser" : "regUser";

            HttpGlobal.post(PConfigs.BASEURL + "/" + urlSuffix, data, (string res) =>
            {
                UnityEngine.Debug.Log("BindOrRestore Account:" + res);

                if (res == null || res == string.Empty)
                {
                    if (cb != null)
                    {
                        cb(null);
                    }
                }
                else
                {
                    if (cb != null)
                    {
                        cb(res);
                    }
                }
            });
        }
        /// <summary>
        /// Key string that the two activity calls pass to getSign.
        /// </summary>
        private static string op_aip_secret = "<OP_API_SECRET>";

        // 对传输数据排序并参加签名
        private static string getSign(Dictionary<string, string> dic, string secret)
        {
            // The signature is the MD5 of the key string followed directly by the sorted key=value
            // pairs joined with '&', with values unencoded. For example, m=x and ts=5 give MD5(key
            // + "m=x&ts=5"). An empty dictionary hashes the key alone. Sort uses the default
            // culture-sensitive comparer. The sign field is added after this runs, so it is never
            // part of its own input.
            List<string> sortList = new List<string>(dic.Keys);
            sortList.Sort();
            string sign = secret;
            foreach (string item in sortList)
            {
                // The first pair is recognised by sign still equalling the untouched key string,
                // which keeps '&' off it.
                if (sign != secret)
                {
                    sign += "&" + item + "=" + dic[item];
                }
                else
                {
                    sign += item + "=" + dic[item];
                }

            }
            return Util.EncodeMd5(sign);
        }

        /// <summary>
        /// Signed call to OPAPIURL with m, uuid and ts. The reply is passed on, with empty turned
        /// into null. cb has no null check.
        /// </summary>
        public static void getActivityExtInfo(string uuid, long time, System.Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();


            data.Add("m", "getTexasEventDetail");
            data.Add("uuid", uuid);
            data.Add("ts", time.ToString());
            string sign = getSign(data, op_aip_secret);
            data.Add("sign", sign);
            Util.PrintJson(data);
            HttpGlobal.post(PConfigs.OPAPIURL, data, (string res) =>
            {

                UnityEngine.Debug.Log("getActivityExtInfo:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    cb(res);
                }

            });
            return;
        }
        /// <summary>
        /// Same signing and reply handling as getActivityExtInfo. type and order are added before
        /// the signature, so it covers both.
        /// </summary>
        public static void getActivityExtGift(string uuid, long time, string type, int order, System.Action<string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();


            data.Add("m", "texasRecieveAward");
            data.Add("uuid", uuid);
            data.Add("ts", time.ToString());
            data.Add("type", type);
            data.Add("order", order.ToString());
            string sign = getSign(data, op_aip_secret);
            data.Add("sign", sign);
            Util.PrintJson(data);
            HttpGlobal.post(PConfigs.OPAPIURL, data, (string res) =>
            {
                UnityEngine.Debug.Log("getActivityExtGift:" + res);
                if (res == null || res == string.Empty)
                {
                    cb(null);
                }
                else
                {
                    cb(res);
                }
            });
            return;
        }
        /// <summary>
        /// Fire-and-forget action log to LOGCATURL. The empty callback discards the reply, so
        /// failures are not reported.
        /// </summary>
        public static void sendLogcat(string coolNum, string coins, string bean, string bonus, string battleCoins, string vipExp, string vipExpire, string where = "", string action = "")
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("gameID", PublishConfig.GAMEID.ToString());
            data.Add("type", "game");
            data.Add("subtype", "action");
            data.Add("uuid", coolNum);
            data.Add("coins", coins);
            data.Add("bean", bean);
            data.Add("bonus", bonus);
            data.Add("battleCoins", battleCoins);
            data.Add("vipExp", vipExp);
            data.Add("vipExpire", vipExpire);
            data.Add("where", where);
            data.Add("action", action);

            HttpGlobal.post(PConfigs.LOGCATURL, data, (string res) =>
            {
            });
        }
        public static void checkAssetsUpdate(string localVersion, System.Action<bool, int, int> cb)
        {
            string url = PConfigs.CHECKASSERTSUPDATEURL;

            if (!url.EndsWith("/"))
            {
                url += "/";
            }

            if (!url.StartsWith("http://"))
            {
                url = "http://" + url;
            }

            url += string.Format("?gameid={0}&channel={1}&version={2}", PublishConfig.GAMEID, PublishConfig.CHANNEL, localVersion);

            UnityEngine.Debug.Log("checkAssetsUpdate:" + url);

            HttpGlobal.get(url, (string res) =>
            {
                UnityEngine.Debug.Log("CHECKASSERTSUPDATEURL:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(false, -2, -1);
                }
                else
                {

                    try
                    {
                        JsonData jResult = JsonMapper.ToObject(res);

                        // LitJson's explicit casts throw if a field is missing or holds another
                        // JSON type, and that lands in the catch.
                        bool UpdateFlag = (bool)jResult["updateFlag"];
                        int UpdateModel = (int)jResult["updateModel"];
                        int CancelModel = (int)jResult["cancelModel"];

                        cb(UpdateFlag, UpdateModel, CancelModel);

                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        cb(false, -1, -1);
                    }
                }
            });
        }

        /// <summary>
        /// Posts game ID, channel and client version to SERVERINFOURL. Success means the reply's
        /// code is 0, so a missing code leaves ret at -1 and counts as failure. msg starts as a
        /// fixed error text that the reply's msg replaces, and cb receives (success, msg).
        /// </summary>
        public static void getServerInfo(System.Action<bool, string> cb)
        {
            Dictionary<string, string> data = new Dictionary<string, string>();

            data.Add("gameid", PublishConfig.GAMEID.ToString());
            data.Add("channel", PublishConfig.CHANNEL);
            data.Add("version", PConfigs.getInstance().version);

            UnityEngine.Debug.Log("getServerInfo args:");
            UnityEngine.Debug.Log("\tgameid:"+data["gameid"]);
            UnityEngine.Debug.Log("\tchannel:" + data["channel"]);
            UnityEngine.Debug.Log("\tversion:" + data["version"]);
            HttpGlobal.post(PConfigs.SERVERINFOURL, data, (string res) =>
            {
                UnityEngine.Debug.Log("getServerInfo:" + res);

                if (res == null || res == string.Empty)
                {
                    cb(false, "网络异常请稍后再试!\n<i><color='#969696'>点击确认键，退出游戏</color></i>");
                }
                else
                {
                    try
                    {
                        JsonData jResult = JsonMapper.ToObject(res);

                        int ret = -1;
                        string msg = "服务器数据异常，不能登录\n<i><color='#969696'>点击确认键，退出游戏</color></i>";

                        ICollection<string> keys = jResult.Keys;

                        if (keys.Contains("code"))
                        {
                            ret = (int)jResult["code"];
                        }

                        if (keys.Contains("msg"))
                        {
                            msg = (string)jResult["msg"];
                        }

                        // data goes to PConfigs before the code is checked, so it is applied even
                        // when code is nonzero.
                        if (keys.Contains("data"))
                        {
                            JsonData jData = jResult["data"];

                            PConfigs.getInstance().onGetServerInfo(jData);
                        }

                        cb(ret == 0, msg);

                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.Log(e.ToString());

                        // An unparsable reply or a wrong-typed field gets the same fixed text as
                        // the default msg.
                        cb(false, "服务器数据异常，不能登录\n<i><color='#969696'>点击确认键，退出游戏</color></i>");
                    }
                }
            });
        }
        /// <summary>
        /// Fetches charge records page by page and joins them into jData. It recurses with the next
        /// page until the last page is reached or 40 or more records are collected. Callers start
        /// with the defaults: page 1 and jData null.
        /// </summary>
        public static void getChargeList(System.Action<JsonData> cb, int curPage = 1, JsonData jData = null)
        {
            UnityEngine.Debug.Log("getChargeList:" + curPage);
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("m", "getUserInfo");
            data.Add("gameid", PublishConfig.GAMEID.ToString());
            data.Add("uuid", DataGlobal.player.coolNum.ToString());
            data.Add("page", curPage.ToString());
            long time = Util.getUtcTime();
            data.Add("ts", time.ToString());
            // Same signature scheme as getSign: the key string, then the sorted key=value pairs
            // joined by '&', hashed with MD5. sign is added afterwards, so it is not signed
            // itself.
            string sign = "<OP_API_SECRET>";
            IEnumerator keyIE = getDicSortKey(data);
            // True only before the first pair, which therefore gets no leading '&'.
            bool index = true;
            while (keyIE.MoveNext())
            {
                string key = keyIE.Current as string;
                sign += (index ? string.Empty : "&") + key + "=" + data[key];

                if (index)
                {
                    index = false;
                }
            }
            sign = Util.EncodeMd5(sign);
            data.Add("sign", sign);
            HttpGlobal.post(PConfigs.CHARGELISTURL, data, (string res) =>
            {
                UnityEngine.Debug.Log("getChargeList res:" + res);
                try
                {
                    JsonData root = JsonMapper.ToObject(res);

                    // A null or unparsable reply, or a missing or wrong-typed field, throws into
                    // the catch. The catch hands cb whatever earlier pages gathered.
                    int ret = (int)root["ret"];
                    string msg = (string)root["msg"];
                    // A nonzero ret only logs msg, and cb is not called on this path.
                    if (ret != 0)
                    {
                        UnityEngine.Debug.Log(msg);
                    }
                    else
                    {
                        JsonData tData = root["data"];
                        if (tData.IsArray)
                        {
                            // On the first page the reply's own array becomes the accumulator, and
                            // later pages are added into it.
                            if (jData == null)
                            {
                                jData = tData;
                            }
                            else
                            {
                                for (int i = 0; i < tData.Count; i++)
                                {
                                    jData.Add(tData[i]);
                                }
                            }
                            JsonData pData = root["page"];
                            if (pData.IsObject)
                            {
                                int current = (int)pData["current"];
                                int total = (int)pData["total"];
                                // For example, with 20 records per page and total 5, page 1 gives
                                // 20 and page 2 makes 40, where the check stops. With 15 per page,
                                // 45 records come back, because the cap is tested before each
                                // fetch and nothing is trimmed afterwards.
                                if (current < total && jData.Count < 40)
                                {
                                    getChargeList(cb, ++current, jData);
                                }
                                else
                                {
                                    if (jData != null)
                                    {
                                        Util.PrintJson(jData);
                                    }
                                    if (cb != null)
                                    {
                                        cb(jData);
                                    }
                                }
                            }
                            else
                            {
                                if (cb != null)
                                {
                                    cb(jData);
                                }
                            }
                        }
                        else
                        {
                            // When data is not an array, cb gets what earlier pages gathered, or
                            // null on the first page.
                            if (cb != null)
                            {
                                cb(jData);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log(e.ToString());
                    if (cb != null)
                    {
                        cb(jData);
                    }
                }
            });
        }
        /// <summary>
        /// Yields the dictionary's keys in sorted order from a list copied on the first MoveNext. A
        /// null or empty dictionary yields nothing.
        /// </summary>
        public static IEnumerator getDicSortKey(Dictionary<string, string> d)
        {
            if (d == null || d.Count == 0)
            {
                yield break;
            }
            List<string> ks = new List<string>(d.Keys);
            ks.Sort();
            foreach (string k in ks)
            {
                yield return k;
            }
        }

        /// <summary>
        /// GETs PAYMODELURL/gameId/channel, so "h/pay" with 7 and "c" gives "h/pay/7/c". cb is
        /// called only for a non-empty reply, so on failure it is never called.
        /// </summary>
        public static void getPayBackModel(int gameId, string channel, System.Action<string> cb)
        {
            string url = PConfigs.PAYMODELURL;

            if (!url.EndsWith("/"))
            {
                url += "/";
            }
            url += "" + gameId + "" + "/" + channel;
            HttpGlobal.get(url, (string res) =>
            {
                UnityEngine.Debug.Log("getPayBackModel:" + res);
                if (!string.IsNullOrEmpty(res))
                {
                    if (cb != null)
                    {
                        cb(res);
                    }
                }
            });
        }

        /// <summary>
        /// Fetches the text at HAPPY2NOTIFYURL. As in getPayBackModel, cb fires only for a
        /// non-empty reply.
        /// </summary>
        public static void getHappy2Notify(System.Action<string> cb)
        {
            string url = PConfigs.HAPPY2NOTIFYURL;
            HttpGlobal.get(url, (string res) =>
            {
                if (!string.IsNullOrEmpty(res))
                {
                    if (cb != null)
                    {
                        cb(res);
                    }
                }
            });
        }

        /// <summary>
        /// Same as getHappy2Notify, but for HAPPY2JACKPOINTURL.
        /// </summary>
        public static void getHapy2JKNotify(System.Action<string> cb)
        {
            string url = PConfigs.HAPPY2JACKPOINTURL;
            HttpGlobal.get(url, (string res) =>
            {
                if (!string.IsNullOrEmpty(res))
                {
                    if (cb != null)
                    {
                        cb(res);
                    }
                }
            });
        }
    }

}
