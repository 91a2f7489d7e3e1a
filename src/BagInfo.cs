/*
 * Keeps the player's bag as a single shared instance. initConfig builds item definitions from
 * JSON, and setItemsInfo then builds the held-item list from those definitions plus server counts,
 * so it only succeeds after initConfig has run. Each held item is a cloned config Hashtable with
 * an added "num" entry, stored in m_items, while itemMap maps item id to that entry's index. The
 * use, sub, broadcast and charge methods only send socket requests. Counts change when
 * onBagSocketEvent applies server data through setItem and then notifies listeners registered with
 * addEventListener.
 */
using System.Collections.Generic;
using System.Collections;
using com.garvenix.texas.ui.scene;
using System;
using com.garvenix.texas.net;
using UnityEngine;
using LitJson;


public class BagInfo
{
	/// <summary>
	/// Sole instance, created on the first getInstance call.
	/// </summary>
	private static BagInfo m_BagInfo;
	/// <summary>
	/// Item definitions keyed by item id. This stays null until initConfig runs, and most methods
	/// treat null as a bag that is not ready and return early.
	/// </summary>
	public Dictionary<int, System.Collections.Hashtable> itemConfig;
	/// <summary>
	/// Maps item id to index in m_items. Every removal from m_items must re-index the entries that
	/// follow it.
	/// </summary>
	public Dictionary<int, int> itemMap;
	private ArrayList m_items;
	/// <summary>
	/// Listeners keyed by the handle that addEventListener returned.
	/// </summary>
	private Dictionary<long, Action<String, ArrayList>> mListeners = new Dictionary<long, Action<String, ArrayList>>();
	/// <summary>
	/// Server bag list kept for later when it arrives before the config; initConfig replays it.
	/// </summary>
	public  ArrayList socketInfoBuff;
	/// <summary>
	/// Last handle issued. Handles start at 1 and are never reused.
	/// </summary>
	private long  handleIndex = 0;
	private BagInfo ()
	{

	}
    
	public static BagInfo getInstance ()
	{
		if (m_BagInfo == null) {
			m_BagInfo = new BagInfo ();
		}
		return m_BagInfo;
	}

	/// <summary>
	/// Replaces itemConfig from a JSON array of item objects; input that is not an array leaves it
	/// empty. Missing fields keep their defaults (0, false, empty string, typeRoom -1). A repeated
	/// item_id makes Dictionary.Add throw.
	/// </summary>
	public void initConfig(JsonData data)
    {
		itemConfig = new Dictionary<int, System.Collections.Hashtable>();
		JsonData _data = data as JsonData;
		if(_data.IsArray)
        {
			for (int i = 0; i < _data.Count; i++)
            {
				int item_id = 0;
				string name = string.Empty;
				bool isSale = false;
				string icon = string.Empty;
				int type = 0;
				string desc = string.Empty;
				int param_room = -1;
				string param_item = string.Empty;
				JsonData _item = _data[i];
				// Keys are matched by name, so field order in the JSON does not matter, and
				// unknown keys are ignored.
				foreach (string _str in _item.Keys) {
					if(_str == "item_id")
                    {
						item_id = (int)_item[_str];
					}
				    else if(_str == "name"){
						name = System.Convert.ToString(_item[_str]);
				    }
				    else if(_str == "isSale"){
						isSale = (bool)_item[_str];
				    }
				    else if(_str == "icon"){
						icon = System.Convert.ToString(_item[_str]);
				    }
				    else if(_str == "type"){
						type = (int)_item[_str];
				    }
				    else if(_str == "desc"){
						desc = System.Convert.ToString(_item[_str]);
				    }
				    else if(_str == "params")
                    {
						JsonData _param = _item[_str];
						// Only the first param whose value is an int or a string is kept. An int
						// goes to typeRoom, a string goes to typeItem, and the loop then stops.
						foreach (string _str2 in _param.Keys) {
							if(_param[_str2].IsInt){
								param_room = (int)_param[_str2];
								break;
							}
							else if(_param[_str2].IsString){
								param_item = System.Convert.ToString(_param[_str2]);
								break;
							}
						}
				    }
				}

				Hashtable config = new Hashtable ();
				config.Add ("item_id", item_id);
				config.Add ("name", name);
				config.Add ("isSale", isSale);
				config.Add ("icon", icon);
				config.Add ("type", type);
				// Enum.Parse accepts a numeric string, so a type with no named EventType member
				// still yields an unnamed EventType value instead of failing.
				config.Add ("eventType",System.Enum.Parse(typeof(EventType),string.Empty+(int)type));
				config.Add ("desc", desc);
				config.Add ("typeRoom", param_room);
				config.Add ("typeItem", param_item);
				itemConfig.Add (item_id, config);
			}
		}
		// Bag data that arrived before the config is applied now that the definitions exist.
		if (socketInfoBuff != null)
        {
			setItemsInfo (socketInfoBuff);
		}
	}

