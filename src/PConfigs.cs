/*
 * Holds the client's server endpoints and its downloaded JSON game settings in one lazily created
 * shared instance. Endpoint properties are rebuilt on every read from the dev-mode flag or the
 * current socket host. onAppStart starts one download per settings file through
 * NetEvent.getChannelConfig. Each callback parses the text, queues any image links found in it,
 * and stores the result in a private field that the getters return. A failed or empty download
 * usually leaves that field null, so checkConfigs can request it again; version strings, the
 * socket address and the pay fallback mode also live here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;
public class PConfigs
{
	/// <summary>
	/// Private so the only instance comes from getInstance.
	/// </summary>
	private PConfigs ()
	{
	}
	public static string CHARGEURL = "http://api.texas-games.example/charge.php";
	public static string LOGCATURL = "http://api.texas-games.example/logcat.php";
	/// <summary>
	/// SOCKET_IP and SOCKET_PORT can change at run time through onGetServerInfo. CDKEYURL and
	/// BASEURL read SOCKET_IP on each access, so they follow that change.
	/// </summary>
	public static string SOCKET_IP = "texas-server.texas-games.example";
	public static int SOCKET_PORT = 8206;
	public static string CHARGELISTURL ="http://op.texas-games.example/api.php";

	/// <summary>
	/// While this is null, BASEURL falls back to the socket host on port 8200.
	/// </summary>
	private static string REGISTERURL;
	
	/// <summary>
	/// Picks the dev or live settings root from PublishConfig.IsDevMode at every read, so all the
	/// file URLs below switch with the flag.
	/// </summary>
	private static string BASECONFIGURL {
		get{ return PublishConfig.IsDevMode?"http://dev-texas-server.texas-games.example/config":"http://texas-server.texas-games.example/config";}
	}

	public static string VIPCONFIGURL {
		// A slash is added only when the root lacks one, so the file name is joined by exactly one
		// separator. Both roots here end without a slash, so the second branch is taken. Every
		// settings-file property below uses the same pattern.
		get{return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"VipConfig.json":BASECONFIGURL+"/VipConfig.json";}
	}
	public static string BONUSCONFIGURL {
		get{return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"BonusConfig.json":BASECONFIGURL+"/BonusConfig.json";}
	}
	public static string ITEMSCONFIGURL {
		get{return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"items.json":BASECONFIGURL+"/items.json";}
	}
	public static string ADVERTISEMENTS {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"advertisements.json":BASECONFIGURL+"/advertisements.json";}
	}
	public static string CHECKINCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"CheckInConfig.json":BASECONFIGURL+"/CheckInConfig.json";}
	}
	public static string LOTTERYCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"LotteryConfig.json":BASECONFIGURL+"/LotteryConfig.json";}
	}
	public static string MALLCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"MallConfig.json":BASECONFIGURL+"/MallConfig.json";}
	}
	public static string PARTYCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"PartyConfig.json":BASECONFIGURL+"/PartyConfig.json";}
	}  
	public static string QUICKPAYCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"QuickPayConfig.json":BASECONFIGURL+"/QuickPayConfig.json";}
	}
	public static string  ROOTTIPSCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"RootTipsConfig.json":BASECONFIGURL+"/RootTipsConfig.json";}
	}
	public static string  NOTIFYCONFIG {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"NotifyConfig.json":BASECONFIGURL+"/NotifyConfig.json";}
	}
	public static string  GUIDEJUMP {
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"GuideJump.json":BASECONFIGURL+"/GuideJump.json";}
	}
	public static string CDKEYURL{
		// Built from SOCKET_IP at read time with the fixed port 8208.
		get{ return "http://"+SOCKET_IP+":8208";}
	}
	public static string OPAPIURL{
		get{ return PublishConfig.IsDevMode?"http://operation.texas-games.example/api.php":"http://op.texas-games.example/api.php";}
	}
	public static string CHECKASSERTSUPDATEURL {
        get{ return PublishConfig.IsDevMode?"http://dev-hot-chkver.texas-games.example":"http://hot-chkver.texas-games.example";}
    }
	public static string ASSERTSUPDATEURL {
        get{ return PublishConfig.IsDevMode?"http://hot-update3.texas-games.example/texas/v1/":"http://hot-update.texas-games.example/texas/v1/";}
    }

    public static string BASEURL
    {
        get{ return REGISTERURL==null? ("http://"+SOCKET_IP+":8200"):REGISTERURL;}
    }
	public static string SERVERINFOURL {
		get{ return PublishConfig.IsDevMode?"http://operation.texas-games.example/login/serverStatus":"http://op.texas-games.example/login/serverStatus";}
	}
	public static string PAYMODELURL {
		get{ return PublishConfig.IsDevMode?"http://operation.texas-games.example/login/gameconfig":"http://op.texas-games.example/login/gameconfig";}
	}
    public static string HAPPY2NOTIFYURL{
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"Happy2NotifyConfig.json":BASECONFIGURL+"/Happy2NotifyConfig.json";}
	}
    public static string HAPPY2JACKPOINTURL{
		get { return BASECONFIGURL.EndsWith("/")?BASECONFIGURL+"Happy2JKConfig.json":BASECONFIGURL+"/Happy2JKConfig.json";}
	}

    private static PConfigs m_PConfigs;

    public String version = "1.0.0";
	public String extVersion = "2016012001";

	/// <summary>
	/// Starts ten downloads, then seeds the id-to-icon and id-to-name maps with built-in currency
	/// ids. Dictionary.Add throws on a key that is already present, and downItemsConfig skips ids
	/// the icon map already holds. downRootTipsConfig is not started here because it needs the
	/// current time.
	/// </summary>
	public void onAppStart(){
		downCheckInConfig();
		downVipConfig();
		downItemsConfig();
		downBonusConfig();
		downAdvConfig();
		downLotteryConfig();
		downMallConfig();
		downPartyConfig();
		downQuickPayConfig();
        downGuideJumpConfig();
		//前期图标
		_itemIdToSpriteFile.Add("coins", "common/icon/coins");
		_itemIdToSpriteFile.Add("bean", "common/icon/bean");
		_itemIdToSpriteFile.Add("bonus", "common/icon/bonus");
		_itemIdToSpriteFile.Add("gold", "common/icon/gold");
		_itemIdToSpriteFile.Add("battleCoins","common/icon/battleCoins");
        //二期图标
		_itemIdToSpriteFile.Add("coins2", "common/icon/coins2");
		_itemIdToSpriteFile.Add("bean2", "common/icon/bean2");
		_itemIdToSpriteFile.Add("bonus2", "common/icon/bonus2");
		_itemIdToSpriteFile.Add("battleCoins2","common/icon/battleCoins2");
        //ante之会
        _itemIdToSpriteFile.Add("happy_credits", "common/icon/happy_credits");

		// Only the first-phase ids and happy_credits get a display name; the "2" icon ids have an
		// icon entry but no name.
		_itemIdToItemName.Add("coins","金币");
		_itemIdToItemName.Add("bean","欢乐豆");
		_itemIdToItemName.Add("bonus","常客点数");
		_itemIdToItemName.Add("gold","钻石");
		_itemIdToItemName.Add("battleCoins","竞技点数");
        _itemIdToItemName.Add("happy_credits","欢乐分");

	}

	public void downVipConfig(){			
		// The callback gets the raw response text. Any parse or cast error is logged and resets
		// _vipConfig to null, which lets checkConfigs request the file again.
		NetEvent.getChannelConfig(VIPCONFIGURL,"VipConfig.json",delegate(string res) {
			try{				
				_vipConfig = JsonMapper.ToObject(res);				
				JsonData vip_exp = _vipConfig["vip_exp"];
				// One int per vip_exp entry; each entry must be an int or the cast throws. If
				// vip_exp is not an array, _vipExpConfig keeps its previous value.
				if (vip_exp.IsArray) {
					_vipExpConfig = new int[vip_exp.Count];
					for (int i = 0; i < vip_exp.Count; i++) {
						_vipExpConfig [i] = (int)vip_exp [i];
					}
				}
				// When the key is absent, the default unit set at the field stays.
				if (_vipConfig.Keys.Contains("vip_unit")){
					_vip_unit = (string)_vipConfig["vip_unit"];
				}
				tryDownImage(_vipConfig);
			}catch(Exception e){
				Debug.Log(e.ToString());
				_vipConfig=null;
			}
		});
	}

	public void downBonusConfig(){
		NetEvent.getChannelConfig(BONUSCONFIGURL,"BonusConfig.json",delegate(string res) {
			try{
				_bonesConfig = JsonMapper.ToObject(res);
				tryDownImage(_bonesConfig);
			}catch(Exception e){
				Debug.Log(e.ToString());
				_bonesConfig=null;
			}
		});
	}

	public void downItemsConfig(){
		NetEvent.getChannelConfig(ITEMSCONFIGURL,"items.json",delegate(string res) {
			try{
				_itemConfig = JsonMapper.ToObject(res);
				// BagInfo receives the whole parsed file before the icon and name maps are
				// extended from it.
				BagInfo.getInstance().initConfig(_itemConfig);
				tryDownImage(_itemConfig);
				if (_itemConfig!=null && _itemConfig.IsArray){
					for(int i = 0;i<_itemConfig.Count;i++){
						JsonData item = _itemConfig[i];
						string item_id = Convert.ToString(item["item_id"]);
						string icon = Convert.ToString(item["icon"]);
						string name = Convert.ToString(item["name"]);
						// An id already in the map keeps its icon and name, so built-in ids and
						// the first of any repeated ids win. Both maps are added together here, so
						// they get the same new ids.
						if (!_itemIdToSpriteFile.ContainsKey(item_id)){
							_itemIdToSpriteFile.Add(item_id,icon);
							_itemIdToItemName.Add(item_id,name);	
						}
					}
				}
			}catch(Exception e){
				Debug.Log(e.ToString());
				_itemConfig=null;
			}
		});
	}
	
	public void downAdvConfig(){
		NetEvent.getChannelConfig(ADVERTISEMENTS,"advertisements.json",delegate(string res) {
			try{
				JsonData advConfig = JsonMapper.ToObject(res);								
				tryDownImage(advConfig);
				// Each top-level key maps to a Hashtable holding "image" and, when present, the
				// event "name" and a "params" table. Keys without an "image" are dropped.
				_advConfig = new Hashtable();
				foreach ( string filed in advConfig.Keys){
					JsonData cfg = advConfig[filed];
					ICollection<string> keys = cfg.Keys;
					if (keys.Contains("image")) {
						Hashtable hsTb = new Hashtable ();
						hsTb.Add ("image", (string)cfg ["image"]);
						//点击事件相关
						if (keys.Contains("event")){
							JsonData evs = cfg["event"];
							ICollection<string> envs_keys = evs.Keys;
							if (envs_keys.Contains("name")){
								hsTb.Add("name",(string)evs["name"]);
							}
							if (envs_keys.Contains("params")){
								JsonData prm = evs["params"];
								if (prm.IsObject){
									ICollection<string> prm_keys = prm.Keys;
									Hashtable prmTb = new Hashtable();
									foreach(string key in prm_keys){
										JsonData prm_i = prm[key];
										// Param values keep their JSON type: bool, double narrowed
										// to float, int, or string. Values of any other kind, such
										// as arrays, objects or long numbers, are left out.
										if (prm_i.IsBoolean){
											prmTb.Add(key,(bool)prm_i);
										}else if (prm_i.IsDouble){
											prmTb.Add(key,(float)(double)prm_i);
										}else if (prm_i.IsInt){
											prmTb.Add(key,(int)prm_i);
										}else if(prm_i.IsString){
											prmTb.Add(key,(string)prm_i);
										}
									}
									hsTb.Add("params",prmTb);
								}
							}	
						}
						_advConfig.Add(filed,hsTb);
					}
				}
			}catch(Exception e){
				Debug.Log(e.ToString());
				_advConfig =null;		
			}
		});
	}
	
	public void downCheckInConfig(){
		NetEvent.getChannelConfig(CHECKINCONFIG,"CheckInConfig.json",delegate(string res) {
			// A null or empty response clears the setting and skips parsing.
			if (res==null || res==string.Empty){
                _checkInConfig =null;
                return;
            }
			try{
				JsonData lotteryConfig = JsonMapper.ToObject(res);
				_checkInConfig = lotteryConfig;
				tryDownImage(_checkInConfig);
			}catch(Exception e){
				Debug.Log(e.ToString());
				_checkInConfig =null;				
			}
		});
	}
	
	public void downLotteryConfig(){
		NetEvent.getChannelConfig(LOTTERYCONFIG,"LotteryConfig.json",delegate(string res) {
			if (res==null || res==string.Empty){
				_lotteryConfig = null;
				return;
			}
			try{
				JsonData lotteryConfig = JsonMapper.ToObject(res);
				tryDownImage(lotteryConfig);
				_lotteryConfig = lotteryConfig;
			}catch(Exception e){
				Debug.Log(e.ToString());
				_lotteryConfig=null;				
			}
		});
	}

	public void downMallConfig(){		
		NetEvent.getChannelConfig(MALLCONFIG,"MallConfig.json",delegate(string res){
			if (res==null || res==string.Empty){
				_mallConfig =null;
				return;
			}
			try{
				JsonData mallConfig = JsonMapper.ToObject(res);
				tryDownImage(mallConfig);
				_mallConfig = mallConfig;
				ICollection<string> keys =  mallConfig.Keys;
				// Builds _mall98Config keyed by each bar's rmb amount. For example, bars with rmb
				// 600 and 3000 give keys 600 and 3000, with index 0 and 1. A repeated rmb makes
				// Hashtable.Add throw, and the catch then clears both mall fields. Without a "bar"
				// key, _mall98Config keeps its previous value.
				if (keys.Contains("bar")){
					 JsonData bars = mallConfig["bar"];
					if (!bars.IsArray || bars.Count==0){
						_mall98Config = null;
					}else{
						_mall98Config = new Hashtable();
						for (int i = 0 ; i < bars.Count; i ++){
							JsonData bar = bars[i];
							int rmb = (int)bar["rmb"]; // 100 = 1元
							JsonData jdCoins = bar["coins"];
							// coins may arrive as an int or a long; an int is widened so the
							// stored value is always a long.
							long coins = jdCoins.IsLong ? (long)jdCoins : Convert.ToInt64((int)jdCoins);
							string chargingPoint = (string)bar["chargingPoint"];
							string doubleChargingPoint = (string)bar["doubleChargingPoint"];

							// ui_params must hold cost, enable and sale with those types. A
							// missing key or a wrong type throws, which clears both mall fields.
							JsonData ui_params = bar["ui_params"];
							ICollection<string> ui_keys = ui_params.Keys;
							string cost = (string)ui_params["cost"];
							bool enable = (bool)ui_params["enable"];
							string sale = (string)ui_params["sale"];
							// "name" is optional and defaults to an empty string.
							string mall98 = string.Empty;
							if (bar.Keys.Contains("name")){
								mall98 = (string)bar["name"];
							}
							Hashtable item = new Hashtable();
							item.Add("rmb",rmb);
							item.Add("coins",coins);
							item.Add("chargingPoint",chargingPoint);
							item.Add("doubleChargingPoint",doubleChargingPoint);
							item.Add("cost",cost);
							item.Add("sale",sale);
							item.Add("enable",enable);
							item.Add("index",i);
							item.Add("name",mall98);

							_mall98Config.Add(rmb,item);
						}
					}		
				}
			}catch(Exception e){
				Debug.Log(e.ToString());
				_mallConfig=null;
				_mall98Config =null;
			}
		});
	}

	public void downPartyConfig(){
		NetEvent.getChannelConfig(PARTYCONFIG,"PartyConfig.json",delegate(string res) {
			if (res==null||res==string.Empty){
				_activityConfig = null;
			}else{
				try{
					JsonData partyConfig = JsonMapper.ToObject(res);
					tryDownImage(partyConfig);
					_activityConfig = partyConfig;
				}catch(Exception e){
					Debug.Log(e.ToString());
					_activityConfig = null;
				}
			}											
			// A callback left by getActivityConfig runs once with the result, which may be null.
			// It is then cleared so a later download does not call it again.
			if (activityCallback !=null){
				activityCallback(_activityConfig);
				activityCallback=null;
			}
		});
	}
	
	public void downQuickPayConfig(){
		NetEvent.getChannelConfig(QUICKPAYCONFIG,"QuickPayConfig.json",delegate(string res) {
			if (res==null||res==string.Empty){
				_quickPayConfig = null;
			}else{
				try{
					JsonData quickPayConfig = JsonMapper.ToObject(res);
					_quickPayConfig = quickPayConfig;
				}catch(Exception e){
					Debug.Log(e.ToString());
					_quickPayConfig = null;
				}
			}
		});
	}
    public void downGuideJumpConfig(){
        NetEvent.getChannelConfig(GUIDEJUMP,"GuideJump.json",delegate(string res) {
            // Here, an empty response or a parse failure leaves the current _guideJumpConfig as it
            // is, instead of clearing it.
            if (res == null || res == string.Empty) {
                return;
            }
            try {
                JsonData quickPayConfig = JsonMapper.ToObject(res);
                _guideJumpConfig = quickPayConfig;
            } catch (Exception e) {
                Debug.LogError(e.ToString());
            }
        });
    }

	/// <summary>
	/// curTime may be given in seconds or in milliseconds; entries whose time window contains it
	/// set tip flags and content.
	/// </summary>
	public void downRootTipsConfig(long curTime){
		NetEvent.getChannelConfig(ROOTTIPSCONFIG,"RootTipsConfig.json",delegate(string res) {
            // The flag mask is cleared before each response, but the four content fields are not.
            // A type outside its window keeps its last content while its bit stays off.
            CurRootViewTips = 0;

            if (!string.IsNullOrEmpty(res)) {
                JsonData configs = JsonMapper.ToObject(res);

                if (configs.IsArray) {
                    // Values above 10^12 are taken as milliseconds and scaled to seconds, e.g.
                    // 1,700,000,000,000 becomes 1,700,000,000, to match the seconds used in the
                    // config.
                    if (curTime>1000000000000) {
                        curTime /= 1000;
                    }
                    for (int i=0;i<configs.Count;i++) {
                        JsonData cfg = configs[i];
                        if (cfg.IsObject) {
                            try {
                                JsonData jdStartTime = cfg["startTime"];
                                JsonData jdEndTime = cfg["endTime"];
                                JsonData jdType = cfg["type"];                
                                // Start and end may be int or long. Any other type leaves 0, and
                                // the check below then skips the entry; the window includes both
                                // ends.
                                long startTime = 0;
                                if (jdStartTime.IsInt) {
                                    startTime = Convert.ToInt64((int)jdStartTime);
                                }else if (jdStartTime.IsLong) {
                                    startTime = (long)jdStartTime;
                                }

                                long endTime = 0;
                                if (jdEndTime.IsInt) {
                                    endTime = Convert.ToInt64((int)jdEndTime);
                                }else if (jdEndTime.IsLong) {
                                    endTime = (long)jdEndTime;
                                }

                                if (startTime!=0 && endTime!=0) {
                                    if (curTime>=startTime && curTime<=endTime) {
                                        string type = (string)jdType;
                                        JsonData content = null;
                                        // Content is kept only when it is an array; otherwise the
                                        // tip gets null content.
                                        if (cfg.Keys.Contains("content")){
                                            content = cfg["content"];
                                            if (!content.IsArray){
                                                content = null;
                                            }
                                        }

                                        // Example: active "bonus" and "shop" entries give
                                        // CurRootViewTips = 0x01 | 0x08 = 0x09. Unknown types set
                                        // nothing. If two active entries share a type, the later
                                        // one's content is kept.
                                        if (type=="bonus") {
                                            CurRootViewTips |= PConfigs.ROOTVIEWTIPS_BONUS;
                                            _rootTipsContent_bonus = content;
                                        }else if (type=="bean") {
                                            CurRootViewTips |= PConfigs.ROOTVIEWTIPS_BEAN;
                                            _rootTipsContent_bean = content;
                                        }else if (type=="battleCoins") {
                                            CurRootViewTips |= PConfigs.ROOTVIEWTIPS_BATTLECOINS;
                                            _rootTipsContent_battleCoins = content;
                                        }else if (type=="shop") {
											CurRootViewTips |= PConfigs.ROOTVIEWTIPS_SHOP;
											_rootTipsContent_shop = content;
										}
                                    }
                                }
                            }catch(Exception e) {
                                Debug.Log(e.Message);
                            }                            
                        }
                    }
                    // Listeners are told only when the response parsed to an array, after every
                    // entry has been applied.
                    RootViewTips.OnGetNewConfig();
                }
            }
		});
	}

	/// <summary>
	/// Bit flags that are OR-ed into CurRootViewTips, one per tip type.
	/// </summary>
	public const byte ROOTVIEWTIPS_BONUS = 0x01;	
	public const byte ROOTVIEWTIPS_BEAN = 0x02;
	public const byte ROOTVIEWTIPS_BATTLECOINS = 0x04;
	public const byte ROOTVIEWTIPS_SHOP = 0x08;

	/// <summary>
	/// Created on the first call and reused after that.
	/// </summary>
	public static PConfigs getInstance(){
		if (m_PConfigs == null) {
			m_PConfigs = new PConfigs ();
		}
		return m_PConfigs;
	}

	private LitJson.JsonData _vipConfig;
	public LitJson.JsonData getVipConfig(){
		return _vipConfig;
	}

	private string _vip_unit = "元";
	public string getVipUnit(){
		return _vip_unit;
	}

	private LitJson.JsonData _bonesConfig;
	public LitJson.JsonData getBonesConfig(){
		return _bonesConfig;
	}

	private void tryDownImage(LitJson.JsonData jobj){
		if (jobj.IsString) {
			string s = (string)jobj;
			if (s.StartsWith("http://")){
				FileUtil.getInstance().downloadOneByOne(s,true);
			}
		} else if (jobj.IsArray) {
			for (int i = 0; i < jobj.Count; i++) {
				tryDownImage (jobj [i]);
			}
		} else {
			if (jobj.IsObject) {
				ICollection<string> keys = jobj.Keys;
				foreach (string ch in keys) {
					tryDownImage (jobj [ch.ToString ()]);
				}
			}
		}				
	}

	//========银河版==========
	private int[] _vipExpConfig;
	private LitJson.JsonData _itemConfig;
	private Dictionary<string,string> _itemIdToSpriteFile = new Dictionary<string, string>();
	private Dictionary<string, string> _itemIdToItemName = new Dictionary<string, string>();
	//广告图
	private Hashtable _advConfig;
	private LitJson.JsonData _checkInConfig;
	private LitJson.JsonData _lotteryConfig;
	//商城信息
	private LitJson.JsonData _mallConfig;
	//充值列表98通道
	private Hashtable _mall98Config;
	//活动
	private LitJson.JsonData _activityConfig;
	private System.Action<LitJson.JsonData>  activityCallback;
	//快捷购买
	private LitJson.JsonData _quickPayConfig;
    //新手引导路径跳转
    private LitJson.JsonData _guideJumpConfig;
	public static string openid_salt {
		get { return "OPENID_SALT_PLACEHOLDER"; }
	}

	private LitJson.JsonData _rootTipsContent_bonus;
	public LitJson.JsonData RootTipsBonusContent{
		get { return _rootTipsContent_bonus;}
	}
	private LitJson.JsonData _rootTipsContent_bean;
	public LitJson.JsonData RootTipsBeanContent{
		get { return _rootTipsContent_bean;}
	}
	private LitJson.JsonData _rootTipsContent_battleCoins;
	public LitJson.JsonData RootTipsBattleCoinsContent{
		get { return _rootTipsContent_battleCoins;}
	}
	private LitJson.JsonData _rootTipsContent_shop;
	public LitJson.JsonData RootTipsShopContent{
		get { return _rootTipsContent_shop;}
	}

	/// <summary>
	/// Bitmask of the ROOTVIEWTIPS_* flags for the tips active at the last downRootTipsConfig
	/// response.
	/// </summary>
	public byte CurRootViewTips = 0;

	public int[] getVipExpConfig(){
		return _vipExpConfig;
	}
	public LitJson.JsonData getItemConfig(){
		return _itemConfig;
	}

	public Dictionary<string,string> getItemIdToSpriteFileMap(){
		return _itemIdToSpriteFile;
	}

	public Dictionary<string, string> getItemIdToItemName() {
		return _itemIdToItemName;
	}
	
	/**
	 * 广告图
	 */
	public Hashtable getAdvConfigs(){
		return _advConfig;
	}

	public LitJson.JsonData getCheckInConfig(){
		return _checkInConfig;
	}

	public LitJson.JsonData getLotteryConfig(){
		return _lotteryConfig;
	}
	/**
	 * 商城
	 */
	public LitJson.JsonData getMallConfig(){
		return _mallConfig;
	}
	public Hashtable getMall98Config(){
		return _mall98Config;
	}
	/**
	 * 活动（派对）
	 */
	public LitJson.JsonData getActivityConfig(){
		return _activityConfig;
	}

	/// <summary>
	/// If the config is already loaded, the callback runs at once. Otherwise it is stored and runs
	/// after the next downPartyConfig response. Only one callback is held, so a second call
	/// replaces the first, and passing null clears it.
	/// </summary>
	public void getActivityConfig(System.Action<LitJson.JsonData> callback){
		if (_activityConfig !=null && callback !=null){
			callback(_activityConfig);
		}else{
			activityCallback = callback;
		}
	} 
   
	/**
	 *快捷购买
	*/
	public LitJson.JsonData getQuickPayConfig(){
		return _quickPayConfig;
	}
    /**
     *新手引导路径跳转
    */
    public LitJson.JsonData getGuideJumpConfig(){
        return _guideJumpConfig;
    }

	public enum PayBackModel {
		NOTHING,ON_CANCEL,ON_ERROR,ON_CANCEL_OR_ERROR
	}
	
	/// <summary>
	/// Stays NOTHING until resetPayBackModel gets a code-0 response with at least one true flag.
	/// </summary>
	public PayBackModel payBackModel = PayBackModel.NOTHING;
	private Hashtable _payBackParams;
	
	public Hashtable payBackParams{
		get { return  _payBackParams;}
	}
	
	//检测重新加载PConfig
	public void checkConfigs(){
		// Requests again only the settings whose field is null, meaning not yet loaded, empty or
		// failed. The root tips config and the guide jump config on an empty response are not
		// retried this way.
		if (_checkInConfig==null){
			downCheckInConfig();
		}
		if (_itemConfig == null){
			downItemsConfig();
		}
		if (_advConfig ==null){
			downAdvConfig();
		}
		if (_bonesConfig == null){
			downBonusConfig();
		}
		if (_vipConfig == null){
			downVipConfig();
		}
		if (_lotteryConfig ==null){
			downLotteryConfig();
		}
		if (_mallConfig==null){
			downMallConfig();
		}
		if (_activityConfig ==null){
			downPartyConfig();
		}
		if (_quickPayConfig == null){
			downQuickPayConfig();
		}
        if (_guideJumpConfig == null) {
            downGuideJumpConfig();
        }
	}
	
	
	//============基本============
	//版本控制
	public string getVersion(){
		// Joins both parts, e.g. "1.0.0" and "2016012001" give "1.0.0.2016012001".
		return version+"."+extVersion;
	}
	/**
	 * @param version  2015.1.1.20151217
	 */
	public void setVersion(string version){
		Debug.Log ("setVersion:"+version);
		Debug.Log ("old Version:"+getVersion ());
		if (version == null || version == string.Empty)
			return;
		// Empty parts are dropped, so "1..2.3" splits into three parts.
		string[] vers = version.Split(".".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
		string[] oldVers = this.version.Split(".".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);

		try{
			// With four parts, the first three are compared as ints, most significant first, and
			// replace the current version unless it is newer. An equal version is also rewritten.
			// Trace: current "1.0.0" and input "2015.1.1.20151217" give 1 < 2015, so version
			// becomes "2015.1.1". Then 2016012001 > 20151217, so extVersion stays.
			if (vers.Length == 4){
				// When the current version does not have three parts, no comparison is made and
				// the new one is taken.
				if (oldVers.Length!=3){
					this.version = vers[0]+"."+vers[1]+"."+vers[2];
				}else{
					bool ri = true;
					for (int i= 0; i < 3 ;i ++){
						if (Convert.ToInt32(oldVers[i]) > Convert.ToInt32(vers[i])){
							ri = false;
							break;
						}else if (Convert.ToInt32(oldVers[i]) < Convert.ToInt32(vers[i])){
							ri = true;
							break;
						}
					}
					if (ri){
						this.version = vers[0]+"."+vers[1]+"."+vers[2];
					}
				}
				// extVersion is compared separately and only ever increases.
				if (Convert.ToInt32(extVersion) < Convert.ToInt32(vers[3])){
					extVersion = vers[3];
				}
			}else if (vers.Length==3){
				if (oldVers.Length!=2){
					this.version = vers[0]+"."+vers[1];
				}else{
					bool ri = true;
					for (int i=0;i<2;i++){
						if (Convert.ToInt32(oldVers[i]) > Convert.ToInt32(vers[i])){
							ri = false;
							break;
						}else if (Convert.ToInt32(oldVers[i]) < Convert.ToInt32(vers[i])){
							ri = true;
							break;
						}
					}
					if (ri){
						this.version = vers[0]+"."+vers[1];
					}
				}
				if (Convert.ToInt32(extVersion) < Convert.ToInt32(vers[2])){
					extVersion = vers[2];
				}
	
			}
		}catch(Exception e){
			Debug.Log(e.ToString());
		}
		Debug.Log ("cur Version:"+getVersion());
	}


	/// <summary>
	/// Example: {"socket":{"host":"h","port":"8206"}} sets host "h" and port 8206, with a string
	/// port converted. Host and port are applied together or not at all.
	/// </summary>
	public void onGetServerInfo(LitJson.JsonData data){
		if (data.IsObject){
			ICollection<string> keys0 = data.Keys;
			if (keys0.Contains("socket")){
				JsonData socket = data["socket"];
				if (socket.IsObject){
					ICollection<string> keys = socket.Keys;
					if (keys.Contains("host")&&keys.Contains("port")){
						JsonData host = socket["host"];
						JsonData port = socket["port"];
						string h = null;
						int p = -1;
						if (host.IsString){
							h =(string) host;
						}
						if (port.IsString){
							p = Convert.ToInt32((string)port);
						}else if (port.IsInt){
							p =(int) port;
						}
						if (h!=null && p!=-1){
							SOCKET_IP = h;
							SOCKET_PORT = p;
						}
					}
				}
			}
		}
	}

	/**
	 * 回退模式
	 */
	public void resetPayBackModel(){
		// Acts only on a response whose code is 0 and whose data holds a string qrcode; a missing
		// key or a wrong type is logged and nothing further changes.
		NetEvent.getPayBackModel(PublishConfig.GAMEID,PublishConfig.CHANNEL,delegate(string res){
			try{
				JsonData obj = JsonMapper.ToObject(res);
				int code = (int)obj["code"];
				if (code == 0){
					JsonData objData = obj["data"];
					string qrcode = (string)objData["qrcode"];
					// The parameter table is replaced on each successful response and then filled
					// with qrcode and the optional title and content.
					_payBackParams = new Hashtable();
					_payBackParams.Add("qrcode",qrcode);
					ICollection<string> keys = objData.Keys;
					bool pay_v = false,
					payCancel_v = false,
					payError_v = false;					
					if (keys.Contains("pay")){
						pay_v =(bool)objData["pay"];
					}
					if (keys.Contains("payCancel")){
						payCancel_v = (bool)objData["payCancel"];
					}
					if (keys.Contains("payError")){
						payError_v = (bool)objData["payError"];
					}               
					// payError together with pay or payCancel gives ON_CANCEL_OR_ERROR, payError
					// alone gives ON_ERROR, and pay or payCancel alone gives ON_CANCEL. When all
					// three are false, the previous model is kept.
					if (payError_v && (payCancel_v || pay_v)){
						payBackModel = PayBackModel.ON_CANCEL_OR_ERROR;
					}else if (payError_v){
						payBackModel = PayBackModel.ON_ERROR;
					}else if (pay_v || payCancel_v){
						payBackModel = PayBackModel.ON_CANCEL;
					}
					Debug.Log("resetPayBackModel:"+payBackModel);
					if (keys.Contains("title")){
						_payBackParams.Add("title",(string)objData["title"]);
					}
					if (keys.Contains("content")){
						_payBackParams.Add("content",(string)objData["content"]);
					}
				}
			}catch(Exception e){
				Debug.Log(e.ToString());
			}
		});
	}

}
