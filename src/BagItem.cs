/*
 * Holds one bag slot's item data and icon, filled from a Hashtable or copied from another slot. A
 * use request becomes either a BagInfo call or a scene change, chosen by eventType. The icon's
 * active state follows whether the count is nonzero, and useItem and subItem check it before
 * acting.
 */
using System;
using System.Collections;
using com.garvenix.texas.net;
using com.garvenix.texas.ui.entity;
using com.garvenix.texas.ui.scene;
using UnityEngine;
using UnityEngine.UI;

public class BagItem : MonoBehaviour
{
	public Image itemIcon;

	public Text itemNum;

	public string info_name;

	public string info_icon;

	public string info_desc;

	public string info_typeItem;

	public int info_item_id;

	public int info_type;

	public int info_typeRoom;

	public int info_num;

	public BagInfo.EventType eventType;

	private void Start()
	{
	}

	private void Update()
	{
	}

	/// <summary>
	/// Empties the slot and hides icon and count, which also makes useItem and subItem return
	/// false.
	/// </summary>
	public void resetInfo()
	{
		this.info_item_id = 0;
		this.info_type = 0;
		this.info_name = null;
		this.info_icon = null;
		this.info_desc = null;
		this.info_num = 0;
		this.info_typeRoom = 0;
		this.info_typeItem = null;
		this.eventType = BagInfo.EventType.UNDEFINE;
		this.itemIcon.gameObject.SetActive(false);
		this.itemNum.gameObject.SetActive(false);
	}

	public void initInfo(Hashtable info)
	{
		this.info_name = Convert.ToString(info["name"]);
		this.info_icon = Convert.ToString(info["icon"]);
		this.info_desc = Convert.ToString(info["desc"]);
		this.info_item_id = Convert.ToInt32(info["item_id"]);
		this.info_type = Convert.ToInt32(info["type"]);
		// Unlike the other fields, this is a direct unboxing cast, so info["eventType"] must hold
		// a boxed int.
		this.eventType = (BagInfo.EventType)((int)info["eventType"]);
		this.info_typeRoom = Convert.ToInt32(info["typeRoom"]);
		this.info_typeItem = Convert.ToString(info["typeItem"]);
		this.info_num = Convert.ToInt32(info["num"]);
		// Icon, text and visibility change only inside the load callback, so the previous display
		// stays until it runs.
		FileUtil.getInstance().loadfile<Sprite>(this.info_icon, delegate(Sprite sp)
		{
			this.itemIcon.overrideSprite = sp;
			this.itemIcon.SetNativeSize();
			// Item ids 9001 and 9002 show no count text.
			this.itemNum.text = ((this.info_item_id != 9001 && this.info_item_id != 9002) ? (string.Empty + this.info_num) : string.Empty);
			this.itemIcon.gameObject.SetActive(this.info_num != 0);
			this.itemNum.gameObject.SetActive(this.info_num != 0);
		});
	}

	public bool broadcast(string message)
	{
		return BagInfo.getInstance().useBroadcast(this.info_item_id, message);
	}

	public bool charge(string uid, int amount)
	{
		return BagInfo.getInstance().useCharge(this.info_item_id, uid, amount);
	}

	public bool useItem()
	{
		// A hidden icon means an empty or reset slot, so nothing is used.
		if (!this.itemIcon.gameObject.activeSelf)
		{
			return false;
		}
		if (this.eventType == BagInfo.EventType.USER_ITEM)
		{
			return BagInfo.getInstance().useItem(this.info_item_id);
		}
		if (this.eventType == BagInfo.EventType.TO_BONUS)
		{
			BagInfo.getInstance().hide();
			BonusScene.show();
			return true;
		}
		if (this.eventType == BagInfo.EventType.TO_LOTTERY)
		{
			Transform root = base.transform.root;
			BaseScene component = root.gameObject.GetComponent<BaseScene>();
			// Without a BaseScene on the root nothing happens, yet true is still returned.
			if (component != null)
			{
				// In the hall the lottery opens directly; elsewhere HallScene.onEnterEvent is set
				// before the asynchronous load of hall.
				if (Application.loadedLevelName == "hall")
				{
					BagInfo.getInstance().hide();
					LotteryManager.getInstance().show();
				}
				else
				{
					HallScene.onEnterEvent = "lottery";
					component.changeSceneAsync("hall");
				}
			}
			return true;
		}
		if (this.eventType == BagInfo.EventType.TO_GAME)
		{
			// The room type comes from info_typeRoom, with a bet of 1.
			this.doEnter(this.info_typeRoom, 1);
			return true;
		}
		return false;
	}

	public bool subItem()
	{
		// Short-circuits, so BagInfo.subItem is not called for a hidden slot.
		return this.itemIcon.gameObject.activeSelf && BagInfo.getInstance().subItem(this.info_item_id, this.info_num);
	}

	public void clone(BagItem item)
	{
		this.info_item_id = item.info_item_id;
		this.info_type = item.info_type;
		this.info_name = item.info_name;
		this.info_icon = item.info_icon;
		this.info_desc = item.info_desc;
		this.info_num = item.info_num;
		this.info_typeRoom = item.info_typeRoom;
		this.info_typeItem = item.info_typeItem;
		this.eventType = item.eventType;
		FileUtil.getInstance().loadfile<Sprite>(this.info_icon, delegate(Sprite sp)
		{
			this.itemIcon.overrideSprite = sp;
			this.itemIcon.SetNativeSize();
			this.itemNum.text = ((this.info_item_id != 9001 && this.info_item_id != 9002) ? (string.Empty + this.info_num) : string.Empty);
			this.itemIcon.gameObject.SetActive(this.info_num != 0);
			this.itemNum.gameObject.SetActive(this.info_num != 0);
		});
	}

	/// <summary>
	/// A count above zero shows icon and number; zero or negative hides both.
	/// </summary>
	public void resetNums(int num)
	{
		this.info_num = num;
		this.itemNum.text = string.Empty + this.info_num;
		if (this.info_num > 0)
		{
			this.itemIcon.gameObject.SetActive(true);
			this.itemNum.gameObject.SetActive(true);
			return;
		}
		this.itemIcon.gameObject.SetActive(false);
		this.itemNum.gameObject.SetActive(false);
	}

	private void doEnter(int type, int bet = 1)
	{
		Debug.Log("Do Enter");
		// Queued table data is cleared before the enter request goes out. The packet carries t 6,
		// c 0, the room type in x and the bet in b.
		DataGlobal.queueTable.clear();
		Hashtable value = new Hashtable
		{
			{
				"t",
				6
			},
			{
				"c",
				0
			},
			{
				"x",
				type
			},
			{
				"b",
				bet
			}
		};
		SocketGlobal.Send(4, value);
	}
}