	/// <summary>
	/// Rebuilds the bag from scratch, and returns false without touching it if the config is not
	/// loaded. Items 9001 and 9002 are always placed first with a count of 1, followed by each
	/// server entry in order. For example, a list holding 3001 with num 5 yields 9001→0, 9002→1,
	/// 3001→2. Ids with no config are logged and skipped, and an id already in itemMap makes Add
	/// throw.
	/// </summary>
	public bool  setItemsInfo(ArrayList list)
    {
		if (itemConfig == null)
			return false;
		m_items = new ArrayList ();
		itemMap = new Dictionary<int, int> ();
		for(int i = 0; i < 2; i++)
        {
			int item_id = i == 0 ? 9001 : 9002;
			int num = 1;
			if (itemConfig.ContainsKey(item_id)) {
				// Cloning keeps the shared definition in itemConfig free of per-bag counts.
				Hashtable config = (Hashtable)itemConfig [item_id].Clone ();
				config ["num"] = num; 
				m_items.Add (config);
				itemMap.Add (item_id, m_items.Count - 1);
			} else {
				Debug.LogError ("item_id error:" + item_id);
			}
		}
		for(int i = 0; i < list.Count; i++)
        {
			Hashtable info = (Hashtable)list[i];
			int item_id = System.Convert.ToInt32 (info ["item_id"]);
			int num = System.Convert.ToInt32 (info ["num"]);
			if (itemConfig.ContainsKey(item_id)) {
				Hashtable config = (Hashtable)itemConfig [item_id].Clone();
				config ["num"] = num; 
				m_items.Add (config);
			    itemMap.Add (item_id, m_items.Count - 1);
			} else {
				Debug.LogError ("item_id error:" + item_id);
			}
		}
		return true;
	}

	/// <summary>
	/// Applies a relative change: the held count moves by nums, and an entry whose result is zero
	/// or less is removed. An unknown id is added only when nums is positive and a definition
	/// exists.
	/// </summary>
	public void  AddItem(int item_id, int nums)
    {
		if (itemConfig == null || itemMap == null)
			return;
		if (itemMap.ContainsKey (item_id))
        {
			int index_2 = itemMap [item_id];
			Hashtable info = (Hashtable)m_items [index_2];
			int num = Convert.ToInt32 (info ["num"]);
			num += nums;
			if (num > 0)
            {
				info ["num"] = num;
			}
            else
            {
				// After RemoveAt, every later entry shifts down by one, so their itemMap indices
				// are rewritten. With [A,B,C] and B removed, C moves from index 2 to index 1.
				m_items.RemoveAt (index_2);
				itemMap.Remove (item_id);
				for (int i = index_2; i < m_items.Count; i++){
					Hashtable _info = (Hashtable)m_items [i];
					int _item_id = Convert.ToInt32 (_info ["item_id"]);
					itemMap [_item_id] = i;
				}
			}
		}
        else if (nums > 0 && itemConfig.ContainsKey (item_id))
        {
			Hashtable config = (Hashtable)itemConfig [item_id].Clone ();
			config ["num"] = nums; 
			// ArrayList.Add returns the new element's index, which is the value itemMap stores.
			itemMap.Add (item_id, m_items.Add (config));
		}
	}

	/// <summary>
	/// Works like AddItem, except nums is the absolute count. onBagSocketEvent uses this method to
	/// apply server totals.
	/// </summary>
	public void  setItem(int item_id, int nums)
    {
		if (itemConfig == null || itemMap == null)
			return;
		if (itemMap.ContainsKey (item_id)) {
			int index_2 = itemMap [item_id];
			if (nums > 0) {
				Hashtable info = (Hashtable)m_items [index_2];
				info ["num"] = nums;
			} else {
				m_items.RemoveAt (index_2);
				itemMap.Remove (item_id);
				for (int i = index_2; i < m_items.Count; i++){
					Hashtable info = (Hashtable)m_items [i];
					int _item_id = Convert.ToInt32 (info ["item_id"]);
					itemMap [_item_id] = i;
				}
			}
		}
        else if (nums > 0 && itemConfig.ContainsKey (item_id))
        {
			Hashtable config = (Hashtable)itemConfig [item_id].Clone ();
			config ["num"] = nums; 
			itemMap.Add (item_id, m_items.Add (config));
		}
	}

	/// <summary>
	/// Returns the live list, so callers see later changes and can affect them. Returns null until
	/// both the config and the bag data are loaded.
	/// </summary>
	public ArrayList getAllItems()
    {
		if (itemConfig == null || itemMap == null)
			return null;
		return m_items;
	}

	/// <summary>
	/// The index is a position in m_items, not an item id. An index out of range gives null.
	/// </summary>
	public Hashtable getItem(int index)
    {
		if (m_items == null || itemConfig == null)
			return null;
		if (index < 0 || index >= m_items.Count)
			return null;
		return (Hashtable)m_items[index];
	}

	public Hashtable getItemByItemId(int item_id)
    {
		if (m_items == null || itemConfig == null)
			return null;
		if (itemMap.ContainsKey (item_id)) {
			int index_2 = itemMap [item_id];
			return (Hashtable)m_items [index_2];
		}
		return null;
	}

	/// <summary>
	/// Requests the use of one unit of a held item whose count is positive. Local counts are not
	/// changed here, and a true result only means the request was sent.
	/// </summary>
	public Boolean useItem (int item_id)
    {
		if (itemConfig == null || itemMap == null)
			return false;

		if (itemMap.ContainsKey (item_id))
        {
			int index_2 = itemMap [item_id];
			Hashtable info = (Hashtable)m_items [index_2];
			int item_id_m = Convert.ToInt32 (info ["item_id"]);
			int num = Convert.ToInt32 (info ["num"]);
			if (num > 0)
            {
				Hashtable request = new Hashtable ();
				request ["type"] = 1;
				//sc_system_bag_update 
				request ["item_id"] = item_id;  // item_id 道具ID 非必选
				request ["num"] = 1;  //num 数量 非必选
				if (SocketGlobal.sendData (CMDType.SYSTEM, 15, request))
                {
					Debug.Log ("... 使用道具 ... :" + item_id);
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Requires only that the id is held. The request carries just the message, with neither the
	/// item id nor a count.
	/// </summary>
	public Boolean useBroadcast(int item_id, string message)
    {
		if (itemConfig == null || itemMap == null)
			return false;
		if (itemMap.ContainsKey (item_id))
        {
			int index_2 = itemMap [item_id];
			Hashtable info = (Hashtable)m_items [index_2];
			int item_id_m = Convert.ToInt32 (info ["item_id"]);
			int num = Convert.ToInt32 (info ["num"]);
			Hashtable request = new Hashtable ();
			request ["m"] = message;
			if (SocketGlobal.sendData (CMDType.GAME, 19, request))
            {
				Debug.Log ("... 使用道具 ... :" + item_id);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sends the target uid and amount as a game command. The item id only decides whether the send
	/// happens.
	/// </summary>
	public Boolean useCharge(int item_id, string uid, int amount)
    {
		if (itemConfig == null || itemMap == null)
			return false;
		if (itemMap.ContainsKey (item_id))
        {
			int index_2 = itemMap [item_id];
			Hashtable info = (Hashtable)m_items [index_2];
			int item_id_m = Convert.ToInt32 (info ["item_id"]);
			int num = Convert.ToInt32 (info ["num"]);
			Hashtable request = new Hashtable ();
			request ["uid"] = uid;
			request ["amount"] = amount;
			if (SocketGlobal.sendData (CMDType.GAME, 28, request))
            {
				Debug.Log ("... 使用道具 ... :" + item_id);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Asks the server to remove nums units, and only when at least that many are held. Like
	/// useItem, it leaves local counts alone.
	/// </summary>
	public Boolean subItem (int item_id, int nums)
    {
		if (itemConfig == null || itemMap == null)
			return false;

		if (itemMap.ContainsKey (item_id))
        {
			int index_2 = itemMap [item_id];
			Hashtable info = (Hashtable)m_items [index_2];
			int item_id_m = Convert.ToInt32 (info ["item_id"]);
			int num = Convert.ToInt32 (info ["num"]);
			if (num >= nums) {
				Hashtable request = new Hashtable ();
				request ["type"] = 2;
				//sc_system_bag_update 
				request ["item_id"] = item_id;  // item_id 道具ID 非必选
				request ["num"] = nums;  //num 数量 非必选
				if (SocketGlobal.sendData (CMDType.SYSTEM, 15, request))
                {
					Debug.Log ("... 减道具 ... :" + item_id + " nums:" + nums);
					return true;
				}
			}
		}else{
			Debug.Log("subItem:"+ item_id+" but not ContainsKey");		
		}
		return false;
	}

	/// <summary>
	/// Applies server bag data from a system reply. Each entry's num is set as the absolute count
	/// through setItem, even for failure codes. Listeners are called only for the three success
	/// codes, and each receives the action string and the same data list.
	/// </summary>
	public void onBagSocketEvent (CMDType type, string code, string msg, ArrayList data)
    {
		if (itemConfig == null || itemMap == null)
			return;
		SystemCodes _code = Util.convertToSystemCode (code);
		string actionCode = null;
		switch (_code) {
		case  SystemCodes.USE_ITEM_OK:
			actionCode = "USEITEM";
			break;
		case  SystemCodes.ADD_ITEM_OK:
			actionCode = "ADDITEM";
			break;
		case  SystemCodes.SUB_ITEM_OK:
			actionCode = "SUBITEM";
			break;
		case  SystemCodes.USE_ITEM_FAILED:
			break;
		case  SystemCodes.ADD_ITEM_FAILED:
			break;
		case  SystemCodes.SUB_ITEM_FAILED:
			break;
		}

		for(int i = 0; i < data.Count; i++)
        {
			Hashtable info = (Hashtable)data [i];
			int change = Convert.ToInt32 (info ["change"]);
			int item_id = Convert.ToInt32 (info ["item_id"]);
			int num = Convert.ToInt32 (info ["num"]);
			setItem (item_id, num);
		}

		if (actionCode != null) {
			foreach(Action<String, ArrayList> e in mListeners.Values)
            {
				e (actionCode, data);
			}
		}
	}

	/// <summary>
	/// Only shows UI feedback for broadcast and gift replies; bag contents are not touched. A
	/// successful broadcast also closes the bag.
	/// </summary>
	public void  onBagGameSocketData(CMDType type, string code, string msg, Hashtable data)
    {
		GameCodes _code = Util.convertToGameCodes (code);
		string actionCode = null;
		switch (_code) {
		case  GameCodes.BROADCAST_OK:
			DialogGlobal.toast ("发送成功:" + msg, false, 3f);
			DialogGlobal.hideBag ();
			break;
		case  GameCodes.BROADCAST_ERROR:
			DialogGlobal.toast ("发送失败:" + msg, false, 3f);
			break;
		case  GameCodes.GIVE_GIFT_OK:
			DialogGlobal.dialogOK ("赠送成功:" + msg, null, null);
			break;
		case  GameCodes.GIVE_GIFT_ERROR:
			DialogGlobal.dialogOK ("赠送失败:" + msg, null, null);
			break;
		}

	}

	/// <summary>
	/// Returns a handle for removeEventListener. Until that handle is removed, the listener is
	/// called on every successful bag event.
	/// </summary>
	public long addEventListener (Action<String, ArrayList> listener)
    {
		handleIndex++;
		mListeners.Add (handleIndex, listener);
		return handleIndex;
	}

	/// <summary>
	/// An unknown or already removed handle is ignored.
	/// </summary>
	public void removeEventListener(long handler)
    {
		if (mListeners.ContainsKey (handler)) {
			mListeners.Remove (handler);
		}

	}

	public Boolean  hasItem (int item_id)
    {
		if (itemConfig == null || itemMap == null)
			return false;
		return itemMap.ContainsKey (item_id);
	}

	/// <summary>
	/// Linear scan over held items that compares the eventType stored by initConfig.
	/// </summary>
	public Boolean  hasItemOfType (EventType type)
    {
		if (itemConfig == null || m_items == null)
			return false;
		for (int i = 0; i < m_items.Count; i++) {
			Hashtable info = (Hashtable)m_items [i];
			EventType info_type = (EventType)info ["eventType"];
			if (info_type == type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also matches typeRoom, which is -1 for items whose config had no int param.
	/// </summary>
	public Boolean  hasItemOfType (EventType type, int rom)
    {
		if (itemConfig == null || m_items == null)
			return false;
		for (int i = 0; i < m_items.Count; i++) {
			Hashtable info = (Hashtable)m_items [i];
			EventType info_type = (EventType)info ["eventType"];
			int type_room = Convert.ToInt32 (info ["typeRoom"]);
			if (info_type == type && type_room == rom) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Also matches typeItem, which is empty for items whose config had no string param.
	/// </summary>
	public Boolean hasItemOfType (EventType type, string res)
    {
		if (itemConfig == null || m_items == null)
			return false;
		for (int i = 0; i < m_items.Count; i++){
			Hashtable info = (Hashtable)m_items [i];
			EventType info_type = (EventType)info ["eventType"];
			string type_item = Convert.ToString (info ["typeItem"]);
			if (info_type == type && type_item == res) {
				return true;
			}
		}
		return false;
	}

	//根据道具ID得到对应的数量
	public int getNumberOfItem(int itemID)
	{
		// Returns 0 both when the bag is not loaded and when the item is not held.
		if(itemConfig==null || m_items == null)
			return 0;
		if (itemMap.ContainsKey (itemID))
        {
			int index = itemMap [itemID];
			Hashtable info = (Hashtable)m_items[index];
            return Convert.ToInt32(info["num"]);
		}
		return 0;
	}

	/// <summary>
	/// Lowers music volume to 0.3 while the bag is shown; hide restores it to 1.
	/// </summary>
	public void  show()
    {
		AudioManager.getInstance ().setMusicVolume (0.3f);
		DialogGlobal.showBag ();
	}

	public void  hide()
    {
		AudioManager.getInstance ().setMusicVolume (1);
		DialogGlobal.hideBag ();
	}

	public enum ITEMID:int
    {
		lottyer = 2001,
	}
	/// <summary>
	/// Values of an item's numeric config type, parsed in initConfig.
	/// </summary>
	public enum EventType:int
	{
		UNDEFINE = 0,
		TO_GAME = 1,
		TO_LOTTERY = 2,
		TO_BONUS = 3,
		USER_ITEM = 4,
		BROADCAST = 10,
		CHARGE = 11
	}
}
